/*
 * Reads id and name rows from one of several numbered group tables over ODBC, tagging each result
 * with the number of the table it came from.
 */
using System.Data.Odbc;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Valvatro.San.DataAccess
{
    public class GrupoSan
    {
        public int GrupoId { get; set; }
        public string Nombre { get; set; }
        public int Numero { get; set; }

        /// <summary>
        /// numero selects the table, so numero 2 reads Grupo2 and every result has Numero 2. A
        /// failure is only logged, and the method returns whatever rows were read, possibly none. A
        /// null ID or NOMBRE makes the read fail.
        /// </summary>
        public static async Task<List<GrupoSan>> GetAll(string connString, int numero)
        {

            List<GrupoSan> qry = new List<GrupoSan>();
            OdbcConnection conn = new OdbcConnection(connString);
            OdbcCommand command = new OdbcCommand(string.Format("SELECT ID, NOMBRE FROM Grupo{0}", numero.ToString()), conn);

            try
            {
                conn.Open();

                using (var rs = await command.ExecuteReaderAsync())
                {
                    while (rs.Read())
                    {
                        GrupoSan grupo = new GrupoSan();
                        grupo.GrupoId = rs.GetInt16(0);
                        grupo.Nombre = rs.GetString(1);
                        grupo.Numero = numero;
                        qry.Add(grupo);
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
