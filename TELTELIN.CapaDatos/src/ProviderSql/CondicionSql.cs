/*
 * Maps rows of TBACONDICION to Condicion objects and back, using static methods that each open and
 * dispose their own SqlConnection. ToSql binds an entity's columns as command parameters for
 * writes, and ToEntity turns the current reader row into an entity. Insert and Update first call
 * Get on a separate connection: a record is inserted only when its id is not found, and updated
 * only when it is. Most failures are written to the console and reported as an empty list or 0,
 * but Get catches nothing and Delete catches only SqlException.
 */
using TELTELIN.CapaDatos.Entities;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class CondicionSql
    {
        #region PUBLIC STATIC METHODS

        /// <summary>
        /// Returns every row in whatever order the server gives, since the query has no ORDER BY.
        /// On an exception, the rows read so far are returned, which may be none.
        /// </summary>
        public static List<Condicion> GetAll(string connString)
        {
            List<Condicion> result = new List<Condicion>();
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    String qry = string.Empty;

                    qry = "SELECT IDCONDICION, DESCRIPCION, IDECOMMERCE " +
                          "FROM TBACONDICION";

                    SqlCommand sqlCmd = new SqlCommand(qry, conn);

                    conn.Open();

                    using (SqlDataReader dr = sqlCmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            result.Add(ToEntity(dr));
                        }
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
        /// Returns null when no row has this id. No exception is caught here, so connection or
        /// query errors reach the caller, or the catch blocks of Insert and Update. If several rows
        /// matched, the loop keeps the last one read.
        /// </summary>
        public static Condicion Get(int id, string connString)
        {
            Condicion result = null;
            using (SqlConnection conn = new SqlConnection(connString))
            {
                String qry = string.Empty;

                qry = "SELECT IDCONDICION, DESCRIPCION, IDECOMMERCE " +
                      "FROM TBACONDICION WHERE IDCONDICION = @IDCONDICION";

                SqlCommand sqlCmd = new SqlCommand(qry, conn);
                sqlCmd.Parameters.AddWithValue("@IDCONDICION", id);

                conn.Open();

                using (SqlDataReader dr = sqlCmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        result = ToEntity(dr);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the new IDCONDICION from SCOPE_IDENTITY, or 0 when a row with item.IDCONDICION
        /// already exists or any step throws. For a new item whose IDCONDICION is 0, Get finds
        /// nothing unless a row with id 0 exists, so the insert goes ahead. item.IDCONDICION itself
        /// is never assigned; callers must take the return value.
        /// </summary>
        public static int Insert(Condicion item, string connString)
        {
            int result = 0;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // Comprobar si el CABECERA existe
                    Condicion Condicion = Get(item.IDCONDICION, connString);

                    // Si no existe Guardamos todo como nuevo
                    if (Condicion == null)
                    {
                        SqlCommand sqlCmd = new SqlCommand("INSERT TBACONDICION(DESCRIPCION, IDECOMMERCE) " +
                                                           "VALUES(@DESCRIPCION, @IDECOMMERCE); " +
                                                           "SELECT SCOPE_IDENTITY()", conn);

                        ToSql(item, ref sqlCmd);

                        conn.Open();

                        result = Convert.ToInt32(sqlCmd.ExecuteScalar());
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
        /// Returns the number of rows changed, or 0 when Get finds no row with item.IDCONDICION or
        /// an exception is caught. Both DESCRIPCION and IDECOMMERCE are always overwritten, so a
        /// null or empty value on the item clears the stored column.
        /// </summary>
        public static int Update(Condicion item, string connString)
        {
            int result = 0;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // Comprobar si el CABECERA existe
                    Condicion Condicion = Get(item.IDCONDICION, connString);

                    // Si existe Actualizamos
                    if (Condicion != null)
                    {
                        SqlCommand sqlCmd = new SqlCommand("UPDATE TBACONDICION SET DESCRIPCION = @DESCRIPCION, IDECOMMERCE = @IDECOMMERCE " +
                                                           "WHERE IDCONDICION=@IDCONDICION; ", conn);

                        // Parameters are matched by name, so adding @IDCONDICION before ToSql adds
                        // the others does not affect binding.
                        sqlCmd.Parameters.AddWithValue("@IDCONDICION", item.IDCONDICION);

                        ToSql(item, ref sqlCmd);

                        conn.Open();

                        result = sqlCmd.ExecuteNonQuery();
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
        /// Returns the rows deleted: 0 for an unknown id or a SqlException. Exceptions of any other
        /// type are not caught and propagate.
        /// </summary>
        public static int Delete(int id, string connString)
        {
            int result = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand sqlCmd = new SqlCommand("DELETE FROM TBACONDICION WHERE IDCONDICION = @IDCONDICION", conn);
                    sqlCmd.Parameters.AddWithValue("@IDCONDICION", id);

                    conn.Open();

                    result = sqlCmd.ExecuteNonQuery();
                }
            }
            catch (SqlException ex)
            {
                Console.Write(ex.Message);
            }
            return result;
        }
        #endregion

        #region PRIVATT STATIC METHODS
        private static void ToSql(Condicion item, ref SqlCommand qry)
        {
            if (!String.IsNullOrEmpty(item.DESCRIPCION))
                qry.Parameters.AddWithValue("@DESCRIPCION", item.DESCRIPCION);
            else
                qry.Parameters.AddWithValue("@DESCRIPCION", DBNull.Value);

            if (item.IDECOMMERCE.HasValue)
                qry.Parameters.AddWithValue("@IDECOMMERCE", item.IDECOMMERCE);
            else
                qry.Parameters.AddWithValue("@IDECOMMERCE", DBNull.Value);
        }

        /// <summary>
        /// A NULL DESCRIPCION turns into an empty string through ToString, so both NULL and empty
        /// text leave DESCRIPCION unassigned. The ids are parsed from their text form and left
        /// unassigned when NULL.
        /// </summary>
        public static Condicion ToEntity(SqlDataReader reader)
        {
            Condicion result = new Condicion();

            if (reader["IDCONDICION"] != DBNull.Value)
                result.IDCONDICION = int.Parse(reader["IDCONDICION"].ToString());

            if (!String.IsNullOrEmpty(reader["DESCRIPCION"].ToString()))
                result.DESCRIPCION = reader["DESCRIPCION"].ToString();

            if (reader["IDECOMMERCE"] != DBNull.Value)
                result.IDECOMMERCE = int.Parse(reader["IDECOMMERCE"].ToString());

            return result;
        }
        #endregion

    }
}
