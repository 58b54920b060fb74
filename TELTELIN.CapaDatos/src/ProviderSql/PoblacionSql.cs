/*
 * Reads and writes TBAPOBLACION rows as Poblacion objects (id and description) through static
 * methods that each open their own connection from the passed connection string. Insert and Update
 * first call Get on a separate connection to decide whether to write: Insert writes only when no
 * row has the item's id, and Update only when one does. Error handling differs by method: GetAll
 * logs and returns what it has, Get lets exceptions through, Insert and Update log and rethrow,
 * and Delete logs only SqlException and returns 0.
 */
using TELTELIN.CapaDatos.Entities;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace TELTELIN.CapaDatos.ProviderSql
{
    /// <summary>
    /// Summary description for PoblacionSql
    /// </summary>
    public class PoblacionSql
    {
        /// <summary>
        /// Obtener todas las poblaciones de la tabla TBAPOBLACION
        /// </summary>
        /// <param name="connString"></param>
        /// <returns></returns>
        public static List<Poblacion> GetAll(string connString)
        {
            var list = new List<Poblacion>();
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string query = string.Empty;
                    query = "SELECT IDPOBLACION, DESCRIPCION FROM TBAPOBLACION";

                    SqlCommand qry = new SqlCommand(query, conn);
                    conn.Open();
                    SqlDataReader dr = qry.ExecuteReader();
                    while (dr.Read())
                    {
                        list.Add(ToEntity(dr));
                    }
                }
            }
            catch (System.Exception ex)
            {
                Console.Write(ex.Message);
            }
            return list;
        }

        /// <summary>
        /// Obtener un item por id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static Poblacion Get(int id, string connString)
        {
            // Get has no try block, so connection and query errors reach the caller. With no
            // matching row item stays null, and with several the last row read is returned.
            Poblacion item = null;
            using (SqlConnection conn = new SqlConnection(connString))
            {
                string query = string.Empty;
                query = "SELECT IDPOBLACION, DESCRIPCION FROM TBAPOBLACION WHERE IDPOBLACION = @IDPOBLACION";

                SqlCommand qry = new SqlCommand(query, conn);
                qry.Parameters.AddWithValue("@IDPOBLACION", id);
                conn.Open();
                SqlDataReader dr = qry.ExecuteReader();
                while (dr.Read())
                {
                    item = ToEntity(dr);
                }
            }
            return item;
        }

        /// <summary>
        /// Insertar un item
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static int Insert(Poblacion item, string connString)
        {
            int result = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string query = string.Empty;

                    // The existence check uses IDPOBLACION, but the INSERT does not write it: the
                    // new row gets its identity value, which SCOPE_IDENTITY returns. For example,
                    // an item with IDPOBLACION 0 is inserted when no row 0 exists and the new id
                    // comes back; if row 0 exists, nothing is written and 0 is returned.
                    var itemFind = Get(item.IDPOBLACION, connString);
                    if (itemFind == null)
                    {

                        query = "INSERT TBAPOBLACION(DESCRIPCION) VALUES(@DESCRIPCION); SELECT SCOPE_IDENTITY()";

                        SqlCommand qry = new SqlCommand(query, conn);
                        ToSql(item, ref qry);
                        conn.Open();
                        result = Convert.ToInt32(qry.ExecuteScalar());
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
                // Because the exception is rethrown after logging, callers see the failure, unlike
                // with GetAll and Delete.
                throw;
            }
            return result;
        }

        /// <summary>
        /// Actualiza un item
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static int Update(Poblacion item, string connString)
        {
            int result = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // Get runs on its own connection before conn is opened. A missing row leaves
                    // result at 0, and an exception from Get goes to the catch and is rethrown.
                    var itemFind = Get(item.IDPOBLACION, connString);
                    if (itemFind != null)
                    {
                        SqlCommand qry = new SqlCommand("UPDATE TBAPOBLACION SET DESCRIPCION = @DESCRIPCION  WHERE IDPOBLACION=@IDPOBLACION; ", conn);
                        // ToSql supplies only @DESCRIPCION, so the key parameter is added here.
                        qry.Parameters.AddWithValue("@IDPOBLACION", item.IDPOBLACION);
                        ToSql(item, ref qry);
                        conn.Open();
                        result = qry.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
                throw;
            }
            return result;
        }

        /// <summary>
        /// Eliminar un item
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static int Delete(int id, string connString)
        {
            int result = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // Returns the number of deleted rows. It is 0 when no row has that id or when
                    // a SqlException was caught; other exceptions reach the caller.
                    SqlCommand qry = new SqlCommand("DELETE FROM TBAPOBLACION WHERE IDPOBLACION = @IDPOBLACION", conn);
                    qry.Parameters.AddWithValue("@IDPOBLACION", id);
                    conn.Open();
                    result = qry.ExecuteNonQuery();
                }
            }
            catch (SqlException ex)
            {
                Console.Write(ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Retorna un comando de SQL a partir de un objeto de tipo Poblacion
        /// </summary>
        /// <param name="item"></param>
        /// <param name="qry"></param>
        /// <returns></returns>
        static void ToSql(Poblacion item, ref SqlCommand qry)
        {
            // A null description and an empty one are both sent as SQL NULL.
            if (!string.IsNullOrEmpty(item.DESCRIPCION))
                qry.Parameters.AddWithValue("@DESCRIPCION", item.DESCRIPCION);
            else
                qry.Parameters.AddWithValue("@DESCRIPCION", DBNull.Value);
        }

        /// <summary>
        /// Retorna un item de tipo Poblacion a partir de un data reader de SQL
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        public static Poblacion ToEntity(SqlDataReader reader)
        {
            Poblacion item = new Poblacion();

            if (reader["IDPOBLACION"] != DBNull.Value)
                item.IDPOBLACION = int.Parse(reader["IDPOBLACION"].ToString());

            // DBNull.Value.ToString() is an empty string, so a NULL and an empty description both
            // leave DESCRIPCION unset.
            if (!string.IsNullOrEmpty(reader["DESCRIPCION"].ToString()))
                item.DESCRIPCION = reader["DESCRIPCION"].ToString();

            return item;
        }
    }
}
