/*
 * Reads and writes rows of the TBAMODELO table through ADO.NET. GetAll and Get read rows, and
 * ToEntity turns each row into a Modelo. Insert and Update first call Get with the item's
 * IDMODELO, which opens its own connection, and then write on a second connection. ToSql adds the
 * shared @DESCRIPCION, @ULTACT and @ACTIVO parameters. Each public method takes a connection
 * string and opens and disposes its own SqlConnection, so no state is kept between calls.
 */
namespace TELTELIN.CapaDatos.ProviderSql
{
	using System;
	using System.Data.SqlClient;
	using System.Collections.Generic;
	using TELTELIN.CapaDatos.Entities;

	/// <summary>
	///   This class is sql provider for Modelo table
	/// </summary>
    public class ModeloSql
    {
        /// <summary>
        ///   This method will return a list of Modelo
        /// </summary>
        /// <returns>List<Modelo></returns>
        public static List<Modelo> GetAll(string connString)
        {
            // The list is created before the try block, so it is always returned: empty when
            // nothing matches, and holding only the rows read so far if an exception stops the
            // loop.
            List<Modelo> items = new List<Modelo>();

            try
            {
                using (SqlConnection connection = new SqlConnection(connString))
                {
                    string queryString = string.Empty;

                    // Only rows with ACTIVO equal to '1' are listed; Get below has no such filter,
                    // so it can return inactive rows.
                    queryString = "SELECT IDMODELO, DESCRIPCION, ULTACT, ACTIVO FROM TBAMODELO WHERE ACTIVO='1'";

                    SqlCommand qry = new SqlCommand(queryString, connection);

                    connection.Open();

                    SqlDataReader dr = qry.ExecuteReader();

                    while (dr.Read())
                    {
                        items.Add(ToEntity(dr));
                    }
                }
            }
            catch (System.Exception ex)
            {
                System.Console.Write(ex.Message);
            }
            return items;
        }

        /// <summary>
        ///   This method will return specific info
        /// </summary>
        /// <param name="id">Modelo Id</param>
        /// <returns>Modelo</returns>
        public static Modelo Get(int id, string connString)
        {
            Modelo item = null;
            using (SqlConnection connection = new SqlConnection(connString))
            {
                string queryString = string.Empty;
                queryString = "SELECT IDMODELO, DESCRIPCION, ULTACT, ACTIVO FROM TBAMODELO WHERE IDMODELO = @IDMODELO";

                SqlCommand qry = new SqlCommand(queryString, connection);
                qry.Parameters.AddWithValue("@IDMODELO", id);

                connection.Open();

                SqlDataReader dr = qry.ExecuteReader();

                // Every matching row is read and each one overwrites item, so the last row wins;
                // with no match, null is returned.
                while (dr.Read())
                {
                    item = ToEntity(dr);
                }
            }
            return item;
        }

        /// <summary>
        ///  Insert a Modelo
        /// </summary>
        public static int Insert(Modelo item, string connString)
        {
            // 0 means not inserted because the id already exists; errors are rethrown.
            var result = 0;
            try
            {
                using (SqlConnection connection = new SqlConnection(connString))
                {
                    // The existence check runs before the outer connection is opened, and it uses
                    // its own connection, so two connections are not open at once here.
                    var entity = Get(item.IDMODELO, connString);
                    if (entity == null)
                    {
                        SqlCommand qry = new SqlCommand("INSERT TBAMODELO(DESCRIPCION, ULTACT, ACTIVO) VALUES(@DESCRIPCION, @ULTACT, @ACTIVO); SELECT SCOPE_IDENTITY()", connection);
                        ToSql(item, ref qry);
                        connection.Open();
                        // The batch returns SCOPE_IDENTITY(), the identity created by this INSERT
                        // in this scope, as a numeric value; Convert.ToInt32 turns it into the new
                        // IDMODELO.
                        result = Convert.ToInt32(qry.ExecuteScalar());
                    }
                }
            }
            catch (System.Exception ex)
            {
                System.Console.Write(ex.Message);
                throw;
            }
            return result;
        }

