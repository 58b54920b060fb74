/*
 * Reads and writes shift records in TBACORTE and finds the earliest pending sale date in TBAVENTA,
 * with every method opening its own SqlConnection from the connection string it is given.
 * IniciarTurno inserts a row with status 1 and returns its new id. CerrarTurno later updates that
 * row by id with the end time, the totals and status 2. Get reads a row back through ToEntity. The
 * esRalveTiaHabilitado flag switches both the insert and ToEntity between a base column set and a
 * larger one that adds the branch and the two Guid ids. The methods share no state, and each
 * rethrows whatever exception it catches.
 */
using System;
using System.Data.SqlClient;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.ProviderSql
{
    /// <summary>
    /// All members are static and hold no fields, so calls are independent and can run in any order
    /// as long as each gets a working connection string.
    /// </summary>
    public class CorteSql
    {
        /// <summary>
        /// Returns the shift row whose IDCORTE matches, mapped by ToEntity with the same flag, so
        /// the optional Guid columns are filled only when the flag is true.
        /// </summary>
        public static Corte Get(int idCorte, string connString, bool esRalveTiaHabilitado = false)
        {
            // Starts as an empty Corte, so an id with no matching row returns this default object
            // rather than null, and callers must check its fields to tell.
            var respose = new Corte();

            try
            {
                using (var conn = new SqlConnection(connString))
                {
                    //Se abre conexcion
                    conn.Open();

                    //Query
                    string sQuery = string.Empty;

                    sQuery = "SELECT " +
"IDCORTE,IDUSUARIO,FOLIO,FECHAINICIO,FECHAFIN,IDESTATUS,IDSUCURSAL,IDTURNO,COMPRASEFECTIVO,EFECTIVO,VENTASNETAS,TOTALTARJETASBANCARIAS,LIQUIDACIONTOTAL,VENTASREPORTE,SALDONETO,VENTASEFECTIVO," +
"CORTETPV,IMPORTERETIROS,NORETIROS,IMPORTECANCELACIONES,NOCANCELACIONES,IMPORTEDEVOLUCIONES,NODEVOLUCIONES,IDAPLICACION,USUARIOIDAPP " +
"FROM TBACORTE WHERE IDCORTE = @IDCORTE";

                    //Objeto command
                    var qry = new SqlCommand(sQuery, conn);

                    //Se le pasan los parametros relacionados con 
                    qry.Parameters.AddWithValue("@IDCORTE", idCorte);

                    SqlDataReader dr = qry.ExecuteReader();

                    // The query filters on the key, so at most one row is expected; if several
                    // came back, the last one read would overwrite the earlier ones.
                    while (dr.Read())
                    {
                        respose = ToEntity(dr, esRalveTiaHabilitado);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            // Reached only when no exception occurred, because the catch block always rethrows.
            return respose;
        }

        /// <summary>
        /// Iniciar turno para usar cajón
        /// </summary>
        /// <param name="idUsuario"></param>
        /// <param name="folio"></param>
        /// <param name="connString"></param>
        /// <returns></returns>
        public static int IniciarTurno(int idUsuario, int folio, string connString, bool esRalveTiaHabilitado = false, int? idSucursal = null, Guid? usuarioIdApp = null, Guid? idAplicacion = null)
        {
            // Holds the new IDCORTE once the insert runs; it stays 0 only if an exception is
            // thrown, and then it is never returned.
            int response = 0;

            try
            {
                using (var conn = new SqlConnection(connString))
                {
                    //Se abre conexcion
                    conn.Open();

                    //Query
                    string sQuery = string.Empty;
                    var qry = new SqlCommand();


                    // Each branch builds a fresh SqlCommand, so the four shared parameters can
                    // only be added after the branch, once qry points at the final command;
                    // parameters added to an earlier command object would be lost.
                    if (esRalveTiaHabilitado)
                    {
                        // With the flag, the row also records the branch, the app user and the
                        // application, and any of these left null is written as NULL.
                        sQuery = "INSERT INTO TBACORTE (IDUSUARIO,FOLIO,FECHAINICIO,IDESTATUS,IDSUCURSAL,USUARIOIDAPP,IDAPLICACION) " +
                                "VALUES(@IDUSUARIO,@FOLIO,@FECHAINICIO,@IDESTATUS,@IDSUCURSAL,@USUARIOIDAPP,@IDAPLICACION); SELECT SCOPE_IDENTITY()";
                        //Objeto command
                        qry = new SqlCommand(sQuery, conn);

                        
                        // The nullable ids are passed as received, with a missing id written as
                        // NULL.
                        qry.Parameters.AddWithValue("@IDSUCURSAL", (object)idSucursal ?? DBNull.Value);
                        qry.Parameters.AddWithValue("@USUARIOIDAPP", (object)usuarioIdApp ?? DBNull.Value);
                        qry.Parameters.AddWithValue("@IDAPLICACION", (object)idAplicacion ?? DBNull.Value);
                    }
                    else
                    {
                        // Without the flag, only user, folio, start time and status are inserted,
                        // and the other columns get whatever the table gives them by default.
                        sQuery = "INSERT INTO TBACORTE (IDUSUARIO,FOLIO,FECHAINICIO,IDESTATUS) " +
                                "VALUES (@IDUSUARIO,@FOLIO,@FECHAINICIO,@IDESTATUS); SELECT SCOPE_IDENTITY()";
                        //Objeto command
                        qry = new SqlCommand(sQuery, conn);
                    }

                    //Se le pasan los parametros relacionados
                    qry.Parameters.AddWithValue("@IDUSUARIO", idUsuario);
                    qry.Parameters.AddWithValue("@FOLIO", folio);
                    qry.Parameters.AddWithValue("@FECHAINICIO", DateTime.Now);
                    // Status 1 marks an open shift; CerrarTurno later sets it to 2, and both
                    // values are sent as strings.
                    qry.Parameters.AddWithValue("@IDESTATUS", "1");

                    // SCOPE_IDENTITY returns the id generated by this INSERT in the same batch, as
                    // a decimal, which Convert.ToInt32 turns into the int id returned.
                    response = Convert.ToInt32(qry.ExecuteScalar());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return response;
        }

        /// <summary>
        /// Al cerrar cajón, se acualizan los datos finales de la seción del corte
        /// </summary>
        /// <param name="idCorte"></param>
        /// <param name="efectivo"></param>
        /// <param name="ventasReporte"></param>
        /// <param name="totalTarjetasBancarias"></param>
        /// <param name="ventasEfectivo"></param>
        /// <param name="corteTPV"></param>
        /// <param name="importeRetiros"></param>
        /// <param name="noRetiros"></param>
        /// <param name="importeCanceladciones"></param>
        /// <param name="noCancelaciones"></param>
        /// <param name="importeDevoluciones"></param>
        /// <param name="noDevoluciones"></param>
        /// <param name="connString"></param>
        /// <returns></returns>
        public static int CerrarTurno(int idCorte, decimal efectivo, decimal ventasReporte, decimal totalTarjetasBancarias,
                                        decimal ventasEfectivo, decimal corteTPV, decimal importeRetiros, decimal noRetiros
                                        , decimal importeCanceladciones, decimal noCancelaciones, decimal importeDevoluciones, int noDevoluciones, string connString)
        {
            // Holds the count of rows the UPDATE changed: 1 when idCorte exists and 0 when it does
            // not, with no exception in the 0 case, so callers must check it.
            int response = 0;

            try
            {
                using (var conn = new SqlConnection(connString))
                {
                    //Se abre conexcion
                    conn.Open();

                    //Query
                    string sQuery = string.Empty;
                    var qry = new SqlCommand();

                    // The WHERE clause matches by id only, so the update runs whatever the current
                    // status is, and calling it twice overwrites the first end time and totals.
                    sQuery = "UPDATE TBACORTE SET FECHAFIN=@FECHAFIN,IDESTATUS=@IDESTATUS,EFECTIVO=@EFECTIVO,VENTASREPORTE=@VENTASREPORTE," +
                        "TOTALTARJETASBANCARIAS=@TOTALTARJETASBANCARIAS,VENTASEFECTIVO=@VENTASEFECTIVO,CORTETPV=@CORTETPV,IMPORTERETIROS=@IMPORTERETIROS,NORETIROS=@NORETIROS," +
                        "IMPORTECANCELACIONES=@IMPORTECANCELACIONES,NOCANCELACIONES=@NOCANCELACIONES,IMPORTEDEVOLUCIONES=@IMPORTEDEVOLUCIONES,NODEVOLUCIONES=@NODEVOLUCIONES WHERE IDCORTE=@IDCORTE";
                    //Objeto command
                    qry = new SqlCommand(sQuery, conn);

                    //Se le pasan los parametros relacionados
                    qry.Parameters.AddWithValue("@IDCORTE", idCorte);
                    qry.Parameters.AddWithValue("@FECHAFIN", DateTime.Now);
                    // Status 2 marks the shift as closed, in contrast with the 1 written by
                    // IniciarTurno.
                    qry.Parameters.AddWithValue("@IDESTATUS", "2");
                    qry.Parameters.AddWithValue("@EFECTIVO", efectivo);
                    qry.Parameters.AddWithValue("@VENTASREPORTE", ventasReporte);
                    qry.Parameters.AddWithValue("@TOTALTARJETASBANCARIAS", totalTarjetasBancarias);
                    qry.Parameters.AddWithValue("@VENTASEFECTIVO", ventasEfectivo);
                    qry.Parameters.AddWithValue("@CORTETPV", corteTPV);
                    qry.Parameters.AddWithValue("@IMPORTERETIROS", importeRetiros);
                    qry.Parameters.AddWithValue("@NORETIROS", noRetiros);
                    qry.Parameters.AddWithValue("@IMPORTECANCELACIONES", importeCanceladciones);
                    qry.Parameters.AddWithValue("@NOCANCELACIONES", noCancelaciones);
                    qry.Parameters.AddWithValue("@IMPORTEDEVOLUCIONES", importeDevoluciones);
                    qry.Parameters.AddWithValue("@NODEVOLUCIONES", noDevoluciones);
                    // Columns not listed in the SET clause keep whatever values they already had.
                    response = qry.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return response;
        }

        /// <summary>
        /// Obtener la primera fecha de venta sin corte Z
        /// </summary>
        /// <param name="connString"></param>
        /// <returns></returns>
        /// <param name="ralveTiaEsActivo"></param>
        /// <param name="idUsario"></param>
        /// <param name="usuarioIdApp"></param>
        /// <param name="glbAFECTARPEDIDOS">-1 = incluye el tipo de documento 4</param>
        public static DateTime Get1stVentaSinCorteZ(string connString, bool ralveTiaEsActivo, int? idUsario, string usuarioIdApp, int glbAFECTARPEDIDOS = 0)
        {
            // DateTime.MinValue is the result when no sale matches or its date is NULL, so callers
            // compare against it to detect that nothing is pending.
            DateTime response = DateTime.MinValue;

            try
            {
                string sQuery = string.Empty;
                string glbAFECTARPEDIDOSFilter = string.Empty;

                // Only -1 widens the document types, so -1 gives IN (1,4) while 0, 1 or any other
                // value gives IN (1); because the list is one of two fixed literals, concatenating
                // it into the SQL adds no caller input.
                if (glbAFECTARPEDIDOS == -1)
                    glbAFECTARPEDIDOSFilter = "1,4";
                else
                    glbAFECTARPEDIDOSFilter = "1";

                using (var conn = new SqlConnection(connString))
                {
                    conn.Open();

                    var qry = new SqlCommand();

                    // A positive cashier id limits the search to that cashier's sales, while null,
                    // 0 or a negative id searches all cashiers.
                    if (idUsario != null && idUsario > 0)
                    {
                        // The filters keep sales that are not cancelled, have AFECTO set to -1 and
                        // do not yet have CORTEZ set to -1; TOP 1 with ascending date order then
                        // returns the oldest such sale.
                        sQuery = "SELECT TOP 1 FECHADEVENTA AS FECHAINICIO FROM TBAVENTA WHERE CANCELADO <> -1 AND AFECTO = -1 AND CORTEZ <> -1 AND IDCAJERO = @IDCAJERO " +
                            "AND IDTIPODOC IN (" + glbAFECTARPEDIDOSFilter + ")";
                        // The app-user filter is applied only in the cashier branch, so with no
                        // cashier id ralveTiaEsActivo has no effect.
                        if (ralveTiaEsActivo)
                        {
                            // ORDER BY has to come after every WHERE condition, so each sub-branch
                            // appends it last, after its own optional filter.
                            sQuery += " AND USUARIOIDAPP = @USUARIOIDAPP ORDER BY FECHADEVENTA ASC";
                            qry = new SqlCommand(sQuery, conn);
                            qry.Parameters.AddWithValue("@USUARIOIDAPP", usuarioIdApp);
                        }
                        else
                        {
                            sQuery += " ORDER BY FECHADEVENTA ASC";
                            qry = new SqlCommand(sQuery, conn);
                        }

                        // @IDCAJERO is added after either sub-branch has created the command, so
                        // both query shapes receive it.
                        qry.Parameters.AddWithValue("@IDCAJERO", idUsario);
                    }
                    else
                    {
                        sQuery = "SELECT TOP 1 FECHADEVENTA AS FECHAINICIO FROM TBAVENTA WHERE CANCELADO <> -1 AND AFECTO = -1 AND CORTEZ <> -1 " +
                            "AND IDTIPODOC IN (" + glbAFECTARPEDIDOSFilter + ") ORDER BY FECHADEVENTA ASC";
                        qry = new SqlCommand(sQuery, conn);
                    }

                    SqlDataReader dr = qry.ExecuteReader();

                    while (dr.Read())
                    {
                        // The date is converted to text and parsed back with the current culture's
                        // formatting rules.
                        if (dr["FECHAINICIO"] != DBNull.Value)
                            response = DateTime.Parse(dr["FECHAINICIO"].ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return response;
        }

        #region Utilidades Generales
        /// <summary>
        /// Adds one parameter per Corte field to the command it is given, passing DBNull.Value for
        /// null fields so those columns are written as SQL NULL rather than left without a value.
        /// </summary>
        private static void ToSql(Corte item, ref SqlCommand qry, bool esRalveTiaHabilitado)
        {
            // The parameter names match the column names, so a SQL text using @NAME placeholders
            // for these columns can be filled by this helper.
            if (item.IDUSUARIO != null)
                qry.Parameters.AddWithValue("@IDUSUARIO", item.IDUSUARIO);
            else
                qry.Parameters.AddWithValue("@IDUSUARIO", DBNull.Value);

            if (item.FOLIO != null)
                qry.Parameters.AddWithValue("@FOLIO", item.FOLIO);
            else
                qry.Parameters.AddWithValue("@FOLIO", DBNull.Value);

            if (item.FECHAINICIO != null)
                qry.Parameters.AddWithValue("@FECHAINICIO", item.FECHAINICIO);
            else
                qry.Parameters.AddWithValue("@FECHAINICIO", DBNull.Value);

            if (item.FECHAFIN != null)
                qry.Parameters.AddWithValue("@FECHAFIN", item.FECHAFIN);
            else
                qry.Parameters.AddWithValue("@FECHAFIN", DBNull.Value);

            if (item.IDESTATUS != null)
                qry.Parameters.AddWithValue("@IDESTATUS", item.IDESTATUS);
            else
                qry.Parameters.AddWithValue("@IDESTATUS", DBNull.Value);

            if (item.IDSUCURSAL != null)
                qry.Parameters.AddWithValue("@IDSUCURSAL", item.IDSUCURSAL);
            else
                qry.Parameters.AddWithValue("@IDSUCURSAL", DBNull.Value);

            if (item.IDTURNO != null)
                qry.Parameters.AddWithValue("@IDTURNO", item.IDTURNO);
            else
                qry.Parameters.AddWithValue("@IDTURNO", DBNull.Value);

            if (item.COMPRASEFECTIVO != null)
                qry.Parameters.AddWithValue("@COMPRASEFECTIVO", item.COMPRASEFECTIVO);
            else
                qry.Parameters.AddWithValue("@COMPRASEFECTIVO", DBNull.Value);

            if (item.EFECTIVO != null)
                qry.Parameters.AddWithValue("@EFECTIVO", item.EFECTIVO);
            else
                qry.Parameters.AddWithValue("@EFECTIVO", DBNull.Value);

            if (item.VENTASNETAS != null)
                qry.Parameters.AddWithValue("@VENTASNETAS", item.VENTASNETAS);
            else
                qry.Parameters.AddWithValue("@VENTASNETAS", DBNull.Value);

            if (item.TOTALTARJETASBANCARIAS != null)
                qry.Parameters.AddWithValue("@TOTALTARJETASBANCARIAS", item.TOTALTARJETASBANCARIAS);
            else
                qry.Parameters.AddWithValue("@TOTALTARJETASBANCARIAS", DBNull.Value);

            if (item.LIQUIDACIONTOTAL != null)
                qry.Parameters.AddWithValue("@LIQUIDACIONTOTAL", item.LIQUIDACIONTOTAL);
            else
                qry.Parameters.AddWithValue("@LIQUIDACIONTOTAL", DBNull.Value);

            if (item.VENTASREPORTE != null)
                qry.Parameters.AddWithValue("@VENTASREPORTE", item.VENTASREPORTE);
            else
                qry.Parameters.AddWithValue("@VENTASREPORTE", DBNull.Value);

            if (item.SALDONETO != null)
                qry.Parameters.AddWithValue("@SALDONETO", item.SALDONETO);
            else
                qry.Parameters.AddWithValue("@SALDONETO", DBNull.Value);

            if (item.VENTASEFECTIVO != null)
                qry.Parameters.AddWithValue("@VENTASEFECTIVO", item.VENTASEFECTIVO);
            else
                qry.Parameters.AddWithValue("@VENTASEFECTIVO", DBNull.Value);

            if (item.CORTETPV != null)
                qry.Parameters.AddWithValue("@CORTETPV", item.CORTETPV);
            else
                qry.Parameters.AddWithValue("@CORTETPV", DBNull.Value);

            if (item.IMPORTERETIROS != null)
                qry.Parameters.AddWithValue("@IMPORTERETIROS", item.IMPORTERETIROS);
            else
                qry.Parameters.AddWithValue("@IMPORTERETIROS", DBNull.Value);

            if (item.NORETIROS != null)
                qry.Parameters.AddWithValue("@NORETIROS", item.NORETIROS);
            else
                qry.Parameters.AddWithValue("@NORETIROS", DBNull.Value);

            if (item.IMPORTECANCELACIONES != null)
                qry.Parameters.AddWithValue("@IMPORTECANCELACIONES", item.IMPORTECANCELACIONES);
            else
                qry.Parameters.AddWithValue("@IMPORTECANCELACIONES", DBNull.Value);

            if (item.NOCANCELACIONES != null)
                qry.Parameters.AddWithValue("@NOCANCELACIONES", item.NOCANCELACIONES);
            else
                qry.Parameters.AddWithValue("@NOCANCELACIONES", DBNull.Value);

            if (item.IMPORTEDEVOLUCIONES != null)
                qry.Parameters.AddWithValue("@IMPORTEDEVOLUCIONES", item.IMPORTEDEVOLUCIONES);
            else
                qry.Parameters.AddWithValue("@IMPORTEDEVOLUCIONES", DBNull.Value);

            if (item.NODEVOLUCIONES != null)
                qry.Parameters.AddWithValue("@NODEVOLUCIONES", item.NODEVOLUCIONES);
            else
                qry.Parameters.AddWithValue("@NODEVOLUCIONES", DBNull.Value);

            // With the flag, the application id is added as well; the app-user id is not among the
            // parameters added here.
            if (esRalveTiaHabilitado)
            {
                if (item.IDSUCURSAL != null)
                    qry.Parameters.AddWithValue("@IDSUCURSAL", item.IDSUCURSAL);
                else
                    qry.Parameters.AddWithValue("@IDSUCURSAL", DBNull.Value);

                if (item.IDAPLICACION != null)
                    qry.Parameters.AddWithValue("@IDAPLICACION", item.IDAPLICACION);
                else
                    qry.Parameters.AddWithValue("@IDAPLICACION", DBNull.Value);
            }
        }

        /// <summary>
        /// Maps the row the reader is currently positioned on, so the caller must already have
        /// called Read and had it return true.
        /// </summary>
        public static Corte ToEntity(SqlDataReader reader, bool esRalveTiaHabilitado = false)
        {
            // Properties whose columns hold NULL are left at the values a new Corte starts with,
            // so a NULL in the database and an unset field look the same.
            var entity = new Corte();

            // Every base column is read by name, so the result set must include all of them; a
            // column missing from the SELECT throws rather than being skipped.
            if (reader["IDCORTE"] != DBNull.Value)
                entity.IDCORTE = int.Parse(reader["IDCORTE"].ToString());

            if (reader["IDUSUARIO"] != DBNull.Value)
                entity.IDUSUARIO = int.Parse(reader["IDUSUARIO"].ToString());

            if (reader["FOLIO"] != DBNull.Value)
                entity.FOLIO = int.Parse(reader["FOLIO"].ToString());

            // Dates go through ToString and DateTime.Parse, so they round-trip through the current
            // culture's date format.
            if (reader["FECHAINICIO"] != DBNull.Value)
                entity.FECHAINICIO = DateTime.Parse(reader["FECHAINICIO"].ToString());

            if (reader["FECHAFIN"] != DBNull.Value)
                entity.FECHAFIN = DateTime.Parse(reader["FECHAFIN"].ToString());

            if (reader["IDESTATUS"] != DBNull.Value)
                entity.IDESTATUS = int.Parse(reader["IDESTATUS"].ToString());

            if (reader["IDSUCURSAL"] != DBNull.Value)
                entity.IDSUCURSAL = int.Parse(reader["IDSUCURSAL"].ToString());

            if (reader["IDTURNO"] != DBNull.Value)
                entity.IDTURNO = int.Parse(reader["IDTURNO"].ToString());

            if (reader["COMPRASEFECTIVO"] != DBNull.Value)
                entity.COMPRASEFECTIVO = decimal.Parse(reader["COMPRASEFECTIVO"].ToString());

            if (reader["EFECTIVO"] != DBNull.Value)
                entity.EFECTIVO = decimal.Parse(reader["EFECTIVO"].ToString());

            if (reader["VENTASNETAS"] != DBNull.Value)
                entity.VENTASNETAS = decimal.Parse(reader["VENTASNETAS"].ToString());

            if (reader["TOTALTARJETASBANCARIAS"] != DBNull.Value)
                entity.TOTALTARJETASBANCARIAS = decimal.Parse(reader["TOTALTARJETASBANCARIAS"].ToString());

            if (reader["LIQUIDACIONTOTAL"] != DBNull.Value)
                entity.LIQUIDACIONTOTAL = decimal.Parse(reader["LIQUIDACIONTOTAL"].ToString());

            if (reader["VENTASREPORTE"] != DBNull.Value)
                entity.VENTASREPORTE = decimal.Parse(reader["VENTASREPORTE"].ToString());

            if (reader["SALDONETO"] != DBNull.Value)
                entity.SALDONETO = decimal.Parse(reader["SALDONETO"].ToString());

            if (reader["VENTASEFECTIVO"] != DBNull.Value)
                entity.VENTASEFECTIVO = decimal.Parse(reader["VENTASEFECTIVO"].ToString());

            if (reader["CORTETPV"] != DBNull.Value)
                entity.CORTETPV = decimal.Parse(reader["CORTETPV"].ToString());

            if (reader["IMPORTERETIROS"] != DBNull.Value)
                entity.IMPORTERETIROS = decimal.Parse(reader["IMPORTERETIROS"].ToString());

            // The count columns NORETIROS, NOCANCELACIONES and NODEVOLUCIONES are parsed as int,
            // while the amount columns are parsed as decimal.
            if (reader["NORETIROS"] != DBNull.Value)
                entity.NORETIROS = int.Parse(reader["NORETIROS"].ToString());

            if (reader["IMPORTECANCELACIONES"] != DBNull.Value)
                entity.IMPORTECANCELACIONES = decimal.Parse(reader["IMPORTECANCELACIONES"].ToString());

            if (reader["NOCANCELACIONES"] != DBNull.Value)
                entity.NOCANCELACIONES = int.Parse(reader["NOCANCELACIONES"].ToString());

            if (reader["IMPORTEDEVOLUCIONES"] != DBNull.Value)
                entity.IMPORTEDEVOLUCIONES = decimal.Parse(reader["IMPORTEDEVOLUCIONES"].ToString());

            if (reader["NODEVOLUCIONES"] != DBNull.Value)
                entity.NODEVOLUCIONES = int.Parse(reader["NODEVOLUCIONES"].ToString());

            // The extra columns are read only when the flag is true, so a caller without the flag
            // can use a SELECT that lacks IDAPLICACION and USUARIOIDAPP.
            if (esRalveTiaHabilitado)
            {
                if (reader["IDSUCURSAL"] != DBNull.Value)
                    entity.IDSUCURSAL = int.Parse(reader["IDSUCURSAL"].ToString());

                // The Guid columns are rebuilt from their text form, which the Guid string
                // constructor parses back into the same value.
                if (reader["IDAPLICACION"] != DBNull.Value)
                    entity.IDAPLICACION = new Guid(reader["IDAPLICACION"].ToString());

                if (reader["USUARIOIDAPP"] != DBNull.Value)
                    entity.USUARIOIDAPP = new Guid(reader["USUARIOIDAPP"].ToString());
            }

            return entity;
        }
        #endregion
    }
}
