/*
 * Reads and writes rows of the trans table over ODBC; each row is identified by transfer number
 * together with origin and destination store. One Get overload looks up a single transfer by that
 * key and the other lists all transfers. Insert calls the keyed Get first and writes a new row
 * only when no match is found. Read errors are printed rather than thrown, and nulls become zero
 * or empty strings, except Fecha, which stays null.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;

namespace Valvatro.San.DataAccess
{
    public class Transferencia
    {
        public double NoTrans { get; set; }
        public double TiendaO { get; set; }
        public string ID { get; set; }
        public int Terminal { get; set; }
        public double TiendaD { get; set; }
        public DateTime? Fecha { get; set; }
        public int? EmpNo { get; set; }
        public string Referencia { get; set; }

        /// <summary>
        /// Returns null when no row matches or the query fails. If several rows share the key, each
        /// replaces the previous one, so the last row read is returned.
        /// </summary>
        public static Transferencia Get(double noTrans, double tiendaOrigen, double tiendaDestino, string connString)
        {
            Transferencia trans = null;

            OdbcConnection conn = new OdbcConnection(connString);

            OdbcCommand command = new OdbcCommand("SELECT NoTrans, TiendaO, ID, Terminal, TiendaD, Fecha, EmpNo, Referencia FROM trans WHERE NoTrans = ? AND TiendaO = ? AND TiendaD = ?", conn);

            // These are added in the order of the ? placeholders (NoTrans, TiendaO, TiendaD)
            // because ODBC binds by position.
            command.Parameters.AddWithValue("@NoTrans", noTrans);

            command.Parameters.AddWithValue("@TiendaO", tiendaOrigen);

            command.Parameters.AddWithValue("@TiendaD", tiendaDestino);

            try
            {
                conn.Open();

                using (var rs = command.ExecuteReader())
                {

                    while (rs.Read())
                    {
                        Transferencia ptrans = new Transferencia();
                        // NoTrans is read as a 32-bit integer and widened to double, and GetDate
                        // yields a DateTime for Fecha.
                        ptrans.NoTrans = rs.GetInt32(0);
                        ptrans.TiendaO = rs.IsDBNull(1) ? 0 : rs.GetDouble(1);
                        ptrans.ID = rs.IsDBNull(2) ? string.Empty : rs.GetString(2);
                        ptrans.Terminal = rs.IsDBNull(3) ? 0 : rs.GetInt32(3);
                        ptrans.TiendaD = rs.IsDBNull(4) ? 0 : rs.GetDouble(4);
                        if (!rs.IsDBNull(5))
                            ptrans.Fecha = rs.GetDate(5);
                        // A null EmpNo becomes 0 rather than null.
                        ptrans.EmpNo = rs.IsDBNull(6) ? 0 : rs.GetInt32(6);
                        ptrans.Referencia = rs.IsDBNull(7) ? string.Empty : rs.GetString(7);
                        trans = ptrans;
                    }
                    rs.Close();
                    conn.Close();
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }


            return trans;
        }

        /// <summary>
        /// Returns every transfer, or the rows read before a failure. A failure before reading
        /// yields an empty list, never null.
        /// </summary>
        public static List<Transferencia> Get(string connString)
        {
            List<Transferencia> qry = new List<Transferencia>();

            OdbcConnection conn = new OdbcConnection(connString);

            OdbcCommand command = new OdbcCommand("SELECT NoTrans, TiendaO, ID, Terminal, TiendaD, Fecha, EmpNo, Referencia FROM trans", conn);


            try
            {
                conn.Open();

                using (var rs = command.ExecuteReader())
                {

                    while (rs.Read())
                    {
                        Transferencia trans = new Transferencia();
                        trans.NoTrans = rs.GetInt32(0);
                        trans.TiendaO = rs.IsDBNull(1) ? 0 : rs.GetDouble(1);
                        trans.ID = rs.IsDBNull(2) ? string.Empty : rs.GetString(2);
                        trans.Terminal = rs.IsDBNull(3) ? 0 : rs.GetInt32(3);
                        trans.TiendaD = rs.IsDBNull(4) ? 0 : rs.GetDouble(4);
                        if (!rs.IsDBNull(5))
                            trans.Fecha = rs.GetDate(5);
                        trans.EmpNo = rs.IsDBNull(6) ? 0 : rs.GetInt32(6);
                        trans.Referencia = rs.IsDBNull(7) ? string.Empty : rs.GetString(7);
                        qry.Add(trans);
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
        /// Returns the rows affected: 1 when the row is written, and 0 when a transfer with the
        /// same number and stores already exists or the insert fails. The lookup also returns null
        /// on error, so a failed lookup lets the insert go ahead.
        /// </summary>
        public static int Insert(Transferencia trans, string connString)
        {
            int recordsAffected = 0;

            var transExistente = Get(trans.NoTrans, trans.TiendaO, trans.TiendaD, connString);

            if (transExistente != null)
            {
                return 0;
            }

            OdbcConnection conn = new OdbcConnection(connString);

            OdbcCommand command =
                new OdbcCommand(
                    "INSERT INTO trans(NoTrans, TiendaO, ID, Terminal, TiendaD, Fecha, EmpNo, Referencia) " + 
                    "VALUES (?, ?, ?, ?, ?, ?, ?, ?)", conn);

            // The eight values follow the column order of the INSERT, since ODBC binds the ?
            // placeholders by position. A null ID or Referencia is sent as an empty string.
            command.Parameters.AddWithValue("@NoTrans", trans.NoTrans);
            command.Parameters.AddWithValue("@TiendaO", trans.TiendaO);
            command.Parameters.AddWithValue("@ID", trans.ID ?? string.Empty);
            command.Parameters.AddWithValue("@Terminal", trans.Terminal);
            command.Parameters.AddWithValue("@TiendaD", trans.TiendaD);
            // Fecha is written as NULL when unset; only the date part is stored, so 2024-03-05 14:30 is written as
            // 2024-03-05 00:00.
            command.Parameters.AddWithValue("@Fecha", trans.Fecha.HasValue ? (object)trans.Fecha.Value.Date : DBNull.Value);
            // A null EmpNo is sent as a database NULL, although the readers above turn a stored
            // NULL into 0.
            command.Parameters.AddWithValue("@EmpNo", (object)trans.EmpNo ?? DBNull.Value);
            command.Parameters.AddWithValue("@Referencia", trans.Referencia ?? string.Empty);

            try
            {
                conn.Open();

                recordsAffected = command.ExecuteNonQuery();

                conn.Close();
            }
            catch (Exception ex)
            {
                // The error is printed and the connection closed, leaving recordsAffected at 0.
                Console.WriteLine(ex.Message);
                conn.Close();
            }
            return recordsAffected;
        }

    }
}
