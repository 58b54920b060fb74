/*
 * Reads and saves TipoMica rows in TBATIPOMICA. GetAll and Get map rows through ToEntity, while
 * Insert and Update fill the description and active flag through the shared ToSql, with Update
 * binding the key itself. Each call uses its own connection and rethrows any exception.
 */
using TELTELIN.CapaDatos.Entities;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class TipoMicaSql
    {
        public static List<TipoMica> GetAll(string connString, bool esActivo = true)
        {
            List<TipoMica> ObjEnlace = new List<TipoMica>();
            try
            {
                using (SqlConnection cn = new SqlConnection(connString))
                {
                    string query = string.Empty;
                    // The flag narrows rather than widens the result: the default true returns
                    // only active rows and false returns only inactive ones, so no call here
                    // returns both.
                    query = "SELECT IDTIPOMICA,DESCRIPCION,ACTIVO,TIMESTAMP FROM TBATIPOMICA WHERE ACTIVO = @ACTIVO";
                    SqlCommand qry = new SqlCommand(query, cn);
                    qry.Parameters.AddWithValue("@ACTIVO", esActivo);
                    cn.Open();
                    SqlDataReader dr = qry.ExecuteReader();
                    while (dr.Read())
                    {
                        ObjEnlace.Add(ToEntity(dr));
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ObjEnlace;
        }

        public static TipoMica Get(int id, string connString)
        {
            // Stays null when the id is not found.
            TipoMica ObjEnlace = null;
            try
            {
                using (SqlConnection cn = new SqlConnection(connString))
                {
                    string query = string.Empty;
                    // TIMESTAMP is selected, but ToEntity does not map it.
                    query = "SELECT IDTIPOMICA,DESCRIPCION,ACTIVO,TIMESTAMP FROM TBATIPOMICA WHERE IDTIPOMICA = @IDTIPOMICA";
                    SqlCommand qry = new SqlCommand(query, cn);
                    qry.Parameters.AddWithValue("@IDTIPOMICA", id);
                    cn.Open();
                    SqlDataReader dr = qry.ExecuteReader();
                    while (dr.Read())
                    {
                        ObjEnlace = ToEntity(dr);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ObjEnlace;
        }

        public static int Insert(TipoMica item, string connString)
        {
            int id = 0;
            try
            {
                using (SqlConnection cn = new SqlConnection(connString))
                {
                    SqlCommand cmdInsert = new SqlCommand("INSERT TBATIPOMICA (DESCRIPCION,ACTIVO) VALUES (@DESCRIPCION,@ACTIVO); SELECT SCOPE_IDENTITY()", cn);
                    ToSql(item, ref cmdInsert);
                    cn.Open();
                    // The insert and SCOPE_IDENTITY() run in one batch, so the scalar is the
                    // identity created here, converted from decimal to int. Parameters were added
                    // before Open, which is fine because they do not need an open connection.
                    id = Convert.ToInt32(cmdInsert.ExecuteScalar());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return id;
        }

        /// <summary>
        /// The return value is the count of rows affected, not an id.
        /// </summary>
        public static int Update(TipoMica item, string connString)
        {
            int filasAfectadas = 0;
            try
            {
                using (SqlConnection cn = new SqlConnection(connString))
                {
                    SqlCommand cmdUpdate = new SqlCommand("UPDATE TBATIPOMICA SET DESCRIPCION = @DESCRIPCION, ACTIVO = @ACTIVO WHERE IDTIPOMICA = @IDTIPOMICA;", cn);
                    cmdUpdate.Parameters.AddWithValue("@IDTIPOMICA", item.IDTIPOMICA);
                    // ToSql adds only @DESCRIPCION and @ACTIVO; the key is bound just above.
                    ToSql(item, ref cmdUpdate);
                    cn.Open();
                    filasAfectadas = cmdUpdate.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return filasAfectadas;
        }
        private static void ToSql(TipoMica item, ref SqlCommand qry)
        {
            if (!string.IsNullOrEmpty(item.DESCRIPCION))
                qry.Parameters.AddWithValue("@DESCRIPCION", item.DESCRIPCION);
            else
                qry.Parameters.AddWithValue("@DESCRIPCION", DBNull.Value);
            if (item.ACTIVO != null)
                qry.Parameters.AddWithValue("@ACTIVO", item.ACTIVO);
            else
                qry.Parameters.AddWithValue("@ACTIVO", DBNull.Value);
        }

        public static TipoMica ToEntity(SqlDataReader reader)
        {
            var item = new TipoMica();
            if (reader["IDTIPOMICA"] != DBNull.Value)
                item.IDTIPOMICA = int.Parse(reader["IDTIPOMICA"].ToString());
            if (!string.IsNullOrEmpty(reader["DESCRIPCION"].ToString()))
                item.DESCRIPCION = reader["DESCRIPCION"].ToString();
            if (reader["ACTIVO"] != DBNull.Value)
                item.ACTIVO = bool.Parse(reader["ACTIVO"].ToString());
            return item;
        }
    }
}
