/*
 * Reads and writes customer rows in the TBACLIENTE table with ADO.NET. Every method is static,
 * takes the connection string, opens its own SqlConnection and runs one parameterized command, so
 * no state is shared between calls. Rows coming back are turned into Cliente objects by ToEntity,
 * and ToSql binds a Cliente's properties as parameters for Insert and Update. Insert and Update
 * first call Get to decide whether to proceed, and DeleteCliente asks VentaSql for the customer's
 * sales to choose between deleting the row and marking it inactive. Error handling differs: some
 * methods rethrow, others print the message and return an empty or zero result.
 */
using TELTELIN.CapaDatos.Entities;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace TELTELIN.CapaDatos.ProviderSql
{
    /// <summary>
    /// Holds no fields, so concurrent calls share nothing but the database; each call pays for
    /// opening its own connection (pooled by SqlClient when pooling is on).
    /// </summary>
    public class ClienteSql
    {

        /// <summary>
        /// Returns every customer ordered by NOMBRE. Any exception is written to the console and
        /// rethrown to the caller.
        /// </summary>
        public static List<Cliente> GetAll(string connString)
        {
            List<Cliente> items = new List<Cliente>();
            try
            {
                // The using block disposes the connection, and with it any open reader, before the
                // catch below runs, including when an exception is thrown mid-read.
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string strQry = string.Empty;
                    // Every column that ToEntity reads without a HasColumn probe must be named
                    // here. ToEntity reads by column name, so the order of this list does not
                    // matter.
                    strQry = "SELECT IDCLIENTE, IDCOLONIA, IDPOBLACION, IDMUNICIPIO, IDESTADO, CODIGO, NOMBRE, DOMICILIO, CP, RFC, CURP, CONTACTO, TELEFONO1, TELEFONO2, FAX, CELULAR, EMAIL, PAGINAWEB, OBSERVACIONES, CREDITOSALDO, APARTADOSALDO, NOEXTERIOR, NOINTERIOR, PAIS, TIPODEPRECIO, FPAGO, NOCUENTA, ACTIVO, IDLISTAPRECIOS, IDCATEGORIA, IDZONA, DIASCREDITO, CREDITO,RETENCIONIVA, RETENCIONISR, IMPCEDULAR,CUENTAPREDIAL,TARJETADESCUENTOS, PUNTOSSALDO, PAGARE, FECHAPAGARE, IMPORTEPAGARE, EXHIBICIONES, PERDIOEXHIBICIONES, IMPORTEEXHIBICIONES, FECHAINICIOPAGOS, COMPLEMENTOINE, ACUMULAPUNTOS, COMPLEMENTODETALLISTA, TARJETAPUNTOS, IDUSOCFDI, IDMETODOPAGO, RETIVAPORC, IDCUENTACLIENTEBANCODEFECTO, CONEXION, RALVETIAPROVISIONADO, RALVETIAACTIVO, SRVNUBECLIENTEID FROM TBACLIENTE ORDER BY NOMBRE";
                    SqlCommand qry = new SqlCommand(strQry, conn);
                    conn.Open();
                    var reader = qry.ExecuteReader();
                    // Each row becomes one Cliente in NOMBRE order; an empty table gives an empty
                    // list rather than null.
                    while (reader.Read())
                    {
                        items.Add(ToEntity(reader));
                    }
                }
            }
            catch (Exception ex)
            {
                // The bare throw keeps the original stack trace, so the caller sees the same
                // exception after the message has been printed.
                Console.Write(ex.Message);
                throw;
            }

            return items;
        }

        /// <summary>
        /// Returns only rows whose ACTIVO equals esActivo exactly. With the default -1, only rows
        /// storing -1 match, and rows with a NULL ACTIVO never match any value, since comparing
        /// NULL with = is not true in SQL. No ORDER BY is given, so row order is whatever the
        /// server returns.
        /// </summary>
        public static List<Cliente> GetAllActivo(string connString, short esActivo = -1)
        {
            List<Cliente> items = new List<Cliente>();
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("SELECT IDCLIENTE, IDCOLONIA, IDPOBLACION, IDMUNICIPIO, IDESTADO, CODIGO, NOMBRE, DOMICILIO, CP, RFC, CURP, CONTACTO, TELEFONO1, TELEFONO2, FAX, CELULAR, EMAIL, PAGINAWEB, OBSERVACIONES, CREDITOSALDO, APARTADOSALDO, NOEXTERIOR, NOINTERIOR, PAIS, TIPODEPRECIO, FPAGO, NOCUENTA, ACTIVO, IDLISTAPRECIOS, IDCATEGORIA, IDZONA, DIASCREDITO, CREDITO,RETENCIONIVA, RETENCIONISR, IMPCEDULAR,CUENTAPREDIAL,TARJETADESCUENTOS, PUNTOSSALDO, PAGARE, FECHAPAGARE, IMPORTEPAGARE, EXHIBICIONES, PERDIOEXHIBICIONES, IMPORTEEXHIBICIONES, FECHAINICIOPAGOS, COMPLEMENTOINE, ACUMULAPUNTOS, COMPLEMENTODETALLISTA, TARJETAPUNTOS, IDUSOCFDI, IDMETODOPAGO, RETIVAPORC, IDCUENTACLIENTEBANCODEFECTO, CONEXION, RALVETIAPROVISIONADO, RALVETIAACTIVO, SRVNUBECLIENTEID FROM TBACLIENTE WHERE ACTIVO=@ACTIVO", conn);
                    // AddWithValue infers the parameter type from the short, so the value is sent
                    // as a smallint.
                    qry.Parameters.AddWithValue("@ACTIVO", esActivo);
                    conn.Open();
                    var reader = qry.ExecuteReader();
                    while (reader.Read())
                    {
                        items.Add(ToEntity(reader));
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is printed and not rethrown, so the caller gets whatever rows were
                // added before the failure: an empty list if the connection or query failed, a
                // partial list if reading failed midway.
                Console.Write(ex.Message);
            }

            return items;
        }

        /// <summary>
        /// Has no try block, so connection and query errors go straight to the caller; Insert and
        /// Update depend on this and rethrow what comes out of here.
        /// </summary>
        public static Cliente Get(int id, string connString)
        {
            Cliente item = null;
            using (SqlConnection conn = new SqlConnection(connString))
            {
                string strQry = string.Empty;
                strQry = "SELECT IDCLIENTE, IDCOLONIA, IDPOBLACION, IDMUNICIPIO, IDESTADO, CODIGO, NOMBRE, DOMICILIO, CP, RFC, CURP, CONTACTO, TELEFONO1, TELEFONO2, FAX, CELULAR, EMAIL, PAGINAWEB, OBSERVACIONES, CREDITOSALDO, APARTADOSALDO, NOEXTERIOR, NOINTERIOR, PAIS, TIPODEPRECIO, FPAGO, NOCUENTA, ACTIVO, IDLISTAPRECIOS, IDCATEGORIA, IDZONA, DIASCREDITO, CREDITO,RETENCIONIVA, RETENCIONISR, IMPCEDULAR, CUENTAPREDIAL, TARJETADESCUENTOS, PUNTOSSALDO, PAGARE, FECHAPAGARE, IMPORTEPAGARE, EXHIBICIONES, PERDIOEXHIBICIONES, IMPORTEEXHIBICIONES, FECHAINICIOPAGOS, COMPLEMENTOINE, ACUMULAPUNTOS, COMPLEMENTODETALLISTA, TARJETAPUNTOS, IDUSOCFDI, IDMETODOPAGO, RETIVAPORC, IDCUENTACLIENTEBANCODEFECTO, CONEXION, RALVETIAPROVISIONADO, RALVETIAACTIVO, SRVNUBECLIENTEID FROM TBACLIENTE WHERE IDCLIENTE = @IDCLIENTE";
                SqlCommand qry = new SqlCommand(strQry, conn);
                qry.Parameters.AddWithValue("@IDCLIENTE", id);
                conn.Open();
                var reader = qry.ExecuteReader();
                // If more than one row matched, the last one read wins; when none match, item
                // stays null, which Insert and Update read as the customer being absent.
                while (reader.Read())
                {
                    item = ToEntity(reader);
                }
            }
            return item;
        }

        /// <summary>
        /// Returns null when no row has this id; exceptions reach the caller unchanged, as in Get.
        /// </summary>
        public static Cliente GetNormal(int id, string connString)
        {
            Cliente item = null;
            using (SqlConnection conn = new SqlConnection(connString))
            {
                string strQry = string.Empty;
                // Unlike Get, this query leaves out CONEXION, RALVETIAPROVISIONADO and
                // RALVETIAACTIVO, so the returned entity keeps those properties at their defaults.
                // ToEntity copes with the absent columns only through its HasColumn checks.
                strQry = "SELECT IDCLIENTE, IDCOLONIA, IDPOBLACION, IDMUNICIPIO, IDESTADO, CODIGO, NOMBRE, DOMICILIO, CP, RFC, CURP, CONTACTO, TELEFONO1, TELEFONO2, FAX, CELULAR, EMAIL, PAGINAWEB, OBSERVACIONES, CREDITOSALDO, APARTADOSALDO, NOEXTERIOR, NOINTERIOR, PAIS, TIPODEPRECIO, FPAGO, NOCUENTA, ACTIVO, IDLISTAPRECIOS, IDCATEGORIA, IDZONA, DIASCREDITO, CREDITO,RETENCIONIVA, RETENCIONISR, IMPCEDULAR, CUENTAPREDIAL, TARJETADESCUENTOS, PUNTOSSALDO, PAGARE, FECHAPAGARE, IMPORTEPAGARE, EXHIBICIONES, PERDIOEXHIBICIONES, IMPORTEEXHIBICIONES, FECHAINICIOPAGOS, COMPLEMENTOINE, ACUMULAPUNTOS, COMPLEMENTODETALLISTA, TARJETAPUNTOS, IDUSOCFDI, IDMETODOPAGO, RETIVAPORC, IDCUENTACLIENTEBANCODEFECTO, SRVNUBECLIENTEID FROM TBACLIENTE WHERE IDCLIENTE = @IDCLIENTE";
                SqlCommand qry = new SqlCommand(strQry, conn);
                qry.Parameters.AddWithValue("@IDCLIENTE", id);
                conn.Open();
                var reader = qry.ExecuteReader();
                while (reader.Read())
                {
                    item = ToEntity(reader);
                }
            }
            return item;
        }

        /// <summary>
        /// Returns the new identity, or 0 when the id already exists; errors are rethrown.
        /// </summary>
        public static int Insert(Cliente item, string connString)
        {
            // Stays 0 when Get finds an existing row, so 0 means nothing was inserted.
            int newId = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // Get opens its own connection and, unlike this method, lets exceptions
                    // escape; those are written to the console below and rethrown. An IDCLIENTE
                    // that already exists yields 0.
                    Cliente entity = Get(item.IDCLIENTE, connString);
                    if (entity == null)
                    {
                        // IDCLIENTE is not in the column list, so the database assigns the key and
                        // item.IDCLIENTE serves only for the existence check above. For example,
                        // an item with IDCLIENTE 0 when no row has id 0 gets inserted, and the new
                        // key comes back from SCOPE_IDENTITY.
                        SqlCommand qry = new SqlCommand("INSERT TBACLIENTE(IDCOLONIA,IDPOBLACION, IDMUNICIPIO, IDESTADO, CODIGO, NOMBRE, DOMICILIO, CP, RFC, CURP,CONTACTO,TELEFONO1, TELEFONO2, FAX, CELULAR, EMAIL, PAGINAWEB, OBSERVACIONES, CREDITOSALDO, APARTADOSALDO, NOEXTERIOR,NOINTERIOR, PAIS, TIPODEPRECIO, FPAGO, NOCUENTA, ACTIVO, IDLISTAPRECIOS, IDCATEGORIA, IDZONA, DIASCREDITO, CREDITO, RETENCIONIVA,RETENCIONISR, IMPCEDULAR, CUENTAPREDIAL, TARJETADESCUENTOS, PUNTOSSALDO, PAGARE, FECHAPAGARE, IMPORTEPAGARE, EXHIBICIONES, PERDIOEXHIBICIONES, IMPORTEEXHIBICIONES, FECHAINICIOPAGOS, COMPLEMENTOINE, ACUMULAPUNTOS, COMPLEMENTODETALLISTA, TARJETAPUNTOS, IDUSOCFDI, IDMETODOPAGO, RETIVAPORC, IDCUENTACLIENTEBANCODEFECTO, CONEXION, RALVETIAPROVISIONADO, RALVETIAACTIVO, SRVNUBECLIENTEID) VALUES(@IDCOLONIA, @IDPOBLACION, @IDMUNICIPIO, @IDESTADO, @CODIGO, @NOMBRE, @DOMICILIO, @CP, @RFC, @CURP, @CONTACTO, @TELEFONO1, @TELEFONO2, @FAX, @CELULAR, @EMAIL, @PAGINAWEB, @OBSERVACIONES, @CREDITOSALDO, @APARTADOSALDO, @NOEXTERIOR, @NOINTERIOR, @PAIS, @TIPODEPRECIO, @FPAGO, @NOCUENTA, @ACTIVO, @IDLISTAPRECIOS, @IDCATEGORIA, @IDZONA, @DIASCREDITO, @CREDITO, @RETENCIONIVA, @RETENCIONISR, @IMPCEDULAR, @CUENTAPREDIAL, @TARJETADESCUENTOS, @PUNTOSSALDO, @PAGARE, @FECHAPAGARE, @IMPORTEPAGARE, @EXHIBICIONES, @PERDIOEXHIBICIONES, @IMPORTEEXHIBICIONES, @FECHAINICIOPAGOS, @COMPLEMENTOINE, @ACUMULAPUNTOS, @COMPLEMENTODETALLISTA, @TARJETAPUNTOS, @IDUSOCFDI, @IDMETODOPAGO, @RETIVAPORC, @IDCUENTACLIENTEBANCODEFECTO, @CONEXION, @RALVETIAPROVISIONADO, @RALVETIAACTIVO, @SRVNUBECLIENTEID); SELECT SCOPE_IDENTITY()", conn);
                        // ToSql must add exactly one parameter for every @name in the statement;
                        // adding a column to the SQL without adding it to ToSql makes the command
                        // fail.
                        ToSql(item, ref qry);
                        conn.Open();
                        // The INSERT produces no result set, so ExecuteScalar returns the
                        // SCOPE_IDENTITY value from the trailing SELECT. That value comes back as
                        // a decimal and Convert.ToInt32 turns it into the int id returned to the
                        // caller.
                        newId = Convert.ToInt32(qry.ExecuteScalar());
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
                throw;
            }

            return newId;
        }


        /// <summary>
        /// Overwrites every column from item, so any property left null is written as NULL. Returns
        /// rows affected, or 0 when the id is not found. Any exception is written to the console and
        /// rethrown to the caller.
        /// </summary>
        public static int Update(Cliente item, string connString)
        {
            int result = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // The update runs only when Get finds the row; for an unknown id result stays
                    // 0.
                    Cliente entity = Get(item.IDCLIENTE, connString);
                    if (entity != null)
                    {
                        SqlCommand qry = new SqlCommand("UPDATE TBACLIENTE SET IDCOLONIA=@IDCOLONIA, IDPOBLACION=@IDPOBLACION, IDMUNICIPIO=@IDMUNICIPIO, IDESTADO=@IDESTADO, CODIGO=@CODIGO, NOMBRE=@NOMBRE, DOMICILIO=@DOMICILIO, CP=@CP, RFC=@RFC, CURP=@CURP,CONTACTO=@CONTACTO,TELEFONO1=@TELEFONO1, TELEFONO2=@TELEFONO2, FAX=@FAX, CELULAR=@CELULAR, EMAIL=@EMAIL, PAGINAWEB=@PAGINAWEB, OBSERVACIONES=@OBSERVACIONES, CREDITOSALDO=@CREDITOSALDO, APARTADOSALDO=@APARTADOSALDO, NOEXTERIOR=@NOEXTERIOR, NOINTERIOR=@NOINTERIOR, PAIS=@PAIS, TIPODEPRECIO=@TIPODEPRECIO, FPAGO=@FPAGO, NOCUENTA=@NOCUENTA, ACTIVO=@ACTIVO, IDLISTAPRECIOS=@IDLISTAPRECIOS, IDCATEGORIA=@IDCATEGORIA, IDZONA=@IDZONA, DIASCREDITO=@DIASCREDITO, CREDITO=@CREDITO, RETENCIONIVA=@RETENCIONIVA, RETENCIONISR=@RETENCIONISR, IMPCEDULAR=@IMPCEDULAR, CUENTAPREDIAL=@CUENTAPREDIAL, TARJETADESCUENTOS=@TARJETADESCUENTOS, PUNTOSSALDO=@PUNTOSSALDO, PAGARE=@PAGARE, FECHAPAGARE=@FECHAPAGARE, IMPORTEPAGARE=@IMPORTEPAGARE, EXHIBICIONES=@EXHIBICIONES, PERDIOEXHIBICIONES=@PERDIOEXHIBICIONES, IMPORTEEXHIBICIONES=@IMPORTEEXHIBICIONES, FECHAINICIOPAGOS=@FECHAINICIOPAGOS, COMPLEMENTOINE=@COMPLEMENTOINE, ACUMULAPUNTOS=@ACUMULAPUNTOS, COMPLEMENTODETALLISTA=@COMPLEMENTODETALLISTA, TARJETAPUNTOS=@TARJETAPUNTOS, IDUSOCFDI=@IDUSOCFDI, IDMETODOPAGO=@IDMETODOPAGO, RETIVAPORC=@RETIVAPORC, IDCUENTACLIENTEBANCODEFECTO=@IDCUENTACLIENTEBANCODEFECTO, CONEXION=@CONEXION, RALVETIAPROVISIONADO=@RALVETIAPROVISIONADO, RALVETIAACTIVO=@RALVETIAACTIVO, SRVNUBECLIENTEID=@SRVNUBECLIENTEID WHERE IDCLIENTE=@IDCLIENTE; ", conn);
                        // The key is bound here because ToSql binds every other column but not
                        // @IDCLIENTE, which this statement uses only in its WHERE clause. Binding
                        // it in ToSql as well would add the name twice.
                        qry.Parameters.AddWithValue("@IDCLIENTE", item.IDCLIENTE);
                        ToSql(item, ref qry);
                        conn.Open();
                        // For a matched id this is normally 1; it can still be 0 if the row was
                        // deleted after Get found it.
                        result = qry.ExecuteNonQuery();

                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
                throw;
            }

            return result;
        }

        /// <summary>
        /// Returns the names of customers whose NOMBRE starts with text, for prefix lookup; only
        /// names are returned, with no guaranteed order and with duplicates kept.
        /// </summary>
        public static string[] GetSuggest(string text, string connString)
        {
            string[] items = new string[] { };
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string strQry = string.Empty;
                    // The pattern is built on the server by appending '%' to the parameter, so
                    // text "Ma" becomes 'Ma%' and matches "Maria" and "Mario". Any % or _ inside
                    // text also acts as a LIKE wildcard.
                    strQry = "SELECT IDCLIENTE, NOMBRE FROM TBACLIENTE WHERE NOMBRE LIKE @TEXT + '%'";
                    SqlCommand qry = new SqlCommand(strQry, conn);
                    // A null text becomes an empty string, giving the pattern '%', which matches
                    // every row with a non-null NOMBRE.
                    qry.Parameters.AddWithValue("@TEXT", text ?? string.Empty);
                    conn.Open();
                    var reader = qry.ExecuteReader();

                    List<string> nombres = new List<string>();

                    while (reader.Read())
                    {
                        // Only NOMBRE is read; IDCLIENTE is selected but not returned to the
                        // caller.
                        nombres.Add(reader["NOMBRE"].ToString());
                    }

                    // items is replaced only after the whole result has been read, so any failure
                    // before this point returns the empty array created at the start.
                    items = nombres.ToArray();
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }

            return items;
        }

        /// <summary>
        /// Returns the number of rows deleted: 1 for an existing id, 0 when none matches. No check
        /// is made for related rows, so a database constraint that rejects the delete surfaces as a
        /// SqlException.
        /// </summary>
        public static int Delete(int id, string connString)
        {
            int result = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("DELETE FROM TBACLIENTE WHERE IDCLIENTE = @IDCLIENTE", conn);
                    qry.Parameters.AddWithValue("@IDCLIENTE", id);
                    conn.Open();
                    result = qry.ExecuteNonQuery();
                }
            }
            catch (SqlException ex)
            {
                // Only SqlException is caught and printed, so the method then returns 0; any other
                // exception type escapes to the caller.
                Console.Write(ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Marks the customer inactive by setting ACTIVO to 0, whatever its current value. Returns
        /// rows affected, which is 0 for an unknown id and also 0 after an error, because errors
        /// are printed and not rethrown.
        /// </summary>
        public static int UpdateClienteAct(int idCliente, string connString)
        {
            int result = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("UPDATE TBACLIENTE SET  ACTIVO=0 WHERE IDCLIENTE=@IDCLIENTE; ", conn);
                    qry.Parameters.AddWithValue("@IDCLIENTE", idCliente);
                    conn.Open();
                    result = qry.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Returns the number of sales found for the customer. When that count is 0 the row is
        /// deleted; otherwise it is kept and marked inactive, so the history that refers to it
        /// remains. For example, a customer with 3 sales returns 3 and ends with ACTIVO = 0, while
        /// one with no sales returns 0 and is removed.
        /// </summary>
        public static int DeleteCliente(int id, string connString)
        {
            int result = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // Only SqlException is caught in this method, so any other exception type
                    // raised while fetching the sales reaches the caller.
                    List<Venta> ventas = VentaSql.GetAllByClienteId(id, connString, false);
                    result = ventas.Count;

                    if (ventas.Count == 0)
                    {
                        // The return values of Delete and UpdateClienteAct are ignored, and both
                        // print their own errors, so the result still reports the sales count even
                        // if that step changed nothing.
                        Delete(id, connString);
                    }
                    else
                    {
                        UpdateClienteAct(id, connString);
                    }
                }
            }
            catch (SqlException ex)
            {
                Console.Write(ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Sets CREDITOSALDO to the given amount rather than adding to it: a balance of 500
        /// adjusted with 120 becomes 120, not 620. Returns 1 when the customer exists and 0
        /// otherwise.
        /// </summary>
        public static int AjustarSaldo(int idCliente, decimal creditoSaldo, string connString)
        {
            int result = 0;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("UPDATE TBACLIENTE SET CREDITOSALDO = @CREDITOSALDO WHERE IDCLIENTE=@IDCLIENTE", conn);
                    qry.Parameters.AddWithValue("@IDCLIENTE", idCliente);
                    qry.Parameters.AddWithValue("@CREDITOSALDO", creditoSaldo);
                    conn.Open();
                    result = qry.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // Unlike most methods here, nothing is printed; every exception goes back to the
                // caller.
                throw ex;
            }

            return result;
        }

        private static void ToSql(Cliente item, ref SqlCommand qry)
        {


            // This null-to-DBNull pattern repeats for each nullable property below. AddWithValue
            // cannot take a C# null as a value, so DBNull.Value is what writes SQL NULL.
            if (item.IDCOLONIA != null)
                qry.Parameters.AddWithValue("@IDCOLONIA", item.IDCOLONIA);
            else
                qry.Parameters.AddWithValue("@IDCOLONIA", DBNull.Value);


            if (item.IDPOBLACION != null)
                qry.Parameters.AddWithValue("@IDPOBLACION", item.IDPOBLACION);
            else
                qry.Parameters.AddWithValue("@IDPOBLACION", DBNull.Value);

            if (item.IDMUNICIPIO != null)
                qry.Parameters.AddWithValue("@IDMUNICIPIO", item.IDMUNICIPIO);
            else
                qry.Parameters.AddWithValue("@IDMUNICIPIO", DBNull.Value);

            if (item.IDESTADO != null)
                qry.Parameters.AddWithValue("@IDESTADO", item.IDESTADO);
            else
                qry.Parameters.AddWithValue("@IDESTADO", DBNull.Value);

            // String properties use IsNullOrEmpty, so an empty string and a null string both end
            // up as NULL in the table.
            if (!string.IsNullOrEmpty(item.CODIGO))
                qry.Parameters.AddWithValue("@CODIGO", item.CODIGO);
            else
                qry.Parameters.AddWithValue("@CODIGO", DBNull.Value);

            if (!string.IsNullOrEmpty(item.NOMBRE))
                qry.Parameters.AddWithValue("@NOMBRE", item.NOMBRE);
            else
                qry.Parameters.AddWithValue("@NOMBRE", DBNull.Value);


            if (!string.IsNullOrEmpty(item.DOMICILIO))
                qry.Parameters.AddWithValue("@DOMICILIO", item.DOMICILIO);
            else
                qry.Parameters.AddWithValue("@DOMICILIO", DBNull.Value);


            if (!string.IsNullOrEmpty(item.CP))
                qry.Parameters.AddWithValue("@CP", item.CP);
            else
                qry.Parameters.AddWithValue("@CP", DBNull.Value);


            if (!string.IsNullOrEmpty(item.RFC))
                qry.Parameters.AddWithValue("@RFC", item.RFC);
            else
                qry.Parameters.AddWithValue("@RFC", DBNull.Value);

            if (!string.IsNullOrEmpty(item.CURP))
                qry.Parameters.AddWithValue("@CURP", item.CURP);
            else
                qry.Parameters.AddWithValue("@CURP", DBNull.Value);


            if (!string.IsNullOrEmpty(item.CONTACTO))
                qry.Parameters.AddWithValue("@CONTACTO", item.CONTACTO);
            else
                qry.Parameters.AddWithValue("@CONTACTO", DBNull.Value);


            if (!string.IsNullOrEmpty(item.TELEFONO1))
                qry.Parameters.AddWithValue("@TELEFONO1", item.TELEFONO1);
            else
                qry.Parameters.AddWithValue("@TELEFONO1", DBNull.Value);


            if (!string.IsNullOrEmpty(item.TELEFONO2))
                qry.Parameters.AddWithValue("@TELEFONO2", item.TELEFONO2);
            else
                qry.Parameters.AddWithValue("@TELEFONO2", DBNull.Value);


            if (!string.IsNullOrEmpty(item.FAX))
                qry.Parameters.AddWithValue("@FAX", item.FAX);
            else
                qry.Parameters.AddWithValue("@FAX", DBNull.Value);


            if (!string.IsNullOrEmpty(item.CELULAR))
                qry.Parameters.AddWithValue("@CELULAR", item.CELULAR);
            else
                qry.Parameters.AddWithValue("@CELULAR", DBNull.Value);

            if (!string.IsNullOrEmpty(item.EMAIL))
                qry.Parameters.AddWithValue("@EMAIL", item.EMAIL);
            else
                qry.Parameters.AddWithValue("@EMAIL", DBNull.Value);


            if (!string.IsNullOrEmpty(item.PAGINAWEB))
                qry.Parameters.AddWithValue("@PAGINAWEB", item.PAGINAWEB);
            else
                qry.Parameters.AddWithValue("@PAGINAWEB", DBNull.Value);


            if (!string.IsNullOrEmpty(item.OBSERVACIONES))
                qry.Parameters.AddWithValue("@OBSERVACIONES", item.OBSERVACIONES);
            else
                qry.Parameters.AddWithValue("@OBSERVACIONES", DBNull.Value);


            if (item.APARTADOSALDO != null)
                qry.Parameters.AddWithValue("@APARTADOSALDO", item.APARTADOSALDO);
            else
                qry.Parameters.AddWithValue("@APARTADOSALDO", DBNull.Value);


            // CREDITOSALDO is written from the entity on every Update, so a stale entity can
            // overwrite a balance changed since it was read; AjustarSaldo touches only this
            // column.
            if (item.CREDITOSALDO != null)
                qry.Parameters.AddWithValue("@CREDITOSALDO", item.CREDITOSALDO);
            else
                qry.Parameters.AddWithValue("@CREDITOSALDO", DBNull.Value);


            if (!string.IsNullOrEmpty(item.NOEXTERIOR))
                qry.Parameters.AddWithValue("@NOEXTERIOR", item.NOEXTERIOR);
            else
                qry.Parameters.AddWithValue("@NOEXTERIOR", DBNull.Value);


            if (!string.IsNullOrEmpty(item.NOINTERIOR))
                qry.Parameters.AddWithValue("@NOINTERIOR", item.NOINTERIOR);
            else
                qry.Parameters.AddWithValue("@NOINTERIOR", DBNull.Value);


            if (!string.IsNullOrEmpty(item.PAIS))
                qry.Parameters.AddWithValue("@PAIS", item.PAIS);
            else
                qry.Parameters.AddWithValue("@PAIS", DBNull.Value);


            if (item.TIPODEPRECIO != null)
                qry.Parameters.AddWithValue("@TIPODEPRECIO", item.TIPODEPRECIO);
            else
                qry.Parameters.AddWithValue("@TIPODEPRECIO", DBNull.Value);


            if (item.FPAGO != null)
                qry.Parameters.AddWithValue("@FPAGO", item.FPAGO);
            else
                qry.Parameters.AddWithValue("@FPAGO", DBNull.Value);


            if (!string.IsNullOrEmpty(item.NOCUENTA))
                qry.Parameters.AddWithValue("@NOCUENTA", item.NOCUENTA);
            else
                qry.Parameters.AddWithValue("@NOCUENTA", DBNull.Value);


            // A null ACTIVO is stored as NULL, and such a row is then never returned by
            // GetAllActivo for any esActivo value.
            if (item.ACTIVO != null)
                qry.Parameters.AddWithValue("@ACTIVO", item.ACTIVO);
            else
                qry.Parameters.AddWithValue("@ACTIVO", DBNull.Value);


            if (item.IDLISTAPRECIOS != null)
                qry.Parameters.AddWithValue("@IDLISTAPRECIOS", item.IDLISTAPRECIOS);
            else
                qry.Parameters.AddWithValue("@IDLISTAPRECIOS", DBNull.Value);

            if (item.IDCATEGORIA != null)
                qry.Parameters.AddWithValue("@IDCATEGORIA", item.IDCATEGORIA);
            else
                qry.Parameters.AddWithValue("@IDCATEGORIA", DBNull.Value);


            if (item.IDZONA != null)
                qry.Parameters.AddWithValue("@IDZONA", item.IDZONA);
            else
                qry.Parameters.AddWithValue("@IDZONA", DBNull.Value);


            if (item.DIASCREDITO != null)
                qry.Parameters.AddWithValue("@DIASCREDITO", item.DIASCREDITO);
            else
                qry.Parameters.AddWithValue("@DIASCREDITO", DBNull.Value);


            if (item.CREDITO != null)
                qry.Parameters.AddWithValue("@CREDITO", item.CREDITO);
            else
                qry.Parameters.AddWithValue("@CREDITO", DBNull.Value);


            if (item.RETENCIONIVA != null)
                qry.Parameters.AddWithValue("@RETENCIONIVA", item.RETENCIONIVA);
            else
                qry.Parameters.AddWithValue("@RETENCIONIVA", DBNull.Value);


            if (item.RETENCIONISR != null)
                qry.Parameters.AddWithValue("@RETENCIONISR", item.RETENCIONISR);
            else
                qry.Parameters.AddWithValue("@RETENCIONISR", DBNull.Value);


            if (item.IMPCEDULAR != null)
                qry.Parameters.AddWithValue("@IMPCEDULAR", item.IMPCEDULAR);
            else
                qry.Parameters.AddWithValue("@IMPCEDULAR", DBNull.Value);


            if (!string.IsNullOrEmpty(item.CUENTAPREDIAL))
                qry.Parameters.AddWithValue("@CUENTAPREDIAL", item.CUENTAPREDIAL);
            else
                qry.Parameters.AddWithValue("@CUENTAPREDIAL", DBNull.Value);


            if (item.TARJETADESCUENTOS != null)
                qry.Parameters.AddWithValue("@TARJETADESCUENTOS", item.TARJETADESCUENTOS);
            else
                qry.Parameters.AddWithValue("@TARJETADESCUENTOS", DBNull.Value);


            if (item.PUNTOSSALDO != null)
                qry.Parameters.AddWithValue("@PUNTOSSALDO", item.PUNTOSSALDO);
            else
                qry.Parameters.AddWithValue("@PUNTOSSALDO", DBNull.Value);


            if (item.PAGARE != null)
                qry.Parameters.AddWithValue("@PAGARE", item.PAGARE);
            else
                qry.Parameters.AddWithValue("@PAGARE", DBNull.Value);


            // Date properties are passed as-is when set, so SqlClient sends them as datetime
            // parameters and no text conversion happens on the way in.
            if (item.FECHAPAGARE != null)
                qry.Parameters.AddWithValue("@FECHAPAGARE", item.FECHAPAGARE);
            else
                qry.Parameters.AddWithValue("@FECHAPAGARE", DBNull.Value);


            if (item.IMPORTEPAGARE != null)
                qry.Parameters.AddWithValue("@IMPORTEPAGARE", item.IMPORTEPAGARE);
            else
                qry.Parameters.AddWithValue("@IMPORTEPAGARE", DBNull.Value);


            if (item.EXHIBICIONES != null)
                qry.Parameters.AddWithValue("@EXHIBICIONES", item.EXHIBICIONES);
            else
                qry.Parameters.AddWithValue("@EXHIBICIONES", DBNull.Value);


            if (item.PERDIOEXHIBICIONES != null)
                qry.Parameters.AddWithValue("@PERDIOEXHIBICIONES", item.PERDIOEXHIBICIONES);
            else
                qry.Parameters.AddWithValue("@PERDIOEXHIBICIONES", DBNull.Value);


            if (item.IMPORTEEXHIBICIONES != null)
                qry.Parameters.AddWithValue("@IMPORTEEXHIBICIONES", item.IMPORTEEXHIBICIONES);
            else
                qry.Parameters.AddWithValue("@IMPORTEEXHIBICIONES", DBNull.Value);


            if (item.FECHAINICIOPAGOS != null)
                qry.Parameters.AddWithValue("@FECHAINICIOPAGOS", item.FECHAINICIOPAGOS);
            else
                qry.Parameters.AddWithValue("@FECHAINICIOPAGOS", DBNull.Value);


            if (item.COMPLEMENTOINE != null)
                qry.Parameters.AddWithValue("@COMPLEMENTOINE", item.COMPLEMENTOINE);
            else
                qry.Parameters.AddWithValue("@COMPLEMENTOINE", DBNull.Value);


            if (item.ACUMULAPUNTOS != null)
                qry.Parameters.AddWithValue("@ACUMULAPUNTOS", item.ACUMULAPUNTOS);
            else
                qry.Parameters.AddWithValue("@ACUMULAPUNTOS", DBNull.Value);


            if (item.COMPLEMENTODETALLISTA != null)
                qry.Parameters.AddWithValue("@COMPLEMENTODETALLISTA", item.COMPLEMENTODETALLISTA);
            else
                qry.Parameters.AddWithValue("@COMPLEMENTODETALLISTA", DBNull.Value);


            if (item.TARJETAPUNTOS != null)
                qry.Parameters.AddWithValue("@TARJETAPUNTOS", item.TARJETAPUNTOS);
            else
                qry.Parameters.AddWithValue("@TARJETAPUNTOS", DBNull.Value);


            if (item.IDUSOCFDI != null)
                qry.Parameters.AddWithValue("@IDUSOCFDI", item.IDUSOCFDI);
            else
                qry.Parameters.AddWithValue("@IDUSOCFDI", DBNull.Value);


            if (item.IDMETODOPAGO != null)
                qry.Parameters.AddWithValue("@IDMETODOPAGO", item.IDMETODOPAGO);
            else
                qry.Parameters.AddWithValue("@IDMETODOPAGO", DBNull.Value);


            if (item.RETIVAPORC != null)
                qry.Parameters.AddWithValue("@RETIVAPORC", item.RETIVAPORC);
            else
                qry.Parameters.AddWithValue("@RETIVAPORC", DBNull.Value);


            if (item.IDCUENTACLIENTEBANCODEFECTO != null)
                qry.Parameters.AddWithValue("@IDCUENTACLIENTEBANCODEFECTO", item.IDCUENTACLIENTEBANCODEFECTO);
            else
                qry.Parameters.AddWithValue("@IDCUENTACLIENTEBANCODEFECTO", DBNull.Value);


            // An entity loaded through GetNormal never had CONEXION or the two RALVETIA properties
            // filled, so passing it to Update writes whatever defaults those properties hold, NULL
            // when they are null, over the stored values.
            if (!string.IsNullOrEmpty(item.CONEXION))
                qry.Parameters.AddWithValue("@CONEXION", item.CONEXION);
            else
                qry.Parameters.AddWithValue("@CONEXION", DBNull.Value);

            // RALVETIAACTIVO is bound before RALVETIAPROVISIONADO while the SQL lists them the
            // other way; SqlClient matches by name, so order here does not matter.
            if (item.RALVETIAACTIVO != null)
                qry.Parameters.AddWithValue("@RALVETIAACTIVO", item.RALVETIAACTIVO);
            else
                qry.Parameters.AddWithValue("@RALVETIAACTIVO", DBNull.Value);

            if (item.RALVETIAPROVISIONADO != null)
                qry.Parameters.AddWithValue("@RALVETIAPROVISIONADO", item.RALVETIAPROVISIONADO);
            else
                qry.Parameters.AddWithValue("@RALVETIAPROVISIONADO", DBNull.Value);

            // A Guid value, when present, is bound directly as a uniqueidentifier parameter.
            if (item.SRVNUBECLIENTEID != null)
                qry.Parameters.AddWithValue("@SRVNUBECLIENTEID", item.SRVNUBECLIENTEID);
            else
                qry.Parameters.AddWithValue("@SRVNUBECLIENTEID", DBNull.Value);
        }


        /// <summary>
        /// Builds a Cliente from the reader's current row, reading each column by name. Columns
        /// that are NULL, and string columns that are empty, leave the matching property at its
        /// default. Numbers, dates, booleans and the Guid are turned into text with ToString and
        /// parsed back, so the value must parse in the current culture. For example, a decimal
        /// shown as 1234,50 in a comma-decimal culture parses back in that same culture.
        /// </summary>
        private static Cliente ToEntity(SqlDataReader reader)
        {

            Cliente item = new Cliente();

            // Reading a column that the query did not select throws, which is why only the three
            // columns further down are guarded with HasColumn.
            if (reader["IDCLIENTE"] != DBNull.Value)
                item.IDCLIENTE = int.Parse(reader["IDCLIENTE"].ToString());

            if (reader["IDPOBLACION"] != DBNull.Value)
                item.IDPOBLACION = int.Parse(reader["IDPOBLACION"].ToString());

            if (reader["IDCOLONIA"] != DBNull.Value)
                item.IDCOLONIA = int.Parse(reader["IDCOLONIA"].ToString());

            if (reader["IDMUNICIPIO"] != DBNull.Value)
                item.IDMUNICIPIO = int.Parse(reader["IDMUNICIPIO"].ToString());

            if (reader["IDESTADO"] != DBNull.Value)
                item.IDESTADO = int.Parse(reader["IDESTADO"].ToString());

            // DBNull.ToString() returns an empty string, so this single test treats NULL and ''
            // the same and leaves CODIGO unset for both.
            if (!string.IsNullOrEmpty(reader["CODIGO"].ToString()))
                item.CODIGO = reader["CODIGO"].ToString();

            if (!string.IsNullOrEmpty(reader["NOMBRE"].ToString()))
                item.NOMBRE = reader["NOMBRE"].ToString();

            if (!string.IsNullOrEmpty(reader["DOMICILIO"].ToString()))
                item.DOMICILIO = reader["DOMICILIO"].ToString();

            if (!string.IsNullOrEmpty(reader["CP"].ToString()))
                item.CP = reader["CP"].ToString();

            if (!string.IsNullOrEmpty(reader["RFC"].ToString()))
                item.RFC = reader["RFC"].ToString();

            if (!string.IsNullOrEmpty(reader["CURP"].ToString()))
                item.CURP = reader["CURP"].ToString();

            if (!string.IsNullOrEmpty(reader["CONTACTO"].ToString()))
                item.CONTACTO = reader["CONTACTO"].ToString();

            if (!string.IsNullOrEmpty(reader["TELEFONO1"].ToString()))
                item.TELEFONO1 = reader["TELEFONO1"].ToString();

            if (!string.IsNullOrEmpty(reader["TELEFONO2"].ToString()))
                item.TELEFONO2 = reader["TELEFONO2"].ToString();

            if (!string.IsNullOrEmpty(reader["FAX"].ToString()))
                item.FAX = reader["FAX"].ToString();

            if (!string.IsNullOrEmpty(reader["FAX"].ToString()))
                item.FAX = reader["FAX"].ToString();

            if (!string.IsNullOrEmpty(reader["CELULAR"].ToString()))
                item.CELULAR = reader["CELULAR"].ToString();

            if (!string.IsNullOrEmpty(reader["EMAIL"].ToString()))
                item.EMAIL = reader["EMAIL"].ToString();

            if (!string.IsNullOrEmpty(reader["PAGINAWEB"].ToString()))
                item.PAGINAWEB = reader["PAGINAWEB"].ToString();

            if (!string.IsNullOrEmpty(reader["OBSERVACIONES"].ToString()))
                item.OBSERVACIONES = reader["OBSERVACIONES"].ToString();

            // decimal.Parse reads the text that ToString produced under the same culture, so the
            // round trip keeps the value, including its fractional part.
            if (reader["CREDITOSALDO"] != DBNull.Value)
                item.CREDITOSALDO = decimal.Parse(reader["CREDITOSALDO"].ToString());

            if (reader["APARTADOSALDO"] != DBNull.Value)
                item.APARTADOSALDO = decimal.Parse(reader["APARTADOSALDO"].ToString());

            if (!string.IsNullOrEmpty(reader["NOEXTERIOR"].ToString()))
                item.NOEXTERIOR = reader["NOEXTERIOR"].ToString();

            if (!string.IsNullOrEmpty(reader["NOINTERIOR"].ToString()))
                item.NOINTERIOR = reader["NOINTERIOR"].ToString();

            if (!string.IsNullOrEmpty(reader["PAIS"].ToString()))
                item.PAIS = reader["PAIS"].ToString();

            if (reader["TIPODEPRECIO"] != DBNull.Value)
                item.TIPODEPRECIO = int.Parse(reader["TIPODEPRECIO"].ToString());

            if (reader["FPAGO"] != DBNull.Value)
                item.FPAGO = int.Parse(reader["FPAGO"].ToString());

            if (!string.IsNullOrEmpty(reader["NOCUENTA"].ToString()))
                item.NOCUENTA = reader["NOCUENTA"].ToString();

            // short.Parse accepts only values from -32768 to 32767; a stored value outside that
            // range makes the whole read fail with an OverflowException.
            if (reader["ACTIVO"] != DBNull.Value)
                item.ACTIVO = short.Parse(reader["ACTIVO"].ToString());

            if (reader["IDLISTAPRECIOS"] != DBNull.Value)
                item.IDLISTAPRECIOS = int.Parse(reader["IDLISTAPRECIOS"].ToString());

            if (reader["IDCATEGORIA"] != DBNull.Value)
                item.IDCATEGORIA = int.Parse(reader["IDCATEGORIA"].ToString());

            if (reader["IDZONA"] != DBNull.Value)
                item.IDZONA = int.Parse(reader["IDZONA"].ToString());

            if (reader["DIASCREDITO"] != DBNull.Value)
                item.DIASCREDITO = short.Parse(reader["DIASCREDITO"].ToString());

            if (reader["CREDITO"] != DBNull.Value)
                item.CREDITO = short.Parse(reader["CREDITO"].ToString());

            if (reader["RETENCIONIVA"] != DBNull.Value)
                item.RETENCIONIVA = short.Parse(reader["RETENCIONIVA"].ToString());

            if (reader["RETENCIONISR"] != DBNull.Value)
                item.RETENCIONISR = short.Parse(reader["RETENCIONISR"].ToString());

            if (reader["IMPCEDULAR"] != DBNull.Value)
                item.IMPCEDULAR = short.Parse(reader["IMPCEDULAR"].ToString());

            if (!string.IsNullOrEmpty(reader["CUENTAPREDIAL"].ToString()))
                item.CUENTAPREDIAL = reader["CUENTAPREDIAL"].ToString();

            if (reader["TARJETADESCUENTOS"] != DBNull.Value)
                item.TARJETADESCUENTOS = short.Parse(reader["TARJETADESCUENTOS"].ToString());

            // PUNTOSSALDO goes through int.Parse, so its text must be a whole number; a value with
            // a decimal point in it fails to parse.
            if (reader["PUNTOSSALDO"] != DBNull.Value)
                item.PUNTOSSALDO = int.Parse(reader["PUNTOSSALDO"].ToString());

            if (reader["PAGARE"] != DBNull.Value)
                item.PAGARE = short.Parse(reader["PAGARE"].ToString());

            // DateTime.Parse reads the culture-formatted text of the stored date, which keeps the
            // date and time to the second as formatted by ToString.
            if (reader["FECHAPAGARE"] != DBNull.Value)
                item.FECHAPAGARE = DateTime.Parse(reader["FECHAPAGARE"].ToString());

            if (reader["IMPORTEPAGARE"] != DBNull.Value)
                item.IMPORTEPAGARE = decimal.Parse(reader["IMPORTEPAGARE"].ToString());

            if (reader["EXHIBICIONES"] != DBNull.Value)
                item.EXHIBICIONES = int.Parse(reader["EXHIBICIONES"].ToString());

            if (reader["PERDIOEXHIBICIONES"] != DBNull.Value)
                item.PERDIOEXHIBICIONES = short.Parse(reader["PERDIOEXHIBICIONES"].ToString());

            if (reader["IMPORTEEXHIBICIONES"] != DBNull.Value)
                item.IMPORTEEXHIBICIONES = decimal.Parse(reader["IMPORTEEXHIBICIONES"].ToString());

            if (reader["FECHAINICIOPAGOS"] != DBNull.Value)
                item.FECHAINICIOPAGOS = DateTime.Parse(reader["FECHAINICIOPAGOS"].ToString());

            if (reader["COMPLEMENTOINE"] != DBNull.Value)
                item.COMPLEMENTOINE = short.Parse(reader["COMPLEMENTOINE"].ToString());

            if (reader["ACUMULAPUNTOS"] != DBNull.Value)
                item.ACUMULAPUNTOS = short.Parse(reader["ACUMULAPUNTOS"].ToString());

            if (reader["COMPLEMENTODETALLISTA"] != DBNull.Value)
                item.COMPLEMENTODETALLISTA = short.Parse(reader["COMPLEMENTODETALLISTA"].ToString());

            if (reader["TARJETAPUNTOS"] != DBNull.Value)
                item.TARJETAPUNTOS = short.Parse(reader["TARJETAPUNTOS"].ToString());

            if (reader["IDUSOCFDI"] != DBNull.Value)
                item.IDUSOCFDI = int.Parse(reader["IDUSOCFDI"].ToString());

            if (reader["IDMETODOPAGO"] != DBNull.Value)
                item.IDMETODOPAGO = short.Parse(reader["IDMETODOPAGO"].ToString());

            if (reader["RETIVAPORC"] != DBNull.Value)
                item.RETIVAPORC = short.Parse(reader["RETIVAPORC"].ToString());

            if (reader["IDCUENTACLIENTEBANCODEFECTO"] != DBNull.Value)
                item.IDCUENTACLIENTEBANCODEFECTO = int.Parse(reader["IDCUENTACLIENTEBANCODEFECTO"].ToString());

            // CONEXION, RALVETIAACTIVO and RALVETIAPROVISIONADO are probed with HasColumn because
            // GetNormal's query omits them; reading a missing column by name would throw.
            // SRVNUBECLIENTEID is not probed, so every query feeding this method must select it.
            if (Helpers.HasColumn(reader, "CONEXION"))
            {
                if (reader["CONEXION"] != DBNull.Value)
                    item.CONEXION = reader["CONEXION"].ToString();
            }

            if (Helpers.HasColumn(reader, "RALVETIAACTIVO"))
            {
                // bool.Parse accepts only "True" or "False", so the column must come back as a
                // Boolean. A numeric 1 or 0 would make the parse throw.
                if (reader["RALVETIAACTIVO"] != DBNull.Value)
                    item.RALVETIAACTIVO = bool.Parse(reader["RALVETIAACTIVO"].ToString());
            }

            if (Helpers.HasColumn(reader, "RALVETIAPROVISIONADO"))
            {
                if (reader["RALVETIAPROVISIONADO"] != DBNull.Value)
                    item.RALVETIAPROVISIONADO = bool.Parse(reader["RALVETIAPROVISIONADO"].ToString());
            }

            // Guid.Parse reads the standard hyphenated text that a Guid's ToString produces,
            // giving back the same identifier.
            if (reader["SRVNUBECLIENTEID"] != DBNull.Value)
                item.SRVNUBECLIENTEID = Guid.Parse(reader["SRVNUBECLIENTEID"].ToString());

            return item;
        }

    }
}
