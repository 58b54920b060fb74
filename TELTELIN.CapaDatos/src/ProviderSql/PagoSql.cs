/*
 * Reads and writes rows of the TBAPAGO table in SQL Server and maps each row to a Pago object.
 * Every public method opens its own connection from the connection string it receives, runs one
 * parameterized statement and closes the connection when its using block ends, so no state is
 * shared between calls. Insert and Update both fill their column parameters through ToSql, while
 * Get and GetAll turn each row into a Pago through ToEntity. Any exception from opening, running
 * or parsing reaches the caller, and no partial result is returned.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class PagoSql
    {
        /// <summary>
        /// Returns null when no row has the given IDPAGO. If several rows matched, each pass of the
        /// loop would overwrite resultado, so the last row read would be the one returned.
        /// </summary>
        public static Pago Get(int id, string connString)
        {
            Pago resultado = null;
            try
            {
                // The using block closes the connection when the block ends, whether it ends
                // normally or through an exception.
                using (SqlConnection conn = new SqlConnection(connString)) 
                {
                    string query = string.Empty;
                    query = "SELECT IDPAGO, IDCOMPRA, IDPROVEEDOR, IDFPAGO, IDCAJERO, FECHA, FOLIODOC, FOLIOPAGO, IMPORTE, OBSERVACIONES, IDESTATUS, HORAPAGO, IDTIPODOC, IDSUCURSAL, IDAPLICACION, USUARIOIDAPP FROM TBAPAGO WHERE IDPAGO = @IDPAGO";

                    SqlCommand comm = new SqlCommand(query, conn);
                    comm.Parameters.AddWithValue("@IDPAGO", id);

                    conn.Open();
                    SqlDataReader reader = comm.ExecuteReader();
                    while (reader.Read())
                    {
                        resultado = ToEntity(reader);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return resultado;
        }

        /// <summary>
        /// Reads every row of TBAPAGO with no filter and no ORDER BY, producing one Pago per row;
        /// an empty table gives an empty list, never null.
        /// </summary>
        public static List<Pago> GetAll(string connString)
        {
            List<Pago> resultado = new List<Pago>();
            try
            {
                using (SqlConnection conn = new SqlConnection(connString)) 
                {
                    string query = string.Empty;
                    query = "SELECT IDPAGO, IDCOMPRA, IDPROVEEDOR, IDFPAGO, IDCAJERO, FECHA, FOLIODOC, FOLIOPAGO, IMPORTE, OBSERVACIONES, IDESTATUS, HORAPAGO, IDTIPODOC, IDSUCURSAL, IDAPLICACION, USUARIOIDAPP FROM TBAPAGO";

                    SqlCommand comm = new SqlCommand(query, conn);

                    conn.Open();
                    SqlDataReader reader = comm.ExecuteReader();
                    while (reader.Read())
                    {
                        resultado.Add(ToEntity(reader));
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return resultado;
        }

        /// <summary>
        /// Inserts a new payment and returns the key the database generated for it. IDPAGO is not
        /// sent, because the INSERT leaves that column to the database; a row that receives key 57
        /// makes the method return 57.
        /// </summary>
        public static int Insert(Pago item, string connString)
        {
            int resultado = 0;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("INSERT TBAPAGO(IDCOMPRA, IDPROVEEDOR, IDFPAGO, IDCAJERO, FECHA, FOLIODOC, FOLIOPAGO, IMPORTE, OBSERVACIONES, IDESTATUS, HORAPAGO, IDTIPODOC, IDSUCURSAL, IDAPLICACION, USUARIOIDAPP) VALUES(@IDCOMPRA, @IDPROVEEDOR, @IDFPAGO, @IDCAJERO, @FECHA, @FOLIODOC, @FOLIOPAGO, @IMPORTE, @OBSERVACIONES, @IDESTATUS, @HORAPAGO, @IDTIPODOC, @IDSUCURSAL, @IDAPLICACION, @USUARIOIDAPP); SELECT SCOPE_IDENTITY()", conn);

                    ToSql(item, ref qry);

                    conn.Open();
                    // SELECT SCOPE_IDENTITY() runs in the same batch, so it returns the identity
                    // created by this INSERT as a numeric value, and Convert.ToInt32 turns it into
                    // the int key returned to the caller.
                    resultado = Convert.ToInt32(qry.ExecuteScalar());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return resultado;
        }

        /// <summary>
        /// Overwrites every non-key column of the row whose IDPAGO matches item.IDPAGO and returns
        /// the number of rows changed, so 0 means no payment had that key. Properties left null in
        /// item are written as NULL rather than keeping the stored value.
        /// </summary>
        public static int Update(Pago item, string connString)
        {
            int resultado = 0;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("UPDATE TBAPAGO SET IDCOMPRA=@IDCOMPRA, IDPROVEEDOR=@IDPROVEEDOR, IDFPAGO=@IDFPAGO, IDCAJERO=@IDCAJERO, FECHA=@FECHA, FOLIODOC=@FOLIODOC, FOLIOPAGO=@FOLIOPAGO, IMPORTE=@IMPORTE, OBSERVACIONES=@OBSERVACIONES, IDESTATUS=@IDESTATUS, HORAPAGO=@HORAPAGO, IDTIPODOC=@IDTIPODOC, IDSUCURSAL=@IDSUCURSAL, IDAPLICACION=@IDAPLICACION, USUARIOIDAPP=@USUARIOIDAPP WHERE IDPAGO=@IDPAGO; ", conn);

                    // The key is added here because ToSql only supplies the fifteen columns that
                    // Update shares with Insert.
                    qry.Parameters.AddWithValue("@IDPAGO", item.IDPAGO);

                    ToSql(item, ref qry);

                    conn.Open();
                    resultado = qry.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return resultado;
        }

        #region Private

        /// <summary>
        /// Adds one parameter for each of the fifteen columns named in the INSERT and UPDATE
        /// statements, so a column added to either statement needs a matching parameter here or the
        /// command fails for lack of it. A null value is sent as DBNull.Value because a parameter
        /// whose value is null counts as not supplied.
        /// </summary>
        private static void ToSql(Pago item, ref SqlCommand qry)
        {
            if (item.IDCOMPRA != null)
                qry.Parameters.AddWithValue("@IDCOMPRA", item.IDCOMPRA);
            else
                qry.Parameters.AddWithValue("@IDCOMPRA", DBNull.Value);

            if (item.IDPROVEEDOR != null)
                qry.Parameters.AddWithValue("@IDPROVEEDOR", item.IDPROVEEDOR);
            else
                qry.Parameters.AddWithValue("@IDPROVEEDOR", DBNull.Value);

            if (item.IDFPAGO != null)
                qry.Parameters.AddWithValue("@IDFPAGO", item.IDFPAGO);
            else
                qry.Parameters.AddWithValue("@IDFPAGO", DBNull.Value);

            if (item.IDCAJERO != null)
                qry.Parameters.AddWithValue("@IDCAJERO", item.IDCAJERO);
            else
                qry.Parameters.AddWithValue("@IDCAJERO", DBNull.Value);

            if (item.FECHA != null)
                qry.Parameters.AddWithValue("@FECHA", item.FECHA);
            else
                qry.Parameters.AddWithValue("@FECHA", DBNull.Value);

            // The three string fields use IsNullOrEmpty, so an empty string is also stored as
            // NULL: FOLIODOC set to "" is saved as NULL and, since ToEntity skips NULL columns,
            // reads back as null.
            if (!string.IsNullOrEmpty(item.FOLIODOC))
                qry.Parameters.AddWithValue("@FOLIODOC", item.FOLIODOC);
            else
                qry.Parameters.AddWithValue("@FOLIODOC", DBNull.Value);

            if (item.FOLIOPAGO != null)
                qry.Parameters.AddWithValue("@FOLIOPAGO", item.FOLIOPAGO);
            else
                qry.Parameters.AddWithValue("@FOLIOPAGO", DBNull.Value);

            if (item.IMPORTE != null)
                qry.Parameters.AddWithValue("@IMPORTE", item.IMPORTE);
            else
                qry.Parameters.AddWithValue("@IMPORTE", DBNull.Value);

            if (!string.IsNullOrEmpty(item.OBSERVACIONES))
                qry.Parameters.AddWithValue("@OBSERVACIONES", item.OBSERVACIONES);
            else
                qry.Parameters.AddWithValue("@OBSERVACIONES", DBNull.Value);

            if (item.IDESTATUS != null)
                qry.Parameters.AddWithValue("@IDESTATUS", item.IDESTATUS);
            else
                qry.Parameters.AddWithValue("@IDESTATUS", DBNull.Value);

            if (!string.IsNullOrEmpty(item.HORAPAGO))
                qry.Parameters.AddWithValue("@HORAPAGO", item.HORAPAGO);
            else
                qry.Parameters.AddWithValue("@HORAPAGO", DBNull.Value);

            if (item.IDTIPODOC != null)
                qry.Parameters.AddWithValue("@IDTIPODOC", item.IDTIPODOC);
            else
                qry.Parameters.AddWithValue("@IDTIPODOC", DBNull.Value);

            if (item.IDSUCURSAL != null)
                qry.Parameters.AddWithValue("@IDSUCURSAL", item.IDSUCURSAL);
            else
                qry.Parameters.AddWithValue("@IDSUCURSAL", DBNull.Value);

            if (item.IDAPLICACION != null)
                qry.Parameters.AddWithValue("@IDAPLICACION", item.IDAPLICACION);
            else
                qry.Parameters.AddWithValue("@IDAPLICACION", DBNull.Value);

            if (item.USUARIOIDAPP != null)
                qry.Parameters.AddWithValue("@USUARIOIDAPP", item.USUARIOIDAPP);
            else
                qry.Parameters.AddWithValue("@USUARIOIDAPP", DBNull.Value);
        }

        /// <summary>
        /// Builds a Pago from the reader's current row. A column is copied only when
        /// Helpers.HasColumn finds it in the reader and its value is not NULL; otherwise the
        /// property keeps the value a new Pago starts with. Each value goes through ToString and
        /// then a Parse call, so an IDCOMPRA of 12 becomes the text "12" and then the int 12.
        /// </summary>
        private static Pago ToEntity(SqlDataReader reader)
        {
            Pago resultado = new Pago();

            if (Helpers.HasColumn(reader, "IDPAGO") && reader["IDPAGO"] != DBNull.Value) resultado.IDPAGO = int.Parse(reader["IDPAGO"].ToString());
            if (Helpers.HasColumn(reader, "IDCOMPRA") && reader["IDCOMPRA"] != DBNull.Value) resultado.IDCOMPRA = int.Parse(reader["IDCOMPRA"].ToString());
            if (Helpers.HasColumn(reader, "IDPROVEEDOR") && reader["IDPROVEEDOR"] != DBNull.Value) resultado.IDPROVEEDOR = int.Parse(reader["IDPROVEEDOR"].ToString());
            if (Helpers.HasColumn(reader, "IDFPAGO") && reader["IDFPAGO"] != DBNull.Value) resultado.IDFPAGO = int.Parse(reader["IDFPAGO"].ToString());
            if (Helpers.HasColumn(reader, "IDCAJERO") && reader["IDCAJERO"] != DBNull.Value) resultado.IDCAJERO = int.Parse(reader["IDCAJERO"].ToString());
            if (Helpers.HasColumn(reader, "FECHA") && reader["FECHA"] != DBNull.Value) resultado.FECHA = DateTime.Parse(reader["FECHA"].ToString());
            if (Helpers.HasColumn(reader, "FOLIODOC") && reader["FOLIODOC"] != DBNull.Value) resultado.FOLIODOC = reader["FOLIODOC"].ToString();
            if (Helpers.HasColumn(reader, "FOLIOPAGO") && reader["FOLIOPAGO"] != DBNull.Value) resultado.FOLIOPAGO = int.Parse(reader["FOLIOPAGO"].ToString());
            // IMPORTE is turned into text and parsed back as a decimal under the current culture,
            // so in a culture that uses a dot, 1234.50 becomes "1234.50" and then 1234.50m.
            if (Helpers.HasColumn(reader, "IMPORTE") && reader["IMPORTE"] != DBNull.Value) resultado.IMPORTE = decimal.Parse(reader["IMPORTE"].ToString());
            if (Helpers.HasColumn(reader, "OBSERVACIONES") && reader["OBSERVACIONES"] != DBNull.Value) resultado.OBSERVACIONES = reader["OBSERVACIONES"].ToString();
            if (Helpers.HasColumn(reader, "IDESTATUS") && reader["IDESTATUS"] != DBNull.Value) resultado.IDESTATUS = int.Parse(reader["IDESTATUS"].ToString());
            if (Helpers.HasColumn(reader, "HORAPAGO") && reader["HORAPAGO"] != DBNull.Value) resultado.HORAPAGO = reader["HORAPAGO"].ToString();
            if (Helpers.HasColumn(reader, "IDTIPODOC") && reader["IDTIPODOC"] != DBNull.Value) resultado.IDTIPODOC = int.Parse(reader["IDTIPODOC"].ToString());
            if (Helpers.HasColumn(reader, "IDSUCURSAL") && reader["IDSUCURSAL"] != DBNull.Value) resultado.IDSUCURSAL = int.Parse(reader["IDSUCURSAL"].ToString());
            // IDAPLICACION and USUARIOIDAPP are parsed as Guid values from their text form.
            if (Helpers.HasColumn(reader, "IDAPLICACION") && reader["IDAPLICACION"] != DBNull.Value) resultado.IDAPLICACION = Guid.Parse(reader["IDAPLICACION"].ToString());
            if (Helpers.HasColumn(reader, "USUARIOIDAPP") && reader["USUARIOIDAPP"] != DBNull.Value) resultado.USUARIOIDAPP = Guid.Parse(reader["USUARIOIDAPP"].ToString());
            return resultado;
        }

        #endregion
    }
}
