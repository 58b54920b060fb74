/*
 * Reads and writes product rows in TBAPRODUCTO on SQL Server through ADO.NET and maps them to
 * Producto objects. It also reads the staging tables TBAPRODUCTO_TEMP and TBAEXISTENCIA_TEMP on
 * the import path. Each public static method takes a connection string, builds its own
 * SqlConnection and command, and then does one of three things: maps reader rows through ToEntity
 * or ToSmallEntity, fills parameters through ToSql, or loads a DataTable for report-style lists.
 * The queries and ToEntity share an unwritten contract: every column ToEntity reads without a
 * Helpers.HasColumn check must appear in every SELECT whose rows reach it. Save chooses insert or
 * update from IDPRODUCTO. DeleteProducto counts references in other tables and then either deletes
 * the product or deactivates it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Threading.Tasks;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.ProviderSql
{
    /// <summary>
    /// Stateless data-access class. All members are static and there are no fields, so concurrent
    /// callers share nothing but the database itself. The activity flag follows the convention set
    /// by UpdateActivarProd and UpdateProdActivo: ACTIVO = -1 means active and 0 means inactive.
    /// That is why the listing methods default esActivo to -1, and why passing 0 lists deactivated
    /// products instead.
    /// </summary>
    public class ProductoSql
    {
        /// <summary>
        /// Loads one product by IDPRODUCTO with the full column set, mapped through ToEntity. It
        /// returns null when no row has that id. The catch block only rethrows, so connection, SQL
        /// and parsing errors all reach the caller.
        /// </summary>
        public static Producto Get(int id, string connString)
        {
            Producto item = null;
            try
            {
                // The using block closes the connection when the method leaves, whether it
                // succeeds or throws. Closing the connection also ends the open data reader, so
                // the reader needs no separate disposal for the connection to be released.
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // ToEntity looks columns up by name, so the order of this list does not
                    // matter. However, each column that ToEntity reads without a Helpers.HasColumn
                    // guard must stay in the list. Otherwise the SqlDataReader name indexer throws
                    // IndexOutOfRangeException for every row.
                    SqlCommand qry = new SqlCommand("SELECT IDPRODUCTO,IDIVA,IDGRUPO,IDMARCA,IDMODELO,IDCOLOR,IDTALLA,FECHAALTA,CODIGO,CODIGO2,NOMBRE," + 
                                                    "TICKET,COSTO,PRECIO1,PRECIO2,PRECIO3,PRECIO4,PRECIO5,IVA,OFERTAACTIVO,OFERTAPORC," +
                                                    "OFERTAINICIOF,OFERTAFINF,OFERTAINICIOH,OFERTAFINH,UBICACION,ANTIBIOTICO,LOTE,IDUMEDIDA,FCAMBIOP," +
                                                    "UTILIDAD1,UTILIDAD2,UTILIDAD3,UTILIDAD4,UTILIDAD5,IDIMPUESTO,ACTIVO,NOSERIE,PESAR,RETENCION1PORC,RETENCION2PORC," +
                                                    "RETENCION3PORC,KIT,EXCENTO,NOFRACCIONES,DESCMAXIMO,NOMOSTRAREXIST,CODIGO3," +
                                                    "CODIGO4,CODIGO5,IESPS,PRECIOXHORA,PRECIO1INI,PRECIO1FIN,PRECIO2INI,PRECIO2FIN,PRECIO3INI,PRECIO3FIN," + 
                                                    "PRECIO4INI,PRECIO4FIN,PRECIO5INI,PRECIO5FIN,FOLIORECETA,PRESENTACION,IMAGEN,CONTROLNOSERIE,INGREDIENTE," + 
                                                    "COMPUESTO,OFERTAXDIA,PORCOFERTADIA1,PORCOFERTADIA2,PORCOFERTADIA3,PORCOFERTADIA4,PORCOFERTADIA5," +
                                                    "PORCOFERTADIA6,PORCOFERTADIA7,ULTACT,IDDEPARTAMENTO,IDPRESENTACIONPROD,USOINTERNO,ESTATUS,CODIGOSAT,IDCATTE,PIEZASXCAJA,PRECIOXVOLUMEN, VIAJE, IDTIPOPRODUCTO, IDPLANTILLA, IDPRODUCTOPADRE, IDCONDICION, GARANTIA, ALTOPAQUETE, ANCHOPAQUETE, LARGOPAQUETE, PESOPAQUETE, CONTENIDOPAQUETE, DESCRIPCION1ECOMMERCE, DESCRIPCION2ECOMMERCE, NOMBREECOMMERCE, TAGS, IDCATEGORIACLARO, IDCATEGORIALINIO, IDCATEGORIAWOO, DIMENSIONES, PAISDEPRODUCCION, COLORDEFILTRO, LINIOPARENTSKU,LINIOREQUESTID,VENTAECOMMERCE,CONTROLEXISTENCIAECOMMERCE,VENDERSINEXISTENCIAECOMMERCE, DESTACADOECOMMERCE,PRODUCTOPARAVENTACONMASA,PRODUCTOPARAVENTACONMASA,PRODUCTOPARAINSUMO,DIASPERMITIDOSDEVOLUCION FROM TBAPRODUCTO WHERE IDPRODUCTO = @IDPRODUCTO", conn);
                    // The id is sent as a typed parameter and is not concatenated into the SQL
                    // text, so the statement text stays the same for every id.
                    qry.Parameters.AddWithValue("@IDPRODUCTO", id);
                    conn.Open();

                    SqlDataReader dr = qry.ExecuteReader();
                    // Each row read overwrites item. Save assigns IDPRODUCTO from SCOPE_IDENTITY,
                    // so one row per id is expected. If more rows came back, the last one read
                    // would be the result.
                    while (dr.Read())
                    {
                        item = ToEntity(dr);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // A null result means no product has this id. It is not an error signal; errors are
            // thrown instead.
            return item;
        }

        public static Producto GetByCodigo(string codigo, string connString)
        {
            Producto item = null;
            using (SqlConnection conn = new SqlConnection(connString))
            {
                // This select includes the description, package, category and country columns, so
                // the guarded reads in ToEntity fill those fields for lookups by code too.
                SqlCommand qry = new SqlCommand("SELECT IDPRODUCTO, IDIVA, IDGRUPO, IDMARCA, IDMODELO, IDCOLOR, IDTALLA, FECHAALTA, CODIGO, CODIGO2, NOMBRE, TICKET, COSTO, PRECIO1, PRECIO2, PRECIO3, PRECIO4, PRECIO5, IVA, EXCENTO, OFERTAACTIVO, OFERTAPORC, OFERTAINICIOF, OFERTAFINF, OFERTAINICIOH, OFERTAFINH, PESAR, UBICACION, ANTIBIOTICO, LOTE, IDUMEDIDA, FCAMBIOP, UTILIDAD1, UTILIDAD2, UTILIDAD3, UTILIDAD4, UTILIDAD5, IDIMPUESTO, ACTIVO, NOSERIE, RETENCION1PORC, RETENCION2PORC, RETENCION3PORC, KIT, NOFRACCIONES, DESCMAXIMO, NOMOSTRAREXIST, CODIGO3, CODIGO4, CODIGO5, IESPS, PRECIOXHORA, PRECIO1INI, PRECIO1FIN, PRECIO2INI, PRECIO2FIN, PRECIO3INI, PRECIO3FIN, PRECIO4INI, PRECIO4FIN, PRECIO5INI, PRECIO5FIN, FOLIORECETA, PRESENTACION, IMAGEN, CONTROLNOSERIE, INGREDIENTE, COMPUESTO, OFERTAXDIA, PORCOFERTADIA1, PORCOFERTADIA2, PORCOFERTADIA3, PORCOFERTADIA4, PORCOFERTADIA5, PORCOFERTADIA6, PORCOFERTADIA7, ULTACT, IDDEPARTAMENTO, IDPRESENTACIONPROD, USOINTERNO, ESTATUS, CODIGOSAT, IDCATTE, PIEZASXCAJA, IDTIPOPRODUCTO, IDPRODUCTOPADRE, IDPLANTILLA, NOMBREECOMMERCE, COLORDEFILTRO, LINIOPARENTSKU, CONTROLEXISTENCIAECOMMERCE, VENDERSINEXISTENCIAECOMMERCE, DESTACADOECOMMERCE, PRECIOXVOLUMEN,VIAJE, IDCONDICION, GARANTIA, ALTOPAQUETE, ANCHOPAQUETE, LARGOPAQUETE, PESOPAQUETE, CONTENIDOPAQUETE, DESCRIPCION1ECOMMERCE, DESCRIPCION2ECOMMERCE, TAGS, IDCATEGORIACLARO, IDCATEGORIALINIO, IDCATEGORIAWOO, DIMENSIONES, PAISDEPRODUCCION,LINIOREQUESTID,VENTAECOMMERCE,PRODUCTOPARAVENTACONMASA,PRODUCTOPARAINSUMO,DIASPERMITIDOSDEVOLUCION FROM TBAPRODUCTO WHERE " +
                                                " (TBAPRODUCTO.CODIGO = @CODIGO OR TBAPRODUCTO.CODIGO2 = @CODIGO OR TBAPRODUCTO.CODIGO3 = @CODIGO OR TBAPRODUCTO.CODIGO4 =@CODIGO OR TBAPRODUCTO.CODIGO5 = @CODIGO)", conn);
                // The same parameter serves all five comparisons. SQL Server accepts one named
                // parameter referenced several times in a statement.
                qry.Parameters.AddWithValue("@CODIGO", codigo);
                conn.Open();

                SqlDataReader dr = qry.ExecuteReader();
                // The query has no ORDER BY. If two products share a code, for example one in
                // CODIGO and another in CODIGO3, the product returned is whichever row the server
                // sends last. When nothing matches, item stays null.
                while (dr.Read())
                {
                    item = ToEntity(dr);
                }
            }
            return item;
        }

        /// <summary>
        /// Returns products, active and non-ingredient by default, that have no TBAEXISTENCIA row
        /// for the given branch. These are products whose stock record has not been created there
        /// yet. esActivo and esIngrediente must equal the stored flag values exactly. For example,
        /// esIngrediente = -1 would list only ingredients flagged with -1.
        /// </summary>
        public static async Task<List<Producto>> GetAllNewProductsAsync(int sucursalId, string connString, short esActivo = -1, short esIngrediente = 0)
        {
            List<Producto> result = new List<Producto>();
            using (SqlConnection conn = new SqlConnection(connString))
            {
                // This select leaves out VENTAECOMMERCE, VIAJE, IDCONDICION, GARANTIA, and the
                // package, description, tag, category and country columns. The matching ToEntity
                // reads are HasColumn-guarded, so those properties keep their defaults in these
                // results.
                SqlCommand qry = new SqlCommand("SELECT IDPRODUCTO, IDIVA, IDGRUPO, IDMARCA, IDMODELO, IDCOLOR, IDTALLA, FECHAALTA, CODIGO, CODIGO2, NOMBRE, TICKET, COSTO, PRECIO1, PRECIO2, PRECIO3, PRECIO4, PRECIO5, IVA, EXCENTO, OFERTAACTIVO, OFERTAPORC, OFERTAINICIOF, OFERTAFINF, OFERTAINICIOH, OFERTAFINH, PESAR, UBICACION, ANTIBIOTICO, LOTE, IDUMEDIDA, FCAMBIOP, UTILIDAD1, UTILIDAD2, UTILIDAD3, UTILIDAD4, UTILIDAD5, IDIMPUESTO, ACTIVO, NOSERIE, RETENCION1PORC, RETENCION2PORC, RETENCION3PORC, KIT, NOFRACCIONES, DESCMAXIMO, NOMOSTRAREXIST, CODIGO3, CODIGO4, CODIGO5, IESPS, PRECIOXHORA, PRECIO1INI, PRECIO1FIN, PRECIO2INI, PRECIO2FIN, PRECIO3INI, PRECIO3FIN, PRECIO4INI, PRECIO4FIN, PRECIO5INI, PRECIO5FIN, FOLIORECETA, PRESENTACION, IMAGEN, CONTROLNOSERIE, INGREDIENTE, COMPUESTO, OFERTAXDIA, PORCOFERTADIA1, PORCOFERTADIA2, PORCOFERTADIA3, PORCOFERTADIA4, PORCOFERTADIA5, PORCOFERTADIA6, PORCOFERTADIA7, ULTACT, IDDEPARTAMENTO, IDPRESENTACIONPROD, USOINTERNO, ESTATUS, CODIGOSAT, IDCATTE, PIEZASXCAJA, IDTIPOPRODUCTO, IDPRODUCTOPADRE, IDPLANTILLA, NOMBREECOMMERCE, COLORDEFILTRO, LINIOPARENTSKU, CONTROLEXISTENCIAECOMMERCE, VENDERSINEXISTENCIAECOMMERCE, DESTACADOECOMMERCE, PRECIOXVOLUMEN,PRODUCTOPARAVENTACONMASA,PRODUCTOPARAINSUMO, DIASPERMITIDOSDEVOLUCION "
                                                + "FROM TBAPRODUCTO "
                                                + "WHERE ACTIVO = @ACTIVO "
                                                + "AND INGREDIENTE = @INGREDIENTE "
                                                + "AND IDPRODUCTO NOT IN (SELECT IDPRODUCTO FROM TBAEXISTENCIA WHERE IDSUCURSAL = @IDSUCURSAL) ",
                conn);
                // @IDSUCURSAL is used only inside the NOT IN subquery. It picks which branch's
                // existencia rows count as already present.
                qry.Parameters.AddWithValue("@ACTIVO", esActivo);
                qry.Parameters.AddWithValue("@INGREDIENTE", esIngrediente);
                qry.Parameters.AddWithValue("@IDSUCURSAL", sucursalId);
                conn.Open();

                // Only opening the reader is awaited. Conn.Open and each reader.Read run
                // synchronously on the calling thread.
                SqlDataReader reader = await qry.ExecuteReaderAsync();
                while (reader.Read())
                {
                    result.Add(ToEntity(reader));
                }
            }
            // An empty list, not null, means every product matching the flags already has a stock
            // row in that branch.
            return result;
        }

        /// <summary>
        /// Reads the staging table TBAPRODUCTO_TEMP with the same column set as TBAPRODUCTO and
        /// filters only by the activity flag. Staged rows therefore come back as ordinary Producto
        /// objects and can be handed to Save or compared with the main catalog.
        /// </summary>
        public static async Task<List<Producto>> GetAllProductsFromTemporalAsync(string connString, short esActivo = -1)
        {
            List<Producto> result = new List<Producto>();
            using (SqlConnection conn = new SqlConnection(connString))
            {
                // ToEntity maps rows from both tables. So the staging table must have every column
                // named here, and in particular every column ToEntity reads unguarded.
                SqlCommand qry = new SqlCommand("SELECT IDPRODUCTO, IDIVA, IDGRUPO, IDMARCA, IDMODELO, IDCOLOR, IDTALLA, FECHAALTA, CODIGO, CODIGO2, NOMBRE, TICKET, COSTO, PRECIO1, PRECIO2, PRECIO3, PRECIO4, PRECIO5, IVA, EXCENTO, OFERTAACTIVO, OFERTAPORC, OFERTAINICIOF, OFERTAFINF, OFERTAINICIOH, OFERTAFINH, PESAR, UBICACION, ANTIBIOTICO, LOTE, IDUMEDIDA, FCAMBIOP, UTILIDAD1, UTILIDAD2, UTILIDAD3, UTILIDAD4, UTILIDAD5, IDIMPUESTO, ACTIVO, NOSERIE, RETENCION1PORC, RETENCION2PORC, RETENCION3PORC, KIT, NOFRACCIONES, DESCMAXIMO, NOMOSTRAREXIST, CODIGO3, CODIGO4, CODIGO5, IESPS, PRECIOXHORA, PRECIO1INI, PRECIO1FIN, PRECIO2INI, PRECIO2FIN, PRECIO3INI, PRECIO3FIN, PRECIO4INI, PRECIO4FIN, PRECIO5INI, PRECIO5FIN, FOLIORECETA, PRESENTACION, IMAGEN, CONTROLNOSERIE, INGREDIENTE, COMPUESTO, OFERTAXDIA, PORCOFERTADIA1, PORCOFERTADIA2, PORCOFERTADIA3, PORCOFERTADIA4, PORCOFERTADIA5, PORCOFERTADIA6, PORCOFERTADIA7, ULTACT, IDDEPARTAMENTO, IDPRESENTACIONPROD, USOINTERNO, ESTATUS, CODIGOSAT, IDCATTE, PIEZASXCAJA, IDTIPOPRODUCTO, IDPRODUCTOPADRE, IDPLANTILLA, NOMBREECOMMERCE, COLORDEFILTRO, LINIOPARENTSKU, CONTROLEXISTENCIAECOMMERCE, VENDERSINEXISTENCIAECOMMERCE, DESTACADOECOMMERCE, PRECIOXVOLUMEN,VIAJE, IDCONDICION, GARANTIA, ALTOPAQUETE, ANCHOPAQUETE, LARGOPAQUETE, PESOPAQUETE, CONTENIDOPAQUETE, DESCRIPCION1ECOMMERCE, DESCRIPCION2ECOMMERCE, TAGS, IDCATEGORIACLARO, IDCATEGORIALINIO, IDCATEGORIAWOO, DIMENSIONES, PAISDEPRODUCCION, LINIOREQUESTID,VENTAECOMMERCE,PRODUCTOPARAVENTACONMASA,PRODUCTOPARAINSUMO,DIASPERMITIDOSDEVOLUCION "
                                                + "FROM TBAPRODUCTO_TEMP "
                                                + "WHERE ACTIVO = @ACTIVO ",
                conn);
                qry.Parameters.AddWithValue("@ACTIVO", esActivo);
                conn.Open();

                SqlDataReader reader = await qry.ExecuteReaderAsync();
                while (reader.Read())
                {
                    result.Add(ToEntity(reader));
                }
            }
            return result;
        }

        /// <summary>
        /// Lists staged products that are not yet registered in the main catalog. These are
        /// TBAPRODUCTO_TEMP rows whose CODIGO matches no TBAPRODUCTO row, that are active (-1) and
        /// that have positive staged stock. Each result carries the code, name, staged stock, cost
        /// and the five prices, and nothing else.
        /// </summary>
        public static async Task<List<Producto>> GetProductosNoAltaAsync(int sucursalId, string connString, short esActivo = -1)
        {
            List<Producto> result = new List<Producto>();

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // The RIGHT JOIN keeps every staged row. The test PN.IDPRODUCTO IS NULL then
                    // keeps only staged rows without a main product of the same CODIGO. Example:
                    // staged codes A and B, with A already in TBAPRODUCTO, leaves only B. A staged
                    // row with a NULL CODIGO never satisfies the join condition, so it is kept as
                    // well. The INNER JOIN produces one result for each TBAEXISTENCIA_TEMP row
                    // with EXISTENCIA > 0.
                    SqlCommand qry = new SqlCommand("SELECT PA.IDPRODUCTO, PA.CODIGO, PA.NOMBRE, EA.EXISTENCIA, PA.COSTO, PA.PRECIO1, PA.PRECIO2, PA.PRECIO3, PA.PRECIO4, PA.PRECIO5 "
                                                    + "FROM TBAPRODUCTO PN "
                                                    + "RIGHT JOIN TBAPRODUCTO_TEMP PA ON PN.CODIGO = PA.CODIGO "
                                                    + "INNER JOIN TBAEXISTENCIA_TEMP EA ON EA.IDPRODUCTO = PA.IDPRODUCTO "
                                                    + "WHERE PN.IDPRODUCTO IS NULL AND PA.ACTIVO = -1 AND EA.EXISTENCIA > 0", conn);
                    qry.Parameters.AddWithValue("@IdSucursal", sucursalId);
                    conn.Open();

                    SqlDataReader reader = await qry.ExecuteReaderAsync();
                    while (reader.Read())
                    {
                        // ToSmallEntity is used because this select returns only ten columns.
                        // ToEntity would throw at the first unguarded column that is missing,
                        // IDIVA.
                        result.Add(ToSmallEntity(reader));
                    }
                }
            }catch(Exception ex)
            {
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Asynchronous list of every TBAPRODUCTO row whose ACTIVO and INGREDIENTE equal the given
        /// flags, with the full column set mapped through ToEntity. With the defaults (-1, 0) it
        /// returns active products that are not ingredients.
        /// </summary>
        public static async Task<List<Producto>> GetAllAsync(string connString, short esActivo = -1, short esIngrediente = 0)
        {
            List<Producto> result = new List<Producto>();
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("SELECT IDPRODUCTO, IDIVA, IDGRUPO, IDMARCA, IDMODELO, IDCOLOR, IDTALLA, FECHAALTA, CODIGO, CODIGO2, NOMBRE, TICKET, COSTO, PRECIO1, PRECIO2, PRECIO3, PRECIO4, PRECIO5, IVA, EXCENTO, OFERTAACTIVO, OFERTAPORC, OFERTAINICIOF, OFERTAFINF, OFERTAINICIOH, OFERTAFINH, PESAR, UBICACION, ANTIBIOTICO, LOTE, IDUMEDIDA, FCAMBIOP, UTILIDAD1, UTILIDAD2, UTILIDAD3, UTILIDAD4, UTILIDAD5, IDIMPUESTO, ACTIVO, NOSERIE, RETENCION1PORC, RETENCION2PORC, RETENCION3PORC, KIT, NOFRACCIONES, DESCMAXIMO, NOMOSTRAREXIST, CODIGO3, CODIGO4, CODIGO5, IESPS, PRECIOXHORA, PRECIO1INI, PRECIO1FIN, PRECIO2INI, PRECIO2FIN, PRECIO3INI, PRECIO3FIN, PRECIO4INI, PRECIO4FIN, PRECIO5INI, PRECIO5FIN, FOLIORECETA, PRESENTACION, IMAGEN, CONTROLNOSERIE, INGREDIENTE, COMPUESTO, OFERTAXDIA, PORCOFERTADIA1, PORCOFERTADIA2, PORCOFERTADIA3, PORCOFERTADIA4, PORCOFERTADIA5, PORCOFERTADIA6, PORCOFERTADIA7, ULTACT, IDDEPARTAMENTO, IDPRESENTACIONPROD, USOINTERNO, ESTATUS, CODIGOSAT, IDCATTE, PIEZASXCAJA, IDTIPOPRODUCTO, IDPRODUCTOPADRE, IDPLANTILLA, NOMBREECOMMERCE, COLORDEFILTRO, LINIOPARENTSKU, CONTROLEXISTENCIAECOMMERCE, VENDERSINEXISTENCIAECOMMERCE, DESTACADOECOMMERCE, PRECIOXVOLUMEN,VIAJE, IDCONDICION, GARANTIA, ALTOPAQUETE, ANCHOPAQUETE, LARGOPAQUETE, PESOPAQUETE, CONTENIDOPAQUETE, DESCRIPCION1ECOMMERCE, DESCRIPCION2ECOMMERCE, TAGS, IDCATEGORIACLARO, IDCATEGORIALINIO, IDCATEGORIAWOO, DIMENSIONES, PAISDEPRODUCCION,LINIOREQUESTID,VENTAECOMMERCE,PRODUCTOPARAVENTACONMASA,PRODUCTOPARAINSUMO,DIASPERMITIDOSDEVOLUCION "
                                                + "FROM TBAPRODUCTO "
                                                + "WHERE ACTIVO = @ACTIVO "
                                                + "AND INGREDIENTE = @INGREDIENTE ",
                    conn);
                    qry.Parameters.AddWithValue("@ACTIVO", esActivo);
                    qry.Parameters.AddWithValue("@INGREDIENTE", esIngrediente);
                    conn.Open();

                    // The reader is opened asynchronously, and the loop then reads all rows into
                    // memory before the connection closes. Callers receive a complete list, not a
                    // live cursor.
                    SqlDataReader reader = await qry.ExecuteReaderAsync();
                    while (reader.Read())
                    {
                        result.Add(ToEntity(reader));
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Synchronous list like GetAllAsync, with joins to unit of measure, group, brand and
        /// department. Each Producto therefore also carries their DESCRIPCION texts in
        /// UNIDADDEMEDIDA, GRUPO, MARCA and DEPARTAMENTO. An optional array of product type ids
        /// narrows the result.
        /// </summary>
        public static List<Producto> GetAll(string connString, int[] productoTipoIds = null, short esActivo = -1, short esIngrediente = 0)
        {
            List<Producto> lst = new List<Producto>();
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // Some columns are prefixed with TBAPRODUCTO so the name resolves to the
                    // product table when a joined table has a column of the same name; an
                    // unqualified duplicate would be an ambiguous-column error. The descriptions
                    // are aliased so ToEntity's guarded reads find them by name. A LEFT JOIN keeps
                    // a product whose lookup id is NULL or unmatched; its alias is then NULL and
                    // the property stays null.
                    string query = "SELECT IDPRODUCTO, IDIVA, TBAPRODUCTO.IDGRUPO, TBAPRODUCTO.IDMARCA, IDMODELO, IDCOLOR, IDTALLA, FECHAALTA, CODIGO, CODIGO2, NOMBRE, TICKET, COSTO, PRECIO1, PRECIO2, PRECIO3, PRECIO4, PRECIO5, IVA, EXCENTO, OFERTAACTIVO, OFERTAPORC, OFERTAINICIOF, OFERTAFINF, OFERTAINICIOH, OFERTAFINH, PESAR, UBICACION, ANTIBIOTICO, LOTE, TBAPRODUCTO.IDUMEDIDA, FCAMBIOP, UTILIDAD1, UTILIDAD2, UTILIDAD3, UTILIDAD4, UTILIDAD5, IDIMPUESTO, TBAPRODUCTO.ACTIVO, NOSERIE, RETENCION1PORC, RETENCION2PORC, RETENCION3PORC, KIT, NOFRACCIONES, DESCMAXIMO, NOMOSTRAREXIST, CODIGO3, CODIGO4, CODIGO5, IESPS, PRECIOXHORA, PRECIO1INI, PRECIO1FIN, PRECIO2INI, PRECIO2FIN, PRECIO3INI, PRECIO3FIN, PRECIO4INI, PRECIO4FIN, PRECIO5INI, PRECIO5FIN, FOLIORECETA, PRESENTACION, IMAGEN, CONTROLNOSERIE, INGREDIENTE, COMPUESTO, OFERTAXDIA, PORCOFERTADIA1, PORCOFERTADIA2, PORCOFERTADIA3, PORCOFERTADIA4, PORCOFERTADIA5, PORCOFERTADIA6, PORCOFERTADIA7, TBAPRODUCTO.ULTACT, TBAPRODUCTO.IDDEPARTAMENTO, IDPRESENTACIONPROD, USOINTERNO, ESTATUS, CODIGOSAT, IDCATTE, PIEZASXCAJA, IDTIPOPRODUCTO, IDPRODUCTOPADRE, IDPLANTILLA, NOMBREECOMMERCE, COLORDEFILTRO, LINIOPARENTSKU, CONTROLEXISTENCIAECOMMERCE, VENDERSINEXISTENCIAECOMMERCE, DESTACADOECOMMERCE, PRECIOXVOLUMEN, VIAJE, IDCONDICION, GARANTIA, ALTOPAQUETE, ANCHOPAQUETE, LARGOPAQUETE, PESOPAQUETE, CONTENIDOPAQUETE, DESCRIPCION1ECOMMERCE, DESCRIPCION2ECOMMERCE, TAGS, IDCATEGORIACLARO, IDCATEGORIALINIO, IDCATEGORIAWOO, DIMENSIONES, PAISDEPRODUCCION,LINIOREQUESTID,VENTAECOMMERCE,PRODUCTOPARAVENTACONMASA,PRODUCTOPARAINSUMO,DIASPERMITIDOSDEVOLUCION,TBAUMEDIDA.DESCRIPCION as UNIDADDEMEDIDA,TBAGRUPO.DESCRIPCION AS GRUPO,TBAMARCA.DESCRIPCION AS MARCA,TBADEPARTAMENTO.DESCRIPCION AS DEPARTAMENTO "
                                + "FROM TBAPRODUCTO "
                                + "LEFT JOIN TBAUMEDIDA ON TBAUMEDIDA.IDUMEDIDA = TBAPRODUCTO.IDUMEDIDA "
                                + "LEFT JOIN TBAGRUPO ON TBAGRUPO.IDGRUPO = TBAPRODUCTO.IDGRUPO "
                                + "LEFT JOIN TBAMARCA ON TBAMARCA.IDMARCA = TBAPRODUCTO.IDMARCA "
                                + "LEFT JOIN TBADEPARTAMENTO ON TBADEPARTAMENTO.IDDEPARTAMENTO = TBAPRODUCTO.IDDEPARTAMENTO "
                                + "WHERE TBAPRODUCTO.ACTIVO = @ACTIVO AND INGREDIENTE = @INGREDIENTE";

                    // The type ids are joined into the SQL text, not passed as parameters.
                    // Example: {2, 5} appends " AND (IDTIPOPRODUCTO IN (2,5) OR IDTIPOPRODUCTO IS
                    // NULL)". Products without a type are therefore kept whatever ids are given.
                    // Passing null skips the filter, so all types are returned.
                    if (productoTipoIds != null)
                    {
                        query += " AND (IDTIPOPRODUCTO IN (" + String.Join(",", productoTipoIds) + ") OR IDTIPOPRODUCTO IS NULL)";
                    }

                    // The command is created only after the optional clause has been appended.
                    // Creating it earlier would freeze the unfiltered text.
                    SqlCommand qry = new SqlCommand(query, conn);
                    qry.Parameters.AddWithValue("@ACTIVO", esActivo);
                    qry.Parameters.AddWithValue("@INGREDIENTE", esIngrediente);
                    conn.Open();

                    SqlDataReader dr = qry.ExecuteReader();
                    while (dr.Read())
                    {
                        lst.Add(ToEntity(dr));
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return lst;
        }

        /// <summary>
        /// Returns the products whose IDPRODUCTOPADRE equals the given id, meaning the variations
        /// hanging under a parent, filtered by the activity and ingredient flags. They are ordered
        /// by IDCOLOR, so variations of one color come out together. The parent row is not part of
        /// the result unless its own IDPRODUCTOPADRE holds its id.
        /// </summary>
        public static List<Producto> GetVariacionesByProductoId(int productoId, string connString, short esActivo = -1, short esIngrediente = 0)
        {
            List<Producto> lst = new List<Producto>();
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("SELECT IDPRODUCTO, IDIVA, IDGRUPO, IDMARCA, IDMODELO, IDCOLOR, IDTALLA, FECHAALTA, CODIGO, CODIGO2, NOMBRE, TICKET, COSTO, PRECIO1, PRECIO2, PRECIO3, PRECIO4, PRECIO5, IVA, EXCENTO, OFERTAACTIVO, OFERTAPORC, OFERTAINICIOF, OFERTAFINF, OFERTAINICIOH, OFERTAFINH, PESAR, UBICACION, ANTIBIOTICO, LOTE, IDUMEDIDA, FCAMBIOP, UTILIDAD1, UTILIDAD2, UTILIDAD3, UTILIDAD4, UTILIDAD5, IDIMPUESTO, ACTIVO, NOSERIE, RETENCION1PORC, RETENCION2PORC, RETENCION3PORC, KIT, NOFRACCIONES, DESCMAXIMO, NOMOSTRAREXIST, CODIGO3, CODIGO4, CODIGO5, IESPS, PRECIOXHORA, PRECIO1INI, PRECIO1FIN, PRECIO2INI, PRECIO2FIN, PRECIO3INI, PRECIO3FIN, PRECIO4INI, PRECIO4FIN, PRECIO5INI, PRECIO5FIN, FOLIORECETA, PRESENTACION, IMAGEN, CONTROLNOSERIE, INGREDIENTE, COMPUESTO, OFERTAXDIA, PORCOFERTADIA1, PORCOFERTADIA2, PORCOFERTADIA3, PORCOFERTADIA4, PORCOFERTADIA5, PORCOFERTADIA6, PORCOFERTADIA7, ULTACT, IDDEPARTAMENTO, IDPRESENTACIONPROD, USOINTERNO, ESTATUS, CODIGOSAT, IDCATTE, PIEZASXCAJA, IDTIPOPRODUCTO, IDPRODUCTOPADRE, IDPLANTILLA, NOMBREECOMMERCE, COLORDEFILTRO, LINIOPARENTSKU, CONTROLEXISTENCIAECOMMERCE, VENDERSINEXISTENCIAECOMMERCE, DESTACADOECOMMERCE, PRECIOXVOLUMEN,VIAJE, IDCONDICION, GARANTIA, ALTOPAQUETE, ANCHOPAQUETE, LARGOPAQUETE, PESOPAQUETE, CONTENIDOPAQUETE, DESCRIPCION1ECOMMERCE, DESCRIPCION2ECOMMERCE, TAGS, IDCATEGORIACLARO, IDCATEGORIALINIO, IDCATEGORIAWOO, DIMENSIONES, PAISDEPRODUCCION,LINIOREQUESTID,VENTAECOMMERCE,PRODUCTOPARAVENTACONMASA,PRODUCTOPARAINSUMO,DIASPERMITIDOSDEVOLUCION "
                                + "FROM TBAPRODUCTO "
                                + "WHERE ACTIVO = @ACTIVO "
                                + "AND INGREDIENTE = @INGREDIENTE "
                                + "AND IDPRODUCTOPADRE = @IDPRODUCTOPADRE "
                                + "ORDER BY IDCOLOR",
                    conn);
                    qry.Parameters.AddWithValue("@ACTIVO", esActivo);
                    qry.Parameters.AddWithValue("@INGREDIENTE", esIngrediente);
                    qry.Parameters.AddWithValue("@IDPRODUCTOPADRE", productoId);
                    conn.Open();

                    SqlDataReader dr = qry.ExecuteReader();
                    while (dr.Read())
                    {
                        lst.Add(ToEntity(dr));
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return lst;
        }

        /// <summary>
        /// Lists products that can go to an e-commerce channel but are not linked to it yet. A
        /// product qualifies when the activity and ingredient flags match, VENTAECOMMERCE equals
        /// ventaEcommerce, it has at least one TBAIMAGEN row, and it has no TBAPRODUCTOECOMMERCE
        /// row for ecommerceId. The branch stock is returned in EXISTENCIA.
        /// </summary>
        public static List<Producto> GetAllNotInEcommerceId(string connString, int ecommerceId, int idSucursal, bool ventaEcommerce = true, short esActivo = -1, short esIngrediente = 0)
        {
            List<Producto> lst = new List<Producto>();
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // IDPRODUCTO is qualified with TBAPRODUCTO because the joined table also has
                    // it. TBAEXISTENCIA.EXISTENCIA is added so ToEntity's guarded EXISTENCIA read
                    // fills the stock. The existencia join is written as LEFT, but the WHERE test
                    // on TBAEXISTENCIA.IDSUCURSAL drops products without an existencia row for
                    // that branch, because NULL never equals the parameter.
                    SqlCommand qry = new SqlCommand("SELECT TBAPRODUCTO.IDPRODUCTO, IDIVA, IDGRUPO, IDMARCA, IDMODELO, IDCOLOR, IDTALLA, FECHAALTA, CODIGO, CODIGO2, NOMBRE, TICKET, COSTO, PRECIO1, PRECIO2, PRECIO3, PRECIO4, PRECIO5, IVA, EXCENTO, OFERTAACTIVO, OFERTAPORC, OFERTAINICIOF, OFERTAFINF, OFERTAINICIOH, OFERTAFINH, PESAR, UBICACION, ANTIBIOTICO, LOTE, IDUMEDIDA, FCAMBIOP, UTILIDAD1, UTILIDAD2, UTILIDAD3, UTILIDAD4, UTILIDAD5, IDIMPUESTO, ACTIVO, NOSERIE, RETENCION1PORC, RETENCION2PORC, RETENCION3PORC, KIT, NOFRACCIONES, DESCMAXIMO, NOMOSTRAREXIST, CODIGO3, CODIGO4, CODIGO5, IESPS, PRECIOXHORA, PRECIO1INI, PRECIO1FIN, PRECIO2INI, PRECIO2FIN, PRECIO3INI, PRECIO3FIN, PRECIO4INI, PRECIO4FIN, PRECIO5INI, PRECIO5FIN, FOLIORECETA, PRESENTACION, IMAGEN, CONTROLNOSERIE, INGREDIENTE, COMPUESTO, OFERTAXDIA, PORCOFERTADIA1, PORCOFERTADIA2, PORCOFERTADIA3, PORCOFERTADIA4, PORCOFERTADIA5, PORCOFERTADIA6, PORCOFERTADIA7, ULTACT, IDDEPARTAMENTO, IDPRESENTACIONPROD, USOINTERNO, ESTATUS, CODIGOSAT, IDCATTE, PIEZASXCAJA, PRECIO6, PRECIOXVOLUMEN, VIAJE, IDTIPOPRODUCTO, IDPRODUCTOPADRE, IDPLANTILLA, NOMBREECOMMERCE, COLORDEFILTRO, VENTAECOMMERCE, LINIOPARENTSKU, CONTROLEXISTENCIAECOMMERCE, VENDERSINEXISTENCIAECOMMERCE, DESTACADOECOMMERCE, DESCRIPCION1ECOMMERCE, DESCRIPCION2ECOMMERCE, TBAEXISTENCIA.EXISTENCIA, IDCONDICION, GARANTIA,PRODUCTOPARAVENTACONMASA,PRODUCTOPARAINSUMO,DIASPERMITIDOSDEVOLUCION "
                                                    + "FROM TBAPRODUCTO "
                                                    + "LEFT JOIN TBAEXISTENCIA ON TBAEXISTENCIA.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO "   
                                                    + "WHERE ACTIVO = @ACTIVO "
                                                    + "AND INGREDIENTE = @INGREDIENTE "
                                                    + "AND VENTAECOMMERCE = @VENTAECOMMERCE "
                                                    + "AND TBAEXISTENCIA.IDSUCURSAL = @IDSUCURSAL "
                                                    + "AND TBAPRODUCTO.IDPRODUCTO NOT IN (SELECT IDPRODUCTO FROM TBAPRODUCTOECOMMERCE WHERE IDECOMMERCE = @IDECOMMERCE) "
                                                    + "AND TBAPRODUCTO.IDPRODUCTO IN (SELECT IDPRODUCTO FROM TBAIMAGEN)",
                    conn);
                    qry.Parameters.AddWithValue("@ACTIVO", esActivo);
                    qry.Parameters.AddWithValue("@IDSUCURSAL", idSucursal);
                    qry.Parameters.AddWithValue("@INGREDIENTE", esIngrediente);
                    // AddWithValue sends a bool as a bit parameter. This matches VENTAECOMMERCE,
                    // which ToEntity reads back with bool.Parse.
                    qry.Parameters.AddWithValue("@VENTAECOMMERCE", ventaEcommerce);
                    qry.Parameters.AddWithValue("@IDECOMMERCE", ecommerceId);
                    conn.Open();

                    SqlDataReader dr = qry.ExecuteReader();
                    while (dr.Read())
                    {
                        lst.Add(ToEntity(dr));
                    }
                }
            }
            catch(Exception ex)
            {
                throw ex;
            }
            return lst;
        }

        /// <summary>
        /// Lists products already linked to an e-commerce channel, meaning they have a
        /// TBAPRODUCTOECOMMERCE row for ecommerceId, that also have an existencia row for the
        /// branch. Each result includes stock and publication id. lastChanges switches to an
        /// incremental query. ofertaPorDia and ofertaPorVolumen only matter in that mode, where
        /// they add products that would otherwise be skipped.
        /// </summary>
        public static List<Producto> GetAllInEcommerceId(string connString, int ecommerceId, int idSucursal, bool ventaEcommerce = true, short esActivo = -1, short esIngrediente = 0, bool lastChanges = false, bool ofertaPorDia = false, bool ofertaPorVolumen = false)
        {
            List<Producto> lst = new List<Producto>();
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string query = string.Empty;
                    // Incremental mode narrows the linked products to those whose TIMESTAMP is
                    // newer than the last sync recorded for TBAPRODUCTO in TBASYNCECOMMERCE. This
                    // select also returns IDVARIACION, which the full-mode select does not.
                    if (lastChanges)
                    {
                        query = "SELECT TBAPRODUCTO.IDPRODUCTO, IDIVA, IDGRUPO, IDMARCA, IDMODELO, TBAPRODUCTO.IDCOLOR, TBAPRODUCTO.IDTALLA, FECHAALTA, CODIGO, CODIGO2, TBAPRODUCTO.NOMBRE, TICKET, COSTO, PRECIO1, PRECIO2, PRECIO3, PRECIO4, PRECIO5, IVA, EXCENTO, OFERTAACTIVO, OFERTAPORC, OFERTAINICIOF, OFERTAFINF, OFERTAINICIOH, OFERTAFINH, PESAR, UBICACION, ANTIBIOTICO, LOTE, IDUMEDIDA, FCAMBIOP, UTILIDAD1, UTILIDAD2, UTILIDAD3, UTILIDAD4, UTILIDAD5, IDIMPUESTO, ACTIVO, NOSERIE, RETENCION1PORC, RETENCION2PORC, RETENCION3PORC, KIT, NOFRACCIONES, DESCMAXIMO, NOMOSTRAREXIST, CODIGO3, CODIGO4, CODIGO5, IESPS, PRECIOXHORA, PRECIO1INI, PRECIO1FIN, PRECIO2INI, PRECIO2FIN, PRECIO3INI, PRECIO3FIN, PRECIO4INI, PRECIO4FIN, PRECIO5INI, PRECIO5FIN, FOLIORECETA, PRESENTACION, IMAGEN, CONTROLNOSERIE, INGREDIENTE, COMPUESTO, OFERTAXDIA, PORCOFERTADIA1, PORCOFERTADIA2, PORCOFERTADIA3, PORCOFERTADIA4, PORCOFERTADIA5, PORCOFERTADIA6, PORCOFERTADIA7, ULTACT, IDDEPARTAMENTO, IDPRESENTACIONPROD, USOINTERNO, ESTATUS, CODIGOSAT, IDCATTE, PIEZASXCAJA, PRECIO6, PRECIOXVOLUMEN, VIAJE, IDTIPOPRODUCTO, IDPRODUCTOPADRE, IDPLANTILLA, NOMBREECOMMERCE, COLORDEFILTRO, LINIOPARENTSKU, VENTAECOMMERCE, DESCRIPCION1ECOMMERCE, DESCRIPCION2ECOMMERCE, CONTROLEXISTENCIAECOMMERCE, VENDERSINEXISTENCIAECOMMERCE, DESTACADOECOMMERCE, TBAEXISTENCIA.EXISTENCIA, TBAPRODUCTOECOMMERCE.IDPUBLICACION, TBAPRODUCTOECOMMERCE.IDVARIACION, IDCONDICION,PRODUCTOPARAVENTACONMASA,PRODUCTOPARAINSUMO,DIASPERMITIDOSDEVOLUCION "
                        + "FROM TBAPRODUCTO "
                        + "INNER JOIN TBAEXISTENCIA ON TBAEXISTENCIA.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO "
                        + "INNER JOIN TBAPRODUCTOECOMMERCE ON TBAPRODUCTOECOMMERCE.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO "
                        + "WHERE ACTIVO = @ACTIVO "
                        + "AND INGREDIENTE = @INGREDIENTE "
                        + "AND TBAEXISTENCIA.IDSUCURSAL = @IDSUCURSAL "
                        + "AND TBAPRODUCTOECOMMERCE.IDECOMMERCE = @IDECOMMERCE";
                        // The subquery must return at most one row for TABLENAME 'TBAPRODUCTO';
                        // SQL Server raises an error if a scalar subquery returns several. If it
                        // returns none, the comparison with NULL is unknown. Only the optional OR
                        // terms appended below can then admit a row.
                        query += " AND (TBAPRODUCTO.TIMESTAMP > (SELECT LASTSYNCTIMESTAMP FROM TBASYNCECOMMERCE WHERE TABLENAME = 'TBAPRODUCTO')";
                        // The optional OR terms widen the changed-rows test. Products with day
                        // offers (OFERTAXDIA = -1) or volume pricing (PRECIOXVOLUMEN = 1) are then
                        // included on every incremental call, changed or not. Example with
                        // ofertaPorDia only: " AND (TBAPRODUCTO.TIMESTAMP > (SELECT ...) OR
                        // TBAPRODUCTO.OFERTAXDIA = -1)".
                        if (ofertaPorDia) query += " OR TBAPRODUCTO.OFERTAXDIA = -1";
                        if (ofertaPorVolumen) query += " OR TBAPRODUCTO.PRECIOXVOLUMEN = 1";
                        // This closes the parenthesis opened with the TIMESTAMP test. It keeps the
                        // OR terms grouped, so they cannot bypass the ACTIVO, INGREDIENTE, branch
                        // and channel conditions before them.
                        query += ")";
                    }
                    else
                    {
                        // Full mode returns every linked product for the branch and channel.
                        // Unlike the incremental select, it carries GARANTIA and the package, tag,
                        // category and country columns, but no IDVARIACION. So the guarded
                        // properties that ToEntity fills differ between the two modes.
                        query = "SELECT TBAPRODUCTO.IDPRODUCTO, IDIVA, IDGRUPO, IDMARCA, IDMODELO, TBAPRODUCTO.IDCOLOR, TBAPRODUCTO.IDTALLA, FECHAALTA, CODIGO, CODIGO2, TBAPRODUCTO.NOMBRE, TICKET, COSTO, PRECIO1, PRECIO2, PRECIO3, PRECIO4, PRECIO5, IVA, EXCENTO, OFERTAACTIVO, OFERTAPORC, OFERTAINICIOF, OFERTAFINF, OFERTAINICIOH, OFERTAFINH, PESAR, UBICACION, ANTIBIOTICO, LOTE, IDUMEDIDA, FCAMBIOP, UTILIDAD1, UTILIDAD2, UTILIDAD3, UTILIDAD4, UTILIDAD5, IDIMPUESTO, ACTIVO, NOSERIE, RETENCION1PORC, RETENCION2PORC, RETENCION3PORC, KIT, NOFRACCIONES, DESCMAXIMO, NOMOSTRAREXIST, CODIGO3, CODIGO4, CODIGO5, IESPS, PRECIOXHORA, PRECIO1INI, PRECIO1FIN, PRECIO2INI, PRECIO2FIN, PRECIO3INI, PRECIO3FIN, PRECIO4INI, PRECIO4FIN, PRECIO5INI, PRECIO5FIN, FOLIORECETA, PRESENTACION, IMAGEN, CONTROLNOSERIE, INGREDIENTE, COMPUESTO, OFERTAXDIA, PORCOFERTADIA1, PORCOFERTADIA2, PORCOFERTADIA3, PORCOFERTADIA4, PORCOFERTADIA5, PORCOFERTADIA6, PORCOFERTADIA7, ULTACT, IDDEPARTAMENTO, IDPRESENTACIONPROD, USOINTERNO, ESTATUS, CODIGOSAT, IDCATTE, PIEZASXCAJA, PRECIO6, PRECIOXVOLUMEN, VIAJE, IDTIPOPRODUCTO, IDPRODUCTOPADRE, IDPLANTILLA, NOMBREECOMMERCE, COLORDEFILTRO, LINIOPARENTSKU, VENTAECOMMERCE, DESCRIPCION1ECOMMERCE, DESCRIPCION2ECOMMERCE, CONTROLEXISTENCIAECOMMERCE, VENDERSINEXISTENCIAECOMMERCE, DESTACADOECOMMERCE, TBAEXISTENCIA.EXISTENCIA, TBAPRODUCTOECOMMERCE.IDPUBLICACION, IDCONDICION, GARANTIA, ALTOPAQUETE, ANCHOPAQUETE, LARGOPAQUETE, PESOPAQUETE, CONTENIDOPAQUETE,TAGS, IDCATEGORIACLARO, IDCATEGORIALINIO, IDCATEGORIAWOO, DIMENSIONES, PAISDEPRODUCCION, LINIOREQUESTID, DESTACADOECOMMERCE,PRODUCTOPARAVENTACONMASA,PRODUCTOPARAINSUMO,DIASPERMITIDOSDEVOLUCION "
                                                    + "FROM TBAPRODUCTO "
                                                    + "INNER JOIN TBAEXISTENCIA ON TBAEXISTENCIA.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO "
                                                    + "INNER JOIN TBAPRODUCTOECOMMERCE ON TBAPRODUCTOECOMMERCE.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO "
                                                    + "WHERE ACTIVO = @ACTIVO "
                                                    + "AND INGREDIENTE = @INGREDIENTE "
                                                    + "AND TBAEXISTENCIA.IDSUCURSAL = @IDSUCURSAL "
                                                    + "AND TBAPRODUCTOECOMMERCE.IDECOMMERCE = @IDECOMMERCE ";
                    }
                    // Both query shapes use the same four parameters, so they are added once after
                    // the text is chosen.
                    SqlCommand qry = new SqlCommand(query, conn);
                    qry.Parameters.AddWithValue("@ACTIVO", esActivo);
                    qry.Parameters.AddWithValue("@IDSUCURSAL", idSucursal);
                    qry.Parameters.AddWithValue("@INGREDIENTE", esIngrediente);
                    qry.Parameters.AddWithValue("@IDECOMMERCE", ecommerceId);
                    conn.Open();

                    SqlDataReader dr = qry.ExecuteReader();
                    while (dr.Read())
                    {
                        lst.Add(ToEntity(dr));
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return lst;
        }

        /// <summary>
        /// Returns every row of TBAPRODUCTO regardless of activity or ingredient flag, with the
        /// full column set. The list grows with the whole catalog and is built entirely in memory.
        /// </summary>
        public static List<Producto> GetAllProd(string connString)
        {
            List<Producto> lst = new List<Producto>();
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("SELECT IDPRODUCTO, IDIVA, IDGRUPO, IDMARCA, IDMODELO, IDCOLOR, IDTALLA, FECHAALTA, CODIGO, CODIGO2, NOMBRE, TICKET, COSTO, PRECIO1, PRECIO2, PRECIO3, PRECIO4, PRECIO5, IVA, EXCENTO, OFERTAACTIVO, OFERTAPORC, OFERTAINICIOF, OFERTAFINF, OFERTAINICIOH, OFERTAFINH, PESAR, UBICACION, ANTIBIOTICO, LOTE, IDUMEDIDA, FCAMBIOP, UTILIDAD1, UTILIDAD2, UTILIDAD3, UTILIDAD4, UTILIDAD5, IDIMPUESTO, ACTIVO, NOSERIE, RETENCION1PORC, RETENCION2PORC, RETENCION3PORC, KIT, NOFRACCIONES, DESCMAXIMO, NOMOSTRAREXIST, CODIGO3, CODIGO4, CODIGO5, IESPS, PRECIOXHORA, PRECIO1INI, PRECIO1FIN, PRECIO2INI, PRECIO2FIN, PRECIO3INI, PRECIO3FIN, PRECIO4INI, PRECIO4FIN, PRECIO5INI, PRECIO5FIN, FOLIORECETA, PRESENTACION, IMAGEN, CONTROLNOSERIE, INGREDIENTE, COMPUESTO, OFERTAXDIA, PORCOFERTADIA1, PORCOFERTADIA2, PORCOFERTADIA3, PORCOFERTADIA4, PORCOFERTADIA5, PORCOFERTADIA6, PORCOFERTADIA7, ULTACT, IDDEPARTAMENTO, IDPRESENTACIONPROD, USOINTERNO, ESTATUS, CODIGOSAT, IDCATTE, PIEZASXCAJA, IDTIPOPRODUCTO, IDPRODUCTOPADRE, IDPLANTILLA, NOMBREECOMMERCE, COLORDEFILTRO, LINIOPARENTSKU, CONTROLEXISTENCIAECOMMERCE, VENDERSINEXISTENCIAECOMMERCE, DESTACADOECOMMERCE, PRECIOXVOLUMEN,VIAJE, IDCONDICION, GARANTIA, ALTOPAQUETE, ANCHOPAQUETE, LARGOPAQUETE, PESOPAQUETE, CONTENIDOPAQUETE, DESCRIPCION1ECOMMERCE, DESCRIPCION2ECOMMERCE, TAGS, IDCATEGORIACLARO, IDCATEGORIALINIO, IDCATEGORIAWOO, DIMENSIONES, PAISDEPRODUCCION,LINIOREQUESTID,VENTAECOMMERCE,PRODUCTOPARAVENTACONMASA,PRODUCTOPARAINSUMO,DIASPERMITIDOSDEVOLUCION   FROM TBAPRODUCTO", conn);
                    conn.Open();

                    SqlDataReader dr = qry.ExecuteReader();
                    while (dr.Read())
                    {
                        lst.Add(ToEntity(dr));
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return lst;
        }

        /// <summary>
        /// Returns the products of one group with the given activity flag. Unlike most list methods
        /// here it does not filter on INGREDIENTE, so ingredients of the group are included.
        /// </summary>
        public static List<Producto> GetAllByGrupoId(int grupoId, string connString, short esActivo = -1)
        {
            List<Producto> lst = new List<Producto>();
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("SELECT IDPRODUCTO, IDIVA, IDGRUPO, IDMARCA, IDMODELO, IDCOLOR, IDTALLA, FECHAALTA, CODIGO, CODIGO2, NOMBRE, TICKET, COSTO, PRECIO1, PRECIO2, PRECIO3, PRECIO4, PRECIO5, IVA, EXCENTO, OFERTAACTIVO, OFERTAPORC, OFERTAINICIOF, OFERTAFINF, OFERTAINICIOH, OFERTAFINH, PESAR, UBICACION, ANTIBIOTICO, LOTE, IDUMEDIDA, FCAMBIOP, UTILIDAD1, UTILIDAD2, UTILIDAD3, UTILIDAD4, UTILIDAD5, IDIMPUESTO, ACTIVO, NOSERIE, RETENCION1PORC, RETENCION2PORC, RETENCION3PORC, KIT, NOFRACCIONES, DESCMAXIMO, NOMOSTRAREXIST, CODIGO3, CODIGO4, CODIGO5, IESPS, PRECIOXHORA, PRECIO1INI, PRECIO1FIN, PRECIO2INI, PRECIO2FIN, PRECIO3INI, PRECIO3FIN, PRECIO4INI, PRECIO4FIN, PRECIO5INI, PRECIO5FIN, FOLIORECETA, PRESENTACION, IMAGEN, CONTROLNOSERIE, INGREDIENTE, COMPUESTO, OFERTAXDIA, PORCOFERTADIA1, PORCOFERTADIA2, PORCOFERTADIA3, PORCOFERTADIA4, PORCOFERTADIA5, PORCOFERTADIA6, PORCOFERTADIA7, ULTACT, IDDEPARTAMENTO, IDPRESENTACIONPROD, USOINTERNO, ESTATUS, CODIGOSAT, IDCATTE, PIEZASXCAJA, IDTIPOPRODUCTO, IDPRODUCTOPADRE, IDPLANTILLA, NOMBREECOMMERCE, COLORDEFILTRO, LINIOPARENTSKU, CONTROLEXISTENCIAECOMMERCE, VENDERSINEXISTENCIAECOMMERCE, DESTACADOECOMMERCE, PRECIOXVOLUMEN,VIAJE, IDCONDICION, GARANTIA, ALTOPAQUETE, ANCHOPAQUETE, LARGOPAQUETE, PESOPAQUETE, CONTENIDOPAQUETE, DESCRIPCION1ECOMMERCE, DESCRIPCION2ECOMMERCE,TAGS, IDCATEGORIACLARO, IDCATEGORIALINIO, IDCATEGORIAWOO, DIMENSIONES, PAISDEPRODUCCION,LINIOREQUESTID,VENTAECOMMERCE,PRODUCTOPARAVENTACONMASA,PRODUCTOPARAINSUMO,DIASPERMITIDOSDEVOLUCION  FROM TBAPRODUCTO WHERE ACTIVO = @ACTIVO AND IDGRUPO = @IDGRUPO", conn);
                    qry.Parameters.AddWithValue("@ACTIVO", esActivo);
                    qry.Parameters.AddWithValue("@IDGRUPO", grupoId);
                    conn.Open();

                    SqlDataReader dr = qry.ExecuteReader();
                    while (dr.Read())
                    {
                        lst.Add(ToEntity(dr));
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return lst;
        }

        /// <summary>
        /// Inserts when IDPRODUCTO is 0 and returns the new identity. Otherwise it updates the row
        /// with that id and returns the number of rows affected, so 0 from an update means no
        /// product has that id. Callers must interpret the result according to the path taken.
        /// item.IDPRODUCTO is not assigned after an insert, so the caller has to store the returned
        /// id.
        /// </summary>
        public static int Save(Producto item, string connString)
        {
            int retVal = 0;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    if (item.IDPRODUCTO == 0)
                    {
                        // SELECT SCOPE_IDENTITY() runs in the same batch, so it returns the
                        // identity generated by this INSERT in this scope, not one created by a
                        // trigger. ExecuteScalar yields it as a decimal, which Convert.ToInt32
                        // narrows. The column list and the VALUES list must stay aligned
                        // one-to-one.
                        SqlCommand qry = new SqlCommand("INSERT TBAPRODUCTO(IDIVA, IDGRUPO, IDMARCA, IDMODELO, IDCOLOR, IDTALLA, FECHAALTA, CODIGO, CODIGO2, NOMBRE, TICKET, COSTO, PRECIO1, PRECIO2, PRECIO3, PRECIO4, PRECIO5, IVA, EXCENTO, OFERTAACTIVO, OFERTAPORC, OFERTAINICIOF, OFERTAFINF, OFERTAINICIOH, OFERTAFINH, PESAR, UBICACION, ANTIBIOTICO, LOTE, IDUMEDIDA, FCAMBIOP, UTILIDAD1, UTILIDAD2, UTILIDAD3, UTILIDAD4, UTILIDAD5, IDIMPUESTO, ACTIVO, NOSERIE, RETENCION1PORC, RETENCION2PORC, RETENCION3PORC, KIT, NOFRACCIONES, DESCMAXIMO, NOMOSTRAREXIST, CODIGO3, CODIGO4, CODIGO5, IESPS, PRECIOXHORA, PRECIO1INI, PRECIO1FIN, PRECIO2INI, PRECIO2FIN, PRECIO3INI, PRECIO3FIN, PRECIO4INI, PRECIO4FIN, PRECIO5INI, PRECIO5FIN, FOLIORECETA, PRESENTACION, IMAGEN, CONTROLNOSERIE, INGREDIENTE, COMPUESTO, OFERTAXDIA, PORCOFERTADIA1, PORCOFERTADIA2, PORCOFERTADIA3, PORCOFERTADIA4, PORCOFERTADIA5, PORCOFERTADIA6, PORCOFERTADIA7, ULTACT, IDDEPARTAMENTO, IDPRESENTACIONPROD, USOINTERNO, ESTATUS, CODIGOSAT, IDCATTE, PIEZASXCAJA, IDTIPOPRODUCTO, IDPRODUCTOPADRE, IDPLANTILLA, NOMBREECOMMERCE, COLORDEFILTRO, LINIOPARENTSKU, CONTROLEXISTENCIAECOMMERCE, VENDERSINEXISTENCIAECOMMERCE, DESTACADOECOMMERCE,PRECIOXVOLUMEN,VIAJE, IDCONDICION, GARANTIA, ALTOPAQUETE, ANCHOPAQUETE, LARGOPAQUETE,PESOPAQUETE, CONTENIDOPAQUETE, DESCRIPCION1ECOMMERCE, DESCRIPCION2ECOMMERCE, TAGS, IDCATEGORIACLARO, IDCATEGORIALINIO, IDCATEGORIAWOO, DIMENSIONES, PAISDEPRODUCCION, LINIOREQUESTID,VENTAECOMMERCE,PRODUCTOPARAVENTACONMASA,PRODUCTOPARAINSUMO,DIASPERMITIDOSDEVOLUCION) VALUES(@IDIVA, @IDGRUPO, @IDMARCA, @IDMODELO, @IDCOLOR, @IDTALLA, @FECHAALTA, @CODIGO, @CODIGO2, @NOMBRE, @TICKET, @COSTO, @PRECIO1, @PRECIO2, @PRECIO3, @PRECIO4, @PRECIO5, @IVA, @EXCENTO, @OFERTAACTIVO, @OFERTAPORC, @OFERTAINICIOF, @OFERTAFINF, @OFERTAINICIOH, @OFERTAFINH, @PESAR, @UBICACION, @ANTIBIOTICO, @LOTE, @IDUMEDIDA, @FCAMBIOP, @UTILIDAD1, @UTILIDAD2, @UTILIDAD3, @UTILIDAD4, @UTILIDAD5, @IDIMPUESTO, @ACTIVO, @NOSERIE, @RETENCION1PORC, @RETENCION2PORC, @RETENCION3PORC, @KIT, @NOFRACCIONES, @DESCMAXIMO, @NOMOSTRAREXIST, @CODIGO3, @CODIGO4, @CODIGO5, @IESPS, @PRECIOXHORA, @PRECIO1INI, @PRECIO1FIN, @PRECIO2INI, @PRECIO2FIN, @PRECIO3INI, @PRECIO3FIN, @PRECIO4INI, @PRECIO4FIN, @PRECIO5INI, @PRECIO5FIN, @FOLIORECETA, @PRESENTACION, @IMAGEN, @CONTROLNOSERIE, @INGREDIENTE, @COMPUESTO, @OFERTAXDIA, @PORCOFERTADIA1, @PORCOFERTADIA2, @PORCOFERTADIA3, @PORCOFERTADIA4, @PORCOFERTADIA5, @PORCOFERTADIA6, @PORCOFERTADIA7, @ULTACT, @IDDEPARTAMENTO, @IDPRESENTACIONPROD, @USOINTERNO, @ESTATUS, @CODIGOSAT, @IDCATTE, @PIEZASXCAJA, @IDTIPOPRODUCTO, @IDPRODUCTOPADRE, @IDPLANTILLA, @NOMBREECOMMERCE, @COLORDEFILTRO, @LINIOPARENTSKU, @CONTROLEXISTENCIAECOMMERCE, @VENDERSINEXISTENCIAECOMMERCE, @DESTACADOECOMMERCE,@PRECIOXVOLUMEN,@VIAJE, @IDCONDICION, @GARANTIA, @ALTOPAQUETE, @ANCHOPAQUETE, @LARGOPAQUETE,@PESOPAQUETE, @CONTENIDOPAQUETE, @DESCRIPCION1ECOMMERCE, @DESCRIPCION2ECOMMERCE, @TAGS, @IDCATEGORIACLARO, @IDCATEGORIALINIO, @IDCATEGORIAWOO, @DIMENSIONES, @PAISDEPRODUCCION, @LINIOREQUESTID,@VENTAECOMMERCE,@PRODUCTOPARAVENTACONMASA,@PRODUCTOPARAINSUMO,@DIASPERMITIDOSDEVOLUCION); SELECT SCOPE_IDENTITY()", conn);
                        // ToSql adds a parameter for every placeholder here. If a column is added
                        // to this statement without a matching line in ToSql, execution fails for
                        // a parameter that was not supplied.
                        ToSql(item, ref qry);
                        conn.Open();
                        retVal = Convert.ToInt32(qry.ExecuteScalar());
                    }
                    else
                    {
                        // Every column is overwritten from item. Properties left null on the
                        // object become NULL in the row, and empty strings do too. Updating a
                        // product safely means loading it first, for example with Get, changing
                        // it, and saving it back, not saving a partly filled Producto.
                        SqlCommand qry = new SqlCommand("UPDATE TBAPRODUCTO SET IDIVA=@IDIVA,IDGRUPO=@IDGRUPO,IDMARCA=@IDMARCA,IDMODELO=@IDMODELO,IDCOLOR=@IDCOLOR,IDTALLA=@IDTALLA,FECHAALTA=@FECHAALTA,CODIGO=@CODIGO,CODIGO2=@CODIGO2,NOMBRE=@NOMBRE,TICKET=@TICKET,COSTO=@COSTO,PRECIO1=@PRECIO1,PRECIO2=@PRECIO2,PRECIO3=@PRECIO3,PRECIO4=@PRECIO4,PRECIO5=@PRECIO5,IVA=@IVA,EXCENTO=@EXCENTO,OFERTAACTIVO=@OFERTAACTIVO,OFERTAPORC=@OFERTAPORC,OFERTAINICIOF=@OFERTAINICIOF,OFERTAFINF=@OFERTAFINF,OFERTAINICIOH=@OFERTAINICIOH,OFERTAFINH=@OFERTAFINH,PESAR=@PESAR,UBICACION=@UBICACION,ANTIBIOTICO=@ANTIBIOTICO,LOTE=@LOTE,IDUMEDIDA=@IDUMEDIDA,FCAMBIOP=@FCAMBIOP,UTILIDAD1=@UTILIDAD1,UTILIDAD2=@UTILIDAD2,UTILIDAD3=@UTILIDAD3,UTILIDAD4=@UTILIDAD4,UTILIDAD5=@UTILIDAD5,IDIMPUESTO=@IDIMPUESTO,ACTIVO=@ACTIVO,NOSERIE=@NOSERIE,RETENCION1PORC=@RETENCION1PORC,RETENCION2PORC=@RETENCION2PORC,RETENCION3PORC=@RETENCION3PORC,KIT=@KIT,NOFRACCIONES=@NOFRACCIONES,DESCMAXIMO=@DESCMAXIMO,NOMOSTRAREXIST=@NOMOSTRAREXIST,CODIGO3=@CODIGO3,CODIGO4=@CODIGO4,CODIGO5=@CODIGO5,IESPS=@IESPS,PRECIOXHORA=@PRECIOXHORA,PRECIO1INI=@PRECIO1INI,PRECIO1FIN=@PRECIO1FIN,PRECIO2INI=@PRECIO2INI,PRECIO2FIN=@PRECIO2FIN,PRECIO3INI=@PRECIO3INI,PRECIO3FIN=@PRECIO3FIN,PRECIO4INI=@PRECIO4INI,PRECIO4FIN=@PRECIO4FIN,PRECIO5INI=@PRECIO5INI,PRECIO5FIN=@PRECIO5FIN,FOLIORECETA=@FOLIORECETA,PRESENTACION=@PRESENTACION,IMAGEN=@IMAGEN,CONTROLNOSERIE=@CONTROLNOSERIE,INGREDIENTE=@INGREDIENTE,COMPUESTO=@COMPUESTO,OFERTAXDIA=@OFERTAXDIA,PORCOFERTADIA1=@PORCOFERTADIA1,PORCOFERTADIA2=@PORCOFERTADIA2,PORCOFERTADIA3=@PORCOFERTADIA3,PORCOFERTADIA4=@PORCOFERTADIA4,PORCOFERTADIA5=@PORCOFERTADIA5,PORCOFERTADIA6=@PORCOFERTADIA6,PORCOFERTADIA7=@PORCOFERTADIA7,ULTACT=@ULTACT,IDDEPARTAMENTO=@IDDEPARTAMENTO,IDPRESENTACIONPROD=@IDPRESENTACIONPROD,USOINTERNO=@USOINTERNO,ESTATUS=@ESTATUS,CODIGOSAT=@CODIGOSAT,IDCATTE=@IDCATTE,PIEZASXCAJA=@PIEZASXCAJA,IDTIPOPRODUCTO=@IDTIPOPRODUCTO,IDPRODUCTOPADRE=@IDPRODUCTOPADRE,IDPLANTILLA=@IDPLANTILLA,NOMBREECOMMERCE=@NOMBREECOMMERCE,COLORDEFILTRO=@COLORDEFILTRO,LINIOPARENTSKU=@LINIOPARENTSKU,CONTROLEXISTENCIAECOMMERCE=@CONTROLEXISTENCIAECOMMERCE,VENDERSINEXISTENCIAECOMMERCE=@VENDERSINEXISTENCIAECOMMERCE,DESTACADOECOMMERCE=@DESTACADOECOMMERCE,PRECIOXVOLUMEN=@PRECIOXVOLUMEN,VIAJE=@VIAJE,IDCONDICION=@IDCONDICION,GARANTIA=@GARANTIA,ALTOPAQUETE=@ALTOPAQUETE,ANCHOPAQUETE=@ANCHOPAQUETE,LARGOPAQUETE=@LARGOPAQUETE,PESOPAQUETE=@PESOPAQUETE,CONTENIDOPAQUETE=@CONTENIDOPAQUETE,DESCRIPCION1ECOMMERCE=@DESCRIPCION1ECOMMERCE,DESCRIPCION2ECOMMERCE=@DESCRIPCION2ECOMMERCE,TAGS=@TAGS,IDCATEGORIACLARO=@IDCATEGORIACLARO,IDCATEGORIALINIO=@IDCATEGORIALINIO,IDCATEGORIAWOO=@IDCATEGORIAWOO,DIMENSIONES=@DIMENSIONES,PAISDEPRODUCCION=@PAISDEPRODUCCION,LINIOREQUESTID=@LINIOREQUESTID,VENTAECOMMERCE=@VENTAECOMMERCE,PRODUCTOPARAVENTACONMASA=@PRODUCTOPARAVENTACONMASA, PRODUCTOPARAINSUMO=@PRODUCTOPARAINSUMO,DIASPERMITIDOSDEVOLUCION=@DIASPERMITIDOSDEVOLUCION WHERE IDPRODUCTO = @IDPRODUCTO", conn);
                        // @IDPRODUCTO is added here because ToSql never adds it. The insert path
                        // does not use it, since the identity column generates the id.
                        qry.Parameters.AddWithValue("@IDPRODUCTO", item.IDPRODUCTO);
                        ToSql(item, ref qry);
                        conn.Open();
                        retVal = qry.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return retVal;
        }

        /// <summary>
        /// Removes the product row and returns the number of rows deleted, 0 when no row has the
        /// id. It does not check kardex, sales, purchases or movements. DeleteProducto does that
        /// check before calling it.
        /// </summary>
        public static int Delete(int id, string connString)
        {
            int retVal = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("DELETE FROM TBAPRODUCTO WHERE IDPRODUCTO = @IDPRODUCTO", conn);
                    qry.Parameters.AddWithValue("@IDPRODUCTO", id);
                    conn.Open();
                    retVal = qry.ExecuteNonQuery();
                }
            }
            catch (SqlException ex)
            {
                throw ex;
            }
            return retVal;
        }

        /// <summary>
        /// Detaches all products from a department by setting IDDEPARTAMENTO to NULL wherever it
        /// equals id, and returns how many products changed. Those products then drop out of
        /// department filters such as UpdateDiasPermitidosDevolucionByDepartamento and the
        /// IDDEPARTAMENTO IN (...) clauses of the DataTable reports.
        /// </summary>
        public static int UpdateDepa(int id, string connString)
        {
            int retVal = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("UPDATE TBAPRODUCTO SET IDDEPARTAMENTO= NULL WHERE IDDEPARTAMENTO= @IDDEPARTAMENTO", conn);
                    qry.Parameters.AddWithValue("@IDDEPARTAMENTO", id);
                    conn.Open();
                    retVal = qry.ExecuteNonQuery();
                }
            }
            catch (SqlException ex)
            {
                throw ex;
            }
            return retVal;
        }

        /// <summary>
        /// Same detach pattern for IDGRUPO. The affected products no longer appear in
        /// GetAllByGrupoId, and UpdateDiasPermitidosDevolucionByGrupo no longer reaches them.
        /// </summary>
        public static int UpdateGurpo(int id, string connString)
        {
            int retVal = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("UPDATE TBAPRODUCTO SET IDGRUPO= NULL WHERE IDGRUPO= @IDGRUPO", conn);
                    qry.Parameters.AddWithValue("@IDGRUPO", id);
                    conn.Open();
                    retVal = qry.ExecuteNonQuery();
                }
            }
            catch (SqlException ex)
            {
                throw ex;
            }
            return retVal;
        }

        /// <summary>
        /// Same detach pattern for IDMARCA. The affected products fall out of the IDMARCA IN (...)
        /// filters of the DataTable reports, and the brand update of return days no longer reaches
        /// them.
        /// </summary>
        public static int UpdateMarca(int id, string connString)
        {
            int retVal = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("UPDATE TBAPRODUCTO SET IDMARCA= NULL WHERE IDMARCA= @IDMARCA", conn);
                    qry.Parameters.AddWithValue("@IDMARCA", id);
                    conn.Open();
                    retVal = qry.ExecuteNonQuery();
                }
            }
            catch (SqlException ex)
            {
                throw ex;
            }
            return retVal;
        }

        /// <summary>
        /// Same detach pattern for IDMODELO. It returns the number of products whose model was
        /// cleared.
        /// </summary>
        public static int UpdateModelo(int id, string connString)
        {
            int retVal = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("UPDATE TBAPRODUCTO SET IDMODELO= NULL WHERE IDMODELO= @IDMODELO", conn);
                    qry.Parameters.AddWithValue("@IDMODELO", id);
                    conn.Open();
                    retVal = qry.ExecuteNonQuery();
                }
            }
            catch (SqlException ex)
            {
                throw ex;
            }
            return retVal;
        }

        /// <summary>
        /// Same detach pattern for IDTALLA. It returns the number of products whose size was
        /// cleared.
        /// </summary>
        public static int UpdateTalla(int id, string connString)
        {
            int retVal = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("UPDATE TBAPRODUCTO SET IDTALLA= NULL WHERE IDTALLA= @IDTALLA", conn);
                    qry.Parameters.AddWithValue("@IDTALLA", id);
                    conn.Open();
                    retVal = qry.ExecuteNonQuery();
                }
            }
            catch (SqlException ex)
            {
                throw ex;
            }
            return retVal;
        }

        /// <summary>
        /// Same detach pattern for IDCOLOR. Products cleared this way sort first in
        /// GetVariacionesByProductoId, because that query orders by IDCOLOR ascending and SQL
        /// Server puts NULL first.
        /// </summary>
        public static int UpdateColor(int id, string connString)
        {
            int retVal = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("UPDATE TBAPRODUCTO SET IDCOLOR= NULL WHERE IDCOLOR= @IDCOLOR", conn);
                    qry.Parameters.AddWithValue("@IDCOLOR", id);
                    conn.Open();
                    retVal = qry.ExecuteNonQuery();
                }
            }
            catch (SqlException ex)
            {
                throw ex;
            }
            return retVal;
        }

        /// <summary>
        /// Same detach pattern for IDUMEDIDA. In GetAll the LEFT JOIN to TBAUMEDIDA then finds no
        /// match, and UNIDADDEMEDIDA comes back null.
        /// </summary>
        public static int UpdateUmedida(int id, string connString)
        {
            int retVal = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("UPDATE TBAPRODUCTO SET IDUMEDIDA= NULL WHERE IDUMEDIDA= @IDUMEDIDA", conn);
                    qry.Parameters.AddWithValue("@IDUMEDIDA", id);
                    conn.Open();
                    retVal = qry.ExecuteNonQuery();
                }
            }
            catch (SqlException ex)
            {
                throw ex;
            }
            return retVal;
        }

        /// <summary>
        /// Rewrites the variation-related columns of one product: parent link, CODIGO, CODIGO2
        /// (taken from sku), PRECIO1, template, product type and filter color. Other columns are
        /// left as they are. Returns the number of rows affected, 0 when variacionId matches
        /// nothing.
        /// </summary>
        public static int UpdateVariacion(int variacionId, int? productoPadreId, string codigo, string sku, decimal precio1, int plantillaId, int tipoProductoId, string colorFiltro, string connString)
        {
            int retVal = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("UPDATE TBAPRODUCTO SET IDPRODUCTOPADRE = @IDPRODUCTOPADRE, CODIGO = @CODIGO, CODIGO2 = @CODIGO2, PRECIO1 = @PRECIO1, IDPLANTILLA=@IDPLANTILLA, IDTIPOPRODUCTO=@IDTIPOPRODUCTO, COLORDEFILTRO = @COLORDEFILTRO WHERE IDPRODUCTO = @IDPRODUCTO", conn);
                    qry.Parameters.AddWithValue("@IDPRODUCTO", variacionId);
                    // A null parent id is written as NULL. GetVariacionesByProductoId then no
                    // longer lists this product under any parent.
                    if (productoPadreId.HasValue)
                    {
                        qry.Parameters.AddWithValue("@IDPRODUCTOPADRE", productoPadreId);
                    }
                    else
                    {
                        qry.Parameters.AddWithValue("@IDPRODUCTOPADRE", DBNull.Value);
                    }
                    // Empty strings are stored as NULL, the same rule ToSql applies. An empty code
                    // therefore clears the column instead of writing ''.
                    if (String.IsNullOrEmpty(codigo))
                    {
                        qry.Parameters.AddWithValue("@CODIGO", DBNull.Value);
                    }
                    else
                    {
                        qry.Parameters.AddWithValue("@CODIGO", codigo);
                    }
                    if (String.IsNullOrEmpty(sku))
                    {
                        qry.Parameters.AddWithValue("@CODIGO2", DBNull.Value);
                    }
                    else
                    {
                        qry.Parameters.AddWithValue("@CODIGO2", sku);
                    }
                    if (String.IsNullOrEmpty(colorFiltro))
                    {
                        qry.Parameters.AddWithValue("@COLORDEFILTRO", DBNull.Value);
                    }
                    else
                    {
                        qry.Parameters.AddWithValue("@COLORDEFILTRO", colorFiltro);
                    }

                    // precio1, plantillaId and tipoProductoId are non-nullable arguments and are
                    // always written. A value of 0 is stored as 0, never as NULL.
                    qry.Parameters.AddWithValue("@PRECIO1", precio1);

                    qry.Parameters.AddWithValue("@IDPLANTILLA", plantillaId);
                    qry.Parameters.AddWithValue("@IDTIPOPRODUCTO", tipoProductoId);
                    conn.Open();
                    retVal = qry.ExecuteNonQuery();
                }
            }
            catch (SqlException ex)
            {
                throw ex;
            }
            return retVal;
        }

        public static int UpdatePresentacion(int id, string connString)
        {
            int retVal = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("UPDATE TBAPRODUCTO SET IDPRESENTACIONPROD= NULL WHERE IDPRESENTACIONPROD= @IDPRESENTACIONPROD", conn);
                    qry.Parameters.AddWithValue("@IDPRESENTACIONPROD", id);
                    conn.Open();
                    retVal = qry.ExecuteNonQuery();
                }
            }
            catch (SqlException ex)
            {
                throw ex;
            }
            return retVal;
        }        

        /// <summary>
        /// Soft-deactivates one product by setting ACTIVO and ESTATUS to 0. The default esActivo =
        /// -1 filters in the list methods then exclude it. DeleteProducto takes this path when
        /// other records still reference the product.
        /// </summary>
        public static int UpdateProdActivo(int id, string connString)
        {
            int retVal = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("UPDATE TBAPRODUCTO SET ACTIVO = 0, ESTATUS = 0 WHERE IDPRODUCTO = @IDPRODUCTO", conn);
                    qry.Parameters.AddWithValue("@IDPRODUCTO", id);
                    conn.Open();
                    retVal = qry.ExecuteNonQuery();
                }
            }
            catch (SqlException ex)
            {
                throw ex;
            }
            return retVal;
        }

        /// <summary>
        /// Reverses UpdateProdActivo by restoring ACTIVO = -1 and ESTATUS = 1, so the product
        /// reappears in the default listings.
        /// </summary>
        public static int UpdateActivarProd(int id, string connString)
        {
            int retVal = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("UPDATE TBAPRODUCTO SET ACTIVO = -1, ESTATUS = 1 WHERE IDPRODUCTO = @IDPRODUCTO", conn);
                    qry.Parameters.AddWithValue("@IDPRODUCTO", id);
                    conn.Open();
                    retVal = qry.ExecuteNonQuery();
                }
            }
            catch (SqlException ex)
            {
                throw ex;
            }
            return retVal;
        }

        /// <summary>
        /// Sets the LINIOPARENTSKU bit of one product from isParentSku. ToEntity reads it back with
        /// bool.Parse. Returns rows affected.
        /// </summary>
        public static int UpdateParentSku(int id, bool isParentSku, string connString)
        {
            int retVal = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("UPDATE TBAPRODUCTO SET LINIOPARENTSKU=@LINIOPARENTSKU WHERE IDPRODUCTO = @IDPRODUCTO", conn);
                    qry.Parameters.AddWithValue("@IDPRODUCTO", id);
                    qry.Parameters.AddWithValue("@LINIOPARENTSKU", isParentSku);
                    conn.Open();
                    retVal = qry.ExecuteNonQuery();
                }
            }
            catch (SqlException ex)
            {
                throw ex;
            }
            return retVal;
        }

        /// <summary>
        /// Deletes a product when nothing references it and deactivates it otherwise. Returns the
        /// number of referencing rows found.
        /// </summary>
        public static int DeleteProducto(int id, string connString)
        {
            int retVal = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // Each lookup below is passed connString, not conn. The reference counts are
                    // therefore gathered outside this using block's connection.
                    KardexSql ksql = new KardexSql(connString);
                    List<Kardex> kdx = ksql.GetAllByProductoId(id);
                    List<AlmacenMovimientoDetalle> alm = AlmacenMovimientoDetalleSql.GetByIdProducto(id, connString, false);
                    List<VentaArticulo> ven = VentaArticuloSql.GetAllByProductoId(id, connString, false);
                    List<CompraDetalle> comp = CompraDetalleSql.GetAllByProductoId(id, connString, false);

                    // The result counts referencing rows, not deleted rows. Example: 2 kardex rows
                    // and 1 sale line give 3, so the product is deactivated and 3 is returned. A
                    // return of 0 means the product was deleted.
                    retVal = alm.Count + kdx.Count + ven.Count + comp.Count;

                    // Only a product with no movement, kardex, sale or purchase records is removed
                    // outright. The product row goes first and its existencia rows second, in
                    // separate calls that do not share a transaction.
                    if (retVal == 0)
                    {
                        Delete(id, connString);
                        ExistenciaSql.DeleteByProducto(id, connString);
                    }
                    else
                    {
                        // When references exist the row stays, so those records still resolve
                        // their product, and only ACTIVO and ESTATUS change.
                        UpdateProdActivo(id, connString);
                    }
                }
            }
            catch (SqlException ex)
            {
                throw ex;
            }
            return retVal;
        }

        /// <summary>
        /// Returns CODIGO, CODIGO2, NOMBRE and NOMBREECOMMERCE for products not sold online
        /// (VENTAECOMMERCE = 0) as a DataTable. The result can be narrowed by comma-separated
        /// department, group and brand id lists, where an empty string means no filter on that
        /// dimension. Any exception is written to the console and the table is returned as far as
        /// it was loaded, so a failure reaches the caller as an empty table.
        /// </summary>
        public static DataTable GetProductosEcommerceInactivos(string IdDepartamento, string IdGrupo, string IdMarca, string connString, bool RalveTiaEsActivo = true)
        {
            DataTable dt = new DataTable();
            try
            {
                // The lists end up inside IN (...) text, so each is first rebuilt from its integer
                // parts by ToSafeIdList. Example: "4, 9" becomes "4,9", while "x" becomes "NULL",
                // which makes IN (NULL) match nothing.
                IdDepartamento = ToSafeIdList(IdDepartamento);
                IdGrupo = ToSafeIdList(IdGrupo);
                IdMarca = ToSafeIdList(IdMarca);

                SqlConnection myconn = new SqlConnection(connString);
                myconn.Open();
                string queryString;

                // Branching is on two levels: first whether a department list is given, then four
                // group/brand cases (only group, only brand, neither, both). Each case builds the
                // same select plus the matching IN clauses. Example: no department, group "1,2"
                // and empty brand add " AND IDGRUPO IN (1,2)".
                if (IdDepartamento == "")
                {
                    if (IdMarca == "" && IdGrupo != "")
                    {
                        queryString = "SELECT CODIGO,CODIGO2, NOMBRE, NOMBREECOMMERCE FROM TBAPRODUCTO WHERE VENTAECOMMERCE = 0 AND IDGRUPO IN (" + IdGrupo + ")";
                        SqlCommand qry = new SqlCommand(queryString, myconn);
                        // DataTable.Load reads the whole result set before the connection is
                        // closed on the next line, so the table stays usable afterwards.
                        dt.Load(qry.ExecuteReader());
                        myconn.Close();
                    }
                    else if (IdGrupo == "" && IdMarca != "")
                    {
                        queryString = "SELECT CODIGO,CODIGO2, NOMBRE, NOMBREECOMMERCE FROM TBAPRODUCTO WHERE VENTAECOMMERCE = 0 AND IDMARCA IN (" + IdMarca + ")";
                        SqlCommand qry = new SqlCommand(queryString, myconn);
                        dt.Load(qry.ExecuteReader());
                        myconn.Close();
                    }
                    else if (IdGrupo == "" && IdMarca == "")
                    {
                        queryString = "SELECT CODIGO,CODIGO2, NOMBRE, NOMBREECOMMERCE FROM TBAPRODUCTO WHERE VENTAECOMMERCE = 0";
                        SqlCommand qry = new SqlCommand(queryString, myconn);
                        dt.Load(qry.ExecuteReader());
                        myconn.Close();
                    }
                    else
                    {
                        queryString = "SELECT CODIGO,CODIGO2, NOMBRE, NOMBREECOMMERCE FROM TBAPRODUCTO WHERE VENTAECOMMERCE = 0 AND IDGRUPO IN (" + IdGrupo + ") AND IDMARCA IN (" + IdMarca + ")";
                        SqlCommand qry = new SqlCommand(queryString, myconn);
                        dt.Load(qry.ExecuteReader());
                        myconn.Close();
                    }
                }
                else
                {
                    if (IdMarca == "" && IdGrupo != "")
                    {
                        queryString = "SELECT CODIGO,CODIGO2, NOMBRE, NOMBREECOMMERCE FROM TBAPRODUCTO WHERE VENTAECOMMERCE = 0 AND IDGRUPO IN (" + IdGrupo + ") AND IDDEPARTAMENTO IN (" + IdDepartamento + ")";
                        SqlCommand qry = new SqlCommand(queryString, myconn);
                        dt.Load(qry.ExecuteReader());
                        myconn.Close();
                    }
                    else if (IdGrupo == "" && IdMarca != "")
                    {
                        queryString = "SELECT CODIGO,CODIGO2, NOMBRE, NOMBREECOMMERCE FROM TBAPRODUCTO WHERE VENTAECOMMERCE = 0 AND IDMARCA IN (" + IdMarca + ") AND IDDEPARTAMENTO IN (" + IdDepartamento + ")";
                        SqlCommand qry = new SqlCommand(queryString, myconn);
                        dt.Load(qry.ExecuteReader());
                        myconn.Close();
                    }
                    else if (IdGrupo == "" && IdMarca == "")
                    {
                        queryString = "SELECT CODIGO,CODIGO2, NOMBRE, NOMBREECOMMERCE FROM TBAPRODUCTO WHERE VENTAECOMMERCE = 0 AND IDDEPARTAMENTO IN (" + IdDepartamento + ")";
                        SqlCommand qry = new SqlCommand(queryString, myconn);
                        dt.Load(qry.ExecuteReader());
                        myconn.Close();
                    }
                    else
                    {
                        queryString = "SELECT CODIGO,CODIGO2, NOMBRE, NOMBREECOMMERCE FROM TBAPRODUCTO WHERE VENTAECOMMERCE = 0 AND IDGRUPO IN (" + IdGrupo + ") AND IDMARCA IN (" + IdMarca + ") AND IDDEPARTAMENTO IN (" + IdDepartamento + ")";
                        SqlCommand qry = new SqlCommand(queryString, myconn);
                        dt.Load(qry.ExecuteReader());
                        myconn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.Write(ex.Message);
            }

            return dt;
        }

        /// <summary>
        /// Same department/group/brand filter scheme as GetProductosEcommerceInactivos, but for
        /// products sold online (VENTAECOMMERCE = 1) that have no TBAIMAGEN row with IDTIPOIMAGEN =
        /// 2. Errors are handled the same way, by printing and returning the table.
        /// </summary>
        public static DataTable GetProductosEcommerceActivosSinImagen(string IdDepartamento, string IdGrupo, string IdMarca, string connString, bool RalveTiaEsActivo = true)
        {
            DataTable dt = new DataTable();
            try
            {
                IdDepartamento = ToSafeIdList(IdDepartamento);
                IdGrupo = ToSafeIdList(IdGrupo);
                IdMarca = ToSafeIdList(IdMarca);

                SqlConnection myconn = new SqlConnection(connString);
                myconn.Open();
                string queryString;

                if (IdDepartamento == "")
                {
                    if (IdMarca == "" && IdGrupo != "")
                    {
                        // Only image type 2 is tested. A product whose images are all of other
                        // types still counts as lacking an image here.
                        queryString = "SELECT CODIGO, CODIGO2, TBAPRODUCTO.NOMBRE, TBAPRODUCTO.NOMBREECOMMERCE FROM TBAPRODUCTO WHERE TBAPRODUCTO.VENTAECOMMERCE = 1 AND IDPRODUCTO NOT IN (SELECT IDPRODUCTO FROM TBAIMAGEN WHERE IDTIPOIMAGEN = 2) AND IDGRUPO IN (" + IdGrupo + ")";
                        SqlCommand qry = new SqlCommand(queryString, myconn);
                        dt.Load(qry.ExecuteReader());
                        myconn.Close();
                    }
                    else if (IdGrupo == "" && IdMarca != "")
                    {
                        queryString = "SELECT CODIGO, CODIGO2, TBAPRODUCTO.NOMBRE, TBAPRODUCTO.NOMBREECOMMERCE FROM TBAPRODUCTO WHERE TBAPRODUCTO.VENTAECOMMERCE = 1 AND IDPRODUCTO NOT IN (SELECT IDPRODUCTO FROM TBAIMAGEN WHERE IDTIPOIMAGEN = 2) AND IDMARCA IN (" + IdMarca + ")";
                        SqlCommand qry = new SqlCommand(queryString, myconn);
                        dt.Load(qry.ExecuteReader());
                        myconn.Close();
                    }
                    else if (IdGrupo == "" && IdMarca == "")
                    {
                        queryString = "SELECT CODIGO, CODIGO2, TBAPRODUCTO.NOMBRE, TBAPRODUCTO.NOMBREECOMMERCE FROM TBAPRODUCTO WHERE TBAPRODUCTO.VENTAECOMMERCE = 1 AND IDPRODUCTO NOT IN (SELECT IDPRODUCTO FROM TBAIMAGEN WHERE IDTIPOIMAGEN = 2) ";
                        SqlCommand qry = new SqlCommand(queryString, myconn);
                        dt.Load(qry.ExecuteReader());
                        myconn.Close();
                    }
                    else
                    {
                        queryString = "SELECT CODIGO, CODIGO2, TBAPRODUCTO.NOMBRE, TBAPRODUCTO.NOMBREECOMMERCE FROM TBAPRODUCTO WHERE TBAPRODUCTO.VENTAECOMMERCE = 1 AND IDPRODUCTO NOT IN (SELECT IDPRODUCTO FROM TBAIMAGEN WHERE IDTIPOIMAGEN = 2) AND IDGRUPO IN (" + IdGrupo + ") AND IDMARCA IN (" + IdMarca + ")";
                        SqlCommand qry = new SqlCommand(queryString, myconn);
                        dt.Load(qry.ExecuteReader());
                        myconn.Close();
                    }
                }
                else
                {
                    if (IdMarca == "" && IdGrupo != "")
                    {
                        queryString = "SELECT CODIGO, CODIGO2, TBAPRODUCTO.NOMBRE, TBAPRODUCTO.NOMBREECOMMERCE FROM TBAPRODUCTO WHERE TBAPRODUCTO.VENTAECOMMERCE = 1 AND IDPRODUCTO NOT IN (SELECT IDPRODUCTO FROM TBAIMAGEN WHERE IDTIPOIMAGEN = 2) AND IDGRUPO IN (" + IdGrupo + ") AND IDDEPARTAMENTO IN (" + IdDepartamento + ")";
                        SqlCommand qry = new SqlCommand(queryString, myconn);
                        dt.Load(qry.ExecuteReader());
                        myconn.Close();
                    }
                    else if (IdGrupo == "" && IdMarca != "")
                    {
                        queryString = "SELECT CODIGO, CODIGO2, TBAPRODUCTO.NOMBRE, TBAPRODUCTO.NOMBREECOMMERCE FROM TBAPRODUCTO WHERE TBAPRODUCTO.VENTAECOMMERCE = 1 AND IDPRODUCTO NOT IN (SELECT IDPRODUCTO FROM TBAIMAGEN WHERE IDTIPOIMAGEN = 2) AND IDMARCA IN (" + IdMarca + ") AND IDDEPARTAMENTO IN (" + IdDepartamento + ")";
                        SqlCommand qry = new SqlCommand(queryString, myconn);
                        dt.Load(qry.ExecuteReader());
                        myconn.Close();
                    }
                    else if (IdGrupo == "" && IdMarca == "")
                    {
                        queryString = "SELECT CODIGO, CODIGO2, TBAPRODUCTO.NOMBRE, TBAPRODUCTO.NOMBREECOMMERCE FROM TBAPRODUCTO WHERE TBAPRODUCTO.VENTAECOMMERCE = 1 AND IDPRODUCTO NOT IN (SELECT IDPRODUCTO FROM TBAIMAGEN WHERE IDTIPOIMAGEN = 2) AND IDDEPARTAMENTO IN (" + IdDepartamento + ")";
                        SqlCommand qry = new SqlCommand(queryString, myconn);
                        dt.Load(qry.ExecuteReader());
                        myconn.Close();
                    }
                    else
                    {
                        queryString = "SELECT CODIGO, CODIGO2, TBAPRODUCTO.NOMBRE, TBAPRODUCTO.NOMBREECOMMERCE FROM TBAPRODUCTO WHERE TBAPRODUCTO.VENTAECOMMERCE = 1 AND IDPRODUCTO NOT IN (SELECT IDPRODUCTO FROM TBAIMAGEN WHERE IDTIPOIMAGEN = 2) AND IDGRUPO IN (" + IdGrupo + ") AND IDMARCA IN (" + IdMarca + ") AND IDDEPARTAMENTO IN (" + IdDepartamento + ")";
                        SqlCommand qry = new SqlCommand(queryString, myconn);
                        dt.Load(qry.ExecuteReader());
                        myconn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.Write(ex.Message);
            }

            return dt;
        }

        /// <summary>
        /// Lists online products with zero stock in one branch, using the same
        /// department/group/brand scheme. ProductosConImagen picks between products that have a
        /// type-2 image (value 1) and products that do not (any other value, including null).
        /// </summary>
        public static DataTable GetProductosEcommerceActivosSinExistencia(int? IdSucursal, string IdDepartamento, string IdGrupo, string IdMarca, int? ProductosConImagen, string connString, bool RalveTiaEsActivo = true)
        {
            DataTable dt = new DataTable();
            try
            {
                IdDepartamento = ToSafeIdList(IdDepartamento);
                IdGrupo = ToSafeIdList(IdGrupo);
                IdMarca = ToSafeIdList(IdMarca);

                SqlConnection myconn = new SqlConnection(connString);
                myconn.Open();
                string queryString;

                if (IdDepartamento == "")
                {
                    if (IdMarca == "" && IdGrupo != "")
                    {
                        if (ProductosConImagen == 1)
                        {
                            // The existencia join is limited to @IDSUCURSAL both in its ON clause
                            // and in WHERE, so only that branch's stock rows take part. Because
                            // the join is INNER, a product without an existencia row for the
                            // branch is not listed. EXISTENCIA = 0 excludes both negative and
                            // positive stock.
                            queryString = "SELECT CODIGO, CODIGO2, TBAPRODUCTO.NOMBRE, TBAPRODUCTO.NOMBREECOMMERCE FROM TBAPRODUCTO INNER JOIN TBAEXISTENCIA ON TBAEXISTENCIA.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO AND TBAEXISTENCIA.IdSucursal = @IDSUCURSAL WHERE TBAPRODUCTO.VENTAECOMMERCE = 1 AND TBAPRODUCTO.IDPRODUCTO IN (SELECT IDPRODUCTO FROM TBAIMAGEN WHERE IDTIPOIMAGEN = 2) AND EXISTENCIA = 0 AND TBAEXISTENCIA.IdSucursal = @IDSUCURSAL AND IDGRUPO IN (" + IdGrupo + ")";
                        }
                        else
                        {
                            queryString = "SELECT CODIGO, CODIGO2, TBAPRODUCTO.NOMBRE, TBAPRODUCTO.NOMBREECOMMERCE FROM TBAPRODUCTO INNER JOIN TBAEXISTENCIA ON TBAEXISTENCIA.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO AND TBAEXISTENCIA.IdSucursal = @IDSUCURSAL WHERE TBAPRODUCTO.VENTAECOMMERCE = 1 AND TBAPRODUCTO.IDPRODUCTO NOT IN (SELECT IDPRODUCTO FROM TBAIMAGEN WHERE IDTIPOIMAGEN = 2) AND EXISTENCIA = 0 AND TBAEXISTENCIA.IdSucursal = @IDSUCURSAL AND IDGRUPO IN (" + IdGrupo + ")";
                        }
                        SqlCommand qry = new SqlCommand(queryString, myconn);
                        // Only the branch id is a parameter. The id lists were already placed in
                        // the SQL text.
                        qry.Parameters.AddWithValue("@IDSUCURSAL", IdSucursal);

                        dt.Load(qry.ExecuteReader());
                        myconn.Close();
                    }
                    else if (IdGrupo == "" && IdMarca != "")
                    {
                        if (ProductosConImagen == 1)
                        {
                            queryString = "SELECT CODIGO, CODIGO2, TBAPRODUCTO.NOMBRE, TBAPRODUCTO.NOMBREECOMMERCE FROM TBAPRODUCTO INNER JOIN TBAEXISTENCIA ON TBAEXISTENCIA.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO AND TBAEXISTENCIA.IdSucursal = @IDSUCURSAL WHERE TBAPRODUCTO.VENTAECOMMERCE = 1 AND TBAPRODUCTO.IDPRODUCTO IN (SELECT IDPRODUCTO FROM TBAIMAGEN WHERE IDTIPOIMAGEN = 2) AND EXISTENCIA = 0 AND TBAEXISTENCIA.IdSucursal = @IDSUCURSAL AND IDMARCA IN (" + IdMarca + ")";
                        }
                        else
                        {
                            queryString = "SELECT CODIGO, CODIGO2, TBAPRODUCTO.NOMBRE, TBAPRODUCTO.NOMBREECOMMERCE FROM TBAPRODUCTO INNER JOIN TBAEXISTENCIA ON TBAEXISTENCIA.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO AND TBAEXISTENCIA.IdSucursal = @IDSUCURSAL WHERE TBAPRODUCTO.VENTAECOMMERCE = 1 AND TBAPRODUCTO.IDPRODUCTO NOT IN (SELECT IDPRODUCTO FROM TBAIMAGEN WHERE IDTIPOIMAGEN = 2) AND EXISTENCIA = 0 AND TBAEXISTENCIA.IdSucursal = @IDSUCURSAL AND IDMARCA IN (" + IdMarca + ")";
                        }
                        SqlCommand qry = new SqlCommand(queryString, myconn);
                        qry.Parameters.AddWithValue("@IDSUCURSAL", IdSucursal);

                        dt.Load(qry.ExecuteReader());
                        myconn.Close();
                    }
                    else if (IdGrupo == "" && IdMarca == "")
                    {
                        if (ProductosConImagen == 1)
                        {
                            queryString = "SELECT CODIGO, CODIGO2, TBAPRODUCTO.NOMBRE, TBAPRODUCTO.NOMBREECOMMERCE FROM TBAPRODUCTO INNER JOIN TBAEXISTENCIA ON TBAEXISTENCIA.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO AND TBAEXISTENCIA.IdSucursal = @IDSUCURSAL WHERE TBAPRODUCTO.VENTAECOMMERCE = 1 AND TBAPRODUCTO.IDPRODUCTO IN (SELECT IDPRODUCTO FROM TBAIMAGEN WHERE IDTIPOIMAGEN = 2) AND EXISTENCIA = 0 AND TBAEXISTENCIA.IdSucursal = @IDSUCURSAL";
                        }
                        else
                        {
                            queryString = "SELECT CODIGO, CODIGO2, TBAPRODUCTO.NOMBRE, TBAPRODUCTO.NOMBREECOMMERCE FROM TBAPRODUCTO INNER JOIN TBAEXISTENCIA ON TBAEXISTENCIA.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO AND TBAEXISTENCIA.IdSucursal = @IDSUCURSAL WHERE TBAPRODUCTO.VENTAECOMMERCE = 1 AND TBAPRODUCTO.IDPRODUCTO NOT IN (SELECT IDPRODUCTO FROM TBAIMAGEN WHERE IDTIPOIMAGEN = 2) AND EXISTENCIA = 0 AND TBAEXISTENCIA.IdSucursal = @IDSUCURSAL";
                        }
                        SqlCommand qry = new SqlCommand(queryString, myconn);
                        qry.Parameters.AddWithValue("@IDSUCURSAL", IdSucursal);

                        dt.Load(qry.ExecuteReader());
                        myconn.Close();
                    }
                    else
                    {
                        if (ProductosConImagen == 1)
                        {
                            queryString = "SELECT CODIGO, CODIGO2, TBAPRODUCTO.NOMBRE, TBAPRODUCTO.NOMBREECOMMERCE FROM TBAPRODUCTO INNER JOIN TBAEXISTENCIA ON TBAEXISTENCIA.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO AND TBAEXISTENCIA.IdSucursal = @IDSUCURSAL WHERE TBAPRODUCTO.VENTAECOMMERCE = 1 AND TBAPRODUCTO.IDPRODUCTO IN (SELECT IDPRODUCTO FROM TBAIMAGEN WHERE IDTIPOIMAGEN = 2) AND EXISTENCIA = 0 AND TBAEXISTENCIA.IdSucursal = @IDSUCURSAL AND IDGRUPO IN (" + IdGrupo + ") AND IDMARCA IN (" + IdMarca + ")";
                        }
                        else
                        {
                            queryString = "SELECT CODIGO, CODIGO2, TBAPRODUCTO.NOMBRE, TBAPRODUCTO.NOMBREECOMMERCE FROM TBAPRODUCTO INNER JOIN TBAEXISTENCIA ON TBAEXISTENCIA.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO AND TBAEXISTENCIA.IdSucursal = @IDSUCURSAL WHERE TBAPRODUCTO.VENTAECOMMERCE = 1 AND TBAPRODUCTO.IDPRODUCTO NOT IN (SELECT IDPRODUCTO FROM TBAIMAGEN WHERE IDTIPOIMAGEN = 2) AND EXISTENCIA = 0 AND TBAEXISTENCIA.IdSucursal = @IDSUCURSAL AND IDGRUPO IN (" + IdGrupo + ") AND IDMARCA IN (" + IdMarca + ")";
                        }
                        SqlCommand qry = new SqlCommand(queryString, myconn);
                        qry.Parameters.AddWithValue("@IDSUCURSAL", IdSucursal);

                        dt.Load(qry.ExecuteReader());
                        myconn.Close();
                    }
                }
                else
                {
                    if (IdMarca == "" && IdGrupo != "")
                    {
                        if (ProductosConImagen == 1)
                        {
                            queryString = "SELECT CODIGO, CODIGO2, TBAPRODUCTO.NOMBRE, TBAPRODUCTO.NOMBREECOMMERCE FROM TBAPRODUCTO INNER JOIN TBAEXISTENCIA ON TBAEXISTENCIA.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO AND TBAEXISTENCIA.IdSucursal = @IDSUCURSAL WHERE TBAPRODUCTO.VENTAECOMMERCE = 1 AND TBAPRODUCTO.IDPRODUCTO IN (SELECT IDPRODUCTO FROM TBAIMAGEN WHERE IDTIPOIMAGEN = 2) AND EXISTENCIA = 0 AND TBAEXISTENCIA.IdSucursal = @IDSUCURSAL AND IDGRUPO IN (" + IdGrupo + ") AND IDDEPARTAMENTO IN (" + IdDepartamento + ")";
                        }
                        else
                        {
                            queryString = "SELECT CODIGO, CODIGO2, TBAPRODUCTO.NOMBRE, TBAPRODUCTO.NOMBREECOMMERCE FROM TBAPRODUCTO INNER JOIN TBAEXISTENCIA ON TBAEXISTENCIA.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO AND TBAEXISTENCIA.IdSucursal = @IDSUCURSAL WHERE TBAPRODUCTO.VENTAECOMMERCE = 1 AND TBAPRODUCTO.IDPRODUCTO NOT IN (SELECT IDPRODUCTO FROM TBAIMAGEN WHERE IDTIPOIMAGEN = 2) AND EXISTENCIA = 0 AND TBAEXISTENCIA.IdSucursal = @IDSUCURSAL AND IDGRUPO IN (" + IdGrupo + ") AND IDDEPARTAMENTO IN (" + IdDepartamento + ")";
                        }
                        SqlCommand qry = new SqlCommand(queryString, myconn);
                        qry.Parameters.AddWithValue("@IDSUCURSAL", IdSucursal);

                        dt.Load(qry.ExecuteReader());
                        myconn.Close();
                    }
                    else if (IdGrupo == "" && IdMarca != "")
                    {
                        if (ProductosConImagen == 1)
                        {
                            queryString = "SELECT CODIGO, CODIGO2, TBAPRODUCTO.NOMBRE, TBAPRODUCTO.NOMBREECOMMERCE FROM TBAPRODUCTO INNER JOIN TBAEXISTENCIA ON TBAEXISTENCIA.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO AND TBAEXISTENCIA.IdSucursal = @IDSUCURSAL WHERE TBAPRODUCTO.VENTAECOMMERCE = 1 AND TBAPRODUCTO.IDPRODUCTO IN (SELECT IDPRODUCTO FROM TBAIMAGEN WHERE IDTIPOIMAGEN = 2) AND EXISTENCIA = 0 AND TBAEXISTENCIA.IdSucursal = @IDSUCURSAL AND IDMARCA IN (" + IdMarca + ") AND IDDEPARTAMENTO IN (" + IdDepartamento + ")";
                        }
                        else
                        {
                            queryString = "SELECT CODIGO, CODIGO2, TBAPRODUCTO.NOMBRE, TBAPRODUCTO.NOMBREECOMMERCE FROM TBAPRODUCTO INNER JOIN TBAEXISTENCIA ON TBAEXISTENCIA.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO AND TBAEXISTENCIA.IdSucursal = @IDSUCURSAL WHERE TBAPRODUCTO.VENTAECOMMERCE = 1 AND TBAPRODUCTO.IDPRODUCTO NOT IN (SELECT IDPRODUCTO FROM TBAIMAGEN WHERE IDTIPOIMAGEN = 2) AND EXISTENCIA = 0 AND TBAEXISTENCIA.IdSucursal = @IDSUCURSAL AND IDMARCA IN (" + IdMarca + ") AND IDDEPARTAMENTO IN (" + IdDepartamento + ")";
                        }
                        SqlCommand qry = new SqlCommand(queryString, myconn);
                        qry.Parameters.AddWithValue("@IDSUCURSAL", IdSucursal);

                        dt.Load(qry.ExecuteReader());
                        myconn.Close();
                    }
                    else if (IdGrupo == "" && IdMarca == "")
                    {
                        if (ProductosConImagen == 1)
                        {
                            queryString = "SELECT CODIGO, CODIGO2, TBAPRODUCTO.NOMBRE, TBAPRODUCTO.NOMBREECOMMERCE FROM TBAPRODUCTO INNER JOIN TBAEXISTENCIA ON TBAEXISTENCIA.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO AND TBAEXISTENCIA.IdSucursal = @IDSUCURSAL WHERE TBAPRODUCTO.VENTAECOMMERCE = 1 AND TBAPRODUCTO.IDPRODUCTO IN (SELECT IDPRODUCTO FROM TBAIMAGEN WHERE IDTIPOIMAGEN = 2) AND EXISTENCIA = 0 AND TBAEXISTENCIA.IdSucursal = @IDSUCURSAL AND IDDEPARTAMENTO IN (" + IdDepartamento + ")";
                        }
                        else
                        {
                            queryString = "SELECT CODIGO, CODIGO2, TBAPRODUCTO.NOMBRE, TBAPRODUCTO.NOMBREECOMMERCE FROM TBAPRODUCTO INNER JOIN TBAEXISTENCIA ON TBAEXISTENCIA.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO AND TBAEXISTENCIA.IdSucursal = @IDSUCURSAL WHERE TBAPRODUCTO.VENTAECOMMERCE = 1 AND TBAPRODUCTO.IDPRODUCTO NOT IN (SELECT IDPRODUCTO FROM TBAIMAGEN WHERE IDTIPOIMAGEN = 2) AND EXISTENCIA = 0 AND TBAEXISTENCIA.IdSucursal = @IDSUCURSAL AND IDDEPARTAMENTO IN (" + IdDepartamento + ")";
                        }
                        SqlCommand qry = new SqlCommand(queryString, myconn);
                        qry.Parameters.AddWithValue("@IDSUCURSAL", IdSucursal);

                        dt.Load(qry.ExecuteReader());
                        myconn.Close();
                    }
                    else
                    {
                        if (ProductosConImagen == 1)
                        {
                            queryString = "SELECT CODIGO, CODIGO2, TBAPRODUCTO.NOMBRE, TBAPRODUCTO.NOMBREECOMMERCE FROM TBAPRODUCTO INNER JOIN TBAEXISTENCIA ON TBAEXISTENCIA.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO AND TBAEXISTENCIA.IdSucursal = @IDSUCURSAL WHERE TBAPRODUCTO.VENTAECOMMERCE = 1 AND TBAPRODUCTO.IDPRODUCTO IN (SELECT IDPRODUCTO FROM TBAIMAGEN WHERE IDTIPOIMAGEN = 2) AND EXISTENCIA = 0 AND TBAEXISTENCIA.IdSucursal = @IDSUCURSAL AND IDGRUPO IN (" + IdGrupo + ") AND IDMARCA IN (" + IdMarca + ") AND IDDEPARTAMENTO IN (" + IdDepartamento + ")";
                        }
                        else
                        {
                            queryString = "SELECT CODIGO, CODIGO2, TBAPRODUCTO.NOMBRE, TBAPRODUCTO.NOMBREECOMMERCE FROM TBAPRODUCTO INNER JOIN TBAEXISTENCIA ON TBAEXISTENCIA.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO AND TBAEXISTENCIA.IdSucursal = @IDSUCURSAL WHERE TBAPRODUCTO.VENTAECOMMERCE = 1 AND TBAPRODUCTO.IDPRODUCTO NOT IN (SELECT IDPRODUCTO FROM TBAIMAGEN WHERE IDTIPOIMAGEN = 2) AND EXISTENCIA = 0 AND TBAEXISTENCIA.IdSucursal = @IDSUCURSAL AND IDGRUPO IN (" + IdGrupo + ") AND IDMARCA IN ("+ IdMarca + ") AND IDDEPARTAMENTO IN (" + IdDepartamento + ")";
                        }
                        SqlCommand qry = new SqlCommand(queryString, myconn);
                        qry.Parameters.AddWithValue("@IDSUCURSAL", IdSucursal);

                        dt.Load(qry.ExecuteReader());
                        myconn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.Write(ex.Message);
            }

            return dt;
        }

        /// <summary>
        /// Lists online products that have a type-2 image, returning the RUTAREMOTA column as
        /// IMAGEN, with the same department/group/brand scheme. The TBAIMAGEN join is not limited
        /// by image type. So a product with three image rows of any type appears three times, once
        /// per path.
        /// </summary>
        public static DataTable GetProductosEcommerceActivosImagen(int? IdSucursal, string IdDepartamento, string IdGrupo, string IdMarca, int? ProductosConImagen, string connString, bool RalveTiaEsActivo = true)
        {
            DataTable dt = new DataTable();
            try
            {
                IdDepartamento = ToSafeIdList(IdDepartamento);
                IdGrupo = ToSafeIdList(IdGrupo);
                IdMarca = ToSafeIdList(IdMarca);

                SqlConnection myconn = new SqlConnection(connString);
                myconn.Open();
                string queryString;

                if (IdDepartamento == "")
                {
                    if (IdMarca == "" && IdGrupo != "")
                    {                        
                        // The IN subquery only decides which products qualify. The join supplies
                        // one row per stored image path.
                        queryString = "SELECT CODIGO, CODIGO2, TBAPRODUCTO.NOMBRE, TBAPRODUCTO.NOMBREECOMMERCE, RUTAREMOTA AS IMAGEN FROM TBAPRODUCTO INNER JOIN TBAIMAGEN ON TBAIMAGEN.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO WHERE TBAPRODUCTO.VENTAECOMMERCE = 1 AND TBAPRODUCTO.IDPRODUCTO IN (SELECT IDPRODUCTO FROM TBAIMAGEN WHERE IDTIPOIMAGEN = 2) AND IDGRUPO IN (" + IdGrupo + ")";
                        SqlCommand qry = new SqlCommand(queryString, myconn);

                        dt.Load(qry.ExecuteReader());
                        myconn.Close();
                    }
                    else if (IdGrupo == "" && IdMarca != "")
                    {
                        queryString = "SELECT CODIGO, CODIGO2, TBAPRODUCTO.NOMBRE, TBAPRODUCTO.NOMBREECOMMERCE, RUTAREMOTA AS IMAGEN FROM TBAPRODUCTO INNER JOIN TBAIMAGEN ON TBAIMAGEN.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO WHERE TBAPRODUCTO.VENTAECOMMERCE = 1 AND TBAPRODUCTO.IDPRODUCTO IN (SELECT IDPRODUCTO FROM TBAIMAGEN WHERE IDTIPOIMAGEN = 2) AND IDMARCA IN (" + IdMarca + ")";
                        SqlCommand qry = new SqlCommand(queryString, myconn);

                        dt.Load(qry.ExecuteReader());
                        myconn.Close();
                    }
                    else if (IdGrupo == "" && IdMarca == "")
                    {
                        queryString = "SELECT CODIGO, CODIGO2, TBAPRODUCTO.NOMBRE, TBAPRODUCTO.NOMBREECOMMERCE, RUTAREMOTA AS IMAGEN FROM TBAPRODUCTO INNER JOIN TBAIMAGEN ON TBAIMAGEN.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO WHERE TBAPRODUCTO.VENTAECOMMERCE = 1 AND TBAPRODUCTO.IDPRODUCTO IN (SELECT IDPRODUCTO FROM TBAIMAGEN WHERE IDTIPOIMAGEN = 2)";
                        SqlCommand qry = new SqlCommand(queryString, myconn);

                        dt.Load(qry.ExecuteReader());
                        myconn.Close();
                    }
                    else
                    {
                        queryString = "SELECT CODIGO, CODIGO2, TBAPRODUCTO.NOMBRE, TBAPRODUCTO.NOMBREECOMMERCE, RUTAREMOTA AS IMAGEN FROM TBAPRODUCTO INNER JOIN TBAIMAGEN ON TBAIMAGEN.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO WHERE TBAPRODUCTO.VENTAECOMMERCE = 1 AND TBAPRODUCTO.IDPRODUCTO IN (SELECT IDPRODUCTO FROM TBAIMAGEN WHERE IDTIPOIMAGEN = 2) AND IDGRUPO IN (" + IdGrupo + ") AND IDMARCA IN (" + IdMarca + ")";
                        SqlCommand qry = new SqlCommand(queryString, myconn);

                        dt.Load(qry.ExecuteReader());
                        myconn.Close();
                    }
                }
                else
                {
                    if (IdMarca == "" && IdGrupo != "")
                    {
                        queryString = "SELECT CODIGO, CODIGO2, TBAPRODUCTO.NOMBRE, TBAPRODUCTO.NOMBREECOMMERCE, RUTAREMOTA AS IMAGEN FROM TBAPRODUCTO INNER JOIN TBAIMAGEN ON TBAIMAGEN.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO WHERE TBAPRODUCTO.VENTAECOMMERCE = 1 AND TBAPRODUCTO.IDPRODUCTO IN (SELECT IDPRODUCTO FROM TBAIMAGEN WHERE IDTIPOIMAGEN = 2) AND IDGRUPO IN (" + IdGrupo + ") AND IDDEPARTAMENTO IN (" + IdDepartamento + ")";
                        SqlCommand qry = new SqlCommand(queryString, myconn);

                        dt.Load(qry.ExecuteReader());
                        myconn.Close();
                    }
                    else if (IdGrupo == "" && IdMarca != "")
                    {
                        queryString = "SELECT CODIGO, CODIGO2, TBAPRODUCTO.NOMBRE, TBAPRODUCTO.NOMBREECOMMERCE, RUTAREMOTA AS IMAGEN FROM TBAPRODUCTO INNER JOIN TBAIMAGEN ON TBAIMAGEN.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO WHERE TBAPRODUCTO.VENTAECOMMERCE = 1 AND TBAPRODUCTO.IDPRODUCTO IN (SELECT IDPRODUCTO FROM TBAIMAGEN WHERE IDTIPOIMAGEN = 2) AND IDMARCA IN (" + IdMarca + ") AND IDDEPARTAMENTO IN (" + IdDepartamento + ")";
                        SqlCommand qry = new SqlCommand(queryString, myconn);

                        dt.Load(qry.ExecuteReader());
                        myconn.Close();
                    }
                    else if (IdGrupo == "" && IdMarca == "")
                    {
                        queryString = "SELECT CODIGO, CODIGO2, TBAPRODUCTO.NOMBRE, TBAPRODUCTO.NOMBREECOMMERCE, RUTAREMOTA AS IMAGEN FROM TBAPRODUCTO INNER JOIN TBAIMAGEN ON TBAIMAGEN.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO WHERE TBAPRODUCTO.VENTAECOMMERCE = 1 AND TBAPRODUCTO.IDPRODUCTO IN (SELECT IDPRODUCTO FROM TBAIMAGEN WHERE IDTIPOIMAGEN = 2) AND IDDEPARTAMENTO IN (" + IdDepartamento + ")";
                        SqlCommand qry = new SqlCommand(queryString, myconn);

                        dt.Load(qry.ExecuteReader());
                        myconn.Close();
                    }
                    else
                    {
                        queryString = "SELECT CODIGO, CODIGO2, TBAPRODUCTO.NOMBRE, TBAPRODUCTO.NOMBREECOMMERCE, RUTAREMOTA AS IMAGEN FROM TBAPRODUCTO INNER JOIN TBAIMAGEN ON TBAIMAGEN.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO WHERE TBAPRODUCTO.VENTAECOMMERCE = 1 AND TBAPRODUCTO.IDPRODUCTO IN (SELECT IDPRODUCTO FROM TBAIMAGEN WHERE IDTIPOIMAGEN = 2) AND IDGRUPO IN (" + IdGrupo + ") AND IDMARCA IN (" + IdMarca + ") AND IDDEPARTAMENTO IN (" + IdDepartamento + ")";
                        SqlCommand qry = new SqlCommand(queryString, myconn);

                        dt.Load(qry.ExecuteReader());
                        myconn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.Write(ex.Message);
            }

            return dt;
        }

        /// <summary>
        /// Returns the product flagged PRODUCTOPARAINSUMO = 1, with the full column set, or null if
        /// none is flagged. If several are flagged, the last row read wins, and there is no ORDER
        /// BY to fix which one that is.
        /// </summary>
        public static Producto GetProductoInsumo(string connString)
        {
            try
            {
                Producto producto = null;
                string queryString = string.Empty;
                using (SqlConnection myconn = new SqlConnection(connString))
                {
                    myconn.Open();
                    queryString = "SELECT IDPRODUCTO,IDIVA,IDGRUPO,IDMARCA,IDMODELO,IDCOLOR,IDTALLA,FECHAALTA,CODIGO,CODIGO2,NOMBRE," +
                                                    "TICKET,COSTO,PRECIO1,PRECIO2,PRECIO3,PRECIO4,PRECIO5,IVA,OFERTAACTIVO,OFERTAPORC," +
                                                    "OFERTAINICIOF,OFERTAFINF,OFERTAINICIOH,OFERTAFINH,UBICACION,ANTIBIOTICO,LOTE,IDUMEDIDA,FCAMBIOP," +
                                                    "UTILIDAD1,UTILIDAD2,UTILIDAD3,UTILIDAD4,UTILIDAD5,IDIMPUESTO,ACTIVO,NOSERIE,PESAR,RETENCION1PORC,RETENCION2PORC," +
                                                    "RETENCION3PORC,KIT,EXCENTO,NOFRACCIONES,DESCMAXIMO,NOMOSTRAREXIST,CODIGO3," +
                                                    "CODIGO4,CODIGO5,IESPS,PRECIOXHORA,PRECIO1INI,PRECIO1FIN,PRECIO2INI,PRECIO2FIN,PRECIO3INI,PRECIO3FIN," +
                                                    "PRECIO4INI,PRECIO4FIN,PRECIO5INI,PRECIO5FIN,FOLIORECETA,PRESENTACION,IMAGEN,CONTROLNOSERIE,INGREDIENTE," +
                                                    "COMPUESTO,OFERTAXDIA,PORCOFERTADIA1,PORCOFERTADIA2,PORCOFERTADIA3,PORCOFERTADIA4,PORCOFERTADIA5," +
                                                    "PORCOFERTADIA6,PORCOFERTADIA7,ULTACT,IDDEPARTAMENTO,IDPRESENTACIONPROD,USOINTERNO,ESTATUS,CODIGOSAT,IDCATTE,PIEZASXCAJA,PRECIOXVOLUMEN, VIAJE, IDTIPOPRODUCTO, IDPLANTILLA, IDPRODUCTOPADRE, IDCONDICION, GARANTIA, ALTOPAQUETE, ANCHOPAQUETE, LARGOPAQUETE, PESOPAQUETE, CONTENIDOPAQUETE, DESCRIPCION1ECOMMERCE, DESCRIPCION2ECOMMERCE, NOMBREECOMMERCE, TAGS, IDCATEGORIACLARO, IDCATEGORIALINIO, IDCATEGORIAWOO, DIMENSIONES, PAISDEPRODUCCION, COLORDEFILTRO, LINIOPARENTSKU,LINIOREQUESTID,VENTAECOMMERCE,CONTROLEXISTENCIAECOMMERCE,VENDERSINEXISTENCIAECOMMERCE, DESTACADOECOMMERCE,PRODUCTOPARAVENTACONMASA,PRODUCTOPARAINSUMO,DIASPERMITIDOSDEVOLUCION FROM TBAPRODUCTO WHERE PRODUCTOPARAINSUMO = 1";
                    SqlCommand qry = new SqlCommand(queryString, myconn);
                    SqlDataReader dr = qry.ExecuteReader();
                    while (dr.Read())
                    {
                        producto = ToEntity(dr);
                    }
                    // Returning from inside the using block still closes the connection before
                    // control leaves the method.
                    return producto;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Sets DIASPERMITIDOSDEVOLUCION on every product, since the statement has no WHERE clause,
        /// and returns the number of rows changed, which is the whole catalog's row count.
        /// </summary>
        public static int UpdateDiasPermitidosDevolucion(int diasPermitidosDevolucion, string connString)
        {
            string queryString = string.Empty;
            int retVal = 0;
            try
            {
                using (SqlConnection myconn = new SqlConnection(connString))
                {
                    myconn.Open();
                    queryString = "UPDATE TBAPRODUCTO SET DIASPERMITIDOSDEVOLUCION=@DIASPERMITIDOSDEVOLUCION";

                    SqlCommand qry = new SqlCommand(queryString, myconn);
                    qry.Parameters.AddWithValue("@DIASPERMITIDOSDEVOLUCION", diasPermitidosDevolucion);

                    retVal = qry.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return retVal;
        }

        public static int UpdateDiasPermitidosDevolucionByGrupo(int diasPermitidosDevolucion, int idGrupo, string connString)
        {
            string queryString = string.Empty;
            int retVal = 0;
            try
            {
                using (SqlConnection myconn = new SqlConnection(connString))
                {
                    myconn.Open();
                    queryString = "UPDATE TBAPRODUCTO SET DIASPERMITIDOSDEVOLUCION=@DIASPERMITIDOSDEVOLUCION WHERE IDGRUPO=@IDGRUPO";

                    SqlCommand qry = new SqlCommand(queryString, myconn);
                    qry.Parameters.AddWithValue("@DIASPERMITIDOSDEVOLUCION", diasPermitidosDevolucion);
                    qry.Parameters.AddWithValue("@IDGRUPO", idGrupo);

                    retVal = qry.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return retVal;
        }

        /// <summary>
        /// Same update limited to one department. Products detached by UpdateDepa have a NULL
        /// IDDEPARTAMENTO and are skipped.
        /// </summary>
        public static int UpdateDiasPermitidosDevolucionByDepartamento(int diasPermitidosDevolucion, int idDepartamento, string connString)
        {
            string queryString = string.Empty;
            int retVal = 0;
            try
            {
                using (SqlConnection myconn = new SqlConnection(connString))
                {
                    myconn.Open();
                    queryString = "UPDATE TBAPRODUCTO SET DIASPERMITIDOSDEVOLUCION=@DIASPERMITIDOSDEVOLUCION WHERE IDDEPARTAMENTO=@IDDEPARTAMENTO";

                    SqlCommand qry = new SqlCommand(queryString, myconn);
                    qry.Parameters.AddWithValue("@DIASPERMITIDOSDEVOLUCION", diasPermitidosDevolucion);
                    qry.Parameters.AddWithValue("@IDDEPARTAMENTO", idDepartamento);

                    retVal = qry.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return retVal;
        }

        /// <summary>
        /// Same update limited to one brand. It returns how many products of that brand changed, 0
        /// if the brand has none.
        /// </summary>
        public static int UpdateDiasPermitidosDevolucionByMarca(int diasPermitidosDevolucion, int idMarca, string connString)
        {
            string queryString = string.Empty;
            int retVal = 0;
            try
            {
                using (SqlConnection myconn = new SqlConnection(connString))
                {
                    myconn.Open();
                    queryString = "UPDATE TBAPRODUCTO SET DIASPERMITIDOSDEVOLUCION=@DIASPERMITIDOSDEVOLUCION WHERE IDMARCA=@IDMARCA";

                    SqlCommand qry = new SqlCommand(queryString, myconn);
                    qry.Parameters.AddWithValue("@DIASPERMITIDOSDEVOLUCION", diasPermitidosDevolucion);
                    qry.Parameters.AddWithValue("@IDMARCA", idMarca);

                    retVal = qry.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return retVal;
        }

        /// <summary>
        /// Adds one named parameter for each writable column of item; Save uses it for both INSERT
        /// and UPDATE. Nullable values without a value, and null or empty strings, become
        /// DBNull.Value, because a SqlParameter whose Value is null is not sent and the command
        /// fails for a missing parameter. As a result, an empty string is stored as NULL: CODIGO2 =
        /// "" saves NULL and reads back as null.
        /// </summary>
        private static void ToSql(Producto item, ref SqlCommand qry)
        {
            // The names must match the placeholders in Save's statements exactly. The order does
            // not matter, because SqlClient binds named parameters by name.
            if (item.IDIVA.HasValue) qry.Parameters.AddWithValue("@IDIVA", item.IDIVA); else qry.Parameters.AddWithValue("@IDIVA", DBNull.Value);
            if (item.IDGRUPO.HasValue) qry.Parameters.AddWithValue("@IDGRUPO", item.IDGRUPO); else qry.Parameters.AddWithValue("@IDGRUPO", DBNull.Value);
            if (item.IDMARCA.HasValue) qry.Parameters.AddWithValue("@IDMARCA", item.IDMARCA); else qry.Parameters.AddWithValue("@IDMARCA", DBNull.Value);
            if (item.IDMODELO.HasValue) qry.Parameters.AddWithValue("@IDMODELO", item.IDMODELO); else qry.Parameters.AddWithValue("@IDMODELO", DBNull.Value);
            if (item.IDCOLOR.HasValue) qry.Parameters.AddWithValue("@IDCOLOR", item.IDCOLOR); else qry.Parameters.AddWithValue("@IDCOLOR", DBNull.Value);
            if (item.IDTALLA.HasValue) qry.Parameters.AddWithValue("@IDTALLA", item.IDTALLA); else qry.Parameters.AddWithValue("@IDTALLA", DBNull.Value);
            if (item.FECHAALTA.HasValue) qry.Parameters.AddWithValue("@FECHAALTA", item.FECHAALTA); else qry.Parameters.AddWithValue("@FECHAALTA", DBNull.Value);
            // For strings the test is IsNullOrEmpty, not HasValue. Whitespace-only text such as "
            // " is stored as given.
            if (!String.IsNullOrEmpty(item.CODIGO)) qry.Parameters.AddWithValue("@CODIGO", item.CODIGO); else qry.Parameters.AddWithValue("@CODIGO", DBNull.Value);
            if (!String.IsNullOrEmpty(item.CODIGO2)) qry.Parameters.AddWithValue("@CODIGO2", item.CODIGO2); else qry.Parameters.AddWithValue("@CODIGO2", DBNull.Value);
            if (!String.IsNullOrEmpty(item.NOMBRE)) qry.Parameters.AddWithValue("@NOMBRE", item.NOMBRE); else qry.Parameters.AddWithValue("@NOMBRE", DBNull.Value);
            if (!String.IsNullOrEmpty(item.TICKET)) qry.Parameters.AddWithValue("@TICKET", item.TICKET); else qry.Parameters.AddWithValue("@TICKET", DBNull.Value);
            if (item.COSTO.HasValue) qry.Parameters.AddWithValue("@COSTO", item.COSTO); else qry.Parameters.AddWithValue("@COSTO", DBNull.Value);
            if (item.PRECIO1.HasValue) qry.Parameters.AddWithValue("@PRECIO1", item.PRECIO1); else qry.Parameters.AddWithValue("@PRECIO1", DBNull.Value);
            if (item.PRECIO2.HasValue) qry.Parameters.AddWithValue("@PRECIO2", item.PRECIO2); else qry.Parameters.AddWithValue("@PRECIO2", DBNull.Value);
            if (item.PRECIO3.HasValue) qry.Parameters.AddWithValue("@PRECIO3", item.PRECIO3); else qry.Parameters.AddWithValue("@PRECIO3", DBNull.Value);
            if (item.PRECIO4.HasValue) qry.Parameters.AddWithValue("@PRECIO4", item.PRECIO4); else qry.Parameters.AddWithValue("@PRECIO4", DBNull.Value);
            if (item.PRECIO5.HasValue) qry.Parameters.AddWithValue("@PRECIO5", item.PRECIO5); else qry.Parameters.AddWithValue("@PRECIO5", DBNull.Value);
            if (item.IVA.HasValue) qry.Parameters.AddWithValue("@IVA", item.IVA); else qry.Parameters.AddWithValue("@IVA", DBNull.Value);
            if (item.EXCENTO.HasValue) qry.Parameters.AddWithValue("@EXCENTO", item.EXCENTO); else qry.Parameters.AddWithValue("@EXCENTO", DBNull.Value);
            if (item.OFERTAACTIVO.HasValue) qry.Parameters.AddWithValue("@OFERTAACTIVO", item.OFERTAACTIVO); else qry.Parameters.AddWithValue("@OFERTAACTIVO", DBNull.Value);
            if (item.OFERTAPORC.HasValue) qry.Parameters.AddWithValue("@OFERTAPORC", item.OFERTAPORC); else qry.Parameters.AddWithValue("@OFERTAPORC", DBNull.Value);
            if (item.OFERTAINICIOF.HasValue) qry.Parameters.AddWithValue("@OFERTAINICIOF", item.OFERTAINICIOF); else qry.Parameters.AddWithValue("@OFERTAINICIOF", DBNull.Value);
            if (item.OFERTAFINF.HasValue) qry.Parameters.AddWithValue("@OFERTAFINF", item.OFERTAFINF); else qry.Parameters.AddWithValue("@OFERTAFINF", DBNull.Value);
            if (item.OFERTAINICIOH.HasValue) qry.Parameters.AddWithValue("@OFERTAINICIOH", item.OFERTAINICIOH); else qry.Parameters.AddWithValue("@OFERTAINICIOH", DBNull.Value);
            if (item.OFERTAFINH.HasValue) qry.Parameters.AddWithValue("@OFERTAFINH", item.OFERTAFINH); else qry.Parameters.AddWithValue("@OFERTAFINH", DBNull.Value);
            if (item.PESAR.HasValue) qry.Parameters.AddWithValue("@PESAR", item.PESAR); else qry.Parameters.AddWithValue("@PESAR", DBNull.Value);
            if (item.UBICACION.HasValue) qry.Parameters.AddWithValue("@UBICACION", item.UBICACION); else qry.Parameters.AddWithValue("@UBICACION", DBNull.Value);
            if (item.ANTIBIOTICO.HasValue) qry.Parameters.AddWithValue("@ANTIBIOTICO", item.ANTIBIOTICO); else qry.Parameters.AddWithValue("@ANTIBIOTICO", DBNull.Value);
            if (item.LOTE.HasValue) qry.Parameters.AddWithValue("@LOTE", item.LOTE); else qry.Parameters.AddWithValue("@LOTE", DBNull.Value);
            if (item.IDUMEDIDA.HasValue) qry.Parameters.AddWithValue("@IDUMEDIDA", item.IDUMEDIDA); else qry.Parameters.AddWithValue("@IDUMEDIDA", DBNull.Value);
            if (item.FCAMBIOP.HasValue) qry.Parameters.AddWithValue("@FCAMBIOP", item.FCAMBIOP); else qry.Parameters.AddWithValue("@FCAMBIOP", DBNull.Value);
            if (item.UTILIDAD1.HasValue) qry.Parameters.AddWithValue("@UTILIDAD1", item.UTILIDAD1); else qry.Parameters.AddWithValue("@UTILIDAD1", DBNull.Value);
            if (item.UTILIDAD2.HasValue) qry.Parameters.AddWithValue("@UTILIDAD2", item.UTILIDAD2); else qry.Parameters.AddWithValue("@UTILIDAD2", DBNull.Value);
            if (item.UTILIDAD3.HasValue) qry.Parameters.AddWithValue("@UTILIDAD3", item.UTILIDAD3); else qry.Parameters.AddWithValue("@UTILIDAD3", DBNull.Value);
            if (item.UTILIDAD4.HasValue) qry.Parameters.AddWithValue("@UTILIDAD4", item.UTILIDAD4); else qry.Parameters.AddWithValue("@UTILIDAD4", DBNull.Value);
            if (item.UTILIDAD5.HasValue) qry.Parameters.AddWithValue("@UTILIDAD5", item.UTILIDAD5); else qry.Parameters.AddWithValue("@UTILIDAD5", DBNull.Value);
            if (item.IDIMPUESTO.HasValue) qry.Parameters.AddWithValue("@IDIMPUESTO", item.IDIMPUESTO); else qry.Parameters.AddWithValue("@IDIMPUESTO", DBNull.Value);
            // ACTIVO is written exactly as it is on the object. A new product saved with ACTIVO
            // null gets NULL in the row, and the list queries that test ACTIVO = -1 skip it.
            if (item.ACTIVO.HasValue) qry.Parameters.AddWithValue("@ACTIVO", item.ACTIVO); else qry.Parameters.AddWithValue("@ACTIVO", DBNull.Value);
            if (item.NOSERIE.HasValue) qry.Parameters.AddWithValue("@NOSERIE", item.NOSERIE); else qry.Parameters.AddWithValue("@NOSERIE", DBNull.Value);
            if (item.RETENCION1PORC.HasValue) qry.Parameters.AddWithValue("@RETENCION1PORC", item.RETENCION1PORC); else qry.Parameters.AddWithValue("@RETENCION1PORC", DBNull.Value);
            if (item.RETENCION2PORC.HasValue) qry.Parameters.AddWithValue("@RETENCION2PORC", item.RETENCION2PORC); else qry.Parameters.AddWithValue("@RETENCION2PORC", DBNull.Value);
            if (item.RETENCION3PORC.HasValue) qry.Parameters.AddWithValue("@RETENCION3PORC", item.RETENCION3PORC); else qry.Parameters.AddWithValue("@RETENCION3PORC", DBNull.Value);
            if (item.KIT.HasValue) qry.Parameters.AddWithValue("@KIT", item.KIT); else qry.Parameters.AddWithValue("@KIT", DBNull.Value);
            if (item.NOFRACCIONES.HasValue) qry.Parameters.AddWithValue("@NOFRACCIONES", item.NOFRACCIONES); else qry.Parameters.AddWithValue("@NOFRACCIONES", DBNull.Value);
            if (item.DESCMAXIMO.HasValue) qry.Parameters.AddWithValue("@DESCMAXIMO", item.DESCMAXIMO); else qry.Parameters.AddWithValue("@DESCMAXIMO", DBNull.Value);
            if (item.NOMOSTRAREXIST.HasValue) qry.Parameters.AddWithValue("@NOMOSTRAREXIST", item.NOMOSTRAREXIST); else qry.Parameters.AddWithValue("@NOMOSTRAREXIST", DBNull.Value);
            if (!String.IsNullOrEmpty(item.CODIGO3)) qry.Parameters.AddWithValue("@CODIGO3", item.CODIGO3); else qry.Parameters.AddWithValue("@CODIGO3", DBNull.Value);
            if (!String.IsNullOrEmpty(item.CODIGO4)) qry.Parameters.AddWithValue("@CODIGO4", item.CODIGO4); else qry.Parameters.AddWithValue("@CODIGO4", DBNull.Value);
            if (!String.IsNullOrEmpty(item.CODIGO5)) qry.Parameters.AddWithValue("@CODIGO5", item.CODIGO5); else qry.Parameters.AddWithValue("@CODIGO5", DBNull.Value);
            if (item.IESPS.HasValue) qry.Parameters.AddWithValue("@IESPS", item.IESPS); else qry.Parameters.AddWithValue("@IESPS", DBNull.Value);
            if (item.PRECIOXHORA.HasValue) qry.Parameters.AddWithValue("@PRECIOXHORA", item.PRECIOXHORA); else qry.Parameters.AddWithValue("@PRECIOXHORA", DBNull.Value);
            if (item.PRECIO1INI.HasValue) qry.Parameters.AddWithValue("@PRECIO1INI", item.PRECIO1INI); else qry.Parameters.AddWithValue("@PRECIO1INI", DBNull.Value);
            if (item.PRECIO1FIN.HasValue) qry.Parameters.AddWithValue("@PRECIO1FIN", item.PRECIO1FIN); else qry.Parameters.AddWithValue("@PRECIO1FIN", DBNull.Value);
            if (item.PRECIO2INI.HasValue) qry.Parameters.AddWithValue("@PRECIO2INI", item.PRECIO2INI); else qry.Parameters.AddWithValue("@PRECIO2INI", DBNull.Value);
            if (item.PRECIO2FIN.HasValue) qry.Parameters.AddWithValue("@PRECIO2FIN", item.PRECIO2FIN); else qry.Parameters.AddWithValue("@PRECIO2FIN", DBNull.Value);
            if (item.PRECIO3INI.HasValue) qry.Parameters.AddWithValue("@PRECIO3INI", item.PRECIO3INI); else qry.Parameters.AddWithValue("@PRECIO3INI", DBNull.Value);
            if (item.PRECIO3FIN.HasValue) qry.Parameters.AddWithValue("@PRECIO3FIN", item.PRECIO3FIN); else qry.Parameters.AddWithValue("@PRECIO3FIN", DBNull.Value);
            if (item.PRECIO4INI.HasValue) qry.Parameters.AddWithValue("@PRECIO4INI", item.PRECIO4INI); else qry.Parameters.AddWithValue("@PRECIO4INI", DBNull.Value);
            if (item.PRECIO4FIN.HasValue) qry.Parameters.AddWithValue("@PRECIO4FIN", item.PRECIO4FIN); else qry.Parameters.AddWithValue("@PRECIO4FIN", DBNull.Value);
            if (item.PRECIO5INI.HasValue) qry.Parameters.AddWithValue("@PRECIO5INI", item.PRECIO5INI); else qry.Parameters.AddWithValue("@PRECIO5INI", DBNull.Value);
            if (item.PRECIO5FIN.HasValue) qry.Parameters.AddWithValue("@PRECIO5FIN", item.PRECIO5FIN); else qry.Parameters.AddWithValue("@PRECIO5FIN", DBNull.Value);
            if (item.FOLIORECETA.HasValue) qry.Parameters.AddWithValue("@FOLIORECETA", item.FOLIORECETA); else qry.Parameters.AddWithValue("@FOLIORECETA", DBNull.Value);
            if (item.PRESENTACION.HasValue) qry.Parameters.AddWithValue("@PRESENTACION", item.PRESENTACION); else qry.Parameters.AddWithValue("@PRESENTACION", DBNull.Value);
            if (!String.IsNullOrEmpty(item.IMAGEN)) qry.Parameters.AddWithValue("@IMAGEN", item.IMAGEN); else qry.Parameters.AddWithValue("@IMAGEN", DBNull.Value);
            if (item.CONTROLNOSERIE.HasValue) qry.Parameters.AddWithValue("@CONTROLNOSERIE", item.CONTROLNOSERIE); else qry.Parameters.AddWithValue("@CONTROLNOSERIE", DBNull.Value);
            if (item.INGREDIENTE.HasValue) qry.Parameters.AddWithValue("@INGREDIENTE", item.INGREDIENTE); else qry.Parameters.AddWithValue("@INGREDIENTE", DBNull.Value);
            if (item.COMPUESTO.HasValue) qry.Parameters.AddWithValue("@COMPUESTO", item.COMPUESTO); else qry.Parameters.AddWithValue("@COMPUESTO", DBNull.Value);
            if (item.OFERTAXDIA.HasValue) qry.Parameters.AddWithValue("@OFERTAXDIA", item.OFERTAXDIA); else qry.Parameters.AddWithValue("@OFERTAXDIA", DBNull.Value);
            if (item.PORCOFERTADIA1.HasValue) qry.Parameters.AddWithValue("@PORCOFERTADIA1", item.PORCOFERTADIA1); else qry.Parameters.AddWithValue("@PORCOFERTADIA1", DBNull.Value);
            if (item.PORCOFERTADIA2.HasValue) qry.Parameters.AddWithValue("@PORCOFERTADIA2", item.PORCOFERTADIA2); else qry.Parameters.AddWithValue("@PORCOFERTADIA2", DBNull.Value);
            if (item.PORCOFERTADIA3.HasValue) qry.Parameters.AddWithValue("@PORCOFERTADIA3", item.PORCOFERTADIA3); else qry.Parameters.AddWithValue("@PORCOFERTADIA3", DBNull.Value);
            if (item.PORCOFERTADIA4.HasValue) qry.Parameters.AddWithValue("@PORCOFERTADIA4", item.PORCOFERTADIA4); else qry.Parameters.AddWithValue("@PORCOFERTADIA4", DBNull.Value);
            if (item.PORCOFERTADIA5.HasValue) qry.Parameters.AddWithValue("@PORCOFERTADIA5", item.PORCOFERTADIA5); else qry.Parameters.AddWithValue("@PORCOFERTADIA5", DBNull.Value);
            if (item.PORCOFERTADIA6.HasValue) qry.Parameters.AddWithValue("@PORCOFERTADIA6", item.PORCOFERTADIA6); else qry.Parameters.AddWithValue("@PORCOFERTADIA6", DBNull.Value);
            if (item.PORCOFERTADIA7.HasValue) qry.Parameters.AddWithValue("@PORCOFERTADIA7", item.PORCOFERTADIA7); else qry.Parameters.AddWithValue("@PORCOFERTADIA7", DBNull.Value);
            if (item.ULTACT.HasValue) qry.Parameters.AddWithValue("@ULTACT", item.ULTACT); else qry.Parameters.AddWithValue("@ULTACT", DBNull.Value);
            if (item.IDDEPARTAMENTO.HasValue) qry.Parameters.AddWithValue("@IDDEPARTAMENTO", item.IDDEPARTAMENTO); else qry.Parameters.AddWithValue("@IDDEPARTAMENTO", DBNull.Value);
            if (item.IDPRESENTACIONPROD.HasValue) qry.Parameters.AddWithValue("@IDPRESENTACIONPROD", item.IDPRESENTACIONPROD); else qry.Parameters.AddWithValue("@IDPRESENTACIONPROD", DBNull.Value);
            if (item.USOINTERNO.HasValue) qry.Parameters.AddWithValue("@USOINTERNO", item.USOINTERNO); else qry.Parameters.AddWithValue("@USOINTERNO", DBNull.Value);
            if (item.ESTATUS.HasValue) qry.Parameters.AddWithValue("@ESTATUS", item.ESTATUS); else qry.Parameters.AddWithValue("@ESTATUS", DBNull.Value);
            if (!String.IsNullOrEmpty(item.CODIGOSAT)) qry.Parameters.AddWithValue("@CODIGOSAT", item.CODIGOSAT); else qry.Parameters.AddWithValue("@CODIGOSAT", DBNull.Value);
            if (item.IDCATTE.HasValue) qry.Parameters.AddWithValue("@IDCATTE", item.IDCATTE); else qry.Parameters.AddWithValue("@IDCATTE", DBNull.Value);
            if (item.PIEZASXCAJA.HasValue) qry.Parameters.AddWithValue("@PIEZASXCAJA", item.PIEZASXCAJA); else qry.Parameters.AddWithValue("@PIEZASXCAJA", DBNull.Value);
            if (item.IDTIPOPRODUCTO.HasValue) qry.Parameters.AddWithValue("@IDTIPOPRODUCTO", item.IDTIPOPRODUCTO);              else qry.Parameters.AddWithValue("@IDTIPOPRODUCTO", DBNull.Value);
            if (item.IDPRODUCTOPADRE.HasValue) qry.Parameters.AddWithValue("@IDPRODUCTOPADRE", item.IDPRODUCTOPADRE); else qry.Parameters.AddWithValue("@IDPRODUCTOPADRE", DBNull.Value);
            if (item.IDPLANTILLA.HasValue) qry.Parameters.AddWithValue("@IDPLANTILLA", item.IDPLANTILLA); else qry.Parameters.AddWithValue("@IDPLANTILLA", DBNull.Value);
            if (!String.IsNullOrEmpty(item.NOMBREECOMMERCE)) qry.Parameters.AddWithValue("@NOMBREECOMMERCE", item.NOMBREECOMMERCE); else qry.Parameters.AddWithValue("@NOMBREECOMMERCE", DBNull.Value);
            if (!String.IsNullOrEmpty(item.COLORDEFILTRO)) qry.Parameters.AddWithValue("@COLORDEFILTRO", item.COLORDEFILTRO); else qry.Parameters.AddWithValue("@COLORDEFILTRO", DBNull.Value);            
            // LINIOPARENTSKU and the other bool? flags in this block are sent as bit parameters.
            // ToEntity reads them back with bool.Parse.
            if (item.LINIOPARENTSKU.HasValue) qry.Parameters.AddWithValue("@LINIOPARENTSKU", item.LINIOPARENTSKU);              else qry.Parameters.AddWithValue("@LINIOPARENTSKU", DBNull.Value);
            if (item.VENTAECOMMERCE.HasValue) qry.Parameters.AddWithValue("@VENTAECOMMERCE", item.VENTAECOMMERCE); else qry.Parameters.AddWithValue("@VENTAECOMMERCE", DBNull.Value);
            if (item.CONTROLEXISTENCIAECOMMERCE.HasValue) qry.Parameters.AddWithValue("@CONTROLEXISTENCIAECOMMERCE", item.CONTROLEXISTENCIAECOMMERCE); else qry.Parameters.AddWithValue("@CONTROLEXISTENCIAECOMMERCE", DBNull.Value);
            if (item.VENDERSINEXISTENCIAECOMMERCE.HasValue) qry.Parameters.AddWithValue("@VENDERSINEXISTENCIAECOMMERCE", item.VENDERSINEXISTENCIAECOMMERCE); else qry.Parameters.AddWithValue("@VENDERSINEXISTENCIAECOMMERCE", DBNull.Value);
            if (item.DESTACADOECOMMERCE.HasValue) qry.Parameters.AddWithValue("@DESTACADOECOMMERCE", item.DESTACADOECOMMERCE); else qry.Parameters.AddWithValue("@DESTACADOECOMMERCE", DBNull.Value);
            if (!String.IsNullOrEmpty(item.DESCRIPCION1ECOMMERCE)) qry.Parameters.AddWithValue("@DESCRIPCION1ECOMMERCE", item.DESCRIPCION1ECOMMERCE); else qry.Parameters.AddWithValue("@DESCRIPCION1ECOMMERCE", DBNull.Value);
            if (!String.IsNullOrEmpty(item.DESCRIPCION2ECOMMERCE)) qry.Parameters.AddWithValue("@DESCRIPCION2ECOMMERCE", item.DESCRIPCION2ECOMMERCE); else qry.Parameters.AddWithValue("@DESCRIPCION2ECOMMERCE", DBNull.Value);
            if (item.PRECIOXVOLUMEN.HasValue) qry.Parameters.AddWithValue("@PRECIOXVOLUMEN", item.PRECIOXVOLUMEN); else qry.Parameters.AddWithValue("@PRECIOXVOLUMEN", DBNull.Value);            
            if (item.VIAJE.HasValue) qry.Parameters.AddWithValue("@VIAJE", item.VIAJE); else qry.Parameters.AddWithValue("@VIAJE", DBNull.Value);
            if (item.IDCONDICION.HasValue) qry.Parameters.AddWithValue("@IDCONDICION", item.IDCONDICION); else qry.Parameters.AddWithValue("@IDCONDICION", DBNull.Value);
            if (item.GARANTIA.HasValue) qry.Parameters.AddWithValue("@GARANTIA", item.GARANTIA); else qry.Parameters.AddWithValue("@GARANTIA", DBNull.Value);
            if (item.ALTOPAQUETE.HasValue) qry.Parameters.AddWithValue("@ALTOPAQUETE", item.ALTOPAQUETE); else qry.Parameters.AddWithValue("@ALTOPAQUETE", DBNull.Value);
            if (item.ANCHOPAQUETE.HasValue) qry.Parameters.AddWithValue("@ANCHOPAQUETE", item.ANCHOPAQUETE); else qry.Parameters.AddWithValue("@ANCHOPAQUETE", DBNull.Value);
            if (item.LARGOPAQUETE.HasValue) qry.Parameters.AddWithValue("@LARGOPAQUETE", item.LARGOPAQUETE); else qry.Parameters.AddWithValue("@LARGOPAQUETE", DBNull.Value);
            if (item.PESOPAQUETE.HasValue) qry.Parameters.AddWithValue("@PESOPAQUETE", item.PESOPAQUETE); else qry.Parameters.AddWithValue("@PESOPAQUETE", DBNull.Value);
            if (!String.IsNullOrEmpty(item.CONTENIDOPAQUETE)) qry.Parameters.AddWithValue("@CONTENIDOPAQUETE", item.CONTENIDOPAQUETE); else qry.Parameters.AddWithValue("@CONTENIDOPAQUETE", DBNull.Value);
            if (!String.IsNullOrEmpty(item.TAGS)) qry.Parameters.AddWithValue("@TAGS", item.TAGS); else qry.Parameters.AddWithValue("@TAGS", DBNull.Value);
            if (!String.IsNullOrEmpty(item.IDCATEGORIACLARO)) qry.Parameters.AddWithValue("@IDCATEGORIACLARO", item.IDCATEGORIACLARO); else qry.Parameters.AddWithValue("@IDCATEGORIACLARO", DBNull.Value);
            if (!String.IsNullOrEmpty(item.IDCATEGORIALINIO)) qry.Parameters.AddWithValue("@IDCATEGORIALINIO", item.IDCATEGORIALINIO); else qry.Parameters.AddWithValue("@IDCATEGORIALINIO", DBNull.Value);
            if (!String.IsNullOrEmpty(item.IDCATEGORIAWOO)) qry.Parameters.AddWithValue("@IDCATEGORIAWOO", item.IDCATEGORIAWOO); else qry.Parameters.AddWithValue("@IDCATEGORIAWOO", DBNull.Value);
            if (!String.IsNullOrEmpty(item.DIMENSIONES)) qry.Parameters.AddWithValue("@DIMENSIONES", item.DIMENSIONES); else qry.Parameters.AddWithValue("@DIMENSIONES", DBNull.Value);
            if (!String.IsNullOrEmpty(item.PAISDEPRODUCCION)) qry.Parameters.AddWithValue("@PAISDEPRODUCCION", item.PAISDEPRODUCCION); else qry.Parameters.AddWithValue("@PAISDEPRODUCCION", DBNull.Value);
            if (!String.IsNullOrEmpty(item.LINIOREQUESTID)) qry.Parameters.AddWithValue("@LINIOREQUESTID", item.LINIOREQUESTID); else qry.Parameters.AddWithValue("@LINIOREQUESTID", DBNull.Value);
            if (item.PRODUCTOPARAVENTACONMASA.HasValue) qry.Parameters.AddWithValue("@PRODUCTOPARAVENTACONMASA", item.PRODUCTOPARAVENTACONMASA); else qry.Parameters.AddWithValue("@PRODUCTOPARAVENTACONMASA", DBNull.Value);
            if (item.PRODUCTOPARAINSUMO.HasValue) qry.Parameters.AddWithValue("@PRODUCTOPARAINSUMO", item.PRODUCTOPARAINSUMO); else qry.Parameters.AddWithValue("@PRODUCTOPARAINSUMO", DBNull.Value);
            if (item.DIASPERMITIDOSDEVOLUCION.HasValue) qry.Parameters.AddWithValue("@DIASPERMITIDOSDEVOLUCION", item.DIASPERMITIDOSDEVOLUCION); else qry.Parameters.AddWithValue("@DIASPERMITIDOSDEVOLUCION", DBNull.Value);
            
        }

        /// <summary>
        /// Builds a Producto from the current reader row, reading each column by name and
        /// converting its value through its string form. A DBNull leaves the property at its
        /// default. Columns read without a HasColumn check must be present in every query that
        /// calls this. Columns wrapped in Helpers.HasColumn are optional and stay unset when a
        /// select omits them.
        /// </summary>
        private static Producto ToEntity(SqlDataReader reader)
        {
            Producto item = new Producto();
            // IDPRODUCTO is read without a DBNull check, so a result row reaching here must never
            // have a NULL IDPRODUCTO.
            item.IDPRODUCTO = int.Parse(reader["IDPRODUCTO"].ToString());
            if (!(reader["IDIVA"] is DBNull)) item.IDIVA = int.Parse(reader["IDIVA"].ToString());
            if (!(reader["IDGRUPO"] is DBNull)) item.IDGRUPO = int.Parse(reader["IDGRUPO"].ToString());
            if (!(reader["IDMARCA"] is DBNull)) item.IDMARCA = int.Parse(reader["IDMARCA"].ToString());
            if (!(reader["IDMODELO"] is DBNull)) item.IDMODELO = int.Parse(reader["IDMODELO"].ToString());
            if (!(reader["IDCOLOR"] is DBNull)) item.IDCOLOR = int.Parse(reader["IDCOLOR"].ToString());
            if (!(reader["IDTALLA"] is DBNull)) item.IDTALLA = int.Parse(reader["IDTALLA"].ToString());
            // Dates go through ToString and DateTime.Parse, and both use the thread's current
            // culture. The round trip stays consistent within one thread.
            if (!(reader["FECHAALTA"] is DBNull)) item.FECHAALTA = DateTime.Parse(reader["FECHAALTA"].ToString());
            if (!(reader["CODIGO"] is DBNull)) item.CODIGO = reader["CODIGO"].ToString();
            if (!(reader["CODIGO2"] is DBNull)) item.CODIGO2 = reader["CODIGO2"].ToString();
            if (!(reader["NOMBRE"] is DBNull)) item.NOMBRE = reader["NOMBRE"].ToString();
            if (!(reader["TICKET"] is DBNull)) item.TICKET = reader["TICKET"].ToString();
            // Decimals make the same string round trip. For example, 12.50 from the server becomes
            // "12.50" in a culture that uses a period and parses back to 12.50.
            if (!(reader["COSTO"] is DBNull)) item.COSTO = decimal.Parse(reader["COSTO"].ToString());
            if (!(reader["PRECIO1"] is DBNull)) item.PRECIO1 = decimal.Parse(reader["PRECIO1"].ToString());
            if (!(reader["PRECIO2"] is DBNull)) item.PRECIO2 = decimal.Parse(reader["PRECIO2"].ToString());
            if (!(reader["PRECIO3"] is DBNull)) item.PRECIO3 = decimal.Parse(reader["PRECIO3"].ToString());
            if (!(reader["PRECIO4"] is DBNull)) item.PRECIO4 = decimal.Parse(reader["PRECIO4"].ToString());
            if (!(reader["PRECIO5"] is DBNull)) item.PRECIO5 = decimal.Parse(reader["PRECIO5"].ToString());
            if (!(reader["IVA"] is DBNull)) item.IVA = decimal.Parse(reader["IVA"].ToString());
            // These flags are parsed as Int16, so the stored values such as -1 and 0 come through
            // unchanged. That is what the ACTIVO-style comparisons elsewhere rely on.
            if (!(reader["EXCENTO"] is DBNull)) item.EXCENTO = Int16.Parse(reader["EXCENTO"].ToString());
            if (!(reader["OFERTAACTIVO"] is DBNull)) item.OFERTAACTIVO = Int16.Parse(reader["OFERTAACTIVO"].ToString());
            if (!(reader["OFERTAPORC"] is DBNull)) item.OFERTAPORC =decimal.Parse(reader["OFERTAPORC"].ToString());
            if (!(reader["OFERTAINICIOF"] is DBNull)) item.OFERTAINICIOF = DateTime.Parse(reader["OFERTAINICIOF"].ToString());
            if (!(reader["OFERTAFINF"] is DBNull)) item.OFERTAFINF = DateTime.Parse(reader["OFERTAFINF"].ToString());
            if (!(reader["OFERTAINICIOH"] is DBNull)) item.OFERTAINICIOH = DateTime.Parse(reader["OFERTAINICIOH"].ToString());
            if (!(reader["OFERTAFINH"] is DBNull)) item.OFERTAFINH = DateTime.Parse(reader["OFERTAFINH"].ToString());
            if (!(reader["PESAR"] is DBNull)) item.PESAR = Int16.Parse(reader["PESAR"].ToString());
            if (!(reader["UBICACION"] is DBNull)) item.UBICACION = int.Parse(reader["UBICACION"].ToString());
            if (!(reader["ANTIBIOTICO"] is DBNull)) item.ANTIBIOTICO = Int16.Parse(reader["ANTIBIOTICO"].ToString());
            if (!(reader["LOTE"] is DBNull)) item.LOTE = Int16.Parse(reader["LOTE"].ToString());
            if (!(reader["IDUMEDIDA"] is DBNull)) item.IDUMEDIDA = int.Parse(reader["IDUMEDIDA"].ToString());
            if (!(reader["FCAMBIOP"] is DBNull)) item.FCAMBIOP = Int16.Parse(reader["FCAMBIOP"].ToString());
            if (!(reader["UTILIDAD1"] is DBNull)) item.UTILIDAD1 = decimal.Parse(reader["UTILIDAD1"].ToString());
            if (!(reader["UTILIDAD2"] is DBNull)) item.UTILIDAD2 = decimal.Parse(reader["UTILIDAD2"].ToString());
            if (!(reader["UTILIDAD3"] is DBNull)) item.UTILIDAD3 = decimal.Parse(reader["UTILIDAD3"].ToString());
            if (!(reader["UTILIDAD4"] is DBNull)) item.UTILIDAD4 = decimal.Parse(reader["UTILIDAD4"].ToString());
            if (!(reader["UTILIDAD5"] is DBNull)) item.UTILIDAD5 = decimal.Parse(reader["UTILIDAD5"].ToString());
            if (!(reader["IDIMPUESTO"] is DBNull)) item.IDIMPUESTO = int.Parse(reader["IDIMPUESTO"].ToString());
            if (!(reader["ACTIVO"] is DBNull)) item.ACTIVO = Int16.Parse(reader["ACTIVO"].ToString());
            if (!(reader["NOSERIE"] is DBNull)) item.NOSERIE = Int16.Parse(reader["NOSERIE"].ToString());
            if (!(reader["RETENCION1PORC"] is DBNull)) item.RETENCION1PORC = decimal.Parse(reader["RETENCION1PORC"].ToString());
            if (!(reader["RETENCION2PORC"] is DBNull)) item.RETENCION2PORC = decimal.Parse(reader["RETENCION2PORC"].ToString());
            if (!(reader["RETENCION3PORC"] is DBNull)) item.RETENCION3PORC = decimal.Parse(reader["RETENCION3PORC"].ToString());
            if (!(reader["KIT"] is DBNull)) item.KIT = Int16.Parse(reader["KIT"].ToString());
            if (!(reader["NOFRACCIONES"] is DBNull)) item.NOFRACCIONES = Int16.Parse(reader["NOFRACCIONES"].ToString());
            if (!(reader["DESCMAXIMO"] is DBNull)) item.DESCMAXIMO = decimal.Parse(reader["DESCMAXIMO"].ToString());
            if (!(reader["NOMOSTRAREXIST"] is DBNull)) item.NOMOSTRAREXIST = Int16.Parse(reader["NOMOSTRAREXIST"].ToString());
            if (!(reader["CODIGO3"] is DBNull)) item.CODIGO3 = reader["CODIGO3"].ToString();
            if (!(reader["CODIGO4"] is DBNull)) item.CODIGO4 = reader["CODIGO4"].ToString();
            if (!(reader["CODIGO5"] is DBNull)) item.CODIGO5 = reader["CODIGO5"].ToString();
            if (!(reader["IESPS"] is DBNull)) item.IESPS = decimal.Parse(reader["IESPS"].ToString());
            if (!(reader["PRECIOXHORA"] is DBNull)) item.PRECIOXHORA = Int16.Parse(reader["PRECIOXHORA"].ToString());
            if (!(reader["PRECIO1INI"] is DBNull)) item.PRECIO1INI = DateTime.Parse(reader["PRECIO1INI"].ToString());
            if (!(reader["PRECIO1FIN"] is DBNull)) item.PRECIO1FIN = DateTime.Parse(reader["PRECIO1FIN"].ToString());
            if (!(reader["PRECIO2INI"] is DBNull)) item.PRECIO2INI = DateTime.Parse(reader["PRECIO2INI"].ToString());
            if (!(reader["PRECIO2FIN"] is DBNull)) item.PRECIO2FIN = DateTime.Parse(reader["PRECIO2FIN"].ToString());
            if (!(reader["PRECIO3INI"] is DBNull)) item.PRECIO3INI = DateTime.Parse(reader["PRECIO3INI"].ToString());
            if (!(reader["PRECIO3FIN"] is DBNull)) item.PRECIO3FIN = DateTime.Parse(reader["PRECIO3FIN"].ToString());
            if (!(reader["PRECIO4INI"] is DBNull)) item.PRECIO4INI = DateTime.Parse(reader["PRECIO4INI"].ToString());
            if (!(reader["PRECIO4FIN"] is DBNull)) item.PRECIO4FIN = DateTime.Parse(reader["PRECIO4FIN"].ToString());
            if (!(reader["PRECIO5INI"] is DBNull)) item.PRECIO5INI = DateTime.Parse(reader["PRECIO5INI"].ToString());
            if (!(reader["PRECIO5FIN"] is DBNull)) item.PRECIO5FIN = DateTime.Parse(reader["PRECIO5FIN"].ToString());
            if (!(reader["FOLIORECETA"] is DBNull)) item.FOLIORECETA = int.Parse(reader["FOLIORECETA"].ToString());
            if (!(reader["PRESENTACION"] is DBNull)) item.PRESENTACION = Int16.Parse(reader["PRESENTACION"].ToString());
            if (!(reader["IMAGEN"] is DBNull)) item.IMAGEN = reader["IMAGEN"].ToString();
            if (!(reader["CONTROLNOSERIE"] is DBNull)) item.CONTROLNOSERIE = Int16.Parse(reader["CONTROLNOSERIE"].ToString());
            if (!(reader["INGREDIENTE"] is DBNull)) item.INGREDIENTE = Int16.Parse(reader["INGREDIENTE"].ToString());
            if (!(reader["COMPUESTO"] is DBNull)) item.COMPUESTO = Int16.Parse(reader["COMPUESTO"].ToString());
            if (!(reader["OFERTAXDIA"] is DBNull)) item.OFERTAXDIA = Int16.Parse(reader["OFERTAXDIA"].ToString());
            if (!(reader["PORCOFERTADIA1"] is DBNull)) item.PORCOFERTADIA1 = decimal.Parse(reader["PORCOFERTADIA1"].ToString());
            if (!(reader["PORCOFERTADIA2"] is DBNull)) item.PORCOFERTADIA2 = decimal.Parse(reader["PORCOFERTADIA2"].ToString());
            if (!(reader["PORCOFERTADIA3"] is DBNull)) item.PORCOFERTADIA3 = decimal.Parse(reader["PORCOFERTADIA3"].ToString());
            if (!(reader["PORCOFERTADIA4"] is DBNull)) item.PORCOFERTADIA4 = decimal.Parse(reader["PORCOFERTADIA4"].ToString());
            if (!(reader["PORCOFERTADIA5"] is DBNull)) item.PORCOFERTADIA5 = decimal.Parse(reader["PORCOFERTADIA5"].ToString());
            if (!(reader["PORCOFERTADIA6"] is DBNull)) item.PORCOFERTADIA6 = decimal.Parse(reader["PORCOFERTADIA6"].ToString());
            if (!(reader["PORCOFERTADIA7"] is DBNull)) item.PORCOFERTADIA7 = decimal.Parse(reader["PORCOFERTADIA7"].ToString());
            if (!(reader["ULTACT"] is DBNull)) item.ULTACT = DateTime.Parse(reader["ULTACT"].ToString());
            if (!(reader["IDDEPARTAMENTO"] is DBNull)) item.IDDEPARTAMENTO = int.Parse(reader["IDDEPARTAMENTO"].ToString());
            if (!(reader["IDPRESENTACIONPROD"] is DBNull)) item.IDPRESENTACIONPROD = int.Parse(reader["IDPRESENTACIONPROD"].ToString());
            if (!(reader["USOINTERNO"] is DBNull)) item.USOINTERNO = Int16.Parse(reader["USOINTERNO"].ToString());
            if (!(reader["ESTATUS"] is DBNull)) item.ESTATUS = Int16.Parse(reader["ESTATUS"].ToString());
            if (!(reader["CODIGOSAT"] is DBNull)) item.CODIGOSAT = reader["CODIGOSAT"].ToString();
            if (!(reader["IDCATTE"] is DBNull)) item.IDCATTE = int.Parse(reader["IDCATTE"].ToString());
            if (!(reader["PIEZASXCAJA"] is DBNull)) item.PIEZASXCAJA = decimal.Parse(reader["PIEZASXCAJA"].ToString());
            if (!(reader["IDTIPOPRODUCTO"] is DBNull)) item.IDTIPOPRODUCTO = int.Parse(reader["IDTIPOPRODUCTO"].ToString());
            if (!(reader["IDPLANTILLA"] is DBNull)) item.IDPLANTILLA = int.Parse(reader["IDPLANTILLA"].ToString());
            if (!(reader["IDPRODUCTOPADRE"] is DBNull)) item.IDPRODUCTOPADRE = int.Parse(reader["IDPRODUCTOPADRE"].ToString());            
            if (!(reader["NOMBREECOMMERCE"] is DBNull)) item.NOMBREECOMMERCE = reader["NOMBREECOMMERCE"].ToString();
            if (!(reader["COLORDEFILTRO"] is DBNull)) item.COLORDEFILTRO = reader["COLORDEFILTRO"].ToString();
            // bool.Parse accepts the "True" and "False" strings that ToString produces for a bit
            // column's boolean value.
            if (!(reader["LINIOPARENTSKU"] is DBNull)) item.LINIOPARENTSKU = bool.Parse(reader["LINIOPARENTSKU"].ToString());
            if (!(reader["PRECIOXVOLUMEN"] is DBNull)) item.PRECIOXVOLUMEN = Int16.Parse(reader["PRECIOXVOLUMEN"].ToString());
            if (!(reader["CONTROLEXISTENCIAECOMMERCE"] is DBNull)) item.CONTROLEXISTENCIAECOMMERCE = bool.Parse(reader["CONTROLEXISTENCIAECOMMERCE"].ToString());
            if (!(reader["VENDERSINEXISTENCIAECOMMERCE"] is DBNull)) item.VENDERSINEXISTENCIAECOMMERCE = bool.Parse(reader["VENDERSINEXISTENCIAECOMMERCE"].ToString());
            if (!(reader["DESTACADOECOMMERCE"] is DBNull)) item.DESTACADOECOMMERCE = bool.Parse(reader["DESTACADOECOMMERCE"].ToString());
            // From here on, HasColumn guards columns that some selects omit. VENTAECOMMERCE, the
            // descriptions and the package fields are absent from GetAllNewProductsAsync.
            // EXISTENCIA and IDPUBLICACION exist only in the e-commerce queries, and IDVARIACION
            // only in the incremental mode of GetAllInEcommerceId.
            if (Helpers.HasColumn(reader, "VENTAECOMMERCE")) { if (!(reader["VENTAECOMMERCE"] is DBNull)) item.VENTAECOMMERCE = bool.Parse(reader["VENTAECOMMERCE"].ToString()); }
            if (Helpers.HasColumn(reader, "DESCRIPCION1ECOMMERCE")) { if (!(reader["DESCRIPCION1ECOMMERCE"] is DBNull)) item.DESCRIPCION1ECOMMERCE = reader["DESCRIPCION1ECOMMERCE"].ToString(); }
            if (Helpers.HasColumn(reader, "DESCRIPCION2ECOMMERCE")) { if (!(reader["DESCRIPCION2ECOMMERCE"] is DBNull)) item.DESCRIPCION2ECOMMERCE = reader["DESCRIPCION2ECOMMERCE"].ToString(); }
            // EXISTENCIA uses TryParse, so an unparsable value leaves 0 instead of throwing.
            if (Helpers.HasColumn(reader, "EXISTENCIA")) { if (!(reader["EXISTENCIA"] is DBNull)) { decimal exis = 0; decimal.TryParse(reader["EXISTENCIA"].ToString(), out exis); item.EXISTENCIA = exis; } }
            if (Helpers.HasColumn(reader, "IDPUBLICACION")) { if (!(reader["IDPUBLICACION"] is DBNull)) item.IDPUBLICACION = reader["IDPUBLICACION"].ToString(); }
            if (Helpers.HasColumn(reader, "IDVARIACION")) { if (!(reader["IDVARIACION"] is DBNull)) item.IDVARIACION = reader["IDVARIACION"].ToString(); }
            // VIAJE is guarded because GetAllNewProductsAsync does not select it, though every
            // other full select does.
            if (Helpers.HasColumn(reader, "VIAJE")) { if (!(reader["VIAJE"] is DBNull)) item.VIAJE = Boolean.Parse(reader["VIAJE"].ToString()); }
            if (Helpers.HasColumn(reader, "IDCONDICION")) { if (!(reader["IDCONDICION"] is DBNull)) item.IDCONDICION = int.Parse(reader["IDCONDICION"].ToString()); }
            if (Helpers.HasColumn(reader, "GARANTIA")) { if (!(reader["GARANTIA"] is DBNull)) item.GARANTIA = int.Parse(reader["GARANTIA"].ToString()); }
            if (Helpers.HasColumn(reader, "ALTOPAQUETE")) { if (!(reader["ALTOPAQUETE"] is DBNull)) item.ALTOPAQUETE = int.Parse(reader["ALTOPAQUETE"].ToString()); }
            if (Helpers.HasColumn(reader, "ANCHOPAQUETE")) if (!(reader["ANCHOPAQUETE"] is DBNull)) item.ANCHOPAQUETE = int.Parse(reader["ANCHOPAQUETE"].ToString());
            if (Helpers.HasColumn(reader, "LARGOPAQUETE")) if (!(reader["LARGOPAQUETE"] is DBNull)) item.LARGOPAQUETE = int.Parse(reader["LARGOPAQUETE"].ToString());
            if (Helpers.HasColumn(reader, "PESOPAQUETE")) if (!(reader["PESOPAQUETE"] is DBNull)) item.PESOPAQUETE = int.Parse(reader["PESOPAQUETE"].ToString());
            if (Helpers.HasColumn(reader, "CONTENIDOPAQUETE")) if (!(reader["CONTENIDOPAQUETE"] is DBNull)) item.CONTENIDOPAQUETE = reader["CONTENIDOPAQUETE"].ToString();
            if (Helpers.HasColumn(reader, "TAGS")) if (!(reader["TAGS"] is DBNull)) item.TAGS = reader["TAGS"].ToString();
            if (Helpers.HasColumn(reader, "IDCATEGORIACLARO")) if (!(reader["IDCATEGORIACLARO"] is DBNull)) item.IDCATEGORIACLARO = reader["IDCATEGORIACLARO"].ToString();
            if (Helpers.HasColumn(reader, "IDCATEGORIALINIO")) if (!(reader["IDCATEGORIALINIO"] is DBNull)) item.IDCATEGORIALINIO = reader["IDCATEGORIALINIO"].ToString();
            if (Helpers.HasColumn(reader, "IDCATEGORIAWOO")) if (!(reader["IDCATEGORIAWOO"] is DBNull)) item.IDCATEGORIAWOO = reader["IDCATEGORIAWOO"].ToString();
            if (Helpers.HasColumn(reader, "DIMENSIONES")) if (!(reader["DIMENSIONES"] is DBNull)) item.DIMENSIONES = reader["DIMENSIONES"].ToString();
            if (Helpers.HasColumn(reader, "PAISDEPRODUCCION")) if (!(reader["PAISDEPRODUCCION"] is DBNull)) item.PAISDEPRODUCCION = reader["PAISDEPRODUCCION"].ToString();
            if (Helpers.HasColumn(reader, "LINIOREQUESTID")) if (!(reader["LINIOREQUESTID"] is DBNull)) item.LINIOREQUESTID = reader["LINIOREQUESTID"].ToString();
            // These three flags are read unguarded. That is why every select in this class whose
            // rows reach ToEntity lists them.
            if (!(reader["PRODUCTOPARAVENTACONMASA"] is DBNull)) item.PRODUCTOPARAVENTACONMASA = Boolean.Parse(reader["PRODUCTOPARAVENTACONMASA"].ToString());
            if (!(reader["PRODUCTOPARAINSUMO"] is DBNull)) item.PRODUCTOPARAINSUMO = Boolean.Parse(reader["PRODUCTOPARAINSUMO"].ToString());
            if (!(reader["DIASPERMITIDOSDEVOLUCION"] is DBNull)) item.DIASPERMITIDOSDEVOLUCION = int.Parse(reader["DIASPERMITIDOSDEVOLUCION"].ToString());
            // These four come from the aliased descriptions in GetAll's joins. Every other query
            // leaves them null.
            if (Helpers.HasColumn(reader, "UNIDADDEMEDIDA")) if (!(reader["UNIDADDEMEDIDA"] is DBNull)) item.UNIDADDEMEDIDA = reader["UNIDADDEMEDIDA"].ToString();
            if (Helpers.HasColumn(reader, "GRUPO")) if (!(reader["GRUPO"] is DBNull)) item.GRUPO = reader["GRUPO"].ToString();
            if (Helpers.HasColumn(reader, "MARCA")) if (!(reader["MARCA"] is DBNull)) item.MARCA = reader["MARCA"].ToString();
            if (Helpers.HasColumn(reader, "DEPARTAMENTO")) if (!(reader["DEPARTAMENTO"] is DBNull)) item.DEPARTAMENTO = reader["DEPARTAMENTO"].ToString();

            return item;
        }

        /// <summary>
        /// Maps the ten columns returned by GetProductosNoAltaAsync, and every other property keeps
        /// its default. EXISTENCIA is parsed here with decimal.Parse, so a value that does not
        /// parse throws, whereas ToEntity falls back to 0.
        /// </summary>
        private static Producto ToSmallEntity(SqlDataReader reader)
        {
            Producto item = new Producto();
            item.IDPRODUCTO = int.Parse(reader["IDPRODUCTO"].ToString());
            if (!(reader["CODIGO"] is DBNull)) item.CODIGO = reader["CODIGO"].ToString();
            if (!(reader["NOMBRE"] is DBNull)) item.NOMBRE = reader["NOMBRE"].ToString();
            if (!(reader["EXISTENCIA"] is DBNull)) item.EXISTENCIA = decimal.Parse(reader["EXISTENCIA"].ToString());
            if (!(reader["COSTO"] is DBNull)) item.COSTO = decimal.Parse(reader["COSTO"].ToString());
            if (!(reader["PRECIO1"] is DBNull)) item.PRECIO1 = decimal.Parse(reader["PRECIO1"].ToString());
            if (!(reader["PRECIO2"] is DBNull)) item.PRECIO2 = decimal.Parse(reader["PRECIO2"].ToString());
            if (!(reader["PRECIO3"] is DBNull)) item.PRECIO3 = decimal.Parse(reader["PRECIO3"].ToString());
            if (!(reader["PRECIO4"] is DBNull)) item.PRECIO4 = decimal.Parse(reader["PRECIO4"].ToString());
            if (!(reader["PRECIO5"] is DBNull)) item.PRECIO5 = decimal.Parse(reader["PRECIO5"].ToString());

            return item;
        }

        private static bool CheckIfColumnExists(string columnName, SqlDataReader dr)
        {
            for (int cnt = 0; cnt < dr.FieldCount; cnt++)
            {
                if (dr.GetName(cnt).Equals(columnName, StringComparison.InvariantCultureIgnoreCase))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Rebuilds a comma-separated id list from only the parts that parse as integers, after
        /// trimming each part, using the invariant culture. The result can be placed inside an IN
        /// clause. Null or empty input is returned unchanged. Input with no valid part becomes the
        /// literal NULL. Example: " 3, x,07" gives "3,7", and "a,b" gives "NULL".
        /// </summary>
        private static string ToSafeIdList(string ids)
        {
            if (String.IsNullOrEmpty(ids)) return ids;
            List<string> valid = new List<string>();
            foreach (string part in ids.Split(','))
            {
                int value;
                // NumberStyles.Integer allows surrounding whitespace and a leading sign, so "-2"
                // is kept as -2. Re-serialising the parsed value drops leading zeros and any other
                // text.
                if (int.TryParse(part.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                    valid.Add(value.ToString(CultureInfo.InvariantCulture));
            }
            // "NULL" keeps the IN clause valid SQL while matching no rows, because IN (NULL) is
            // never true.
            return valid.Count > 0 ? String.Join(",", valid) : "NULL";
        }
    }
}
