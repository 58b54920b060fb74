/*
 * Reads and writes TBADESCRIPCIONART rows, each pairing an IDDESCRIPCIONART key with a DESCRIPCION
 * text, with each call opening and disposing its own SqlConnection. Rows read by Get and GetAll
 * become entities through ToEntity. Insert and Update both take @DESCRIPCION from ToSql, while
 * Update binds the key itself.
 */
using TELTELIN.CapaDatos.Entities;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class DescripcionArticuloSql
    {
        /// <summary>
        /// Returns null if no row carries the id. When more than one row matches, the loop keeps
        /// overwriting p, so the last row read wins.
        /// </summary>
        public static DescripcionArticulo Get(int id, string connString)
        {
            DescripcionArticulo p = null;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string qryString = string.Empty;

                    qryString = "SELECT IDDESCRIPCIONART, DESCRIPCION FROM TBADESCRIPCIONART WHERE IDDESCRIPCIONART = @IDDESCRIPCIONART";

                    SqlCommand qry = new SqlCommand(qryString, conn);
                    qry.Parameters.AddWithValue("@IDDESCRIPCIONART", id);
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
        /// Returns an empty list, not null, for an empty table. Without an ORDER BY, rows come in
        /// server order.
        /// </summary>
        public static List<DescripcionArticulo> GetAll(string connString)
        {
            List<DescripcionArticulo> p = new List<DescripcionArticulo>();

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string qryString = string.Empty;

                    qryString = "SELECT IDDESCRIPCIONART, DESCRIPCION FROM TBADESCRIPCIONART";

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
        /// The new key comes from SCOPE_IDENTITY() in the same batch, so it is the identity this
        /// insert produced. item.IDDESCRIPCIONART is not part of the INSERT and is ignored.
        /// </summary>
        public static int Insert(DescripcionArticulo item, string connString)
        {
            int id = 0;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("INSERT TBADESCRIPCIONART(DESCRIPCION) VALUES(@DESCRIPCION); SELECT SCOPE_IDENTITY()", conn);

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
        /// Returns rows affected, where 0 means no row had item.IDDESCRIPCIONART. Since DESCRIPCION
        /// is always set, a null or empty one in item overwrites the stored text with NULL.
        /// </summary>
        public static int Update(DescripcionArticulo item, string connString)
        {
            int filasAfectadas = 0;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("UPDATE TBADESCRIPCIONART SET DESCRIPCION = @DESCRIPCION WHERE IDDESCRIPCIONART=@IDDESCRIPCIONART; ", conn);

                    // Named binding means this key parameter can precede the @DESCRIPCION one that
                    // ToSql adds.
                    qry.Parameters.AddWithValue("@IDDESCRIPCIONART", item.IDDESCRIPCIONART);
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
        /// Null and "" are both sent as DBNull.Value, so an empty description is stored as NULL.
        /// Reading it back, ToEntity then leaves DESCRIPCION unset instead of "".
        /// </summary>
        private static void ToSql(DescripcionArticulo item, ref SqlCommand qry)
        {

            if (!string.IsNullOrEmpty(item.DESCRIPCION))
                qry.Parameters.AddWithValue("@DESCRIPCION", item.DESCRIPCION);
            else
                qry.Parameters.AddWithValue("@DESCRIPCION", DBNull.Value);
        }

        /// <summary>
        /// Convert from database to entity
        /// </summary>
        private static DescripcionArticulo ToEntity(SqlDataReader reader)
        {
            DescripcionArticulo p = new DescripcionArticulo();

            // Each property is filled only if Helpers.HasColumn passes and the value is not
            // DBNull. The key is formatted with ToString and parsed with int.Parse, so 15 becomes
            // "15" and then 15.
            if (Helpers.HasColumn(reader, "IDDESCRIPCIONART") && reader["IDDESCRIPCIONART"] != DBNull.Value)
                p.IDDESCRIPCIONART = int.Parse(reader["IDDESCRIPCIONART"].ToString());

            if (Helpers.HasColumn(reader, "DESCRIPCION") && reader["DESCRIPCION"] != DBNull.Value)
                p.DESCRIPCION = reader["DESCRIPCION"].ToString();

            return p;
        }
    }
}
