/*
 * Reads every supplier from the Proveedores table over ODBC, mapping number, name, address, RFC,
 * two phone numbers and balance into ProveedorSan objects.
 */
using System.Data.Odbc;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;


namespace Valvatro.San.DataAccess
{
    public class ProveedorSan
    {
        public int ProveedorId { get; set; }
        public string Nombre { get; set; }
        public string Direccion { get; set; }
        public string RFC { get; set; }
        public string Telefono { get; set; }
        public string Telefono1 { get; set; }
        public double Saldo { get; set; }

        /// <summary>
        /// Asynchronous despite the name. Failures, including failing to open the connection, are
        /// only printed, and the method returns the suppliers read so far. An empty list can
        /// therefore mean either no suppliers or an error.
        /// </summary>
        public static async Task<List<ProveedorSan>> GetAll(string connstring)
        {
            List<ProveedorSan> qry = new List<ProveedorSan>();

            try
            {
                OdbcConnection conn = new OdbcConnection(connstring);
                OdbcCommand command = new OdbcCommand("SELECT Numero, Nombre, Direccion, RFC, Telefono, Telefono1, Saldo FROM Proveedores", conn);
                
                conn.Open();

                using (var rs = await command.ExecuteReaderAsync())
                {
                    while (rs.Read())
                    {
                        ProveedorSan proveedor = new ProveedorSan();
                        // Numero is read as a 16-bit integer. Numero and Nombre have no null
                        // check, so a null in either ends the read through the catch.
                        proveedor.ProveedorId = rs.GetInt16(0);
                        proveedor.Nombre = rs.GetString(1);
                        // Optional text columns become empty strings, and a null balance becomes
                        // 0.
                        proveedor.Direccion = rs.IsDBNull(2) ? string.Empty : rs.GetString(2);
                        proveedor.RFC = rs.IsDBNull(3) ? string.Empty : rs.GetString(3);
                        proveedor.Telefono = rs.IsDBNull(4) ? string.Empty : rs.GetString(4);                        
                        proveedor.Telefono1 = rs.IsDBNull(5) ? string.Empty : rs.GetString(5);
                        proveedor.Saldo = rs.IsDBNull(6) ? 0 : rs.GetDouble(6);
                        qry.Add(proveedor);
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
    }
}
