/*
 * Reads and writes rows of TBACARRIER; each public method opens a new SqlConnection from the given
 * string and closes it when it leaves the using block. Reads go through ToEntity and writes
 * through ToSql, so the column lists in the SQL strings, the parameters added in ToSql and the
 * fields read in ToEntity must stay in step. On both insert and update, ACTIVO falls back to 1
 * when the carrier has no value for it.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class CarrierSql
    {
        /// <summary>
        /// Returns the carrier with the given IDCARRIER, or null when none matches; if the reader
        /// yields more than one row, the last one is kept.
        /// </summary>
        public static Carrier Get(int id, string connString)
        {
            Carrier item = null;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string query = string.Empty;
                    query = "SELECT IDCARRIER, CARRIERIDTE, DESCRIPCION, IDPROVEEDORTE, ACTIVO FROM TBACARRIER WHERE IDCARRIER = @IDCARRIER";

                    SqlCommand qry = new SqlCommand(query, conn);
                    qry.Parameters.AddWithValue("@IDCARRIER", id);

                    conn.Open();
                    SqlDataReader reader = qry.ExecuteReader();

                    while (reader.Read())
                    {
                        item = ToEntity(reader);
                    }
                }
            }
            catch (Exception ex)
            {

                // Errors reach the caller with their original type; the connection has already
                // been disposed by the using block.
                throw ex;
            }

            return item;
        }

        /// <summary>
        /// Loads all carriers, active or not, because the query has no filter on ACTIVO and no
        /// ORDER BY, so the order is whatever the server returns.
        /// </summary>
        public static List<Carrier> GetAll(string connString)
        {
            List<Carrier> lst = new List<Carrier>();

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string query = string.Empty;
                    query = "SELECT IDCARRIER, CARRIERIDTE, DESCRIPCION, IDPROVEEDORTE, ACTIVO FROM TBACARRIER " ;

                    SqlCommand qry = new SqlCommand(query, conn);
                    conn.Open();
                    SqlDataReader reader = qry.ExecuteReader();

                    while (reader.Read())
                    {
                        lst.Add(ToEntity(reader));
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return lst;
        }

        /// <summary>
        /// Inserts a carrier and returns the identity from SCOPE_IDENTITY(), which reports the key
        /// made in this same scope and not one made in another scope such as a trigger.
        /// </summary>
        public static int Insert(Carrier item, string connString)
        {
            int id = 0;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("INSERT TBACARRIER(CARRIERIDTE, DESCRIPCION, IDPROVEEDORTE, ACTIVO) VALUES(@CARRIERIDTE, @DESCRIPCION, @IDPROVEEDORTE, @ACTIVO); SELECT SCOPE_IDENTITY()", conn);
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
        /// Rewrites every data column of the row matched by item.IDCARRIER and returns how many
        /// rows changed, which is 0 if that key does not exist. Because ToSql substitutes a
        /// default, an unset ACTIVO is written as 1 here too.
        /// </summary>
        public static int Update(Carrier item, string connString)
        {
            int filasAfectadas = 0;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("UPDATE TBACARRIER SET CARRIERIDTE = @CARRIERIDTE, DESCRIPCION = @DESCRIPCION, IDPROVEEDORTE = @IDPROVEEDORTE, ACTIVO = @ACTIVO WHERE IDCARRIER=@IDCARRIER; ", conn);
                    qry.Parameters.AddWithValue("@IDCARRIER", item.IDCARRIER);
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

        static void ToSql(Carrier item, ref SqlCommand qry)
        {
        if (item.CARRIERIDTE != null)
          qry.Parameters.AddWithValue("@CARRIERIDTE", item.CARRIERIDTE);
        else
          qry.Parameters.AddWithValue("@CARRIERIDTE", System.DBNull.Value);
          
        if (!string.IsNullOrEmpty(item.DESCRIPCION))
          qry.Parameters.AddWithValue("@DESCRIPCION", item.DESCRIPCION);
        else
          qry.Parameters.AddWithValue("@DESCRIPCION", System.DBNull.Value);
          
        if (item.IDPROVEEDORTE != null)
          qry.Parameters.AddWithValue("@IDPROVEEDORTE", item.IDPROVEEDORTE);
        else
          qry.Parameters.AddWithValue("@IDPROVEEDORTE", System.DBNull.Value);
          
        // ACTIVO is the one column with a fallback instead of NULL: a null value is sent as 1.
        if (item.ACTIVO != null)
          qry.Parameters.AddWithValue("@ACTIVO", item.ACTIVO);
        else
          qry.Parameters.AddWithValue("@ACTIVO", 1);
          
        }

        /// <summary>
        /// Maps the current reader row to a Carrier. Each of the five columns is copied only when
        /// Helpers.HasColumn accepts it and the value is not DBNull. Numeric columns go through
        /// ToString and int.Parse, so a reader value of 7 becomes the int 7, and any value whose
        /// text is not a whole number makes int.Parse throw a FormatException.
        /// </summary>
        static Carrier ToEntity(SqlDataReader reader)
        {
            Carrier item = new Carrier();

            if (Helpers.HasColumn(reader, "IDCARRIER") && reader["IDCARRIER"] != DBNull.Value)
                item.IDCARRIER = int.Parse(reader["IDCARRIER"].ToString());

            if (Helpers.HasColumn(reader, "CARRIERIDTE") && reader["CARRIERIDTE"] != DBNull.Value)
                item.CARRIERIDTE = int.Parse(reader["CARRIERIDTE"].ToString());

            if (Helpers.HasColumn(reader, "DESCRIPCION") && reader["DESCRIPCION"] != DBNull.Value)
                item.DESCRIPCION = reader["DESCRIPCION"].ToString();

            if (Helpers.HasColumn(reader, "IDPROVEEDORTE") && reader["IDPROVEEDORTE"] != DBNull.Value)
                item.IDPROVEEDORTE = int.Parse(reader["IDPROVEEDORTE"].ToString());

            if (Helpers.HasColumn(reader, "ACTIVO") && reader["ACTIVO"] != DBNull.Value)
                item.ACTIVO = int.Parse(reader["ACTIVO"].ToString());

            return item;
        }
    }
}
