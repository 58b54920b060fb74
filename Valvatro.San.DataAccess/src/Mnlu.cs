/*
 * Maps product master rows from the Mnlus table. GetAsync loads every product outside department
 * 27 with its groups, five prices and percentages, price dates, costs and stock limits. SaveAsync
 * writes back a subset of fields for one product identified by Codigo. The two methods are
 * independent: SaveAsync does not read first and updates only eight columns, so prices, costs and
 * dates set on the object are not saved. Each method opens and closes its own connection.
 */
using System;
using System.Data.Odbc;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Data;

namespace Valvatro.San.DataAccess
{
    public class Mnlu
    {
        public Double Codigo { get; set; }
        public string Descripcion { get; set; }
        public string Desc_255 { get; set; }
        public string TextoAux { get; set; }
        public string Descripcioncorta { get; set; }
        public int? Departamento { get; set; }
        public int? Grupo1 { get; set; }
        public int? Grupo2 { get; set; }
        public int? Grupo3 { get; set; }
        public double? Precio1 { get; set; }
        public double? Precio2 { get; set; }
        public double? Precio3 { get; set; }
        public double? Precio4 { get; set; }
        public double? Precio5 { get; set; }
        public double? Reorden { get; set; }
        public double? Maximo { get; set; }
        public string Unidad { get; set; }
        public int? Diasinventario { get; set; }
        public double? Existencia { get; set; }
        public bool? Inventariable { get; set; }
        public double? PctPrecio1 { get; set; }
        public double? PctPrecio2 { get; set; }
        public double? PctPrecio3 { get; set; }
        public double? PctPrecio4 { get; set; }
        public double? PctPrecio5 { get; set; }
        public DateTime? FechaP1 { get; set; }
        public DateTime? FechaP2 { get; set; }
        public DateTime? FechaP3 { get; set; }
        public double? Mult_art { get; set; }
        public double? UltimoCosto { get; set; }
        public double? UltimoCosto1 { get; set; }
        public double? UltimoCosto2 { get; set; }
        public int? ImpsActV { get; set; }
        public DateTime? FechaModificacion { get; set; }

        /// <summary>
        /// Returns the number of rows the UPDATE changed: 1 for an existing Codigo and 0 when no
        /// row has that Codigo. On any exception the message is printed, the connection is closed
        /// and 0 is returned, so to the caller a failure looks the same as a missing product.
        /// </summary>
        public static async Task<int> SaveAsync(Mnlu mnlu, string connString)
        {
            int recordsAffected = 0;
            OdbcConnection conn = new OdbcConnection(connString);
            // The property Diasinventario is written to the column Diasdeinventario.
            OdbcCommand command = new OdbcCommand("UPDATE Mnlus SET Reorden = ?, Maximo = ?, Diasdeinventario = ?, Unidad = ?, Descripcion = ?, Grupo1 = ?, Grupo2 = ?, Grupo3 = ? WHERE Codigo = ?", conn);            

            // The nine values must be added in the same order as the ? placeholders, ending with
            // Codigo for the WHERE clause, because ODBC binds by position.
            command.Parameters.AddWithValue("@Reorden", mnlu.Reorden);
            command.Parameters.AddWithValue("@Maximo", mnlu.Maximo);
            command.Parameters.AddWithValue("@Diasdeinventario", mnlu.Diasinventario);
            command.Parameters.AddWithValue("@Unidad", mnlu.Unidad);
            command.Parameters.AddWithValue("@Descripcion", mnlu.Descripcion);
            command.Parameters.AddWithValue("@Grupo1", mnlu.Grupo1);
            command.Parameters.AddWithValue("@Grupo2", mnlu.Grupo2);
            command.Parameters.AddWithValue("@Grupo3", mnlu.Grupo3);
            command.Parameters.AddWithValue("@Codigo", mnlu.Codigo);
            try
            {
                await conn.OpenAsync();

                recordsAffected = await command.ExecuteNonQueryAsync();

                conn.Close();
                command.Dispose();
                conn.Dispose();

                return recordsAffected;
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.Message);
                conn.Close();
                conn.Dispose();

                return recordsAffected;
            }
        }

