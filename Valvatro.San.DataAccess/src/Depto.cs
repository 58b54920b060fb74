/*
 * Reads every department from the Deptos table over ODBC as number and name pairs.
 */
using System.Data.Odbc;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Valvatro.San.DataAccess
{
    public class Depto
    {
        public int DepartamentoId { get; set; }
        public string Nombre { get; set; }

        /// <summary>
        /// Asynchronous despite the name. On any exception, including a null number or name, which
        /// GetInt16 and GetString cannot read, the message is printed and the rows read so far are
        /// returned.
        /// </summary>
        public static async Task<List<Depto>> GetAll(string connString)
        {

            List<Depto> qry = new List<Depto>();
            OdbcConnection conn = new OdbcConnection(connString);
            OdbcCommand command = new OdbcCommand("SELECT DEPTO_NO, DEPTO_NAME FROM Deptos", conn);

            try
            {
                conn.Open();

                using (var rs = await command.ExecuteReaderAsync())
                {
                    while (rs.Read())
                    {
                        Depto depto = new Depto();
                        // DEPTO_NO is read as a 16-bit integer and widened to int.
                        depto.DepartamentoId = rs.GetInt16(0);
                        depto.Nombre = rs.GetString(1);
                        qry.Add(depto);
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
