/*
 * Copies each property of an Entities.Sistema record into a named parameter on a SqlCommand that
 * the caller supplies, turning missing values into DBNull.Value so the server receives SQL NULL.
 * ToSql, the only method here, runs one fixed block per property, 437 in all. Each block adds
 * exactly one parameter named "@" plus the property name, holding either the property value or
 * DBNull.Value. Nothing is opened, executed or cleared: the caller builds the command, calls ToSql
 * once, then runs it. String properties go through string.IsNullOrEmpty, so "" also becomes NULL,
 * while other properties are tested only against null, so 0 or false travel as real values.
 */
using System;
using System.Data.SqlClient;

namespace TELTELIN.CapaDatos
{
    public partial class SistemaSql
    {
		    /// <summary>
		    /// Appends to sqlCmd.Parameters and never reassigns sqlCmd, so the ref only hands over
		    /// the command object the caller already holds, and every change shows through that
		    /// object. item must not be null: the first block reads item.NOMBRE, which would throw
		    /// NullReferenceException before any parameter is added. The collection is never
		    /// cleared, so a second call on the same command adds a second parameter under every
		    /// name; pass a fresh command or clear Parameters first. Nothing is caught, so if
		    /// AddWithValue throws partway, the parameters added before it stay in the collection.
		    /// </summary>
		    private void ToSql(Entities.Sistema item, ref SqlCommand sqlCmd)
		    {
			    // This is the first use of the string rule, which every string property repeats:
			    // IsNullOrEmpty sends DBNull.Value for both null and "", so a NOMBRE of "" is
			    // stored as NULL and never as an empty string. Whitespace is not trimmed, so a
			    // NOMBRE of " " passes the test and is sent as a one-space string.
			    if (!string.IsNullOrEmpty(item.NOMBRE))
				    sqlCmd.Parameters.AddWithValue("@NOMBRE", item.NOMBRE);
			else
				sqlCmd.Parameters.AddWithValue("@NOMBRE", DBNull.Value);
			    // DOMICILIO is passed as held, with no length check, so any column limit is
			    // enforced by the server when the command runs. For a string value, SqlClient
			    // infers an NVarChar parameter whose size comes from the length of the value.
			    if (!string.IsNullOrEmpty(item.DOMICILIO))
				    sqlCmd.Parameters.AddWithValue("@DOMICILIO", item.DOMICILIO);
			else
				sqlCmd.Parameters.AddWithValue("@DOMICILIO", DBNull.Value);
			    // Each block is independent of its neighbours. A filled SMTPSERVIDOR with an empty
			    // SMTPPUERTO still sends the text plus a NULL @SMTPPUERTO, because nothing here
			    // ties related fields together.
			    if (!string.IsNullOrEmpty(item.SMTPSERVIDOR))
				    sqlCmd.Parameters.AddWithValue("@SMTPSERVIDOR", item.SMTPSERVIDOR);
			else
				sqlCmd.Parameters.AddWithValue("@SMTPSERVIDOR", DBNull.Value);
			    // SMTPPUERTO must be a string, because string.IsNullOrEmpty accepts only strings.
			    // A value such as "25" therefore goes out as text, any numeric conversion happens
			    // on the server, and text such as "x" passes through untouched.
			    if (!string.IsNullOrEmpty(item.SMTPPUERTO))
				    sqlCmd.Parameters.AddWithValue("@SMTPPUERTO", item.SMTPPUERTO);
			else
				sqlCmd.Parameters.AddWithValue("@SMTPPUERTO", DBNull.Value);
			    // No format check is made on SMTPCORREO. "abc" is sent as "abc"; only "" or null
			    // become NULL.
			    if (!string.IsNullOrEmpty(item.SMTPCORREO))
				    sqlCmd.Parameters.AddWithValue("@SMTPCORREO", item.SMTPCORREO);
			else
				sqlCmd.Parameters.AddWithValue("@SMTPCORREO", DBNull.Value);
			    // The parameter name contains the letter Ñ. C# string literals are UTF-16, so
			    // SqlClient receives that character intact, and the name the command text declares
			    // must contain the same Ñ for the value to match it.
			    if (!string.IsNullOrEmpty(item.SMTPCONTRASEÑA))
				    sqlCmd.Parameters.AddWithValue("@SMTPCONTRASEÑA", item.SMTPCONTRASEÑA);
			else
				sqlCmd.Parameters.AddWithValue("@SMTPCONTRASEÑA", DBNull.Value);
			    // EMAIL, and further down EMAILFACT, EMAILCCDIRECCION and EMAILNOMBREEMISOR, are
			    // strings and follow the empty-to-NULL rule. EMAILSSL, EMAILCC and
			    // EMAILNOMBREDEFAULT are not strings and are tested only against null.
			    if (!string.IsNullOrEmpty(item.EMAIL))
				    sqlCmd.Parameters.AddWithValue("@EMAIL", item.EMAIL);
			else
				sqlCmd.Parameters.AddWithValue("@EMAIL", DBNull.Value);
			    // RUTA is sent verbatim. Nothing here checks that the path exists or normalises
			    // its separators. The later RUTACBB, RUTACERTIFICADO, RUTALLAVE, RUTACFDI and
			    // RUTAIMAGEN1 are strings handled the same way.
			    if (!string.IsNullOrEmpty(item.RUTA))
				    sqlCmd.Parameters.AddWithValue("@RUTA", item.RUTA);
			else
				sqlCmd.Parameters.AddWithValue("@RUTA", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.TICKETENC1))
				    sqlCmd.Parameters.AddWithValue("@TICKETENC1", item.TICKETENC1);
			else
				sqlCmd.Parameters.AddWithValue("@TICKETENC1", DBNull.Value);
			    // This is the first non-string test. For a Nullable<T> property, != null checks
			    // HasValue, and boxing for AddWithValue yields the underlying T, so SqlClient
			    // infers the type from T itself. A null property becomes DBNull; a 0 or false is
			    // sent as that value. For a non-nullable value type the test is always true.
			    if (item.TICKETENC1IZQ != null)
				    sqlCmd.Parameters.AddWithValue("@TICKETENC1IZQ", item.TICKETENC1IZQ);
			else
				sqlCmd.Parameters.AddWithValue("@TICKETENC1IZQ", DBNull.Value);
			    // Each half of a pair is tested on its own. A TICKETENC2 of "" with TICKETENC2IZQ
			    // set sends NULL text plus the real IZQ value; a filled text with a null IZQ sends
			    // the text plus NULL.
			    if (!string.IsNullOrEmpty(item.TICKETENC2))
				    sqlCmd.Parameters.AddWithValue("@TICKETENC2", item.TICKETENC2);
			else
				sqlCmd.Parameters.AddWithValue("@TICKETENC2", DBNull.Value);
			    // A DBNull value gives SqlClient no CLR type to infer from, so such a parameter
			    // keeps the SqlParameter default type instead of one matched to the column. The
			    // server converts the NULL to the column's type.
			    if (item.TICKETENC2IZQ != null)
				    sqlCmd.Parameters.AddWithValue("@TICKETENC2IZQ", item.TICKETENC2IZQ);
			else
				sqlCmd.Parameters.AddWithValue("@TICKETENC2IZQ", DBNull.Value);
			    // The number in each name is the only link between a text and its IZQ partner.
			    // Renaming one side of a pair needs the same change in the command text that
			    // consumes the parameters.
			    if (!string.IsNullOrEmpty(item.TICKETENC3))
				    sqlCmd.Parameters.AddWithValue("@TICKETENC3", item.TICKETENC3);
			else
				sqlCmd.Parameters.AddWithValue("@TICKETENC3", DBNull.Value);
			    if (item.TICKETENC3IZQ != null)
				    sqlCmd.Parameters.AddWithValue("@TICKETENC3IZQ", item.TICKETENC3IZQ);
			else
				sqlCmd.Parameters.AddWithValue("@TICKETENC3IZQ", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.TICKETENC4))
				    sqlCmd.Parameters.AddWithValue("@TICKETENC4", item.TICKETENC4);
			else
				sqlCmd.Parameters.AddWithValue("@TICKETENC4", DBNull.Value);
			    // TICKETENC4IZQ uses the same null-only test, so its value goes out exactly as
			    // held, with no range or value check here.
			    if (item.TICKETENC4IZQ != null)
				    sqlCmd.Parameters.AddWithValue("@TICKETENC4IZQ", item.TICKETENC4IZQ);
			else
				sqlCmd.Parameters.AddWithValue("@TICKETENC4IZQ", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.TICKETENC5))
				    sqlCmd.Parameters.AddWithValue("@TICKETENC5", item.TICKETENC5);
			else
				sqlCmd.Parameters.AddWithValue("@TICKETENC5", DBNull.Value);
			    // The fifth and sixth pairs close the TICKETENC run, which ends with twelve
			    // parameters added.
			    if (item.TICKETENC5IZQ != null)
				    sqlCmd.Parameters.AddWithValue("@TICKETENC5IZQ", item.TICKETENC5IZQ);
			else
				sqlCmd.Parameters.AddWithValue("@TICKETENC5IZQ", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.TICKETENC6))
				    sqlCmd.Parameters.AddWithValue("@TICKETENC6", item.TICKETENC6);
			else
				sqlCmd.Parameters.AddWithValue("@TICKETENC6", DBNull.Value);
			    if (item.TICKETENC6IZQ != null)
				    sqlCmd.Parameters.AddWithValue("@TICKETENC6IZQ", item.TICKETENC6IZQ);
			else
				sqlCmd.Parameters.AddWithValue("@TICKETENC6IZQ", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.TICKETPIE1))
				    sqlCmd.Parameters.AddWithValue("@TICKETPIE1", item.TICKETPIE1);
			else
				sqlCmd.Parameters.AddWithValue("@TICKETPIE1", DBNull.Value);
			    if (item.TICKETPIE1IZQ != null)
				    sqlCmd.Parameters.AddWithValue("@TICKETPIE1IZQ", item.TICKETPIE1IZQ);
			else
				sqlCmd.Parameters.AddWithValue("@TICKETPIE1IZQ", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.TICKETPIE2))
				    sqlCmd.Parameters.AddWithValue("@TICKETPIE2", item.TICKETPIE2);
			else
				sqlCmd.Parameters.AddWithValue("@TICKETPIE2", DBNull.Value);
			    if (item.TICKETPIE2IZQ != null)
				    sqlCmd.Parameters.AddWithValue("@TICKETPIE2IZQ", item.TICKETPIE2IZQ);
			else
				sqlCmd.Parameters.AddWithValue("@TICKETPIE2IZQ", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.TICKETPIE3))
				    sqlCmd.Parameters.AddWithValue("@TICKETPIE3", item.TICKETPIE3);
			else
				sqlCmd.Parameters.AddWithValue("@TICKETPIE3", DBNull.Value);
			    // An empty TICKETPIE3 does not suppress TICKETPIE3IZQ. Both parameters are always
			    // added, one of them possibly as NULL.
			    if (item.TICKETPIE3IZQ != null)
				    sqlCmd.Parameters.AddWithValue("@TICKETPIE3IZQ", item.TICKETPIE3IZQ);
			else
				sqlCmd.Parameters.AddWithValue("@TICKETPIE3IZQ", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.TICKETPIE4))
				    sqlCmd.Parameters.AddWithValue("@TICKETPIE4", item.TICKETPIE4);
			else
				sqlCmd.Parameters.AddWithValue("@TICKETPIE4", DBNull.Value);
			    if (item.TICKETPIE4IZQ != null)
				    sqlCmd.Parameters.AddWithValue("@TICKETPIE4IZQ", item.TICKETPIE4IZQ);
			else
				sqlCmd.Parameters.AddWithValue("@TICKETPIE4IZQ", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.TICKETPIE5))
				    sqlCmd.Parameters.AddWithValue("@TICKETPIE5", item.TICKETPIE5);
			else
				sqlCmd.Parameters.AddWithValue("@TICKETPIE5", DBNull.Value);
			    if (item.TICKETPIE5IZQ != null)
				    sqlCmd.Parameters.AddWithValue("@TICKETPIE5IZQ", item.TICKETPIE5IZQ);
			else
				sqlCmd.Parameters.AddWithValue("@TICKETPIE5IZQ", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.TICKETPIE6))
				    sqlCmd.Parameters.AddWithValue("@TICKETPIE6", item.TICKETPIE6);
			else
				sqlCmd.Parameters.AddWithValue("@TICKETPIE6", DBNull.Value);
			    if (item.TICKETPIE6IZQ != null)
				    sqlCmd.Parameters.AddWithValue("@TICKETPIE6IZQ", item.TICKETPIE6IZQ);
			else
				sqlCmd.Parameters.AddWithValue("@TICKETPIE6IZQ", DBNull.Value);
			    // FOLIOTICKET is tested against null only, so 0 is sent as 0 and not NULL. The
			    // string rule's treatment of "" has no counterpart for numbers or flags.
			    if (item.FOLIOTICKET != null)
				    sqlCmd.Parameters.AddWithValue("@FOLIOTICKET", item.FOLIOTICKET);
			else
				sqlCmd.Parameters.AddWithValue("@FOLIOTICKET", DBNull.Value);
			    // CONFIRTICKET and the next CONFIRIMPORTE use the null-only test, so a false or 0
			    // stays distinct from NULL in the database.
			    if (item.CONFIRTICKET != null)
				    sqlCmd.Parameters.AddWithValue("@CONFIRTICKET", item.CONFIRTICKET);
			else
				sqlCmd.Parameters.AddWithValue("@CONFIRTICKET", DBNull.Value);
			    if (item.CONFIRIMPORTE != null)
				    sqlCmd.Parameters.AddWithValue("@CONFIRIMPORTE", item.CONFIRIMPORTE);
			else
				sqlCmd.Parameters.AddWithValue("@CONFIRIMPORTE", DBNull.Value);
			    // IMAGEN1 opens a seven-parameter group: one string, then POSV, POSH, ALTO, ANCHO,
			    // ACTIVO and REP, each null-tested. An IMAGEN1 of "" with IMAGEN1ALTO 100 sends
			    // NULL for @IMAGEN1 and 100 for @IMAGEN1ALTO; the group's parameters are not
			    // suppressed as a set.
			    if (!string.IsNullOrEmpty(item.IMAGEN1))
				    sqlCmd.Parameters.AddWithValue("@IMAGEN1", item.IMAGEN1);
			else
				sqlCmd.Parameters.AddWithValue("@IMAGEN1", DBNull.Value);
			    // There is no range check on the position values. A negative IMAGEN1POSV such as
			    // -5 passes through as -5.
			    if (item.IMAGEN1POSV != null)
				    sqlCmd.Parameters.AddWithValue("@IMAGEN1POSV", item.IMAGEN1POSV);
			else
				sqlCmd.Parameters.AddWithValue("@IMAGEN1POSV", DBNull.Value);
			    if (item.IMAGEN1POSH != null)
				    sqlCmd.Parameters.AddWithValue("@IMAGEN1POSH", item.IMAGEN1POSH);
			else
				sqlCmd.Parameters.AddWithValue("@IMAGEN1POSH", DBNull.Value);
			    if (item.IMAGEN1ALTO != null)
				    sqlCmd.Parameters.AddWithValue("@IMAGEN1ALTO", item.IMAGEN1ALTO);
			else
				sqlCmd.Parameters.AddWithValue("@IMAGEN1ALTO", DBNull.Value);
			    // IMAGEN1ANCHO of 0 is sent as 0; only an unset value becomes NULL.
			    if (item.IMAGEN1ANCHO != null)
				    sqlCmd.Parameters.AddWithValue("@IMAGEN1ANCHO", item.IMAGEN1ANCHO);
			else
				sqlCmd.Parameters.AddWithValue("@IMAGEN1ANCHO", DBNull.Value);
			    // An ACTIVO of false is not null, so it is sent as false. An unset value becomes
			    // NULL, so false and NULL remain different states for the server.
			    if (item.IMAGEN1ACTIVO != null)
				    sqlCmd.Parameters.AddWithValue("@IMAGEN1ACTIVO", item.IMAGEN1ACTIVO);
			else
				sqlCmd.Parameters.AddWithValue("@IMAGEN1ACTIVO", DBNull.Value);
			    if (item.IMAGEN1REP != null)
				    sqlCmd.Parameters.AddWithValue("@IMAGEN1REP", item.IMAGEN1REP);
			else
				sqlCmd.Parameters.AddWithValue("@IMAGEN1REP", DBNull.Value);
			    // IMAGEN2 repeats the IMAGEN1 layout exactly: one string and six null-tested
			    // values through IMAGEN2REP.
			    if (!string.IsNullOrEmpty(item.IMAGEN2))
				    sqlCmd.Parameters.AddWithValue("@IMAGEN2", item.IMAGEN2);
			else
				sqlCmd.Parameters.AddWithValue("@IMAGEN2", DBNull.Value);
			    if (item.IMAGEN2POSV != null)
				    sqlCmd.Parameters.AddWithValue("@IMAGEN2POSV", item.IMAGEN2POSV);
			else
				sqlCmd.Parameters.AddWithValue("@IMAGEN2POSV", DBNull.Value);
			    if (item.IMAGEN2POSH != null)
				    sqlCmd.Parameters.AddWithValue("@IMAGEN2POSH", item.IMAGEN2POSH);
			else
				sqlCmd.Parameters.AddWithValue("@IMAGEN2POSH", DBNull.Value);
			    if (item.IMAGEN2ALTO != null)
				    sqlCmd.Parameters.AddWithValue("@IMAGEN2ALTO", item.IMAGEN2ALTO);
			else
				sqlCmd.Parameters.AddWithValue("@IMAGEN2ALTO", DBNull.Value);
			    if (item.IMAGEN2ANCHO != null)
				    sqlCmd.Parameters.AddWithValue("@IMAGEN2ANCHO", item.IMAGEN2ANCHO);
			else
				sqlCmd.Parameters.AddWithValue("@IMAGEN2ANCHO", DBNull.Value);
			    if (item.IMAGEN2ACTIVO != null)
				    sqlCmd.Parameters.AddWithValue("@IMAGEN2ACTIVO", item.IMAGEN2ACTIVO);
			else
				sqlCmd.Parameters.AddWithValue("@IMAGEN2ACTIVO", DBNull.Value);
			    if (item.IMAGEN2REP != null)
				    sqlCmd.Parameters.AddWithValue("@IMAGEN2REP", item.IMAGEN2REP);
			else
				sqlCmd.Parameters.AddWithValue("@IMAGEN2REP", DBNull.Value);
			    // IMAGEN3 has the same seven-parameter layout as IMAGEN1 and IMAGEN2.
			    if (!string.IsNullOrEmpty(item.IMAGEN3))
				    sqlCmd.Parameters.AddWithValue("@IMAGEN3", item.IMAGEN3);
			else
				sqlCmd.Parameters.AddWithValue("@IMAGEN3", DBNull.Value);
			    if (item.IMAGEN3POSV != null)
				    sqlCmd.Parameters.AddWithValue("@IMAGEN3POSV", item.IMAGEN3POSV);
			else
				sqlCmd.Parameters.AddWithValue("@IMAGEN3POSV", DBNull.Value);
			    if (item.IMAGEN3POSH != null)
				    sqlCmd.Parameters.AddWithValue("@IMAGEN3POSH", item.IMAGEN3POSH);
			else
				sqlCmd.Parameters.AddWithValue("@IMAGEN3POSH", DBNull.Value);
			    if (item.IMAGEN3ALTO != null)
				    sqlCmd.Parameters.AddWithValue("@IMAGEN3ALTO", item.IMAGEN3ALTO);
			else
				sqlCmd.Parameters.AddWithValue("@IMAGEN3ALTO", DBNull.Value);
			    if (item.IMAGEN3ANCHO != null)
				    sqlCmd.Parameters.AddWithValue("@IMAGEN3ANCHO", item.IMAGEN3ANCHO);
			else
				sqlCmd.Parameters.AddWithValue("@IMAGEN3ANCHO", DBNull.Value);
			    if (item.IMAGEN3ACTIVO != null)
				    sqlCmd.Parameters.AddWithValue("@IMAGEN3ACTIVO", item.IMAGEN3ACTIVO);
			else
				sqlCmd.Parameters.AddWithValue("@IMAGEN3ACTIVO", DBNull.Value);
			    if (item.IMAGEN3REP != null)
				    sqlCmd.Parameters.AddWithValue("@IMAGEN3REP", item.IMAGEN3REP);
			else
				sqlCmd.Parameters.AddWithValue("@IMAGEN3REP", DBNull.Value);
			    // The IMAGENRPT group has six parameters, not seven: it has POSV, POSH, ALTO,
			    // ANCHO and ACTIVO but no REP.
			    if (!string.IsNullOrEmpty(item.IMAGENRPT))
				    sqlCmd.Parameters.AddWithValue("@IMAGENRPT", item.IMAGENRPT);
			else
				sqlCmd.Parameters.AddWithValue("@IMAGENRPT", DBNull.Value);
			    if (item.IMAGENRPTPOSV != null)
				    sqlCmd.Parameters.AddWithValue("@IMAGENRPTPOSV", item.IMAGENRPTPOSV);
			else
				sqlCmd.Parameters.AddWithValue("@IMAGENRPTPOSV", DBNull.Value);
			    if (item.IMAGENRPTPOSH != null)
				    sqlCmd.Parameters.AddWithValue("@IMAGENRPTPOSH", item.IMAGENRPTPOSH);
			else
				sqlCmd.Parameters.AddWithValue("@IMAGENRPTPOSH", DBNull.Value);
			    if (item.IMAGENRPTALTO != null)
				    sqlCmd.Parameters.AddWithValue("@IMAGENRPTALTO", item.IMAGENRPTALTO);
			else
				sqlCmd.Parameters.AddWithValue("@IMAGENRPTALTO", DBNull.Value);
			    if (item.IMAGENRPTANCHO != null)
				    sqlCmd.Parameters.AddWithValue("@IMAGENRPTANCHO", item.IMAGENRPTANCHO);
			else
				sqlCmd.Parameters.AddWithValue("@IMAGENRPTANCHO", DBNull.Value);
			    if (item.IMAGENRPTACTIVO != null)
				    sqlCmd.Parameters.AddWithValue("@IMAGENRPTACTIVO", item.IMAGENRPTACTIVO);
			else
				sqlCmd.Parameters.AddWithValue("@IMAGENRPTACTIVO", DBNull.Value);
			    // LICENCIA is a string, while the following NOLICENCIAS is null-tested. A LICENCIA
			    // of "" becomes NULL even when NOLICENCIAS is 0, which is sent as 0.
			    if (!string.IsNullOrEmpty(item.LICENCIA))
				    sqlCmd.Parameters.AddWithValue("@LICENCIA", item.LICENCIA);
			else
				sqlCmd.Parameters.AddWithValue("@LICENCIA", DBNull.Value);
			    if (item.NOLICENCIAS != null)
				    sqlCmd.Parameters.AddWithValue("@NOLICENCIAS", item.NOLICENCIAS);
			else
				sqlCmd.Parameters.AddWithValue("@NOLICENCIAS", DBNull.Value);
			    // FOLIORECETA is a non-string counter, passed as held with no increment or range
			    // check here.
			    if (item.FOLIORECETA != null)
				    sqlCmd.Parameters.AddWithValue("@FOLIORECETA", item.FOLIORECETA);
			else
				sqlCmd.Parameters.AddWithValue("@FOLIORECETA", DBNull.Value);
			    // IDCOLONIA, IDPOBLACION, IDMUNICIPIO and IDESTADO are null-tested. An id of 0 is
			    // sent as 0, not NULL, so whether 0 is accepted as a reference is decided by the
			    // server.
			    if (item.IDCOLONIA != null)
				    sqlCmd.Parameters.AddWithValue("@IDCOLONIA", item.IDCOLONIA);
			else
				sqlCmd.Parameters.AddWithValue("@IDCOLONIA", DBNull.Value);
			    if (item.IDPOBLACION != null)
				    sqlCmd.Parameters.AddWithValue("@IDPOBLACION", item.IDPOBLACION);
			else
				sqlCmd.Parameters.AddWithValue("@IDPOBLACION", DBNull.Value);
			    if (item.IDMUNICIPIO != null)
				    sqlCmd.Parameters.AddWithValue("@IDMUNICIPIO", item.IDMUNICIPIO);
			else
				sqlCmd.Parameters.AddWithValue("@IDMUNICIPIO", DBNull.Value);
			    if (item.IDESTADO != null)
				    sqlCmd.Parameters.AddWithValue("@IDESTADO", item.IDESTADO);
			else
				sqlCmd.Parameters.AddWithValue("@IDESTADO", DBNull.Value);
			    // RFC follows the string rule. " " is sent as a space, while "" and null both
			    // become NULL.
			    if (!string.IsNullOrEmpty(item.RFC))
				    sqlCmd.Parameters.AddWithValue("@RFC", item.RFC);
			else
				sqlCmd.Parameters.AddWithValue("@RFC", DBNull.Value);
			    // TELEFONO, NOEXTERIOR and NOINTERIOR are strings, so values such as "12-B" go out
			    // as text with no parsing.
			    if (!string.IsNullOrEmpty(item.TELEFONO))
				    sqlCmd.Parameters.AddWithValue("@TELEFONO", item.TELEFONO);
			else
				sqlCmd.Parameters.AddWithValue("@TELEFONO", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.NOEXTERIOR))
				    sqlCmd.Parameters.AddWithValue("@NOEXTERIOR", item.NOEXTERIOR);
			else
				sqlCmd.Parameters.AddWithValue("@NOEXTERIOR", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.NOINTERIOR))
				    sqlCmd.Parameters.AddWithValue("@NOINTERIOR", item.NOINTERIOR);
			else
				sqlCmd.Parameters.AddWithValue("@NOINTERIOR", DBNull.Value);
			    // CP is tested with != null, not IsNullOrEmpty, so it is not a string. A CP of 0
			    // is sent as 0, unlike the neighbouring strings, where "" becomes NULL.
			    if (item.CP != null)
				    sqlCmd.Parameters.AddWithValue("@CP", item.CP);
			else
				sqlCmd.Parameters.AddWithValue("@CP", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.PAIS))
				    sqlCmd.Parameters.AddWithValue("@PAIS", item.PAIS);
			else
				sqlCmd.Parameters.AddWithValue("@PAIS", DBNull.Value);
			    // SERIE is a string. FOLIONOTADECREDITO and SERIENOTADECREDITO further down keep
			    // the same split between a non-string folio and a string series.
			    if (!string.IsNullOrEmpty(item.SERIE))
				    sqlCmd.Parameters.AddWithValue("@SERIE", item.SERIE);
			else
				sqlCmd.Parameters.AddWithValue("@SERIE", DBNull.Value);
			    // This method checks no relation among FOLIOINICIAL, FOLIOFINAL, FOLIOSIGUIENTE
			    // and FOLIOAVISAR. FOLIOINICIAL 500 with FOLIOFINAL 100 is passed through
			    // unchanged.
			    if (item.FOLIOINICIAL != null)
				    sqlCmd.Parameters.AddWithValue("@FOLIOINICIAL", item.FOLIOINICIAL);
			else
				sqlCmd.Parameters.AddWithValue("@FOLIOINICIAL", DBNull.Value);
			    if (item.FOLIOFINAL != null)
				    sqlCmd.Parameters.AddWithValue("@FOLIOFINAL", item.FOLIOFINAL);
			else
				sqlCmd.Parameters.AddWithValue("@FOLIOFINAL", DBNull.Value);
			    // FOLIOSIGUIENTE is not advanced here. A held value of 42 is sent as 42.
			    if (item.FOLIOSIGUIENTE != null)
				    sqlCmd.Parameters.AddWithValue("@FOLIOSIGUIENTE", item.FOLIOSIGUIENTE);
			else
				sqlCmd.Parameters.AddWithValue("@FOLIOSIGUIENTE", DBNull.Value);
			    if (item.FOLIOAVISAR != null)
				    sqlCmd.Parameters.AddWithValue("@FOLIOAVISAR", item.FOLIOAVISAR);
			else
				sqlCmd.Parameters.AddWithValue("@FOLIOAVISAR", DBNull.Value);
			    // NOAPROBACION is null-tested, so it is not a string and 0 is a real value.
			    if (item.NOAPROBACION != null)
				    sqlCmd.Parameters.AddWithValue("@NOAPROBACION", item.NOAPROBACION);
			else
				sqlCmd.Parameters.AddWithValue("@NOAPROBACION", DBNull.Value);
			    // If this property is a DateTime, AddWithValue maps it to SqlDbType.DateTime,
			    // whose range does not reach DateTime.MinValue. A default DateTime would then fail
			    // when the command runs instead of becoming NULL; only a null property becomes
			    // NULL.
			    if (item.FECHAAPROBACION != null)
				    sqlCmd.Parameters.AddWithValue("@FECHAAPROBACION", item.FECHAAPROBACION);
			else
				sqlCmd.Parameters.AddWithValue("@FECHAAPROBACION", DBNull.Value);
			    // LEYENDA1 to LEYENDA3 are three independent strings. An empty LEYENDA2 between
			    // two filled ones sends NULL for that one only.
			    if (!string.IsNullOrEmpty(item.LEYENDA1))
				    sqlCmd.Parameters.AddWithValue("@LEYENDA1", item.LEYENDA1);
			else
				sqlCmd.Parameters.AddWithValue("@LEYENDA1", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.LEYENDA2))
				    sqlCmd.Parameters.AddWithValue("@LEYENDA2", item.LEYENDA2);
			else
				sqlCmd.Parameters.AddWithValue("@LEYENDA2", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.LEYENDA3))
				    sqlCmd.Parameters.AddWithValue("@LEYENDA3", item.LEYENDA3);
			else
				sqlCmd.Parameters.AddWithValue("@LEYENDA3", DBNull.Value);
			    // REGIMEN is a string; the next RUTACBB is a string path sent verbatim.
			    if (!string.IsNullOrEmpty(item.REGIMEN))
				    sqlCmd.Parameters.AddWithValue("@REGIMEN", item.REGIMEN);
			else
				sqlCmd.Parameters.AddWithValue("@REGIMEN", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.RUTACBB))
				    sqlCmd.Parameters.AddWithValue("@RUTACBB", item.RUTACBB);
			else
				sqlCmd.Parameters.AddWithValue("@RUTACBB", DBNull.Value);
			    // FOLIOAPARTADOS and AFECTARAPARTADOS are null-tested and independent. A false
			    // AFECTARAPARTADOS does not stop FOLIOAPARTADOS from being sent.
			    if (item.FOLIOAPARTADOS != null)
				    sqlCmd.Parameters.AddWithValue("@FOLIOAPARTADOS", item.FOLIOAPARTADOS);
			else
				sqlCmd.Parameters.AddWithValue("@FOLIOAPARTADOS", DBNull.Value);
			    if (item.AFECTARAPARTADOS != null)
				    sqlCmd.Parameters.AddWithValue("@AFECTARAPARTADOS", item.AFECTARAPARTADOS);
			else
				sqlCmd.Parameters.AddWithValue("@AFECTARAPARTADOS", DBNull.Value);
			    // TIPOFACTURA is null-tested, so any value, including 0, is passed as held.
			    if (item.TIPOFACTURA != null)
				    sqlCmd.Parameters.AddWithValue("@TIPOFACTURA", item.TIPOFACTURA);
			else
				sqlCmd.Parameters.AddWithValue("@TIPOFACTURA", DBNull.Value);
			    // IMAGENLOGOFAC opens a six-parameter group: one string, then POSV, POSH, ALTO,
			    // ANCHO and ACTIVO, each null-tested. Like IMAGENRPT, it has no REP.
			    if (!string.IsNullOrEmpty(item.IMAGENLOGOFAC))
				    sqlCmd.Parameters.AddWithValue("@IMAGENLOGOFAC", item.IMAGENLOGOFAC);
			else
				sqlCmd.Parameters.AddWithValue("@IMAGENLOGOFAC", DBNull.Value);
			    if (item.IMAGENLOGOFACPOSV != null)
				    sqlCmd.Parameters.AddWithValue("@IMAGENLOGOFACPOSV", item.IMAGENLOGOFACPOSV);
			else
				sqlCmd.Parameters.AddWithValue("@IMAGENLOGOFACPOSV", DBNull.Value);
			    if (item.IMAGENLOGOFACPOSH != null)
				    sqlCmd.Parameters.AddWithValue("@IMAGENLOGOFACPOSH", item.IMAGENLOGOFACPOSH);
			else
				sqlCmd.Parameters.AddWithValue("@IMAGENLOGOFACPOSH", DBNull.Value);
			    if (item.IMAGENLOGOFACALTO != null)
				    sqlCmd.Parameters.AddWithValue("@IMAGENLOGOFACALTO", item.IMAGENLOGOFACALTO);
			else
				sqlCmd.Parameters.AddWithValue("@IMAGENLOGOFACALTO", DBNull.Value);
			    if (item.IMAGENLOGOFACANCHO != null)
				    sqlCmd.Parameters.AddWithValue("@IMAGENLOGOFACANCHO", item.IMAGENLOGOFACANCHO);
			else
				sqlCmd.Parameters.AddWithValue("@IMAGENLOGOFACANCHO", DBNull.Value);
			    if (item.IMAGENLOGOFACACTIVO != null)
				    sqlCmd.Parameters.AddWithValue("@IMAGENLOGOFACACTIVO", item.IMAGENLOGOFACACTIVO);
			else
				sqlCmd.Parameters.AddWithValue("@IMAGENLOGOFACACTIVO", DBNull.Value);
			    // FOLIOABONOS is a null-tested counter passed as held.
			    if (item.FOLIOABONOS != null)
				    sqlCmd.Parameters.AddWithValue("@FOLIOABONOS", item.FOLIOABONOS);
			else
				sqlCmd.Parameters.AddWithValue("@FOLIOABONOS", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.TICKETPIEAP1))
				    sqlCmd.Parameters.AddWithValue("@TICKETPIEAP1", item.TICKETPIEAP1);
			else
				sqlCmd.Parameters.AddWithValue("@TICKETPIEAP1", DBNull.Value);
			    if (item.TICKETPIEAP1IZQ != null)
				    sqlCmd.Parameters.AddWithValue("@TICKETPIEAP1IZQ", item.TICKETPIEAP1IZQ);
			else
				sqlCmd.Parameters.AddWithValue("@TICKETPIEAP1IZQ", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.TICKETPIEAP2))
				    sqlCmd.Parameters.AddWithValue("@TICKETPIEAP2", item.TICKETPIEAP2);
			else
				sqlCmd.Parameters.AddWithValue("@TICKETPIEAP2", DBNull.Value);
			    if (item.TICKETPIEAP2IZQ != null)
				    sqlCmd.Parameters.AddWithValue("@TICKETPIEAP2IZQ", item.TICKETPIEAP2IZQ);
			else
				sqlCmd.Parameters.AddWithValue("@TICKETPIEAP2IZQ", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.TICKETPIEAP3))
				    sqlCmd.Parameters.AddWithValue("@TICKETPIEAP3", item.TICKETPIEAP3);
			else
				sqlCmd.Parameters.AddWithValue("@TICKETPIEAP3", DBNull.Value);
			    // As with every pair, TICKETPIEAP3 and TICKETPIEAP3IZQ are decided separately, so
			    // either side can be NULL while the other carries a value.
			    if (item.TICKETPIEAP3IZQ != null)
				    sqlCmd.Parameters.AddWithValue("@TICKETPIEAP3IZQ", item.TICKETPIEAP3IZQ);
			else
				sqlCmd.Parameters.AddWithValue("@TICKETPIEAP3IZQ", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.TICKETPIEAP4))
				    sqlCmd.Parameters.AddWithValue("@TICKETPIEAP4", item.TICKETPIEAP4);
			else
				sqlCmd.Parameters.AddWithValue("@TICKETPIEAP4", DBNull.Value);
			    if (item.TICKETPIEAP4IZQ != null)
				    sqlCmd.Parameters.AddWithValue("@TICKETPIEAP4IZQ", item.TICKETPIEAP4IZQ);
			else
				sqlCmd.Parameters.AddWithValue("@TICKETPIEAP4IZQ", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.TICKETPIEAP5))
				    sqlCmd.Parameters.AddWithValue("@TICKETPIEAP5", item.TICKETPIEAP5);
			else
				sqlCmd.Parameters.AddWithValue("@TICKETPIEAP5", DBNull.Value);
			    if (item.TICKETPIEAP5IZQ != null)
				    sqlCmd.Parameters.AddWithValue("@TICKETPIEAP5IZQ", item.TICKETPIEAP5IZQ);
			else
				sqlCmd.Parameters.AddWithValue("@TICKETPIEAP5IZQ", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.TICKETPIEAP6))
				    sqlCmd.Parameters.AddWithValue("@TICKETPIEAP6", item.TICKETPIEAP6);
			else
				sqlCmd.Parameters.AddWithValue("@TICKETPIEAP6", DBNull.Value);
			    if (item.TICKETPIEAP6IZQ != null)
				    sqlCmd.Parameters.AddWithValue("@TICKETPIEAP6IZQ", item.TICKETPIEAP6IZQ);
			else
				sqlCmd.Parameters.AddWithValue("@TICKETPIEAP6IZQ", DBNull.Value);
			    // If IVAPORDEFECTO is a decimal, SqlClient infers precision and scale from the
			    // value itself, so 0.125m goes out with scale 3, and rounding to the column's
			    // scale happens on the server. No range check is made here.
			    if (item.IVAPORDEFECTO != null)
				    sqlCmd.Parameters.AddWithValue("@IVAPORDEFECTO", item.IVAPORDEFECTO);
			else
				sqlCmd.Parameters.AddWithValue("@IVAPORDEFECTO", DBNull.Value);
			    // INTMORATORIO is null-tested with no range check. A value of 0 is sent as 0.
			    if (item.INTMORATORIO != null)
				    sqlCmd.Parameters.AddWithValue("@INTMORATORIO", item.INTMORATORIO);
			else
				sqlCmd.Parameters.AddWithValue("@INTMORATORIO", DBNull.Value);
			    // CBBFORMATO is null-tested. The later CFDFORMATO, CFDIFORMATO and
			    // CFDIFORMATONORMAL use the same test.
			    if (item.CBBFORMATO != null)
				    sqlCmd.Parameters.AddWithValue("@CBBFORMATO", item.CBBFORMATO);
			else
				sqlCmd.Parameters.AddWithValue("@CBBFORMATO", DBNull.Value);
			    // RUTACERTIFICADO, RUTALLAVE, PASSWORDCERTIFICADO and SERIECERTIFICADO are strings
			    // passed exactly as held. Only "" or null turn into NULL; no transformation is
			    // applied.
			    if (!string.IsNullOrEmpty(item.RUTACERTIFICADO))
				    sqlCmd.Parameters.AddWithValue("@RUTACERTIFICADO", item.RUTACERTIFICADO);
			else
				sqlCmd.Parameters.AddWithValue("@RUTACERTIFICADO", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.RUTALLAVE))
				    sqlCmd.Parameters.AddWithValue("@RUTALLAVE", item.RUTALLAVE);
			else
				sqlCmd.Parameters.AddWithValue("@RUTALLAVE", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.PASSWORDCERTIFICADO))
				    sqlCmd.Parameters.AddWithValue("@PASSWORDCERTIFICADO", item.PASSWORDCERTIFICADO);
			else
				sqlCmd.Parameters.AddWithValue("@PASSWORDCERTIFICADO", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.SERIECERTIFICADO))
				    sqlCmd.Parameters.AddWithValue("@SERIECERTIFICADO", item.SERIECERTIFICADO);
			else
				sqlCmd.Parameters.AddWithValue("@SERIECERTIFICADO", DBNull.Value);
			    // FECHAINICIOCERTIFICADO and FECHAFINCERTIFICADO are sent independently. No check
			    // here requires the start to precede the end, so a reversed pair is passed
			    // unchanged.
			    if (item.FECHAINICIOCERTIFICADO != null)
				    sqlCmd.Parameters.AddWithValue("@FECHAINICIOCERTIFICADO", item.FECHAINICIOCERTIFICADO);
			else
				sqlCmd.Parameters.AddWithValue("@FECHAINICIOCERTIFICADO", DBNull.Value);
			    if (item.FECHAFINCERTIFICADO != null)
				    sqlCmd.Parameters.AddWithValue("@FECHAFINCERTIFICADO", item.FECHAFINCERTIFICADO);
			else
				sqlCmd.Parameters.AddWithValue("@FECHAFINCERTIFICADO", DBNull.Value);
			    // RUTACFDI is a string sent verbatim; EMAILFACT after it follows the same rule.
			    if (!string.IsNullOrEmpty(item.RUTACFDI))
				    sqlCmd.Parameters.AddWithValue("@RUTACFDI", item.RUTACFDI);
			else
				sqlCmd.Parameters.AddWithValue("@RUTACFDI", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.EMAILFACT))
				    sqlCmd.Parameters.AddWithValue("@EMAILFACT", item.EMAILFACT);
			else
				sqlCmd.Parameters.AddWithValue("@EMAILFACT", DBNull.Value);
			    // The nine LEX-prefixed address parameters apply the same tests as their
			    // un-prefixed counterparts: the four ids and LEXPCP are null-tested, while
			    // LEXPNOEXTERIOR, LEXPNOINTERIOR and LEXPPAIS are strings. LEXPCALLE is a string
			    // with no un-prefixed counterpart in this method.
			    if (item.LEXPIDCOLONIA != null)
				    sqlCmd.Parameters.AddWithValue("@LEXPIDCOLONIA", item.LEXPIDCOLONIA);
			else
				sqlCmd.Parameters.AddWithValue("@LEXPIDCOLONIA", DBNull.Value);
			    if (item.LEXPIDPOBLACION != null)
				    sqlCmd.Parameters.AddWithValue("@LEXPIDPOBLACION", item.LEXPIDPOBLACION);
			else
				sqlCmd.Parameters.AddWithValue("@LEXPIDPOBLACION", DBNull.Value);
			    if (item.LEXPIDMUNICIPIO != null)
				    sqlCmd.Parameters.AddWithValue("@LEXPIDMUNICIPIO", item.LEXPIDMUNICIPIO);
			else
				sqlCmd.Parameters.AddWithValue("@LEXPIDMUNICIPIO", DBNull.Value);
			    if (item.LEXPIDESTADO != null)
				    sqlCmd.Parameters.AddWithValue("@LEXPIDESTADO", item.LEXPIDESTADO);
			else
				sqlCmd.Parameters.AddWithValue("@LEXPIDESTADO", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.LEXPCALLE))
				    sqlCmd.Parameters.AddWithValue("@LEXPCALLE", item.LEXPCALLE);
			else
				sqlCmd.Parameters.AddWithValue("@LEXPCALLE", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.LEXPNOEXTERIOR))
				    sqlCmd.Parameters.AddWithValue("@LEXPNOEXTERIOR", item.LEXPNOEXTERIOR);
			else
				sqlCmd.Parameters.AddWithValue("@LEXPNOEXTERIOR", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.LEXPNOINTERIOR))
				    sqlCmd.Parameters.AddWithValue("@LEXPNOINTERIOR", item.LEXPNOINTERIOR);
			else
				sqlCmd.Parameters.AddWithValue("@LEXPNOINTERIOR", DBNull.Value);
			    // LEXPCP is null-tested like CP, so 0 is sent as 0.
			    if (item.LEXPCP != null)
				    sqlCmd.Parameters.AddWithValue("@LEXPCP", item.LEXPCP);
			else
				sqlCmd.Parameters.AddWithValue("@LEXPCP", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.LEXPPAIS))
				    sqlCmd.Parameters.AddWithValue("@LEXPPAIS", item.LEXPPAIS);
			else
				sqlCmd.Parameters.AddWithValue("@LEXPPAIS", DBNull.Value);
			    // COPIAFACTEFECT and PAGAREFACTEFECT are null-tested flags. A false is a real
			    // value, separate from NULL.
			    if (item.COPIAFACTEFECT != null)
				    sqlCmd.Parameters.AddWithValue("@COPIAFACTEFECT", item.COPIAFACTEFECT);
			else
				sqlCmd.Parameters.AddWithValue("@COPIAFACTEFECT", DBNull.Value);
			    if (item.PAGAREFACTEFECT != null)
				    sqlCmd.Parameters.AddWithValue("@PAGAREFACTEFECT", item.PAGAREFACTEFECT);
			else
				sqlCmd.Parameters.AddWithValue("@PAGAREFACTEFECT", DBNull.Value);
			    if (item.IMPRESIONDIRECTA != null)
				    sqlCmd.Parameters.AddWithValue("@IMPRESIONDIRECTA", item.IMPRESIONDIRECTA);
			else
				sqlCmd.Parameters.AddWithValue("@IMPRESIONDIRECTA", DBNull.Value);
			    // NOCOPIAS has no range check. 0 or a negative count passes through as held.
			    if (item.NOCOPIAS != null)
				    sqlCmd.Parameters.AddWithValue("@NOCOPIAS", item.NOCOPIAS);
			else
				sqlCmd.Parameters.AddWithValue("@NOCOPIAS", DBNull.Value);
			    // LEXP is independent of the LEX-prefixed address fields above. A false LEXP does
			    // not stop those fields from being sent.
			    if (item.LEXP != null)
				    sqlCmd.Parameters.AddWithValue("@LEXP", item.LEXP);
			else
				sqlCmd.Parameters.AddWithValue("@LEXP", DBNull.Value);
			    // ANIODEAPROBACION is null-tested, not a string, so it is sent as a number when
			    // set.
			    if (item.ANIODEAPROBACION != null)
				    sqlCmd.Parameters.AddWithValue("@ANIODEAPROBACION", item.ANIODEAPROBACION);
			else
				sqlCmd.Parameters.AddWithValue("@ANIODEAPROBACION", DBNull.Value);
			    // PRECIOSNETOS, FILTRO and VALIDARPRECIO are null-tested. The separate
			    // PRECIOSNETOSCAJA and PRODUCTOSPRECIOSNETOS further down are sent on their own
			    // and are not derived from this value.
			    if (item.PRECIOSNETOS != null)
				    sqlCmd.Parameters.AddWithValue("@PRECIOSNETOS", item.PRECIOSNETOS);
			else
				sqlCmd.Parameters.AddWithValue("@PRECIOSNETOS", DBNull.Value);
			    if (item.FILTRO != null)
				    sqlCmd.Parameters.AddWithValue("@FILTRO", item.FILTRO);
			else
				sqlCmd.Parameters.AddWithValue("@FILTRO", DBNull.Value);
			    if (item.VALIDARPRECIO != null)
				    sqlCmd.Parameters.AddWithValue("@VALIDARPRECIO", item.VALIDARPRECIO);
			else
				sqlCmd.Parameters.AddWithValue("@VALIDARPRECIO", DBNull.Value);
			    // CONTRAPRECIO is a string. "" becomes NULL, so an empty entry reaches the server
			    // as NULL rather than as an empty value.
			    if (!string.IsNullOrEmpty(item.CONTRAPRECIO))
				    sqlCmd.Parameters.AddWithValue("@CONTRAPRECIO", item.CONTRAPRECIO);
			else
				sqlCmd.Parameters.AddWithValue("@CONTRAPRECIO", DBNull.Value);
			    // FOLIOENTRADAS through FOLIOPEDIDOS are six null-tested counters. Each is passed
			    // as held, with no increment or check of order among them.
			    if (item.FOLIOENTRADAS != null)
				    sqlCmd.Parameters.AddWithValue("@FOLIOENTRADAS", item.FOLIOENTRADAS);
			else
				sqlCmd.Parameters.AddWithValue("@FOLIOENTRADAS", DBNull.Value);
			    if (item.FOLIOSALIDAS != null)
				    sqlCmd.Parameters.AddWithValue("@FOLIOSALIDAS", item.FOLIOSALIDAS);
			else
				sqlCmd.Parameters.AddWithValue("@FOLIOSALIDAS", DBNull.Value);
			    if (item.FOLIOAJUSTES != null)
				    sqlCmd.Parameters.AddWithValue("@FOLIOAJUSTES", item.FOLIOAJUSTES);
			else
				sqlCmd.Parameters.AddWithValue("@FOLIOAJUSTES", DBNull.Value);
			    if (item.FOLIOTRASPASOS != null)
				    sqlCmd.Parameters.AddWithValue("@FOLIOTRASPASOS", item.FOLIOTRASPASOS);
			else
				sqlCmd.Parameters.AddWithValue("@FOLIOTRASPASOS", DBNull.Value);
			    if (item.FOLIOCOTIZACIONES != null)
				    sqlCmd.Parameters.AddWithValue("@FOLIOCOTIZACIONES", item.FOLIOCOTIZACIONES);
			else
				sqlCmd.Parameters.AddWithValue("@FOLIOCOTIZACIONES", DBNull.Value);
			    if (item.FOLIOPEDIDOS != null)
				    sqlCmd.Parameters.AddWithValue("@FOLIOPEDIDOS", item.FOLIOPEDIDOS);
			else
				sqlCmd.Parameters.AddWithValue("@FOLIOPEDIDOS", DBNull.Value);
			    // LEYENDACOT1 to LEYENDACOT4 are four independent strings with the usual
			    // empty-to-NULL rule.
			    if (!string.IsNullOrEmpty(item.LEYENDACOT1))
				    sqlCmd.Parameters.AddWithValue("@LEYENDACOT1", item.LEYENDACOT1);
			else
				sqlCmd.Parameters.AddWithValue("@LEYENDACOT1", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.LEYENDACOT2))
				    sqlCmd.Parameters.AddWithValue("@LEYENDACOT2", item.LEYENDACOT2);
			else
				sqlCmd.Parameters.AddWithValue("@LEYENDACOT2", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.LEYENDACOT3))
				    sqlCmd.Parameters.AddWithValue("@LEYENDACOT3", item.LEYENDACOT3);
			else
				sqlCmd.Parameters.AddWithValue("@LEYENDACOT3", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.LEYENDACOT4))
				    sqlCmd.Parameters.AddWithValue("@LEYENDACOT4", item.LEYENDACOT4);
			else
				sqlCmd.Parameters.AddWithValue("@LEYENDACOT4", DBNull.Value);
			    // FACTRETENCIONES is null-tested. The related FACT5RETENCIONES, FACTRETENCIONIVA
			    // and FACT3RETTRASIVA later are separate parameters, and none of them is derived
			    // from another here.
			    if (item.FACTRETENCIONES != null)
				    sqlCmd.Parameters.AddWithValue("@FACTRETENCIONES", item.FACTRETENCIONES);
			else
				sqlCmd.Parameters.AddWithValue("@FACTRETENCIONES", DBNull.Value);
			    // USUARIOPAC and PASSWORDPAC are strings sent exactly as held. An empty one
			    // reaches the server as NULL, not "".
			    if (!string.IsNullOrEmpty(item.USUARIOPAC))
				    sqlCmd.Parameters.AddWithValue("@USUARIOPAC", item.USUARIOPAC);
			else
				sqlCmd.Parameters.AddWithValue("@USUARIOPAC", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.PASSWORDPAC))
				    sqlCmd.Parameters.AddWithValue("@PASSWORDPAC", item.PASSWORDPAC);
			else
				sqlCmd.Parameters.AddWithValue("@PASSWORDPAC", DBNull.Value);
			    // AUTONOMBRE through PAGAREENPEDIDO are null-tested. A false or 0 in any of them
			    // is sent as that value.
			    if (item.AUTONOMBRE != null)
				    sqlCmd.Parameters.AddWithValue("@AUTONOMBRE", item.AUTONOMBRE);
			else
				sqlCmd.Parameters.AddWithValue("@AUTONOMBRE", DBNull.Value);
			    if (item.FACTMULTIIVA != null)
				    sqlCmd.Parameters.AddWithValue("@FACTMULTIIVA", item.FACTMULTIIVA);
			else
				sqlCmd.Parameters.AddWithValue("@FACTMULTIIVA", DBNull.Value);
			    if (item.COSTOSNETOS != null)
				    sqlCmd.Parameters.AddWithValue("@COSTOSNETOS", item.COSTOSNETOS);
			else
				sqlCmd.Parameters.AddWithValue("@COSTOSNETOS", DBNull.Value);
			    if (item.COSTOSNETOSCOMPRA != null)
				    sqlCmd.Parameters.AddWithValue("@COSTOSNETOSCOMPRA", item.COSTOSNETOSCOMPRA);
			else
				sqlCmd.Parameters.AddWithValue("@COSTOSNETOSCOMPRA", DBNull.Value);
			    if (item.CONSERVARTIPOPRECIO != null)
				    sqlCmd.Parameters.AddWithValue("@CONSERVARTIPOPRECIO", item.CONSERVARTIPOPRECIO);
			else
				sqlCmd.Parameters.AddWithValue("@CONSERVARTIPOPRECIO", DBNull.Value);
			    if (item.PAGAREENPEDIDO != null)
				    sqlCmd.Parameters.AddWithValue("@PAGAREENPEDIDO", item.PAGAREENPEDIDO);
			else
				sqlCmd.Parameters.AddWithValue("@PAGAREENPEDIDO", DBNull.Value);
			    // CURP is a string and follows the empty-to-NULL rule.
			    if (!string.IsNullOrEmpty(item.CURP))
				    sqlCmd.Parameters.AddWithValue("@CURP", item.CURP);
			else
				sqlCmd.Parameters.AddWithValue("@CURP", DBNull.Value);
			    // AFECTARPEDIDOS, PEDIDOFORMATO and NODESGLOSARIVAPEDIDO are null-tested and
			    // independent of one another.
			    if (item.AFECTARPEDIDOS != null)
				    sqlCmd.Parameters.AddWithValue("@AFECTARPEDIDOS", item.AFECTARPEDIDOS);
			else
				sqlCmd.Parameters.AddWithValue("@AFECTARPEDIDOS", DBNull.Value);
			    if (item.PEDIDOFORMATO != null)
				    sqlCmd.Parameters.AddWithValue("@PEDIDOFORMATO", item.PEDIDOFORMATO);
			else
				sqlCmd.Parameters.AddWithValue("@PEDIDOFORMATO", DBNull.Value);
			    if (item.NODESGLOSARIVAPEDIDO != null)
				    sqlCmd.Parameters.AddWithValue("@NODESGLOSARIVAPEDIDO", item.NODESGLOSARIVAPEDIDO);
			else
				sqlCmd.Parameters.AddWithValue("@NODESGLOSARIVAPEDIDO", DBNull.Value);
			    if (item.FOLIORECIBOSARRENDAMIENTO != null)
				    sqlCmd.Parameters.AddWithValue("@FOLIORECIBOSARRENDAMIENTO", item.FOLIORECIBOSARRENDAMIENTO);
			else
				sqlCmd.Parameters.AddWithValue("@FOLIORECIBOSARRENDAMIENTO", DBNull.Value);
			    // EMAILCUERPO1 to EMAILCUERPO10 are ten independent strings. An empty EMAILCUERPO3
			    // between filled 2 and 4 sends NULL for 3 only, and nothing shifts the later lines
			    // up.
			    if (!string.IsNullOrEmpty(item.EMAILCUERPO1))
				    sqlCmd.Parameters.AddWithValue("@EMAILCUERPO1", item.EMAILCUERPO1);
			else
				sqlCmd.Parameters.AddWithValue("@EMAILCUERPO1", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.EMAILCUERPO2))
				    sqlCmd.Parameters.AddWithValue("@EMAILCUERPO2", item.EMAILCUERPO2);
			else
				sqlCmd.Parameters.AddWithValue("@EMAILCUERPO2", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.EMAILCUERPO3))
				    sqlCmd.Parameters.AddWithValue("@EMAILCUERPO3", item.EMAILCUERPO3);
			else
				sqlCmd.Parameters.AddWithValue("@EMAILCUERPO3", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.EMAILCUERPO4))
				    sqlCmd.Parameters.AddWithValue("@EMAILCUERPO4", item.EMAILCUERPO4);
			else
				sqlCmd.Parameters.AddWithValue("@EMAILCUERPO4", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.EMAILCUERPO5))
				    sqlCmd.Parameters.AddWithValue("@EMAILCUERPO5", item.EMAILCUERPO5);
			else
				sqlCmd.Parameters.AddWithValue("@EMAILCUERPO5", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.EMAILCUERPO6))
				    sqlCmd.Parameters.AddWithValue("@EMAILCUERPO6", item.EMAILCUERPO6);
			else
				sqlCmd.Parameters.AddWithValue("@EMAILCUERPO6", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.EMAILCUERPO7))
				    sqlCmd.Parameters.AddWithValue("@EMAILCUERPO7", item.EMAILCUERPO7);
			else
				sqlCmd.Parameters.AddWithValue("@EMAILCUERPO7", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.EMAILCUERPO8))
				    sqlCmd.Parameters.AddWithValue("@EMAILCUERPO8", item.EMAILCUERPO8);
			else
				sqlCmd.Parameters.AddWithValue("@EMAILCUERPO8", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.EMAILCUERPO9))
				    sqlCmd.Parameters.AddWithValue("@EMAILCUERPO9", item.EMAILCUERPO9);
			else
				sqlCmd.Parameters.AddWithValue("@EMAILCUERPO9", DBNull.Value);
			    // EMAILCUERPO10 is added last in its run, but order has no effect on which value a
			    // name receives, because SqlClient matches parameters by name.
			    if (!string.IsNullOrEmpty(item.EMAILCUERPO10))
				    sqlCmd.Parameters.AddWithValue("@EMAILCUERPO10", item.EMAILCUERPO10);
			else
				sqlCmd.Parameters.AddWithValue("@EMAILCUERPO10", DBNull.Value);
			    // EMAILNOMBREDEFAULT is null-tested, while the following EMAILNOMBREEMISOR is a
			    // string, so the two similar names follow different NULL rules.
			    if (item.EMAILNOMBREDEFAULT != null)
				    sqlCmd.Parameters.AddWithValue("@EMAILNOMBREDEFAULT", item.EMAILNOMBREDEFAULT);
			else
				sqlCmd.Parameters.AddWithValue("@EMAILNOMBREDEFAULT", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.EMAILNOMBREEMISOR))
				    sqlCmd.Parameters.AddWithValue("@EMAILNOMBREEMISOR", item.EMAILNOMBREEMISOR);
			else
				sqlCmd.Parameters.AddWithValue("@EMAILNOMBREEMISOR", DBNull.Value);
			    // FOLIOCOMPRAS is a null-tested counter passed as held.
			    if (item.FOLIOCOMPRAS != null)
				    sqlCmd.Parameters.AddWithValue("@FOLIOCOMPRAS", item.FOLIOCOMPRAS);
			else
				sqlCmd.Parameters.AddWithValue("@FOLIOCOMPRAS", DBNull.Value);
			    // Every property from here through INDICARCOMISION is null-tested. For each one, a
			    // false or 0 goes out as a real value, and only an unset property becomes NULL.
			    if (item.VALIDARCANCELAR != null)
				    sqlCmd.Parameters.AddWithValue("@VALIDARCANCELAR", item.VALIDARCANCELAR);
			else
				sqlCmd.Parameters.AddWithValue("@VALIDARCANCELAR", DBNull.Value);
			    if (item.RECALCULARPRECIOS != null)
				    sqlCmd.Parameters.AddWithValue("@RECALCULARPRECIOS", item.RECALCULARPRECIOS);
			else
				sqlCmd.Parameters.AddWithValue("@RECALCULARPRECIOS", DBNull.Value);
			    if (item.PRODUCTOSPRECIOSNETOS != null)
				    sqlCmd.Parameters.AddWithValue("@PRODUCTOSPRECIOSNETOS", item.PRODUCTOSPRECIOSNETOS);
			else
				sqlCmd.Parameters.AddWithValue("@PRODUCTOSPRECIOSNETOS", DBNull.Value);
			    if (item.SELECCIONARNOMBRE != null)
				    sqlCmd.Parameters.AddWithValue("@SELECCIONARNOMBRE", item.SELECCIONARNOMBRE);
			else
				sqlCmd.Parameters.AddWithValue("@SELECCIONARNOMBRE", DBNull.Value);
			    if (item.REDONDEOPRECIOS != null)
				    sqlCmd.Parameters.AddWithValue("@REDONDEOPRECIOS", item.REDONDEOPRECIOS);
			else
				sqlCmd.Parameters.AddWithValue("@REDONDEOPRECIOS", DBNull.Value);
			    if (item.FCTRETENCIONTF != null)
				    sqlCmd.Parameters.AddWithValue("@FCTRETENCIONTF", item.FCTRETENCIONTF);
			else
				sqlCmd.Parameters.AddWithValue("@FCTRETENCIONTF", DBNull.Value);
			    if (item.VALIDARMOVCAJA != null)
				    sqlCmd.Parameters.AddWithValue("@VALIDARMOVCAJA", item.VALIDARMOVCAJA);
			else
				sqlCmd.Parameters.AddWithValue("@VALIDARMOVCAJA", DBNull.Value);
			    // AGREGARNO is sent as held, with no check against any other setting.
			    if (item.AGREGARNO != null)
				    sqlCmd.Parameters.AddWithValue("@AGREGARNO", item.AGREGARNO);
			else
				sqlCmd.Parameters.AddWithValue("@AGREGARNO", DBNull.Value);
			    if (item.VALIDARREIMPRIMIR != null)
				    sqlCmd.Parameters.AddWithValue("@VALIDARREIMPRIMIR", item.VALIDARREIMPRIMIR);
			else
				sqlCmd.Parameters.AddWithValue("@VALIDARREIMPRIMIR", DBNull.Value);
			    if (item.MOSTRARIMPCAJA != null)
				    sqlCmd.Parameters.AddWithValue("@MOSTRARIMPCAJA", item.MOSTRARIMPCAJA);
			else
				sqlCmd.Parameters.AddWithValue("@MOSTRARIMPCAJA", DBNull.Value);
			    if (item.METODOUTILIDAD != null)
				    sqlCmd.Parameters.AddWithValue("@METODOUTILIDAD", item.METODOUTILIDAD);
			else
				sqlCmd.Parameters.AddWithValue("@METODOUTILIDAD", DBNull.Value);
			    if (item.VALIDAREXISTENCIA != null)
				    sqlCmd.Parameters.AddWithValue("@VALIDAREXISTENCIA", item.VALIDAREXISTENCIA);
			else
				sqlCmd.Parameters.AddWithValue("@VALIDAREXISTENCIA", DBNull.Value);
			    if (item.MOSTRAREXISTBP != null)
				    sqlCmd.Parameters.AddWithValue("@MOSTRAREXISTBP", item.MOSTRAREXISTBP);
			else
				sqlCmd.Parameters.AddWithValue("@MOSTRAREXISTBP", DBNull.Value);
			    if (item.INDICARCOMISION != null)
				    sqlCmd.Parameters.AddWithValue("@INDICARCOMISION", item.INDICARCOMISION);
			else
				sqlCmd.Parameters.AddWithValue("@INDICARCOMISION", DBNull.Value);
			    // FOLIONOTADECREDITO is null-tested; SERIENOTADECREDITO right after it is a
			    // string.
			    if (item.FOLIONOTADECREDITO != null)
				    sqlCmd.Parameters.AddWithValue("@FOLIONOTADECREDITO", item.FOLIONOTADECREDITO);
			else
				sqlCmd.Parameters.AddWithValue("@FOLIONOTADECREDITO", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.SERIENOTADECREDITO))
				    sqlCmd.Parameters.AddWithValue("@SERIENOTADECREDITO", item.SERIENOTADECREDITO);
			else
				sqlCmd.Parameters.AddWithValue("@SERIENOTADECREDITO", DBNull.Value);
			    // FACTURACIONISH, FACTRETENCIONIVA and VALIDARDEVOLUCION are null-tested flags.
			    if (item.FACTURACIONISH != null)
				    sqlCmd.Parameters.AddWithValue("@FACTURACIONISH", item.FACTURACIONISH);
			else
				sqlCmd.Parameters.AddWithValue("@FACTURACIONISH", DBNull.Value);
			    if (item.FACTRETENCIONIVA != null)
				    sqlCmd.Parameters.AddWithValue("@FACTRETENCIONIVA", item.FACTRETENCIONIVA);
			else
				sqlCmd.Parameters.AddWithValue("@FACTRETENCIONIVA", DBNull.Value);
			    if (item.VALIDARDEVOLUCION != null)
				    sqlCmd.Parameters.AddWithValue("@VALIDARDEVOLUCION", item.VALIDARDEVOLUCION);
			else
				sqlCmd.Parameters.AddWithValue("@VALIDARDEVOLUCION", DBNull.Value);
			    if (item.MULTISUCURSAL != null)
				    sqlCmd.Parameters.AddWithValue("@MULTISUCURSAL", item.MULTISUCURSAL);
			else
				sqlCmd.Parameters.AddWithValue("@MULTISUCURSAL", DBNull.Value);
			    // If TIPOCAMBIODLLS is a decimal, no range check is applied here. A value of 0 is
			    // sent as 0, not NULL.
			    if (item.TIPOCAMBIODLLS != null)
				    sqlCmd.Parameters.AddWithValue("@TIPOCAMBIODLLS", item.TIPOCAMBIODLLS);
			else
				sqlCmd.Parameters.AddWithValue("@TIPOCAMBIODLLS", DBNull.Value);
			    if (item.VALIDARDESCMAXIMO != null)
				    sqlCmd.Parameters.AddWithValue("@VALIDARDESCMAXIMO", item.VALIDARDESCMAXIMO);
			else
				sqlCmd.Parameters.AddWithValue("@VALIDARDESCMAXIMO", DBNull.Value);
			    if (item.FACT5RETENCIONES != null)
				    sqlCmd.Parameters.AddWithValue("@FACT5RETENCIONES", item.FACT5RETENCIONES);
			else
				sqlCmd.Parameters.AddWithValue("@FACT5RETENCIONES", DBNull.Value);
			    // NOBTNDEVMERCANCIA, NOBTNDESVENTA and NOBTNMOVCAJA are independent null-tested
			    // values. Setting one does not affect the others.
			    if (item.NOBTNDEVMERCANCIA != null)
				    sqlCmd.Parameters.AddWithValue("@NOBTNDEVMERCANCIA", item.NOBTNDEVMERCANCIA);
			else
				sqlCmd.Parameters.AddWithValue("@NOBTNDEVMERCANCIA", DBNull.Value);
			    if (item.NOBTNDESVENTA != null)
				    sqlCmd.Parameters.AddWithValue("@NOBTNDESVENTA", item.NOBTNDESVENTA);
			else
				sqlCmd.Parameters.AddWithValue("@NOBTNDESVENTA", DBNull.Value);
			    if (item.NOBTNMOVCAJA != null)
				    sqlCmd.Parameters.AddWithValue("@NOBTNMOVCAJA", item.NOBTNMOVCAJA);
			else
				sqlCmd.Parameters.AddWithValue("@NOBTNMOVCAJA", DBNull.Value);
			    if (item.VALIDARQUITARPROD != null)
				    sqlCmd.Parameters.AddWithValue("@VALIDARQUITARPROD", item.VALIDARQUITARPROD);
			else
				sqlCmd.Parameters.AddWithValue("@VALIDARQUITARPROD", DBNull.Value);
			    // CINCOCODPROD and NOBTNSELECCLIENTE are null-tested and passed as held.
			    if (item.CINCOCODPROD != null)
				    sqlCmd.Parameters.AddWithValue("@CINCOCODPROD", item.CINCOCODPROD);
			else
				sqlCmd.Parameters.AddWithValue("@CINCOCODPROD", DBNull.Value);
			    if (item.NOBTNSELECCLIENTE != null)
				    sqlCmd.Parameters.AddWithValue("@NOBTNSELECCLIENTE", item.NOBTNSELECCLIENTE);
			else
				sqlCmd.Parameters.AddWithValue("@NOBTNSELECCLIENTE", DBNull.Value);
			    if (item.ETIVENTAGUARDADA != null)
				    sqlCmd.Parameters.AddWithValue("@ETIVENTAGUARDADA", item.ETIVENTAGUARDADA);
			else
				sqlCmd.Parameters.AddWithValue("@ETIVENTAGUARDADA", DBNull.Value);
			    if (item.VALIDARELIMVTAG != null)
				    sqlCmd.Parameters.AddWithValue("@VALIDARELIMVTAG", item.VALIDARELIMVTAG);
			else
				sqlCmd.Parameters.AddWithValue("@VALIDARELIMVTAG", DBNull.Value);
			    // PESTANAEXISTSUC, CFDFORMATO, TIMBRADAS and CANCELADAS are null-tested. TIMBRADAS
			    // and CANCELADAS are sent as given; this method does not count or derive them.
			    if (item.PESTANAEXISTSUC != null)
				    sqlCmd.Parameters.AddWithValue("@PESTANAEXISTSUC", item.PESTANAEXISTSUC);
			else
				sqlCmd.Parameters.AddWithValue("@PESTANAEXISTSUC", DBNull.Value);
			    if (item.CFDFORMATO != null)
				    sqlCmd.Parameters.AddWithValue("@CFDFORMATO", item.CFDFORMATO);
			else
				sqlCmd.Parameters.AddWithValue("@CFDFORMATO", DBNull.Value);
			    if (item.TIMBRADAS != null)
				    sqlCmd.Parameters.AddWithValue("@TIMBRADAS", item.TIMBRADAS);
			else
				sqlCmd.Parameters.AddWithValue("@TIMBRADAS", DBNull.Value);
			    if (item.CANCELADAS != null)
				    sqlCmd.Parameters.AddWithValue("@CANCELADAS", item.CANCELADAS);
			else
				sqlCmd.Parameters.AddWithValue("@CANCELADAS", DBNull.Value);
			    // PREFIJO is a string followed by seven null-tested values: PREFIJOPOS, CODIGOPOS,
			    // CODIGODIG, KGPOS, KGDIG, GPOS and GDIG. No check here makes them consistent with
			    // one another, so CODIGOPOS 3 with CODIGODIG 50 passes unchanged.
			    if (!string.IsNullOrEmpty(item.PREFIJO))
				    sqlCmd.Parameters.AddWithValue("@PREFIJO", item.PREFIJO);
			else
				sqlCmd.Parameters.AddWithValue("@PREFIJO", DBNull.Value);
			    if (item.PREFIJOPOS != null)
				    sqlCmd.Parameters.AddWithValue("@PREFIJOPOS", item.PREFIJOPOS);
			else
				sqlCmd.Parameters.AddWithValue("@PREFIJOPOS", DBNull.Value);
			    if (item.CODIGOPOS != null)
				    sqlCmd.Parameters.AddWithValue("@CODIGOPOS", item.CODIGOPOS);
			else
				sqlCmd.Parameters.AddWithValue("@CODIGOPOS", DBNull.Value);
			    if (item.CODIGODIG != null)
				    sqlCmd.Parameters.AddWithValue("@CODIGODIG", item.CODIGODIG);
			else
				sqlCmd.Parameters.AddWithValue("@CODIGODIG", DBNull.Value);
			    if (item.KGPOS != null)
				    sqlCmd.Parameters.AddWithValue("@KGPOS", item.KGPOS);
			else
				sqlCmd.Parameters.AddWithValue("@KGPOS", DBNull.Value);
			    if (item.KGDIG != null)
				    sqlCmd.Parameters.AddWithValue("@KGDIG", item.KGDIG);
			else
				sqlCmd.Parameters.AddWithValue("@KGDIG", DBNull.Value);
			    // GPOS and GDIG end this group. The matching names in the later group are GRPOSQR
			    // and GRDIGQR, so the two groups do not share a naming pattern at this point.
			    if (item.GPOS != null)
				    sqlCmd.Parameters.AddWithValue("@GPOS", item.GPOS);
			else
				sqlCmd.Parameters.AddWithValue("@GPOS", DBNull.Value);
			    if (item.GDIG != null)
				    sqlCmd.Parameters.AddWithValue("@GDIG", item.GDIG);
			else
				sqlCmd.Parameters.AddWithValue("@GDIG", DBNull.Value);
			    if (item.DATOSEMISORPOSH != null)
				    sqlCmd.Parameters.AddWithValue("@DATOSEMISORPOSH", item.DATOSEMISORPOSH);
			else
				sqlCmd.Parameters.AddWithValue("@DATOSEMISORPOSH", DBNull.Value);
			    // FOLIOPAGOS is a null-tested counter.
			    if (item.FOLIOPAGOS != null)
				    sqlCmd.Parameters.AddWithValue("@FOLIOPAGOS", item.FOLIOPAGOS);
			else
				sqlCmd.Parameters.AddWithValue("@FOLIOPAGOS", DBNull.Value);
			    // COMISIONTARJETABANCARIA and PORCTARJETABANCARIA have no range check. A
			    // percentage of 150 is passed as 150.
			    if (item.COMISIONTARJETABANCARIA != null)
				    sqlCmd.Parameters.AddWithValue("@COMISIONTARJETABANCARIA", item.COMISIONTARJETABANCARIA);
			else
				sqlCmd.Parameters.AddWithValue("@COMISIONTARJETABANCARIA", DBNull.Value);
			    if (item.PORCTARJETABANCARIA != null)
				    sqlCmd.Parameters.AddWithValue("@PORCTARJETABANCARIA", item.PORCTARJETABANCARIA);
			else
				sqlCmd.Parameters.AddWithValue("@PORCTARJETABANCARIA", DBNull.Value);
			    // CONTROLEXISTKIT, CONFIRMAREMAIL, CFDIFORMATO, LEYENDAIVAFACT and
			    // MOSTRARCOLUMNACOSTO are null-tested.
			    if (item.CONTROLEXISTKIT != null)
				    sqlCmd.Parameters.AddWithValue("@CONTROLEXISTKIT", item.CONTROLEXISTKIT);
			else
				sqlCmd.Parameters.AddWithValue("@CONTROLEXISTKIT", DBNull.Value);
			    if (item.CONFIRMAREMAIL != null)
				    sqlCmd.Parameters.AddWithValue("@CONFIRMAREMAIL", item.CONFIRMAREMAIL);
			else
				sqlCmd.Parameters.AddWithValue("@CONFIRMAREMAIL", DBNull.Value);
			    if (item.CFDIFORMATO != null)
				    sqlCmd.Parameters.AddWithValue("@CFDIFORMATO", item.CFDIFORMATO);
			else
				sqlCmd.Parameters.AddWithValue("@CFDIFORMATO", DBNull.Value);
			    if (item.LEYENDAIVAFACT != null)
				    sqlCmd.Parameters.AddWithValue("@LEYENDAIVAFACT", item.LEYENDAIVAFACT);
			else
				sqlCmd.Parameters.AddWithValue("@LEYENDAIVAFACT", DBNull.Value);
			    if (item.MOSTRARCOLUMNACOSTO != null)
				    sqlCmd.Parameters.AddWithValue("@MOSTRARCOLUMNACOSTO", item.MOSTRARCOLUMNACOSTO);
			else
				sqlCmd.Parameters.AddWithValue("@MOSTRARCOLUMNACOSTO", DBNull.Value);
			    // EMAILSSL and EMAILCC are null-tested, while EMAILCCDIRECCION and EMAILCUERPO
			    // after them are strings. A set EMAILCC with an empty EMAILCCDIRECCION sends the
			    // flag plus NULL.
			    if (item.EMAILSSL != null)
				    sqlCmd.Parameters.AddWithValue("@EMAILSSL", item.EMAILSSL);
			else
				sqlCmd.Parameters.AddWithValue("@EMAILSSL", DBNull.Value);
			    if (item.EMAILCC != null)
				    sqlCmd.Parameters.AddWithValue("@EMAILCC", item.EMAILCC);
			else
				sqlCmd.Parameters.AddWithValue("@EMAILCC", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.EMAILCCDIRECCION))
				    sqlCmd.Parameters.AddWithValue("@EMAILCCDIRECCION", item.EMAILCCDIRECCION);
			else
				sqlCmd.Parameters.AddWithValue("@EMAILCCDIRECCION", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.EMAILCUERPO))
				    sqlCmd.Parameters.AddWithValue("@EMAILCUERPO", item.EMAILCUERPO);
			else
				sqlCmd.Parameters.AddWithValue("@EMAILCUERPO", DBNull.Value);
			    // OBSERXML is null-tested, not a string, despite its neighbours.
			    if (item.OBSERXML != null)
				    sqlCmd.Parameters.AddWithValue("@OBSERXML", item.OBSERXML);
			else
				sqlCmd.Parameters.AddWithValue("@OBSERXML", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.NOMBRECOMERCIAL))
				    sqlCmd.Parameters.AddWithValue("@NOMBRECOMERCIAL", item.NOMBRECOMERCIAL);
			else
				sqlCmd.Parameters.AddWithValue("@NOMBRECOMERCIAL", DBNull.Value);
			    if (item.CFDIFORMATONORMAL != null)
				    sqlCmd.Parameters.AddWithValue("@CFDIFORMATONORMAL", item.CFDIFORMATONORMAL);
			else
				sqlCmd.Parameters.AddWithValue("@CFDIFORMATONORMAL", DBNull.Value);
			    // FORMAPAGODEFECTO, PRECIOSNETOSCAJA, FACTIESPS and FOLIORECIBOHONORARIOS are
			    // null-tested.
			    if (item.FORMAPAGODEFECTO != null)
				    sqlCmd.Parameters.AddWithValue("@FORMAPAGODEFECTO", item.FORMAPAGODEFECTO);
			else
				sqlCmd.Parameters.AddWithValue("@FORMAPAGODEFECTO", DBNull.Value);
			    if (item.PRECIOSNETOSCAJA != null)
				    sqlCmd.Parameters.AddWithValue("@PRECIOSNETOSCAJA", item.PRECIOSNETOSCAJA);
			else
				sqlCmd.Parameters.AddWithValue("@PRECIOSNETOSCAJA", DBNull.Value);
			    if (item.FACTIESPS != null)
				    sqlCmd.Parameters.AddWithValue("@FACTIESPS", item.FACTIESPS);
			else
				sqlCmd.Parameters.AddWithValue("@FACTIESPS", DBNull.Value);
			    if (item.FOLIORECIBOHONORARIOS != null)
				    sqlCmd.Parameters.AddWithValue("@FOLIORECIBOHONORARIOS", item.FOLIORECIBOHONORARIOS);
			else
				sqlCmd.Parameters.AddWithValue("@FOLIORECIBOHONORARIOS", DBNull.Value);
			    // SERIERECIBOARRENDAMIENTO and SERIERECIBOHONORARIOS are strings. An empty series
			    // becomes NULL.
			    if (!string.IsNullOrEmpty(item.SERIERECIBOARRENDAMIENTO))
				    sqlCmd.Parameters.AddWithValue("@SERIERECIBOARRENDAMIENTO", item.SERIERECIBOARRENDAMIENTO);
			else
				sqlCmd.Parameters.AddWithValue("@SERIERECIBOARRENDAMIENTO", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.SERIERECIBOHONORARIOS))
				    sqlCmd.Parameters.AddWithValue("@SERIERECIBOHONORARIOS", item.SERIERECIBOHONORARIOS);
			else
				sqlCmd.Parameters.AddWithValue("@SERIERECIBOHONORARIOS", DBNull.Value);
			    // TIPOCAMBIOPUNTOS and IMPORTEXPUNTO are null-tested and independent. Neither is
			    // computed from the other here.
			    if (item.TIPOCAMBIOPUNTOS != null)
				    sqlCmd.Parameters.AddWithValue("@TIPOCAMBIOPUNTOS", item.TIPOCAMBIOPUNTOS);
			else
				sqlCmd.Parameters.AddWithValue("@TIPOCAMBIOPUNTOS", DBNull.Value);
			    if (item.IMPORTEXPUNTO != null)
				    sqlCmd.Parameters.AddWithValue("@IMPORTEXPUNTO", item.IMPORTEXPUNTO);
			else
				sqlCmd.Parameters.AddWithValue("@IMPORTEXPUNTO", DBNull.Value);
			    if (item.FACTCARTAPORTE != null)
				    sqlCmd.Parameters.AddWithValue("@FACTCARTAPORTE", item.FACTCARTAPORTE);
			else
				sqlCmd.Parameters.AddWithValue("@FACTCARTAPORTE", DBNull.Value);
			    // PORCIMPCEDULAR has no range check; its value is passed as held.
			    if (item.PORCIMPCEDULAR != null)
				    sqlCmd.Parameters.AddWithValue("@PORCIMPCEDULAR", item.PORCIMPCEDULAR);
			else
				sqlCmd.Parameters.AddWithValue("@PORCIMPCEDULAR", DBNull.Value);
			    if (item.VALIDARDESHACER != null)
				    sqlCmd.Parameters.AddWithValue("@VALIDARDESHACER", item.VALIDARDESHACER);
			else
				sqlCmd.Parameters.AddWithValue("@VALIDARDESHACER", DBNull.Value);
			    // FUENTECAJA and GUARDADASPORCAJERO are null-tested values.
			    if (item.FUENTECAJA != null)
				    sqlCmd.Parameters.AddWithValue("@FUENTECAJA", item.FUENTECAJA);
			else
				sqlCmd.Parameters.AddWithValue("@FUENTECAJA", DBNull.Value);
			    if (item.GUARDADASPORCAJERO != null)
				    sqlCmd.Parameters.AddWithValue("@GUARDADASPORCAJERO", item.GUARDADASPORCAJERO);
			else
				sqlCmd.Parameters.AddWithValue("@GUARDADASPORCAJERO", DBNull.Value);
			    if (item.FACTTRASLADOIVA != null)
				    sqlCmd.Parameters.AddWithValue("@FACTTRASLADOIVA", item.FACTTRASLADOIVA);
			else
				sqlCmd.Parameters.AddWithValue("@FACTTRASLADOIVA", DBNull.Value);
			    // FORMATOENTRADA, FORMATOSALIDA, FORMATOAJUSTE and FORMATOTRASPASO are four
			    // independent null-tested values, with no check among them.
			    if (item.FORMATOENTRADA != null)
				    sqlCmd.Parameters.AddWithValue("@FORMATOENTRADA", item.FORMATOENTRADA);
			else
				sqlCmd.Parameters.AddWithValue("@FORMATOENTRADA", DBNull.Value);
			    if (item.FORMATOSALIDA != null)
				    sqlCmd.Parameters.AddWithValue("@FORMATOSALIDA", item.FORMATOSALIDA);
			else
				sqlCmd.Parameters.AddWithValue("@FORMATOSALIDA", DBNull.Value);
			    if (item.FORMATOAJUSTE != null)
				    sqlCmd.Parameters.AddWithValue("@FORMATOAJUSTE", item.FORMATOAJUSTE);
			else
				sqlCmd.Parameters.AddWithValue("@FORMATOAJUSTE", DBNull.Value);
			    if (item.FORMATOTRASPASO != null)
				    sqlCmd.Parameters.AddWithValue("@FORMATOTRASPASO", item.FORMATOTRASPASO);
			else
				sqlCmd.Parameters.AddWithValue("@FORMATOTRASPASO", DBNull.Value);
			    if (item.FACT3RETTRASIVA != null)
				    sqlCmd.Parameters.AddWithValue("@FACT3RETTRASIVA", item.FACT3RETTRASIVA);
			else
				sqlCmd.Parameters.AddWithValue("@FACT3RETTRASIVA", DBNull.Value);
			    // DOCTF, FORMATOARRENDAMIENTO and LEYENDAPARCIALIDADES are null-tested.
			    if (item.DOCTF != null)
				    sqlCmd.Parameters.AddWithValue("@DOCTF", item.DOCTF);
			else
				sqlCmd.Parameters.AddWithValue("@DOCTF", DBNull.Value);
			    if (item.FORMATOARRENDAMIENTO != null)
				    sqlCmd.Parameters.AddWithValue("@FORMATOARRENDAMIENTO", item.FORMATOARRENDAMIENTO);
			else
				sqlCmd.Parameters.AddWithValue("@FORMATOARRENDAMIENTO", DBNull.Value);
			    if (item.LEYENDAPARCIALIDADES != null)
				    sqlCmd.Parameters.AddWithValue("@LEYENDAPARCIALIDADES", item.LEYENDAPARCIALIDADES);
			else
				sqlCmd.Parameters.AddWithValue("@LEYENDAPARCIALIDADES", DBNull.Value);
			    // FOLIORECTXPROD is a null-tested counter passed as held.
			    if (item.FOLIORECTXPROD != null)
				    sqlCmd.Parameters.AddWithValue("@FOLIORECTXPROD", item.FOLIORECTXPROD);
			else
				sqlCmd.Parameters.AddWithValue("@FOLIORECTXPROD", DBNull.Value);
			    if (item.FACTPRESENTACIONES != null)
				    sqlCmd.Parameters.AddWithValue("@FACTPRESENTACIONES", item.FACTPRESENTACIONES);
			else
				sqlCmd.Parameters.AddWithValue("@FACTPRESENTACIONES", DBNull.Value);
			    if (item.NOMBRECOMERENASUNTO != null)
				    sqlCmd.Parameters.AddWithValue("@NOMBRECOMERENASUNTO", item.NOMBRECOMERENASUNTO);
			else
				sqlCmd.Parameters.AddWithValue("@NOMBRECOMERENASUNTO", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.VERSIONBD))
				    sqlCmd.Parameters.AddWithValue("@VERSIONBD", item.VERSIONBD);
			else
				sqlCmd.Parameters.AddWithValue("@VERSIONBD", DBNull.Value);
			    if (item.FACT2RET4CON != null)
				    sqlCmd.Parameters.AddWithValue("@FACT2RET4CON", item.FACT2RET4CON);
			else
				sqlCmd.Parameters.AddWithValue("@FACT2RET4CON", DBNull.Value);
			    // RETIVAX and PORCRETIVA are separate parameters. Neither is derived from the
			    // other, and no range check is made.
			    if (item.RETIVAX != null)
				    sqlCmd.Parameters.AddWithValue("@RETIVAX", item.RETIVAX);
			else
				sqlCmd.Parameters.AddWithValue("@RETIVAX", DBNull.Value);
			    if (item.PORCRETIVA != null)
				    sqlCmd.Parameters.AddWithValue("@PORCRETIVA", item.PORCRETIVA);
			else
				sqlCmd.Parameters.AddWithValue("@PORCRETIVA", DBNull.Value);
			    // DATOSEMISORTF, DATOSEMISORPOSV and DATOSEMISORCENTRAR are null-tested and
			    // independent of DATOSEMISORPOSH added earlier.
			    if (item.DATOSEMISORTF != null)
				    sqlCmd.Parameters.AddWithValue("@DATOSEMISORTF", item.DATOSEMISORTF);
			else
				sqlCmd.Parameters.AddWithValue("@DATOSEMISORTF", DBNull.Value);
			    if (item.DATOSEMISORPOSV != null)
				    sqlCmd.Parameters.AddWithValue("@DATOSEMISORPOSV", item.DATOSEMISORPOSV);
			else
				sqlCmd.Parameters.AddWithValue("@DATOSEMISORPOSV", DBNull.Value);
			    if (item.DATOSEMISORCENTRAR != null)
				    sqlCmd.Parameters.AddWithValue("@DATOSEMISORCENTRAR", item.DATOSEMISORCENTRAR);
			else
				sqlCmd.Parameters.AddWithValue("@DATOSEMISORCENTRAR", DBNull.Value);
			    if (item.FACTUSD != null)
				    sqlCmd.Parameters.AddWithValue("@FACTUSD", item.FACTUSD);
			else
				sqlCmd.Parameters.AddWithValue("@FACTUSD", DBNull.Value);
			    if (item.CONFIRMARCORTEZ != null)
				    sqlCmd.Parameters.AddWithValue("@CONFIRMARCORTEZ", item.CONFIRMARCORTEZ);
			else
				sqlCmd.Parameters.AddWithValue("@CONFIRMARCORTEZ", DBNull.Value);
			    // FOLIOORDENDESERVICIO, FOLIOORDENDESERVICIOART and FOLIOORDENDECOMPRA are
			    // separate null-tested counters.
			    if (item.FOLIOORDENDESERVICIO != null)
				    sqlCmd.Parameters.AddWithValue("@FOLIOORDENDESERVICIO", item.FOLIOORDENDESERVICIO);
			else
				sqlCmd.Parameters.AddWithValue("@FOLIOORDENDESERVICIO", DBNull.Value);
			    if (item.SELECLIENTE != null)
				    sqlCmd.Parameters.AddWithValue("@SELECLIENTE", item.SELECLIENTE);
			else
				sqlCmd.Parameters.AddWithValue("@SELECLIENTE", DBNull.Value);
			    if (item.SELECMEDICO != null)
				    sqlCmd.Parameters.AddWithValue("@SELECMEDICO", item.SELECMEDICO);
			else
				sqlCmd.Parameters.AddWithValue("@SELECMEDICO", DBNull.Value);
			    if (item.IMPRIMIRLOTETRASP != null)
				    sqlCmd.Parameters.AddWithValue("@IMPRIMIRLOTETRASP", item.IMPRIMIRLOTETRASP);
			else
				sqlCmd.Parameters.AddWithValue("@IMPRIMIRLOTETRASP", DBNull.Value);
			    // IMPORTESELECLIENTE and INTPAGARE have no range check. A 0 is sent as 0.
			    if (item.IMPORTESELECLIENTE != null)
				    sqlCmd.Parameters.AddWithValue("@IMPORTESELECLIENTE", item.IMPORTESELECLIENTE);
			else
				sqlCmd.Parameters.AddWithValue("@IMPORTESELECLIENTE", DBNull.Value);
			    if (item.INTPAGARE != null)
				    sqlCmd.Parameters.AddWithValue("@INTPAGARE", item.INTPAGARE);
			else
				sqlCmd.Parameters.AddWithValue("@INTPAGARE", DBNull.Value);
			    if (item.FOLIOORDENDESERVICIOART != null)
				    sqlCmd.Parameters.AddWithValue("@FOLIOORDENDESERVICIOART", item.FOLIOORDENDESERVICIOART);
			else
				sqlCmd.Parameters.AddWithValue("@FOLIOORDENDESERVICIOART", DBNull.Value);
			    if (item.NOABRIRCAJONREIMPRIMIR != null)
				    sqlCmd.Parameters.AddWithValue("@NOABRIRCAJONREIMPRIMIR", item.NOABRIRCAJONREIMPRIMIR);
			else
				sqlCmd.Parameters.AddWithValue("@NOABRIRCAJONREIMPRIMIR", DBNull.Value);
			    if (item.FOLIOORDENDECOMPRA != null)
				    sqlCmd.Parameters.AddWithValue("@FOLIOORDENDECOMPRA", item.FOLIOORDENDECOMPRA);
			else
				sqlCmd.Parameters.AddWithValue("@FOLIOORDENDECOMPRA", DBNull.Value);
			    if (item.DESBLOQUEARCAMPOS != null)
				    sqlCmd.Parameters.AddWithValue("@DESBLOQUEARCAMPOS", item.DESBLOQUEARCAMPOS);
			else
				sqlCmd.Parameters.AddWithValue("@DESBLOQUEARCAMPOS", DBNull.Value);
			    if (item.NOCLMEXISTF5 != null)
				    sqlCmd.Parameters.AddWithValue("@NOCLMEXISTF5", item.NOCLMEXISTF5);
			else
				sqlCmd.Parameters.AddWithValue("@NOCLMEXISTF5", DBNull.Value);
			    // FORMATOODSVEHICULOS, CLMCOSTOF5 and VALIDARDESCIMPORTE are null-tested.
			    if (item.FORMATOODSVEHICULOS != null)
				    sqlCmd.Parameters.AddWithValue("@FORMATOODSVEHICULOS", item.FORMATOODSVEHICULOS);
			else
				sqlCmd.Parameters.AddWithValue("@FORMATOODSVEHICULOS", DBNull.Value);
			    if (item.CLMCOSTOF5 != null)
				    sqlCmd.Parameters.AddWithValue("@CLMCOSTOF5", item.CLMCOSTOF5);
			else
				sqlCmd.Parameters.AddWithValue("@CLMCOSTOF5", DBNull.Value);
			    if (item.VALIDARDESCIMPORTE != null)
				    sqlCmd.Parameters.AddWithValue("@VALIDARDESCIMPORTE", item.VALIDARDESCIMPORTE);
			else
				sqlCmd.Parameters.AddWithValue("@VALIDARDESCIMPORTE", DBNull.Value);
			    if (item.OPCEDITARALMMOV != null)
				    sqlCmd.Parameters.AddWithValue("@OPCEDITARALMMOV", item.OPCEDITARALMMOV);
			else
				sqlCmd.Parameters.AddWithValue("@OPCEDITARALMMOV", DBNull.Value);
			    // FORMATOCOMPRA and FORMATOORDENCOMPRA are two separate null-tested values.
			    if (item.FORMATOCOMPRA != null)
				    sqlCmd.Parameters.AddWithValue("@FORMATOCOMPRA", item.FORMATOCOMPRA);
			else
				sqlCmd.Parameters.AddWithValue("@FORMATOCOMPRA", DBNull.Value);
			    if (item.FORMATOORDENCOMPRA != null)
				    sqlCmd.Parameters.AddWithValue("@FORMATOORDENCOMPRA", item.FORMATOORDENCOMPRA);
			else
				sqlCmd.Parameters.AddWithValue("@FORMATOORDENCOMPRA", DBNull.Value);
			    // COTIZACIONIEPS, COMPRAIEPS and FACT2RETLOCYRETIVA are null-tested flags.
			    if (item.COTIZACIONIEPS != null)
				    sqlCmd.Parameters.AddWithValue("@COTIZACIONIEPS", item.COTIZACIONIEPS);
			else
				sqlCmd.Parameters.AddWithValue("@COTIZACIONIEPS", DBNull.Value);
			    if (item.COMPRAIEPS != null)
				    sqlCmd.Parameters.AddWithValue("@COMPRAIEPS", item.COMPRAIEPS);
			else
				sqlCmd.Parameters.AddWithValue("@COMPRAIEPS", DBNull.Value);
			    if (item.FACT2RETLOCYRETIVA != null)
				    sqlCmd.Parameters.AddWithValue("@FACT2RETLOCYRETIVA", item.FACT2RETLOCYRETIVA);
			else
				sqlCmd.Parameters.AddWithValue("@FACT2RETLOCYRETIVA", DBNull.Value);
			    // FACTNUMERODECIMALES and CANTNUMERODECIMALES have no range check. A value of 0 or
			    // -1 is sent as held.
			    if (item.FACTNUMERODECIMALES != null)
				    sqlCmd.Parameters.AddWithValue("@FACTNUMERODECIMALES", item.FACTNUMERODECIMALES);
			else
				sqlCmd.Parameters.AddWithValue("@FACTNUMERODECIMALES", DBNull.Value);
			    if (item.CANTNUMERODECIMALES != null)
				    sqlCmd.Parameters.AddWithValue("@CANTNUMERODECIMALES", item.CANTNUMERODECIMALES);
			else
				sqlCmd.Parameters.AddWithValue("@CANTNUMERODECIMALES", DBNull.Value);
			    // FORMATOMETODOPAGO, FORMATOTICKETVENTA, AFECTARORDVEHICULO and MODUTILCOMPRAS are
			    // null-tested.
			    if (item.FORMATOMETODOPAGO != null)
				    sqlCmd.Parameters.AddWithValue("@FORMATOMETODOPAGO", item.FORMATOMETODOPAGO);
			else
				sqlCmd.Parameters.AddWithValue("@FORMATOMETODOPAGO", DBNull.Value);
			    if (item.FORMATOTICKETVENTA != null)
				    sqlCmd.Parameters.AddWithValue("@FORMATOTICKETVENTA", item.FORMATOTICKETVENTA);
			else
				sqlCmd.Parameters.AddWithValue("@FORMATOTICKETVENTA", DBNull.Value);
			    if (item.AFECTARORDVEHICULO != null)
				    sqlCmd.Parameters.AddWithValue("@AFECTARORDVEHICULO", item.AFECTARORDVEHICULO);
			else
				sqlCmd.Parameters.AddWithValue("@AFECTARORDVEHICULO", DBNull.Value);
			    if (item.MODUTILCOMPRAS != null)
				    sqlCmd.Parameters.AddWithValue("@MODUTILCOMPRAS", item.MODUTILCOMPRAS);
			else
				sqlCmd.Parameters.AddWithValue("@MODUTILCOMPRAS", DBNull.Value);
			    // IMAGENLOGOTICKET opens a five-parameter group: one string, then POSV, POSH, ALTO
			    // and ANCHO. Unlike the IMAGENLOGOFAC group, it has no ACTIVO parameter.
			    if (!string.IsNullOrEmpty(item.IMAGENLOGOTICKET))
				    sqlCmd.Parameters.AddWithValue("@IMAGENLOGOTICKET", item.IMAGENLOGOTICKET);
			else
				sqlCmd.Parameters.AddWithValue("@IMAGENLOGOTICKET", DBNull.Value);
			    if (item.IMAGENLOGOTICKETPOSV != null)
				    sqlCmd.Parameters.AddWithValue("@IMAGENLOGOTICKETPOSV", item.IMAGENLOGOTICKETPOSV);
			else
				sqlCmd.Parameters.AddWithValue("@IMAGENLOGOTICKETPOSV", DBNull.Value);
			    if (item.IMAGENLOGOTICKETPOSH != null)
				    sqlCmd.Parameters.AddWithValue("@IMAGENLOGOTICKETPOSH", item.IMAGENLOGOTICKETPOSH);
			else
				sqlCmd.Parameters.AddWithValue("@IMAGENLOGOTICKETPOSH", DBNull.Value);
			    if (item.IMAGENLOGOTICKETALTO != null)
				    sqlCmd.Parameters.AddWithValue("@IMAGENLOGOTICKETALTO", item.IMAGENLOGOTICKETALTO);
			else
				sqlCmd.Parameters.AddWithValue("@IMAGENLOGOTICKETALTO", DBNull.Value);
			    if (item.IMAGENLOGOTICKETANCHO != null)
				    sqlCmd.Parameters.AddWithValue("@IMAGENLOGOTICKETANCHO", item.IMAGENLOGOTICKETANCHO);
			else
				sqlCmd.Parameters.AddWithValue("@IMAGENLOGOTICKETANCHO", DBNull.Value);
			    // RUTAIMAGEN1 is a string path sent verbatim and is not tied to the IMAGEN1 group
			    // above.
			    if (!string.IsNullOrEmpty(item.RUTAIMAGEN1))
				    sqlCmd.Parameters.AddWithValue("@RUTAIMAGEN1", item.RUTAIMAGEN1);
			else
				sqlCmd.Parameters.AddWithValue("@RUTAIMAGEN1", DBNull.Value);
			    // FOLIOPEDIDOSUGERIDO and FORMATOPEDIDOSUGERIDO are null-tested.
			    if (item.FOLIOPEDIDOSUGERIDO != null)
				    sqlCmd.Parameters.AddWithValue("@FOLIOPEDIDOSUGERIDO", item.FOLIOPEDIDOSUGERIDO);
			else
				sqlCmd.Parameters.AddWithValue("@FOLIOPEDIDOSUGERIDO", DBNull.Value);
			    if (item.FORMATOPEDIDOSUGERIDO != null)
				    sqlCmd.Parameters.AddWithValue("@FORMATOPEDIDOSUGERIDO", item.FORMATOPEDIDOSUGERIDO);
			else
				sqlCmd.Parameters.AddWithValue("@FORMATOPEDIDOSUGERIDO", DBNull.Value);
			    if (item.VALIDARPRECIOOTRACONTRA != null)
				    sqlCmd.Parameters.AddWithValue("@VALIDARPRECIOOTRACONTRA", item.VALIDARPRECIOOTRACONTRA);
			else
				sqlCmd.Parameters.AddWithValue("@VALIDARPRECIOOTRACONTRA", DBNull.Value);
			    // CONTRAVALCAJA is a string. "" becomes NULL.
			    if (!string.IsNullOrEmpty(item.CONTRAVALCAJA))
				    sqlCmd.Parameters.AddWithValue("@CONTRAVALCAJA", item.CONTRAVALCAJA);
			else
				sqlCmd.Parameters.AddWithValue("@CONTRAVALCAJA", DBNull.Value);
			    // COMPRASACTCOSTOCONIMP, COMPRASACTCOSTOS, COMPRASACTPRECIOS and
			    // COMPRASACTUTILIDADES are independent null-tested values, with no check among
			    // them here.
			    if (item.COMPRASACTCOSTOCONIMP != null)
				    sqlCmd.Parameters.AddWithValue("@COMPRASACTCOSTOCONIMP", item.COMPRASACTCOSTOCONIMP);
			else
				sqlCmd.Parameters.AddWithValue("@COMPRASACTCOSTOCONIMP", DBNull.Value);
			    if (item.DATOSRAZONSOCIALTF != null)
				    sqlCmd.Parameters.AddWithValue("@DATOSRAZONSOCIALTF", item.DATOSRAZONSOCIALTF);
			else
				sqlCmd.Parameters.AddWithValue("@DATOSRAZONSOCIALTF", DBNull.Value);
			    if (item.CARACTRAZONSOCIAL != null)
				    sqlCmd.Parameters.AddWithValue("@CARACTRAZONSOCIAL", item.CARACTRAZONSOCIAL);
			else
				sqlCmd.Parameters.AddWithValue("@CARACTRAZONSOCIAL", DBNull.Value);
			    if (item.COMPRASACTCOSTOS != null)
				    sqlCmd.Parameters.AddWithValue("@COMPRASACTCOSTOS", item.COMPRASACTCOSTOS);
			else
				sqlCmd.Parameters.AddWithValue("@COMPRASACTCOSTOS", DBNull.Value);
			    if (item.COMPRASACTPRECIOS != null)
				    sqlCmd.Parameters.AddWithValue("@COMPRASACTPRECIOS", item.COMPRASACTPRECIOS);
			else
				sqlCmd.Parameters.AddWithValue("@COMPRASACTPRECIOS", DBNull.Value);
			    if (item.COMPRASACTUTILIDADES != null)
				    sqlCmd.Parameters.AddWithValue("@COMPRASACTUTILIDADES", item.COMPRASACTUTILIDADES);
			else
				sqlCmd.Parameters.AddWithValue("@COMPRASACTUTILIDADES", DBNull.Value);
			    if (item.VERSIONCS != null)
				    sqlCmd.Parameters.AddWithValue("@VERSIONCS", item.VERSIONCS);
			else
				sqlCmd.Parameters.AddWithValue("@VERSIONCS", DBNull.Value);
			    // CLAVEREGFISCAL is null-tested, not a string, so a numeric key such as 0 is sent
			    // as 0.
			    if (item.CLAVEREGFISCAL != null)
				    sqlCmd.Parameters.AddWithValue("@CLAVEREGFISCAL", item.CLAVEREGFISCAL);
			else
				sqlCmd.Parameters.AddWithValue("@CLAVEREGFISCAL", DBNull.Value);
			    if (item.RENGLONDESCCONCEPTO != null)
				    sqlCmd.Parameters.AddWithValue("@RENGLONDESCCONCEPTO", item.RENGLONDESCCONCEPTO);
			else
				sqlCmd.Parameters.AddWithValue("@RENGLONDESCCONCEPTO", DBNull.Value);
			    // FORMATONOTACREDITO and METODOFACTURAPERIODO are null-tested.
			    if (item.FORMATONOTACREDITO != null)
				    sqlCmd.Parameters.AddWithValue("@FORMATONOTACREDITO", item.FORMATONOTACREDITO);
			else
				sqlCmd.Parameters.AddWithValue("@FORMATONOTACREDITO", DBNull.Value);
			    if (item.METODOFACTURAPERIODO != null)
				    sqlCmd.Parameters.AddWithValue("@METODOFACTURAPERIODO", item.METODOFACTURAPERIODO);
			else
				sqlCmd.Parameters.AddWithValue("@METODOFACTURAPERIODO", DBNull.Value);
			    // IDCUENTAEMPRESABANCODEFECTO is an id sent as held. 0 is not turned into NULL.
			    if (item.IDCUENTAEMPRESABANCODEFECTO != null)
				    sqlCmd.Parameters.AddWithValue("@IDCUENTAEMPRESABANCODEFECTO", item.IDCUENTAEMPRESABANCODEFECTO);
			else
				sqlCmd.Parameters.AddWithValue("@IDCUENTAEMPRESABANCODEFECTO", DBNull.Value);
			    if (item.VERSIONCATBANCO != null)
				    sqlCmd.Parameters.AddWithValue("@VERSIONCATBANCO", item.VERSIONCATBANCO);
			else
				sqlCmd.Parameters.AddWithValue("@VERSIONCATBANCO", DBNull.Value);
			    // VALIDARFECHA, FOLIOREP and FORMATOREP are null-tested.
			    if (item.VALIDARFECHA != null)
				    sqlCmd.Parameters.AddWithValue("@VALIDARFECHA", item.VALIDARFECHA);
			else
				sqlCmd.Parameters.AddWithValue("@VALIDARFECHA", DBNull.Value);
			    if (item.FOLIOREP != null)
				    sqlCmd.Parameters.AddWithValue("@FOLIOREP", item.FOLIOREP);
			else
				sqlCmd.Parameters.AddWithValue("@FOLIOREP", DBNull.Value);
			    if (item.FORMATOREP != null)
				    sqlCmd.Parameters.AddWithValue("@FORMATOREP", item.FORMATOREP);
			else
				sqlCmd.Parameters.AddWithValue("@FORMATOREP", DBNull.Value);
			    // IDCLIENTETE is a string, while IDSTORE next is null-tested and CLERKCODE after
			    // it is a string. The three sit together but follow different NULL rules.
			    if (!string.IsNullOrEmpty(item.IDCLIENTETE))
				    sqlCmd.Parameters.AddWithValue("@IDCLIENTETE", item.IDCLIENTETE);
			else
				sqlCmd.Parameters.AddWithValue("@IDCLIENTETE", DBNull.Value);
			    if (item.IDSTORE != null)
				    sqlCmd.Parameters.AddWithValue("@IDSTORE", item.IDSTORE);
			else
				sqlCmd.Parameters.AddWithValue("@IDSTORE", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.CLERKCODE))
				    sqlCmd.Parameters.AddWithValue("@CLERKCODE", item.CLERKCODE);
			else
				sqlCmd.Parameters.AddWithValue("@CLERKCODE", DBNull.Value);
			    // MOSTRARSALDO, MOSTRARBTNSALDO and ACTIVARVENTATE are null-tested.
			    if (item.MOSTRARSALDO != null)
				    sqlCmd.Parameters.AddWithValue("@MOSTRARSALDO", item.MOSTRARSALDO);
			else
				sqlCmd.Parameters.AddWithValue("@MOSTRARSALDO", DBNull.Value);
			    if (item.MOSTRARBTNSALDO != null)
				    sqlCmd.Parameters.AddWithValue("@MOSTRARBTNSALDO", item.MOSTRARBTNSALDO);
			else
				sqlCmd.Parameters.AddWithValue("@MOSTRARBTNSALDO", DBNull.Value);
			    if (item.ACTIVARVENTATE != null)
				    sqlCmd.Parameters.AddWithValue("@ACTIVARVENTATE", item.ACTIVARVENTATE);
			else
				sqlCmd.Parameters.AddWithValue("@ACTIVARVENTATE", DBNull.Value);
			    // @IdSucursal and @IdAplicacion use mixed case, unlike most names here. The name
			    // strings are copied exactly as written, so the command text must spell them the
			    // same way.
			    if (item.IdSucursal != null)
				    sqlCmd.Parameters.AddWithValue("@IdSucursal", item.IdSucursal);
			else
				sqlCmd.Parameters.AddWithValue("@IdSucursal", DBNull.Value);
			    if (item.IdAplicacion != null)
				    sqlCmd.Parameters.AddWithValue("@IdAplicacion", item.IdAplicacion);
			else
				sqlCmd.Parameters.AddWithValue("@IdAplicacion", DBNull.Value);
			    // This run mixes null-tested values with string values, ending at the string field
			    // that holds a password. Each is tested and added on its own.
			    if (item.RalveTiaEsActivo != null)
				    sqlCmd.Parameters.AddWithValue("@RalveTiaEsActivo", item.RalveTiaEsActivo);
			else
				sqlCmd.Parameters.AddWithValue("@RalveTiaEsActivo", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.RalveTiaConnString))
				    sqlCmd.Parameters.AddWithValue("@RalveTiaConnString", item.RalveTiaConnString);
			else
				sqlCmd.Parameters.AddWithValue("@RalveTiaConnString", DBNull.Value);
			    if (item.RalveTiaEsServidor != null)
				    sqlCmd.Parameters.AddWithValue("@RalveTiaEsServidor", item.RalveTiaEsServidor);
			else
				sqlCmd.Parameters.AddWithValue("@RalveTiaEsServidor", DBNull.Value);
			    if (item.RalveTiaEsProvisionado != null)
				    sqlCmd.Parameters.AddWithValue("@RalveTiaEsProvisionado", item.RalveTiaEsProvisionado);
			else
				sqlCmd.Parameters.AddWithValue("@RalveTiaEsProvisionado", DBNull.Value);
			    if (item.RalveTiaEsSyncManual != null)
				    sqlCmd.Parameters.AddWithValue("@RalveTiaEsSyncManual", item.RalveTiaEsSyncManual);
			else
				sqlCmd.Parameters.AddWithValue("@RalveTiaEsSyncManual", DBNull.Value);
			    // The frequency value is null-tested. A 0 is sent as 0, not as NULL.
			    if (item.RalveTiaFrecuenciaSync != null)
				    sqlCmd.Parameters.AddWithValue("@RalveTiaFrecuenciaSync", item.RalveTiaFrecuenciaSync);
			else
				sqlCmd.Parameters.AddWithValue("@RalveTiaFrecuenciaSync", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.RalveTiaUsuario))
				    sqlCmd.Parameters.AddWithValue("@RalveTiaUsuario", item.RalveTiaUsuario);
			else
				sqlCmd.Parameters.AddWithValue("@RalveTiaUsuario", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.RalveTiaContrasenia))
				    sqlCmd.Parameters.AddWithValue("@RalveTiaContrasenia", item.RalveTiaContrasenia);
			else
				sqlCmd.Parameters.AddWithValue("@RalveTiaContrasenia", DBNull.Value);
			    // URLTE is a string, while TIMEOUTTE after it is null-tested. This differs from
			    // HOSTTIMEOUT further down, which is a string.
			    if (!string.IsNullOrEmpty(item.URLTE))
				    sqlCmd.Parameters.AddWithValue("@URLTE", item.URLTE);
			else
				sqlCmd.Parameters.AddWithValue("@URLTE", DBNull.Value);
			    if (item.TIMEOUTTE != null)
				    sqlCmd.Parameters.AddWithValue("@TIMEOUTTE", item.TIMEOUTTE);
			else
				sqlCmd.Parameters.AddWithValue("@TIMEOUTTE", DBNull.Value);
			    // IDPROVEEDORTE is null-tested. URLFTPTE, USUARIOFTPTE and PASSWORDFTPTE after it
			    // are strings passed as held.
			    if (item.IDPROVEEDORTE != null)
				    sqlCmd.Parameters.AddWithValue("@IDPROVEEDORTE", item.IDPROVEEDORTE);
			else
				sqlCmd.Parameters.AddWithValue("@IDPROVEEDORTE", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.URLFTPTE))
				    sqlCmd.Parameters.AddWithValue("@URLFTPTE", item.URLFTPTE);
			else
				sqlCmd.Parameters.AddWithValue("@URLFTPTE", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.USUARIOFTPTE))
				    sqlCmd.Parameters.AddWithValue("@USUARIOFTPTE", item.USUARIOFTPTE);
			else
				sqlCmd.Parameters.AddWithValue("@USUARIOFTPTE", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.PASSWORDFTPTE))
				    sqlCmd.Parameters.AddWithValue("@PASSWORDFTPTE", item.PASSWORDFTPTE);
			else
				sqlCmd.Parameters.AddWithValue("@PASSWORDFTPTE", DBNull.Value);
			    // FACTIESPSMODO is null-tested and independent of FACTIESPS added earlier.
			    if (item.FACTIESPSMODO != null)
				    sqlCmd.Parameters.AddWithValue("@FACTIESPSMODO", item.FACTIESPSMODO);
			else
				sqlCmd.Parameters.AddWithValue("@FACTIESPSMODO", DBNull.Value);
			    if (item.RalveTiaIdCliente != null)
				    sqlCmd.Parameters.AddWithValue("@RalveTiaIdCliente", item.RalveTiaIdCliente);
			else
				sqlCmd.Parameters.AddWithValue("@RalveTiaIdCliente", DBNull.Value);
			    // PREFIJORECARGAS is a string. RALVETIABDACTUALIZADA and AGRUPARPRODUCTOCAJA after
			    // it are null-tested.
			    if (!string.IsNullOrEmpty(item.PREFIJORECARGAS))
				    sqlCmd.Parameters.AddWithValue("@PREFIJORECARGAS", item.PREFIJORECARGAS);
			else
				sqlCmd.Parameters.AddWithValue("@PREFIJORECARGAS", DBNull.Value);
			    if (item.RALVETIABDACTUALIZADA != null)
				    sqlCmd.Parameters.AddWithValue("@RALVETIABDACTUALIZADA", item.RALVETIABDACTUALIZADA);
			else
				sqlCmd.Parameters.AddWithValue("@RALVETIABDACTUALIZADA", DBNull.Value);
			    if (item.AGRUPARPRODUCTOCAJA != null)
				    sqlCmd.Parameters.AddWithValue("@AGRUPARPRODUCTOCAJA", item.AGRUPARPRODUCTOCAJA);
			else
				sqlCmd.Parameters.AddWithValue("@AGRUPARPRODUCTOCAJA", DBNull.Value);
			    // VALIDARMAXIMOEFECTIVOENCAJA and IMPORTEMAXIMOEFECTIVOENCAJA are independent. A
			    // false flag with an amount of 5000 still sends 5000.
			    if (item.VALIDARMAXIMOEFECTIVOENCAJA != null)
				    sqlCmd.Parameters.AddWithValue("@VALIDARMAXIMOEFECTIVOENCAJA", item.VALIDARMAXIMOEFECTIVOENCAJA);
			else
				sqlCmd.Parameters.AddWithValue("@VALIDARMAXIMOEFECTIVOENCAJA", DBNull.Value);
			    if (item.IMPORTEMAXIMOEFECTIVOENCAJA != null)
				    sqlCmd.Parameters.AddWithValue("@IMPORTEMAXIMOEFECTIVOENCAJA", item.IMPORTEMAXIMOEFECTIVOENCAJA);
			else
				sqlCmd.Parameters.AddWithValue("@IMPORTEMAXIMOEFECTIVOENCAJA", DBNull.Value);
			    if (item.CONFIGTECLADOCAJA != null)
				    sqlCmd.Parameters.AddWithValue("@CONFIGTECLADOCAJA", item.CONFIGTECLADOCAJA);
			else
				sqlCmd.Parameters.AddWithValue("@CONFIGTECLADOCAJA", DBNull.Value);
			    // MAXDESCGLOBALCAJA has no range check. A value above 100 or below 0 is passed as
			    // held.
			    if (item.MAXDESCGLOBALCAJA != null)
				    sqlCmd.Parameters.AddWithValue("@MAXDESCGLOBALCAJA", item.MAXDESCGLOBALCAJA);
			else
				sqlCmd.Parameters.AddWithValue("@MAXDESCGLOBALCAJA", DBNull.Value);
			    if (item.TIPODEPRECIOSUCURSAL != null)
				    sqlCmd.Parameters.AddWithValue("@TIPODEPRECIOSUCURSAL", item.TIPODEPRECIOSUCURSAL);
			else
				sqlCmd.Parameters.AddWithValue("@TIPODEPRECIOSUCURSAL", DBNull.Value);
			    if (item.REPORTEDECAMBIODEPRECIOENCOMPRA != null)
				    sqlCmd.Parameters.AddWithValue("@REPORTEDECAMBIODEPRECIOENCOMPRA", item.REPORTEDECAMBIODEPRECIOENCOMPRA);
			else
				sqlCmd.Parameters.AddWithValue("@REPORTEDECAMBIODEPRECIOENCOMPRA", DBNull.Value);
			    if (item.TIPOFRMCAJA != null)
				    sqlCmd.Parameters.AddWithValue("@TIPOFRMCAJA", item.TIPOFRMCAJA);
			else
				sqlCmd.Parameters.AddWithValue("@TIPOFRMCAJA", DBNull.Value);
			    // PARAMETROCOSTOSNETOCOMPRA and COSTOSNETOORDENESDECOMPRA are distinct from
			    // COSTOSNETOS and COSTOSNETOSCOMPRA added earlier.
			    if (item.PARAMETROCOSTOSNETOCOMPRA != null)
				    sqlCmd.Parameters.AddWithValue("@PARAMETROCOSTOSNETOCOMPRA", item.PARAMETROCOSTOSNETOCOMPRA);
			else
				sqlCmd.Parameters.AddWithValue("@PARAMETROCOSTOSNETOCOMPRA", DBNull.Value);
			    if (item.VERSIONRALVETIA != null)
				    sqlCmd.Parameters.AddWithValue("@VERSIONRALVETIA", item.VERSIONRALVETIA);
			else
				sqlCmd.Parameters.AddWithValue("@VERSIONRALVETIA", DBNull.Value);
			    if (item.SUMARPRODUCTOSENAJUSTES != null)
				    sqlCmd.Parameters.AddWithValue("@SUMARPRODUCTOSENAJUSTES", item.SUMARPRODUCTOSENAJUSTES);
			else
				sqlCmd.Parameters.AddWithValue("@SUMARPRODUCTOSENAJUSTES", DBNull.Value);
			    if (item.MOSTRARSUCHIJAS != null)
				    sqlCmd.Parameters.AddWithValue("@MOSTRARSUCHIJAS", item.MOSTRARSUCHIJAS);
			else
				sqlCmd.Parameters.AddWithValue("@MOSTRARSUCHIJAS", DBNull.Value);
			    if (item.FORMATODIFERENCIASAJUSTE != null)
				    sqlCmd.Parameters.AddWithValue("@FORMATODIFERENCIASAJUSTE", item.FORMATODIFERENCIASAJUSTE);
			else
				sqlCmd.Parameters.AddWithValue("@FORMATODIFERENCIASAJUSTE", DBNull.Value);
			    // ESPACIADOTICKET and NOFUENTETICKET are null-tested, with no range check.
			    if (item.ESPACIADOTICKET != null)
				    sqlCmd.Parameters.AddWithValue("@ESPACIADOTICKET", item.ESPACIADOTICKET);
			else
				sqlCmd.Parameters.AddWithValue("@ESPACIADOTICKET", DBNull.Value);
			    if (item.NOFUENTETICKET != null)
				    sqlCmd.Parameters.AddWithValue("@NOFUENTETICKET", item.NOFUENTETICKET);
			else
				sqlCmd.Parameters.AddWithValue("@NOFUENTETICKET", DBNull.Value);
			    // The name is copied character for character, so the command text must use exactly
			    // this spelling for the value to match.
			    if (item.SELECCIONARPRIMEROCLIETEPEDIDO != null)
				    sqlCmd.Parameters.AddWithValue("@SELECCIONARPRIMEROCLIETEPEDIDO", item.SELECCIONARPRIMEROCLIETEPEDIDO);
			else
				sqlCmd.Parameters.AddWithValue("@SELECCIONARPRIMEROCLIETEPEDIDO", DBNull.Value);
			    if (item.COSTOSNETOORDENESDECOMPRA != null)
				    sqlCmd.Parameters.AddWithValue("@COSTOSNETOORDENESDECOMPRA", item.COSTOSNETOORDENESDECOMPRA);
			else
				sqlCmd.Parameters.AddWithValue("@COSTOSNETOORDENESDECOMPRA", DBNull.Value);
			    if (item.VALIDAREXISTENCIASCOTIZACIONES != null)
				    sqlCmd.Parameters.AddWithValue("@VALIDAREXISTENCIASCOTIZACIONES", item.VALIDAREXISTENCIASCOTIZACIONES);
			else
				sqlCmd.Parameters.AddWithValue("@VALIDAREXISTENCIASCOTIZACIONES", DBNull.Value);
			    if (item.TBAVENTARALVETIA != null)
				    sqlCmd.Parameters.AddWithValue("@TBAVENTARALVETIA", item.TBAVENTARALVETIA);
			else
				sqlCmd.Parameters.AddWithValue("@TBAVENTARALVETIA", DBNull.Value);
			    // ADMINUNIDADSSN and URLSRVNUBE are strings. The SRVNUBE values after them,
			    // CAJAMOVSRVNUBE, COMPRASSRVNUBE and SRVNUBECLIENTEID, are null-tested.
			    if (!string.IsNullOrEmpty(item.ADMINUNIDADSSN))
				    sqlCmd.Parameters.AddWithValue("@ADMINUNIDADSSN", item.ADMINUNIDADSSN);
			else
				sqlCmd.Parameters.AddWithValue("@ADMINUNIDADSSN", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.URLSRVNUBE))
				    sqlCmd.Parameters.AddWithValue("@URLSRVNUBE", item.URLSRVNUBE);
			else
				sqlCmd.Parameters.AddWithValue("@URLSRVNUBE", DBNull.Value);
			    if (item.CAJAMOVSRVNUBE != null)
				    sqlCmd.Parameters.AddWithValue("@CAJAMOVSRVNUBE", item.CAJAMOVSRVNUBE);
			else
				sqlCmd.Parameters.AddWithValue("@CAJAMOVSRVNUBE", DBNull.Value);
			    if (item.COMPRASSRVNUBE != null)
				    sqlCmd.Parameters.AddWithValue("@COMPRASSRVNUBE", item.COMPRASSRVNUBE);
			else
				sqlCmd.Parameters.AddWithValue("@COMPRASSRVNUBE", DBNull.Value);
			    if (item.SRVNUBECLIENTEID != null)
				    sqlCmd.Parameters.AddWithValue("@SRVNUBECLIENTEID", item.SRVNUBECLIENTEID);
			else
				sqlCmd.Parameters.AddWithValue("@SRVNUBECLIENTEID", DBNull.Value);
			    // SRVECOMMERCEACTIVO and IDPUESTOINFO are null-tested.
			    if (item.SRVECOMMERCEACTIVO != null)
				    sqlCmd.Parameters.AddWithValue("@SRVECOMMERCEACTIVO", item.SRVECOMMERCEACTIVO);
			else
				sqlCmd.Parameters.AddWithValue("@SRVECOMMERCEACTIVO", DBNull.Value);
			    if (item.IDPUESTOINFO != null)
				    sqlCmd.Parameters.AddWithValue("@IDPUESTOINFO", item.IDPUESTOINFO);
			else
				sqlCmd.Parameters.AddWithValue("@IDPUESTOINFO", DBNull.Value);
			    // MISION and the five string fields after it, through LINKEDIN, each follow the
			    // empty-to-NULL rule with no format check.
			    if (!string.IsNullOrEmpty(item.MISION))
				    sqlCmd.Parameters.AddWithValue("@MISION", item.MISION);
			else
				sqlCmd.Parameters.AddWithValue("@MISION", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.VISION))
				    sqlCmd.Parameters.AddWithValue("@VISION", item.VISION);
			else
				sqlCmd.Parameters.AddWithValue("@VISION", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.FACEBOOK))
				    sqlCmd.Parameters.AddWithValue("@FACEBOOK", item.FACEBOOK);
			else
				sqlCmd.Parameters.AddWithValue("@FACEBOOK", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.INSTAGRAM))
				    sqlCmd.Parameters.AddWithValue("@INSTAGRAM", item.INSTAGRAM);
			else
				sqlCmd.Parameters.AddWithValue("@INSTAGRAM", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.TWITTER))
				    sqlCmd.Parameters.AddWithValue("@TWITTER", item.TWITTER);
			else
				sqlCmd.Parameters.AddWithValue("@TWITTER", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.LINKEDIN))
				    sqlCmd.Parameters.AddWithValue("@LINKEDIN", item.LINKEDIN);
			else
				sqlCmd.Parameters.AddWithValue("@LINKEDIN", DBNull.Value);
			    // USUARIOSSRVNUBE and the three NOTIFICA fields are null-tested and independent of
			    // one another.
			    if (item.USUARIOSSRVNUBE != null)
				    sqlCmd.Parameters.AddWithValue("@USUARIOSSRVNUBE", item.USUARIOSSRVNUBE);
			else
				sqlCmd.Parameters.AddWithValue("@USUARIOSSRVNUBE", DBNull.Value);
			    if (item.NOTIFICARALTADEUSUARIO != null)
				    sqlCmd.Parameters.AddWithValue("@NOTIFICARALTADEUSUARIO", item.NOTIFICARALTADEUSUARIO);
			else
				sqlCmd.Parameters.AddWithValue("@NOTIFICARALTADEUSUARIO", DBNull.Value);
			    if (item.NOTIFICARCAMBIOSENUSUARIO != null)
				    sqlCmd.Parameters.AddWithValue("@NOTIFICARCAMBIOSENUSUARIO", item.NOTIFICARCAMBIOSENUSUARIO);
			else
				sqlCmd.Parameters.AddWithValue("@NOTIFICARCAMBIOSENUSUARIO", DBNull.Value);
			    if (item.NOTIFICACORREOTAREATERMINADA != null)
				    sqlCmd.Parameters.AddWithValue("@NOTIFICACORREOTAREATERMINADA", item.NOTIFICACORREOTAREATERMINADA);
			else
				sqlCmd.Parameters.AddWithValue("@NOTIFICACORREOTAREATERMINADA", DBNull.Value);
			    if (item.TIPOPRECIOPORSUCURSALACTIVO != null)
				    sqlCmd.Parameters.AddWithValue("@TIPOPRECIOPORSUCURSALACTIVO", item.TIPOPRECIOPORSUCURSALACTIVO);
			else
				sqlCmd.Parameters.AddWithValue("@TIPOPRECIOPORSUCURSALACTIVO", DBNull.Value);
			    // CONFIRMARPINPAD is null-tested. The five strings after it are passed exactly as
			    // held.
			    if (item.CONFIRMARPINPAD != null)
				    sqlCmd.Parameters.AddWithValue("@CONFIRMARPINPAD", item.CONFIRMARPINPAD);
			else
				sqlCmd.Parameters.AddWithValue("@CONFIRMARPINPAD", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.BINESURL))
				    sqlCmd.Parameters.AddWithValue("@BINESURL", item.BINESURL);
			else
				sqlCmd.Parameters.AddWithValue("@BINESURL", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.CLAVEBINES))
				    sqlCmd.Parameters.AddWithValue("@CLAVEBINES", item.CLAVEBINES);
			else
				sqlCmd.Parameters.AddWithValue("@CLAVEBINES", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.CLAVELOGS))
				    sqlCmd.Parameters.AddWithValue("@CLAVELOGS", item.CLAVELOGS);
			else
				sqlCmd.Parameters.AddWithValue("@CLAVELOGS", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.CLAVESECRETA))
				    sqlCmd.Parameters.AddWithValue("@CLAVESECRETA", item.CLAVESECRETA);
			else
				sqlCmd.Parameters.AddWithValue("@CLAVESECRETA", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.COMERCIOAFILIACION))
				    sqlCmd.Parameters.AddWithValue("@COMERCIOAFILIACION", item.COMERCIOAFILIACION);
			else
				sqlCmd.Parameters.AddWithValue("@COMERCIOAFILIACION", DBNull.Value);
			    // FUNCIONALIDADGARANTI and FUNCIONALIDADMOTO are null-tested flags.
			    if (item.FUNCIONALIDADGARANTI != null)
				    sqlCmd.Parameters.AddWithValue("@FUNCIONALIDADGARANTI", item.FUNCIONALIDADGARANTI);
			else
				sqlCmd.Parameters.AddWithValue("@FUNCIONALIDADGARANTI", DBNull.Value);
			    if (item.FUNCIONALIDADMOTO != null)
				    sqlCmd.Parameters.AddWithValue("@FUNCIONALIDADMOTO", item.FUNCIONALIDADMOTO);
			else
				sqlCmd.Parameters.AddWithValue("@FUNCIONALIDADMOTO", DBNull.Value);
			    // HOSTTIMEOUT is a string. "0" is non-empty and is sent as "0", while "" becomes
			    // NULL.
			    if (!string.IsNullOrEmpty(item.HOSTTIMEOUT))
				    sqlCmd.Parameters.AddWithValue("@HOSTTIMEOUT", item.HOSTTIMEOUT);
			else
				sqlCmd.Parameters.AddWithValue("@HOSTTIMEOUT", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.HOSTURL))
				    sqlCmd.Parameters.AddWithValue("@HOSTURL", item.HOSTURL);
			else
				sqlCmd.Parameters.AddWithValue("@HOSTURL", DBNull.Value);
			    // LOGS is null-tested. The string fields PINPADMENSAJE through PINPADIDAPLICACION
			    // follow it.
			    if (item.LOGS != null)
				    sqlCmd.Parameters.AddWithValue("@LOGS", item.LOGS);
			else
				sqlCmd.Parameters.AddWithValue("@LOGS", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.PINPADMENSAJE))
				    sqlCmd.Parameters.AddWithValue("@PINPADMENSAJE", item.PINPADMENSAJE);
			else
				sqlCmd.Parameters.AddWithValue("@PINPADMENSAJE", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.TELECARGAURL))
				    sqlCmd.Parameters.AddWithValue("@TELECARGAURL", item.TELECARGAURL);
			else
				sqlCmd.Parameters.AddWithValue("@TELECARGAURL", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.TOKENURL))
				    sqlCmd.Parameters.AddWithValue("@TOKENURL", item.TOKENURL);
			else
				sqlCmd.Parameters.AddWithValue("@TOKENURL", DBNull.Value);
			    if (!string.IsNullOrEmpty(item.PINPADIDAPLICACION))
				    sqlCmd.Parameters.AddWithValue("@PINPADIDAPLICACION", item.PINPADIDAPLICACION);
			else
				sqlCmd.Parameters.AddWithValue("@PINPADIDAPLICACION", DBNull.Value);
			    // APLICAROFERTASOBREPRECIOPORVOLUMEN is null-tested.
			    if (item.APLICAROFERTASOBREPRECIOPORVOLUMEN != null)
				    sqlCmd.Parameters.AddWithValue("@APLICAROFERTASOBREPRECIOPORVOLUMEN", item.APLICAROFERTASOBREPRECIOPORVOLUMEN);
			else
				sqlCmd.Parameters.AddWithValue("@APLICAROFERTASOBREPRECIOPORVOLUMEN", DBNull.Value);
			    // PREFIJOQR repeats the PREFIJO layout: one string, then seven null-tested values
			    // from PREFIJOPOSQR to GRDIGQR. As with the earlier group, no consistency check
			    // links the values.
			    if (!string.IsNullOrEmpty(item.PREFIJOQR))
				    sqlCmd.Parameters.AddWithValue("@PREFIJOQR", item.PREFIJOQR);
			else
				sqlCmd.Parameters.AddWithValue("@PREFIJOQR", DBNull.Value);
			    if (item.PREFIJOPOSQR != null)
				    sqlCmd.Parameters.AddWithValue("@PREFIJOPOSQR", item.PREFIJOPOSQR);
			else
				sqlCmd.Parameters.AddWithValue("@PREFIJOPOSQR", DBNull.Value);
			    if (item.CODIGOPOSQR != null)
				    sqlCmd.Parameters.AddWithValue("@CODIGOPOSQR", item.CODIGOPOSQR);
			else
				sqlCmd.Parameters.AddWithValue("@CODIGOPOSQR", DBNull.Value);
			    if (item.CODIGODIGQR != null)
				    sqlCmd.Parameters.AddWithValue("@CODIGODIGQR", item.CODIGODIGQR);
			else
				sqlCmd.Parameters.AddWithValue("@CODIGODIGQR", DBNull.Value);
			    if (item.KGPOSQR != null)
				    sqlCmd.Parameters.AddWithValue("@KGPOSQR", item.KGPOSQR);
			else
				sqlCmd.Parameters.AddWithValue("@KGPOSQR", DBNull.Value);
			    if (item.KGDIGQR != null)
				    sqlCmd.Parameters.AddWithValue("@KGDIGQR", item.KGDIGQR);
			else
				sqlCmd.Parameters.AddWithValue("@KGDIGQR", DBNull.Value);
			    if (item.GRPOSQR != null)
				    sqlCmd.Parameters.AddWithValue("@GRPOSQR", item.GRPOSQR);
			else
				sqlCmd.Parameters.AddWithValue("@GRPOSQR", DBNull.Value);
			    if (item.GRDIGQR != null)
				    sqlCmd.Parameters.AddWithValue("@GRDIGQR", item.GRDIGQR);
			else
				sqlCmd.Parameters.AddWithValue("@GRDIGQR", DBNull.Value);
			    // PERMITIRSELECCIONARFECHAENABONOS and PRODUCCIONMASAACTIVO are null-tested.
			    if (item.PERMITIRSELECCIONARFECHAENABONOS != null)
				    sqlCmd.Parameters.AddWithValue("@PERMITIRSELECCIONARFECHAENABONOS", item.PERMITIRSELECCIONARFECHAENABONOS);
			else
				sqlCmd.Parameters.AddWithValue("@PERMITIRSELECCIONARFECHAENABONOS", DBNull.Value);
			    if (item.PRODUCCIONMASAACTIVO != null)
				    sqlCmd.Parameters.AddWithValue("@PRODUCCIONMASAACTIVO", item.PRODUCCIONMASAACTIVO);
			else
				sqlCmd.Parameters.AddWithValue("@PRODUCCIONMASAACTIVO", DBNull.Value);
			    // FORMATOCORTEZ and FORMATORECETA are null-tested and independent of
			    // CONFIRMARCORTEZ added earlier.
			    if (item.FORMATOCORTEZ != null)
				    sqlCmd.Parameters.AddWithValue("@FORMATOCORTEZ", item.FORMATOCORTEZ);
			else
				sqlCmd.Parameters.AddWithValue("@FORMATOCORTEZ", DBNull.Value);
			    if (item.FORMATORECETA != null)
				    sqlCmd.Parameters.AddWithValue("@FORMATORECETA", item.FORMATORECETA);
			else
				sqlCmd.Parameters.AddWithValue("@FORMATORECETA", DBNull.Value);
			    // RENDIMIENTOESPERADOPORSACODEMASA has no range check. A 0 is sent as 0.
			    if (item.RENDIMIENTOESPERADOPORSACODEMASA != null)
				    sqlCmd.Parameters.AddWithValue("@RENDIMIENTOESPERADOPORSACODEMASA", item.RENDIMIENTOESPERADOPORSACODEMASA);
			else
				sqlCmd.Parameters.AddWithValue("@RENDIMIENTOESPERADOPORSACODEMASA", DBNull.Value);
			    if (item.DESCONTAREXISTENCIAINSUMOENCORTE != null)
				    sqlCmd.Parameters.AddWithValue("@DESCONTAREXISTENCIAINSUMOENCORTE", item.DESCONTAREXISTENCIAINSUMOENCORTE);
			else
				sqlCmd.Parameters.AddWithValue("@DESCONTAREXISTENCIAINSUMOENCORTE", DBNull.Value);
			    // ESFERA, CILINDRO and ADICION are null-tested. A negative value such as -1.25
			    // passes unchanged.
			    if (item.ESFERA != null)
				    sqlCmd.Parameters.AddWithValue("@ESFERA", item.ESFERA);
			else
				sqlCmd.Parameters.AddWithValue("@ESFERA", DBNull.Value);
			    if (item.CILINDRO != null)
				    sqlCmd.Parameters.AddWithValue("@CILINDRO", item.CILINDRO);
			else
				sqlCmd.Parameters.AddWithValue("@CILINDRO", DBNull.Value);
			    if (item.ADICION != null)
				    sqlCmd.Parameters.AddWithValue("@ADICION", item.ADICION);
			else
				sqlCmd.Parameters.AddWithValue("@ADICION", DBNull.Value);
			    // CORTESSRVNUBE, PRODUCCIONMASASRVNUBE and SALDOMOVSRVNUBE are null-tested values.
			    if (item.CORTESSRVNUBE != null)
				    sqlCmd.Parameters.AddWithValue("@CORTESSRVNUBE", item.CORTESSRVNUBE);
			else
				sqlCmd.Parameters.AddWithValue("@CORTESSRVNUBE", DBNull.Value);
			    if (item.PRODUCCIONMASASRVNUBE != null)
				    sqlCmd.Parameters.AddWithValue("@PRODUCCIONMASASRVNUBE", item.PRODUCCIONMASASRVNUBE);
			else
				sqlCmd.Parameters.AddWithValue("@PRODUCCIONMASASRVNUBE", DBNull.Value);
			    if (item.SALDOMOVSRVNUBE != null)
				    sqlCmd.Parameters.AddWithValue("@SALDOMOVSRVNUBE", item.SALDOMOVSRVNUBE);
			else
				sqlCmd.Parameters.AddWithValue("@SALDOMOVSRVNUBE", DBNull.Value);
			    // VALIDARDIASDEVOLUCION and DIASPERMITIDOSDEVOLUCION are independent. A set flag
			    // with 0 days still sends 0, with no check here.
			    if (item.VALIDARDIASDEVOLUCION != null)
				    sqlCmd.Parameters.AddWithValue("@VALIDARDIASDEVOLUCION", item.VALIDARDIASDEVOLUCION);
			else
				sqlCmd.Parameters.AddWithValue("@VALIDARDIASDEVOLUCION", DBNull.Value);
			    if (item.DIASPERMITIDOSDEVOLUCION != null)
				    sqlCmd.Parameters.AddWithValue("@DIASPERMITIDOSDEVOLUCION", item.DIASPERMITIDOSDEVOLUCION);
			else
				sqlCmd.Parameters.AddWithValue("@DIASPERMITIDOSDEVOLUCION", DBNull.Value);
			    // CONDICIONDEVOLUCION and FORMATOCONSULTAMEDICA are null-tested.
			    if (item.CONDICIONDEVOLUCION != null)
				    sqlCmd.Parameters.AddWithValue("@CONDICIONDEVOLUCION", item.CONDICIONDEVOLUCION);
			else
				sqlCmd.Parameters.AddWithValue("@CONDICIONDEVOLUCION", DBNull.Value);
			    if (item.FORMATOCONSULTAMEDICA != null)
				    sqlCmd.Parameters.AddWithValue("@FORMATOCONSULTAMEDICA", item.FORMATOCONSULTAMEDICA);
			else
				sqlCmd.Parameters.AddWithValue("@FORMATOCONSULTAMEDICA", DBNull.Value);
			    // FOLIODEVOLUCIONVALES is a null-tested counter.
			    if (item.FOLIODEVOLUCIONVALES != null)
				    sqlCmd.Parameters.AddWithValue("@FOLIODEVOLUCIONVALES", item.FOLIODEVOLUCIONVALES);
			else
				sqlCmd.Parameters.AddWithValue("@FOLIODEVOLUCIONVALES", DBNull.Value);
			    // IDPRODUCTOCOMISIONFPAGO and ORIGENPORCCOMISIONFPAGO are null-tested. An id of 0
			    // is sent as 0.
			    if (item.IDPRODUCTOCOMISIONFPAGO != null)
				    sqlCmd.Parameters.AddWithValue("@IDPRODUCTOCOMISIONFPAGO", item.IDPRODUCTOCOMISIONFPAGO);
			else
				sqlCmd.Parameters.AddWithValue("@IDPRODUCTOCOMISIONFPAGO", DBNull.Value);
			    if (item.ORIGENPORCCOMISIONFPAGO != null)
				    sqlCmd.Parameters.AddWithValue("@ORIGENPORCCOMISIONFPAGO", item.ORIGENPORCCOMISIONFPAGO);
			else
				sqlCmd.Parameters.AddWithValue("@ORIGENPORCCOMISIONFPAGO", DBNull.Value);
			    // FILTROMOSTRARFACTURAS and FILTROMOSTRARCOMPRAS are separate null-tested values.
			    if (item.FILTROMOSTRARFACTURAS != null)
				    sqlCmd.Parameters.AddWithValue("@FILTROMOSTRARFACTURAS", item.FILTROMOSTRARFACTURAS);
			else
				sqlCmd.Parameters.AddWithValue("@FILTROMOSTRARFACTURAS", DBNull.Value);
			    if (item.FILTROMOSTRARCOMPRAS != null)
				    sqlCmd.Parameters.AddWithValue("@FILTROMOSTRARCOMPRAS", item.FILTROMOSTRARCOMPRAS);
			else
				sqlCmd.Parameters.AddWithValue("@FILTROMOSTRARCOMPRAS", DBNull.Value);
			    // The six NUMERODECIMALES fields have no range check, so a value of -1 or 30 is
			    // passed as held.
			    if (item.NUMERODECIMALESCOSTOSCOMPRA != null)
				    sqlCmd.Parameters.AddWithValue("@NUMERODECIMALESCOSTOSCOMPRA", item.NUMERODECIMALESCOSTOSCOMPRA);
			else
				sqlCmd.Parameters.AddWithValue("@NUMERODECIMALESCOSTOSCOMPRA", DBNull.Value);
			    if (item.NUMERODECIMALESPRECIOSCOMPRA != null)
				    sqlCmd.Parameters.AddWithValue("@NUMERODECIMALESPRECIOSCOMPRA", item.NUMERODECIMALESPRECIOSCOMPRA);
			else
				sqlCmd.Parameters.AddWithValue("@NUMERODECIMALESPRECIOSCOMPRA", DBNull.Value);
			    if (item.NUMERODECIMALESCOSTOSFACTURACION != null)
				    sqlCmd.Parameters.AddWithValue("@NUMERODECIMALESCOSTOSFACTURACION", item.NUMERODECIMALESCOSTOSFACTURACION);
			else
				sqlCmd.Parameters.AddWithValue("@NUMERODECIMALESCOSTOSFACTURACION", DBNull.Value);
			    if (item.NUMERODECIMALESPRECIOSFACTURACION != null)
				    sqlCmd.Parameters.AddWithValue("@NUMERODECIMALESPRECIOSFACTURACION", item.NUMERODECIMALESPRECIOSFACTURACION);
			else
				sqlCmd.Parameters.AddWithValue("@NUMERODECIMALESPRECIOSFACTURACION", DBNull.Value);
			    if (item.NUMERODECIMALESCOSTOSCAJA != null)
				    sqlCmd.Parameters.AddWithValue("@NUMERODECIMALESCOSTOSCAJA", item.NUMERODECIMALESCOSTOSCAJA);
			else
				sqlCmd.Parameters.AddWithValue("@NUMERODECIMALESCOSTOSCAJA", DBNull.Value);
			    if (item.NUMERODECIMALESPRECIOSCAJA != null)
				    sqlCmd.Parameters.AddWithValue("@NUMERODECIMALESPRECIOSCAJA", item.NUMERODECIMALESPRECIOSCAJA);
			else
				sqlCmd.Parameters.AddWithValue("@NUMERODECIMALESPRECIOSCAJA", DBNull.Value);
			    // ORIGENNUMERODECIMALESCOMPRAS is null-tested and is not applied to the six fields
			    // before it within this method.
			    if (item.ORIGENNUMERODECIMALESCOMPRAS != null)
				    sqlCmd.Parameters.AddWithValue("@ORIGENNUMERODECIMALESCOMPRAS", item.ORIGENNUMERODECIMALESCOMPRAS);
			else
				sqlCmd.Parameters.AddWithValue("@ORIGENNUMERODECIMALESCOMPRAS", DBNull.Value);
			    // This is the last block. The command now holds every parameter, and a null
			    // property always becomes NULL; no block leaves its parameter out, so a caller
			    // cannot mark a field as "leave unchanged" through this method.
			    if (item.BLOQUEOFECHAYHORAACTIVO != null)
				    sqlCmd.Parameters.AddWithValue("@BLOQUEOFECHAYHORAACTIVO", item.BLOQUEOFECHAYHORAACTIVO);
			else
				sqlCmd.Parameters.AddWithValue("@BLOQUEOFECHAYHORAACTIVO", DBNull.Value);
		    }
    }
}
