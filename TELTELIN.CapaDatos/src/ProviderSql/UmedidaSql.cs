/*
 * Maps rows of TBAUMEDIDA to Umedida objects and back with parameterized ADO.NET commands, opening
 * a new SqlConnection for each call. Reads go through ToEntity, and Insert and Update go through
 * ToSql for their DESCRIPCION and CLAVESAT parameters. Insert and Update first call Get on a
 * separate connection to decide whether the row exists, so each of them costs two round trips.
 */
namespace TELTELIN.CapaDatos.ProviderSql
{
    using CapaDatos.Entities;
    using System;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    /// <summary>
    /// Data access for TBAUMEDIDA. Unlike UbicacionSql, read and write errors are written to the
    /// console and swallowed, so callers see 0 (-1 for a failed Insert or Update), null or an empty
    /// list instead of an exception.
    /// </summary>
    public class UmedidaSql
    {
        #region READ
        /// <summary>
        /// Each row read goes through ToEntity. If any exception occurs, the message is printed and
        /// the rows added so far are returned, so the result can be partial or empty.
        /// </summary>
        public static List<Umedida> GetAll(string connString)
        {
            List<Umedida> liElem = new List<Umedida>();
            try
            {
                using (SqlConnection sqlCON = new SqlConnection(connString))
                {
                    string cad = string.Empty;
                    cad = "SELECT IDUMEDIDA, DESCRIPCION, CLAVESAT FROM TBAUMEDIDA";
                    SqlCommand sqlCmd = new SqlCommand(cad, sqlCON);
                    sqlCON.Open();
                    SqlDataReader dr = sqlCmd.ExecuteReader();
                    while (dr.Read())
                    {
                        liElem.Add(ToEntity(dr));
                    }
                }
            }
            catch (Exception ex) { Console.Write(ex.Message); }
            return liElem;
        }

        /// <summary>
        /// There is no try block here, so connection and query exceptions reach the caller. The
        /// loop keeps the last row read, and null means no row matched.
        /// </summary>
        public static Umedida Get(int id, string connString)
        {
            Umedida entity = null;
            using (SqlConnection sqlCON = new SqlConnection(connString))
            {
                string cad = string.Empty;
                cad = "SELECT IDUMEDIDA, DESCRIPCION, CLAVESAT FROM TBAUMEDIDA WHERE IDUMEDIDA = @IDUMEDIDA";
                SqlCommand sqlCmd = new SqlCommand(cad, sqlCON);
                sqlCmd.Parameters.AddWithValue("@IDUMEDIDA", id);
                sqlCON.Open();
                SqlDataReader dr = sqlCmd.ExecuteReader();
                while (dr.Read())
                {
                    entity = ToEntity(dr);
                }
            }
            return entity;
        }
        #endregion
        #region WRITE

        /// <summary>
        /// Get runs first on its own connection. When a row with this id already exists, the method
        /// returns 0 and sqlCON is never opened. Otherwise IDUMEDIDA is not sent, and the
        /// database-generated id from SCOPE_IDENTITY is returned. For example, an item with
        /// IDUMEDIDA 0 and no row 0 is inserted and its new id comes back.
        /// </summary>
        public static int Insert(Umedida item, string connString)
        {
            int intResult = 0;
            try
            {
                using (SqlConnection sqlCON = new SqlConnection(connString))
                {
                    var existente = Get(item.IDUMEDIDA, connString);
                    if (existente == null)
                    {
                        SqlCommand sqlCmd = new SqlCommand("INSERT TBAUMEDIDA(DESCRIPCION, CLAVESAT) VALUES(@DESCRIPCION, @CLAVESAT); SELECT SCOPE_IDENTITY()", sqlCON);
                        ToSql(item, ref sqlCmd);
                        sqlCON.Open();
                        intResult = Convert.ToInt32(sqlCmd.ExecuteScalar());
                    }
                }
            }
            catch (Exception ex) { Console.Write(ex.Message); intResult = -1; }
            return intResult;
        }

        /// <summary>
        /// Returns the number of rows affected: 0 when Get finds no row with that id, and -1 on any
        /// exception, including one raised inside Get.
        /// </summary>
        public static int Update(Umedida item, string connString)
        {
            int intResult = 0;
            try
            {
                using (SqlConnection sqlCON = new SqlConnection(connString))
                {
                    var existente = Get(item.IDUMEDIDA, connString);
                    if (existente != null)
                    {
                        SqlCommand sqlCmd = new SqlCommand("UPDATE TBAUMEDIDA SET DESCRIPCION = @DESCRIPCION, CLAVESAT = @CLAVESAT WHERE IDUMEDIDA=@IDUMEDIDA; ", sqlCON);
                        sqlCmd.Parameters.AddWithValue("@IDUMEDIDA", item.IDUMEDIDA);
                        ToSql(item, ref sqlCmd);
                        sqlCON.Open();
                        intResult = sqlCmd.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex) { Console.Write(ex.Message); intResult = -1; }
            return intResult;
        }

        /// <summary>
        /// Only SqlException is caught, so other exceptions propagate. The result is the number of
        /// deleted rows, and 0 when the id matched nothing.
        /// </summary>
        public static int Delete(int id, string connString)
        {
            int intResult = 0;
            try
            {
                using (SqlConnection sqlCON = new SqlConnection(connString))
                {
                    SqlCommand sqlCmd = new SqlCommand("DELETE FROM TBAUMEDIDA WHERE IDUMEDIDA = @IDUMEDIDA", sqlCON);
                    sqlCmd.Parameters.AddWithValue("@IDUMEDIDA", id);
                    sqlCON.Open();
                    intResult = sqlCmd.ExecuteNonQuery();
                }
            }
            catch (SqlException ex) { Console.Write(ex.Message); }
            return intResult;
        }

        /// <summary>
        /// Null and empty strings both become DBNull, so an empty DESCRIPCION or CLAVESAT is stored
        /// as NULL. Both parameters are always added, because the INSERT and UPDATE statements each
        /// need them.
        /// </summary>
        private static void ToSql(Umedida item, ref SqlCommand qry)
        {
            if (!string.IsNullOrEmpty(item.DESCRIPCION))
                qry.Parameters.AddWithValue("@DESCRIPCION", item.DESCRIPCION);
            else
                qry.Parameters.AddWithValue("@DESCRIPCION", DBNull.Value);
            if (!string.IsNullOrEmpty(item.CLAVESAT))
                qry.Parameters.AddWithValue("@CLAVESAT", item.CLAVESAT);
            else
                qry.Parameters.AddWithValue("@CLAVESAT", DBNull.Value);
        }

        /// <summary>
        /// DBNull.ToString() is an empty string, so a NULL text column leaves the property at its
        /// default. An empty string therefore round-trips through ToSql and ToEntity as NULL and
        /// then as an unset value. The id is parsed from its text form.
        /// </summary>
        public static Umedida ToEntity(SqlDataReader reader)
        {
            Umedida entity = new Umedida();
            if (reader["IDUMEDIDA"] != DBNull.Value) entity.IDUMEDIDA = int.Parse(reader["IDUMEDIDA"].ToString());
            if (!string.IsNullOrEmpty(reader["DESCRIPCION"].ToString())) entity.DESCRIPCION = reader["DESCRIPCION"].ToString();
            if (!string.IsNullOrEmpty(reader["CLAVESAT"].ToString())) entity.CLAVESAT = reader["CLAVESAT"].ToString();
            return entity;
        }
    }

    #endregion
}
