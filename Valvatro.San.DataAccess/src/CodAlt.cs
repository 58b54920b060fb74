/*
 * Reads rows of the CodAlt table over ODBC into CodAlt objects, either all of them or only those
 * matching one Codigo. Each method opens its own connection and maps columns by position. Database
 * nulls become empty strings or zero. On any exception the message is written to the console and
 * nothing is thrown.
 */
using System.Data.Odbc;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Valvatro.San.DataAccess
{
    public class CodAlt
    {
        public string CodigoAlt { get; set; }
        public double? Codigo { get; set; }
        public double? Mult { get; set; }
        public string Unidad { get; set; }

        /// <summary>
        /// Returns every row. If an exception occurs mid-read, the rows added so far are returned,
        /// and if opening fails the list is empty, never null.
        /// </summary>
        public static async Task<List<CodAlt>> GetAllAsync(string connstring)
        {
            List<CodAlt> qry = new List<CodAlt>();

            OdbcConnection conn = new OdbcConnection(connstring);

            OdbcCommand command = new OdbcCommand("SELECT CodAlt, Codigo, Mult, Unidad FROM CodAlt", conn);

            try
            {
                conn.Open();

                using (var rs = await command.ExecuteReaderAsync())
                {
                    while (rs.Read())
                    {
                        CodAlt CodAlt = new CodAlt();
                        CodAlt.CodigoAlt = rs.IsDBNull(0) ? string.Empty : rs.GetString(0);
                        // Codigo and Mult are nullable, but a database null is stored as 0, so
                        // callers never see null here.
                        CodAlt.Codigo = rs.IsDBNull(1) ? 0 : rs.GetDouble(1);
                        CodAlt.Mult = rs.IsDBNull(2) ? 0 : rs.GetDouble(2);
                        CodAlt.Unidad = rs.IsDBNull(3) ? string.Empty : rs.GetString(3);
                        qry.Add(CodAlt);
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
        /// Unlike GetAllAsync, the list is created only after the reader opens. A failure while
        /// connecting therefore returns null, while a Codigo with no matches returns an empty list.
        /// </summary>
        public static List<CodAlt> Get(double codigo, string connstring)
        {
            List<CodAlt> qry = null;

            OdbcConnection conn = new OdbcConnection(connstring);

            OdbcCommand command = new OdbcCommand("SELECT CodAlt, Codigo, Mult, Unidad FROM CodAlt WHERE Codigo = ?", conn);

            // ODBC binds ? placeholders by position, so the parameter name plays no part in
            // matching.
            command.Parameters.AddWithValue("@Codigo", codigo);

            try
            {
                conn.Open();

                using (var rs = command.ExecuteReader())
                {
                    qry = new List<CodAlt>();

                    while (rs.Read())
                    {
                        CodAlt CodAlt = new CodAlt();
                        CodAlt.CodigoAlt = rs.IsDBNull(0) ? string.Empty : rs.GetString(0);
                        CodAlt.Codigo = rs.IsDBNull(1) ? 0 : rs.GetDouble(1);
                        CodAlt.Mult = rs.IsDBNull(2) ? 0 : rs.GetDouble(2);
                        CodAlt.Unidad = rs.IsDBNull(3) ? string.Empty : rs.GetString(3);
                        qry.Add(CodAlt);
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
