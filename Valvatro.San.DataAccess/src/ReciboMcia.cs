using System;
using System.Collections.Generic;
using System.Data.Odbc;

namespace Valvatro.San.DataAccess
{
    /// <summary>
    /// Represents the table ReciboMcia
    /// </summary>
    public class ReciboMcia
    {
        /// <summary>
        /// Read with GetInt32 and no null check, so a NULL Tienda in a row throws and the caller
        /// gets the empty result.
        /// </summary>
        public int Tienda { get; set; }

        public double DocNo { get; set; }

        /// <summary>
        /// Readers map a NULL column to 0, so null here only means the object was built outside
        /// these readers.
        /// </summary>
        public int? Terminal { get; set; }

        public double? Factura { get; set; }

        /// <summary>
        /// Unlike the numeric columns, a NULL Fecha stays null rather than becoming a default
        /// value.
        /// </summary>
        public DateTime? Fecha { get; set; }

        public int? Proveedor { get; set; }

        public int? EmpNo { get; set; }

        public string Referencia { get; set; }

        /// <summary>
        /// None of the readers shown fill this list; it stays null until a caller assigns it.
        /// </summary>
        public List<ReciboMciaArt> ReciboMciaArts { get; set; }

        /// <summary>
        /// static method Get()
        /// </summary>
        public static ReciboMcia Get(int tienda, double docNo, string connString)
        {
            // Stays null when no row matches or when any step fails, since errors are only
            // printed.
            ReciboMcia reciboMcia = null;

            // 1. instantiate a new command
            using (OdbcConnection con = new OdbcConnection(connString))
            {
                var query = "SELECT Tienda, DocNo, Terminal, Factura, Fecha, Proveedor, EmpNo, Referencia FROM ReciboMcia WHERE Tienda = ? AND DocNo = ?";
                OdbcCommand cmd = new OdbcCommand(query, con);

                // 1.1. add the parameters for the command
                cmd.Parameters.AddWithValue("@Tienda", tienda);
                // ODBC binds the ? markers by position, so these parameters must be added in the
                // same order as in the WHERE clause.
                cmd.Parameters.AddWithValue("@DocNo", docNo);

                try
                {
                    // 2. open the SQL connection object
                    con.Open();

                    // 3. execute the SQL query
                    using (OdbcDataReader dr = cmd.ExecuteReader())
                    {
                        // If several rows share the key, each overwrites the previous one and only
                        // the last row is returned.
                        while (dr.Read())
                        {
                            reciboMcia = new ReciboMcia()
                            {
                                Tienda = dr.GetInt32(0),
                                DocNo = dr.IsDBNull(1) ? 0 : dr.GetDouble(1),
                                Terminal = dr.IsDBNull(2) ? 0 : dr.GetInt32(2),
                                Factura = dr.IsDBNull(3) ? 0 : dr.GetDouble(3),
                                Fecha = dr.IsDBNull(4) ? (DateTime?)null : dr.GetDate(4),
                                Proveedor = dr.IsDBNull(5) ? 0 : dr.GetInt32(5),
                                EmpNo = dr.IsDBNull(6) ? 0 : dr.GetInt32(6),
                                Referencia = dr.IsDBNull(7) ? string.Empty : dr.GetString(7)
                            };
                        }
                        dr.Close();
                        con.Close();
                    }
                }
                catch (Exception ex)
                {
                    // 4. log or print the error message that was caught
                    Console.WriteLine(ex.Message);
                }
            }

            // 5. return the result
            return reciboMcia;
        }

        /// <summary>
        /// static method Get()
        /// </summary>
        public static List<ReciboMcia> Get(string connString)
        {
            // An empty list is returned both for an empty table and for a failed query; callers
            // cannot tell the two apart.
            List<ReciboMcia> reciboMcias = new List<ReciboMcia>();

            // 1. instantiate a new command
            using (OdbcConnection con = new OdbcConnection(connString))
            {
                var query = "SELECT Tienda, DocNo, Terminal, Factura, Fecha, Proveedor, EmpNo, Referencia FROM ReciboMcia";
                OdbcCommand cmd = new OdbcCommand(query, con);

                try
                {
                    // 2. open the SQL connection object
                    con.Open();

                    // 3. execute the SQL query
                    using (OdbcDataReader dr = cmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            reciboMcias.Add(new ReciboMcia()
                            {
                                Tienda = dr.GetInt32(0),
                                DocNo = dr.IsDBNull(1) ? 0 : dr.GetDouble(1),
                                Terminal = dr.IsDBNull(2) ? 0 : dr.GetInt32(2),
                                Factura = dr.IsDBNull(3) ? 0 : dr.GetDouble(3),
                                Fecha = dr.IsDBNull(4) ? (DateTime?)null : dr.GetDate(4),
                                Proveedor = dr.IsDBNull(5) ? 0 : dr.GetInt32(5),
                                EmpNo = dr.IsDBNull(6) ? 0 : dr.GetInt32(6),
                                Referencia = dr.IsDBNull(7) ? string.Empty : dr.GetString(7)
                            });
                        }
                        dr.Close();
                        con.Close();
                    }
                }
                catch (Exception ex)
                {
                    // 4. log error message or print it
                    Console.WriteLine(ex.Message);
                }
            }

            // 5. return the result
            return reciboMcias;
        }

        /// <summary>
        /// static method Insert()
        /// </summary>
        public static int Insert(ReciboMcia reciboMcia, string connString)
        {
            // Returns the number of rows written: 1 for a stored receipt, 0 when the insert fails.
            int recordsAffected = 0;

            using (OdbcConnection con = new OdbcConnection(connString))
            {
                // Writes the record into ReciboMcia, the table that the Get readers query. If the
                // insert fails, the error is only printed.
                OdbcCommand cmd = new OdbcCommand("INSERT INTO ReciboMcia (Tienda, DocNo, Terminal, Factura, Fecha, Proveedor, EmpNo, Referencia) VALUES (?, ?, ?, ?, ?, ?, ?, ?)", con);
                // ODBC binds the ? markers by position, so the parameters follow the column list.
                // Unset values are written as NULL.
                cmd.Parameters.AddWithValue("@Tienda", reciboMcia.Tienda);
                cmd.Parameters.AddWithValue("@DocNo", reciboMcia.DocNo);
                cmd.Parameters.AddWithValue("@Terminal", (object)reciboMcia.Terminal ?? DBNull.Value);
                cmd.Parameters.AddWithValue("@Factura", (object)reciboMcia.Factura ?? DBNull.Value);
                cmd.Parameters.AddWithValue("@Fecha", (object)reciboMcia.Fecha ?? DBNull.Value);
                cmd.Parameters.AddWithValue("@Proveedor", (object)reciboMcia.Proveedor ?? DBNull.Value);
                cmd.Parameters.AddWithValue("@EmpNo", (object)reciboMcia.EmpNo ?? DBNull.Value);
                cmd.Parameters.AddWithValue("@Referencia", (object)reciboMcia.Referencia ?? DBNull.Value);
                try
                {
                    // 1.1. open the SQL connection
                    con.Open();

                    // 1.2. insert the record
                    recordsAffected = cmd.ExecuteNonQuery();

                    // 1.3. close the SQL connection
                    con.Close();
                }
                catch (Exception ex)
                {
                    // 4. log error message or print it
                    Console.WriteLine(ex.Message);

                    // 1.3. close the SQL connection
                    con.Close();
                }
            }

            // 3. return the result
            return recordsAffected;
        }
    }
}
