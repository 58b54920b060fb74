/*
 * Builds one Sistema object from the row a SqlDataReader is currently positioned on, copying each
 * named column into the property of the same name. ToEntity is the only member here, and it keeps
 * no state between calls, so it can be called inside any query loop once Read has returned true.
 * Every column is fetched by name, so the statements do not depend on column order, but every
 * listed name must be present in the result set. Values other than text are turned into their
 * string form and parsed back into the property's type, and any failed parse ends the mapping with
 * an exception instead of returning a partly filled object.
 */
using TELTELIN.CapaDatos.Entities;
using System;
using System.Data.SqlClient;
using System.Data.SqlTypes;

namespace TELTELIN.CapaDatos
{
    public partial class SistemaSql
    {
        /// <summary>
        /// Maps only the current row and never calls Read or Close, so the caller owns the cursor
        /// position and the reader's lifetime. Calling it before a successful Read, or after Read
        /// has returned false, makes the first column access throw InvalidOperationException.
        /// Because every access goes through the string indexer, a column left out of the SELECT
        /// raises IndexOutOfRangeException at the line that names it, and a null reader fails with
        /// NullReferenceException on the first access.
        /// </summary>
        public static Sistema ToEntity(SqlDataReader reader)
        {
            // A new object is created on each call, so two rows mapped in the same loop never
            // share state through it. Properties whose columns turn out to be NULL are never
            // written by this method and keep whatever value the Sistema type itself gives them on
            // construction.
            Sistema entity = new Sistema();

            // IDSISTEMA is the one column read without a DBNull check. If it were NULL,
            // DBNull.Value.ToString() yields an empty string and int.Parse throws FormatException,
            // so the query has to return a non-NULL value here on every row. A stored 7 travels as
            // the text "7" and comes back as 7.
            entity.IDSISTEMA = int.Parse(reader["IDSISTEMA"].ToString());
            
            // Every remaining line follows one pattern: look the column up, compare the boxed
            // value with DBNull.Value by reference, and only if it differs look it up a second
            // time and convert it. The reference comparison works because DBNull.Value is a single
            // shared instance that the reader returns for every SQL NULL. For text columns
            // ToString on a string gives back the same text, so an empty but non-NULL value
            // arrives as an empty string, while a NULL leaves the property untouched.
            if (reader["NOMBRE"] != DBNull.Value) entity.NOMBRE = reader["NOMBRE"].ToString();
            if (reader["DOMICILIO"] != DBNull.Value) entity.DOMICILIO=reader["DOMICILIO"].ToString();
            if (reader["SMTPSERVIDOR"] != DBNull.Value) entity.SMTPSERVIDOR=reader["SMTPSERVIDOR"].ToString();
            // SMTPPUERTO is copied as text, unlike the numeric columns further down, so no digit
            // or range check happens in this method; whatever characters the column holds reach
            // the entity unchanged.
            if (reader["SMTPPUERTO"] != DBNull.Value) entity.SMTPPUERTO=reader["SMTPPUERTO"].ToString();
            if (reader["SMTPCORREO"] != DBNull.Value) entity.SMTPCORREO=reader["SMTPCORREO"].ToString();
            // The lookup key for this column contains the letter Ñ, so the result set must expose
            // a column whose name carries that same letter; a column spelled with a plain N would
            // not match and the access would throw IndexOutOfRangeException.
            if (reader["SMTPCONTRASEÑA"] != DBNull.Value) entity.SMTPCONTRASEÑA=reader["SMTPCONTRASEÑA"].ToString();
            if (reader["EMAIL"] != DBNull.Value) entity.EMAIL=reader["EMAIL"].ToString();
            if (reader["RUTA"] != DBNull.Value) entity.RUTA=reader["RUTA"].ToString();
            // From here the header lines come in pairs: a text column copied as is, followed by a
            // companion column converted with short.Parse. Each member of a pair has its own null
            // check, so a row can fill the text while the companion keeps its initial value, or
            // the reverse.
            if (reader["TICKETENC1"] != DBNull.Value) entity.TICKETENC1=reader["TICKETENC1"].ToString();
            // short.Parse reads the value's text under the current culture and accepts only whole
            // numbers from -32768 to 32767. A stored 1 becomes 1 and a stored 40000 throws
            // OverflowException. If the column were a bit type, its text would be "True" or
            // "False", which short.Parse rejects with FormatException, so every column converted
            // this way must hold an integer type.
            if (reader["TICKETENC1IZQ"] != DBNull.Value) entity.TICKETENC1IZQ=short.Parse(reader["TICKETENC1IZQ"].ToString());
            if (reader["TICKETENC2"] != DBNull.Value) entity.TICKETENC2=reader["TICKETENC2"].ToString();
            if (reader["TICKETENC2IZQ"] != DBNull.Value) entity.TICKETENC2IZQ=short.Parse(reader["TICKETENC2IZQ"].ToString());
            if (reader["TICKETENC3"] != DBNull.Value) entity.TICKETENC3=reader["TICKETENC3"].ToString();
            if (reader["TICKETENC3IZQ"] != DBNull.Value) entity.TICKETENC3IZQ=short.Parse(reader["TICKETENC3IZQ"].ToString());
            if (reader["TICKETENC4"] != DBNull.Value) entity.TICKETENC4=reader["TICKETENC4"].ToString();
            if (reader["TICKETENC4IZQ"] != DBNull.Value) entity.TICKETENC4IZQ=short.Parse(reader["TICKETENC4IZQ"].ToString());
            if (reader["TICKETENC5"] != DBNull.Value) entity.TICKETENC5=reader["TICKETENC5"].ToString();
            if (reader["TICKETENC5IZQ"] != DBNull.Value) entity.TICKETENC5IZQ=short.Parse(reader["TICKETENC5IZQ"].ToString());
            if (reader["TICKETENC6"] != DBNull.Value) entity.TICKETENC6=reader["TICKETENC6"].ToString();
            if (reader["TICKETENC6IZQ"] != DBNull.Value) entity.TICKETENC6IZQ=short.Parse(reader["TICKETENC6IZQ"].ToString());
            // The footer lines repeat the six-pair layout used for the header lines, with the same
            // separate null checks and the same short range limit on each companion column, so the
            // same rules about overflow and bit columns apply to all twelve of these lines.
            if (reader["TICKETPIE1"] != DBNull.Value) entity.TICKETPIE1=reader["TICKETPIE1"].ToString();
            if (reader["TICKETPIE1IZQ"] != DBNull.Value) entity.TICKETPIE1IZQ=short.Parse(reader["TICKETPIE1IZQ"].ToString());
            if (reader["TICKETPIE2"] != DBNull.Value) entity.TICKETPIE2=reader["TICKETPIE2"].ToString();
            if (reader["TICKETPIE2IZQ"] != DBNull.Value) entity.TICKETPIE2IZQ=short.Parse(reader["TICKETPIE2IZQ"].ToString());
            if (reader["TICKETPIE3"] != DBNull.Value) entity.TICKETPIE3=reader["TICKETPIE3"].ToString();
            if (reader["TICKETPIE3IZQ"] != DBNull.Value) entity.TICKETPIE3IZQ=short.Parse(reader["TICKETPIE3IZQ"].ToString());
            if (reader["TICKETPIE4"] != DBNull.Value) entity.TICKETPIE4=reader["TICKETPIE4"].ToString();
            if (reader["TICKETPIE4IZQ"] != DBNull.Value) entity.TICKETPIE4IZQ=short.Parse(reader["TICKETPIE4IZQ"].ToString());
            if (reader["TICKETPIE5"] != DBNull.Value) entity.TICKETPIE5=reader["TICKETPIE5"].ToString();
            if (reader["TICKETPIE5IZQ"] != DBNull.Value) entity.TICKETPIE5IZQ=short.Parse(reader["TICKETPIE5IZQ"].ToString());
            if (reader["TICKETPIE6"] != DBNull.Value) entity.TICKETPIE6=reader["TICKETPIE6"].ToString();
            if (reader["TICKETPIE6IZQ"] != DBNull.Value) entity.TICKETPIE6IZQ=short.Parse(reader["TICKETPIE6IZQ"].ToString());
            // int.Parse accepts values from -2147483648 to 2147483647; a bigint column holding a
            // larger number throws OverflowException. A stored 1500 arrives as "1500" and becomes
            // 1500. This method only reads the counter into the entity; nothing here increments it
            // or writes it back.
            if (reader["FOLIOTICKET"] != DBNull.Value) entity.FOLIOTICKET=int.Parse(reader["FOLIOTICKET"].ToString());
            if (reader["CONFIRTICKET"] != DBNull.Value) entity.CONFIRTICKET=short.Parse(reader["CONFIRTICKET"].ToString());
            // The decimal value is written out as text with the current culture and parsed back on
            // the same thread with that same culture, so the decimal separator produced by
            // ToString is the one decimal.Parse expects. A stored 12.50 round-trips as 12.50,
            // keeping its scale, and no binary rounding takes place.
            if (reader["CONFIRIMPORTE"] != DBNull.Value) entity.CONFIRIMPORTE=decimal.Parse(reader["CONFIRIMPORTE"].ToString());
            // Each image column opens a group of seven lines: the text value, four floats and two
            // shorts. Every line in the group has its own null check, so a row can fill the text
            // while leaving some of the numbers at their initial values.
            if (reader["IMAGEN1"] != DBNull.Value) entity.IMAGEN1=reader["IMAGEN1"].ToString();
            // float.Parse rebuilds a single-precision value from the column's text. If the column
            // is a SQL real, the provider returns a float whose text round-trips exactly. If the
            // column holds a double, the text carries more digits than a float keeps, so the
            // result is rounded to single precision; for example 0.1234567891 ends up as about
            // 0.1234568.
            if (reader["IMAGEN1POSV"] != DBNull.Value) entity.IMAGEN1POSV=float.Parse(reader["IMAGEN1POSV"].ToString());
            if (reader["IMAGEN1POSH"] != DBNull.Value) entity.IMAGEN1POSH=float.Parse(reader["IMAGEN1POSH"].ToString());
            if (reader["IMAGEN1ALTO"] != DBNull.Value) entity.IMAGEN1ALTO=float.Parse(reader["IMAGEN1ALTO"].ToString());
            if (reader["IMAGEN1ANCHO"] != DBNull.Value) entity.IMAGEN1ANCHO=float.Parse(reader["IMAGEN1ANCHO"].ToString());
            if (reader["IMAGEN1ACTIVO"] != DBNull.Value) entity.IMAGEN1ACTIVO=short.Parse(reader["IMAGEN1ACTIVO"].ToString());
            if (reader["IMAGEN1REP"] != DBNull.Value) entity.IMAGEN1REP=short.Parse(reader["IMAGEN1REP"].ToString());
            // The IMAGEN2 group repeats the IMAGEN1 group column for column, and IMAGEN3 repeats
            // it again; a column added to one group is read for that group only, because each line
            // names its column explicitly.
            if (reader["IMAGEN2"] != DBNull.Value) entity.IMAGEN2=reader["IMAGEN2"].ToString();
            if (reader["IMAGEN2POSV"] != DBNull.Value) entity.IMAGEN2POSV=float.Parse(reader["IMAGEN2POSV"].ToString());
            if (reader["IMAGEN2POSH"] != DBNull.Value) entity.IMAGEN2POSH=float.Parse(reader["IMAGEN2POSH"].ToString());
            if (reader["IMAGEN2ALTO"] != DBNull.Value) entity.IMAGEN2ALTO=float.Parse(reader["IMAGEN2ALTO"].ToString());
            if (reader["IMAGEN2ANCHO"] != DBNull.Value) entity.IMAGEN2ANCHO=float.Parse(reader["IMAGEN2ANCHO"].ToString());
            if (reader["IMAGEN2ACTIVO"] != DBNull.Value) entity.IMAGEN2ACTIVO=short.Parse(reader["IMAGEN2ACTIVO"].ToString());
            if (reader["IMAGEN2REP"] != DBNull.Value) entity.IMAGEN2REP=short.Parse(reader["IMAGEN2REP"].ToString());
            if (reader["IMAGEN3"] != DBNull.Value) entity.IMAGEN3=reader["IMAGEN3"].ToString();
            if (reader["IMAGEN3POSV"] != DBNull.Value) entity.IMAGEN3POSV=float.Parse(reader["IMAGEN3POSV"].ToString());
            if (reader["IMAGEN3POSH"] != DBNull.Value) entity.IMAGEN3POSH=float.Parse(reader["IMAGEN3POSH"].ToString());
            if (reader["IMAGEN3ALTO"] != DBNull.Value) entity.IMAGEN3ALTO=float.Parse(reader["IMAGEN3ALTO"].ToString());
            if (reader["IMAGEN3ANCHO"] != DBNull.Value) entity.IMAGEN3ANCHO=float.Parse(reader["IMAGEN3ANCHO"].ToString());
            if (reader["IMAGEN3ACTIVO"] != DBNull.Value) entity.IMAGEN3ACTIVO=short.Parse(reader["IMAGEN3ACTIVO"].ToString());
            if (reader["IMAGEN3REP"] != DBNull.Value) entity.IMAGEN3REP=short.Parse(reader["IMAGEN3REP"].ToString());
            // The IMAGENRPT group reads the same text, position and size columns as the numbered
            // groups, plus an ACTIVO column, but it has no REP column, so six values are read here
            // instead of seven.
            if (reader["IMAGENRPT"] != DBNull.Value) entity.IMAGENRPT=reader["IMAGENRPT"].ToString();
            if (reader["IMAGENRPTPOSV"] != DBNull.Value) entity.IMAGENRPTPOSV=float.Parse(reader["IMAGENRPTPOSV"].ToString());
            if (reader["IMAGENRPTPOSH"] != DBNull.Value) entity.IMAGENRPTPOSH=float.Parse(reader["IMAGENRPTPOSH"].ToString());
            if (reader["IMAGENRPTALTO"] != DBNull.Value) entity.IMAGENRPTALTO=float.Parse(reader["IMAGENRPTALTO"].ToString());
            if (reader["IMAGENRPTANCHO"] != DBNull.Value) entity.IMAGENRPTANCHO=float.Parse(reader["IMAGENRPTANCHO"].ToString());
            if (reader["IMAGENRPTACTIVO"] != DBNull.Value) entity.IMAGENRPTACTIVO=short.Parse(reader["IMAGENRPTACTIVO"].ToString());
            if (reader["LICENCIA"] != DBNull.Value) entity.LICENCIA=reader["LICENCIA"].ToString();
            // NOLICENCIAS is converted with int.Parse, so a text column holding digits also works,
            // but any non-digit text, including an empty string, throws FormatException even
            // though the column is not NULL.
            if (reader["NOLICENCIAS"] != DBNull.Value) entity.NOLICENCIAS=int.Parse(reader["NOLICENCIAS"].ToString());
            if (reader["FOLIORECETA"] != DBNull.Value) entity.FOLIORECETA=int.Parse(reader["FOLIORECETA"].ToString());
            // These identifiers are stored on the entity as plain ints. No lookup into other
            // tables happens here, so the entity holds only the key values and any related rows
            // have to be loaded elsewhere.
            if (reader["IDCOLONIA"] != DBNull.Value) entity.IDCOLONIA=int.Parse(reader["IDCOLONIA"].ToString());
            if (reader["IDPOBLACION"] != DBNull.Value) entity.IDPOBLACION=int.Parse(reader["IDPOBLACION"].ToString());
            if (reader["IDMUNICIPIO"] != DBNull.Value) entity.IDMUNICIPIO=int.Parse(reader["IDMUNICIPIO"].ToString());
            if (reader["IDESTADO"] != DBNull.Value) entity.IDESTADO=int.Parse(reader["IDESTADO"].ToString());
            if (reader["RFC"] != DBNull.Value) entity.RFC=reader["RFC"].ToString();
            if (reader["TELEFONO"] != DBNull.Value) entity.TELEFONO=reader["TELEFONO"].ToString();
            if (reader["NOEXTERIOR"] != DBNull.Value) entity.NOEXTERIOR=reader["NOEXTERIOR"].ToString();
            if (reader["NOINTERIOR"] != DBNull.Value) entity.NOINTERIOR=reader["NOINTERIOR"].ToString();
            // CP is parsed as an int, so a value kept in a text column with leading zeros loses
            // them: "01234" becomes 1234. A numeric column has no leading zeros to lose, and the
            // entity can only hold the number.
            if (reader["CP"] != DBNull.Value) entity.CP=int.Parse(reader["CP"].ToString());
            if (reader["PAIS"] != DBNull.Value) entity.PAIS=reader["PAIS"].ToString();
            if (reader["SERIE"] != DBNull.Value) entity.SERIE=reader["SERIE"].ToString();
            // The first, last, next and warning folio columns are read independently; no ordering
            // between them is enforced here, so the entity accepts a next value outside the
            // first-to-last range exactly as stored.
            if (reader["FOLIOINICIAL"] != DBNull.Value) entity.FOLIOINICIAL=int.Parse(reader["FOLIOINICIAL"].ToString());
            if (reader["FOLIOFINAL"] != DBNull.Value) entity.FOLIOFINAL=int.Parse(reader["FOLIOFINAL"].ToString());
            if (reader["FOLIOSIGUIENTE"] != DBNull.Value) entity.FOLIOSIGUIENTE=int.Parse(reader["FOLIOSIGUIENTE"].ToString());
            if (reader["FOLIOAVISAR"] != DBNull.Value) entity.FOLIOAVISAR=int.Parse(reader["FOLIOAVISAR"].ToString());
            if (reader["NOAPROBACION"] != DBNull.Value) entity.NOAPROBACION=int.Parse(reader["NOAPROBACION"].ToString());
            // The date goes through DateTime.ToString and DateTime.Parse under the same current
            // culture. The default text form prints whole seconds only, so fractional seconds are
            // dropped: a stored 10:15:30.750 comes back as 10:15:30. A date-only column arrives as
            // midnight of that day.
            if (reader["FECHAAPROBACION"] != DBNull.Value) entity.FECHAAPROBACION=DateTime.Parse(reader["FECHAAPROBACION"].ToString());
            if (reader["LEYENDA1"] != DBNull.Value) entity.LEYENDA1=reader["LEYENDA1"].ToString();
            if (reader["LEYENDA2"] != DBNull.Value) entity.LEYENDA2=reader["LEYENDA2"].ToString();
            if (reader["LEYENDA3"] != DBNull.Value) entity.LEYENDA3=reader["LEYENDA3"].ToString();
            if (reader["REGIMEN"] != DBNull.Value) entity.REGIMEN=reader["REGIMEN"].ToString();
            if (reader["RUTACBB"] != DBNull.Value) entity.RUTACBB=reader["RUTACBB"].ToString();
            // FOLIOAPARTADOS is an int counter while AFECTARAPARTADOS on the next line is a short,
            // so each line's parse method has to match its property's type; an int result cannot
            // be assigned to a short property without a cast, and the wrong type would not
            // compile.
            if (reader["FOLIOAPARTADOS"] != DBNull.Value) entity.FOLIOAPARTADOS=int.Parse(reader["FOLIOAPARTADOS"].ToString());
            if (reader["AFECTARAPARTADOS"] != DBNull.Value) entity.AFECTARAPARTADOS=short.Parse(reader["AFECTARAPARTADOS"].ToString());
            if (reader["TIPOFACTURA"] != DBNull.Value) entity.TIPOFACTURA=int.Parse(reader["TIPOFACTURA"].ToString());
            // The IMAGENLOGOFAC group has the same text, four floats and ACTIVO column as the
            // IMAGENRPT group, again without a REP column.
            if (reader["IMAGENLOGOFAC"] != DBNull.Value) entity.IMAGENLOGOFAC=reader["IMAGENLOGOFAC"].ToString();
            if (reader["IMAGENLOGOFACPOSV"] != DBNull.Value) entity.IMAGENLOGOFACPOSV=float.Parse(reader["IMAGENLOGOFACPOSV"].ToString());
            if (reader["IMAGENLOGOFACPOSH"] != DBNull.Value) entity.IMAGENLOGOFACPOSH=float.Parse(reader["IMAGENLOGOFACPOSH"].ToString());
            if (reader["IMAGENLOGOFACALTO"] != DBNull.Value) entity.IMAGENLOGOFACALTO=float.Parse(reader["IMAGENLOGOFACALTO"].ToString());
            if (reader["IMAGENLOGOFACANCHO"] != DBNull.Value) entity.IMAGENLOGOFACANCHO=float.Parse(reader["IMAGENLOGOFACANCHO"].ToString());
            if (reader["IMAGENLOGOFACACTIVO"] != DBNull.Value) entity.IMAGENLOGOFACACTIVO=short.Parse(reader["IMAGENLOGOFACACTIVO"].ToString());
            if (reader["FOLIOABONOS"] != DBNull.Value) entity.FOLIOABONOS=int.Parse(reader["FOLIOABONOS"].ToString());
            // The TICKETPIEAP lines repeat the footer pair layout under their own column names:
            // text first, then a short companion, each null-checked on its own.
            if (reader["TICKETPIEAP1"] != DBNull.Value) entity.TICKETPIEAP1=reader["TICKETPIEAP1"].ToString();
            if (reader["TICKETPIEAP1IZQ"] != DBNull.Value) entity.TICKETPIEAP1IZQ=short.Parse(reader["TICKETPIEAP1IZQ"].ToString());
            if (reader["TICKETPIEAP2"] != DBNull.Value) entity.TICKETPIEAP2=reader["TICKETPIEAP2"].ToString();
            if (reader["TICKETPIEAP2IZQ"] != DBNull.Value) entity.TICKETPIEAP2IZQ=short.Parse(reader["TICKETPIEAP2IZQ"].ToString());
            if (reader["TICKETPIEAP3"] != DBNull.Value) entity.TICKETPIEAP3=reader["TICKETPIEAP3"].ToString();
            if (reader["TICKETPIEAP3IZQ"] != DBNull.Value) entity.TICKETPIEAP3IZQ=short.Parse(reader["TICKETPIEAP3IZQ"].ToString());
            if (reader["TICKETPIEAP4"] != DBNull.Value) entity.TICKETPIEAP4=reader["TICKETPIEAP4"].ToString();
            if (reader["TICKETPIEAP4IZQ"] != DBNull.Value) entity.TICKETPIEAP4IZQ=short.Parse(reader["TICKETPIEAP4IZQ"].ToString());
            if (reader["TICKETPIEAP5"] != DBNull.Value) entity.TICKETPIEAP5=reader["TICKETPIEAP5"].ToString();
            if (reader["TICKETPIEAP5IZQ"] != DBNull.Value) entity.TICKETPIEAP5IZQ=short.Parse(reader["TICKETPIEAP5IZQ"].ToString());
            if (reader["TICKETPIEAP6"] != DBNull.Value) entity.TICKETPIEAP6=reader["TICKETPIEAP6"].ToString();
            if (reader["TICKETPIEAP6IZQ"] != DBNull.Value) entity.TICKETPIEAP6IZQ=short.Parse(reader["TICKETPIEAP6IZQ"].ToString());
            // IVAPORDEFECTO is kept as decimal, so a stored 16.00 stays exactly 16.00.
            // INTMORATORIO on the next line is parsed to float instead, so a value such as 0.1 is
            // held only as its nearest binary approximation.
            if (reader["IVAPORDEFECTO"] != DBNull.Value) entity.IVAPORDEFECTO=decimal.Parse(reader["IVAPORDEFECTO"].ToString());
            if (reader["INTMORATORIO"] != DBNull.Value) entity.INTMORATORIO=float.Parse(reader["INTMORATORIO"].ToString());
            if (reader["CBBFORMATO"] != DBNull.Value) entity.CBBFORMATO=short.Parse(reader["CBBFORMATO"].ToString());
            // The certificate and key paths and the password are copied verbatim as text. No check
            // of the paths or of the text happens here, so an empty string or a path to a file
            // that does not exist reaches the entity unchanged.
            if (reader["RUTACERTIFICADO"] != DBNull.Value) entity.RUTACERTIFICADO=reader["RUTACERTIFICADO"].ToString();
            if (reader["RUTALLAVE"] != DBNull.Value) entity.RUTALLAVE=reader["RUTALLAVE"].ToString();
            if (reader["PASSWORDCERTIFICADO"] != DBNull.Value) entity.PASSWORDCERTIFICADO=reader["PASSWORDCERTIFICADO"].ToString();
            if (reader["SERIECERTIFICADO"] != DBNull.Value) entity.SERIECERTIFICADO=reader["SERIECERTIFICADO"].ToString();
            // The start and end dates are checked and parsed independently, so the entity can
            // carry one without the other; no ordering between them is enforced in this method.
            if (reader["FECHAINICIOCERTIFICADO"] != DBNull.Value) entity.FECHAINICIOCERTIFICADO=DateTime.Parse(reader["FECHAINICIOCERTIFICADO"].ToString());
            if (reader["FECHAFINCERTIFICADO"] != DBNull.Value) entity.FECHAFINCERTIFICADO=DateTime.Parse(reader["FECHAFINCERTIFICADO"].ToString());
            if (reader["RUTACFDI"] != DBNull.Value) entity.RUTACFDI=reader["RUTACFDI"].ToString();
            if (reader["EMAILFACT"] != DBNull.Value) entity.EMAILFACT=reader["EMAILFACT"].ToString();
            // The LEXP-prefixed columns hold a second set of address identifiers and text parallel
            // to the one read earlier. They are read whether or not the LEXP column further down
            // holds a nonzero value, because every line here runs on its own null check alone.
            if (reader["LEXPIDCOLONIA"] != DBNull.Value) entity.LEXPIDCOLONIA=int.Parse(reader["LEXPIDCOLONIA"].ToString());
            if (reader["LEXPIDPOBLACION"] != DBNull.Value) entity.LEXPIDPOBLACION=int.Parse(reader["LEXPIDPOBLACION"].ToString());
            if (reader["LEXPIDMUNICIPIO"] != DBNull.Value) entity.LEXPIDMUNICIPIO=int.Parse(reader["LEXPIDMUNICIPIO"].ToString());
            if (reader["LEXPIDESTADO"] != DBNull.Value) entity.LEXPIDESTADO=int.Parse(reader["LEXPIDESTADO"].ToString());
            if (reader["LEXPCALLE"] != DBNull.Value) entity.LEXPCALLE=reader["LEXPCALLE"].ToString();
            if (reader["LEXPNOEXTERIOR"] != DBNull.Value) entity.LEXPNOEXTERIOR=reader["LEXPNOEXTERIOR"].ToString();
            if (reader["LEXPNOINTERIOR"] != DBNull.Value) entity.LEXPNOINTERIOR=reader["LEXPNOINTERIOR"].ToString();
            if (reader["LEXPCP"] != DBNull.Value) entity.LEXPCP=int.Parse(reader["LEXPCP"].ToString());
            if (reader["LEXPPAIS"] != DBNull.Value) entity.LEXPPAIS=reader["LEXPPAIS"].ToString();
            if (reader["COPIAFACTEFECT"] != DBNull.Value) entity.COPIAFACTEFECT=short.Parse(reader["COPIAFACTEFECT"].ToString());
            if (reader["PAGAREFACTEFECT"] != DBNull.Value) entity.PAGAREFACTEFECT=short.Parse(reader["PAGAREFACTEFECT"].ToString());
            if (reader["IMPRESIONDIRECTA"] != DBNull.Value) entity.IMPRESIONDIRECTA=short.Parse(reader["IMPRESIONDIRECTA"].ToString());
            if (reader["NOCOPIAS"] != DBNull.Value) entity.NOCOPIAS=int.Parse(reader["NOCOPIAS"].ToString());
            // LEXP is parsed as a short, so the column must be an integer type; a bit column would
            // produce "True" or "False" and short.Parse would throw FormatException.
            if (reader["LEXP"] != DBNull.Value) entity.LEXP=short.Parse(reader["LEXP"].ToString());
            if (reader["ANIODEAPROBACION"] != DBNull.Value) entity.ANIODEAPROBACION=int.Parse(reader["ANIODEAPROBACION"].ToString());
            if (reader["PRECIOSNETOS"] != DBNull.Value) entity.PRECIOSNETOS=short.Parse(reader["PRECIOSNETOS"].ToString());
            // FILTRO and VALIDARPRECIO are read as ints while most of the neighbouring
            // single-value columns are shorts; their properties must be int for these assignments
            // to compile.
            if (reader["FILTRO"] != DBNull.Value) entity.FILTRO=int.Parse(reader["FILTRO"].ToString());
            if (reader["VALIDARPRECIO"] != DBNull.Value) entity.VALIDARPRECIO=int.Parse(reader["VALIDARPRECIO"].ToString());
            // CONTRAPRECIO is copied as plain text with no processing of any kind here, so the
            // entity holds exactly what the column stores.
            if (reader["CONTRAPRECIO"] != DBNull.Value) entity.CONTRAPRECIO=reader["CONTRAPRECIO"].ToString();
            if (reader["FOLIOENTRADAS"] != DBNull.Value) entity.FOLIOENTRADAS=int.Parse(reader["FOLIOENTRADAS"].ToString());
            if (reader["FOLIOSALIDAS"] != DBNull.Value) entity.FOLIOSALIDAS=int.Parse(reader["FOLIOSALIDAS"].ToString());
            if (reader["FOLIOAJUSTES"] != DBNull.Value) entity.FOLIOAJUSTES=int.Parse(reader["FOLIOAJUSTES"].ToString());
            if (reader["FOLIOTRASPASOS"] != DBNull.Value) entity.FOLIOTRASPASOS=int.Parse(reader["FOLIOTRASPASOS"].ToString());
            if (reader["FOLIOCOTIZACIONES"] != DBNull.Value) entity.FOLIOCOTIZACIONES=int.Parse(reader["FOLIOCOTIZACIONES"].ToString());
            if (reader["FOLIOPEDIDOS"] != DBNull.Value) entity.FOLIOPEDIDOS=int.Parse(reader["FOLIOPEDIDOS"].ToString());
            // The four LEYENDACOT text columns are separate properties read one by one; nothing
            // here joins them, and a NULL in one leaves only that property untouched.
            if (reader["LEYENDACOT1"] != DBNull.Value) entity.LEYENDACOT1=reader["LEYENDACOT1"].ToString();
            if (reader["LEYENDACOT2"] != DBNull.Value) entity.LEYENDACOT2=reader["LEYENDACOT2"].ToString();
            if (reader["LEYENDACOT3"] != DBNull.Value) entity.LEYENDACOT3=reader["LEYENDACOT3"].ToString();
            if (reader["LEYENDACOT4"] != DBNull.Value) entity.LEYENDACOT4=reader["LEYENDACOT4"].ToString();
            if (reader["FACTRETENCIONES"] != DBNull.Value) entity.FACTRETENCIONES=int.Parse(reader["FACTRETENCIONES"].ToString());
            // Both columns are copied as plain text exactly as stored; this method does not decode
            // or validate either of them.
            if (reader["USUARIOPAC"] != DBNull.Value) entity.USUARIOPAC=reader["USUARIOPAC"].ToString();
            if (reader["PASSWORDPAC"] != DBNull.Value) entity.PASSWORDPAC=reader["PASSWORDPAC"].ToString();
            if (reader["AUTONOMBRE"] != DBNull.Value) entity.AUTONOMBRE=short.Parse(reader["AUTONOMBRE"].ToString());
            if (reader["FACTMULTIIVA"] != DBNull.Value) entity.FACTMULTIIVA=short.Parse(reader["FACTMULTIIVA"].ToString());
            if (reader["COSTOSNETOS"] != DBNull.Value) entity.COSTOSNETOS=short.Parse(reader["COSTOSNETOS"].ToString());
            if (reader["COSTOSNETOSCOMPRA"] != DBNull.Value) entity.COSTOSNETOSCOMPRA=short.Parse(reader["COSTOSNETOSCOMPRA"].ToString());
            if (reader["CONSERVARTIPOPRECIO"] != DBNull.Value) entity.CONSERVARTIPOPRECIO=short.Parse(reader["CONSERVARTIPOPRECIO"].ToString());
            if (reader["PAGAREENPEDIDO"] != DBNull.Value) entity.PAGAREENPEDIDO=short.Parse(reader["PAGAREENPEDIDO"].ToString());
            if (reader["CURP"] != DBNull.Value) entity.CURP=reader["CURP"].ToString();
            if (reader["AFECTARPEDIDOS"] != DBNull.Value) entity.AFECTARPEDIDOS=short.Parse(reader["AFECTARPEDIDOS"].ToString());
            if (reader["PEDIDOFORMATO"] != DBNull.Value) entity.PEDIDOFORMATO=short.Parse(reader["PEDIDOFORMATO"].ToString());
            if (reader["NODESGLOSARIVAPEDIDO"] != DBNull.Value) entity.NODESGLOSARIVAPEDIDO=short.Parse(reader["NODESGLOSARIVAPEDIDO"].ToString());
            if (reader["FOLIORECIBOSARRENDAMIENTO"] != DBNull.Value) entity.FOLIORECIBOSARRENDAMIENTO=int.Parse(reader["FOLIORECIBOSARRENDAMIENTO"].ToString());
            // The ten body columns are separate properties read in order; nothing here joins them
            // into one text, and a NULL in the middle leaves that one property untouched while the
            // later ones still fill.
            if (reader["EMAILCUERPO1"] != DBNull.Value) entity.EMAILCUERPO1=reader["EMAILCUERPO1"].ToString();
            if (reader["EMAILCUERPO2"] != DBNull.Value) entity.EMAILCUERPO2=reader["EMAILCUERPO2"].ToString();
            if (reader["EMAILCUERPO3"] != DBNull.Value) entity.EMAILCUERPO3=reader["EMAILCUERPO3"].ToString();
            if (reader["EMAILCUERPO4"] != DBNull.Value) entity.EMAILCUERPO4=reader["EMAILCUERPO4"].ToString();
            if (reader["EMAILCUERPO5"] != DBNull.Value) entity.EMAILCUERPO5=reader["EMAILCUERPO5"].ToString();
            if (reader["EMAILCUERPO6"] != DBNull.Value) entity.EMAILCUERPO6=reader["EMAILCUERPO6"].ToString();
            if (reader["EMAILCUERPO7"] != DBNull.Value) entity.EMAILCUERPO7=reader["EMAILCUERPO7"].ToString();
            if (reader["EMAILCUERPO8"] != DBNull.Value) entity.EMAILCUERPO8=reader["EMAILCUERPO8"].ToString();
            if (reader["EMAILCUERPO9"] != DBNull.Value) entity.EMAILCUERPO9=reader["EMAILCUERPO9"].ToString();
            if (reader["EMAILCUERPO10"] != DBNull.Value) entity.EMAILCUERPO10=reader["EMAILCUERPO10"].ToString();
            if (reader["EMAILNOMBREDEFAULT"] != DBNull.Value) entity.EMAILNOMBREDEFAULT=short.Parse(reader["EMAILNOMBREDEFAULT"].ToString());
            if (reader["EMAILNOMBREEMISOR"] != DBNull.Value) entity.EMAILNOMBREEMISOR=reader["EMAILNOMBREEMISOR"].ToString();
            if (reader["FOLIOCOMPRAS"] != DBNull.Value) entity.FOLIOCOMPRAS=int.Parse(reader["FOLIOCOMPRAS"].ToString());
            if (reader["VALIDARCANCELAR"] != DBNull.Value) entity.VALIDARCANCELAR=short.Parse(reader["VALIDARCANCELAR"].ToString());
            if (reader["RECALCULARPRECIOS"] != DBNull.Value) entity.RECALCULARPRECIOS=short.Parse(reader["RECALCULARPRECIOS"].ToString());
            if (reader["PRODUCTOSPRECIOSNETOS"] != DBNull.Value) entity.PRODUCTOSPRECIOSNETOS=short.Parse(reader["PRODUCTOSPRECIOSNETOS"].ToString());
            if (reader["SELECCIONARNOMBRE"] != DBNull.Value) entity.SELECCIONARNOMBRE=short.Parse(reader["SELECCIONARNOMBRE"].ToString());
            if (reader["REDONDEOPRECIOS"] != DBNull.Value) entity.REDONDEOPRECIOS=short.Parse(reader["REDONDEOPRECIOS"].ToString());
            // FCTRETENCIONTF goes through float.Parse, so it is held in single precision even when
            // the column has more digits than a float keeps.
            if (reader["FCTRETENCIONTF"] != DBNull.Value) entity.FCTRETENCIONTF=float.Parse(reader["FCTRETENCIONTF"].ToString());
            if (reader["VALIDARMOVCAJA"] != DBNull.Value) entity.VALIDARMOVCAJA=short.Parse(reader["VALIDARMOVCAJA"].ToString());
            if (reader["AGREGARNO"] != DBNull.Value) entity.AGREGARNO=short.Parse(reader["AGREGARNO"].ToString());
            if (reader["VALIDARREIMPRIMIR"] != DBNull.Value) entity.VALIDARREIMPRIMIR=short.Parse(reader["VALIDARREIMPRIMIR"].ToString());
            if (reader["MOSTRARIMPCAJA"] != DBNull.Value) entity.MOSTRARIMPCAJA=short.Parse(reader["MOSTRARIMPCAJA"].ToString());
            if (reader["METODOUTILIDAD"] != DBNull.Value) entity.METODOUTILIDAD=short.Parse(reader["METODOUTILIDAD"].ToString());
            if (reader["VALIDAREXISTENCIA"] != DBNull.Value) entity.VALIDAREXISTENCIA=short.Parse(reader["VALIDAREXISTENCIA"].ToString());
            if (reader["MOSTRAREXISTBP"] != DBNull.Value) entity.MOSTRAREXISTBP=short.Parse(reader["MOSTRAREXISTBP"].ToString());
            if (reader["INDICARCOMISION"] != DBNull.Value) entity.INDICARCOMISION=short.Parse(reader["INDICARCOMISION"].ToString());
            if (reader["FOLIONOTADECREDITO"] != DBNull.Value) entity.FOLIONOTADECREDITO=int.Parse(reader["FOLIONOTADECREDITO"].ToString());
            if (reader["SERIENOTADECREDITO"] != DBNull.Value) entity.SERIENOTADECREDITO=reader["SERIENOTADECREDITO"].ToString();
            if (reader["FACTURACIONISH"] != DBNull.Value) entity.FACTURACIONISH=short.Parse(reader["FACTURACIONISH"].ToString());
            if (reader["FACTRETENCIONIVA"] != DBNull.Value) entity.FACTRETENCIONIVA=short.Parse(reader["FACTRETENCIONIVA"].ToString());
            if (reader["VALIDARDEVOLUCION"] != DBNull.Value) entity.VALIDARDEVOLUCION=short.Parse(reader["VALIDARDEVOLUCION"].ToString());
            if (reader["MULTISUCURSAL"] != DBNull.Value) entity.MULTISUCURSAL=short.Parse(reader["MULTISUCURSAL"].ToString());
            // TIPOCAMBIODLLS uses decimal.Parse, so a rate such as 17.2450 keeps all four decimal
            // places and its scale exactly.
            if (reader["TIPOCAMBIODLLS"] != DBNull.Value) entity.TIPOCAMBIODLLS=decimal.Parse(reader["TIPOCAMBIODLLS"].ToString());
            if (reader["VALIDARDESCMAXIMO"] != DBNull.Value) entity.VALIDARDESCMAXIMO=short.Parse(reader["VALIDARDESCMAXIMO"].ToString());
            if (reader["FACT5RETENCIONES"] != DBNull.Value) entity.FACT5RETENCIONES=short.Parse(reader["FACT5RETENCIONES"].ToString());
            if (reader["NOBTNDEVMERCANCIA"] != DBNull.Value) entity.NOBTNDEVMERCANCIA=short.Parse(reader["NOBTNDEVMERCANCIA"].ToString());
            if (reader["NOBTNDESVENTA"] != DBNull.Value) entity.NOBTNDESVENTA=short.Parse(reader["NOBTNDESVENTA"].ToString());
            if (reader["NOBTNMOVCAJA"] != DBNull.Value) entity.NOBTNMOVCAJA=short.Parse(reader["NOBTNMOVCAJA"].ToString());
            if (reader["VALIDARQUITARPROD"] != DBNull.Value) entity.VALIDARQUITARPROD=short.Parse(reader["VALIDARQUITARPROD"].ToString());
            if (reader["CINCOCODPROD"] != DBNull.Value) entity.CINCOCODPROD=short.Parse(reader["CINCOCODPROD"].ToString());
            if (reader["NOBTNSELECCLIENTE"] != DBNull.Value) entity.NOBTNSELECCLIENTE=short.Parse(reader["NOBTNSELECCLIENTE"].ToString());
            if (reader["ETIVENTAGUARDADA"] != DBNull.Value) entity.ETIVENTAGUARDADA=short.Parse(reader["ETIVENTAGUARDADA"].ToString());
            if (reader["VALIDARELIMVTAG"] != DBNull.Value) entity.VALIDARELIMVTAG=short.Parse(reader["VALIDARELIMVTAG"].ToString());
            if (reader["PESTANAEXISTSUC"] != DBNull.Value) entity.PESTANAEXISTSUC=short.Parse(reader["PESTANAEXISTSUC"].ToString());
            if (reader["CFDFORMATO"] != DBNull.Value) entity.CFDFORMATO=short.Parse(reader["CFDFORMATO"].ToString());
            // TIMBRADAS and CANCELADAS are read as ints, and the entity holds the stored numbers
            // as they are; nothing in this method counts rows or changes them.
            if (reader["TIMBRADAS"] != DBNull.Value) entity.TIMBRADAS=int.Parse(reader["TIMBRADAS"].ToString());
            if (reader["CANCELADAS"] != DBNull.Value) entity.CANCELADAS=int.Parse(reader["CANCELADAS"].ToString());
            // PREFIJO is kept as text, so leading zeros and non-digit characters are preserved,
            // while the position and digit-count columns after it are shorts; the QR set near the
            // end of the method repeats this layout under its own column names.
            if (reader["PREFIJO"] != DBNull.Value) entity.PREFIJO=reader["PREFIJO"].ToString();
            if (reader["PREFIJOPOS"] != DBNull.Value) entity.PREFIJOPOS=short.Parse(reader["PREFIJOPOS"].ToString());
            if (reader["CODIGOPOS"] != DBNull.Value) entity.CODIGOPOS=short.Parse(reader["CODIGOPOS"].ToString());
            if (reader["CODIGODIG"] != DBNull.Value) entity.CODIGODIG=short.Parse(reader["CODIGODIG"].ToString());
            if (reader["KGPOS"] != DBNull.Value) entity.KGPOS=short.Parse(reader["KGPOS"].ToString());
            if (reader["KGDIG"] != DBNull.Value) entity.KGDIG=short.Parse(reader["KGDIG"].ToString());
            if (reader["GPOS"] != DBNull.Value) entity.GPOS=short.Parse(reader["GPOS"].ToString());
            if (reader["GDIG"] != DBNull.Value) entity.GDIG=short.Parse(reader["GDIG"].ToString());
            // DATOSEMISORPOSH is converted with float.Parse and so accepts fractional values such
            // as 2.5.
            if (reader["DATOSEMISORPOSH"] != DBNull.Value) entity.DATOSEMISORPOSH=float.Parse(reader["DATOSEMISORPOSH"].ToString());
            if (reader["FOLIOPAGOS"] != DBNull.Value) entity.FOLIOPAGOS=int.Parse(reader["FOLIOPAGOS"].ToString());
            if (reader["COMISIONTARJETABANCARIA"] != DBNull.Value) entity.COMISIONTARJETABANCARIA=short.Parse(reader["COMISIONTARJETABANCARIA"].ToString());
            // double.Parse keeps about 15 to 17 significant digits, so a value such as 0.035 is
            // held as its nearest double and not as an exact decimal; the text produced by
            // ToString on a double parses back to that same double.
            if (reader["PORCTARJETABANCARIA"] != DBNull.Value) entity.PORCTARJETABANCARIA=double.Parse(reader["PORCTARJETABANCARIA"].ToString());
            if (reader["CONTROLEXISTKIT"] != DBNull.Value) entity.CONTROLEXISTKIT=short.Parse(reader["CONTROLEXISTKIT"].ToString());
            if (reader["CONFIRMAREMAIL"] != DBNull.Value) entity.CONFIRMAREMAIL=short.Parse(reader["CONFIRMAREMAIL"].ToString());
            if (reader["CFDIFORMATO"] != DBNull.Value) entity.CFDIFORMATO=short.Parse(reader["CFDIFORMATO"].ToString());
            if (reader["LEYENDAIVAFACT"] != DBNull.Value) entity.LEYENDAIVAFACT=short.Parse(reader["LEYENDAIVAFACT"].ToString());
            if (reader["MOSTRARCOLUMNACOSTO"] != DBNull.Value) entity.MOSTRARCOLUMNACOSTO=short.Parse(reader["MOSTRARCOLUMNACOSTO"].ToString());
            // EMAILSSL and EMAILCC are shorts, so these columns must be integer types; the address
            // that follows is separate text and is read whether or not EMAILCC is zero.
            if (reader["EMAILSSL"] != DBNull.Value) entity.EMAILSSL=short.Parse(reader["EMAILSSL"].ToString());
            if (reader["EMAILCC"] != DBNull.Value) entity.EMAILCC=short.Parse(reader["EMAILCC"].ToString());
            if (reader["EMAILCCDIRECCION"] != DBNull.Value) entity.EMAILCCDIRECCION=reader["EMAILCCDIRECCION"].ToString();
            if (reader["EMAILCUERPO"] != DBNull.Value) entity.EMAILCUERPO=reader["EMAILCUERPO"].ToString();
            if (reader["OBSERXML"] != DBNull.Value) entity.OBSERXML=short.Parse(reader["OBSERXML"].ToString());
            if (reader["NOMBRECOMERCIAL"] != DBNull.Value) entity.NOMBRECOMERCIAL=reader["NOMBRECOMERCIAL"].ToString();
            if (reader["CFDIFORMATONORMAL"] != DBNull.Value) entity.CFDIFORMATONORMAL=short.Parse(reader["CFDIFORMATONORMAL"].ToString());
            if (reader["FORMAPAGODEFECTO"] != DBNull.Value) entity.FORMAPAGODEFECTO=short.Parse(reader["FORMAPAGODEFECTO"].ToString());
            if (reader["PRECIOSNETOSCAJA"] != DBNull.Value) entity.PRECIOSNETOSCAJA=short.Parse(reader["PRECIOSNETOSCAJA"].ToString());
            if (reader["FACTIESPS"] != DBNull.Value) entity.FACTIESPS=short.Parse(reader["FACTIESPS"].ToString());
            if (reader["FOLIORECIBOHONORARIOS"] != DBNull.Value) entity.FOLIORECIBOHONORARIOS=int.Parse(reader["FOLIORECIBOHONORARIOS"].ToString());
            if (reader["SERIERECIBOARRENDAMIENTO"] != DBNull.Value) entity.SERIERECIBOARRENDAMIENTO=reader["SERIERECIBOARRENDAMIENTO"].ToString();
            if (reader["SERIERECIBOHONORARIOS"] != DBNull.Value) entity.SERIERECIBOHONORARIOS=reader["SERIERECIBOHONORARIOS"].ToString();
            // TIPOCAMBIOPUNTOS and IMPORTEXPUNTO are both decimals, so amounts like 0.50
            // round-trip exactly with their scale.
            if (reader["TIPOCAMBIOPUNTOS"] != DBNull.Value) entity.TIPOCAMBIOPUNTOS=decimal.Parse(reader["TIPOCAMBIOPUNTOS"].ToString());
            if (reader["IMPORTEXPUNTO"] != DBNull.Value) entity.IMPORTEXPUNTO=decimal.Parse(reader["IMPORTEXPUNTO"].ToString());
            if (reader["FACTCARTAPORTE"] != DBNull.Value) entity.FACTCARTAPORTE=short.Parse(reader["FACTCARTAPORTE"].ToString());
            if (reader["PORCIMPCEDULAR"] != DBNull.Value) entity.PORCIMPCEDULAR=float.Parse(reader["PORCIMPCEDULAR"].ToString());
            if (reader["VALIDARDESHACER"] != DBNull.Value) entity.VALIDARDESHACER=short.Parse(reader["VALIDARDESHACER"].ToString());
            if (reader["FUENTECAJA"] != DBNull.Value) entity.FUENTECAJA=short.Parse(reader["FUENTECAJA"].ToString());
            if (reader["GUARDADASPORCAJERO"] != DBNull.Value) entity.GUARDADASPORCAJERO=short.Parse(reader["GUARDADASPORCAJERO"].ToString());
            if (reader["FACTTRASLADOIVA"] != DBNull.Value) entity.FACTTRASLADOIVA=short.Parse(reader["FACTTRASLADOIVA"].ToString());
            if (reader["FORMATOENTRADA"] != DBNull.Value) entity.FORMATOENTRADA=short.Parse(reader["FORMATOENTRADA"].ToString());
            if (reader["FORMATOSALIDA"] != DBNull.Value) entity.FORMATOSALIDA=short.Parse(reader["FORMATOSALIDA"].ToString());
            if (reader["FORMATOAJUSTE"] != DBNull.Value) entity.FORMATOAJUSTE=short.Parse(reader["FORMATOAJUSTE"].ToString());
            if (reader["FORMATOTRASPASO"] != DBNull.Value) entity.FORMATOTRASPASO=short.Parse(reader["FORMATOTRASPASO"].ToString());
            if (reader["FACT3RETTRASIVA"] != DBNull.Value) entity.FACT3RETTRASIVA=short.Parse(reader["FACT3RETTRASIVA"].ToString());
            // DOCTF goes through float.Parse, so it is held in single precision like the other
            // float columns.
            if (reader["DOCTF"] != DBNull.Value) entity.DOCTF=float.Parse(reader["DOCTF"].ToString());
            if (reader["FORMATOARRENDAMIENTO"] != DBNull.Value) entity.FORMATOARRENDAMIENTO=short.Parse(reader["FORMATOARRENDAMIENTO"].ToString());
            if (reader["LEYENDAPARCIALIDADES"] != DBNull.Value) entity.LEYENDAPARCIALIDADES=short.Parse(reader["LEYENDAPARCIALIDADES"].ToString());
            if (reader["FOLIORECTXPROD"] != DBNull.Value) entity.FOLIORECTXPROD=int.Parse(reader["FOLIORECTXPROD"].ToString());
            if (reader["FACTPRESENTACIONES"] != DBNull.Value) entity.FACTPRESENTACIONES=short.Parse(reader["FACTPRESENTACIONES"].ToString());
            if (reader["NOMBRECOMERENASUNTO"] != DBNull.Value) entity.NOMBRECOMERENASUNTO=short.Parse(reader["NOMBRECOMERENASUNTO"].ToString());
            // VERSIONBD is copied as text, so a value such as "1.2.3" is kept whole; it is not
            // compared with anything in this method.
            if (reader["VERSIONBD"] != DBNull.Value) entity.VERSIONBD=reader["VERSIONBD"].ToString();
            if (reader["FACT2RET4CON"] != DBNull.Value) entity.FACT2RET4CON=short.Parse(reader["FACT2RET4CON"].ToString());
            if (reader["RETIVAX"] != DBNull.Value) entity.RETIVAX=short.Parse(reader["RETIVAX"].ToString());
            if (reader["PORCRETIVA"] != DBNull.Value) entity.PORCRETIVA=double.Parse(reader["PORCRETIVA"].ToString());
            if (reader["DATOSEMISORTF"] != DBNull.Value) entity.DATOSEMISORTF=short.Parse(reader["DATOSEMISORTF"].ToString());
            // DATOSEMISORPOSV is converted with short.Parse, so it accepts only whole numbers; a
            // stored fractional value such as 2.5 would make short.Parse throw FormatException.
            if (reader["DATOSEMISORPOSV"] != DBNull.Value) entity.DATOSEMISORPOSV=short.Parse(reader["DATOSEMISORPOSV"].ToString());
            if (reader["DATOSEMISORCENTRAR"] != DBNull.Value) entity.DATOSEMISORCENTRAR=short.Parse(reader["DATOSEMISORCENTRAR"].ToString());
            if (reader["FACTUSD"] != DBNull.Value) entity.FACTUSD=short.Parse(reader["FACTUSD"].ToString());
            if (reader["CONFIRMARCORTEZ"] != DBNull.Value) entity.CONFIRMARCORTEZ=short.Parse(reader["CONFIRMARCORTEZ"].ToString());
            if (reader["FOLIOORDENDESERVICIO"] != DBNull.Value) entity.FOLIOORDENDESERVICIO=int.Parse(reader["FOLIOORDENDESERVICIO"].ToString());
            if (reader["SELECLIENTE"] != DBNull.Value) entity.SELECLIENTE=short.Parse(reader["SELECLIENTE"].ToString());
            if (reader["SELECMEDICO"] != DBNull.Value) entity.SELECMEDICO=short.Parse(reader["SELECMEDICO"].ToString());
            if (reader["IMPRIMIRLOTETRASP"] != DBNull.Value) entity.IMPRIMIRLOTETRASP=short.Parse(reader["IMPRIMIRLOTETRASP"].ToString());
            // IMPORTESELECLIENTE is a decimal amount and INTPAGARE on the next line is a float, so
            // only the first keeps exact decimal digits.
            if (reader["IMPORTESELECLIENTE"] != DBNull.Value) entity.IMPORTESELECLIENTE=decimal.Parse(reader["IMPORTESELECLIENTE"].ToString());
            if (reader["INTPAGARE"] != DBNull.Value) entity.INTPAGARE=float.Parse(reader["INTPAGARE"].ToString());
            if (reader["FOLIOORDENDESERVICIOART"] != DBNull.Value) entity.FOLIOORDENDESERVICIOART=int.Parse(reader["FOLIOORDENDESERVICIOART"].ToString());
            if (reader["NOABRIRCAJONREIMPRIMIR"] != DBNull.Value) entity.NOABRIRCAJONREIMPRIMIR=short.Parse(reader["NOABRIRCAJONREIMPRIMIR"].ToString());
            if (reader["FOLIOORDENDECOMPRA"] != DBNull.Value) entity.FOLIOORDENDECOMPRA=int.Parse(reader["FOLIOORDENDECOMPRA"].ToString());
            if (reader["DESBLOQUEARCAMPOS"] != DBNull.Value) entity.DESBLOQUEARCAMPOS=short.Parse(reader["DESBLOQUEARCAMPOS"].ToString());
            if (reader["NOCLMEXISTF5"] != DBNull.Value) entity.NOCLMEXISTF5=short.Parse(reader["NOCLMEXISTF5"].ToString());
            if (reader["FORMATOODSVEHICULOS"] != DBNull.Value) entity.FORMATOODSVEHICULOS=short.Parse(reader["FORMATOODSVEHICULOS"].ToString());
            if (reader["CLMCOSTOF5"] != DBNull.Value) entity.CLMCOSTOF5=short.Parse(reader["CLMCOSTOF5"].ToString());
            if (reader["VALIDARDESCIMPORTE"] != DBNull.Value) entity.VALIDARDESCIMPORTE=short.Parse(reader["VALIDARDESCIMPORTE"].ToString());
            if (reader["OPCEDITARALMMOV"] != DBNull.Value) entity.OPCEDITARALMMOV=short.Parse(reader["OPCEDITARALMMOV"].ToString());
            if (reader["FORMATOCOMPRA"] != DBNull.Value) entity.FORMATOCOMPRA=short.Parse(reader["FORMATOCOMPRA"].ToString());
            if (reader["FORMATOORDENCOMPRA"] != DBNull.Value) entity.FORMATOORDENCOMPRA=short.Parse(reader["FORMATOORDENCOMPRA"].ToString());
            if (reader["COTIZACIONIEPS"] != DBNull.Value) entity.COTIZACIONIEPS=short.Parse(reader["COTIZACIONIEPS"].ToString());
            if (reader["COMPRAIEPS"] != DBNull.Value) entity.COMPRAIEPS=short.Parse(reader["COMPRAIEPS"].ToString());
            // CANTNUMERODECIMALES is read as a short and not range-checked here, so any count that
            // fits in a short, including zero or a negative value, reaches the entity unchanged.
            if (reader["CANTNUMERODECIMALES"] != DBNull.Value) entity.CANTNUMERODECIMALES=short.Parse(reader["CANTNUMERODECIMALES"].ToString());
            if (reader["FORMATOMETODOPAGO"] != DBNull.Value) entity.FORMATOMETODOPAGO=short.Parse(reader["FORMATOMETODOPAGO"].ToString());
            if (reader["FORMATOTICKETVENTA"] != DBNull.Value) entity.FORMATOTICKETVENTA=short.Parse(reader["FORMATOTICKETVENTA"].ToString());
            if (reader["AFECTARORDVEHICULO"] != DBNull.Value) entity.AFECTARORDVEHICULO=short.Parse(reader["AFECTARORDVEHICULO"].ToString());
            if (reader["MODUTILCOMPRAS"] != DBNull.Value) entity.MODUTILCOMPRAS=short.Parse(reader["MODUTILCOMPRAS"].ToString());
            // The IMAGENLOGOTICKET group has the text and four float columns but no ACTIVO or REP
            // column, so only five values are read for it.
            if (reader["IMAGENLOGOTICKET"] != DBNull.Value) entity.IMAGENLOGOTICKET=reader["IMAGENLOGOTICKET"].ToString();
            if (reader["IMAGENLOGOTICKETPOSV"] != DBNull.Value) entity.IMAGENLOGOTICKETPOSV=float.Parse(reader["IMAGENLOGOTICKETPOSV"].ToString());
            if (reader["IMAGENLOGOTICKETPOSH"] != DBNull.Value) entity.IMAGENLOGOTICKETPOSH=float.Parse(reader["IMAGENLOGOTICKETPOSH"].ToString());
            if (reader["IMAGENLOGOTICKETALTO"] != DBNull.Value) entity.IMAGENLOGOTICKETALTO=float.Parse(reader["IMAGENLOGOTICKETALTO"].ToString());
            if (reader["IMAGENLOGOTICKETANCHO"] != DBNull.Value) entity.IMAGENLOGOTICKETANCHO=float.Parse(reader["IMAGENLOGOTICKETANCHO"].ToString());
            if (reader["RUTAIMAGEN1"] != DBNull.Value) entity.RUTAIMAGEN1=reader["RUTAIMAGEN1"].ToString();
            if (reader["FOLIOPEDIDOSUGERIDO"] != DBNull.Value) entity.FOLIOPEDIDOSUGERIDO=int.Parse(reader["FOLIOPEDIDOSUGERIDO"].ToString());
            if (reader["FORMATOPEDIDOSUGERIDO"] != DBNull.Value) entity.FORMATOPEDIDOSUGERIDO=short.Parse(reader["FORMATOPEDIDOSUGERIDO"].ToString());
            // VALIDARPRECIOOTRACONTRA is parsed as an int and CONTRAVALCAJA as text, matching the
            // int and text pair VALIDARPRECIO and CONTRAPRECIO read earlier.
            if (reader["VALIDARPRECIOOTRACONTRA"] != DBNull.Value) entity.VALIDARPRECIOOTRACONTRA=int.Parse(reader["VALIDARPRECIOOTRACONTRA"].ToString());
            if (reader["CONTRAVALCAJA"] != DBNull.Value) entity.CONTRAVALCAJA=reader["CONTRAVALCAJA"].ToString();
            if (reader["COMPRASACTCOSTOCONIMP"] != DBNull.Value) entity.COMPRASACTCOSTOCONIMP=short.Parse(reader["COMPRASACTCOSTOCONIMP"].ToString());
            if (reader["DATOSRAZONSOCIALTF"] != DBNull.Value) entity.DATOSRAZONSOCIALTF=short.Parse(reader["DATOSRAZONSOCIALTF"].ToString());
            if (reader["CARACTRAZONSOCIAL"] != DBNull.Value) entity.CARACTRAZONSOCIAL=short.Parse(reader["CARACTRAZONSOCIAL"].ToString());
            if (reader["COMPRASACTCOSTOS"] != DBNull.Value) entity.COMPRASACTCOSTOS=short.Parse(reader["COMPRASACTCOSTOS"].ToString());
            if (reader["COMPRASACTPRECIOS"] != DBNull.Value) entity.COMPRASACTPRECIOS=short.Parse(reader["COMPRASACTPRECIOS"].ToString());
            if (reader["COMPRASACTUTILIDADES"] != DBNull.Value) entity.COMPRASACTUTILIDADES=short.Parse(reader["COMPRASACTUTILIDADES"].ToString());
            if (reader["VERSIONCS"] != DBNull.Value) entity.VERSIONCS=short.Parse(reader["VERSIONCS"].ToString()); 
            if (reader["CLAVEREGFISCAL"] != DBNull.Value) entity.CLAVEREGFISCAL=short.Parse(reader["CLAVEREGFISCAL"].ToString());
            if (reader["RENGLONDESCCONCEPTO"] != DBNull.Value) entity.RENGLONDESCCONCEPTO=short.Parse(reader["RENGLONDESCCONCEPTO"].ToString());
            if (reader["VALIDARFECHA"] != DBNull.Value) entity.VALIDARFECHA=short.Parse(reader["VALIDARFECHA"].ToString());
            if (reader["AGRUPARPRODUCTOCAJA"] != DBNull.Value) entity.AGRUPARPRODUCTOCAJA=short.Parse(reader["AGRUPARPRODUCTOCAJA"].ToString());
            if (reader["VALIDARMAXIMOEFECTIVOENCAJA"] != DBNull.Value) entity.VALIDARMAXIMOEFECTIVOENCAJA=short.Parse(reader["VALIDARMAXIMOEFECTIVOENCAJA"].ToString());
            // The two cash limits are parsed to double, so a value such as 5000.10 is held as its
            // nearest double and not as an exact decimal.
            if (reader["IMPORTEMAXIMOEFECTIVOENCAJA"] != DBNull.Value) entity.IMPORTEMAXIMOEFECTIVOENCAJA=double.Parse(reader["IMPORTEMAXIMOEFECTIVOENCAJA"].ToString());
            if (reader["CONFIGTECLADOCAJA"] != DBNull.Value) entity.CONFIGTECLADOCAJA=short.Parse(reader["CONFIGTECLADOCAJA"].ToString());
            if (reader["MAXDESCGLOBALCAJA"] != DBNull.Value) entity.MAXDESCGLOBALCAJA=double.Parse(reader["MAXDESCGLOBALCAJA"].ToString());
            if (reader["TIPODEPRECIOSUCURSAL"] != DBNull.Value) entity.TIPODEPRECIOSUCURSAL=short.Parse(reader["TIPODEPRECIOSUCURSAL"].ToString());
            // bool.Parse accepts only "True" or "False", ignoring case and surrounding whitespace.
            // A bit column arrives as a Boolean whose text is always "True" or "False" whatever
            // the culture, and it parses. An integer column would give "1" or "0", which throws
            // FormatException, so the columns read with bool.Parse must be bit.
            if (reader["REPORTEDECAMBIODEPRECIOENCOMPRA"] != DBNull.Value) entity.REPORTEDECAMBIODEPRECIOENCOMPRA=bool.Parse(reader["REPORTEDECAMBIODEPRECIOENCOMPRA"].ToString());
            if (reader["TIPOFRMCAJA"] != DBNull.Value) entity.TIPOFRMCAJA=short.Parse(reader["TIPOFRMCAJA"].ToString());
            if (reader["PARAMETROCOSTOSNETOCOMPRA"] != DBNull.Value) entity.PARAMETROCOSTOSNETOCOMPRA=short.Parse(reader["PARAMETROCOSTOSNETOCOMPRA"].ToString());
            if (reader["SUMARPRODUCTOSENAJUSTES"] != DBNull.Value) entity.SUMARPRODUCTOSENAJUSTES= bool.Parse(reader["SUMARPRODUCTOSENAJUSTES"].ToString());
            if (reader["MOSTRARSUCHIJAS"] != DBNull.Value) entity.MOSTRARSUCHIJAS= bool.Parse(reader["MOSTRARSUCHIJAS"].ToString());
            if (reader["FORMATODIFERENCIASAJUSTE"] != DBNull.Value) entity.FORMATODIFERENCIASAJUSTE=short.Parse(reader["FORMATODIFERENCIASAJUSTE"].ToString());
            if (reader["ESPACIADOTICKET"] != DBNull.Value) entity.ESPACIADOTICKET=short.Parse(reader["ESPACIADOTICKET"].ToString());
            if (reader["NOFUENTETICKET"] != DBNull.Value) entity.NOFUENTETICKET=short.Parse(reader["NOFUENTETICKET"].ToString());
            if (reader["SELECCIONARPRIMEROCLIETEPEDIDO"] != DBNull.Value) entity.SELECCIONARPRIMEROCLIETEPEDIDO= bool.Parse(reader["SELECCIONARPRIMEROCLIETEPEDIDO"].ToString());
            if (reader["COSTOSNETOORDENESDECOMPRA"] != DBNull.Value) entity.COSTOSNETOORDENESDECOMPRA= bool.Parse(reader["COSTOSNETOORDENESDECOMPRA"].ToString());
            if (reader["VALIDAREXISTENCIASCOTIZACIONES"] != DBNull.Value) entity.VALIDAREXISTENCIASCOTIZACIONES= bool.Parse(reader["VALIDAREXISTENCIASCOTIZACIONES"].ToString());
            if (reader["TBAVENTARALVETIA"] != DBNull.Value) entity.TBAVENTARALVETIA = bool.Parse(reader["TBAVENTARALVETIA"].ToString());
            if (reader["ADMINUNIDADSSN"] != DBNull.Value) entity.ADMINUNIDADSSN = reader["ADMINUNIDADSSN"].ToString();
            // A uniqueidentifier column comes back as a Guid whose ToString gives the 36-character
            // hyphenated form, which Guid.Parse reads back to the same value; text in any other
            // layout throws FormatException.
            if (reader["SRVNUBECLIENTEID"] != DBNull.Value) entity.SRVNUBECLIENTEID = Guid.Parse(reader["SRVNUBECLIENTEID"].ToString());
            if (reader["NOTIFICARALTADEUSUARIO"] != DBNull.Value) entity.NOTIFICARALTADEUSUARIO = bool.Parse(reader["NOTIFICARALTADEUSUARIO"].ToString());
            if (reader["NOTIFICARCAMBIOSENUSUARIO"] != DBNull.Value) entity.NOTIFICARCAMBIOSENUSUARIO = bool.Parse(reader["NOTIFICARCAMBIOSENUSUARIO"].ToString());
            if (reader["NOTIFICACORREOTAREATERMINADA"] != DBNull.Value) entity.NOTIFICACORREOTAREATERMINADA = bool.Parse(reader["NOTIFICACORREOTAREATERMINADA"].ToString());
            if (reader["TIPOPRECIOPORSUCURSALACTIVO"] != DBNull.Value) entity.TIPOPRECIOPORSUCURSALACTIVO = bool.Parse(reader["TIPOPRECIOPORSUCURSALACTIVO"].ToString());
            if (reader["CONFIRMARPINPAD"] != DBNull.Value) entity.CONFIRMARPINPAD = bool.Parse(reader["CONFIRMARPINPAD"].ToString());
            // The text columns from here on are copied as is, including values that look numeric,
            // such as HOSTTIMEOUT a few lines below, which stays a string in the entity and is not
            // checked for digits here.
            if (reader["BINESURL"] != DBNull.Value) entity.BINESURL = reader["BINESURL"].ToString() ;
            if (reader["CLAVEBINES"] != DBNull.Value) entity.CLAVEBINES = reader["CLAVEBINES"].ToString();
            if (reader["CLAVELOGS"] != DBNull.Value) entity.CLAVELOGS = reader["CLAVELOGS"].ToString();
            if (reader["CLAVESECRETA"] != DBNull.Value) entity.CLAVESECRETA = reader["CLAVESECRETA"].ToString();
            if (reader["COMERCIOAFILIACION"] != DBNull.Value) entity.COMERCIOAFILIACION = reader["COMERCIOAFILIACION"].ToString();
            if (reader["FUNCIONALIDADGARANTI"] != DBNull.Value) entity.FUNCIONALIDADGARANTI = bool.Parse(reader["FUNCIONALIDADGARANTI"].ToString());
            if (reader["FUNCIONALIDADMOTO"] != DBNull.Value) entity.FUNCIONALIDADMOTO = bool.Parse(reader["FUNCIONALIDADMOTO"].ToString());
            if (reader["HOSTTIMEOUT"] != DBNull.Value) entity.HOSTTIMEOUT = reader["HOSTTIMEOUT"].ToString();
            if (reader["HOSTURL"] != DBNull.Value) entity.HOSTURL = reader["HOSTURL"].ToString();
            if (reader["LOGS"] != DBNull.Value) entity.LOGS = bool.Parse(reader["LOGS"].ToString());
            if (reader["PINPADMENSAJE"] != DBNull.Value) entity.PINPADMENSAJE = reader["PINPADMENSAJE"].ToString();
            if (reader["TELECARGAURL"] != DBNull.Value) entity.TELECARGAURL = reader["TELECARGAURL"].ToString();
            if (reader["TOKENURL"] != DBNull.Value) entity.TOKENURL = reader["TOKENURL"].ToString();
            if (reader["PINPADIDAPLICACION"] != DBNull.Value) entity.PINPADIDAPLICACION = reader["PINPADIDAPLICACION"].ToString();
            if (reader["APLICAROFERTASOBREPRECIOPORVOLUMEN"] != DBNull.Value) entity.APLICAROFERTASOBREPRECIOPORVOLUMEN = bool.Parse(reader["APLICAROFERTASOBREPRECIOPORVOLUMEN"].ToString());
            if (reader["SALDOMOVSRVNUBE"] != DBNull.Value) entity.SALDOMOVSRVNUBE = bool.Parse(reader["SALDOMOVSRVNUBE"].ToString());
            // These three columns are parsed as ints, not bool, so they must be integer types even
            // when they hold only 0 or 1.
            if (reader["VALIDARDIASDEVOLUCION"] != DBNull.Value) entity.VALIDARDIASDEVOLUCION = int.Parse(reader["VALIDARDIASDEVOLUCION"].ToString());
            if (reader["DIASPERMITIDOSDEVOLUCION"] != DBNull.Value) entity.DIASPERMITIDOSDEVOLUCION = int.Parse(reader["DIASPERMITIDOSDEVOLUCION"].ToString());
            if (reader["CONDICIONDEVOLUCION"] != DBNull.Value) entity.CONDICIONDEVOLUCION = int.Parse(reader["CONDICIONDEVOLUCION"].ToString());
            // The QR lines mirror the PREFIJO set above with their own columns: text for the
            // prefix, then shorts for positions and digit counts, where GRPOSQR and GRDIGQR take
            // the place of GPOS and GDIG from the earlier set.
            if (reader["PREFIJOQR"] != DBNull.Value) entity.PREFIJOQR=reader["PREFIJOQR"].ToString();
            if (reader["PREFIJOPOSQR"] != DBNull.Value) entity.PREFIJOPOSQR = short.Parse(reader["PREFIJOPOSQR"].ToString());
            if (reader["CODIGOPOSQR"] != DBNull.Value) entity.CODIGOPOSQR= short.Parse(reader["CODIGOPOSQR"].ToString());
            if (reader["CODIGODIGQR"] != DBNull.Value) entity.CODIGODIGQR= short.Parse(reader["CODIGODIGQR"].ToString());
            if (reader["KGPOSQR"] != DBNull.Value) entity.KGPOSQR= short.Parse(reader["KGPOSQR"].ToString());
            if (reader["KGDIGQR"] != DBNull.Value) entity.KGDIGQR= short.Parse(reader["KGDIGQR"].ToString());
            if (reader["GRPOSQR"] != DBNull.Value) entity.GRPOSQR= short.Parse(reader["GRPOSQR"].ToString());
            if (reader["GRDIGQR"] != DBNull.Value) entity.GRDIGQR= short.Parse(reader["GRDIGQR"].ToString());
            // IDCLIENTETE is copied as text while IDSTORE on the next line is parsed as an int, so
            // only IDSTORE requires digits in its column.
            if (reader["IDCLIENTETE"] != DBNull.Value) entity.IDCLIENTETE= reader["IDCLIENTETE"].ToString();
            if (reader["IDSTORE"] != DBNull.Value) entity.IDSTORE = int.Parse(reader["IDSTORE"].ToString());
            if (reader["CLERKCODE"] != DBNull.Value) entity.CLERKCODE= reader["CLERKCODE"].ToString();
            if (reader["MOSTRARSALDO"] != DBNull.Value) entity.MOSTRARSALDO= short.Parse(reader["MOSTRARSALDO"].ToString());
            if (reader["MOSTRARBTNSALDO"] != DBNull.Value) entity.MOSTRARBTNSALDO= short.Parse(reader["MOSTRARBTNSALDO"].ToString());
            if (reader["ACTIVARVENTATE"] != DBNull.Value) entity.ACTIVARVENTATE= short.Parse(reader["ACTIVARVENTATE"].ToString());
            if (reader["URLTE"] != DBNull.Value) entity.URLTE= reader["URLTE"].ToString();
            // TIMEOUTTE is a short, so the largest value it can take is 32767; a larger stored
            // number throws OverflowException when parsed.
            if (reader["TIMEOUTTE"] != DBNull.Value) entity.TIMEOUTTE= short.Parse(reader["TIMEOUTTE"].ToString());
            if (reader["IDPROVEEDORTE"] != DBNull.Value) entity.IDPROVEEDORTE= short.Parse(reader["IDPROVEEDORTE"].ToString());
            // The FTP location, user and password are copied verbatim as text with no validation
            // here.
            if (reader["URLFTPTE"] != DBNull.Value) entity.URLFTPTE= reader["URLFTPTE"].ToString();
            if (reader["USUARIOFTPTE"] != DBNull.Value) entity.USUARIOFTPTE= reader["USUARIOFTPTE"].ToString();
            if (reader["PASSWORDFTPTE"] != DBNull.Value) entity.PASSWORDFTPTE= reader["PASSWORDFTPTE"].ToString();
            if (reader["PREFIJORECARGAS"] != DBNull.Value) entity.PREFIJORECARGAS= reader["PREFIJORECARGAS"].ToString();
            if (reader["FACT2RETLOCYRETIVA"] != DBNull.Value) entity.FACT2RETLOCYRETIVA= short.Parse(reader["FACT2RETLOCYRETIVA"].ToString());
            if (reader["FACTNUMERODECIMALES"] != DBNull.Value) entity.FACTNUMERODECIMALES= short.Parse(reader["FACTNUMERODECIMALES"].ToString());
            if (reader["FORMATONOTACREDITO"] != DBNull.Value) entity.FORMATONOTACREDITO= short.Parse(reader["FORMATONOTACREDITO"].ToString());
            if (reader["METODOFACTURAPERIODO"] != DBNull.Value) entity.METODOFACTURAPERIODO= short.Parse(reader["METODOFACTURAPERIODO"].ToString());
            if (reader["IDCUENTAEMPRESABANCODEFECTO"] != DBNull.Value) entity.IDCUENTAEMPRESABANCODEFECTO= int.Parse(reader["IDCUENTAEMPRESABANCODEFECTO"].ToString());
            if (reader["VERSIONCATBANCO"] != DBNull.Value) entity.VERSIONCATBANCO= short.Parse(reader["VERSIONCATBANCO"].ToString());
            if (reader["FOLIOREP"] != DBNull.Value) entity.FOLIOREP= int.Parse(reader["FOLIOREP"].ToString());
            if (reader["FORMATOREP"] != DBNull.Value) entity.FORMATOREP= short.Parse(reader["FORMATOREP"].ToString());
            if (reader["FACTIESPSMODO"] != DBNull.Value) entity.FACTIESPSMODO= short.Parse(reader["FACTIESPSMODO"].ToString());
            // SRVECOMMERCEACTIVO uses bool.Parse, so its column must be bit, unlike IDPUESTOINFO
            // on the next line, which needs an integer type.
            if (reader["SRVECOMMERCEACTIVO"] != DBNull.Value) entity.SRVECOMMERCEACTIVO= bool.Parse(reader["SRVECOMMERCEACTIVO"].ToString());
            if (reader["IDPUESTOINFO"] != DBNull.Value) entity.IDPUESTOINFO= int.Parse(reader["IDPUESTOINFO"].ToString());
            // The last text columns in this run are copied as is, and an empty value stays an
            // empty string rather than being treated as NULL.
            if (reader["MISION"] != DBNull.Value) entity.MISION= reader["MISION"].ToString();
            if (reader["VISION"] != DBNull.Value) entity.VISION= reader["VISION"].ToString();
            if (reader["FACEBOOK"] != DBNull.Value) entity.FACEBOOK= reader["FACEBOOK"].ToString();
            if (reader["INSTAGRAM"] != DBNull.Value) entity.INSTAGRAM= reader["INSTAGRAM"].ToString();
            if (reader["TWITTER"] != DBNull.Value) entity.TWITTER= reader["TWITTER"].ToString();
            if (reader["LINKEDIN"] != DBNull.Value) entity.LINKEDIN= reader["LINKEDIN"].ToString();



            // CAMPOS RELACIONADOS CON EL SERVIDOR CLOUD
            if (reader["IdSucursal"] != DBNull.Value)
                entity.IdSucursal = int.Parse(reader["IdSucursal"].ToString());

            // new Guid(string) accepts the same textual formats as Guid.Parse, so this line and
            // the Guid.Parse lines elsewhere in the method behave alike for a uniqueidentifier
            // column; malformed text throws FormatException in both.
            if (reader["IdAplicacion"] != DBNull.Value)
                entity.IdAplicacion = new Guid(reader["IdAplicacion"].ToString());

            // The RalveTiaEs... flags are read as short and not bool, so these columns must
            // hold numeric values, not bit.
            if (reader["RalveTiaEsActivo"] != DBNull.Value)
                entity.RalveTiaEsActivo = short.Parse(reader["RalveTiaEsActivo"].ToString());

            // The connection text is copied as is with no check of its contents; an empty string
            // is stored as empty, while a NULL leaves the property at its initial value.
            if (reader["RalveTiaConnString"] != DBNull.Value)
                entity.RalveTiaConnString = reader["RalveTiaConnString"].ToString();

            if (reader["RalveTiaEsServidor"] != DBNull.Value)
                entity.RalveTiaEsServidor = short.Parse(reader["RalveTiaEsServidor"].ToString());

            if (reader["RalveTiaEsProvisionado"] != DBNull.Value)
                entity.RalveTiaEsProvisionado = short.Parse(reader["RalveTiaEsProvisionado"].ToString());

            if (reader["RalveTiaEsSyncManual"] != DBNull.Value)
                entity.RalveTiaEsSyncManual = short.Parse(reader["RalveTiaEsSyncManual"].ToString());

            // RalveTiaFrecuenciaSync is a short, so a value above 32767 throws OverflowException;
            // this method does not interpret the number in any way.
            if (reader["RalveTiaFrecuenciaSync"] != DBNull.Value)
                entity.RalveTiaFrecuenciaSync = short.Parse(reader["RalveTiaFrecuenciaSync"].ToString());

            if (reader["RalveTiaUsuario"] != DBNull.Value)
                entity.RalveTiaUsuario = reader["RalveTiaUsuario"].ToString();

            if (reader["RalveTiaContrasenia"] != DBNull.Value)
                entity.RalveTiaContrasenia = reader["RalveTiaContrasenia"].ToString();

            // RalveTiaIdCliente is parsed as an int, so it needs an integer or numeric-text
            // column; non-numeric text throws FormatException.
            if (reader["RalveTiaIdCliente"] != DBNull.Value)
                entity.RalveTiaIdCliente = int.Parse(reader["RalveTiaIdCliente"].ToString());

            // From here the columns switch back to upper-case names, and the flags among them use
            // bool.Parse again, so these must be bit columns, unlike the RalveTia short flags just
            // above.
            if (reader["RALVETIABDACTUALIZADA"] != DBNull.Value) entity.RALVETIABDACTUALIZADA = bool.Parse(reader["RALVETIABDACTUALIZADA"].ToString());
            if (reader["VERSIONRALVETIA"] != DBNull.Value) entity.VERSIONRALVETIA = short.Parse(reader["VERSIONRALVETIA"].ToString());
            if (reader["URLSRVNUBE"] != DBNull.Value) entity.URLSRVNUBE = reader["URLSRVNUBE"].ToString();
            if (reader["CAJAMOVSRVNUBE"] != DBNull.Value) entity.CAJAMOVSRVNUBE = bool.Parse(reader["CAJAMOVSRVNUBE"].ToString());
            if (reader["COMPRASSRVNUBE"] != DBNull.Value) entity.COMPRASSRVNUBE = bool.Parse(reader["COMPRASSRVNUBE"].ToString());
            if (reader["SRVNUBECLIENTEID"] != DBNull.Value) entity.SRVNUBECLIENTEID = Guid.Parse(reader["SRVNUBECLIENTEID"].ToString());
            if (reader["USUARIOSSRVNUBE"] != DBNull.Value) entity.USUARIOSSRVNUBE = bool.Parse(reader["USUARIOSSRVNUBE"].ToString());
            if (reader["CORTESSRVNUBE"] != DBNull.Value) entity.CORTESSRVNUBE = bool.Parse(reader["CORTESSRVNUBE"].ToString());
            if (reader["PRODUCCIONMASASRVNUBE"] != DBNull.Value) entity.PRODUCCIONMASASRVNUBE = bool.Parse(reader["PRODUCCIONMASASRVNUBE"].ToString());
            if (reader["PERMITIRSELECCIONARFECHAENABONOS"] != DBNull.Value) entity.PERMITIRSELECCIONARFECHAENABONOS = bool.Parse(reader["PERMITIRSELECCIONARFECHAENABONOS"].ToString());
            if (reader["PRODUCCIONMASAACTIVO"] != DBNull.Value) entity.PRODUCCIONMASAACTIVO = bool.Parse(reader["PRODUCCIONMASAACTIVO"].ToString());

            
            // RENDIMIENTOESPERADOPORSACODEMASA is a decimal and keeps its stored digits exactly,
            // while the flag on the next line is a bool and needs a bit column.
            if (reader["RENDIMIENTOESPERADOPORSACODEMASA"] != DBNull.Value) entity.RENDIMIENTOESPERADOPORSACODEMASA = decimal.Parse(reader["RENDIMIENTOESPERADOPORSACODEMASA"].ToString());
            if (reader["DESCONTAREXISTENCIAINSUMOENCORTE"] != DBNull.Value) entity.DESCONTAREXISTENCIAINSUMOENCORTE = bool.Parse(reader["DESCONTAREXISTENCIAINSUMOENCORTE"].ToString());
            // The three lens-style values are parsed to decimal, whose default style accepts a
            // leading minus sign, so a stored -1.25 keeps both its sign and its two decimal places
            // exactly.
            if (reader["ESFERA"] != DBNull.Value) entity.ESFERA = decimal.Parse(reader["ESFERA"].ToString());
            if (reader["CILINDRO"] != DBNull.Value) entity.CILINDRO = decimal.Parse(reader["CILINDRO"].ToString());
            if (reader["ADICION"] != DBNull.Value) entity.ADICION = decimal.Parse(reader["ADICION"].ToString());
            // The three FORMATO columns are shorts, so each must hold a whole number within the
            // short range; a fractional or bit value would throw FormatException.
            if (reader["FORMATOCORTEZ"] != DBNull.Value) entity.FORMATOCORTEZ = short.Parse(reader["FORMATOCORTEZ"].ToString());
            if (reader["FORMATORECETA"] != DBNull.Value) entity.FORMATORECETA = short.Parse(reader["FORMATORECETA"].ToString());
            if (reader["FORMATOCONSULTAMEDICA"] != DBNull.Value) entity.FORMATOCONSULTAMEDICA = short.Parse(reader["FORMATOCONSULTAMEDICA"].ToString());
            // FOLIODEVOLUCIONVALES and IDPRODUCTOCOMISIONFPAGO are ints while
            // ORIGENPORCCOMISIONFPAGO is a short, so each line's parse must keep matching its
            // property type.
            if (reader["FOLIODEVOLUCIONVALES"] != DBNull.Value) entity.FOLIODEVOLUCIONVALES = int.Parse(reader["FOLIODEVOLUCIONVALES"].ToString());
            if (reader["IDPRODUCTOCOMISIONFPAGO"] != DBNull.Value) entity.IDPRODUCTOCOMISIONFPAGO = int.Parse(reader["IDPRODUCTOCOMISIONFPAGO"].ToString());
            if (reader["ORIGENPORCCOMISIONFPAGO"] != DBNull.Value) entity.ORIGENPORCCOMISIONFPAGO = short.Parse(reader["ORIGENPORCCOMISIONFPAGO"].ToString());
            if (reader["FILTROMOSTRARFACTURAS"] != DBNull.Value) entity.FILTROMOSTRARFACTURAS = short.Parse(reader["FILTROMOSTRARFACTURAS"].ToString());
            if (reader["FILTROMOSTRARCOMPRAS"] != DBNull.Value) entity.FILTROMOSTRARCOMPRAS = short.Parse(reader["FILTROMOSTRARCOMPRAS"].ToString());
            // The six decimal-count columns are shorts and are not range-checked here, so any
            // value that fits in a short, including a negative one, reaches the entity unchanged.
            if (reader["NUMERODECIMALESCOSTOSCOMPRA"] != DBNull.Value) entity.NUMERODECIMALESCOSTOSCOMPRA = short.Parse(reader["NUMERODECIMALESCOSTOSCOMPRA"].ToString());
            if (reader["NUMERODECIMALESPRECIOSCOMPRA"] != DBNull.Value) entity.NUMERODECIMALESPRECIOSCOMPRA = short.Parse(reader["NUMERODECIMALESPRECIOSCOMPRA"].ToString());
            if (reader["NUMERODECIMALESCOSTOSFACTURACION"] != DBNull.Value) entity.NUMERODECIMALESCOSTOSFACTURACION = short.Parse(reader["NUMERODECIMALESCOSTOSFACTURACION"].ToString());
            if (reader["NUMERODECIMALESPRECIOSFACTURACION"] != DBNull.Value) entity.NUMERODECIMALESPRECIOSFACTURACION = short.Parse(reader["NUMERODECIMALESPRECIOSFACTURACION"].ToString());
            if (reader["NUMERODECIMALESCOSTOSCAJA"] != DBNull.Value) entity.NUMERODECIMALESCOSTOSCAJA = short.Parse(reader["NUMERODECIMALESCOSTOSCAJA"].ToString());
            if (reader["NUMERODECIMALESPRECIOSCAJA"] != DBNull.Value) entity.NUMERODECIMALESPRECIOSCAJA = short.Parse(reader["NUMERODECIMALESPRECIOSCAJA"].ToString());
            if (reader["ORIGENNUMERODECIMALESCOMPRAS"] != DBNull.Value) entity.ORIGENNUMERODECIMALESCOMPRAS = short.Parse(reader["ORIGENNUMERODECIMALESCOMPRAS"].ToString());
            // BLOQUEOFECHAYHORAACTIVO is the last column read, and like the other bool.Parse lines
            // it needs a bit column; any column added after it needs its own line, since nothing
            // in this method copies columns automatically.
            if (reader["BLOQUEOFECHAYHORAACTIVO"] != DBNull.Value) entity.BLOQUEOFECHAYHORAACTIVO = bool.Parse(reader["BLOQUEOFECHAYHORAACTIVO"].ToString());











            // The populated object is returned only when every line above succeeded; after any
            // exception nothing is returned, and the reader stays on the same row because this
            // method never advances or closes it.
            return entity;
        }
    }
}
