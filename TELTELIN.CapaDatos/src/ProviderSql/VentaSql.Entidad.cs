/*
 * Builds one Venta object from the current row of a SqlDataReader by reading columns by name and
 * converting each value with a text round trip: ToString followed by int, short, float, decimal or
 * DateTime Parse. A column holding DBNull is skipped, so that property keeps the default it had
 * after construction. CREDITOSALDO and APARTADOSALDO are read only when Helpers.HasColumn reports
 * them, and IDSUCURSAL and IDAPLICACION only when the caller passes true. The method is private
 * and static in a partial class, so other parts of VentaSql call it once per row after advancing
 * the reader.
 */
using TELTELIN.CapaDatos.Entities;
using System;
using System.Data.SqlClient;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public partial class VentaSql
    {
        /// <summary>
        /// The caller must have called Read and got true, because every indexer access reads the
        /// current row; a column name absent from the result set makes the SqlDataReader indexer
        /// throw IndexOutOfRangeException, except for the four columns guarded below.
        /// </summary>
        private static Venta ToEntity(SqlDataReader reader, bool esRalveTiaHabilitado)
        {
            // Starting from a fresh instance means any column skipped for DBNull, or not read at
            // all, leaves the property at whatever the Venta constructor and initializers set.
            Venta entity = new Venta();
            // IDVENTA is the only column converted without a DBNull check, so the row is expected
            // to carry it; a NULL here would become an empty string and int.Parse would throw
            // FormatException.
            entity.IDVENTA = int.Parse(reader["IDVENTA"].ToString());
            // DateTime values are formatted to text and parsed back, both under the current thread
            // culture, so the two steps agree as long as the culture does not change between them.
            if (reader["FECHADEVENTA"] != DBNull.Value) entity.FECHADEVENTA = DateTime.Parse(reader["FECHADEVENTA"].ToString());
            // HORADEVENTA is kept as the text the provider produces rather than parsed, so its
            // format depends on the column's SQL type.
            if (reader["HORADEVENTA"] != DBNull.Value) entity.HORADEVENTA = reader["HORADEVENTA"].ToString();
            if (reader["IDTIPODOC"] != DBNull.Value) entity.IDTIPODOC = int.Parse(reader["IDTIPODOC"].ToString());
            if (reader["IDESTATUS"] != DBNull.Value) entity.IDESTATUS = int.Parse(reader["IDESTATUS"].ToString());
            if (reader["IDCLIENTE"] != DBNull.Value) entity.IDCLIENTE = int.Parse(reader["IDCLIENTE"].ToString());
            if (reader["IDCAJERO"] != DBNull.Value) entity.IDCAJERO = int.Parse(reader["IDCAJERO"].ToString());
            if (reader["FOLIO"] != DBNull.Value) entity.FOLIO = reader["FOLIO"].ToString();
            // PORCDESC goes to a float while the money columns below go to decimal; a value such
            // as 12.5 is written with the culture's decimal separator and parsed back with the
            // same one.
            if (reader["PORCDESC"] != DBNull.Value) entity.PORCDESC = float.Parse(reader["PORCDESC"].ToString());
            // decimal.Parse keeps the value exact, so an IMPORTEDESC of 15.75 is stored as 15.75m
            // with no binary rounding, unlike the float above.
            if (reader["IMPORTEDESC"] != DBNull.Value) entity.IMPORTEDESC = decimal.Parse(reader["IMPORTEDESC"].ToString());
            if (reader["SUBTOTAL"] != DBNull.Value) entity.SUBTOTAL = decimal.Parse(reader["SUBTOTAL"].ToString());
            if (reader["TOTALIVA"] != DBNull.Value) entity.TOTALIVA = decimal.Parse(reader["TOTALIVA"].ToString());
            if (reader["TOTAL"] != DBNull.Value) entity.TOTAL = decimal.Parse(reader["TOTAL"].ToString());
            if (reader["TOTALOFERTA"] != DBNull.Value) entity.TOTALOFERTA = decimal.Parse(reader["TOTALOFERTA"].ToString());
            if (reader["RECIBIDO"] != DBNull.Value) entity.RECIBIDO = decimal.Parse(reader["RECIBIDO"].ToString());
            if (reader["FECHAIMPRE"] != DBNull.Value) entity.FECHAIMPRE = DateTime.Parse(reader["FECHAIMPRE"].ToString());
            // short.Parse accepts only -32768 to 32767, so any flag-like column mapped to short
            // throws OverflowException if the stored number falls outside that range.
            if (reader["CANCELADO"] != DBNull.Value) entity.CANCELADO = short.Parse(reader["CANCELADO"].ToString());
            if (reader["FECHACANCELADO"] != DBNull.Value) entity.FECHACANCELADO = DateTime.Parse(reader["FECHACANCELADO"].ToString());
            if (reader["CORTEZ"] != DBNull.Value) entity.CORTEZ = short.Parse(reader["CORTEZ"].ToString());
            if (reader["CONDPAGO"] != DBNull.Value) entity.CONDPAGO = reader["CONDPAGO"].ToString();
            if (reader["AFECTO"] != DBNull.Value) entity.AFECTO = short.Parse(reader["AFECTO"].ToString());
            if (reader["SERIE"] != DBNull.Value) entity.SERIE = reader["SERIE"].ToString();
            if (reader["ANTICIPO"] != DBNull.Value) entity.ANTICIPO = decimal.Parse(reader["ANTICIPO"].ToString());
            if (reader["SALDO"] != DBNull.Value) entity.SALDO = decimal.Parse(reader["SALDO"].ToString());
            if (reader["FECHACORTE"] != DBNull.Value) entity.FECHACORTE = DateTime.Parse(reader["FECHACORTE"].ToString());
            if (reader["IDFOLIO"] != DBNull.Value) entity.IDFOLIO = int.Parse(reader["IDFOLIO"].ToString());
            if (reader["IDMONEDA"] != DBNull.Value) entity.IDMONEDA = int.Parse(reader["IDMONEDA"].ToString());
            if (reader["FECHAENTREGA"] != DBNull.Value) entity.FECHAENTREGA = DateTime.Parse(reader["FECHAENTREGA"].ToString());
            // The numbered retention totals and their labels come in pairs, TOTALRETENCIONn with
            // ETIQUETARETENCIONn, and each is null-checked separately, so a total can be set while
            // its label stays at the default.
            if (reader["TOTAL1"] != DBNull.Value) entity.TOTAL1 = decimal.Parse(reader["TOTAL1"].ToString());
            if (reader["TOTALRETENCION1"] != DBNull.Value) entity.TOTALRETENCION1 = decimal.Parse(reader["TOTALRETENCION1"].ToString());
            if (reader["TOTALRETENCION2"] != DBNull.Value) entity.TOTALRETENCION2 = decimal.Parse(reader["TOTALRETENCION2"].ToString());
            if (reader["TOTALRETENCION3"] != DBNull.Value) entity.TOTALRETENCION3 = decimal.Parse(reader["TOTALRETENCION3"].ToString());
            if (reader["ETIQUETARETENCION1"] != DBNull.Value) entity.ETIQUETARETENCION1 = reader["ETIQUETARETENCION1"].ToString();
            if (reader["ETIQUETARETENCION2"] != DBNull.Value) entity.ETIQUETARETENCION2 = reader["ETIQUETARETENCION2"].ToString();
            if (reader["ETIQUETARETENCION3"] != DBNull.Value) entity.ETIQUETARETENCION3 = reader["ETIQUETARETENCION3"].ToString();
            if (reader["IMPORTENOGRAVADO"] != DBNull.Value) entity.IMPORTENOGRAVADO = decimal.Parse(reader["IMPORTENOGRAVADO"].ToString());
            if (reader["IMPORTEGRAVADO"] != DBNull.Value) entity.IMPORTEGRAVADO = decimal.Parse(reader["IMPORTEGRAVADO"].ToString());
            if (reader["DIASCREDITO"] != DBNull.Value) entity.DIASCREDITO = int.Parse(reader["DIASCREDITO"].ToString());
            if (reader["FECHAVENCIMIENTO"] != DBNull.Value) entity.FECHAVENCIMIENTO = DateTime.Parse(reader["FECHAVENCIMIENTO"].ToString());
            if (reader["NOTAALPIE1"] != DBNull.Value) entity.NOTAALPIE1 = reader["NOTAALPIE1"].ToString();
            if (reader["NOTAALPIE2"] != DBNull.Value) entity.NOTAALPIE2 = reader["NOTAALPIE2"].ToString();
            if (reader["NOTAALPIE3"] != DBNull.Value) entity.NOTAALPIE3 = reader["NOTAALPIE3"].ToString();
            if (reader["IDVENDEDOR"] != DBNull.Value) entity.IDVENDEDOR = int.Parse(reader["IDVENDEDOR"].ToString());
            if (reader["EXPORTADA"] != DBNull.Value) entity.EXPORTADA = short.Parse(reader["EXPORTADA"].ToString());
            if (reader["FECHAAFECTO"] != DBNull.Value) entity.FECHAAFECTO = DateTime.Parse(reader["FECHAAFECTO"].ToString());
            if (reader["TOTALISH"] != DBNull.Value) entity.TOTALISH = decimal.Parse(reader["TOTALISH"].ToString());
            // TIPODOC is read as text alongside the numeric IDTIPODOC read earlier; the two are
            // filled independently and nothing here checks that they match.
            if (reader["TIPODOC"] != DBNull.Value) entity.TIPODOC = reader["TIPODOC"].ToString();
            if (reader["IDFPAGO"] != DBNull.Value) entity.IDFPAGO = int.Parse(reader["IDFPAGO"].ToString());
            if (reader["TOTALRETENCION4"] != DBNull.Value) entity.TOTALRETENCION4 = decimal.Parse(reader["TOTALRETENCION4"].ToString());
            if (reader["TOTALRETENCION5"] != DBNull.Value) entity.TOTALRETENCION5 = decimal.Parse(reader["TOTALRETENCION5"].ToString());
            if (reader["ETIQUETARETENCION4"] != DBNull.Value) entity.ETIQUETARETENCION4 = reader["ETIQUETARETENCION4"].ToString();
            if (reader["ETIQUETARETENCION5"] != DBNull.Value) entity.ETIQUETARETENCION5 = reader["ETIQUETARETENCION5"].ToString();
            if (reader["ETIVENTAGUARDADA"] != DBNull.Value) entity.ETIVENTAGUARDADA = reader["ETIVENTAGUARDADA"].ToString();
            if (reader["TOTALIESPS"] != DBNull.Value) entity.TOTALIESPS = decimal.Parse(reader["TOTALIESPS"].ToString());
            if (reader["IDCLIENTEDESTINO"] != DBNull.Value) entity.IDCLIENTEDESTINO = int.Parse(reader["IDCLIENTEDESTINO"].ToString());
            if (reader["FACTADESTINATARIO"] != DBNull.Value) entity.FACTADESTINATARIO = short.Parse(reader["FACTADESTINATARIO"].ToString());
            if (reader["FACTURADO"] != DBNull.Value) entity.FACTURADO = short.Parse(reader["FACTURADO"].ToString());
            if (reader["TOTALRETENCION6"] != DBNull.Value) entity.TOTALRETENCION6 = decimal.Parse(reader["TOTALRETENCION6"].ToString());
            if (reader["ETIQUETARETENCION6"] != DBNull.Value) entity.ETIQUETARETENCION6 = reader["ETIQUETARETENCION6"].ToString();
            if (reader["TOTALRETENCIONIVA"] != DBNull.Value) entity.TOTALRETENCIONIVA = decimal.Parse(reader["TOTALRETENCIONIVA"].ToString());
            if (reader["IDVEHICULO"] != DBNull.Value) entity.IDVEHICULO = int.Parse(reader["IDVEHICULO"].ToString());
            if (reader["IDMECANICO"] != DBNull.Value) entity.IDMECANICO = int.Parse(reader["IDMECANICO"].ToString());
            if (reader["MANODEOBRA"] != DBNull.Value) entity.MANODEOBRA = decimal.Parse(reader["MANODEOBRA"].ToString());
            if (reader["KILOMETRAJE"] != DBNull.Value) entity.KILOMETRAJE = int.Parse(reader["KILOMETRAJE"].ToString());
            if (reader["FECHAPROXSERVICIO"] != DBNull.Value) entity.FECHAPROXSERVICIO = DateTime.Parse(reader["FECHAPROXSERVICIO"].ToString());
            if (reader["IDMESA"] != DBNull.Value) entity.IDMESA = int.Parse(reader["IDMESA"].ToString());
            if (reader["IDMESERO"] != DBNull.Value) entity.IDMESERO = int.Parse(reader["IDMESERO"].ToString());
            // SUBTOTALANTSDESC is copied as stored, not recomputed from SUBTOTAL and IMPORTEDESC,
            // so the entity reflects whatever the row holds.
            if (reader["SUBTOTALANTSDESC"] != DBNull.Value) entity.SUBTOTALANTSDESC = decimal.Parse(reader["SUBTOTALANTSDESC"].ToString());
            if (reader["ENTREGADO"] != DBNull.Value) entity.ENTREGADO = short.Parse(reader["ENTREGADO"].ToString());
            if (reader["FECHAENTREGADO"] != DBNull.Value) entity.FECHAENTREGADO = DateTime.Parse(reader["FECHAENTREGADO"].ToString());
            if (reader["ESTATUSORDEN"] != DBNull.Value) entity.ESTATUSORDEN = short.Parse(reader["ESTATUSORDEN"].ToString());
            if (reader["IDMEDICO"] != DBNull.Value) entity.IDMEDICO = int.Parse(reader["IDMEDICO"].ToString());
            if (reader["IDARTICULO"] != DBNull.Value) entity.IDARTICULO = int.Parse(reader["IDARTICULO"].ToString());
            if (reader["CONTRASENIA"] != DBNull.Value) entity.CONTRASENIA = reader["CONTRASENIA"].ToString();
            if (reader["IDFACTURO"] != DBNull.Value) entity.IDFACTURO = int.Parse(reader["IDFACTURO"].ToString());
            if (reader["TIPOPROCESO"] != DBNull.Value) entity.TIPOPROCESO = reader["TIPOPROCESO"].ToString();
            if (reader["TIPOCOMITE"] != DBNull.Value) entity.TIPOCOMITE = reader["TIPOCOMITE"].ToString();
            if (reader["INEIDCONTABILIDAD"] != DBNull.Value) entity.INEIDCONTABILIDAD = reader["INEIDCONTABILIDAD"].ToString();
            if (reader["METODOPAGO"] != DBNull.Value) entity.METODOPAGO = short.Parse(reader["METODOPAGO"].ToString());
            // Each identifier column that is NULL leaves its int property at the default, which a
            // caller cannot tell apart from a stored value equal to that default.
            if (reader["IDUSOCFDI"] != DBNull.Value) entity.IDUSOCFDI = int.Parse(reader["IDUSOCFDI"].ToString());
            if (reader["IDTIPORELACIONCFDI"] != DBNull.Value) entity.IDTIPORELACIONCFDI = int.Parse(reader["IDTIPORELACIONCFDI"].ToString());
            if (reader["NIVELTABULADOR"] != DBNull.Value) entity.NIVELTABULADOR = int.Parse(reader["NIVELTABULADOR"].ToString());
            if (reader["IDCORTE"] != DBNull.Value) entity.IDCORTE = int.Parse(reader["IDCORTE"].ToString());
            if (reader["IDVENTARELACIONADA"] != DBNull.Value) entity.IDVENTARELACIONADA = int.Parse(reader["IDVENTARELACIONADA"].ToString());
            if (reader["IDECOMMERCE"] != DBNull.Value) entity.IDECOMMERCE = int.Parse(reader["IDECOMMERCE"].ToString());
            if (reader["FOLIOECOMMERCE"] != DBNull.Value) entity.FOLIOECOMMERCE = reader["FOLIOECOMMERCE"].ToString();
            // Guarding with Helpers.HasColumn lets the same mapper serve queries whose select list
            // includes CREDITOSALDO and queries that omit it; without the guard the indexer would
            // throw for the latter.
            if (Helpers.HasColumn(reader, "CREDITOSALDO"))
            {
                if (reader["CREDITOSALDO"] != DBNull.Value) entity.CREDITOSALDO = decimal.Parse(reader["CREDITOSALDO"].ToString());
            }
            // APARTADOSALDO gets the same independent guard, so a result set may carry either,
            // both or neither of these two balance columns.
            if (Helpers.HasColumn(reader, "APARTADOSALDO"))
            {
                if (reader["APARTADOSALDO"] != DBNull.Value) entity.APARTADOSALDO = decimal.Parse(reader["APARTADOSALDO"].ToString());
            }
            // These two columns are not probed with HasColumn, so when the flag is true the query
            // must select both IDSUCURSAL and IDAPLICACION or the indexer throws.
            if (esRalveTiaHabilitado)
            {
                if (reader["IDSUCURSAL"] != DBNull.Value) entity.IDSUCURSAL = int.Parse(reader["IDSUCURSAL"].ToString());
                // new Guid(string) needs text in a recognized GUID format; a uniqueidentifier
                // value turns into such text through ToString, while any other text throws
                // FormatException.
                if (reader["IDAPLICACION"] != DBNull.Value) entity.IDAPLICACION = new Guid(reader["IDAPLICACION"].ToString());
            }
            // The entity is returned whether or not any optional column was found, so callers
            // cannot tell from the result which columns the query supplied.
            return entity;
        }
    }
}
