/*
 * Reads and writes rows of the TBAMUNICIPIO table, which has an id and a description. GetAll and
 * Get read rows and map them through ToEntity. Insert and Update use Get to check whether
 * IDMUNICIPIO exists before writing, and ToSql adds the @DESCRIPCION parameter. Every method opens
 * and disposes its own connection from the given connection string.
 */
namespace TELTELIN.CapaDatos.ProviderSql
{
	using System;
	using System.Data.SqlClient;
	using System.Collections.Generic;
	using TELTELIN.CapaDatos.Entities;

	/// <summary>
	///   This class is sql provider for Municipio table
	/// </summary>
    public class MunicipioSql
    {
        /// <summary>
        ///   This method will return a list of Municipio
        /// </summary>
        /// <returns>List<Municipio></returns>
        public static List<Municipio> GetAll(string connString)
        {
            // Returned even when the query fails: any exception is written to the console and
            // swallowed, so the caller gets an empty or partial list.
            List<Municipio> items = new List<Municipio>();

            try
            {
                using (SqlConnection connection = new SqlConnection(connString))
                {
                    string queryString = string.Empty;

                    // No filter and no ORDER BY, so every municipio is returned in whatever order
                    // the server chooses.
                    queryString = "SELECT IDMUNICIPIO, DESCRIPCION FROM TBAMUNICIPIO";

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
        /// <param name="id">Municipio Id</param>
        /// <returns>Municipio</returns>
        public static Municipio Get(int id, string connString)
        {
            Municipio item = null;
            using (SqlConnection connection = new SqlConnection(connString))
            {
                string queryString = string.Empty;
                queryString = "SELECT IDMUNICIPIO, DESCRIPCION FROM TBAMUNICIPIO WHERE IDMUNICIPIO = @IDMUNICIPIO";

                SqlCommand qry = new SqlCommand(queryString, connection);
                qry.Parameters.AddWithValue("@IDMUNICIPIO", id);

                connection.Open();

                SqlDataReader dr = qry.ExecuteReader();

                while (dr.Read())
                {
                    item = ToEntity(dr);
                }
            }
            return item;
        }

        /// <summary>
        ///  Insert a Municipio
        /// </summary>
        public static int Insert(Municipio item, string connString)
        {
            // Returns the new identity, or 0 when the id already exists; errors are written and rethrown.
            var result = 0;
            try
            {
                using (SqlConnection connection = new SqlConnection(connString))
                {
                    // A missing row is detected by Get returning null; an IDMUNICIPIO of 0 on a
                    // new item normally finds nothing, so the insert goes ahead.
                    var entity = Get(item.IDMUNICIPIO, connString);
                    if (entity == null)
                    {
                        // Only DESCRIPCION is inserted, so the id comes from the table's identity,
                        // and SCOPE_IDENTITY() returns it as the scalar result.
                        SqlCommand qry = new SqlCommand("INSERT TBAMUNICIPIO(DESCRIPCION) VALUES(@DESCRIPCION); SELECT SCOPE_IDENTITY()", connection);
                        ToSql(item, ref qry);
                        connection.Open();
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
        /// Update a Municipio
        /// </summary>
        public static int Update(Municipio item, string connString)
        {
            // 0 is returned for a missing row; errors are written and rethrown; otherwise rows
            // affected.
            var result = 0;
            try
            {
                using (SqlConnection connection = new SqlConnection(connString))
                {
                    var entity = Get(item.IDMUNICIPIO, connString);
                    if (entity != null)
                    {
                        // The identity column is only matched in the WHERE clause, never set, so
                        // the description is the only field that changes.
                        SqlCommand qry = new SqlCommand("UPDATE TBAMUNICIPIO SET DESCRIPCION = @DESCRIPCION  WHERE IDMUNICIPIO=@IDMUNICIPIO; ", connection);
                        // @IDMUNICIPIO is added here and @DESCRIPCION by ToSql, so the command has
                        // both placeholders before it runs.
                        qry.Parameters.AddWithValue("@IDMUNICIPIO", item.IDMUNICIPIO);
                        ToSql(item, ref qry);
                        connection.Open();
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
                    SqlCommand qry = new SqlCommand("DELETE FROM TBAMUNICIPIO WHERE IDMUNICIPIO = @IDMUNICIPIO", connection);
                    qry.Parameters.AddWithValue("@IDMUNICIPIO", id);

                    connection.Open();

                    result = qry.ExecuteNonQuery();
                }
            }
            catch (SqlException ex)
            {
                System.Console.Write(ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Add parameters to sql
        /// </summary>
        private static void ToSql(Municipio item, ref SqlCommand qry)
        {
            // A null or empty description is sent as DBNull, so it is stored as NULL and never as
            // "".
            if (!string.IsNullOrEmpty(item.DESCRIPCION))
                qry.Parameters.AddWithValue("@DESCRIPCION", item.DESCRIPCION);
            else
                qry.Parameters.AddWithValue("@DESCRIPCION", DBNull.Value);
        }

        /// <summary>
        /// Parse to entity
        /// </summary>
        public static Municipio ToEntity(SqlDataReader reader)
        {
            Municipio item = new Municipio();
            if (reader["IDMUNICIPIO"] != DBNull.Value)
                item.IDMUNICIPIO = int.Parse(reader["IDMUNICIPIO"].ToString());
            // A NULL description prints as "", so both NULL and empty text leave DESCRIPCION at
            // its default.
            if (!string.IsNullOrEmpty(reader["DESCRIPCION"].ToString()))
                item.DESCRIPCION = reader["DESCRIPCION"].ToString();
            return item;
        }
    }
}
