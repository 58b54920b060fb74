/*
 * Reads and writes TBACUENTABANCO rows through ADO.NET, opening a new SqlConnection for each call.
 * Every read passes through ToEntity, which maps one reader row to a CuentaBanco. Writes pass
 * through ToSql, which binds the five data columns as parameters. Insert and Update first call Get
 * on a separate connection, and write only when the row is absent or present, respectively. Any
 * failure inside them, including one from Get, is written to the console and 0 is returned.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class CuentaBancoSql
    {
        /// <summary>
        /// Returns every bank account row. If the connection or the query fails, the error is
        /// written to the console and rethrown, so a returned list is complete.
        /// </summary>
        public static List<CuentaBanco> GetAll(string connString)
        {
            List<CuentaBanco> ret = new List<CuentaBanco>();
            try
            {
                using (SqlConnection cn = new SqlConnection(connString))
                {
                    string qry = string.Empty;
                    qry = "SELECT * FROM TBACUENTABANCO";

                    SqlCommand cm = new SqlCommand(qry, cn);

                    cn.Open();

                    SqlDataReader dr = cm.ExecuteReader();

                    while (dr.Read())
                    {
                        ret.Add(ToEntity(dr));
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
                throw;
            }

            return ret;
        }

        /// <summary>
        /// Returns the row whose IDCUENTABANCO equals id, or null when none matches. There is no
        /// try block, so connection and query errors reach the caller. If several rows came back,
        /// the loop would keep the last one.
        /// </summary>
        public static CuentaBanco Get(int id, string connString)
        {
            CuentaBanco ret = null;
            using (SqlConnection cn = new SqlConnection(connString))
            {
                string qry = string.Empty;
                qry = "SELECT * FROM TBACUENTABANCO WHERE IDCUENTABANCO = @IDCUENTABANCO";

                SqlCommand cm = new SqlCommand(qry, cn);
                cm.Parameters.AddWithValue("@IDCUENTABANCO", id);

                cn.Open();

                SqlDataReader dr = cm.ExecuteReader();

                while (dr.Read())
                {
                    ret = ToEntity(dr);
                }
            }

            return ret;
        }

        public static int Insert(CuentaBanco item, string connString)
        {
            int ret = 0;

            try
            {
                using (SqlConnection cn = new SqlConnection(connString))
                {
                    // If a row with this id already exists, the method returns 0 without
                    // inserting. Get opens its own connection, and cn is still closed at this
                    // point.
                    var existe = Get(item.IDCUENTABANCO, connString);
                    if (existe == null)
                    {
                        // IDCUENTABANCO is not in the column list, so item's value for it is not
                        // written. SELECT SCOPE_IDENTITY() returns the id the database assigns,
                        // and Convert.ToInt32 turns that numeric result into an int.
                        SqlCommand qry = new SqlCommand("INSERT TBACUENTABANCO(IDCLIENTE, IDPROVEEDOR, IDBANCO, CUENTA, ACTIVO) VALUES(@IDCLIENTE, @IDPROVEEDOR, @IDBANCO, @CUENTA, @ACTIVO); SELECT SCOPE_IDENTITY()", cn);
                        ToSql(item, ref qry);

                        cn.Open();

                        ret = Convert.ToInt32(qry.ExecuteScalar());
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is only logged, so the caller gets 0 both for a failure and for an id
                // that already exists.
                Console.Write(ex.Message);
            }
            return ret;
        }

        /// <summary>
        /// Returns 0 when no row has item's IDCUENTABANCO or when the write fails; otherwise it
        /// returns the affected-row count from ExecuteNonQuery.
        /// </summary>
        public static int Update(CuentaBanco item, string connString)
        {
            int ret = 0;

            try
            {
                using (SqlConnection cn = new SqlConnection(connString))
                {
                    var existe = Get(item.IDCUENTABANCO, connString);
                    if (existe != null)
                    {
                        SqlCommand qry = new SqlCommand("UPDATE TBACUENTABANCO SET IDCLIENTE=@IDCLIENTE, IDPROVEEDOR=@IDPROVEEDOR, IDBANCO=@IDBANCO, CUENTA=@CUENTA, ACTIVO=@ACTIVO  WHERE IDCUENTABANCO=@IDCUENTABANCO ; ", cn);
                        qry.Parameters.AddWithValue("@IDCUENTABANCO", item.IDCUENTABANCO);

                        ToSql(item, ref qry);

                        cn.Open();

                        ret = qry.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }
            return ret;
        }

        /// <summary>
        /// Binds the five parameters shared by Insert and Update. A null property, or an empty
        /// CUENTA, is sent as DBNull.Value so the column becomes SQL NULL, because SqlClient treats
        /// a parameter whose value is null as not supplied.
        /// </summary>
        private static void ToSql(CuentaBanco item, ref SqlCommand qry)
        {
            if (item.IDCLIENTE != null) qry.Parameters.AddWithValue("@IDCLIENTE", item.IDCLIENTE); else qry.Parameters.AddWithValue("@IDCLIENTE", DBNull.Value);
            if (item.IDPROVEEDOR != null) qry.Parameters.AddWithValue("@IDPROVEEDOR", item.IDPROVEEDOR); else qry.Parameters.AddWithValue("@IDPROVEEDOR", DBNull.Value);
            if (item.IDBANCO != null) qry.Parameters.AddWithValue("@IDBANCO", item.IDBANCO); else qry.Parameters.AddWithValue("@IDBANCO", DBNull.Value);
            if (!string.IsNullOrEmpty(item.CUENTA)) qry.Parameters.AddWithValue("@CUENTA", item.CUENTA); else qry.Parameters.AddWithValue("@CUENTA", DBNull.Value);
            if (item.ACTIVO != null) qry.Parameters.AddWithValue("@ACTIVO", item.ACTIVO); else qry.Parameters.AddWithValue("@ACTIVO", DBNull.Value);
        }

        /// <summary>
        /// Maps the current reader row to a new CuentaBanco. Numeric columns are turned to text and
        /// parsed back: an IDBANCO of 7 becomes "7", then 7. A NULL column is skipped and leaves
        /// its property at its default. CUENTA is tested through ToString, and DBNull gives empty
        /// text, so both NULL and '' leave CUENTA unset.
        /// </summary>
        public static CuentaBanco ToEntity(SqlDataReader reader)
        {
            CuentaBanco ret = new CuentaBanco();

            if (reader["IDCUENTABANCO"] != DBNull.Value) ret.IDCUENTABANCO = int.Parse(reader["IDCUENTABANCO"].ToString());
            if (reader["IDCLIENTE"] != DBNull.Value) ret.IDCLIENTE = int.Parse(reader["IDCLIENTE"].ToString());
            if (reader["IDPROVEEDOR"] != DBNull.Value) ret.IDPROVEEDOR = int.Parse(reader["IDPROVEEDOR"].ToString());
            if (reader["IDBANCO"] != DBNull.Value) ret.IDBANCO = int.Parse(reader["IDBANCO"].ToString());
            if (!string.IsNullOrEmpty(reader["CUENTA"].ToString())) ret.CUENTA = reader["CUENTA"].ToString();
            if (reader["ACTIVO"] != DBNull.Value) ret.ACTIVO = short.Parse(reader["ACTIVO"].ToString());

            return ret;
        }

    }
}
