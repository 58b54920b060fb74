/*
 * Maps rows of TBAUSOCFDI to UsoCFDI objects with the same per-call connection pattern, using
 * ToEntity for reads and ToSql for the DESCRIPCION and CLAVEUSOCFDI parameters. Insert and Update
 * check existence through Get before writing. Their catch blocks leave the result at 0, so a
 * failure cannot be told apart from "nothing written". There is no delete operation.
 */
namespace TELTELIN.CapaDatos.ProviderSql
{
    using CapaDatos.Entities;
    using System;
    using System.Collections.Generic;
    using System.Data.SqlClient;

    public class UsoCFDISql
    {
        #region READ

        /// <summary>
        /// SELECT * is mapped by column name in ToEntity, so any extra columns are ignored. A
        /// missing IDUSOCFDI, CLAVEUSOCFDI or DESCRIPCION column throws inside the loop, and the
        /// catch then returns the rows read so far.
        /// </summary>
        public static List<UsoCFDI> GetAll(string connString)
        {
            List<UsoCFDI> liElem = new List<UsoCFDI>();
            try
            {
                using (SqlConnection sqlCON = new SqlConnection(connString))
                {
                    string cad = string.Empty;
                    cad = "SELECT * FROM TBAUSOCFDI";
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
        /// Exceptions are not caught here. The last matching row wins, and null is returned when no
        /// row has this id.
        /// </summary>
        public static UsoCFDI Get(int id, string connString)
        {
            UsoCFDI entity = null;
            using (SqlConnection sqlCON = new SqlConnection(connString))
            {
                string cad = string.Empty;
                cad = "SELECT * FROM TBAUSOCFDI WHERE IDUSOCFDI = @IDUSOCFDI";
                SqlCommand sqlCmd = new SqlCommand(cad, sqlCON);
                sqlCmd.Parameters.AddWithValue("@IDUSOCFDI", id);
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
        /// Returns the new identity value, or 0 both when a row with IDUSOCFDI already exists and
        /// when any exception is caught. Callers should treat only a positive result as success.
        /// The id itself is not inserted.
        /// </summary>
        public static int Insert(UsoCFDI item, string connString)
        {
            int intResult = 0;
            try
            {
                using (SqlConnection sqlCON = new SqlConnection(connString))
                {
                    var existente = Get(item.IDUSOCFDI, connString);
                    if (existente == null)
                    {
                        SqlCommand sqlCmd = new SqlCommand("INSERT TBAUSOCFDI(DESCRIPCION, CLAVEUSOCFDI) VALUES(@DESCRIPCION, @CLAVEUSOCFDI); SELECT SCOPE_IDENTITY()", sqlCON);
                        ToSql(item, ref sqlCmd);
                        sqlCON.Open();
                        intResult = Convert.ToInt32(sqlCmd.ExecuteScalar());
                    }
                }
            }
            catch (Exception ex) { Console.Write(ex.Message); }
            return intResult;
        }

        /// <summary>
        /// The id parameter is added before ToSql adds the other two. The result is the number of
        /// rows affected, which is 0 when the row is missing or when an exception was swallowed.
        /// </summary>
        public static int Update(UsoCFDI item, string connString)
        {
            int intResult = 0;
            try
            {
                using (SqlConnection sqlCON = new SqlConnection(connString))
                {
                    var existente = Get(item.IDUSOCFDI, connString);
                    if (existente != null)
                    {
                        SqlCommand sqlCmd = new SqlCommand("UPDATE TBAUSOCFDI SET DESCRIPCION = @DESCRIPCION, CLAVEUSOCFDI=@CLAVEUSOCFDI WHERE IDUSOCFDI=@IDUSOCFDI; ", sqlCON);
                        sqlCmd.Parameters.AddWithValue("@IDUSOCFDI", item.IDUSOCFDI);
                        ToSql(item, ref sqlCmd);
                        sqlCON.Open();
                        intResult = sqlCmd.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex) { Console.Write(ex.Message); }
            return intResult;
        }

        /// <summary>
        /// Null and empty values are sent as DBNull, so blank strings are stored as NULL.
        /// </summary>
        private static void ToSql(UsoCFDI item, ref SqlCommand qry)
        {
            if (!string.IsNullOrEmpty(item.DESCRIPCION))
                qry.Parameters.AddWithValue("@DESCRIPCION", item.DESCRIPCION);
            else
                qry.Parameters.AddWithValue("@DESCRIPCION", DBNull.Value);

            if (!string.IsNullOrEmpty(item.CLAVEUSOCFDI))
                qry.Parameters.AddWithValue("@CLAVEUSOCFDI", item.CLAVEUSOCFDI);
            else
                qry.Parameters.AddWithValue("@CLAVEUSOCFDI", DBNull.Value);
        }

        /// <summary>
        /// NULL text columns turn into empty strings through ToString and are skipped, so the
        /// properties keep their defaults. IDUSOCFDI is parsed from its text form only when it is
        /// not DBNull.
        /// </summary>
        public static UsoCFDI ToEntity(SqlDataReader reader)
        {
            UsoCFDI entity = new UsoCFDI();
            if (reader["IDUSOCFDI"] != DBNull.Value) entity.IDUSOCFDI = int.Parse(reader["IDUSOCFDI"].ToString());
            if (!string.IsNullOrEmpty(reader["CLAVEUSOCFDI"].ToString())) entity.CLAVEUSOCFDI = reader["CLAVEUSOCFDI"].ToString();
            if (!string.IsNullOrEmpty(reader["DESCRIPCION"].ToString())) entity.DESCRIPCION = reader["DESCRIPCION"].ToString();
            return entity;
        }

        #endregion
    }
}
