/*
 * Maps rows of TBARESERVACION to Reservacion objects and back through ADO.NET. Each public static
 * method opens its own SqlConnection from the given connection string, runs one parameterized
 * command, and closes the connection when its using block ends, so calls share no state. Get and
 * GetAll turn each row into an entity through ToEntity. Insert and Update bind the three data
 * columns through ToSql, and Update also adds the key parameter itself. Any exception is caught
 * and thrown again to the caller.
 */
using TELTELIN.CapaDatos.Entities;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class ReservacionSql
    {
        /// <summary>
        /// Returns the reservation whose IDRESERVACION equals id, or null when no row matches.
        /// </summary>
        public static Reservacion Get(int id, string connString)
        {
            Reservacion p = null;

            try
            {
                // definir la conexion
                using (SqlConnection con = new SqlConnection(connString))
                {
                    // definir el query
                    string strQry = string.Empty;
                    // The column names here are the ones ToEntity looks up; a column left out of
                    // the select list simply stays at its default in the entity.
                    strQry = "SELECT IDRESERVACION, IDCLIENTE, FECHA, HABITACION " +
                       " FROM TBARESERVACION WHERE IDRESERVACION = @IDRESERVACION";

                    SqlCommand qry = new SqlCommand(strQry, con);

                    // agregar los parametros
                    qry.Parameters.AddWithValue("@IDRESERVACION", id);

                    // abre la conexion
                    con.Open();
                    SqlDataReader data = qry.ExecuteReader();

                    // The loop keeps reading, so if several rows ever matched, the last one read
                    // would be the result.
                    while (data.Read())
                    {
                        p = ToEntity(data);
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }

            return p;
        }

        /// <summary>
        /// Loads every row of the table with no filter or ordering; an empty table yields an empty
        /// list, never null.
        /// </summary>
        public static List<Reservacion> GetAll(string connString)
        {
            List<Reservacion> list = new List<Reservacion>();

            try
            {
                // definir la conexion
                using (SqlConnection con = new SqlConnection(connString))
                {
                    // definir el query
                    string strQry = string.Empty;
                    strQry = "SELECT IDRESERVACION, IDCLIENTE, FECHA, HABITACION " +
                        " FROM TBARESERVACION ";

                    SqlCommand qry = new SqlCommand(strQry, con);

                    // abre la conexion
                    con.Open();
                    SqlDataReader data = qry.ExecuteReader();

                    while (data.Read())
                    {
                        list.Add(ToEntity(data));
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }

            return list;
        }

        /// <summary>
        /// Inserts a reservation and returns its generated key. SELECT SCOPE_IDENTITY() runs in the
        /// same batch right after the INSERT, so ExecuteScalar receives the identity created by
        /// this statement as a decimal, which Convert.ToInt32 turns into the int result. Any
        /// IDRESERVACION already set on item is ignored, since the key comes from the database.
        /// </summary>
        public static int Insert(Reservacion item, string connString)
        {
            int ident = 0;

            try
            {
                // definir la conexion
                using (SqlConnection con = new SqlConnection(connString))
                {
                    string strQry = "INSERT TBARESERVACION(IDCLIENTE, FECHA, HABITACION) " +
                        "VALUES(@IDCLIENTE, @FECHA, @HABITACION ); SELECT SCOPE_IDENTITY()";

                    // definir el query
                    SqlCommand qry = new SqlCommand(strQry, con);

                    // agregar los parametros
                    ToSql(item, ref qry);

                    // abre la conexion
                    con.Open();
                    ident = Convert.ToInt32(qry.ExecuteScalar());
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }

            return ident;
        }

        /// <summary>
        /// Overwrites client, date and room for the row keyed by item.IDRESERVACION and returns the
        /// affected row count: 1 on a match, 0 when no row has that key.
        /// </summary>
        public static int Update(Reservacion item, string connString)
        {
            int rows = 0;

            try
            {
                // definir la conexion
                using (SqlConnection con = new SqlConnection(connString))
                {
                    string strQry = "UPDATE TBARESERVACION SET IDCLIENTE=@IDCLIENTE, FECHA=@FECHA, HABITACION=@HABITACION WHERE IDRESERVACION=@IDRESERVACION; ";

                    // definir el query
                    SqlCommand qry = new SqlCommand(strQry, con);
                    // The key is bound here because ToSql binds only the three data columns, which
                    // it shares with Insert, where no key parameter exists.
                    qry.Parameters.AddWithValue("@IDRESERVACION", item.IDRESERVACION);

                    // agregar los parametros
                    ToSql(item, ref qry);

                    // abre la conexion
                    con.Open();
                    rows = qry.ExecuteNonQuery();
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }

            return rows;
        }

        private static void ToSql(Reservacion item, ref SqlCommand qry)
        {
            if (item.IDCLIENTE != null)
                qry.Parameters.AddWithValue("@IDCLIENTE", item.IDCLIENTE);
            else
                qry.Parameters.AddWithValue("@IDCLIENTE", DBNull.Value);

            if (item.FECHA != null)
                qry.Parameters.AddWithValue("@FECHA", item.FECHA);
            else
                qry.Parameters.AddWithValue("@FECHA", DBNull.Value);

            if (item.HABITACION != null)
                qry.Parameters.AddWithValue("@HABITACION", item.HABITACION);
            else
                qry.Parameters.AddWithValue("@HABITACION", DBNull.Value);
        }

        /// <summary>
        /// Builds a Reservacion from the reader's current row, so it must be called only after Read
        /// has returned true. A column is copied only when the reader has it and it is not NULL;
        /// otherwise the property keeps its default. Values pass through ToString and then Parse,
        /// e.g. an IDCLIENTE of 7 becomes "7" and then 7, and FECHA is rebuilt by DateTime.Parse
        /// from its text form.
        /// </summary>
        private static Reservacion ToEntity(SqlDataReader reader)
        {
            Reservacion item = new Reservacion();

            if (Helpers.HasColumn(reader, "IDRESERVACION"))
                if (reader["IDRESERVACION"] != DBNull.Value)
                    item.IDRESERVACION = int.Parse(reader["IDRESERVACION"].ToString());

            if (Helpers.HasColumn(reader, "IDCLIENTE"))
                if (reader["IDCLIENTE"] != DBNull.Value)
                    item.IDCLIENTE = int.Parse(reader["IDCLIENTE"].ToString());

            if (Helpers.HasColumn(reader, "FECHA"))
                if (reader["FECHA"] != DBNull.Value)
                    item.FECHA = DateTime.Parse(reader["FECHA"].ToString());

            if (Helpers.HasColumn(reader, "HABITACION"))
                if (reader["HABITACION"] != DBNull.Value)
                    item.HABITACION = int.Parse(reader["HABITACION"].ToString());

            return item;
        }
    }
}
