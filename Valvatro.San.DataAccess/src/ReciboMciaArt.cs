/*
 * Reads the item rows of the ArtReciboMcia table for one Tienda and DocNo pair and returns them as
 * a list of ReciboMciaArt objects, the element type of the ReciboMciaArts list held by ReciboMcia.
 * Get opens its own ODBC connection for each call, binds the two keys as positional parameters and
 * maps each result row to one object by column index.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;

namespace Valvatro.San.DataAccess
{
    ///<summary>
    /// Represents the table ArtReciboMcia
    ///</summary>
    public class ReciboMciaArt
    {
        /// <summary>
        /// Declared as double, but Get reads the column with GetInt32; the int widens to double
        /// implicitly.
        /// </summary>
        public double Tienda { get; set; }

        public double DocNo { get; set; }

        /// <summary>
        /// Nullable, but Get turns a NULL Terminal, Mult or Piezas into 0, so loaded objects never
        /// hold null here.
        /// </summary>
        public int? Terminal { get; set; }

        public double Codigo { get; set; }

        public string CodAlt { get; set; }

        public double Cantidad { get; set; }

        public int? Mult { get; set; }

        public double? Piezas { get; set; }

        /// <summary>
        /// static method Get()
        /// </summary>
        public static List<ReciboMciaArt> Get(int tienda, double docNo, string connString)
        {
            List<ReciboMciaArt> reciboMciaArts = new List<ReciboMciaArt>();

            // 1. instantiate a new command
            using (OdbcConnection con = new OdbcConnection(connString))
            {
                // In this SELECT, Cantidad comes before CodAlt (indexes 4 and 5), so the reader
                // indexes below follow this column order, not the property order.
                var query = "SELECT Tienda, DocNo, Terminal, Codigo, Cantidad, CodAlt, Mult, Piezas FROM ArtReciboMcia WHERE Tienda = ? AND DocNo = ?";
                OdbcCommand cmd = new OdbcCommand(query, con);

                // 1.1. add the parameters for the command
                cmd.Parameters.AddWithValue("@Tienda", tienda);
                // ODBC binds the ? markers by position, so Tienda must be added before DocNo
                // regardless of the parameter names.
                cmd.Parameters.AddWithValue("@DocNo", docNo);

                // Any failure in opening or reading is only printed; the caller then gets whatever
                // rows were read before the error, possibly an empty list, never null.
                try
                {
                    // 2. open the SQL connection object
                    con.Open();

                    // 3. execute the SQL query
                    using (OdbcDataReader dr = cmd.ExecuteReader())
                    {
                        // One object per row; a key pair with no rows yields an empty list.
                        while (dr.Read())
                        {
                            reciboMciaArts.Add(new ReciboMciaArt()
                            {
                                Tienda = dr.GetInt32(0),
                                DocNo = dr.IsDBNull(1) ? 0 : dr.GetDouble(1),
                                Terminal = dr.IsDBNull(2) ? 0 : dr.GetInt32(2),
                                Codigo = dr.IsDBNull(3) ? 0 : dr.GetDouble(3),
                                Cantidad = dr.IsDBNull(4) ? 0 : dr.GetDouble(4),
                                CodAlt = dr.IsDBNull(5) ? string.Empty : dr.GetString(5),
                                Mult = dr.IsDBNull(6) ? 0 : dr.GetInt32(6),
                                Piezas = dr.IsDBNull(7) ? 0 : dr.GetDouble(7)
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
            return reciboMciaArts;
        }

        /// <summary>
        /// static method Insert()
        /// </summary>
        public static int Insert(ReciboMciaArt reciboMciaArt, string connString)
        {
            // This method always returns 0 without touching the database.
            return 0;
        }
    }
}
