/*
 * Reads and writes TBAECOMMERCE rows with plain ADO.NET, opening a new SqlConnection inside a
 * using block on each call from the connection string the caller passes. GetAll and Get turn each
 * reader row into an Ecommerce through ToEntity, while Insert and Update bind the entity's five
 * editable columns through ToSql. Both mappers treat an empty string and NULL alike, so text saved
 * as empty reads back as null.
 */
using System;
using System.Collections.Generic;
using TELTELIN.CapaDatos.Entities;
using System.Data.SqlClient;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class EcommerceSql
    {
        /// <summary>
        /// Any failure is written to the console and then rethrown to the caller.
        /// </summary>
        public static List<Ecommerce> GetAll(string connString)
        {
            // Returned empty, not null, when the table has no rows.
            List<Ecommerce> ecommerceList = new List<Ecommerce>();

            try
            {
                using (SqlConnection connection = new SqlConnection(connString))
                {
                    string qry = string.Empty;
                    qry = "SELECT IDECOMMERCE, NOMBRE, DESCRIPCION, IDESTATUS, IMAGEN_URL, API_URL FROM TBAECOMMERCE";

                    SqlCommand cmd = new SqlCommand(qry, connection);
                    connection.Open();

                    SqlDataReader reader = cmd.ExecuteReader();

                    while (reader.Read())
                    {
                        ecommerceList.Add(ToEntity(reader));
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
                // A bare throw rethrows with the original stack trace intact.
                throw;
            }
            return ecommerceList;
        }

        /// <summary>
        /// Returns null when no row matches. Unlike Insert, connection and query errors
        /// propagate to the caller.
        /// </summary>
        public static Ecommerce Get(int id, string connString)
        {
            // Stays null when the reader returns no row for the id.
            Ecommerce ecommerce = null;

            using (SqlConnection connection = new SqlConnection(connString))
            {
                string qry = string.Empty;
                qry = "SELECT IDECOMMERCE, NOMBRE, DESCRIPCION, IDESTATUS, IMAGEN_URL, API_URL FROM TBAECOMMERCE WHERE IDECOMMERCE = @IDECOMMERCE";

                SqlCommand cmd = new SqlCommand(qry, connection);
                cmd.Parameters.AddWithValue("@IDECOMMERCE", id);
                connection.Open();

                SqlDataReader reader = cmd.ExecuteReader();
                // This is a loop rather than one Read, so if several rows matched, the last one
                // would be returned.
                while (reader.Read())
                {
                    ecommerce = ToEntity(reader);
                }
            }

            return ecommerce;
        }

        /// <summary>
        /// Returns the new identity. Errors are written to the console and rethrown.
        /// </summary>
        public static int Insert(Ecommerce item, string connString)
        {
            int newId = 0;
            try
            {
                using (SqlConnection connection = new SqlConnection(connString))
                {
                    // The batch inserts and then selects SCOPE_IDENTITY(), the identity made in
                    // this scope, which ExecuteScalar returns as the first column of the first
                    // row.
                    SqlCommand cmd = new SqlCommand("INSERT TBAECOMMERCE(NOMBRE, DESCRIPCION, IDESTATUS, IMAGEN_URL, API_URL) " +
                        "VALUES(@NOMBRE, @DESCRIPCION, @IDESTATUS, @IMAGEN_URL, @API_URL); SELECT SCOPE_IDENTITY()", connection);

                    ToSql(item, ref cmd);
                    connection.Open();

                    // SCOPE_IDENTITY() comes back as a decimal such as 42, which Convert.ToInt32
                    // turns into the int 42.
                    newId = Convert.ToInt32(cmd.ExecuteScalar());
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
                throw;
            }
            return newId;
        }

        /// <summary>
        /// Returns the number of rows changed. 0 means no row with that id; errors propagate to
        /// the caller.
        /// </summary>
        public static int Update(Ecommerce item, string connString)
        {
            int rowsAffected = 0;
            try
            {
                using (SqlConnection connection = new SqlConnection(connString))
                {
                    SqlCommand cmd = new SqlCommand("UPDATE TBAECOMMERCE SET NOMBRE=@NOMBRE, DESCRIPCION=@DESCRIPCION, IDESTATUS=@IDESTATUS, " +
                        "IMAGEN_URL=@IMAGEN_URL, API_URL=@API_URL WHERE IDECOMMERCE=@IDECOMMERCE; ", connection);

                    // The key is bound here because ToSql adds only the five value columns;
                    // SqlClient matches parameters by name, so their order does not matter.
                    cmd.Parameters.AddWithValue("@IDECOMMERCE", item.IDECOMMERCE);
                    ToSql(item, ref cmd);

                    connection.Open();
                    rowsAffected = cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
                throw;
            }
            return rowsAffected;
        }


        /// <summary>
        /// Adds the five value parameters shared by Insert and Update; null or empty strings become
        /// DBNull.Value, so NOMBRE = "" is stored as NULL.
        /// </summary>
        private static void ToSql(Ecommerce item, ref SqlCommand qry)
        {
            if (!string.IsNullOrEmpty(item.NOMBRE)) qry.Parameters.AddWithValue("@NOMBRE", item.NOMBRE); else qry.Parameters.AddWithValue("@NOMBRE", DBNull.Value);
            if (!string.IsNullOrEmpty(item.DESCRIPCION)) qry.Parameters.AddWithValue("@DESCRIPCION", item.DESCRIPCION); else qry.Parameters.AddWithValue("@DESCRIPCION", DBNull.Value);
            // A parameter whose value is plain null is not sent at all, which is why DBNull.Value
            // is passed instead.
            if (item.IDESTATUS.HasValue) qry.Parameters.AddWithValue("@IDESTATUS", item.IDESTATUS); else qry.Parameters.AddWithValue("@IDESTATUS", DBNull.Value);
            if (!string.IsNullOrEmpty(item.IMAGEN_URL)) qry.Parameters.AddWithValue("@IMAGEN_URL", item.IMAGEN_URL); else qry.Parameters.AddWithValue("@IMAGEN_URL", DBNull.Value);
            if (!string.IsNullOrEmpty(item.API_URL)) qry.Parameters.AddWithValue("@API_URL", item.API_URL); else qry.Parameters.AddWithValue("@API_URL", DBNull.Value);
        }

        /// <summary>
        /// Reads columns by name, so the reader's row must contain all six; a missing column makes
        /// the indexer throw IndexOutOfRangeException.
        /// </summary>
        public static Ecommerce ToEntity(SqlDataReader reader)
        {
            Ecommerce item = new Ecommerce();

            // A NULL key leaves IDECOMMERCE at 0; values go through ToString and int.Parse, so 7
            // becomes "7" and then 7.
            if (reader["IDECOMMERCE"] != DBNull.Value) item.IDECOMMERCE = int.Parse(reader["IDECOMMERCE"].ToString());
            // DBNull.ToString() yields an empty string, so NULL and '' both leave the property
            // null, mirroring ToSql.
            if (!string.IsNullOrEmpty(reader["NOMBRE"].ToString())) item.NOMBRE = reader["NOMBRE"].ToString();
            if (!string.IsNullOrEmpty(reader["DESCRIPCION"].ToString())) item.DESCRIPCION = reader["DESCRIPCION"].ToString();
            // A NULL status keeps IDESTATUS null instead of 0.
            if (reader["IDESTATUS"] != DBNull.Value) item.IDESTATUS = int.Parse(reader["IDESTATUS"].ToString());
            if (!string.IsNullOrEmpty(reader["IMAGEN_URL"].ToString())) item.IMAGEN_URL = reader["IMAGEN_URL"].ToString();
            if (!string.IsNullOrEmpty(reader["API_URL"].ToString())) item.API_URL = reader["API_URL"].ToString();

            return item;
        }
    }
}
