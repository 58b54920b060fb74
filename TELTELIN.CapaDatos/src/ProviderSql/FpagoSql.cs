/*
 * Reads and writes payment-method rows in the TBAFPAGO table, opening a new SqlConnection in each
 * method. Reads run the same column list and map each row through ToEntity, except GetAllDataView,
 * which fills a DataSet and wraps its table in a DataView. Insert and Update first call Get on a
 * separate connection and then write through ToSql, so that lookup decides whether the write runs
 * at all. GetAll and Get rethrow errors, Insert and Update log them to the console and rethrow,
 * and GetFPagoAnticipo logs them and returns what it has.
 */
using TELTELIN.CapaDatos.Entities;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
namespace TELTELIN.CapaDatos.ProviderSql
{
    public class FpagoSql
    {
        #region Métodos de Acceso a Datos


        /// <summary>
        /// Gives the whole table as a DataView for data binding instead of as entities.
        /// </summary>
        public static DataView GetAllDataView(string connString)
        {
            DataView _result = new DataView();

            using (SqlConnection conn = new SqlConnection(connString))
            {
                // The connection is already open, so Fill leaves it open, and the using block
                // closes it afterwards.
                conn.Open();
                string qry = string.Empty;
                qry = "SELECT IDFPAGO, DESCRIPCION, CLAVESAT, SAT, CAJA, TE, RUI, ANTICIPO, PORCENTAJECOMISION FROM TBAFPAGO";

                SqlCommand cmd = new SqlCommand(qry, conn);
                using (SqlDataAdapter da = new SqlDataAdapter(cmd))
                {
                    DataSet ds = new DataSet();
                    // The table is named TBAFPAGO, and as the only table in the new DataSet it is
                    // also Tables[0].
                    da.Fill(ds, "TBAFPAGO");

                    _result.Table = ds.Tables[0];
                }
            }
            return _result;
        }

        /// <summary>
        /// Returns every payment method with no filter, and an empty list when the table has no
        /// rows.
        /// </summary>
        public static List<Fpago> GetAll(string connString)
        {
            List<Fpago> _result = new List<Fpago>();
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string qry = String.Empty;

                    qry = "SELECT IDFPAGO, DESCRIPCION, CLAVESAT, SAT, CAJA, TE, RUI, ANTICIPO, PORCENTAJECOMISION FROM TBAFPAGO";
                    SqlCommand cmd = new SqlCommand(qry, conn);
                    conn.Open();
                    SqlDataReader dr = cmd.ExecuteReader();

                    while ((dr.Read()))
                    {
                        _result.Add(ToEntity(dr));
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure to open or read reaches the caller as the same exception object.
                throw ex;
            }

            return _result;
        }

