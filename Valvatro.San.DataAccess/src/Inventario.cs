/*
 * Reads stock levels for one store from that store's own inventory table over ODBC, tagging each
 * row with the store id.
 */
using System.Data.Odbc;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Valvatro.San.DataAccess
{
    public class Inventario
    {
        public double Codigo { get; set; }
        public double Existencia { get; set; }
        public int SucursalId { get; set; }

        /// <summary>
        /// sucursalId picks the table, so 5 reads Inve5. There is no catch here, so connection or
        /// query errors reach the caller. A null Existencia becomes 0, while a null Codigo makes
        /// GetDouble throw.
        /// </summary>
        public static async Task<List<Inventario>> GetAsync(string connString, int sucursalId)
        {

            OdbcConnection conn = new OdbcConnection(connString);
            OdbcCommand command = new OdbcCommand(string.Format("SELECT Codigo, Existencia FROM Inve{0}", sucursalId.ToString()), conn);

            conn.Open();

            using (var rs = await command.ExecuteReaderAsync())
            {
                List<Inventario> qry = new List<Inventario>();

                while (rs.Read())
                {
                    Inventario inv = new Inventario();
                    inv.Codigo = rs.GetDouble(0);
                    inv.Existencia = rs.IsDBNull(1) ? 0 : rs.GetDouble(1);
                    inv.SucursalId = sucursalId;
                    qry.Add(inv);
                }
                rs.Close();

                conn.Close();
                conn.Dispose();
                command.Dispose();

                return qry;
            }
        }
    }
}