        /// <summary>
        /// There is no catch, so connection and read errors propagate to the caller. Nullable
        /// numeric fields receive 0 for database nulls, while the three price dates and
        /// FechaModificacion stay null. A null in Descripcion or in any group or department column
        /// makes the typed getter throw.
        /// </summary>
        public static async Task<List<Mnlu>> GetAsync(string connString)
        {
            OdbcConnection conn = new OdbcConnection(connString);
            // The order of this select is the contract for the indexes below, so adding or moving
            // a column means renumbering every later Get call.
            OdbcCommand command = new OdbcCommand("SELECT Codigo, Descripcion, Grupo1, Grupo2, Grupo3, Departamento, Precio, Precio2, Precio3, Precio4, Precio5, PctPrecio1, PctPrecio2, PctPrecio3, PctPrecio4, PctPrecio5, FechaP1, FechaP2, FechaP3, Mult_art, Unidad, UltimoCosto1, UltimoCosto2, UltimoCosto3, Diasdeinventario, Reorden, Maximo, FechaMod, Imps_ActV, Mult_art FROM Mnlus WHERE Departamento <> 27", conn);

            conn.Open();

            using (var rs = await command.ExecuteReaderAsync())
            {
                List<Mnlu> qry = new List<Mnlu>();

                while (rs.Read())
                {
                    Mnlu mnlu = new Mnlu();
                    mnlu.Codigo = rs.GetDouble(0);
                    mnlu.Descripcion = rs.GetString(1);
                    // Group and department numbers are read as 16-bit integers and widened into
                    // the int? properties.
                    mnlu.Grupo1 = rs.GetInt16(2);
                    mnlu.Grupo2 = rs.GetInt16(3);
                    mnlu.Grupo3 = rs.GetInt16(4);
                    mnlu.Departamento = rs.GetInt16(5);
                    // The column Precio fills the property Precio1; the other four prices match by
                    // number.
                    mnlu.Precio1 = rs.IsDBNull(6) ? 0 : rs.GetDouble(6);
                    mnlu.Precio2 = rs.IsDBNull(7) ? 0 : rs.GetDouble(7);
                    mnlu.Precio3 = rs.IsDBNull(8) ? 0 : rs.GetDouble(8);
                    mnlu.Precio4 = rs.IsDBNull(9) ? 0 : rs.GetDouble(9);
                    mnlu.Precio5 = rs.IsDBNull(10) ? 0 : rs.GetDouble(10);
                    mnlu.PctPrecio1 = rs.IsDBNull(11) ? 0 : rs.GetDouble(11);
                    mnlu.PctPrecio2 = rs.IsDBNull(12) ? 0 : rs.GetDouble(12);
                    mnlu.PctPrecio3 = rs.IsDBNull(13) ? 0 : rs.GetDouble(13);
                    mnlu.PctPrecio4 = rs.IsDBNull(14) ? 0 : rs.GetDouble(14);
                    mnlu.PctPrecio5 = rs.IsDBNull(15) ? 0 : rs.GetDouble(15);

                    if (!rs.IsDBNull(16))
                        mnlu.FechaP1 = rs.GetDateTime(16);

                    if (!rs.IsDBNull(17))
                        mnlu.FechaP2 = rs.GetDateTime(17);

                    if (!rs.IsDBNull(18))
                        mnlu.FechaP3 = rs.GetDateTime(18);

                    mnlu.Mult_art = rs.IsDBNull(19) ? 0 : rs.GetDouble(19);
                    mnlu.Unidad = rs.IsDBNull(20) ? string.Empty : rs.GetString(20);
                    // Costs are offset by one: column UltimoCosto1 goes to UltimoCosto,
                    // UltimoCosto2 to UltimoCosto1, and UltimoCosto3 to UltimoCosto2.
                    mnlu.UltimoCosto = rs.IsDBNull(21) ? 0 : rs.GetDouble(21);
                    mnlu.UltimoCosto1 = rs.IsDBNull(22) ? 0 : rs.GetDouble(22);
                    mnlu.UltimoCosto2 = rs.IsDBNull(23) ? 0 : rs.GetDouble(23);
                    // Diasdeinventario and Imps_ActV are read as 16-bit integers, and a null
                    // becomes 0.
                    mnlu.Diasinventario = rs.IsDBNull(24) ? 0 : rs.GetInt16(24);
                    mnlu.Reorden = rs.IsDBNull(25) ? 0 : rs.GetDouble(25);
                    mnlu.Maximo = rs.IsDBNull(26) ? 0 : rs.GetDouble(26);
                    if (!rs.IsDBNull(27))
                        mnlu.FechaModificacion = rs.GetDateTime(27);
                    mnlu.ImpsActV = rs.IsDBNull(28) ? 0 : rs.GetInt16(28);
                    mnlu.Mult_art = rs.IsDBNull(29) ? 0 : rs.GetDouble(29);

                    qry.Add(mnlu);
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
