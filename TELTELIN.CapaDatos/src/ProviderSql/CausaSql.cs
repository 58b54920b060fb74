/*
 * Reads and writes TBACAUSA rows, each an IDCAUSA key with a DESCRIPCION text, opening a new
 * SqlConnection inside a using block for every call. Get and GetAll map reader rows through
 * ToEntity. Insert and Update fill @DESCRIPCION through ToSql, so both write the description the
 * same way.
 */
using TELTELIN.CapaDatos.Entities;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class CausaSql
    {
        /// <summary>
        /// Returns null when no row has the id. If several rows matched, each overwrites p and the
        /// last read is kept.
        /// </summary>
        public static Causa Get(int id, string connString)
        {
            Causa p = null;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string qryString = string.Empty;

                    qryString = "SELECT IDCAUSA, DESCRIPCION FROM TBACAUSA WHERE IDCAUSA = @IDCAUSA";

                    SqlCommand qry = new SqlCommand(qryString, conn);
                    qry.Parameters.AddWithValue("@IDCAUSA", id);
                    conn.Open();

                    SqlDataReader reader = qry.ExecuteReader();

                    while (reader.Read())
                    {
                        p = ToEntity(reader);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return p;
        }

        /// <summary>
        /// An empty table gives an empty list, not null. The order is whatever the server returns,
        /// since the query has no ORDER BY.
        /// </summary>
        public static List<Causa> GetAll(string connString)
        {
            List<Causa> p = new List<Causa>();

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string qryString = string.Empty;

                    qryString = "SELECT IDCAUSA, DESCRIPCION FROM TBACAUSA";

                    SqlCommand qry = new SqlCommand(qryString, conn);
                    conn.Open();

                    SqlDataReader reader = qry.ExecuteReader();

                    while (reader.Read())
                    {
                        p.Add(ToEntity(reader));
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return p;
        }

        /// <summary>
        /// Returns the IDCAUSA the database generated, read from SCOPE_IDENTITY() in the same batch
        /// and converted with Convert.ToInt32. item.IDCAUSA is not sent.
        /// </summary>
        public static int Insert(Causa item, string connString)
        {
            int id = 0;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("INSERT TBACAUSA(DESCRIPCION) VALUES(@DESCRIPCION); SELECT SCOPE_IDENTITY()", conn);

                    ToSql(item, ref qry);
                    conn.Open();

                    id = Convert.ToInt32(qry.ExecuteScalar());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return id;
        }

        /// <summary>
        /// Returns rows affected, so 0 means no row had item.IDCAUSA. DESCRIPCION is always in the
        /// SET, so an empty description clears the stored one to NULL.
        /// </summary>
        public static int Update(Causa item, string connString)
        {
            int filasAfectadas = 0;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("UPDATE TBACAUSA SET DESCRIPCION = @DESCRIPCION WHERE IDCAUSA=@IDCAUSA; ", conn);

                    // Parameters are bound by name, so the key can be added before ToSql adds
                    // @DESCRIPCION.
                    qry.Parameters.AddWithValue("@IDCAUSA", item.IDCAUSA);
                    ToSql(item, ref qry);
                    conn.Open();

                    filasAfectadas = qry.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return filasAfectadas;
        }

        /// <summary>
        /// A null or empty DESCRIPCION is sent as DBNull.Value. A Causa saved with "" is stored as
        /// NULL, and on the next read ToEntity leaves DESCRIPCION unset rather than "".
        /// </summary>
        private static void ToSql(Causa item, ref SqlCommand qry)
        {

            if (!string.IsNullOrEmpty(item.DESCRIPCION))
                qry.Parameters.AddWithValue("@DESCRIPCION", item.DESCRIPCION);
            else
                qry.Parameters.AddWithValue("@DESCRIPCION", DBNull.Value);
        }

        /// <summary>
        /// Convert from database to entity
        /// </summary>
        private static Causa ToEntity(SqlDataReader reader)
        {
            Causa p = new Causa();

            // A property is set only when Helpers.HasColumn passes and the value is not DBNull.
            // IDCAUSA goes through ToString and int.Parse, so 7 becomes "7" and then 7.
            if (Helpers.HasColumn(reader, "IDCAUSA") && reader["IDCAUSA"] != DBNull.Value)
                p.IDCAUSA = int.Parse(reader["IDCAUSA"].ToString());

            if (Helpers.HasColumn(reader, "DESCRIPCION") && reader["DESCRIPCION"] != DBNull.Value)
                p.DESCRIPCION = reader["DESCRIPCION"].ToString();

            return p;
        }
    }
}
