/*
 * Reads and writes TBATALLA rows as Talla objects: ToSql binds an entity's fields as parameters,
 * and ToEntity maps a reader row back. GetAll lists only rows whose ACTIVO is '1', while Get finds
 * a row by id whatever its ACTIVO value. Insert and Update call Get on a separate connection
 * first, inserting only when the id is not found and updating only when it is. GetAll logs and
 * rethrows its errors, Insert and Update log them and return 0, Delete catches only SqlException,
 * and Get catches nothing.
 */
using TELTELIN.CapaDatos.Entities;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class TallaSql
    {
        #region PUBLIC STATIC METHODS

        /// <summary>
        /// Unlike the other methods, the catch rethrows after logging, so a caller sees the failure
        /// rather than an empty list; the bare throw keeps the original stack trace.
        /// </summary>
        public static List<Talla> GetAll(string connString)
        {
            List<Talla> result = new List<Talla>();
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    String qry = string.Empty;

                    qry =  "SELECT IDTALLA, DESCRIPCION, ULTACT, ACTIVO " +
                           "FROM TBATALLA WHERE ACTIVO='1'";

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
                throw;
            }
            return result;
        }

        /// <summary>
        /// Returns null when no row has this id. Errors are not caught here and reach the caller,
        /// or the catch blocks of Insert and Update.
        /// </summary>
        public static Talla Get(int id, string connString)
        {
            Talla result = null;
            using (SqlConnection conn = new SqlConnection(connString))
            {
                String qry = string.Empty;

                qry = "SELECT IDTALLA, DESCRIPCION, ULTACT, ACTIVO FROM TBATALLA WHERE IDTALLA = @IDTALLA";

                SqlCommand sqlCmd = new SqlCommand(qry, conn);
                sqlCmd.Parameters.AddWithValue("@IDTALLA", id);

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
        /// Returns the new IDTALLA from SCOPE_IDENTITY, or 0 if a row with item.IDTALLA already
        /// exists or an exception occurs. A Talla with no ACTIVO value is inserted as active,
        /// because ToSql binds 1 in that case; ULTACT is stored as given, or as NULL.
        /// </summary>
        public static int Insert(Talla item, string connString)
        {
            int result = 0;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // Comprobar si el CABECERA existe
                    Talla Talla = Get(item.IDTALLA, connString);

                    // Si no existe Guardamos todo como nuevo
                    if (Talla == null)
                    {
                        SqlCommand sqlCmd = new SqlCommand("INSERT TBATALLA(DESCRIPCION, ULTACT, ACTIVO) " +
                                                           "VALUES(@DESCRIPCION, @ULTACT, @ACTIVO); " +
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
        /// Returns the rows changed, or 0 when the id is not found or on error. DESCRIPCION and
        /// ULTACT are always overwritten, so an unset ULTACT clears the stored date.
        /// </summary>
        public static int Update(Talla item, string connString)
        {
            int result = 0;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // Comprobar si el CABECERA existe
                    Talla Talla = Get(item.IDTALLA, connString);

                    // Si existe Actualizamos
                    if (Talla != null)
                    {
                        // ToSql binds @ACTIVO; the active flag is written only when the caller
                        // sets it, so an unset flag leaves the stored value as it is.
                        SqlCommand sqlCmd = new SqlCommand("UPDATE TBATALLA SET DESCRIPCION = @DESCRIPCION, ULTACT = @ULTACT" + (item.ACTIVO.HasValue ? ", ACTIVO = @ACTIVO " : " ") +
                                                           "WHERE IDTALLA=@IDTALLA; ", conn);

                        sqlCmd.Parameters.AddWithValue("@IDTALLA", item.IDTALLA);

                        // ToSql always adds @ACTIVO, binding 1 when the item has none. For
                        // example, with ACTIVO null the statement ends "ULTACT = @ULTACT WHERE
                        // IDTALLA=@IDTALLA;" and that extra parameter is simply not referenced.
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
        /// Removes the row outright, whatever its ACTIVO value. Returns the rows deleted, 0 for an
        /// unknown id or a SqlException, and lets other exception types propagate.
        /// </summary>
        public static int Delete(int id, string connString)
        {
            int result = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand sqlCmd = new SqlCommand("DELETE FROM TBATALLA WHERE IDTALLA = @IDTALLA", conn);
                    sqlCmd.Parameters.AddWithValue("@IDTALLA", id);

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
        /// <summary>
        /// An empty DESCRIPCION is stored as NULL. A missing ACTIVO defaults to 1 rather than NULL,
        /// which is what makes Insert create active rows.
        /// </summary>
        private static void ToSql(Talla item, ref SqlCommand qry)
        {
            if (!String.IsNullOrEmpty(item.DESCRIPCION))
                qry.Parameters.AddWithValue("@DESCRIPCION", item.DESCRIPCION);
            else
                qry.Parameters.AddWithValue("@DESCRIPCION", DBNull.Value);

            if (item.ULTACT.HasValue)
                qry.Parameters.AddWithValue("@ULTACT", item.ULTACT);
            else
                qry.Parameters.AddWithValue("@ULTACT", DBNull.Value);

            if (item.ACTIVO.HasValue)
                qry.Parameters.AddWithValue("@ACTIVO", item.ACTIVO);
            else
                qry.Parameters.AddWithValue("@ACTIVO", 1);
        }

        /// <summary>
        /// ULTACT is read back by formatting the value as text and parsing it with DateTime.Parse,
        /// both in the current culture. A NULL or empty DESCRIPCION leaves that field unassigned.
        /// The HasColumn check lets a reader whose SELECT lacks ACTIVO still be mapped, leaving
        /// ACTIVO unset.
        /// </summary>
        public static Talla ToEntity(SqlDataReader reader)
        {
            Talla result = new Talla();

            if (reader["IDTALLA"] != DBNull.Value)
                result.IDTALLA = int.Parse(reader["IDTALLA"].ToString());

            if (!String.IsNullOrEmpty(reader["DESCRIPCION"].ToString()))
                result.DESCRIPCION = reader["DESCRIPCION"].ToString();

            if (reader["ULTACT"] != DBNull.Value)
                result.ULTACT = DateTime.Parse(reader["ULTACT"].ToString());

            if (Helpers.HasColumn(reader, "ACTIVO"))
            {
                if (reader["ACTIVO"] != DBNull.Value)
                    result.ACTIVO = bool.Parse(reader["ACTIVO"].ToString());
            }

            return result;
        }
        #endregion

    }
}