        public static Fpago Get(int id, string connString)
        {
            // Stays null when no row has this id, which is the signal Insert and Update check.
            Fpago _result = null;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string qry = String.Empty;

                    qry = "SELECT IDFPAGO, DESCRIPCION, CLAVESAT, SAT, CAJA, TE, RUI, ANTICIPO, PORCENTAJECOMISION FROM TBAFPAGO WHERE IDFPAGO = @IDFPAGO";
                    SqlCommand cmd = new SqlCommand(qry, conn);
                    cmd.Parameters.AddWithValue("@IDFPAGO", id);
                    conn.Open();
                    SqlDataReader dr = cmd.ExecuteReader();

                    while ((dr.Read()))
                    {
                        // Each row read replaces the result, so the last matching row would win.
                        _result = ToEntity(dr);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return _result;
        }

        /// <summary>
        /// Skips the insert and returns 0 when a row with this id already exists. Other errors are
        /// written to the console and then rethrown.
        /// </summary>
        public static int Insert(Fpago item, string connString)
        {
            int _result = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // Get opens its own connection before conn is opened, so an existing row stops
                    // the insert and the method returns 0.
                    Fpago current = Get(item.IDFPAGO, connString);
                    if (current == null)
                    {
                        SqlCommand qry = new SqlCommand("INSERT TBAFPAGO(DESCRIPCION, CLAVESAT, SAT, CAJA, TE, RUI, ANTICIPO, PORCENTAJECOMISION) " +
                            "VALUES(@DESCRIPCION, @CLAVESAT, @SAT, @CAJA, @TE, @RUI, @ANTICIPO, @PORCENTAJECOMISION); SELECT SCOPE_IDENTITY()", conn);
                        ToSql(item, ref qry);
                        conn.Open();
                        // The numeric SCOPE_IDENTITY() result is converted to the new int IDFPAGO.
                        _result = Convert.ToInt32(qry.ExecuteScalar());
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
                throw;
            }
            return _result;
        }

        /// <summary>
        /// Updates only when the row exists. Returns the affected row count, or 0 when the row is
        /// missing. Errors are written to the console and rethrown.
        /// </summary>
        public static int Update(Fpago item, string connString)
        {
            int _result = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // The existence check means a missing row returns 0 without the UPDATE ever
                    // being sent.
                    Fpago current = Get(item.IDFPAGO, connString);
                    if (current != null)
                    {
                        // Every column is overwritten. Values missing from the item are written as
                        // NULL, because ToSql turns them into DBNull.
                        SqlCommand qry = new SqlCommand("UPDATE TBAFPAGO SET DESCRIPCION = @DESCRIPCION, CLAVESAT=@CLAVESAT, SAT=@SAT, CAJA=@CAJA, TE=@TE, RUI = @RUI, ANTICIPO = @ANTICIPO, PORCENTAJECOMISION = @PORCENTAJECOMISION WHERE IDFPAGO=@IDFPAGO; ", conn);
                        qry.Parameters.AddWithValue("@IDFPAGO", item.IDFPAGO);
                        ToSql(item, ref qry);
                        conn.Open();
                        _result = qry.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
                throw;
            }
            return _result;
        }
        #endregion

        #region Métodos de Consulta
        /// <summary>
        /// Lists only the payment methods flagged as advance payments (ANTICIPO = 1).
        /// </summary>
        public static List<Fpago> GetFPagoAnticipo(string connString)
        {
            List<Fpago> _result = new List<Fpago>();
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string qry = String.Empty;

                    qry = "SELECT IDFPAGO, DESCRIPCION, CLAVESAT, SAT, CAJA, TE, RUI, ANTICIPO, PORCENTAJECOMISION FROM TBAFPAGO WHERE ANTICIPO = 1";
                    SqlCommand cmd = new SqlCommand(qry, conn);
                    conn.Open();
                    SqlDataReader dr = cmd.ExecuteReader();
                    while ((dr.Read()))
                    {
                        _result.Add(ToEntity(dr));
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is only written to the console, so the caller gets the rows read
                // before the failure, or an empty list.
                Console.Write(ex.Message);
            }
            return _result;
        }
        #endregion

        #region Métodos Privados
        /// <summary>
        /// Adds one parameter per writable column and always adds all eight, whatever the item
        /// holds. Empty strings and null values become DBNull, so they are stored as NULL and not
        /// as defaults.
        /// </summary>
        private static void ToSql(Fpago item, ref SqlCommand qry)
        {

            if (!string.IsNullOrEmpty(item.DESCRIPCION)) qry.Parameters.AddWithValue("@DESCRIPCION", item.DESCRIPCION); else qry.Parameters.AddWithValue("@DESCRIPCION", DBNull.Value);
            if (!string.IsNullOrEmpty(item.CLAVESAT)) qry.Parameters.AddWithValue("@CLAVESAT", item.CLAVESAT); else qry.Parameters.AddWithValue("@CLAVESAT", DBNull.Value);
            if (item.SAT != null) qry.Parameters.AddWithValue("@SAT", item.SAT);
            else qry.Parameters.AddWithValue("@SAT", DBNull.Value);
            if (item.CAJA != null) qry.Parameters.AddWithValue("@CAJA", item.CAJA);
            else qry.Parameters.AddWithValue("@CAJA", DBNull.Value);
            if (item.TE != null) qry.Parameters.AddWithValue("@TE", item.TE);
            else qry.Parameters.AddWithValue("@TE", DBNull.Value);
            if (item.RUI != null) qry.Parameters.AddWithValue("@RUI", item.RUI);
            else qry.Parameters.AddWithValue("@RUI", DBNull.Value);
            if (item.ANTICIPO != null) qry.Parameters.AddWithValue("@ANTICIPO", item.ANTICIPO);
            else qry.Parameters.AddWithValue("@ANTICIPO", DBNull.Value);
            if (item.PORCENTAJECOMISION != null) qry.Parameters.AddWithValue("@PORCENTAJECOMISION", item.PORCENTAJECOMISION);
            else qry.Parameters.AddWithValue("@PORCENTAJECOMISION", DBNull.Value);
        }

        /// <summary>
        /// Maps the current row into an Fpago. A column holding NULL leaves its property at the
        /// type's default, and empty strings in the text columns are left unset.
        /// </summary>
        public static Fpago ToEntity(SqlDataReader reader)
        {
            Fpago _result = new Fpago();
            if (reader["IDFPAGO"] != DBNull.Value)
                _result.IDFPAGO = int.Parse(reader["IDFPAGO"].ToString());
            if (!string.IsNullOrEmpty(reader["DESCRIPCION"].ToString()))
                _result.DESCRIPCION = reader["DESCRIPCION"].ToString();
            if (!string.IsNullOrEmpty(reader["CLAVESAT"].ToString()))
                _result.CLAVESAT = reader["CLAVESAT"].ToString();
            // The bit flags come back as bools whose string form "True" or "False" is parsed back
            // with bool.Parse.
            if (reader["SAT"] != DBNull.Value)
                _result.SAT = bool.Parse(reader["SAT"].ToString());
            if (reader["CAJA"] != DBNull.Value)
                _result.CAJA = bool.Parse(reader["CAJA"].ToString());
            if (reader["TE"] != DBNull.Value)
                _result.TE = bool.Parse(reader["TE"].ToString());
            if (reader["RUI"] != DBNull.Value)
                _result.RUI = bool.Parse(reader["RUI"].ToString());
            if (reader["ANTICIPO"] != DBNull.Value)
                _result.ANTICIPO = bool.Parse(reader["ANTICIPO"].ToString());
            // The commission is parsed from its string form with decimal.Parse under the current
            // culture.
            if (reader["PORCENTAJECOMISION"] != DBNull.Value)
                _result.PORCENTAJECOMISION = decimal.Parse(reader["PORCENTAJECOMISION"].ToString());
            return _result;
        }
        #endregion
    }
}
