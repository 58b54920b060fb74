/*
 * Reads and writes TBAESTADOCUENTA rows through SqlClient. Each row holds an IDESTADOCUENTA key
 * plus seventeen columns: several ids, a date, two folio strings, three decimal amounts and two
 * Guid columns. Each public method opens its own connection from the given string and closes it at
 * the end, so calls share no state and are not combined into one transaction. Reads go through
 * ToEntity and writes bind their values through ToSql. SALDOANTES, IMPORTE and SALDODESPUES are
 * stored exactly as the caller sets them, with no arithmetic between them here.
 */
namespace TELTELIN.CapaDatos.ProviderSql
{
    using System;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using Entities;

    /// <summary>
    /// Has static methods only and no fields; the connection string is passed on every call.
    /// </summary>
    public class EstadoCuentaSql
    {
        /// <summary>
        /// Returns the row whose IDESTADOCUENTA equals id, or null if none matches; every row read
        /// replaces qryEntity, so the last one would win.
        /// </summary>
        public static EstadoCuenta Get(int id, string connString)
        {
            EstadoCuenta qryEntity = null; //Retorno
            try
            {

                using (SqlConnection sqlConn = new SqlConnection(connString))
                {
                    string sql = string.Empty;
                    // IDVENTA is selected here, and ToEntity copies it. Keep this list and
                    // ToEntity in step when columns change.
                    sql = "SELECT IDESTADOCUENTA, IDVENTA, IDABONO, IDCLIENTE, IDFPAGO, IDCAJERO, IDTIPODOC, IDTIPOMOVCRED, IDESTATUS, FECHA, FOLIODOC, FOLIOABONO, SALDOANTES, IMPORTE, SALDODESPUES, IDSUCURSAL, IDAPLICACION, USUARIOIDAPP FROM TBAESTADOCUENTA WHERE IDESTADOCUENTA = @IDESTADOCUENTA";
                    SqlCommand qry = new SqlCommand(sql, sqlConn);
                    // The key is sent as a typed parameter, so the statement text is the same for
                    // every id.
                    qry.Parameters.AddWithValue("@IDESTADOCUENTA", id);


                    //Open the connection
                    sqlConn.Open();
                    SqlDataReader reader = qry.ExecuteReader();
                    while (reader.Read())
                    {
                        //Poblar
                        qryEntity = ToEntity(reader);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure from connecting, querying or parsing reaches the caller, so a
                // returned value always comes from a completed read.
                throw (ex);
            }

            return qryEntity;
        }

        /// <summary>
        /// Loads the entire table into one list with no filter, in server order since there is no
        /// ORDER BY; an empty table gives an empty list, never null.
        /// </summary>
        public static List<EstadoCuenta> GetAll(string connString)
        {
            List<EstadoCuenta> qryEntities = new List<EstadoCuenta>(); //Retorno
            try
            {

                using (SqlConnection sqlConn = new SqlConnection(connString))
                {
                    string sql = string.Empty;
                    sql = "SELECT IDESTADOCUENTA, IDVENTA, IDABONO, IDCLIENTE, IDFPAGO, IDCAJERO, IDTIPODOC, IDTIPOMOVCRED, IDESTATUS, FECHA, FOLIODOC, FOLIOABONO, SALDOANTES, IMPORTE, SALDODESPUES, IDSUCURSAL, IDAPLICACION, USUARIOIDAPP FROM TBAESTADOCUENTA";
                    SqlCommand qry = new SqlCommand(sql, sqlConn);


                    //Open the connection
                    sqlConn.Open();
                    SqlDataReader reader = qry.ExecuteReader();
                    while (reader.Read())
                    {
                        //Poblar
                        qryEntities.Add(ToEntity(reader));
                    }
                }
            }
            catch (Exception ex)
            {
                throw (ex);
            }

            return qryEntities;
        }

        /// <summary>
        /// Inserts the seventeen non-key columns and returns the generated IDESTADOCUENTA;
        /// item.IDESTADOCUENTA is ignored. Ids, amounts and the date are taken as set on item, and
        /// unset ones are stored as NULL.
        /// </summary>
        public static int Insert(EstadoCuenta item, string connString)
        {
            int resultado = 0;
            try
            {

                using (SqlConnection sqlConn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("INSERT TBAESTADOCUENTA(IDVENTA, IDABONO, IDCLIENTE, IDFPAGO, IDCAJERO, IDTIPODOC, IDTIPOMOVCRED, IDESTATUS, FECHA, FOLIODOC, FOLIOABONO, SALDOANTES, IMPORTE, SALDODESPUES, IDSUCURSAL, IDAPLICACION, USUARIOIDAPP) VALUES(@IDVENTA, @IDABONO, @IDCLIENTE, @IDFPAGO, @IDCAJERO, @IDTIPODOC, @IDTIPOMOVCRED, @IDESTATUS, @FECHA, @FOLIODOC, @FOLIOABONO, @SALDOANTES, @IMPORTE, @SALDODESPUES, @IDSUCURSAL, @IDAPLICACION, @USUARIOIDAPP); SELECT SCOPE_IDENTITY()", sqlConn);

                    //Parametros
                    ToSql(item, ref qry);

                    //Open the connection
                    sqlConn.Open();
                    // The INSERT returns no result set, so ExecuteScalar reads the single value of
                    // the SELECT SCOPE_IDENTITY() that follows it. That value arrives as a decimal
                    // and is converted to int here.
                    resultado = Convert.ToInt32(qry.ExecuteScalar());
                }
            }
            catch (Exception ex)
            {
                throw (ex);
            }

            return resultado;
        }

        /// <summary>
        /// Rewrites all seventeen columns of the row keyed by item.IDESTADOCUENTA and returns the
        /// number of rows affected, 0 when the key does not exist. ToSql sends NULL for any unset
        /// property, so an item with only IMPORTE filled would clear the other sixteen columns.
        /// </summary>
        public static int Update(EstadoCuenta item, string connString)
        {
            int resultado = 0;
            try
            {

                using (SqlConnection sqlConn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("UPDATE TBAESTADOCUENTA SET IDVENTA = @IDVENTA, IDABONO = @IDABONO, IDCLIENTE = @IDCLIENTE, IDFPAGO = @IDFPAGO, IDCAJERO=@IDCAJERO, IDTIPODOC=@IDTIPODOC, IDTIPOMOVCRED=@IDTIPOMOVCRED, IDESTATUS=@IDESTATUS, FECHA=@FECHA, FOLIODOC=@FOLIODOC, FOLIOABONO=@FOLIOABONO, SALDOANTES=@SALDOANTES, IMPORTE=@IMPORTE, SALDODESPUES=@SALDODESPUES, IDSUCURSAL=@IDSUCURSAL, IDAPLICACION=@IDAPLICACION, USUARIOIDAPP=@USUARIOIDAPP WHERE IDESTADOCUENTA=@IDESTADOCUENTA; ", sqlConn);

                    //Parametros
                    qry.Parameters.AddWithValue("@IDESTADOCUENTA", item.IDESTADOCUENTA);
                    // ToSql omits the key, so @IDESTADOCUENTA is added just above it for the WHERE
                    // clause; parameters are tied to placeholders by name, not by order.
                    ToSql(item, ref qry);

                    //Open the connection
                    sqlConn.Open();
                    resultado = qry.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw (ex);
            }

            return resultado;
        }

        /// <summary>
        /// Maps the reader's current row to an EstadoCuenta, so only call it after Read has
        /// returned true. A column is copied only when Helpers.HasColumn returns true for it and it
        /// is not NULL, so a SELECT that leaves out a column leaves that property at its default.
        /// </summary>
        private static EstadoCuenta ToEntity(SqlDataReader reader)
        {
            EstadoCuenta entity = new EstadoCuenta();

            //Llenado
            if (Helpers.HasColumn(reader, "IDESTADOCUENTA") && reader["IDESTADOCUENTA"] != DBNull.Value)
                entity.IDESTADOCUENTA = int.Parse(reader["IDESTADOCUENTA"].ToString());
            if (Helpers.HasColumn(reader, "IDVENTA") && reader["IDVENTA"] != DBNull.Value)
                entity.IDVENTA = int.Parse(reader["IDVENTA"].ToString());
            if (Helpers.HasColumn(reader, "IDABONO") && reader["IDABONO"] != DBNull.Value)
                entity.IDABONO = int.Parse(reader["IDABONO"].ToString());
            if (Helpers.HasColumn(reader, "IDCLIENTE") && reader["IDCLIENTE"] != DBNull.Value)
                entity.IDCLIENTE = int.Parse(reader["IDCLIENTE"].ToString());
            if (Helpers.HasColumn(reader, "IDFPAGO") && reader["IDFPAGO"] != DBNull.Value)
                entity.IDFPAGO = int.Parse(reader["IDFPAGO"].ToString());
            if (Helpers.HasColumn(reader, "IDCAJERO") && reader["IDCAJERO"] != DBNull.Value)
                entity.IDCAJERO = int.Parse(reader["IDCAJERO"].ToString());
            if (Helpers.HasColumn(reader, "IDTIPODOC") && reader["IDTIPODOC"] != DBNull.Value)
                entity.IDTIPODOC = int.Parse(reader["IDTIPODOC"].ToString());
            if (Helpers.HasColumn(reader, "IDTIPOMOVCRED") && reader["IDTIPOMOVCRED"] != DBNull.Value)
                entity.IDTIPOMOVCRED = int.Parse(reader["IDTIPOMOVCRED"].ToString());
            if (Helpers.HasColumn(reader, "IDESTATUS") && reader["IDESTATUS"] != DBNull.Value)
                entity.IDESTATUS = int.Parse(reader["IDESTATUS"].ToString());
            // FECHA goes through ToString and back through DateTime.Parse, both under the current
            // culture, so the round trip uses one format on each side.
            if (Helpers.HasColumn(reader, "FECHA") && reader["FECHA"] != DBNull.Value)
                entity.FECHA = DateTime.Parse(reader["FECHA"].ToString());
            if (Helpers.HasColumn(reader, "FOLIODOC") && reader["FOLIODOC"] != DBNull.Value)
                entity.FOLIODOC = reader["FOLIODOC"].ToString();
            if (Helpers.HasColumn(reader, "FOLIOABONO") && reader["FOLIOABONO"] != DBNull.Value)
                entity.FOLIOABONO = reader["FOLIOABONO"].ToString();
            // The amounts are rebuilt the same way: a SALDOANTES of 1500.50 becomes text under the
            // current culture and decimal.Parse reads it back as 1500.50.
            if (Helpers.HasColumn(reader, "SALDOANTES") && reader["SALDOANTES"] != DBNull.Value)
                entity.SALDOANTES = decimal.Parse(reader["SALDOANTES"].ToString());
            if (Helpers.HasColumn(reader, "IMPORTE") && reader["IMPORTE"] != DBNull.Value)
                entity.IMPORTE = decimal.Parse(reader["IMPORTE"].ToString());
            if (Helpers.HasColumn(reader, "SALDODESPUES") && reader["SALDODESPUES"] != DBNull.Value)
                entity.SALDODESPUES = decimal.Parse(reader["SALDODESPUES"].ToString());
            if (Helpers.HasColumn(reader, "IDSUCURSAL") && reader["IDSUCURSAL"] != DBNull.Value)
                entity.IDSUCURSAL = int.Parse(reader["IDSUCURSAL"].ToString());
            // The two Guid columns are parsed from their string form; a text that is not a valid
            // Guid throws FormatException and the whole read fails.
            if (Helpers.HasColumn(reader, "IDAPLICACION") && reader["IDAPLICACION"] != DBNull.Value)
                entity.IDAPLICACION = Guid.Parse(reader["IDAPLICACION"].ToString());
            if (Helpers.HasColumn(reader, "USUARIOIDAPP") && reader["USUARIOIDAPP"] != DBNull.Value)
                entity.USUARIOIDAPP = Guid.Parse(reader["USUARIOIDAPP"].ToString());

            return entity;
        }



        private static void ToSql(EstadoCuenta item, ref SqlCommand qry)
        {
            //Parametros

            if (item.IDVENTA.HasValue)
                qry.Parameters.AddWithValue("@IDVENTA", item.IDVENTA);
            else
                qry.Parameters.AddWithValue("@IDVENTA", DBNull.Value);
            if (item.IDABONO.HasValue)
                qry.Parameters.AddWithValue("@IDABONO", item.IDABONO);
            else
                qry.Parameters.AddWithValue("@IDABONO", DBNull.Value);
            if (item.IDCLIENTE.HasValue)
                qry.Parameters.AddWithValue("@IDCLIENTE", item.IDCLIENTE);
            else
                qry.Parameters.AddWithValue("@IDCLIENTE", DBNull.Value);
            if (item.IDFPAGO.HasValue)
                qry.Parameters.AddWithValue("@IDFPAGO", item.IDFPAGO);
            else
                qry.Parameters.AddWithValue("@IDFPAGO", DBNull.Value);
            if (item.IDCAJERO.HasValue)
                qry.Parameters.AddWithValue("@IDCAJERO", item.IDCAJERO);
            else
                qry.Parameters.AddWithValue("@IDCAJERO", DBNull.Value);
            if (item.IDTIPODOC.HasValue)
                qry.Parameters.AddWithValue("@IDTIPODOC", item.IDTIPODOC);
            else
                qry.Parameters.AddWithValue("@IDTIPODOC", DBNull.Value);
            if (item.IDTIPOMOVCRED.HasValue)
                qry.Parameters.AddWithValue("@IDTIPOMOVCRED", item.IDTIPOMOVCRED);
            else
                qry.Parameters.AddWithValue("@IDTIPOMOVCRED", DBNull.Value);
            if (item.IDESTATUS.HasValue)
                qry.Parameters.AddWithValue("@IDESTATUS", item.IDESTATUS);
            else
                qry.Parameters.AddWithValue("@IDESTATUS", DBNull.Value);
            if (item.FECHA.HasValue)
                qry.Parameters.AddWithValue("@FECHA", item.FECHA);
            else
                qry.Parameters.AddWithValue("@FECHA", DBNull.Value);

            // The folios are strings tested with IsNullOrEmpty, so an empty FOLIODOC or FOLIOABONO
            // is stored as NULL and comes back as null, not as an empty string.
            if (!string.IsNullOrEmpty(item.FOLIODOC))
                qry.Parameters.AddWithValue("@FOLIODOC", item.FOLIODOC);
            else
                qry.Parameters.AddWithValue("@FOLIODOC", DBNull.Value);
            if (!string.IsNullOrEmpty(item.FOLIOABONO))
                qry.Parameters.AddWithValue("@FOLIOABONO", item.FOLIOABONO);
            else
                qry.Parameters.AddWithValue("@FOLIOABONO", DBNull.Value);
            // An unset amount is written as NULL, not 0, so a missing IMPORTE stays
            // distinguishable from a zero one.
            if (item.SALDOANTES.HasValue)
                qry.Parameters.AddWithValue("@SALDOANTES", item.SALDOANTES);
            else
                qry.Parameters.AddWithValue("@SALDOANTES", DBNull.Value);
            if (item.IMPORTE.HasValue)
                qry.Parameters.AddWithValue("@IMPORTE", item.IMPORTE);
            else
                qry.Parameters.AddWithValue("@IMPORTE", DBNull.Value);
            if (item.SALDODESPUES.HasValue)
                qry.Parameters.AddWithValue("@SALDODESPUES", item.SALDODESPUES);
            else
                qry.Parameters.AddWithValue("@SALDODESPUES", DBNull.Value);
            if (item.IDSUCURSAL.HasValue)
                qry.Parameters.AddWithValue("@IDSUCURSAL", item.IDSUCURSAL);
            else
                qry.Parameters.AddWithValue("@IDSUCURSAL", DBNull.Value);
            // When set, the Guid values are sent as uniqueidentifier parameters, the type
            // AddWithValue infers from a Guid.
            if (item.IDAPLICACION.HasValue)
                qry.Parameters.AddWithValue("@IDAPLICACION", item.IDAPLICACION);
            else
                qry.Parameters.AddWithValue("@IDAPLICACION", DBNull.Value);
            if (item.USUARIOIDAPP.HasValue)
                qry.Parameters.AddWithValue("@USUARIOIDAPP", item.USUARIOIDAPP);
            else
                qry.Parameters.AddWithValue("@USUARIOIDAPP", DBNull.Value);
        }

    }
}
