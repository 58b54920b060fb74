/*
 * Reads VentaNo, Fecha, Folio and Status from a caller-named table for one store number (Tienda).
 * The table name is checked against a pattern before being formatted into the SQL text, while the
 * store number is passed as a bound parameter.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Text.RegularExpressions;

namespace Valvatro.San.DataAccess
{
    /// <summary>
    /// VentaSan data access class represents a sales table in the database San
    /// </summary>
    public class VentaSan
    {
        public double VentaNo { get; set; }

        public DateTime? Fecha { get; set; }

        public double? Folio { get; set; }

        public double? Status { get; set; }

        /// <summary>
        /// static method GetAll()
        /// </summary>
        public static List<VentaSan> GetAll(string tableName, int sucursalId, string connstring)
        {
            var ventaSans = new List<VentaSan>();

            try
            {
                // A table name cannot be a bound parameter, so it is checked here: only letters,
                // digits, underscore and dot pass, e.g. "dbo.Ventas" matches but "Ventas;X" fails
                // at the semicolon. A null or failing name returns an empty list without opening a
                // connection.
                if (tableName == null || !Regex.IsMatch(tableName, "^[A-Za-z0-9_.]+$"))
                {
                    Console.WriteLine("Invalid table name.");
                    return ventaSans;
                }

                using (OdbcConnection cn = new OdbcConnection(connstring))
                {
                    string query = string.Format("SELECT VentaNo, Fecha, Folio, Status FROM {0} WHERE Tienda = ?", tableName);
                    OdbcCommand cmd = new OdbcCommand(query, cn);
                    // Typed as OdbcType.Int and bound to the single ? marker in the WHERE clause.
                    cmd.Parameters.Add("Tienda", OdbcType.Int).Value = sucursalId;

                    cn.Open();

                    using (OdbcDataReader dr = cmd.ExecuteReader())
                    {
                        ventaSans = new List<VentaSan>();

                        while (dr.Read())
                        {
                            VentaSan ventaSan = new VentaSan
                            {
                                VentaNo = dr.IsDBNull(0) ? 0.0 : dr.GetDouble(0),
                                Fecha = dr.IsDBNull(1) ? (DateTime?)null : dr.GetDateTime(1),
                                Folio = dr.IsDBNull(2) ? 0.0 : dr.GetDouble(2),
                                Status = dr.IsDBNull(3) ? 0.0 : dr.GetDouble(3)
                            };

                            ventaSans.Add(ventaSan);
                        }

                        dr.Close();
                        cn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                // Unlike the ReciboMcia readers, the error is printed and then rethrown, so
                // callers see the exception instead of a partial list.
                throw;
            }

            return ventaSans;
        }
    }
}
