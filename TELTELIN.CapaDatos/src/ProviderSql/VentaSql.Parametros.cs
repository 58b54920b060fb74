/*
 * Moves sale data between entity objects and SQL Server. VentaSql's helpers bind a Venta's fields
 * as named command parameters and turn one report row into a ReporteVenta, while
 * VentaTransElectronicaSql reads electronic-transaction rows for a date range. Outgoing values
 * follow one rule: a null field, or a null or empty string, is sent as DBNull.Value so the column
 * becomes SQL NULL. Incoming values go the other way: each column is checked against DBNull.Value,
 * turned into text and parsed back into the property's type, so a NULL leaves the property at its
 * initial value. VentaTransElectronicaSql holds only a connection string and opens a new
 * connection per call, and its SELECT aliases are the exact names ToEntity reads, so the two must
 * change together.
 */
using System;
using TELTELIN.CapaDatos.Entities;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq.Expressions;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public partial class VentaSql
    {
        #region Métodos Privados
        /// <summary>
        /// Appends one named parameter per Venta field to qry's parameter collection, without
        /// opening a connection or executing anything; the SQL text qry carries must use these same
        /// @ names. AddWithValue infers each parameter's SQL type from the runtime type of the
        /// value, so a field's .NET type decides how it is sent. Nothing is cleared first, so a
        /// second call on the same command adds every name again.
        /// </summary>
        private static void ToSql(Venta item, ref SqlCommand qry, bool esRalveTiaHabilitado = false)
        {
            // Every block below has this shape: a value is bound as is, otherwise DBNull.Value is
            // bound, so the parameter always exists. Binding a C# null instead would leave the
            // parameter without a value, which SQL Server reports as a parameter that was not
            // supplied.
            if (item.FECHADEVENTA != null)
                qry.Parameters.AddWithValue("@FECHADEVENTA", item.FECHADEVENTA);
            else
                qry.Parameters.AddWithValue("@FECHADEVENTA", DBNull.Value);
            // String fields use String.IsNullOrEmpty rather than a null test, so an empty string
            // is also stored as NULL, not as ''; HORADEVENTA = "" reaches the database as NULL.
            if (!String.IsNullOrEmpty(item.HORADEVENTA))
                qry.Parameters.AddWithValue("@HORADEVENTA", item.HORADEVENTA);
            else
                qry.Parameters.AddWithValue("@HORADEVENTA", DBNull.Value);
            // Non-string fields are tested only for null, so a zero is kept: IDTIPODOC = 0 or
            // PORCDESC = 0 is bound as 0, not as NULL.
            if (item.IDTIPODOC != null)
                qry.Parameters.AddWithValue("@IDTIPODOC", item.IDTIPODOC);
            else
                qry.Parameters.AddWithValue("@IDTIPODOC", DBNull.Value);
            if (item.IDESTATUS != null)
                qry.Parameters.AddWithValue("@IDESTATUS", item.IDESTATUS);
            else
                qry.Parameters.AddWithValue("@IDESTATUS", DBNull.Value);
            if (item.IDCLIENTE != null)
                qry.Parameters.AddWithValue("@IDCLIENTE", item.IDCLIENTE);
            else
                qry.Parameters.AddWithValue("@IDCLIENTE", DBNull.Value);


            if (item.IDCAJERO != null)
                qry.Parameters.AddWithValue("@IDCAJERO", item.IDCAJERO);
            else
                qry.Parameters.AddWithValue("@IDCAJERO", DBNull.Value);
            if (!String.IsNullOrEmpty(item.FOLIO))
                qry.Parameters.AddWithValue("@FOLIO", item.FOLIO);
            else
                qry.Parameters.AddWithValue("@FOLIO", DBNull.Value);
            if (item.PORCDESC != null)
                qry.Parameters.AddWithValue("@PORCDESC", item.PORCDESC);
            else
                qry.Parameters.AddWithValue("@PORCDESC", DBNull.Value);
            if (item.IMPORTEDESC != null)
                qry.Parameters.AddWithValue("@IMPORTEDESC", item.IMPORTEDESC);
            else
                qry.Parameters.AddWithValue("@IMPORTEDESC", DBNull.Value);


            if (item.SUBTOTAL != null)
                qry.Parameters.AddWithValue("@SUBTOTAL", item.SUBTOTAL);
            else
                qry.Parameters.AddWithValue("@SUBTOTAL", DBNull.Value);
            if (item.TOTALIVA != null)
                qry.Parameters.AddWithValue("@TOTALIVA", item.TOTALIVA);
            else
                qry.Parameters.AddWithValue("@TOTALIVA", DBNull.Value);
            if (item.TOTAL != null)
                qry.Parameters.AddWithValue("@TOTAL", item.TOTAL);
            else
                qry.Parameters.AddWithValue("@TOTAL", DBNull.Value);
            if (item.TOTALOFERTA != null)
                qry.Parameters.AddWithValue("@TOTALOFERTA", item.TOTALOFERTA);
            else
                qry.Parameters.AddWithValue("@TOTALOFERTA", DBNull.Value);


            if (item.RECIBIDO != null)
                qry.Parameters.AddWithValue("@RECIBIDO", item.RECIBIDO);
            else
                qry.Parameters.AddWithValue("@RECIBIDO", DBNull.Value);
            if (item.FECHAIMPRE != null)
                qry.Parameters.AddWithValue("@FECHAIMPRE", item.FECHAIMPRE);
            else
                qry.Parameters.AddWithValue("@FECHAIMPRE", DBNull.Value);
            if (item.CANCELADO != null)
                qry.Parameters.AddWithValue("@CANCELADO", item.CANCELADO);
            else
                qry.Parameters.AddWithValue("@CANCELADO", DBNull.Value);
            if (item.FECHACANCELADO != null)
                qry.Parameters.AddWithValue("@FECHACANCELADO", item.FECHACANCELADO);
            else
                qry.Parameters.AddWithValue("@FECHACANCELADO", DBNull.Value);


            if (item.CORTEZ != null)
                qry.Parameters.AddWithValue("@CORTEZ", item.CORTEZ);
            else
                qry.Parameters.AddWithValue("@CORTEZ", DBNull.Value);
            if (!String.IsNullOrEmpty(item.CONDPAGO))
                qry.Parameters.AddWithValue("@CONDPAGO", item.CONDPAGO);
            else
                qry.Parameters.AddWithValue("@CONDPAGO", DBNull.Value);
            if (item.AFECTO != null)
                qry.Parameters.AddWithValue("@AFECTO", item.AFECTO);
            else
                qry.Parameters.AddWithValue("@AFECTO", DBNull.Value);
            if (!String.IsNullOrEmpty(item.SERIE))
                qry.Parameters.AddWithValue("@SERIE", item.SERIE);
            else
                qry.Parameters.AddWithValue("@SERIE", DBNull.Value);


            if (item.ANTICIPO != null)
                qry.Parameters.AddWithValue("@ANTICIPO", item.ANTICIPO);
            else
                qry.Parameters.AddWithValue("@ANTICIPO", DBNull.Value);
            if (item.SALDO != null)
                qry.Parameters.AddWithValue("@SALDO", item.SALDO);
            else
                qry.Parameters.AddWithValue("@SALDO", DBNull.Value);
            if (item.FECHACORTE != null)
                qry.Parameters.AddWithValue("@FECHACORTE", item.FECHACORTE);
            else
                qry.Parameters.AddWithValue("@FECHACORTE", DBNull.Value);
            if (item.IDFOLIO != null)
                qry.Parameters.AddWithValue("@IDFOLIO", item.IDFOLIO);
            else
                qry.Parameters.AddWithValue("@IDFOLIO", DBNull.Value);


            if (item.IDMONEDA != null)
                qry.Parameters.AddWithValue("@IDMONEDA", item.IDMONEDA);
            else
                qry.Parameters.AddWithValue("@IDMONEDA", DBNull.Value);
            if (item.FECHAENTREGA != null)
                qry.Parameters.AddWithValue("@FECHAENTREGA", item.FECHAENTREGA);
            else
                qry.Parameters.AddWithValue("@FECHAENTREGA", DBNull.Value);
            if (item.TOTAL1 != null)
                qry.Parameters.AddWithValue("@TOTAL1", item.TOTAL1);
            else
                qry.Parameters.AddWithValue("@TOTAL1", DBNull.Value);
            if (item.TOTALRETENCION1 != null)
                qry.Parameters.AddWithValue("@TOTALRETENCION1", item.TOTALRETENCION1);
            else
                qry.Parameters.AddWithValue("@TOTALRETENCION1", DBNull.Value);

            if (item.TOTALRETENCION2 != null)
                qry.Parameters.AddWithValue("@TOTALRETENCION2", item.TOTALRETENCION2);
            else
                qry.Parameters.AddWithValue("@TOTALRETENCION2", DBNull.Value);
            if (item.TOTALRETENCION3 != null)
                qry.Parameters.AddWithValue("@TOTALRETENCION3", item.TOTALRETENCION3);
            else
                qry.Parameters.AddWithValue("@TOTALRETENCION3", DBNull.Value);
            if (!String.IsNullOrEmpty(item.ETIQUETARETENCION1))
                qry.Parameters.AddWithValue("@ETIQUETARETENCION1", item.ETIQUETARETENCION1);
            else
                qry.Parameters.AddWithValue("@ETIQUETARETENCION1", DBNull.Value);
            if (!String.IsNullOrEmpty(item.ETIQUETARETENCION2))
                qry.Parameters.AddWithValue("@ETIQUETARETENCION2", item.ETIQUETARETENCION2);
            else
                qry.Parameters.AddWithValue("@ETIQUETARETENCION2", DBNull.Value);
            if (!String.IsNullOrEmpty(item.ETIQUETARETENCION3))
                qry.Parameters.AddWithValue("@ETIQUETARETENCION3", item.ETIQUETARETENCION3);
            else
                qry.Parameters.AddWithValue("@ETIQUETARETENCION3", DBNull.Value);
            if (item.IMPORTENOGRAVADO != null)
                qry.Parameters.AddWithValue("@IMPORTENOGRAVADO", item.IMPORTENOGRAVADO);
            else
                qry.Parameters.AddWithValue("@IMPORTENOGRAVADO", DBNull.Value);
            if (item.IMPORTEGRAVADO != null)
                qry.Parameters.AddWithValue("@IMPORTEGRAVADO", item.IMPORTEGRAVADO);
            else
                qry.Parameters.AddWithValue("@IMPORTEGRAVADO", DBNull.Value);
            if (item.DIASCREDITO != null)
                qry.Parameters.AddWithValue("@DIASCREDITO", item.DIASCREDITO);
            else
                qry.Parameters.AddWithValue("@DIASCREDITO", DBNull.Value);
            if (item.FECHAVENCIMIENTO != null)
                qry.Parameters.AddWithValue("@FECHAVENCIMIENTO", item.FECHAVENCIMIENTO);
            else
                qry.Parameters.AddWithValue("@FECHAVENCIMIENTO", DBNull.Value);
            if (!String.IsNullOrEmpty(item.NOTAALPIE1))
                qry.Parameters.AddWithValue("@NOTAALPIE1", item.NOTAALPIE1);
            else
                qry.Parameters.AddWithValue("@NOTAALPIE1", DBNull.Value);
            if (!String.IsNullOrEmpty(item.NOTAALPIE2))
                qry.Parameters.AddWithValue("@NOTAALPIE2", item.NOTAALPIE2);
            else
                qry.Parameters.AddWithValue("@NOTAALPIE2", DBNull.Value);
            if (!String.IsNullOrEmpty(item.NOTAALPIE3))
                qry.Parameters.AddWithValue("@NOTAALPIE3", item.NOTAALPIE3);
            else
                qry.Parameters.AddWithValue("@NOTAALPIE3", DBNull.Value);
            if (item.IDVENDEDOR != null)
                qry.Parameters.AddWithValue("@IDVENDEDOR", item.IDVENDEDOR);
            else
                qry.Parameters.AddWithValue("@IDVENDEDOR", DBNull.Value);
            if (item.EXPORTADA != null)
                qry.Parameters.AddWithValue("@EXPORTADA", item.EXPORTADA);
            else
                qry.Parameters.AddWithValue("@EXPORTADA", DBNull.Value);
            if (item.FECHAAFECTO != null)
                qry.Parameters.AddWithValue("@FECHAAFECTO", item.FECHAAFECTO);
            else
                qry.Parameters.AddWithValue("@FECHAAFECTO", DBNull.Value);
            if (item.TOTALISH != null)
                qry.Parameters.AddWithValue("@TOTALISH", item.TOTALISH);
            else
                qry.Parameters.AddWithValue("@TOTALISH", DBNull.Value);
            if (!String.IsNullOrEmpty(item.TIPODOC))
                qry.Parameters.AddWithValue("@TIPODOC", item.TIPODOC);
            else
                qry.Parameters.AddWithValue("@TIPODOC", DBNull.Value);
            if (item.IDFPAGO != null)
                qry.Parameters.AddWithValue("@IDFPAGO", item.IDFPAGO);
            else
                qry.Parameters.AddWithValue("@IDFPAGO", DBNull.Value);
            if (item.TOTALRETENCION4 != null)
                qry.Parameters.AddWithValue("@TOTALRETENCION4", item.TOTALRETENCION4);
            else
                qry.Parameters.AddWithValue("@TOTALRETENCION4", DBNull.Value);
            if (item.TOTALRETENCION5 != null)
                qry.Parameters.AddWithValue("@TOTALRETENCION5", item.TOTALRETENCION5);
            else
                qry.Parameters.AddWithValue("@TOTALRETENCION5", DBNull.Value);
            if (!String.IsNullOrEmpty(item.ETIQUETARETENCION4))
                qry.Parameters.AddWithValue("@ETIQUETARETENCION4", item.ETIQUETARETENCION4);
            else
                qry.Parameters.AddWithValue("@ETIQUETARETENCION4", DBNull.Value);
            if (!String.IsNullOrEmpty(item.ETIQUETARETENCION5))
                qry.Parameters.AddWithValue("@ETIQUETARETENCION5", item.ETIQUETARETENCION5);
            else
                qry.Parameters.AddWithValue("@ETIQUETARETENCION5", DBNull.Value);
            if (!String.IsNullOrEmpty(item.ETIVENTAGUARDADA))
                qry.Parameters.AddWithValue("@ETIVENTAGUARDADA", item.ETIVENTAGUARDADA);
            else
                qry.Parameters.AddWithValue("@ETIVENTAGUARDADA", DBNull.Value);
            if (item.TOTALIESPS != null)
                qry.Parameters.AddWithValue("@TOTALIESPS", item.TOTALIESPS);
            else
                qry.Parameters.AddWithValue("@TOTALIESPS", DBNull.Value);
            if (item.IDCLIENTEDESTINO != null)
                qry.Parameters.AddWithValue("@IDCLIENTEDESTINO", item.IDCLIENTEDESTINO);
            else
                qry.Parameters.AddWithValue("@IDCLIENTEDESTINO", DBNull.Value);
            if (item.FACTADESTINATARIO != null)
                qry.Parameters.AddWithValue("@FACTADESTINATARIO", item.FACTADESTINATARIO);
            else
                qry.Parameters.AddWithValue("@FACTADESTINATARIO", DBNull.Value);
            if (item.FACTURADO != null)
                qry.Parameters.AddWithValue("@FACTURADO", item.FACTURADO);
            else
                qry.Parameters.AddWithValue("@FACTURADO", DBNull.Value);
            if (item.TOTALRETENCION6 != null)
                qry.Parameters.AddWithValue("@TOTALRETENCION6", item.TOTALRETENCION6);
            else
                qry.Parameters.AddWithValue("@TOTALRETENCION6", DBNull.Value);
            if (!String.IsNullOrEmpty(item.ETIQUETARETENCION6))
                qry.Parameters.AddWithValue("@ETIQUETARETENCION6", item.ETIQUETARETENCION6);
            else
                qry.Parameters.AddWithValue("@ETIQUETARETENCION6", DBNull.Value);
            if (item.TOTALRETENCIONIVA != null)
                qry.Parameters.AddWithValue("@TOTALRETENCIONIVA", item.TOTALRETENCIONIVA);
            else
                qry.Parameters.AddWithValue("@TOTALRETENCIONIVA", DBNull.Value);
            if (item.IDVEHICULO != null)
                qry.Parameters.AddWithValue("@IDVEHICULO", item.IDVEHICULO);
            else
                qry.Parameters.AddWithValue("@IDVEHICULO", DBNull.Value);
            if (item.IDMECANICO != null)
                qry.Parameters.AddWithValue("@IDMECANICO", item.IDMECANICO);
            else
                qry.Parameters.AddWithValue("@IDMECANICO", DBNull.Value);
            if (item.MANODEOBRA != null)
                qry.Parameters.AddWithValue("@MANODEOBRA", item.MANODEOBRA);
            else
                qry.Parameters.AddWithValue("@MANODEOBRA", DBNull.Value);
            if (item.KILOMETRAJE != null)
                qry.Parameters.AddWithValue("@KILOMETRAJE", item.KILOMETRAJE);
            else
                qry.Parameters.AddWithValue("@KILOMETRAJE", DBNull.Value);
            if (item.FECHAPROXSERVICIO != null)
                qry.Parameters.AddWithValue("@FECHAPROXSERVICIO", item.FECHAPROXSERVICIO);
            else
                qry.Parameters.AddWithValue("@FECHAPROXSERVICIO", DBNull.Value);
            if (item.IDMESA != null)
                qry.Parameters.AddWithValue("@IDMESA", item.IDMESA);
            else
                qry.Parameters.AddWithValue("@IDMESA", DBNull.Value);
            if (item.IDMESERO != null)
                qry.Parameters.AddWithValue("@IDMESERO", item.IDMESERO);
            else
                qry.Parameters.AddWithValue("@IDMESERO", DBNull.Value);
            if (item.SUBTOTALANTSDESC != null)
                qry.Parameters.AddWithValue("@SUBTOTALANTSDESC", item.SUBTOTALANTSDESC);
            else
                qry.Parameters.AddWithValue("@SUBTOTALANTSDESC", DBNull.Value);
            if (item.ENTREGADO != null)
                qry.Parameters.AddWithValue("@ENTREGADO", item.ENTREGADO);
            else
                qry.Parameters.AddWithValue("@ENTREGADO", DBNull.Value);
            if (item.FECHAENTREGADO != null)
                qry.Parameters.AddWithValue("@FECHAENTREGADO", item.FECHAENTREGADO);
            else
                qry.Parameters.AddWithValue("@FECHAENTREGADO", DBNull.Value);
            if (item.ESTATUSORDEN != null)
                qry.Parameters.AddWithValue("@ESTATUSORDEN", item.ESTATUSORDEN);
            else
                qry.Parameters.AddWithValue("@ESTATUSORDEN", DBNull.Value);
            if (item.IDMEDICO != null)
                qry.Parameters.AddWithValue("@IDMEDICO", item.IDMEDICO);
            else
                qry.Parameters.AddWithValue("@IDMEDICO", DBNull.Value);
            if (item.IDARTICULO != null)
                qry.Parameters.AddWithValue("@IDARTICULO", item.IDARTICULO);
            else
                qry.Parameters.AddWithValue("@IDARTICULO", DBNull.Value);
            if (!String.IsNullOrEmpty(item.CONTRASENIA))
                qry.Parameters.AddWithValue("@CONTRASENIA", item.CONTRASENIA);
            else
                qry.Parameters.AddWithValue("@CONTRASENIA", DBNull.Value);
            if (item.IDFACTURO != null)
                qry.Parameters.AddWithValue("@IDFACTURO", item.IDFACTURO);
            else
                qry.Parameters.AddWithValue("@IDFACTURO", DBNull.Value);
            if (!String.IsNullOrEmpty(item.TIPOPROCESO))
                qry.Parameters.AddWithValue("@TIPOPROCESO", item.TIPOPROCESO);
            else
                qry.Parameters.AddWithValue("@TIPOPROCESO", DBNull.Value);
            if (!String.IsNullOrEmpty(item.TIPOCOMITE))
                qry.Parameters.AddWithValue("@TIPOCOMITE", item.TIPOCOMITE);
            else
                qry.Parameters.AddWithValue("@TIPOCOMITE", DBNull.Value);
            if (!String.IsNullOrEmpty(item.INEIDCONTABILIDAD))
                qry.Parameters.AddWithValue("@INEIDCONTABILIDAD", item.INEIDCONTABILIDAD);
            else
                qry.Parameters.AddWithValue("@INEIDCONTABILIDAD", DBNull.Value);
            if (item.METODOPAGO != null)
                qry.Parameters.AddWithValue("@METODOPAGO", item.METODOPAGO);
            else
                qry.Parameters.AddWithValue("@METODOPAGO", DBNull.Value);
            if (item.IDUSOCFDI != null)
                qry.Parameters.AddWithValue("@IDUSOCFDI", item.IDUSOCFDI);
            else
                qry.Parameters.AddWithValue("@IDUSOCFDI", DBNull.Value);
            if (item.IDTIPORELACIONCFDI != null)
                qry.Parameters.AddWithValue("@IDTIPORELACIONCFDI", item.IDTIPORELACIONCFDI);
            else
                qry.Parameters.AddWithValue("@IDTIPORELACIONCFDI", DBNull.Value);

            // IDSUCURSAL and IDAPLICACION are bound only when the flag is true. With the default
            // false these two names are absent from the collection, so SQL text that references
            // them needs a call with the flag set, and text used with false must not reference
            // them.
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
        /// Builds one ReporteVenta from the reader's current row; the caller must already have
        /// moved the reader onto a row with Read. The five amount columns are read with no presence
        /// check, so a result set lacking any of them makes the indexer throw
        /// IndexOutOfRangeException. The remaining columns are optional and are read only when
        /// Helpers.HasColumn reports them.
        /// </summary>
        private static ReporteVenta ToEntityRepVenta(SqlDataReader reader)
        {
            // A fresh object per row, so every property not set below keeps the value a new
            // ReporteVenta starts with.
            var reporteVenta = new ReporteVenta();

            // Each value is formatted to text and parsed back; ToString and decimal.Parse both use
            // the current culture, so the round trip holds while the culture stays the same, e.g.
            // 1234.5 written as "1234,5" under a comma-decimal culture parses back to 1234.5.
            if (reader["SUBTOTAL"] != DBNull.Value)
                reporteVenta.SUBTOTAL = decimal.Parse(reader["SUBTOTAL"].ToString());
            if (reader["TOTAL"] != DBNull.Value)
                reporteVenta.TOTAL = decimal.Parse(reader["TOTAL"].ToString());
            if (reader["COSTO"] != DBNull.Value)
                reporteVenta.COSTO = decimal.Parse(reader["COSTO"].ToString());
            if (reader["TOTALIVA"] != DBNull.Value)
                reporteVenta.TOTALIVA = decimal.Parse(reader["TOTALIVA"].ToString());
            if (reader["TOTALIESPS"] != DBNull.Value)
                reporteVenta.TOTALIESPS = decimal.Parse(reader["TOTALIESPS"].ToString());

            // The outer test checks that the column exists and the inner one that it is not NULL;
            // both must pass, which lets one mapper serve result sets that carry different subsets
            // of these columns.
            if (Helpers.HasColumn(reader, "IDSUCURSAL"))
                if (reader["IDSUCURSAL"] != DBNull.Value)
                    reporteVenta.IDSUCURSAL = int.Parse(reader["IDSUCURSAL"].ToString());
            if (Helpers.HasColumn(reader, "NOMBRE"))
                if (reader["NOMBRE"] != DBNull.Value)
                    reporteVenta.NOMBRE = reader["NOMBRE"].ToString();
            // The default DateTime text keeps date and time only to the second, so any fraction of
            // a second is lost in this round trip.
            if (Helpers.HasColumn(reader, "FECHADEVENTA"))
                if (reader["FECHADEVENTA"] != DBNull.Value)
                    reporteVenta.FECHADEVENTA = DateTime.Parse(reader["FECHADEVENTA"].ToString());
            if (Helpers.HasColumn(reader, "YYYY"))
                if (reader["YYYY"] != DBNull.Value)
                    reporteVenta.YYYY = int.Parse(reader["YYYY"].ToString());
            if (Helpers.HasColumn(reader, "MM"))
                if (reader["MM"] != DBNull.Value)
                    reporteVenta.MM = int.Parse(reader["MM"].ToString());
            // Kept as the column's text, with no parsing, unlike the numeric and date columns
            // around it.
            if (Helpers.HasColumn(reader, "FECHADEVENTAMMES"))
                if (reader["FECHADEVENTAMMES"] != DBNull.Value)
                    reporteVenta.FECHADEVENTAMMES = reader["FECHADEVENTAMMES"].ToString();
            // int.Parse rejects text with a decimal part, so a count returned as "12" parses while
            // "12.0" throws FormatException.
            if (Helpers.HasColumn(reader, "NUMERODEVENTAS"))
                if (reader["NUMERODEVENTAS"] != DBNull.Value)
                    reporteVenta.NUMERODEVENTAS = int.Parse(reader["NUMERODEVENTAS"].ToString());
            if (Helpers.HasColumn(reader, "PROMEDIOTICKET"))
                if (reader["PROMEDIOTICKET"] != DBNull.Value)
                    reporteVenta.PROMEDIOTICKET = decimal.Parse(reader["PROMEDIOTICKET"].ToString());
            if (Helpers.HasColumn(reader, "IDDEPARTAMENTO"))
                if (reader["IDDEPARTAMENTO"] != DBNull.Value)
                    reporteVenta.IDDEPARTAMENTO = int.Parse(reader["IDDEPARTAMENTO"].ToString());
            if (Helpers.HasColumn(reader, "DESCRIPCION"))
                if (reader["DESCRIPCION"] != DBNull.Value)
                    reporteVenta.DESCRIPCION = reader["DESCRIPCION"].ToString();

            return reporteVenta;
        }
        #endregion
        /// <summary>
        /// Property bag with no behavior: the decimal and int members start at zero and the strings
        /// at null until set.
        /// </summary>
        public class Anticipo
        {
            public string FormaPago { get; set; }
            public string CondicionDePago { get; set; }
            public decimal SubTotal { get; set; }
            public decimal IVATotal { get; set; }
            public decimal Total { get; set; }
            public int IDFPAGOANTICIPO { get; set; }
            public string CONDPAGO { get; set; }
            public decimal ImporteAnticipo { get; set; }
            public int Cantidad { get; set; }
        }
    }
    /// <summary>
    /// Reads electronic-transaction rows tied to sale lines. An instance carries no open connection
    /// between calls; each GetAllFromPeriod call connects, reads and closes on its own.
    /// </summary>
    public class VentaTransElectronicaSql
    {
        #region Atributos
        /// <summary>
        /// The only state; every call builds its own SqlConnection from it.
        /// </summary>
        private string connString { get; set; }
        #endregion
        public VentaTransElectronicaSql(string connectionString)
        {
            // Stored without checking. A malformed string first fails when GetAllFromPeriod
            // creates its SqlConnection inside the try, where the error is caught and an empty
            // list comes back.
            connString = connectionString;
        }
        #region Métodos Públicos
        /// <summary>
        /// Returns one VentaTransElectronica per row whose status equals idStatus (2 when omitted)
        /// and whose sale date falls between the two days, both ends inclusive. Rows come in
        /// whatever order the server returns them, since the query has no ORDER BY.
        /// </summary>
        public List<VentaTransElectronica> GetAllFromPeriod(DateTime fechaInicio, DateTime fechaFin, int idStatus = 2)
        {
            // Declared outside the try so the success path and the catch share one list and the
            // single return below hands it back.
            List<VentaTransElectronica> lstVTE = new List<VentaTransElectronica>();

            try
            {
                // The using block disposes the connection when the block ends, including when an
                // exception jumps to the catch.
                using (SqlConnection connection = new SqlConnection(connString))
                {
                    // The joins run from TBAVENTATE through IDVENTAART to the sale line, its
                    // product, the sale and the product's TBACATTE row. Although every join is
                    // LEFT, the WHERE test on V.FECHADEVENTA drops rows with no matching sale,
                    // because a NULL date fails both comparisons. Rows whose product has no
                    // TBACATTE row stay, with PRODUCTO and MONTO NULL. CTE.NOMBRE is aliased
                    // PRODUCTO, the name ToEntity reads.
                    var qry = new SqlCommand($"SELECT VR.IDVENTATE, VR.IDTRANSACCION, VR.IDVENTAART, VR.IDESTATUS, VR.IMPORTE, VR.INFOADICIONAL1, VR.INFOADICIONAL2, VR.INFOADICIONAL3, VR.NOAUTORIZACION, VR.CODIGORESPUESTA, VR.MENSAJERESPUESTA, VR.INFOLEGAL, VR.REFERENCIA1, VR.REFERENCIA2, VR.REFERENCIA3, V.FECHADEVENTA, V.HORADEVENTA, CTE.NOMBRE PRODUCTO, CTE.MONTO FROM TBAVENTATE VR LEFT JOIN TBAVENTAART VA ON VA.IDVENTAART = VR.IDVENTAART LEFT JOIN TBAPRODUCTO P ON P.IDPRODUCTO = VA.IDPRODUCTO LEFT JOIN TBAVENTA V ON V.IDVENTA = VA.IDVENTA LEFT JOIN TBACATTE CTE ON CTE.IDCATTE = P.IDCATTE WHERE VR.IDESTATUS = @IDESTATUS AND V.FECHADEVENTA >= @FECHAINICIO AND V.FECHADEVENTA <= @FECHAFIN", connection);

                    // Values travel as parameters, never spliced into the SQL text, so the
                    // statement text is the same for every period and status.
                    qry.Parameters.AddWithValue("@IDESTATUS", idStatus);
                    // Both bounds are cut to midnight with .Date, so a fechaFin holding 18:00 is
                    // sent as 00:00 of that day; if FECHADEVENTA carries a time of day, sales
                    // after midnight on the last day fail the <= test.
                    qry.Parameters.AddWithValue("@FECHAINICIO", fechaInicio.Date);
                    qry.Parameters.AddWithValue("@FECHAFIN", fechaFin.Date);

                    // Opened only after the command and its parameters are ready; nothing before
                    // this line needs the server.
                    connection.Open();

                    // The reader moves forward only, one row per Read, over the result of the
                    // query just bound.
                    SqlDataReader reader = qry.ExecuteReader();
                    while (reader.Read())
                    {
                        // ToEntity reads the row the last Read moved to, so each row is mapped
                        // before the next Read replaces it.
                        lstVTE.Add(ToEntity(reader));
                    }
                }
            } catch(Exception ex)
            {
                // Any failure is swallowed here, whether it is opening the connection, running the
                // query or parsing a row. The method then returns an empty list, discarding any
                // rows read before the failure. Callers cannot tell an empty period from an error.
                Console.Write(ex.Message);
                lstVTE.Clear();
            }
            

            // On success the list holds one item per returned row, or none when no row matched.
            return lstVTE;
        }
        #endregion
        #region Métodos Privados
        /// <summary>
        /// Maps the reader's current row to a new VentaTransElectronica by column name, so it works
        /// only on result sets carrying every column of GetAllFromPeriod's SELECT list; an absent
        /// name makes the indexer throw. Apart from IDVENTATE, a NULL column leaves its property
        /// unset.
        /// </summary>
        public VentaTransElectronica ToEntity(SqlDataReader reader)
        {
            var item = new VentaTransElectronica();

            // The one column parsed without a DBNull check: a NULL turns into an empty string,
            // int.Parse throws FormatException, and under GetAllFromPeriod that exception ends the
            // read with an empty result.
            item.IDVENTATE = int.Parse(reader["IDVENTATE"].ToString());
            // The integer columns go through int.Parse on their text, so they must come back as
            // whole numbers; "5" parses, "5.00" throws FormatException.
            if (reader["IDTRANSACCION"] != DBNull.Value)
                item.IDTRANSACCION = int.Parse(reader["IDTRANSACCION"].ToString());
            if (reader["IDVENTAART"] != DBNull.Value)
                item.IDVENTAART = int.Parse(reader["IDVENTAART"].ToString());
            if (reader["IDESTATUS"] != DBNull.Value)
                item.IDESTATUS = int.Parse(reader["IDESTATUS"].ToString());
            // Converted to double, not decimal, through current-culture text; 10.5 formatted as
            // "10,5" under a comma-decimal culture parses back to 10.5 only because Parse uses
            // that same culture.
            if (reader["IMPORTE"] != DBNull.Value)
                item.IMPORTE = double.Parse(reader["IMPORTE"].ToString());
            if (reader["INFOADICIONAL1"] != DBNull.Value)
                item.INFOADICIONAL1 = reader["INFOADICIONAL1"].ToString();
            if (reader["INFOADICIONAL2"] != DBNull.Value)
                item.INFOADICIONAL2 = reader["INFOADICIONAL2"].ToString();
            if (reader["INFOADICIONAL3"] != DBNull.Value)
                item.INFOADICIONAL3 = reader["INFOADICIONAL3"].ToString();
            if (reader["NOAUTORIZACION"] != DBNull.Value)
                item.NOAUTORIZACION = reader["NOAUTORIZACION"].ToString();
            if (reader["CODIGORESPUESTA"] != DBNull.Value)
                item.CODIGORESPUESTA = reader["CODIGORESPUESTA"].ToString();
            if (reader["MENSAJERESPUESTA"] != DBNull.Value)
                item.MENSAJERESPUESTA = reader["MENSAJERESPUESTA"].ToString();
            if (reader["INFOLEGAL"] != DBNull.Value)
                item.INFOLEGAL = reader["INFOLEGAL"].ToString();
            if (reader["REFERENCIA1"] != DBNull.Value)
                item.REFERENCIA1 = reader["REFERENCIA1"].ToString();
            if (reader["REFERENCIA2"] != DBNull.Value)
                item.REFERENCIA2 = reader["REFERENCIA2"].ToString();
            if (reader["REFERENCIA3"] != DBNull.Value)
                item.REFERENCIA3 = reader["REFERENCIA3"].ToString();
            // The default DateTime text keeps time only to the second, so a fraction of a second
            // in the column is dropped here.
            if (reader["FECHADEVENTA"] != DBNull.Value)
                item.FECHADEVENTA = DateTime.Parse(reader["FECHADEVENTA"].ToString());
            // The column's text must match hh:mm tt exactly: a 12-hour hour, a colon, minutes, a
            // space and the current culture's AM or PM designator. The text has no date, so
            // ParseExact fills in the current date; "03:45 PM" becomes 15:45 on the day the code
            // runs. A 24-hour value such as "15:45" throws FormatException.
            if (reader["HORADEVENTA"] != DBNull.Value)
                item.HORADEVENTA = DateTime.ParseExact(reader["HORADEVENTA"].ToString(), "hh:mm tt", CultureInfo.CurrentCulture);
            // Comes from the alias of CTE.NOMBRE, and is NULL, so left unset, when the product has
            // no TBACATTE row.
            if (reader["PRODUCTO"] != DBNull.Value)
                item.PRODUCTO = reader["PRODUCTO"].ToString();
            // Same culture-bound text round trip into double as IMPORTE above; NULL under the same
            // condition as PRODUCTO.
            if (reader["MONTO"] != DBNull.Value)
                item.MONTO = double.Parse(reader["MONTO"].ToString());
            // A new object per call; nothing is cached between rows.
            return item;
        }
        #endregion
    }
    
}
