/*
 * Reads and writes rows of the TBACOLONIA table through static methods that each open their own
 * SqlConnection from the given connection string. Reads turn each row into a Colonia with
 * ToEntity. Writes bind the description through ToSql, so insert and update both store an empty
 * description as NULL. Update calls Get first and only runs its statement when the row exists.
 * Most methods write caught exception messages to the console and return an empty list or 0
 * instead of throwing; Get and Delete differ as noted below.
 */
using TELTELIN.CapaDatos.Entities;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class ColoniaSql
    {
        /// <summary>
        /// Returns every row. On a caught error the list holds whatever rows were read before the
        /// failure, possibly none.
        /// </summary>
        public static List<TELTELIN.CapaDatos.Entities.Colonia> GetAll(string connString)
        {
            List<TELTELIN.CapaDatos.Entities.Colonia> lst = new List<TELTELIN.CapaDatos.Entities.Colonia>();

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string strSql = string.Empty;

                    strSql = "SELECT IDCOLONIA, DESCRIPCION FROM TBACOLONIA";

                    SqlCommand cmd = new SqlCommand(strSql, conn);
                    conn.Open();
                    SqlDataReader dr = cmd.ExecuteReader();

                    while (dr.Read())
                    {
                        lst.Add(ToEntity(dr));
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.Write(ex.Message);
            }
            return lst;
        }

        /// <summary>
        /// Has no try/catch, so connection or query errors reach the caller, unlike the other
        /// methods here. Returns null when no row matches; if several matched, the loop would keep
        /// the last one.
        /// </summary>
        public static Colonia Get(int id, string connString)
        {
            Colonia item = null;

            using (SqlConnection conn = new SqlConnection(connString))
            {
                string strSql = string.Empty;

                strSql = "SELECT IDCOLONIA, DESCRIPCION FROM TBACOLONIA WHERE IDCOLONIA = @IDCOLONIA";

                SqlCommand cmd = new SqlCommand(strSql, conn);
                cmd.Parameters.AddWithValue("@IDCOLONIA", id);
                conn.Open();
                SqlDataReader dr = cmd.ExecuteReader();

                while (dr.Read())
                {
                    item = ToEntity(dr);
                }
            }
            return item;
        }

        /// <summary>
        /// Returns the identity the database assigned, read from SCOPE_IDENTITY() in the same
        /// batch. Returns 0 when any exception was caught, so callers can treat 0 as failure.
        /// </summary>
        public static int Insert(TELTELIN.CapaDatos.Entities.Colonia item, string connString)
        {
            int newId = 0;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("INSERT TBACOLONIA(DESCRIPCION) VALUES(@DESCRIPCION); SELECT SCOPE_IDENTITY()", conn);
                    ToSql(item, ref qry);

                    conn.Open();
                    newId = Convert.ToInt32(qry.ExecuteScalar());
                }
            }
            catch (Exception ex)
            {
                System.Console.Write(ex.Message);
            }
            return newId;
        }

        public static int Update(TELTELIN.CapaDatos.Entities.Colonia item, string connString)
        {
            int result = 0;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // Get uses its own connection, and conn is opened only if the row exists. When
                    // it does not exist, result stays 0 and no UPDATE is sent; exceptions thrown
                    // by Get are caught below and also give 0.
                    Colonia itemFound = Get(item.IDCOLONIA, connString);

                    if (itemFound != null)
                    {
                        SqlCommand qry = new SqlCommand("UPDATE TBACOLONIA SET DESCRIPCION = @DESCRIPCION  WHERE IDCOLONIA=@IDCOLONIA; ", conn);
                        qry.Parameters.AddWithValue("@IDCOLONIA", item.IDCOLONIA);
                        ToSql(item, ref qry);
                        conn.Open();
                        // ExecuteNonQuery gives the affected row count, normally 1 here.
                        result = qry.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.Write(ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Returns the number of rows deleted, or 0 when the ID is not found. Only SqlException is
        /// caught, so other exceptions reach the caller.
        /// </summary>
        public static int Delete(int id, string connString)
        {
            int result = 0;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("DELETE FROM TBACOLONIA WHERE IDCOLONIA = @IDCOLONIA", conn);
                    qry.Parameters.AddWithValue("@IDCOLONIA", id);
                    conn.Open();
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
        /// A null or empty description is sent as DBNull.Value, so the column gets NULL rather than
        /// an empty string.
        /// </summary>
        static void ToSql(TELTELIN.CapaDatos.Entities.Colonia item, ref SqlCommand qry)
        {

            if (!string.IsNullOrEmpty(item.DESCRIPCION))
                qry.Parameters.AddWithValue("@DESCRIPCION", item.DESCRIPCION);
            else
                qry.Parameters.AddWithValue("@DESCRIPCION", DBNull.Value);
        }

        /// <summary>
        /// Expects a reader positioned on a row with IDCOLONIA and DESCRIPCION columns. The ID goes
        /// through its string form into int.Parse. A NULL description reads as an empty string
        /// through DBNull.ToString(), so the check leaves DESCRIPCION at its default in that case.
        /// </summary>
        public static TELTELIN.CapaDatos.Entities.Colonia ToEntity(SqlDataReader reader)
        {
            TELTELIN.CapaDatos.Entities.Colonia item = new TELTELIN.CapaDatos.Entities.Colonia();

            if (reader["IDCOLONIA"] != DBNull.Value)
                item.IDCOLONIA = int.Parse(reader["IDCOLONIA"].ToString());

            if (!string.IsNullOrEmpty(reader["DESCRIPCION"].ToString()))
                item.DESCRIPCION = reader["DESCRIPCION"].ToString();
            
            return item;
        }
    }
}
