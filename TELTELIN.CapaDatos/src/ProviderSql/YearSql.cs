/*
 * Reads and writes TBAYEAR rows, which here carry only an IDYEAR key and a DESCRIPCION text. Get
 * and GetAll map rows through ToEntity, while Insert and Update share ToSql for @DESCRIPCION and
 * Update adds @IDYEAR itself. Each call opens and closes its own connection from the given string
 * and rethrows errors to the caller.
 */
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class YearSql
    {
        /// <summary>
        /// Returns the row with this IDYEAR, or null when none matches; if several came back, the
        /// loop keeps the last.
        /// </summary>
        public static Year Get(int id, string connString)
        {
            Year anio = null;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string qryStr = string.Empty;
                    qryStr = "SELECT IDYEAR, DESCRIPCION " +
                             "FROM TBAYEAR " +
                             "WHERE IDYEAR = @IDYEAR";
                    SqlCommand qry = new SqlCommand(qryStr, conn);
                    qry.Parameters.AddWithValue("@IDYEAR", id);
                    conn.Open();
                    SqlDataReader reader = qry.ExecuteReader();

                    while (reader.Read())
                    {
                        anio = ToEntity(reader);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return anio;
        }


        /// <summary>
        /// Returns every row in server order; an empty table gives an empty list.
        /// </summary>
        public static List<Year> GetAll(string connString)
        {
            List<Year> lista = new List<Year>();
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string qryStr = string.Empty;
                    qryStr = "SELECT IDYEAR, DESCRIPCION " + 
                             "FROM TBAYEAR ";
                    SqlCommand qry = new SqlCommand(qryStr, conn);
                    conn.Open();
                    SqlDataReader reader = qry.ExecuteReader();

                    while (reader.Read())
                    {
                        lista.Add(ToEntity(reader));
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return lista;
        }


        /// <summary>
        /// Inserts DESCRIPCION only and returns the new IDYEAR from SCOPE_IDENTITY(); item.IDYEAR
        /// is not sent.
        /// </summary>
        public static int Insert(Year item, string connString)
        {
            int id = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("INSERT TBAYEAR(DESCRIPCION) " +
                                                    "VALUES(@DESCRIPCION); SELECT SCOPE_IDENTITY()", conn);

                    ToSql(item, ref qry);
                    conn.Open();
                    id = Convert.ToInt32(qry.ExecuteScalar());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return id;
        }

        /// <summary>
        /// Sets DESCRIPCION for one IDYEAR and returns rows changed, 0 when the id is absent.
        /// </summary>
        public static int Update(Year item, string connString)
        {
            int res = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("UPDATE TBAYEAR SET " +
                                                    "DESCRIPCION = @DESCRIPCION " + 
                                                    "WHERE IDYEAR=@IDYEAR; ", conn);


                    // ToSql adds only @DESCRIPCION, so the key for the WHERE clause is added here.
                    qry.Parameters.AddWithValue("@IDYEAR", item.IDYEAR);
                    ToSql(item, ref qry);
                    conn.Open();
                    res = qry.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return res;
        }


        private static void ToSql(Year item, ref SqlCommand qry)
        {
            // A null or empty DESCRIPCION is sent as DBNull, so an update with an empty string
            // clears the column to NULL.
            if (!string.IsNullOrEmpty(item.DESCRIPCION))
                qry.Parameters.AddWithValue("@DESCRIPCION", item.DESCRIPCION);
            else
                qry.Parameters.AddWithValue("@DESCRIPCION", System.DBNull.Value);
        }

        /// <summary>
        /// A NULL DESCRIPCION is skipped, so a description saved empty reads back unassigned; the
        /// Helpers.HasColumn check also gates each read.
        /// </summary>
        private static Year ToEntity(SqlDataReader reader)
        {
            Year anio = new Year();
            // IDYEAR is parsed from its string form, e.g. 7 becomes the text 7 and back to 7.
            if (Helpers.HasColumn(reader, "IDYEAR") && reader["IDYEAR"] != System.DBNull.Value)
                anio.IDYEAR = int.Parse(reader["IDYEAR"].ToString());
            if (Helpers.HasColumn(reader, "DESCRIPCION") && reader["DESCRIPCION"] != System.DBNull.Value)
                anio.DESCRIPCION = reader["DESCRIPCION"].ToString();
            return anio;
        }
    }
}
