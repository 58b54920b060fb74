/*
 * Reads document types from TBATIPODOC into TipoDocumento objects. Each public query opens its own
 * connection, runs a fixed SELECT of IDTIPODOC and DESCRIPCION, and turns every row into an entity
 * through ToEntity. GetAllTipo chooses between the same two filtered queries that GetSRVNUBE and
 * GetCOMPRA run on their own. No exception from these reads reaches the caller: the message is
 * written to the console and the list built so far is returned.
 */
using TELTELIN.CapaDatos.Entities;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class TipoDocumentoSql
    {
        public static List<TipoDocumento> GetAll(string connString)
        {
            // Created before the try so that a failure still returns a list. It is empty if the
            // connection or query fails, or holds the rows read before a later error.
            List<TipoDocumento> ObjEnlace = new List<TipoDocumento>();
            try
            {
                // The connection is opened only after the command is built. It is closed when the
                // using block ends, including when an exception leaves the block.
                using (SqlConnection cn = new SqlConnection(connString))
                {
                    string query = string.Empty;

                    query = "SELECT IDTIPODOC, DESCRIPCION FROM TBATIPODOC";
                    SqlCommand qry = new SqlCommand(query, cn);
                    cn.Open();
                    SqlDataReader dr = qry.ExecuteReader();
                    while (dr.Read())
                    {
                        ObjEnlace.Add(ToEntity(dr));
                    }
                }
            }
            catch (Exception ee)
            {
                // Only the message is kept, so an empty list comes back both when no rows exist
                // and when the read fails.
                Console.Write(ee.Message);
            }
            return ObjEnlace;
        }

        public static List<TipoDocumento> GetAllTipo(string tipo, string connString)
        {
            List<TipoDocumento> ObjEnlace = new List<TipoDocumento>();
            try
            {
                using (SqlConnection cn = new SqlConnection(connString))
                {
                    string query = string.Empty;
                    // This is an exact, case-sensitive match: "SRVNUBE" selects rows flagged
                    // SRVNUBE = 1, and any other value, null included, falls through to the COMPRA
                    // = 1 query.
                    if(tipo == "SRVNUBE")
                    {
                        query = "SELECT IDTIPODOC, DESCRIPCION FROM TBATIPODOC WHERE SRVNUBE = 1";
                    }
                    else
                    {
                        query = "SELECT IDTIPODOC, DESCRIPCION FROM TBATIPODOC WHERE COMPRA = 1";
                    }
                    SqlCommand qry = new SqlCommand(query, cn);
                    cn.Open();
                    SqlDataReader dr = qry.ExecuteReader();
                    while (dr.Read())
                    {
                        ObjEnlace.Add(ToEntity(dr));
                    }
                }
            }
            catch (Exception ee)
            {
                Console.Write(ee.Message);
            }
            return ObjEnlace;
        }

        public static List<TipoDocumento> GetSRVNUBE(string connString)
        {
            List<TipoDocumento> ObjEnlace = new List<TipoDocumento>();
            try
            {
                using (SqlConnection cn = new SqlConnection(connString))
                {
                    string query = string.Empty;

                    query = "SELECT IDTIPODOC, DESCRIPCION FROM TBATIPODOC WHERE SRVNUBE = 1";
                    SqlCommand qry = new SqlCommand(query, cn);
                    cn.Open();
                    SqlDataReader dr = qry.ExecuteReader();
                    while (dr.Read())
                    {
                        ObjEnlace.Add(ToEntity(dr));
                    }
                }
            }
            catch (Exception ee)
            {
                Console.Write(ee.Message);
            }
            return ObjEnlace;
        }

        public static List<TipoDocumento> GetCOMPRA(string connString)
        {
            List<TipoDocumento> ObjEnlace = new List<TipoDocumento>();
            try
            {
                using (SqlConnection cn = new SqlConnection(connString))
                {
                    string query = string.Empty;

                    query = "SELECT IDTIPODOC, DESCRIPCION FROM TBATIPODOC WHERE COMPRA = 1";
                    SqlCommand qry = new SqlCommand(query, cn);
                    cn.Open();
                    SqlDataReader dr = qry.ExecuteReader();
                    while (dr.Read())
                    {
                        ObjEnlace.Add(ToEntity(dr));
                    }
                }
            }
            catch (Exception ee)
            {
                Console.Write(ee.Message);
            }
            return ObjEnlace;
        }

        /// <summary>
        /// Empty and null descriptions are both sent as SQL NULL, so a record saved with "" reads
        /// back through ToEntity with DESCRIPCION unset.
        /// </summary>
        private static void ToSql(TipoDocumento item, ref SqlCommand qry)
        {
            if (!string.IsNullOrEmpty(item.DESCRIPCION))
                qry.Parameters.AddWithValue("@DESCRIPCION", item.DESCRIPCION);
            else
                qry.Parameters.AddWithValue("@DESCRIPCION", DBNull.Value);
        }

        /// <summary>
        /// Maps the row the reader is positioned on. That row must hold IDTIPODOC and DESCRIPCION,
        /// because the indexer throws for a column that was not selected.
        /// </summary>
        public static TipoDocumento ToEntity(SqlDataReader reader)
        {
            var item = new TipoDocumento();
            if (reader["IDTIPODOC"] != DBNull.Value)
                item.IDTIPODOC = int.Parse(reader["IDTIPODOC"].ToString());
            // DBNull becomes an empty string through ToString, so both NULL and "" leave
            // DESCRIPCION unset.
            if (!string.IsNullOrEmpty(reader["DESCRIPCION"].ToString()))
                item.DESCRIPCION = reader["DESCRIPCION"].ToString();
            return item;
        }
    }
}
