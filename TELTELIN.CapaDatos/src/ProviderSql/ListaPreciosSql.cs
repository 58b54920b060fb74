/*
 * Reads and writes rows of TBALISTAPRECIOS through ADO.NET, and each public method opens its own
 * SqlConnection from the connection string it is given. GetAll and Get turn reader rows into
 * ListaPrecios objects through ToEntity. Insert and Update first call Get to check whether the row
 * exists, then bind NOMBRE and OBSERVACIONES through ToSql. GetAll, Insert and Update catch any
 * exception, write its message to the console and return what they hold at that point; Get lets
 * exceptions reach its caller.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class ListaPreciosSql
    {
        /// <summary>
        /// Returns every row of the table. If an exception occurs, the list holds whatever rows
        /// were read before it, which may be none.
        /// </summary>
        public static List<ListaPrecios> GetAll(string connString)
        {
            var lst = new List<ListaPrecios>();

            try
            {
                using (var conn = new SqlConnection(connString))
                {
                    var qryStr = string.Empty;
                    qryStr = "SELECT " +
                             "* " +
                             "FROM TBALISTAPRECIOS";

                    var cmd = new SqlCommand(qryStr, conn);
                    conn.Open();
                    var dr = cmd.ExecuteReader();

                    while (dr.Read())
                    {
                        lst.Add(ToEntity(dr));
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }
            return lst;
        }

        /// <summary>
        /// Returns the row whose IDLISTAPRECIOS equals id, or null when none matches. The loop
        /// keeps the last row read, so if several rows matched, the last one is returned.
        /// </summary>
        public static ListaPrecios Get(int id, string connString)
        {
            ListaPrecios item = null;
            using (var conn = new SqlConnection(connString))
            {
                var qryStr = string.Empty;
                qryStr = "SELECT " +
                         "* " +
                         "FROM TBALISTAPRECIOS " +
                         "WHERE " +
                         "IDLISTAPRECIOS = @IDLISTAPRECIOS";

                var cmd = new SqlCommand(qryStr, conn);
                cmd.Parameters.AddWithValue("@IDLISTAPRECIOS", id);

                conn.Open();
                var dr = cmd.ExecuteReader();

                while (dr.Read())
                {
                    item = ToEntity(dr);
                }
            }
            return item;
        }

        /// <summary>
        /// Inserts only when Get finds no row with item.IDLISTAPRECIOS. Returns the new identity,
        /// or 0 when the row already exists or the insert throws. The id itself is not written; the
        /// database assigns it.
        /// </summary>
        public static int Insert(ListaPrecios item, string connString)
        {
            var result = 0;
            try
            {
                using (var conn = new SqlConnection(connString))
                {
                    // Get opens its own connection, so this lookup runs apart from the insert
                    // below. An exception it throws is caught by this method's catch, which yields
                    // 0.
                    var existente = Get(item.IDLISTAPRECIOS, connString);

                    if (existente == null)
                    {
                        var cmd = new SqlCommand("INSERT TBALISTAPRECIOS(NOMBRE, " +
                                                   "OBSERVACIONES) " +
                                                   "VALUES(@NOMBRE, " +
                                                   "@OBSERVACIONES); " +
                                                   "SELECT SCOPE_IDENTITY()",
                            conn);

                        ToSql(item, ref cmd);

                        conn.Open();
                        // SCOPE_IDENTITY returns the identity created by the INSERT in the same
                        // batch, and Convert.ToInt32 turns that numeric value into the returned
                        // int.
                        result = Convert.ToInt32(cmd.ExecuteScalar());
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Overwrites the name and observations of an existing row. Returns the affected-row count
        /// from ExecuteNonQuery, or 0 when Get finds no row or an exception is caught.
        /// </summary>
        public static int Update(ListaPrecios item, string connString)
        {
            var result = 0;

            try
            {
                using (var conn = new SqlConnection(connString))
                {
                    var entidad = Get(item.IDLISTAPRECIOS, connString);
                    if (entidad != null)
                    {
                        var cmd = new SqlCommand("UPDATE TBALISTAPRECIOS " +
                                                   "SET NOMBRE = @NOMBRE, " +
                                                   "OBSERVACIONES=@OBSERVACIONES " +
                                                   "WHERE IDLISTAPRECIOS=@IDLISTAPRECIOS; ", conn);

                        // The id parameter is added here because ToSql binds only @NOMBRE and
                        // @OBSERVACIONES.
                        cmd.Parameters.AddWithValue("@IDLISTAPRECIOS", item.IDLISTAPRECIOS);

                        ToSql(item, ref cmd);

                        conn.Open();
                        result = cmd.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Null or empty strings are sent as DBNull.Value, so a name of "" is stored as NULL rather
        /// than as an empty string.
        /// </summary>
        private static void ToSql(ListaPrecios item, ref SqlCommand qry)
        {
            if (!string.IsNullOrEmpty(item.NOMBRE))
                qry.Parameters.AddWithValue("@NOMBRE", item.NOMBRE);
            else
                qry.Parameters.AddWithValue("@NOMBRE", DBNull.Value);

            if (!string.IsNullOrEmpty(item.OBSERVACIONES))
                qry.Parameters.AddWithValue("@OBSERVACIONES", item.OBSERVACIONES);
            else
                qry.Parameters.AddWithValue("@OBSERVACIONES", DBNull.Value);
        }

        /// <summary>
        /// Fills a ListaPrecios from the reader's current row and leaves NULL columns at their
        /// defaults. A NULL column's ToString is empty, so NOMBRE and OBSERVACIONES stay unset for
        /// both NULL and empty text, matching ToSql. The id is parsed from its text, e.g. 12 → "12"
        /// → 12.
        /// </summary>
        public static ListaPrecios ToEntity(SqlDataReader reader)
        {
            var item = new ListaPrecios();

            if (reader["IDLISTAPRECIOS"] != DBNull.Value)
                item.IDLISTAPRECIOS = int.Parse(reader["IDLISTAPRECIOS"].ToString());
            if (!string.IsNullOrEmpty(reader["NOMBRE"].ToString()))
                item.NOMBRE = reader["NOMBRE"].ToString();
            if (!string.IsNullOrEmpty(reader["OBSERVACIONES"].ToString()))
                item.OBSERVACIONES = reader["OBSERVACIONES"].ToString();

            return item;
        }

    }
}