        /// <summary>
        /// Update a Modelo
        /// </summary>
        public static int Update(Modelo item, string connString)
        {
            var result = 0;
            try
            {
                using (SqlConnection connection = new SqlConnection(connString))
                {
                    // 0 is returned when the row does not exist.
                    var entity = Get(item.IDMODELO, connString);
                    if (entity != null)
                    {
                        // For example, with ACTIVO null the text becomes "UPDATE TBAMODELO SET
                        // DESCRIPCION = @DESCRIPCION, ULTACT = @ULTACT WHERE IDMODELO=@IDMODELO;
                        // ".
                        SqlCommand qry = new SqlCommand("UPDATE TBAMODELO SET DESCRIPCION = @DESCRIPCION, ULTACT = @ULTACT" + (item.ACTIVO.HasValue ? ", ACTIVO = @ACTIVO" : "") + " WHERE IDMODELO=@IDMODELO; ", connection);
                        qry.Parameters.AddWithValue("@IDMODELO", item.IDMODELO);
                        // ToSql also adds @ACTIVO; the active flag is written only when the caller
                        // sets it, so an unset flag leaves the stored value as it is.
                        ToSql(item, ref qry);
                        connection.Open();
                        // ExecuteNonQuery returns the number of rows the UPDATE changed.
                        result = qry.ExecuteNonQuery();
                    }
                }
            }
            catch (System.Exception ex)
            {
                System.Console.Write(ex.Message);
                throw;
            }
            return result;
        }

        /// <summary>
        /// Delete item
        /// </summary>
        public static int Delete(int id, string connString)
        {
            var result = 0;
            try
            {
                using (SqlConnection connection = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("DELETE FROM TBAMODELO WHERE IDMODELO = @IDMODELO", connection);
                    qry.Parameters.AddWithValue("@IDMODELO", id);

                    connection.Open();

                    result = qry.ExecuteNonQuery();
                }
            }
            catch (SqlException ex)
            {
                System.Console.Write(ex.Message);
                throw;
            }
            return result;
        }

        /// <summary>
        /// Add parameters to sql
        /// </summary>
        private static void ToSql(Modelo item, ref SqlCommand qry)
        {
            // A null or empty description is stored as NULL, so "" is never written.
            if (!string.IsNullOrEmpty(item.DESCRIPCION))
                qry.Parameters.AddWithValue("@DESCRIPCION", item.DESCRIPCION);
            else
                qry.Parameters.AddWithValue("@DESCRIPCION", DBNull.Value);
            if (item.ULTACT != null)
                qry.Parameters.AddWithValue("@ULTACT", item.ULTACT);
            else
                qry.Parameters.AddWithValue("@ULTACT", DBNull.Value);
            // When ACTIVO is unset, 1 is sent; an Insert therefore creates an active row by
            // default.
            if (item.ACTIVO != null)
                qry.Parameters.AddWithValue("@ACTIVO", item.ACTIVO);
            else
                qry.Parameters.AddWithValue("@ACTIVO", 1);
        }

        /// <summary>
        /// Parse to entity
        /// </summary>
        public static Modelo ToEntity(SqlDataReader reader)
        {
            Modelo item = new Modelo();
            // Each value goes through its string form before parsing. NULL columns leave the
            // entity's defaults as they are.
            if (reader["IDMODELO"] != DBNull.Value)
                item.IDMODELO = int.Parse(reader["IDMODELO"].ToString());
            // DBNull.ToString() gives "", so a NULL and an empty description both leave
            // DESCRIPCION unset.
            if (!string.IsNullOrEmpty(reader["DESCRIPCION"].ToString()))
                item.DESCRIPCION = reader["DESCRIPCION"].ToString();
            if (reader["ULTACT"] != DBNull.Value)
                item.ULTACT = DateTime.Parse(reader["ULTACT"].ToString());
            // ACTIVO is read only when Helpers.HasColumn reports that the reader has it.
            // bool.Parse accepts the "True"/"False" text that a bit value prints as.
            if (Helpers.HasColumn(reader, "ACTIVO"))
            {
                if (reader["ACTIVO"] != DBNull.Value)
                    item.ACTIVO = bool.Parse(reader["ACTIVO"].ToString());
            }
            return item;
        }
    }
}
