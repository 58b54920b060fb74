/*
 * Maps rows of the TBAIMAGENPERIODO table to ImagenPeriodo entities and back through plain ADO.NET
 * commands. Each public method opens its own SqlConnection from the connection string it is given,
 * runs one parameterised statement and closes the connection when its using block ends. No state
 * is shared between calls. Readers turn each row into an entity through ToEntity, and Insert and
 * Update fill the same 25 column parameters through ToSql. Errors are written to the console and
 * turned into an empty list or a zero result instead of being thrown.
 */
using TELTELIN.CapaDatos.Entities;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace TELTELIN.CapaDatos.ProviderSql
{
    /// <summary>
    /// Stateless static data-access class, so callers need no instance and must pass the connection
    /// string on every call.
    /// </summary>
    public class ImagenPeriodoSql
    {
        /// <summary>
        /// Returns the rows whose IDPERIODO equals id as a list, normally with zero or one entry,
        /// rather than a single entity; callers check the count instead of testing for null.
        /// </summary>
        public static List<ImagenPeriodo> Get(int id, string connString)
        {
            List<ImagenPeriodo> lstResultado = new List<ImagenPeriodo>();
            // Any exception, whether from opening the connection, the query or ToEntity, is caught
            // below, so the caller gets whatever rows were added before the failure, often an
            // empty list.
            try
            {
                using (SqlConnection conexion = new SqlConnection(connString))
                {
                    string query = string.Empty;
                    query = "SELECT * FROM TBAIMAGENPERIODO WHERE IDPERIODO=@IDPERIODO";

                    SqlCommand qry = new SqlCommand(query, conexion);
                    // The id is sent as a parameter instead of being joined into the SQL text;
                    // AddWithValue infers the SQL type from the int.
                    qry.Parameters.AddWithValue("@IDPERIODO", id);
                    conexion.Open();

                    // The reader is only used inside the using block, because disposing the
                    // connection at the end of that block also ends its use.
                    SqlDataReader dr = qry.ExecuteReader();
                    while (dr.Read())
                    {
                        lstResultado.Add(ToEntity(dr));
                    }
                }
            }
            catch (Exception ex)
            {
                // The message goes only to standard output and the exception is not rethrown, so a
                // failed read looks the same to the caller as a query that matched nothing.
                Console.Write(ex.Message);
            }
            // For example, if the third row fails to convert, the list returned holds the first
            // two rows.
            return lstResultado;
        }

        /// <summary>
        /// Loads every row of the table with no filter or ordering, so the list order is whatever
        /// order the server returns.
        /// </summary>
        public static List<ImagenPeriodo> GetAll(string connString)
        {
            List<ImagenPeriodo> lstResultado = new List<ImagenPeriodo>();
            try
            {
                using (SqlConnection conexion = new SqlConnection(connString))
                {
                    string query = string.Empty;
                    query = "SELECT * FROM TBAIMAGENPERIODO";

                    SqlCommand qry = new SqlCommand(query, conexion);
                    conexion.Open();

                    SqlDataReader dr = qry.ExecuteReader();
                    while (dr.Read())
                    {
                        lstResultado.Add(ToEntity(dr));
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }
            return lstResultado;
        }

        /// <summary>
        /// Same shape as Get but filtered on IDIMAGEN, so it can return many periods for one image.
        /// </summary>
        public static List<ImagenPeriodo> GetAllByIDIMAGEN(int id, string connString)
        {
            List<ImagenPeriodo> lstResultado = new List<ImagenPeriodo>();
            try
            {
                using (SqlConnection conexion = new SqlConnection(connString))
                {
                    string query = string.Empty;
                    query = "SELECT * FROM TBAIMAGENPERIODO WHERE IDIMAGEN = @IDIMAGEN";

                    SqlCommand qry = new SqlCommand(query, conexion);
                    qry.Parameters.AddWithValue("@IDIMAGEN", id);
                    conexion.Open();

                    SqlDataReader dr = qry.ExecuteReader();
                    while (dr.Read())
                    {
                        lstResultado.Add(ToEntity(dr));
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }
            return lstResultado;
        }

        /// <summary>
        /// Inserts a new row and returns the value of SCOPE_IDENTITY(), or 0 when anything fails,
        /// so a result of 0 means nothing can be assumed inserted.
        /// </summary>
        public static int Insert(ImagenPeriodo item, string connString)
        {
            int id = 0;

            try
            {
                using (SqlConnection conexion = new SqlConnection(connString))
                {
                    // IDPERIODO is left out of the column list; the database supplies it, and the
                    // SELECT SCOPE_IDENTITY() after the semicolon returns the identity value
                    // produced in this same scope as the single scalar result.
                    var qry = new SqlCommand("INSERT TBAIMAGENPERIODO (IDIMAGEN, IDSUCURSAL, FECHAINICIO, FECHAFIN, DIA1, DIA1HORAINICIO, DIA1HORAFIN, DIA2, DIA2HORAINICIO, DIA2HORAFIN, DIA3, DIA3HORAINICIO, DIA3HORAFIN, DIA4, DIA4HORAINICIO, DIA4HORAFIN, DIA5, DIA5HORAINICIO, DIA5HORAFIN, DIA6, DIA6HORAINICIO, DIA6HORAFIN, DIA7, DIA7HORAINICIO, DIA7HORAFIN) VALUES(@IDIMAGEN, @IDSUCURSAL, @FECHAINICIO, @FECHAFIN, @DIA1, @DIA1HORAINICIO, @DIA1HORAFIN, @DIA2, @DIA2HORAINICIO, @DIA2HORAFIN, @DIA3, @DIA3HORAINICIO, @DIA3HORAFIN, @DIA4, @DIA4HORAINICIO, @DIA4HORAFIN, @DIA5, @DIA5HORAINICIO, @DIA5HORAFIN, @DIA6, @DIA6HORAINICIO, @DIA6HORAFIN, @DIA7, @DIA7HORAINICIO, @DIA7HORAFIN); SELECT SCOPE_IDENTITY()", conexion);

                    // ToSql must run before execution because the statement text names 25
                    // parameters and the command fails if any of them is missing.
                    ToSql(item, ref qry);
                    conexion.Open();
                    // ExecuteScalar returns the first column of the first result, and
                    // SCOPE_IDENTITY() comes back as a decimal, so it is converted to int here.
                    id = Convert.ToInt32(qry.ExecuteScalar());
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }
            // The id stays 0 when an exception is caught before the assignment above completes.
            return id;
        }

        /// <summary>
        /// Overwrites every data column of the row matching item.IDPERIODO and returns the affected
        /// row count: 1 when the row exists, 0 when it does not or when an error was caught.
        /// </summary>
        public static int Update(ImagenPeriodo item, string connString)
        {
            int affectedRows = 0;
            try
            {
                using (SqlConnection conexion = new SqlConnection(connString))
                {
                    // Get opens its own, separate connection and closes it before this method
                    // opens conexion below.
                    var oldItem = Get(item.IDPERIODO, connString);

                    if (oldItem != null)
                    {
                        var qry = new SqlCommand("UPDATE TBAIMAGENPERIODO SET IDIMAGEN=@IDIMAGEN, IDSUCURSAL=@IDSUCURSAL, FECHAINICIO=@FECHAINICIO, FECHAFIN=@FECHAFIN, DIA1=@DIA1, DIA1HORAINICIO=@DIA1HORAINICIO, DIA1HORAFIN=@DIA1HORAFIN, DIA2=@DIA2, DIA2HORAINICIO=@DIA2HORAINICIO, DIA2HORAFIN=@DIA2HORAFIN, DIA3=@DIA3, DIA3HORAINICIO=@DIA3HORAINICIO, DIA3HORAFIN=@DIA3HORAFIN, DIA4=@DIA4, DIA4HORAINICIO=@DIA4HORAINICIO, DIA4HORAFIN=@DIA4HORAFIN, DIA5=@DIA5, DIA5HORAINICIO=@DIA5HORAINICIO, DIA5HORAFIN=@DIA5HORAFIN, DIA6=@DIA6, DIA6HORAINICIO=@DIA6HORAINICIO, DIA6HORAFIN=@DIA6HORAFIN, DIA7=@DIA7, DIA7HORAINICIO=@DIA7HORAINICIO, DIA7HORAFIN=@DIA7HORAFIN WHERE IDPERIODO=@IDPERIODO; ", conexion);
                        // @IDPERIODO is added here because ToSql only adds the 25 data columns,
                        // giving this command 26 parameters in all.
                        qry.Parameters.AddWithValue("@IDPERIODO", item.IDPERIODO);

                        ToSql(item, ref qry);
                        // A property that is null in item is written as NULL, so the update clears
                        // that column instead of keeping the stored value.
                        conexion.Open();
                        affectedRows = qry.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }
            return affectedRows;
        }

        /// <summary>
        /// Deletes the single period with this IDPERIODO and returns the number of rows removed, 0
        /// when none matched.
        /// </summary>
        public static int Delete(int id, string connString)
        {
            int affectedRows = 0;
            try
            {
                using (SqlConnection conexion = new SqlConnection(connString))
                {
                    var qry = new SqlCommand("DELETE FROM TBAIMAGENPERIODO WHERE IDPERIODO = @IDPERIODO", conexion);
                    qry.Parameters.AddWithValue("@IDPERIODO", id);
                    conexion.Open();
                    affectedRows = qry.ExecuteNonQuery();
                }
            }
            catch (SqlException ex)
            {
                // Only SqlException is caught here, unlike the read methods; any other exception,
                // such as an invalid connection string, reaches the caller.
                Console.Write(ex.Message);
            }
            return affectedRows;
        }

        /// <summary>
        /// Removes every period linked to one image in a single statement; the return value counts
        /// all of them, for example 3 when an image had three periods.
        /// </summary>
        public static int DeleteByIDIMAGEN(int id, string connString)
        {
            int affectedRows = 0;
            try
            {
                using (SqlConnection conexion = new SqlConnection(connString))
                {
                    var qry = new SqlCommand("DELETE FROM TBAIMAGENPERIODO WHERE IDIMAGEN = @IDIMAGEN", conexion);
                    qry.Parameters.AddWithValue("@IDIMAGEN", id);
                    conexion.Open();
                    affectedRows = qry.ExecuteNonQuery();
                }
            }
            catch (SqlException ex)
            {
                Console.Write(ex.Message);
            }
            return affectedRows;
        }

        /// <summary>
        /// Adds to qry one parameter for each nullable property of item, sending DBNull.Value when
        /// the property has no value, because a bare null parameter value is not sent to the server
        /// as NULL. The command passed in keeps any parameters it already holds.
        /// </summary>
        private static void ToSql(ImagenPeriodo item, ref SqlCommand qry)
        {
            // Each line has the same pattern: HasValue picks between the value and DBNull.Value,
            // so a missing IDSUCURSAL is stored as NULL instead of making the statement fail.
            if (item.IDSUCURSAL.HasValue) qry.Parameters.AddWithValue("@IDSUCURSAL", item.IDSUCURSAL); else qry.Parameters.AddWithValue("@IDSUCURSAL", DBNull.Value);
            if (item.IDIMAGEN.HasValue) qry.Parameters.AddWithValue("@IDIMAGEN", item.IDIMAGEN); else qry.Parameters.AddWithValue("@IDIMAGEN", DBNull.Value);
            if (item.FECHAINICIO.HasValue) qry.Parameters.AddWithValue("@FECHAINICIO", item.FECHAINICIO); else qry.Parameters.AddWithValue("@FECHAINICIO", DBNull.Value);
            if (item.FECHAFIN.HasValue) qry.Parameters.AddWithValue("@FECHAFIN", item.FECHAFIN); else qry.Parameters.AddWithValue("@FECHAFIN", DBNull.Value);
            // The DIA1 to DIA7 groups repeat one pattern for seven days: a flag plus a start and
            // an end time, each sent on its own, so a day can have a flag with no times.
            if (item.DIA1.HasValue) qry.Parameters.AddWithValue("@DIA1", item.DIA1); else qry.Parameters.AddWithValue("@DIA1", DBNull.Value);
            if (item.DIA1HORAINICIO.HasValue) qry.Parameters.AddWithValue("@DIA1HORAINICIO", item.DIA1HORAINICIO); else qry.Parameters.AddWithValue("@DIA1HORAINICIO", DBNull.Value);
            if (item.DIA1HORAFIN.HasValue) qry.Parameters.AddWithValue("@DIA1HORAFIN", item.DIA1HORAFIN); else qry.Parameters.AddWithValue("@DIA1HORAFIN", DBNull.Value);
            if (item.DIA2.HasValue) qry.Parameters.AddWithValue("@DIA2", item.DIA2); else qry.Parameters.AddWithValue("@DIA2", DBNull.Value);
            if (item.DIA2HORAINICIO.HasValue) qry.Parameters.AddWithValue("@DIA2HORAINICIO", item.DIA2HORAINICIO); else qry.Parameters.AddWithValue("@DIA2HORAINICIO", DBNull.Value);
            if (item.DIA2HORAFIN.HasValue) qry.Parameters.AddWithValue("@DIA2HORAFIN", item.DIA2HORAFIN); else qry.Parameters.AddWithValue("@DIA2HORAFIN", DBNull.Value);
            if (item.DIA3.HasValue) qry.Parameters.AddWithValue("@DIA3", item.DIA3); else qry.Parameters.AddWithValue("@DIA3", DBNull.Value);
            if (item.DIA3HORAINICIO.HasValue) qry.Parameters.AddWithValue("@DIA3HORAINICIO", item.DIA3HORAINICIO); else qry.Parameters.AddWithValue("@DIA3HORAINICIO", DBNull.Value);
            if (item.DIA3HORAFIN.HasValue) qry.Parameters.AddWithValue("@DIA3HORAFIN", item.DIA3HORAFIN); else qry.Parameters.AddWithValue("@DIA3HORAFIN", DBNull.Value);
            if (item.DIA4.HasValue) qry.Parameters.AddWithValue("@DIA4", item.DIA4); else qry.Parameters.AddWithValue("@DIA4", DBNull.Value);
            if (item.DIA4HORAINICIO.HasValue) qry.Parameters.AddWithValue("@DIA4HORAINICIO", item.DIA4HORAINICIO); else qry.Parameters.AddWithValue("@DIA4HORAINICIO", DBNull.Value);
            if (item.DIA4HORAFIN.HasValue) qry.Parameters.AddWithValue("@DIA4HORAFIN", item.DIA4HORAFIN); else qry.Parameters.AddWithValue("@DIA4HORAFIN", DBNull.Value);
            if (item.DIA5.HasValue) qry.Parameters.AddWithValue("@DIA5", item.DIA5); else qry.Parameters.AddWithValue("@DIA5", DBNull.Value);
            if (item.DIA5HORAINICIO.HasValue) qry.Parameters.AddWithValue("@DIA5HORAINICIO", item.DIA5HORAINICIO); else qry.Parameters.AddWithValue("@DIA5HORAINICIO", DBNull.Value);
            if (item.DIA5HORAFIN.HasValue) qry.Parameters.AddWithValue("@DIA5HORAFIN", item.DIA5HORAFIN); else qry.Parameters.AddWithValue("@DIA5HORAFIN", DBNull.Value);
            if (item.DIA6.HasValue) qry.Parameters.AddWithValue("@DIA6", item.DIA6); else qry.Parameters.AddWithValue("@DIA6", DBNull.Value);
            if (item.DIA6HORAINICIO.HasValue) qry.Parameters.AddWithValue("@DIA6HORAINICIO", item.DIA6HORAINICIO); else qry.Parameters.AddWithValue("@DIA6HORAINICIO", DBNull.Value);
            if (item.DIA6HORAFIN.HasValue) qry.Parameters.AddWithValue("@DIA6HORAFIN", item.DIA6HORAFIN); else qry.Parameters.AddWithValue("@DIA6HORAFIN", DBNull.Value);
            if (item.DIA7.HasValue) qry.Parameters.AddWithValue("@DIA7", item.DIA7); else qry.Parameters.AddWithValue("@DIA7", DBNull.Value);
            if (item.DIA7HORAINICIO.HasValue) qry.Parameters.AddWithValue("@DIA7HORAINICIO", item.DIA7HORAINICIO); else qry.Parameters.AddWithValue("@DIA7HORAINICIO", DBNull.Value);
            if (item.DIA7HORAFIN.HasValue) qry.Parameters.AddWithValue("@DIA7HORAFIN", item.DIA7HORAFIN); else qry.Parameters.AddWithValue("@DIA7HORAFIN", DBNull.Value);
        }

        /// <summary>
        /// Reads the current row of an open reader into a new entity by column name, so the SELECT
        /// must return every column named here or an exception is thrown; it does not move the
        /// reader forward.
        /// </summary>
        public static ImagenPeriodo ToEntity(SqlDataReader reader)
        {
            ImagenPeriodo entityData = new ImagenPeriodo();

            // Every column is checked against DBNull first, and the property keeps its default
            // when the column is NULL; a nullable property therefore stays null.
            if (reader["IDPERIODO"] != DBNull.Value) entityData.IDPERIODO = int.Parse(reader["IDPERIODO"].ToString());
            if (reader["IDIMAGEN"] != DBNull.Value) entityData.IDIMAGEN = int.Parse(reader["IDIMAGEN"].ToString());
            if (reader["IDSUCURSAL"] != DBNull.Value) entityData.IDSUCURSAL = int.Parse(reader["IDSUCURSAL"].ToString());
            // Dates go through ToString and DateTime.Parse with the current culture on both sides,
            // so the text written and the text read use the same format.
            if (reader["FECHAINICIO"] != DBNull.Value) entityData.FECHAINICIO = DateTime.Parse(reader["FECHAINICIO"].ToString());
            if (reader["FECHAFIN"] != DBNull.Value) entityData.FECHAFIN = DateTime.Parse(reader["FECHAFIN"].ToString());
            // bool.Parse accepts only text such as True or False, which is what ToString gives for
            // a bool value; any other text throws and ends the read in the calling method's catch.
            if (reader["DIA1"] != DBNull.Value) entityData.DIA1 = bool.Parse(reader["DIA1"].ToString());
            if (reader["DIA1HORAINICIO"] != DBNull.Value) entityData.DIA1HORAINICIO = DateTime.Parse(reader["DIA1HORAINICIO"].ToString());
            if (reader["DIA1HORAFIN"] != DBNull.Value) entityData.DIA1HORAFIN = DateTime.Parse(reader["DIA1HORAFIN"].ToString());
            if (reader["DIA2"] != DBNull.Value) entityData.DIA2 = bool.Parse(reader["DIA2"].ToString());
            if (reader["DIA2HORAINICIO"] != DBNull.Value) entityData.DIA2HORAINICIO = DateTime.Parse(reader["DIA2HORAINICIO"].ToString());
            if (reader["DIA2HORAFIN"] != DBNull.Value) entityData.DIA2HORAFIN = DateTime.Parse(reader["DIA2HORAFIN"].ToString());
            if (reader["DIA3"] != DBNull.Value) entityData.DIA3 = bool.Parse(reader["DIA3"].ToString());
            if (reader["DIA3HORAINICIO"] != DBNull.Value) entityData.DIA3HORAINICIO = DateTime.Parse(reader["DIA3HORAINICIO"].ToString());
            if (reader["DIA3HORAFIN"] != DBNull.Value) entityData.DIA3HORAFIN = DateTime.Parse(reader["DIA3HORAFIN"].ToString());
            if (reader["DIA4"] != DBNull.Value) entityData.DIA4 = bool.Parse(reader["DIA4"].ToString());
            if (reader["DIA4HORAINICIO"] != DBNull.Value) entityData.DIA4HORAINICIO = DateTime.Parse(reader["DIA4HORAINICIO"].ToString());
            if (reader["DIA4HORAFIN"] != DBNull.Value) entityData.DIA4HORAFIN = DateTime.Parse(reader["DIA4HORAFIN"].ToString());
            if (reader["DIA5"] != DBNull.Value) entityData.DIA5 = bool.Parse(reader["DIA5"].ToString());
            if (reader["DIA5HORAINICIO"] != DBNull.Value) entityData.DIA5HORAINICIO = DateTime.Parse(reader["DIA5HORAINICIO"].ToString());
            if (reader["DIA5HORAFIN"] != DBNull.Value) entityData.DIA5HORAFIN = DateTime.Parse(reader["DIA5HORAFIN"].ToString());
            if (reader["DIA6"] != DBNull.Value) entityData.DIA6 = bool.Parse(reader["DIA6"].ToString());
            if (reader["DIA6HORAINICIO"] != DBNull.Value) entityData.DIA6HORAINICIO = DateTime.Parse(reader["DIA6HORAINICIO"].ToString());
            if (reader["DIA6HORAFIN"] != DBNull.Value) entityData.DIA6HORAFIN = DateTime.Parse(reader["DIA6HORAFIN"].ToString());
            if (reader["DIA7"] != DBNull.Value) entityData.DIA7 = bool.Parse(reader["DIA7"].ToString());
            if (reader["DIA7HORAINICIO"] != DBNull.Value) entityData.DIA7HORAINICIO = DateTime.Parse(reader["DIA7HORAINICIO"].ToString());
            if (reader["DIA7HORAFIN"] != DBNull.Value) entityData.DIA7HORAFIN = DateTime.Parse(reader["DIA7HORAFIN"].ToString());

            // The entity is returned even when every column was NULL, so callers always get an
            // object for each row read.
            return entityData;
        }
    }
}
