/*
 * Loads sale-detail rows over ODBC into DVenta objects, one per line item, each with quantity,
 * price, discount, five Imp amounts and cost. GetAllAsync picks a per-month table from the month
 * and year and filters by store. GetAllByVentaNo takes the table name from the caller and filters
 * by store and sale number. Both map the eleven columns by position and replace every database
 * null with 0.
 */
using System.Data.Odbc;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Valvatro.San.DataAccess
{
    public class DVenta
    {
        public double VentaNo { get; set; }
        public double Codigo { get; set; }
        public double? Cantidad { get; set; }
        public double? Descuento { get; set; }
        public double? Precio { get; set; }
        public double? Imp1 { get; set; }
        public double? Imp2 { get; set; }
        public double? Imp3 { get; set; }
        public double? Imp4 { get; set; }
        public double? Imp5 { get; set; }
        public double? Costo { get; set; }

        /// <summary>
        /// Returns null if anything fails before the reader opens, including a missing monthly
        /// table, because the list is created only once the reader exists; the exception is only
        /// written to the console.
        /// </summary>
        public static async Task<List<DVenta>> GetAllAsync(int mes, int anio, int sucursalId, string connstring)
        {

            string _mes = string.Empty;

            // Pads the month to two digits: mes 7 with anio 21 gives table DV0721, while mes 11
            // gives DV1121. The year is appended as given, without padding.
            if (mes < 10)
                _mes = string.Format("0{0}", mes);
            else
                _mes = mes.ToString();

            List<DVenta> qry = null;

            try
            {
                OdbcConnection conn = new OdbcConnection(connstring);

                // The select lists Precio before Descuento, so the reader indexes below follow
                // that order rather than the order of the properties.
                OdbcCommand command = new OdbcCommand(string.Format("SELECT VentaNo, Codigo, Cantidad, Precio, Descuento, Imp1, Imp2, Imp3, Imp4, Imp5, Costo FROM DV{0}{1} WHERE Tienda = ?", _mes, anio), conn);

                // The single ? placeholder is bound by position to the store id.
                command.Parameters.AddWithValue("@Tienda", sucursalId);

                conn.Open();

                using (var rs = await command.ExecuteReaderAsync())
                {
                    qry = new List<DVenta>();
                    while (await rs.ReadAsync())
                    {
                        DVenta dVenta = new DVenta();

                        dVenta.VentaNo = rs.IsDBNull(0) ? 0 : rs.GetDouble(0);
                        dVenta.Codigo = rs.IsDBNull(1) ? 0 : rs.GetDouble(1);
                        dVenta.Cantidad = rs.IsDBNull(2) ? 0 : rs.GetDouble(2);
                        dVenta.Precio = rs.IsDBNull(3) ? 0 : rs.GetDouble(3);
                        dVenta.Descuento = rs.IsDBNull(4) ? 0 : rs.GetDouble(4);
                        dVenta.Imp1 = rs.IsDBNull(5) ? 0 : rs.GetDouble(5);
                        dVenta.Imp2 = rs.IsDBNull(6) ? 0 : rs.GetDouble(6);
                        dVenta.Imp3 = rs.IsDBNull(7) ? 0 : rs.GetDouble(7);
                        dVenta.Imp4 = rs.IsDBNull(8) ? 0 : rs.GetDouble(8);
                        dVenta.Imp5 = rs.IsDBNull(9) ? 0 : rs.GetDouble(9);
                        dVenta.Costo = rs.IsDBNull(10) ? 0 : rs.GetDouble(10);
                        qry.Add(dVenta);
                    }
                    rs.Close();
                    conn.Close();
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }


            return qry;
        }

        /// <summary>
        /// tableName goes into the SQL text as given, so it must name a table with these eleven
        /// columns plus Tienda. Unlike GetAllAsync, a failure is logged and then rethrown, and a
        /// sale with no lines yields an empty list.
        /// </summary>
        public static List<DVenta> GetAllByVentaNo(double ventaNo, string tableName, int sucursalId, string connstring)
        {
            List<DVenta> qry = new List<DVenta>();

            try
            {
                OdbcConnection conn = new OdbcConnection(connstring);

                OdbcCommand command = new OdbcCommand(string.Format("SELECT VentaNo, Codigo, Cantidad, Precio, Descuento, Imp1, Imp2, Imp3, Imp4, Imp5, Costo FROM {0} WHERE Tienda = ? AND VentaNo = ?", tableName), conn);

                // The two ? placeholders are Tienda then VentaNo, and ODBC binds by position, so
                // these adds must stay in this order.
                command.Parameters.Add("Tienda", OdbcType.Int).Value = sucursalId;
                command.Parameters.Add("VentaNo", OdbcType.Double).Value = ventaNo;


                conn.Open();

                using (var rs = command.ExecuteReader())
                {
                    while (rs.Read())
                    {
                        DVenta dVenta = new DVenta();

                        dVenta.VentaNo = rs.IsDBNull(0) ? 0 : rs.GetDouble(0);
                        dVenta.Codigo = rs.IsDBNull(1) ? 0 : rs.GetDouble(1);
                        dVenta.Cantidad = rs.IsDBNull(2) ? 0 : rs.GetDouble(2);
                        dVenta.Precio = rs.IsDBNull(3) ? 0 : rs.GetDouble(3);
                        dVenta.Descuento = rs.IsDBNull(4) ? 0 : rs.GetDouble(4);
                        dVenta.Imp1 = rs.IsDBNull(5) ? 0 : rs.GetDouble(5);
                        dVenta.Imp2 = rs.IsDBNull(6) ? 0 : rs.GetDouble(6);
                        dVenta.Imp3 = rs.IsDBNull(7) ? 0 : rs.GetDouble(7);
                        dVenta.Imp4 = rs.IsDBNull(8) ? 0 : rs.GetDouble(8);
                        dVenta.Imp5 = rs.IsDBNull(9) ? 0 : rs.GetDouble(9);
                        dVenta.Costo = rs.IsDBNull(10) ? 0 : rs.GetDouble(10);
                        qry.Add(dVenta);
                    }
                    rs.Close();
                    conn.Close();
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }


            return qry;
        }

    }
}
