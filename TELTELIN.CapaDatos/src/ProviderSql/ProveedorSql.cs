/*
 * Reads and writes supplier rows in the TBAPROVEEDOR table, lists the rows of TBATIPOMOV, and
 * builds a purchases-per-product report. The read methods run a fixed SELECT and turn each row
 * into a Proveedor through ToEntity, which reads columns by name. SaveAsync chooses INSERT or
 * UPDATE from the key and fills the statement's parameters through ToSql. The column list is
 * repeated in the three SELECTs, the INSERT, the UPDATE, ToSql and ToEntity, so a column added to
 * one must be added to all of them. GetComprasPorProducto cleans each comma-separated id filter
 * with ListaIds, picks one of eight query variants, and returns the result as a DataTable.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading.Tasks;
using TELTELIN.CapaDatos.Entities;
using System.Data;
using System;
using System.Globalization;

namespace TELTELIN.CapaDatos.ProviderSql
{
    /// <summary>
    /// Static class with no fields. Each method creates, opens and disposes its own SqlConnection
    /// from the connection string it is given, so no state is shared between calls and they can be
    /// made in any order.
    /// </summary>
    public class ProveedorSql
    {

        #region Get

        /// <summary>
        /// Obtiene una Atichuloor Asincrono
        /// </summary>
        /// <param name="id">Clave Registro</param>
        /// <param name="connString">Cadena de Conexion a la Base de Datos</param>
        /// <returns>Retorna un Registro</returns>
        public static async Task<Proveedor> GetAsync(int id, string connString)
        {
            // Stays null when no row has the given key, so callers get null rather than an
            // exception for a missing supplier.
            Proveedor item = null;

            using (SqlConnection conn = new SqlConnection(connString))
            {
                // The key is sent as a parameter, not written into the text. Every column named
                // here is read by name in ToEntity, so dropping one from this list makes ToEntity
                // throw for that column.
                SqlCommand qry = new SqlCommand("SELECT IDPROVEEDOR, NOMBRE, IDCOLONIA, IDPOBLACION, IDMUNICIPIO, IDESTADO, CODIGO, DOMICILIO, CP, RFC, CURP, CONTACTO, TELEFONO1, TELEFONO2, FAX, CELULAR, EMAIL, PAGINAWEB, OBSERVACIONES, IDBANCO1, NOCUENTA1, IDBANCO2, NOCUENTA2, IDBANCO3, NOCUENTA3, NOMBRECOMERCIAL, CREDITOSALDO, DIASCREDITO, CLABECUENTA1, CLABECUENTA2, CLABECUENTA3, CREDITO, ACTIVO, DIASINVENTARIO, DIASENTREGA, DIASSEGURIDAD, IDGRUPO, IDMARCA, PEDIDOSUGERIDOENCAJAS, IMPORTEMINIMOCOMPRA, SOLICITARPIEZASXCAJA,PROVEEDORCOSTOSNETOS,NUMERODECIMALESCOSTOSPROVEEDOR,NUMERODECIMALESPRECIOSPROVEEDOR FROM TBAPROVEEDOR WHERE IDPROVEEDOR = @IDPROVEEDOR", conn);
                qry.Parameters.AddWithValue("@IDPROVEEDOR", id);

                // Opening and reading are synchronous; only the call that runs the command is
                // awaited.
                conn.Open();

                var reader = await qry.ExecuteReaderAsync();

                // If several rows matched the key, each would overwrite item, so the last row read
                // is the one returned.
                while (reader.Read())
                {
                    item = ToEntity(reader);
                }
            }

            // The using block has already disposed the connection here, which also closes the open
            // reader, so the returned entity no longer depends on the database.
            return item;
        }

        // Obtiene una Entidad de manera Sincrona
        /// <summary>
        /// Obtiene in Registro
        /// </summary>
        /// <param name="id">Clave Registro</param>
        /// <param name="connString">Cadena de Conexion a la Base de Datos</param>
        /// <returns>Retorna un Registro</returns>
        public static Proveedor Get(int id, string connString)
        {
            // Same lookup as GetAsync, done entirely on the calling thread; null is returned when
            // the key is not found.
            Proveedor item = null;

            using (SqlConnection conn = new SqlConnection(connString))
            {
                // The column list must stay identical to the one in GetAsync, because both feed
                // the same ToEntity mapping.
                SqlCommand qry = new SqlCommand("SELECT IDPROVEEDOR, NOMBRE, IDCOLONIA, IDPOBLACION, IDMUNICIPIO, IDESTADO, CODIGO, DOMICILIO, CP, RFC, CURP, CONTACTO, TELEFONO1, TELEFONO2, FAX, CELULAR, EMAIL, PAGINAWEB, OBSERVACIONES, IDBANCO1, NOCUENTA1, IDBANCO2, NOCUENTA2, IDBANCO3, NOCUENTA3, NOMBRECOMERCIAL, CREDITOSALDO, DIASCREDITO, CLABECUENTA1, CLABECUENTA2, CLABECUENTA3, CREDITO, ACTIVO, DIASINVENTARIO, DIASENTREGA, DIASSEGURIDAD, IDGRUPO, IDMARCA, PEDIDOSUGERIDOENCAJAS, IMPORTEMINIMOCOMPRA, SOLICITARPIEZASXCAJA,PROVEEDORCOSTOSNETOS,NUMERODECIMALESCOSTOSPROVEEDOR,NUMERODECIMALESPRECIOSPROVEEDOR FROM TBAPROVEEDOR WHERE IDPROVEEDOR = @IDPROVEEDOR", conn);
                qry.Parameters.AddWithValue("@IDPROVEEDOR", id);

                conn.Open();

                var reader = qry.ExecuteReader();

                // As in GetAsync, a second matching row would replace the first, so the last one
                // read wins.
                while (reader.Read())
                {
                    item = ToEntity(reader);
                }
            }

            return item;
        }
        
        #endregion

        #region GetAll

        // Obtiene una lista de la Entidad de manera Asincrona
        /// <summary>
        /// Obtiene una lista de Entidades
        /// </summary>
        /// <param name="connString">Cadena de Conexion a la Base de Datos</param>
        /// <returns>Retorna una lista de la Entidad seleccionada</returns>
        public static async Task<List<Proveedor>> GetAllAsync(string connString)
        {
            // Returned empty, not null, when the table has no rows.
            var result = new List<Proveedor>();

            using (SqlConnection conn = new SqlConnection(connString))
            {
                // This query has no ORDER BY, so rows come back in whatever order the server
                // chooses. GetAll returns the same columns sorted by NOMBRE.
                SqlCommand qry = new SqlCommand("SELECT IDPROVEEDOR, NOMBRE, IDCOLONIA, IDPOBLACION, IDMUNICIPIO, IDESTADO, CODIGO, DOMICILIO, CP, RFC, CURP, CONTACTO, TELEFONO1, TELEFONO2, FAX, CELULAR, EMAIL, PAGINAWEB, OBSERVACIONES, IDBANCO1, NOCUENTA1, IDBANCO2, NOCUENTA2, IDBANCO3, NOCUENTA3, NOMBRECOMERCIAL, CREDITOSALDO, DIASCREDITO, CLABECUENTA1, CLABECUENTA2, CLABECUENTA3, CREDITO, ACTIVO, DIASINVENTARIO, DIASENTREGA, DIASSEGURIDAD, IDGRUPO, IDMARCA, PEDIDOSUGERIDOENCAJAS, IMPORTEMINIMOCOMPRA, SOLICITARPIEZASXCAJA,PROVEEDORCOSTOSNETOS,NUMERODECIMALESCOSTOSPROVEEDOR,NUMERODECIMALESPRECIOSPROVEEDOR FROM TBAPROVEEDOR", conn);

                conn.Open();

                var reader = await qry.ExecuteReaderAsync();

                while (reader.Read())
                {
                    // ToEntity is called once per row and each call builds a new Proveedor, so
                    // list entries never share an instance.
                    result.Add(ToEntity(reader));
                }
            }

            return result;
        }

        /// <summary>
        /// Loads every row of TBATIPOMOV as TipoMov objects through ToEntityTipoMov; the list is
        /// empty when the table has no rows.
        /// </summary>
        public static List<TipoMov> GetAllTipoMov(string connString)
        {
            var result = new List<TipoMov>();
            using (SqlConnection conn = new SqlConnection(connString))
            {
                // SELECT * brings back every column, but ToEntityTipoMov reads only IDTIPOMOV and
                // DESCRIPCION by name. Extra columns are ignored, and if either of those two is
                // missing the mapping throws.
                SqlCommand qry = new SqlCommand("SELECT * FROM TBATIPOMOV", conn);
                conn.Open();
                var reader = qry.ExecuteReader();

                while (reader.Read())
                {
                    result.Add(ToEntityTipoMov(reader));
                }
            }
            return result;
        }

        // Obtiene una lista de la Entidad de manera Sincrona
        /// <summary>
        /// Obtiene una lista de Entidades
        /// </summary>
        /// <param name="connString">Cadena de Conexion a la Base de Datos</param>
        /// <returns>Retorna una lista de la Entidad seleccionada</returns>
        public static List<Proveedor> GetAll(string connString)
        {
            // An empty list is returned when the table has no rows.
            var result = new List<Proveedor>();

            using (SqlConnection conn = new SqlConnection(connString))
            {
                // Same columns as GetAllAsync but sorted by NOMBRE, so callers that show the list
                // get suppliers in name order.
                SqlCommand qry = new SqlCommand("SELECT IDPROVEEDOR, NOMBRE, IDCOLONIA, IDPOBLACION, IDMUNICIPIO, IDESTADO, CODIGO, DOMICILIO, CP, RFC, CURP, CONTACTO, TELEFONO1, TELEFONO2, FAX, CELULAR, EMAIL, PAGINAWEB, OBSERVACIONES, IDBANCO1, NOCUENTA1, IDBANCO2, NOCUENTA2, IDBANCO3, NOCUENTA3, NOMBRECOMERCIAL, CREDITOSALDO, DIASCREDITO, CLABECUENTA1, CLABECUENTA2, CLABECUENTA3, CREDITO, ACTIVO, DIASINVENTARIO, DIASENTREGA, DIASSEGURIDAD, IDGRUPO, IDMARCA, PEDIDOSUGERIDOENCAJAS, IMPORTEMINIMOCOMPRA, SOLICITARPIEZASXCAJA,PROVEEDORCOSTOSNETOS,NUMERODECIMALESCOSTOSPROVEEDOR,NUMERODECIMALESPRECIOSPROVEEDOR FROM TBAPROVEEDOR ORDER BY NOMBRE", conn);

                conn.Open();

                var reader = qry.ExecuteReader();

                while (reader.Read())
                {
                    result.Add(ToEntity(reader));
                }
            }

            return result;
        }

        #endregion

        #region Save

        // Metodo para actualizar o añadir una nueva entidad a la base de datos de manera Asincona.
        /// <summary>
        /// Metodo para Editar un Nuevo Registo o Actualizarla si ya existe
        /// </summary>
        /// <param name="item">Atichuloor que queremos guardar en Base de Datos</param>
        /// <param name="connString">Cadena de Conexion a la Base de Datos</param>
        /// <returns>Retorna el ID del Registro guardado en la base de datos</returns>
        public static async Task<int> SaveAsync(Proveedor item, string connString)
        {
            // Holds the new key after an insert or the affected-row count after an update; it only
            // stays 0 if neither branch assigns it.
            int result = 0;
            using (SqlConnection conn = new SqlConnection(connString))
            {
                // A key of 0 marks a supplier that has not been stored yet. Any other value is
                // treated as an existing row to update.
                if (item.IDPROVEEDOR == 0)
                {
                    // The INSERT and SELECT SCOPE_IDENTITY() run as one batch, so the identity
                    // read back is the one generated by this insert in this scope. ExecuteScalar
                    // takes the first column of the first row.
                    SqlCommand qry = new SqlCommand("INSERT TBAPROVEEDOR(NOMBRE, IDCOLONIA, IDPOBLACION, IDMUNICIPIO, IDESTADO, CODIGO, DOMICILIO, CP, RFC, CURP, CONTACTO, TELEFONO1, TELEFONO2, FAX, CELULAR, EMAIL, PAGINAWEB, OBSERVACIONES, IDBANCO1, NOCUENTA1, IDBANCO2, NOCUENTA2, IDBANCO3, NOCUENTA3, NOMBRECOMERCIAL, CREDITOSALDO, DIASCREDITO, CLABECUENTA1, CLABECUENTA2, CLABECUENTA3, CREDITO, ACTIVO, DIASINVENTARIO, DIASENTREGA, DIASSEGURIDAD, IDGRUPO, IDMARCA, PEDIDOSUGERIDOENCAJAS, IMPORTEMINIMOCOMPRA, SOLICITARPIEZASXCAJA,PROVEEDORCOSTOSNETOS,NUMERODECIMALESCOSTOSPROVEEDOR,NUMERODECIMALESPRECIOSPROVEEDOR) VALUES(@NOMBRE, @IDCOLONIA, @IDPOBLACION, @IDMUNICIPIO, @IDESTADO, @CODIGO, @DOMICILIO, @CP, @RFC, @CURP, @CONTACTO, @TELEFONO1, @TELEFONO2, @FAX, @CELULAR, @EMAIL, @PAGINAWEB, @OBSERVACIONES, @IDBANCO1, @NOCUENTA1, @IDBANCO2, @NOCUENTA2, @IDBANCO3, @NOCUENTA3, @NOMBRECOMERCIAL, @CREDITOSALDO, @DIASCREDITO, @CLABECUENTA1, @CLABECUENTA2, @CLABECUENTA3, @CREDITO, @ACTIVO, @DIASINVENTARIO, @DIASENTREGA, @DIASSEGURIDAD, @IDGRUPO, @IDMARCA, @PEDIDOSUGERIDOENCAJAS, @IMPORTEMINIMOCOMPRA, @SOLICITARPIEZASXCAJA,@PROVEEDORCOSTOSNETOS,@NUMERODECIMALESCOSTOSPROVEEDOR,@NUMERODECIMALESPRECIOSPROVEEDOR); SELECT SCOPE_IDENTITY()", conn);

                    // Must run before execution: it adds a parameter for every @name in the VALUES
                    // list except the key. A placeholder without a matching parameter makes the
                    // statement fail on the server.
                    ToSql(item, ref qry);

                    conn.Open();

                    // SCOPE_IDENTITY() comes back as a numeric value, so Convert.ToInt32 turns it
                    // into the int key. For example, if the new row gets identity 15, SaveAsync
                    // returns 15.
                    result = Convert.ToInt32(qry.ExecuteScalar());
                }
                else
                {
                    // Writes every mapped column, so any property left null or as an empty string
                    // overwrites the stored value with NULL.
                    SqlCommand qry = new SqlCommand("UPDATE TBAPROVEEDOR SET NOMBRE = @NOMBRE, IDCOLONIA = @IDCOLONIA, IDPOBLACION = @IDPOBLACION, IDMUNICIPIO = @IDMUNICIPIO, IDESTADO = @IDESTADO, CODIGO = @CODIGO, DOMICILIO = @DOMICILIO, CP = @CP, RFC = @RFC, CURP = @CURP, CONTACTO = @CONTACTO, TELEFONO1 = @TELEFONO1, TELEFONO2 = @TELEFONO2, FAX = @FAX, CELULAR = @CELULAR, EMAIL = @EMAIL, PAGINAWEB = @PAGINAWEB, OBSERVACIONES = @OBSERVACIONES, IDBANCO1 = @IDBANCO1, NOCUENTA1 = @NOCUENTA1, IDBANCO2 = @IDBANCO2, NOCUENTA2 = @NOCUENTA2, IDBANCO3 = @IDBANCO3, NOCUENTA3 = @NOCUENTA3, NOMBRECOMERCIAL = @NOMBRECOMERCIAL, CREDITOSALDO = @CREDITOSALDO, DIASCREDITO = @DIASCREDITO, CLABECUENTA1 = @CLABECUENTA1, CLABECUENTA2 = @CLABECUENTA2, CLABECUENTA3 = @CLABECUENTA3, CREDITO = @CREDITO, ACTIVO = @ACTIVO, DIASINVENTARIO = @DIASINVENTARIO, DIASENTREGA = @DIASENTREGA, DIASSEGURIDAD = @DIASSEGURIDAD, IDGRUPO = @IDGRUPO, IDMARCA = @IDMARCA, PEDIDOSUGERIDOENCAJAS=@PEDIDOSUGERIDOENCAJAS, IMPORTEMINIMOCOMPRA = @IMPORTEMINIMOCOMPRA, SOLICITARPIEZASXCAJA = @SOLICITARPIEZASXCAJA,PROVEEDORCOSTOSNETOS=@PROVEEDORCOSTOSNETOS, NUMERODECIMALESCOSTOSPROVEEDOR = @NUMERODECIMALESCOSTOSPROVEEDOR, NUMERODECIMALESPRECIOSPROVEEDOR = @NUMERODECIMALESPRECIOSPROVEEDOR FROM TBAPROVEEDOR WHERE IDPROVEEDOR = @IDPROVEEDOR", conn);

                    // ToSql never adds @IDPROVEEDOR, so the WHERE key is added here. SqlClient
                    // matches parameters by name, so adding this before ToSql's parameters is not
                    // a problem.
                    qry.Parameters.AddWithValue("@IDPROVEEDOR", item.IDPROVEEDOR);

                    ToSql(item, ref qry);

                    conn.Open();

                    // ExecuteNonQuery returns the number of rows the UPDATE changed, not the key.
                    // Updating supplier 15 returns 1 when one row has that key and 0 when none
                    // does, so callers cannot treat the result as an id on this path.
                    result = qry.ExecuteNonQuery();
                }
            }

            // The method contains no await, so all database work happens on the calling thread and
            // the task it returns is already complete.
            return result;
        }

        #endregion

        #region CONSULTAS

        #region COMPRAS
        /// <summary>
        /// Sums purchase detail lines per product (NOMBRE, CODIGO, CANTIDAD, SUBTOTAL, IVA, IEPS,
        /// TOTAL) between two dates. IdSucursal, IdProveedor, IdDepartamento and IdGrupo are
        /// comma-separated id lists, and a null or empty list means that filter is not applied.
        /// ordenarPor selects the sort order.
        /// </summary>
        public static DataTable GetComprasPorProducto(string IdSucursal, string IdProveedor, string IdDepartamento, string IdGrupo, DateTime FechaInicio, DateTime FechaFin, string connString, short ordenarPor, bool RalveTiaEsActivo = true)
        {
            var dt = new DataTable();
            try
            {
                // The connection is opened before the query is chosen and is closed only on the
                // success path further down.
                SqlConnection connection = new SqlConnection(connString);
                connection.Open();
                SqlCommand cmd;
                string Qry;

                // Each non-empty filter list is reduced by ListaIds to integers joined by commas,
                // because these lists are concatenated into the SQL text. A list with no valid ids
                // becomes "NULL", which is non-empty, so its filter branch is still taken and IN
                // (NULL) matches no rows: the report comes back empty rather than unfiltered.
                if (!string.IsNullOrEmpty(IdSucursal)) IdSucursal = ListaIds(IdSucursal);
                if (!string.IsNullOrEmpty(IdProveedor)) IdProveedor = ListaIds(IdProveedor);
                if (!string.IsNullOrEmpty(IdDepartamento)) IdDepartamento = ListaIds(IdDepartamento);
                if (!string.IsNullOrEmpty(IdGrupo)) IdGrupo = ListaIds(IdGrupo);

                // Three nested tests on provider, department and group pick one of eight query
                // texts. The variants differ only in which IN filters follow the fixed conditions,
                // and the branch filter, when given, is appended the same way to every variant.
                if (string.IsNullOrEmpty(IdProveedor))
                {
                    if (string.IsNullOrEmpty(IdDepartamento))
                    {
                        if (string.IsNullOrEmpty(IdGrupo))
                        {
                            // Inner joins mean only products with at least one detail line in a
                            // matching purchase appear. FECHA is converted to varchar with style
                            // 103 (dd/mm/yyyy) and back, which drops its time of day, so BETWEEN
                            // compares whole days at midnight against @desde and @hasta.
                            Qry = "SELECT TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,SUM(CANTIDAD) AS CANTIDAD,SUM(TBACOMPRADET.SUBTOTAL)AS SUBTOTAL,SUM(TBACOMPRADET.TOTALIVA)AS IVA,SUM(TBACOMPRADET.TOTALIEPS)AS IEPS,SUM(TBACOMPRADET.IMPORTE)AS TOTAL FROM TBAPRODUCTO INNER Join TBACOMPRADET ON TBAPRODUCTO.IDPRODUCTO=TBACOMPRADET.IDPRODUCTO INNER JOIN TBACOMPRA ON TBACOMPRADET.IDCOMPRA=TBACOMPRA.IDCOMPRA WHERE TIPODOC=@TIPODOC AND  convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta AND TBACOMPRA.IDESTATUS=@IDESTATUS";
                            if (!string.IsNullOrEmpty(IdSucursal))
                                Qry = Qry + " AND TBACOMPRA.IDSUCURSAL IN (" + IdSucursal + ")";

                            // Rows are grouped per product name and code. @OrdenarPor 1 sorts by
                            // name ascending, 2 by code ascending, 3 by total quantity descending
                            // and 4 by total IMPORTE descending. Any other value makes every CASE
                            // NULL, so the order is left to the server.
                            Qry += " GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC,CASE WHEN @OrdenarPor = 4 THEN SUM(IMPORTE)END DESC";
                            cmd = new SqlCommand(Qry, connection);
                            // Because FECHA has lost its time of day, a FechaInicio with a time
                            // after midnight excludes purchases on that first day. A FechaFin with
                            // any time on its day still includes that day.
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            // TIPODOC and IDESTATUS are fixed at "1" and "2" in every variant.
                            // They are passed as strings and the server converts them for the
                            // comparison.
                            cmd.Parameters.AddWithValue("@TIPODOC", "1");
                            cmd.Parameters.AddWithValue("@IDESTATUS", "2");
                            cmd.Parameters.AddWithValue("@ORDENARPOR", ordenarPor);

                        }
                        else
                        {
                            // Variant with only the group filter, applied to TBAPRODUCTO.IDGRUPO,
                            // so it restricts products rather than purchases.
                            Qry = "SELECT TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,SUM(CANTIDAD) AS CANTIDAD,SUM(TBACOMPRADET.SUBTOTAL)AS SUBTOTAL,SUM(TBACOMPRADET.TOTALIVA)AS IVA,SUM(TBACOMPRADET.TOTALIEPS)AS IEPS,SUM(TBACOMPRADET.IMPORTE)AS TOTAL FROM TBAPRODUCTO INNER Join TBACOMPRADET ON TBAPRODUCTO.IDPRODUCTO=TBACOMPRADET.IDPRODUCTO INNER JOIN TBACOMPRA ON TBACOMPRADET.IDCOMPRA=TBACOMPRA.IDCOMPRA WHERE TIPODOC=@TIPODOC AND  convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta AND TBACOMPRA.IDESTATUS=@IDESTATUS AND TBAPRODUCTO.IDGRUPO IN (" + IdGrupo + ")";
                            if (!string.IsNullOrEmpty(IdSucursal))
                                Qry = Qry + " AND TBACOMPRA.IDSUCURSAL IN (" + IdSucursal + ")";

                            Qry += " GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC,CASE WHEN @OrdenarPor = 4 THEN SUM(IMPORTE)END DESC";
                            cmd = new SqlCommand(Qry, connection);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@TIPODOC", "1");
                            cmd.Parameters.AddWithValue("@IDESTATUS", "2");
                            cmd.Parameters.AddWithValue("@ORDENARPOR", ordenarPor);

                        }
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(IdGrupo))
                        {
                            // Variant with only the department filter, on
                            // TBAPRODUCTO.IDDEPARTAMENTO.
                            Qry = "SELECT TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,SUM(CANTIDAD) AS CANTIDAD,SUM(TBACOMPRADET.SUBTOTAL)AS SUBTOTAL,SUM(TBACOMPRADET.TOTALIVA)AS IVA,SUM(TBACOMPRADET.TOTALIEPS)AS IEPS,SUM(TBACOMPRADET.IMPORTE)AS TOTAL FROM TBAPRODUCTO INNER Join TBACOMPRADET ON TBAPRODUCTO.IDPRODUCTO=TBACOMPRADET.IDPRODUCTO INNER JOIN TBACOMPRA ON TBACOMPRADET.IDCOMPRA=TBACOMPRA.IDCOMPRA WHERE TIPODOC=@TIPODOC AND  convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta AND TBACOMPRA.IDESTATUS=@IDESTATUS AND TBAPRODUCTO.IDDEPARTAMENTO IN (" + IdDepartamento + ")";
                            if (!string.IsNullOrEmpty(IdSucursal))
                                Qry = Qry + " AND TBACOMPRA.IDSUCURSAL IN (" + IdSucursal + ")";

                            Qry += " GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC,CASE WHEN @OrdenarPor = 4 THEN SUM(IMPORTE)END DESC";
                            cmd = new SqlCommand(Qry, connection);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@TIPODOC", "1");
                            cmd.Parameters.AddWithValue("@IDESTATUS", "2");
                            cmd.Parameters.AddWithValue("@ORDENARPOR", ordenarPor);

                        }
                        else
                        {
                            // Department and group filters together. Both use AND, so a product
                            // must be in one of the listed departments and also in one of the
                            // listed groups.
                            Qry = "SELECT TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,SUM(CANTIDAD) AS CANTIDAD,SUM(TBACOMPRADET.SUBTOTAL)AS SUBTOTAL,SUM(TBACOMPRADET.TOTALIVA)AS IVA,SUM(TBACOMPRADET.TOTALIEPS)AS IEPS,SUM(TBACOMPRADET.IMPORTE)AS TOTAL FROM TBAPRODUCTO INNER Join TBACOMPRADET ON TBAPRODUCTO.IDPRODUCTO=TBACOMPRADET.IDPRODUCTO INNER JOIN TBACOMPRA ON TBACOMPRADET.IDCOMPRA=TBACOMPRA.IDCOMPRA WHERE TIPODOC=@TIPODOC AND  convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta AND TBACOMPRA.IDESTATUS=@IDESTATUS AND TBAPRODUCTO.IDDEPARTAMENTO IN (" + IdDepartamento + ") AND TBAPRODUCTO.IDGRUPO IN (" + IdGrupo + ")";
                            if (!string.IsNullOrEmpty(IdSucursal))
                                Qry = Qry + " AND TBACOMPRA.IDSUCURSAL IN (" + IdSucursal + ")";

                            Qry += " GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC,CASE WHEN @OrdenarPor = 4 THEN SUM(IMPORTE)END DESC";
                            cmd = new SqlCommand(Qry, connection);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@TIPODOC", "1");
                            cmd.Parameters.AddWithValue("@IDESTATUS", "2");
                            cmd.Parameters.AddWithValue("@ORDENARPOR", ordenarPor);

                        }
                    }

                }
                else
                {
                    if (string.IsNullOrEmpty(IdDepartamento))
                    {
                        if (string.IsNullOrEmpty(IdGrupo))
                        {
                            // The provider filter is on TBACOMPRA.IDPROVEEDOR, the supplier of the
                            // purchase document, not on any field of the product.
                            Qry = "SELECT TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,SUM(CANTIDAD) AS CANTIDAD,SUM(TBACOMPRADET.SUBTOTAL)AS SUBTOTAL,SUM(TBACOMPRADET.TOTALIVA)AS IVA,SUM(TBACOMPRADET.TOTALIEPS)AS IEPS,SUM(TBACOMPRADET.IMPORTE)AS TOTAL FROM TBAPRODUCTO INNER Join TBACOMPRADET ON TBAPRODUCTO.IDPRODUCTO=TBACOMPRADET.IDPRODUCTO INNER JOIN TBACOMPRA ON TBACOMPRADET.IDCOMPRA=TBACOMPRA.IDCOMPRA WHERE TIPODOC=@TIPODOC AND  convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta AND TBACOMPRA.IDESTATUS=@IDESTATUS AND TBACOMPRA.IDPROVEEDOR IN (" + IdProveedor + ")";
                            if (!string.IsNullOrEmpty(IdSucursal))
                                Qry = Qry + " AND TBACOMPRA.IDSUCURSAL IN (" + IdSucursal + ")";

                            Qry += " GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC,CASE WHEN @OrdenarPor = 4 THEN SUM(IMPORTE)END DESC";
                            cmd = new SqlCommand(Qry, connection);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@TIPODOC", "1");
                            cmd.Parameters.AddWithValue("@IDESTATUS", "2");
                            cmd.Parameters.AddWithValue("@ORDENARPOR", ordenarPor);

                        }
                        else
                        {
                            // Provider plus group. The parameter block below is the same in all
                            // eight variants, so a new parameter has to be added to each of them.
                            Qry = "SELECT TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,SUM(CANTIDAD) AS CANTIDAD,SUM(TBACOMPRADET.SUBTOTAL)AS SUBTOTAL,SUM(TBACOMPRADET.TOTALIVA)AS IVA,SUM(TBACOMPRADET.TOTALIEPS)AS IEPS,SUM(TBACOMPRADET.IMPORTE)AS TOTAL FROM TBAPRODUCTO INNER Join TBACOMPRADET ON TBAPRODUCTO.IDPRODUCTO=TBACOMPRADET.IDPRODUCTO INNER JOIN TBACOMPRA ON TBACOMPRADET.IDCOMPRA=TBACOMPRA.IDCOMPRA WHERE TIPODOC=@TIPODOC AND  convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta AND TBACOMPRA.IDESTATUS=@IDESTATUS AND TBACOMPRA.IDPROVEEDOR IN (" + IdProveedor + ") AND TBAPRODUCTO.IDGRUPO IN (" + IdGrupo + ")";
                            if (!string.IsNullOrEmpty(IdSucursal))
                                Qry = Qry + " AND TBACOMPRA.IDSUCURSAL IN (" + IdSucursal + ")";

                            Qry += " GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC,CASE WHEN @OrdenarPor = 4 THEN SUM(IMPORTE)END DESC";
                            cmd = new SqlCommand(Qry, connection);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@TIPODOC", "1");
                            cmd.Parameters.AddWithValue("@IDESTATUS", "2");
                            cmd.Parameters.AddWithValue("@ORDENARPOR", ordenarPor);
                        }
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(IdGrupo))
                        {
                            // Provider plus department.
                            Qry = "SELECT TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,SUM(CANTIDAD) AS CANTIDAD,SUM(TBACOMPRADET.SUBTOTAL)AS SUBTOTAL,SUM(TBACOMPRADET.TOTALIVA)AS IVA,SUM(TBACOMPRADET.TOTALIEPS)AS IEPS,SUM(TBACOMPRADET.IMPORTE)AS TOTAL FROM TBAPRODUCTO INNER Join TBACOMPRADET ON TBAPRODUCTO.IDPRODUCTO=TBACOMPRADET.IDPRODUCTO INNER JOIN TBACOMPRA ON TBACOMPRADET.IDCOMPRA=TBACOMPRA.IDCOMPRA WHERE TIPODOC=@TIPODOC AND  convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta AND TBACOMPRA.IDESTATUS=@IDESTATUS AND TBACOMPRA.IDPROVEEDOR IN (" + IdProveedor + ") AND TBAPRODUCTO.IDDEPARTAMENTO IN (" + IdDepartamento + ")";
                            if (!string.IsNullOrEmpty(IdSucursal))
                                Qry = Qry + " AND TBACOMPRA.IDSUCURSAL IN (" + IdSucursal + ")";

                            Qry += " GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC,CASE WHEN @OrdenarPor = 4 THEN SUM(IMPORTE)END DESC";
                            cmd = new SqlCommand(Qry, connection);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@TIPODOC", "1");
                            cmd.Parameters.AddWithValue("@IDESTATUS", "2");
                            cmd.Parameters.AddWithValue("@ORDENARPOR", ordenarPor);

                        }
                        else
                        {
                            // All three list filters combined; the branch filter may still be
                            // appended after them.
                            Qry = "SELECT TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,SUM(CANTIDAD) AS CANTIDAD,SUM(TBACOMPRADET.SUBTOTAL)AS SUBTOTAL,SUM(TBACOMPRADET.TOTALIVA)AS IVA,SUM(TBACOMPRADET.TOTALIEPS)AS IEPS,SUM(TBACOMPRADET.IMPORTE)AS TOTAL FROM TBAPRODUCTO INNER Join TBACOMPRADET ON TBAPRODUCTO.IDPRODUCTO=TBACOMPRADET.IDPRODUCTO INNER JOIN TBACOMPRA ON TBACOMPRADET.IDCOMPRA=TBACOMPRA.IDCOMPRA WHERE TIPODOC=@TIPODOC AND  convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta AND TBACOMPRA.IDESTATUS=@IDESTATUS AND TBACOMPRA.IDPROVEEDOR IN (" + IdProveedor + ") AND TBAPRODUCTO.IDDEPARTAMENTO IN (" + IdDepartamento + ") AND TBAPRODUCTO.IDGRUPO IN (" + IdGrupo + ")";
                            if (!string.IsNullOrEmpty(IdSucursal))
                                Qry = Qry + " AND TBACOMPRA.IDSUCURSAL IN (" + IdSucursal + ")";

                            Qry += " GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC,CASE WHEN @OrdenarPor = 4 THEN SUM(IMPORTE)END DESC";
                            cmd = new SqlCommand(Qry, connection);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@TIPODOC", "1");
                            cmd.Parameters.AddWithValue("@IDESTATUS", "2");
                            cmd.Parameters.AddWithValue("@ORDENARPOR", ordenarPor);
                        }
                    }
                }


                // DataTable.Load reads the whole result set, and its column names come from the
                // aliases in the SELECT.
                dt.Load(cmd.ExecuteReader());

                // Reached only when no exception was raised; an exception skips this call.
                connection.Close();
            }
            catch (Exception ex)
            {
                // Any failure while opening, building or running the query reaches the caller as
                // an exception; no partial table is returned.
                throw ex;
            }
            return dt;
        }

        // Deja solo claves numericas en una lista separada por comas
        private static string ListaIds(string ids)
        {
            // Collects the cleaned ids in input order. Duplicates are kept, which does not change
            // the result of an IN list.
            var valores = new List<string>();
            // Splits only on commas, so ids separated by spaces or semicolons arrive as one part
            // and fail to parse.
            foreach (var parte in ids.Split(','))
            {
                long valor;
                // Surrounding spaces and single quotes are removed, then the part must parse as a
                // long in invariant culture, with an optional sign. For example, " 3, '7',x" gives
                // 3 and 7 and drops x. Values too large for a long are dropped as well.
                if (long.TryParse(parte.Trim().Trim('\''), NumberStyles.Integer, CultureInfo.InvariantCulture, out valor))
                    valores.Add(valor.ToString(CultureInfo.InvariantCulture));
            }
            // With the example above the result is "3,7". If nothing parsed, the literal NULL is
            // returned so the IN clause stays valid SQL and matches nothing.
            return valores.Count > 0 ? string.Join(",", valores) : "NULL";
        }
        #endregion

        #endregion

        #region Map
        // Metodo para linkear la entidad con la tabla en la Base de Datos
        /// <summary>
        /// Metodo para Linkear la entidad con Tabla a la Base de Datos
        /// </summary>
        /// <param name="item">Atichuloor a Guardar en la Base de Datos</param>
        /// <param name="qry">Registro en el que queremos añadir los atichuloores</param>
        private static void ToSql(Proveedor item, ref SqlCommand qry)
        {
            // ToSql adds one named parameter per mapped column. Strings that are null or empty
            // become DBNull, so an empty string is stored as NULL, never as ''.
            if (!string.IsNullOrEmpty(item.NOMBRE))
                qry.Parameters.AddWithValue("@NOMBRE", item.NOMBRE);
            else
                qry.Parameters.AddWithValue("@NOMBRE", DBNull.Value);

            // Values compared with null are sent as DBNull when null. Otherwise AddWithValue
            // infers the SQL type from the value's runtime type.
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

            if (!string.IsNullOrEmpty(item.CODIGO))
                qry.Parameters.AddWithValue("@CODIGO", item.CODIGO);
            else
                qry.Parameters.AddWithValue("@CODIGO", DBNull.Value);

            if (!string.IsNullOrEmpty(item.DOMICILIO))
                qry.Parameters.AddWithValue("@DOMICILIO", item.DOMICILIO);
            else
                qry.Parameters.AddWithValue("@DOMICILIO", DBNull.Value);

            // CP goes through the null test like the ids, not the string test, so it is sent with
            // the type of its value rather than as text.
            if (item.CP != null)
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

            if (item.IDBANCO1 != null)
                qry.Parameters.AddWithValue("@IDBANCO1", item.IDBANCO1);
            else
                qry.Parameters.AddWithValue("@IDBANCO1", DBNull.Value);

            // The account numbers are paired with IDBANCO1 to IDBANCO3 but handled independently,
            // so a bank can be stored without an account number or the reverse.
            if (!string.IsNullOrEmpty(item.NOCUENTA1))
                qry.Parameters.AddWithValue("@NOCUENTA1", item.NOCUENTA1);
            else
                qry.Parameters.AddWithValue("@NOCUENTA1", DBNull.Value);

            if (item.IDBANCO2 != null)
                qry.Parameters.AddWithValue("@IDBANCO2", item.IDBANCO2);
            else
                qry.Parameters.AddWithValue("@IDBANCO2", DBNull.Value);

            if (!string.IsNullOrEmpty(item.NOCUENTA2))
                qry.Parameters.AddWithValue("@NOCUENTA2", item.NOCUENTA2);
            else
                qry.Parameters.AddWithValue("@NOCUENTA2", DBNull.Value);

            if (item.IDBANCO3 != null)
                qry.Parameters.AddWithValue("@IDBANCO3", item.IDBANCO3);
            else
                qry.Parameters.AddWithValue("@IDBANCO3", DBNull.Value);

            if (!string.IsNullOrEmpty(item.NOCUENTA3))
                qry.Parameters.AddWithValue("@NOCUENTA3", item.NOCUENTA3);
            else
                qry.Parameters.AddWithValue("@NOCUENTA3", DBNull.Value);

            if (!string.IsNullOrEmpty(item.NOMBRECOMERCIAL))
                qry.Parameters.AddWithValue("@NOMBRECOMERCIAL", item.NOMBRECOMERCIAL);
            else
                qry.Parameters.AddWithValue("@NOMBRECOMERCIAL", DBNull.Value);

            // CREDITOSALDO is sent with the type AddWithValue infers from its value, and ToEntity
            // reads it back with decimal.Parse.
            if (item.CREDITOSALDO != null)
                qry.Parameters.AddWithValue("@CREDITOSALDO", item.CREDITOSALDO);
            else
                qry.Parameters.AddWithValue("@CREDITOSALDO", DBNull.Value);

            if (item.DIASCREDITO != null)
                qry.Parameters.AddWithValue("@DIASCREDITO", item.DIASCREDITO);
            else
                qry.Parameters.AddWithValue("@DIASCREDITO", DBNull.Value);

            if (!string.IsNullOrEmpty(item.CLABECUENTA1))
                qry.Parameters.AddWithValue("@CLABECUENTA1", item.CLABECUENTA1);
            else
                qry.Parameters.AddWithValue("@CLABECUENTA1", DBNull.Value);

            if (!string.IsNullOrEmpty(item.CLABECUENTA2))
                qry.Parameters.AddWithValue("@CLABECUENTA2", item.CLABECUENTA2);
            else
                qry.Parameters.AddWithValue("@CLABECUENTA2", DBNull.Value);

            if (!string.IsNullOrEmpty(item.CLABECUENTA3))
                qry.Parameters.AddWithValue("@CLABECUENTA3", item.CLABECUENTA3);
            else
                qry.Parameters.AddWithValue("@CLABECUENTA3", DBNull.Value);

            if (item.CREDITO != null)
                qry.Parameters.AddWithValue("@CREDITO", item.CREDITO);
            else
                qry.Parameters.AddWithValue("@CREDITO", DBNull.Value);

            if (item.ACTIVO != null)
                qry.Parameters.AddWithValue("@ACTIVO", item.ACTIVO);
            else
                qry.Parameters.AddWithValue("@ACTIVO", DBNull.Value);

            if (item.DIASINVENTARIO != null)
                qry.Parameters.AddWithValue("@DIASINVENTARIO", item.DIASINVENTARIO);
            else
                qry.Parameters.AddWithValue("@DIASINVENTARIO", DBNull.Value);

            if (item.DIASENTREGA != null)
                qry.Parameters.AddWithValue("@DIASENTREGA", item.DIASENTREGA);
            else
                qry.Parameters.AddWithValue("@DIASENTREGA", DBNull.Value);

            if (item.DIASSEGURIDAD != null)
                qry.Parameters.AddWithValue("@DIASSEGURIDAD", item.DIASSEGURIDAD);
            else
                qry.Parameters.AddWithValue("@DIASSEGURIDAD", DBNull.Value);

            if (item.IDGRUPO != null)
                qry.Parameters.AddWithValue("@IDGRUPO", item.IDGRUPO);
            else
                qry.Parameters.AddWithValue("@IDGRUPO", DBNull.Value);

            if (item.IDMARCA != null)
                qry.Parameters.AddWithValue("@IDMARCA", item.IDMARCA);
            else
                qry.Parameters.AddWithValue("@IDMARCA", DBNull.Value);

            // These flags are sent as their values and read back in ToEntity with bool.Parse.
            if (item.PEDIDOSUGERIDOENCAJAS != null)
                qry.Parameters.AddWithValue("@PEDIDOSUGERIDOENCAJAS", item.PEDIDOSUGERIDOENCAJAS);
            else
                qry.Parameters.AddWithValue("@PEDIDOSUGERIDOENCAJAS", DBNull.Value);

            if (item.IMPORTEMINIMOCOMPRA != null)
                qry.Parameters.AddWithValue("@IMPORTEMINIMOCOMPRA", item.IMPORTEMINIMOCOMPRA);
            else
                qry.Parameters.AddWithValue("@IMPORTEMINIMOCOMPRA", DBNull.Value);

            if (item.SOLICITARPIEZASXCAJA != null)
                qry.Parameters.AddWithValue("@SOLICITARPIEZASXCAJA", item.SOLICITARPIEZASXCAJA);
            else
                qry.Parameters.AddWithValue("@SOLICITARPIEZASXCAJA", DBNull.Value);

            if (item.PROVEEDORCOSTOSNETOS != null)
                qry.Parameters.AddWithValue("@PROVEEDORCOSTOSNETOS", item.PROVEEDORCOSTOSNETOS);
            else
                qry.Parameters.AddWithValue("@PROVEEDORCOSTOSNETOS", DBNull.Value);

            if (item.NUMERODECIMALESCOSTOSPROVEEDOR != null)
                qry.Parameters.AddWithValue("@NUMERODECIMALESCOSTOSPROVEEDOR", item.NUMERODECIMALESCOSTOSPROVEEDOR);
            else
                qry.Parameters.AddWithValue("@NUMERODECIMALESCOSTOSPROVEEDOR", DBNull.Value);

            // Last mapped column. Each placeholder in the INSERT and UPDATE texts needs a matching
            // AddWithValue here, except @IDPROVEEDOR, which SaveAsync adds for updates.
            if (item.NUMERODECIMALESPRECIOSPROVEEDOR != null)
                qry.Parameters.AddWithValue("@NUMERODECIMALESPRECIOSPROVEEDOR", item.NUMERODECIMALESPRECIOSPROVEEDOR);
            else
                qry.Parameters.AddWithValue("@NUMERODECIMALESPRECIOSPROVEEDOR", DBNull.Value);

        }

        // Metodo para liknear la base de datos a la entidad
        /// <summary>
        /// Metodo para Linkear la Base de Datos con Entidad
        /// </summary>
        /// <param name="reader">Registro de la Base de datos del que queremos Obtener los atributos</param>
        /// <returns>Retorna una Entidad del Atichuloor Solicitado</returns>
        private static Proveedor ToEntity(SqlDataReader reader)
        {
            // Every property starts at whatever a new Proveedor holds, and a column that is NULL
            // in the row leaves its property unchanged.
            Proveedor item = new Proveedor();

            // Numeric columns are tested against DBNull, then the value is turned into text and
            // parsed. A column missing from the SELECT throws before the test runs.
            if (!(reader["IDPROVEEDOR"] == DBNull.Value)) item.IDPROVEEDOR = int.Parse(reader["IDPROVEEDOR"].ToString());
            // DBNull.Value.ToString() is an empty string, so this test skips both NULL and '' and
            // leaves NOMBRE unset in either case.
            if (!string.IsNullOrEmpty(reader["NOMBRE"].ToString())) item.NOMBRE = reader["NOMBRE"].ToString();
            if (!(reader["IDCOLONIA"] == DBNull.Value)) item.IDCOLONIA = int.Parse(reader["IDCOLONIA"].ToString());
            if (!(reader["IDPOBLACION"] == DBNull.Value)) item.IDPOBLACION = int.Parse(reader["IDPOBLACION"].ToString());
            if (!(reader["IDMUNICIPIO"] == DBNull.Value)) item.IDMUNICIPIO = int.Parse(reader["IDMUNICIPIO"].ToString());
            if (!(reader["IDESTADO"] == DBNull.Value)) item.IDESTADO = int.Parse(reader["IDESTADO"].ToString());
            if (!string.IsNullOrEmpty(reader["CODIGO"].ToString())) item.CODIGO = reader["CODIGO"].ToString();
            if (!string.IsNullOrEmpty(reader["DOMICILIO"].ToString())) item.DOMICILIO = reader["DOMICILIO"].ToString();
            // int.Parse needs the column text to be a whole number within int range; a value with
            // a decimal part or out of range throws FormatException or OverflowException.
            if (!(reader["CP"] == DBNull.Value)) item.CP = int.Parse(reader["CP"].ToString());
            if (!string.IsNullOrEmpty(reader["RFC"].ToString())) item.RFC = reader["RFC"].ToString();
            if (!string.IsNullOrEmpty(reader["CURP"].ToString())) item.CURP = reader["CURP"].ToString();
            if (!string.IsNullOrEmpty(reader["CONTACTO"].ToString())) item.CONTACTO = reader["CONTACTO"].ToString();
            if (!string.IsNullOrEmpty(reader["TELEFONO1"].ToString())) item.TELEFONO1 = reader["TELEFONO1"].ToString();
            if (!string.IsNullOrEmpty(reader["TELEFONO2"].ToString())) item.TELEFONO2 = reader["TELEFONO2"].ToString();
            if (!string.IsNullOrEmpty(reader["FAX"].ToString())) item.FAX = reader["FAX"].ToString();
            if (!string.IsNullOrEmpty(reader["CELULAR"].ToString())) item.CELULAR = reader["CELULAR"].ToString();
            if (!string.IsNullOrEmpty(reader["EMAIL"].ToString())) item.EMAIL = reader["EMAIL"].ToString();
            if (!string.IsNullOrEmpty(reader["PAGINAWEB"].ToString())) item.PAGINAWEB = reader["PAGINAWEB"].ToString();
            if (!string.IsNullOrEmpty(reader["OBSERVACIONES"].ToString())) item.OBSERVACIONES = reader["OBSERVACIONES"].ToString();
            if (!(reader["IDBANCO1"] == DBNull.Value)) item.IDBANCO1 = int.Parse(reader["IDBANCO1"].ToString());
            if (!string.IsNullOrEmpty(reader["NOCUENTA1"].ToString())) item.NOCUENTA1 = reader["NOCUENTA1"].ToString();
            if (!(reader["IDBANCO2"] == DBNull.Value)) item.IDBANCO2 = int.Parse(reader["IDBANCO2"].ToString());
            if (!string.IsNullOrEmpty(reader["NOCUENTA2"].ToString())) item.NOCUENTA2 = reader["NOCUENTA2"].ToString();
            if (!(reader["IDBANCO3"] == DBNull.Value)) item.IDBANCO3 = int.Parse(reader["IDBANCO3"].ToString());
            if (!string.IsNullOrEmpty(reader["NOCUENTA3"].ToString())) item.NOCUENTA3 = reader["NOCUENTA3"].ToString();
            if (!string.IsNullOrEmpty(reader["NOMBRECOMERCIAL"].ToString())) item.NOMBRECOMERCIAL = reader["NOMBRECOMERCIAL"].ToString();
            // decimal.Parse reads the text made by ToString under the current culture and parses
            // it back under the same culture, so the decimal separator matches in both steps.
            if (!(reader["CREDITOSALDO"] == DBNull.Value)) item.CREDITOSALDO = decimal.Parse(reader["CREDITOSALDO"].ToString());
            if (!(reader["DIASCREDITO"] == DBNull.Value)) item.DIASCREDITO = int.Parse(reader["DIASCREDITO"].ToString());
            if (!string.IsNullOrEmpty(reader["CLABECUENTA1"].ToString())) item.CLABECUENTA1 = reader["CLABECUENTA1"].ToString();
            if (!string.IsNullOrEmpty(reader["CLABECUENTA2"].ToString())) item.CLABECUENTA2 = reader["CLABECUENTA2"].ToString();
            if (!string.IsNullOrEmpty(reader["CLABECUENTA3"].ToString())) item.CLABECUENTA3 = reader["CLABECUENTA3"].ToString();
            // short.Parse only accepts values between -32768 and 32767; a larger stored value
            // throws OverflowException.
            if (!(reader["CREDITO"] == DBNull.Value)) item.CREDITO = short.Parse(reader["CREDITO"].ToString());
            if (!(reader["ACTIVO"] == DBNull.Value)) item.ACTIVO = short.Parse(reader["ACTIVO"].ToString());
            if (!(reader["DIASINVENTARIO"] == DBNull.Value)) item.DIASINVENTARIO = int.Parse(reader["DIASINVENTARIO"].ToString());
            if (!(reader["DIASENTREGA"] == DBNull.Value)) item.DIASENTREGA = int.Parse(reader["DIASENTREGA"].ToString());
            if (!(reader["DIASSEGURIDAD"] == DBNull.Value)) item.DIASSEGURIDAD = int.Parse(reader["DIASSEGURIDAD"].ToString());
            if (!(reader["IDGRUPO"] == DBNull.Value)) item.IDGRUPO = int.Parse(reader["IDGRUPO"].ToString());
            if (!(reader["IDMARCA"] == DBNull.Value)) item.IDMARCA = int.Parse(reader["IDMARCA"].ToString());
            // bool.Parse accepts only the text True or False, in any case. That is what a boolean
            // value's ToString produces, while numeric text such as 1 throws FormatException.
            if (!(reader["PEDIDOSUGERIDOENCAJAS"] == DBNull.Value)) item.PEDIDOSUGERIDOENCAJAS = bool.Parse(reader["PEDIDOSUGERIDOENCAJAS"].ToString());
            if (!(reader["IMPORTEMINIMOCOMPRA"] == DBNull.Value)) item.IMPORTEMINIMOCOMPRA = decimal.Parse(reader["IMPORTEMINIMOCOMPRA"].ToString());
            if (!(reader["SOLICITARPIEZASXCAJA"] == DBNull.Value)) item.SOLICITARPIEZASXCAJA = bool.Parse(reader["SOLICITARPIEZASXCAJA"].ToString());
            if (!(reader["PROVEEDORCOSTOSNETOS"] == DBNull.Value)) item.PROVEEDORCOSTOSNETOS = bool.Parse(reader["PROVEEDORCOSTOSNETOS"].ToString());
            // The decimal-place counts are parsed as short, with the same range limit as CREDITO
            // and ACTIVO.
            if (!(reader["NUMERODECIMALESCOSTOSPROVEEDOR"] == DBNull.Value)) item.NUMERODECIMALESCOSTOSPROVEEDOR = short.Parse(reader["NUMERODECIMALESCOSTOSPROVEEDOR"].ToString());
            if (!(reader["NUMERODECIMALESPRECIOSPROVEEDOR"] == DBNull.Value)) item.NUMERODECIMALESPRECIOSPROVEEDOR = short.Parse(reader["NUMERODECIMALESPRECIOSPROVEEDOR"].ToString());

            // The entity is returned whether or not any column had a value.
            return item;
        }

        /// <summary>
        /// Maps one TBATIPOMOV row using only its IDTIPOMOV and DESCRIPCION columns.
        /// </summary>
        private static TipoMov ToEntityTipoMov(SqlDataReader readerTipoMov)
        {
            TipoMov item = new TipoMov();

            // A NULL id leaves IDTIPOMOV at its default; any other value must parse as an int.
            if (!(readerTipoMov["IDTIPOMOV"] == DBNull.Value)) item.IDTIPOMOV = int.Parse(readerTipoMov["IDTIPOMOV"].ToString());
            // As in ToEntity, NULL and an empty description are both skipped, because DBNull's
            // text is empty.
            if (!string.IsNullOrEmpty(readerTipoMov["DESCRIPCION"].ToString())) item.DESCRIPCION = readerTipoMov["DESCRIPCION"].ToString();
            
            // A new TipoMov is built for each row, so entries in GetAllTipoMov's list never share
            // an instance.
            return item;
        }
        #endregion
    }
}
