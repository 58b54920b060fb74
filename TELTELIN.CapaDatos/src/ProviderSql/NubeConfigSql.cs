/*
 * Maps rows of the TBANUBECONFIG table, one configuration row per IDSUCURSAL value, to NubeConfig
 * objects and back through ADO.NET SqlClient. GetByIdSucursal and GetAll run the same SELECT
 * column list and turn each row into an entity with ToEntity. Insert and Update send statements
 * whose @-parameters are all filled by ToSql from the entity's properties. Column names therefore
 * appear in four SQL texts and two mappers, and adding or renaming a column means changing all six
 * in step. Each public method opens and disposes its own connection from the connection string it
 * is handed, so nothing is kept between calls.
 */
using System;
using System.Data.SqlClient;
using TELTELIN.CapaDatos.Entities;
using System.Collections.Generic;

namespace TELTELIN.CapaDatos.ProviderSql
{
    /// <summary>
    /// Holds only static methods and no fields, so it needs no instance and concurrent calls share
    /// no in-memory state.
    /// </summary>
    public class NubeConfigSql
    {
        /// <summary>
        /// Returns the configuration stored for one IDSUCURSAL. It never returns null: with no
        /// matching row the caller gets the empty object created below, and with several matching
        /// rows each is mapped in turn and the last one read replaces the others. For example, if
        /// two rows for sucursal 7 come back with VERSION 3 and then VERSION 4, the result carries
        /// VERSION 4; without an ORDER BY the order in which the server returns them is not fixed.
        /// </summary>
        public static NubeConfig GetByIdSucursal(int idSucursal, string connString)
        {
            // Created up front so there is an object to return when the WHERE matches nothing; a
            // caller who needs to tell "no row" from a real row has to inspect its fields, since
            // the reference itself is never null.
            NubeConfig result = new NubeConfig();
            string strSql = string.Empty;
            try
            {
                // The using block closes the connection when the method leaves, whether the read
                // finished or an exception from the query or from ToEntity is on its way out.
                using (SqlConnection cn = new SqlConnection(connString))
                {
                    // A bad connection string or an unreachable server fails here, before any
                    // command is built.
                    cn.Open();
                    // Every column named here is read back by name in ToEntity, so removing one
                    // from this list makes the reader's name lookup there throw
                    // IndexOutOfRangeException; adding a column here has no effect until ToEntity
                    // reads it.
                    strSql = "SELECT IDNUBECONFIG ,IDSUCURSAL ,VERSION ,LONGITUDMINDECODIGO ," +
                        "HABILITARRALVETIASYNC ,FRECUENCIASINCRONIZACIONRALVETIA ,PRODUCTOS ," +
                        "PROVEEDORESDEPRODUCTOS ,TRANSFERENCIAS ,PRESENTACIONESDEPRODUCTOS ," +
                        "DESCARGARPEDIDOSSUGERIDOS ,SUBIRPEDIDOSSUGERIDOS ," +
                        "CLIENTES ,VENTAS ,MOVIMIENTOSDECAJA ,PROVEEDORES ,EXISTENCIAS ," +
                        "PRODUCTOSDETAE ,USUARIOS ,PRECIOPORVOLUMEN ,KITSPORVOLUMEN ,COMPRAS ," +
                        "SUCURSALES ,PERMITIRMULTIPLESINSTANCIASSRVSUCURSALES ,KARDEX ,CORTES " +
                        ",RELACIONPRODUCTOSSRVeCOMMERCE ,PRODUCCIONMASA ,IMAGENESDETIENDAENLINEA " +
                        ",MOVIMIENTOSDESALDO ,TAMAÑOBATCHPARASINCRONIZACION " +
                        ",RUTAHISTORIALDEPAQUETES,SRVeCOMMERCE " +
                        ",SRVeCOMMERCEPLATAFORMAS " +
                        ",PRODUCTOSeCOMMERCE " +
                        ",FRECUENCIADESINCRONIZACIONPRODUCTOSeCOMMERCE " +
                        ",TAMAÑOBATCHPARASINCRONIZARPRODUCTOS " +
                        ",NUMEROPRECIOPARAPDORUCTOS " +
                        ",RUTAIMAGENESPRODUCTOSeCOMMERCE " +
                        ",PEDIDOSeCOMMERCE " +
                        ",FRECUENCIASINCRONIZACIONEXISTENCIAS " +
                        ",TAMAÑOBATCHPARASINCRONIZAREXISTENCIAS " +
                        ",EXISTENCIAeCOMMERCE " +
                        ",FRECUENCIASINCRONIACIONPEDIDOSeCOMMERCE " +
                        ",TAMAÑOBATCHPARASINCRONIZARPEDIDOS " +
                        ",FRECUENCIASINCRONIZACIONPLATAFORMAS " +
                        "FROM TBANUBECONFIG " +
                        "WHERE IDSUCURSAL = @IDSUCURSAL";
                    SqlCommand cmd = new SqlCommand(strSql, cn);

                    // The id is sent as a parameter rather than joined into the text; AddWithValue
                    // infers an int parameter from the argument's type.
                    cmd.Parameters.AddWithValue("@IDSUCURSAL", idSucursal);
                    // The reader is nested inside the connection's using block, so it is disposed
                    // before the connection is.
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        // Each pass overwrites result instead of stopping after the first row,
                        // which is why duplicate rows resolve to the last one read.
                        while (dr.Read())
                        {
                            result = ToEntity(dr);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Nothing is handled here: the same exception object is thrown again, so SQL
                // errors and FormatException from the parsing in ToEntity reach the caller, after
                // the using blocks have already released the reader and connection.
                throw ex;
            }
            // Reached only when no exception escaped, so result is either the empty object or the
            // last mapped row.
            return result;
        }

        /// <summary>
        /// Returns one entity per row of the whole table, each mapped with ToEntity; an empty table
        /// gives an empty list, not null. The list follows whatever order the server returns, as
        /// the query has no ORDER BY.
        /// </summary>
        public static List<NubeConfig> GetAll(string connString)
        {
            List<NubeConfig> result = new List<NubeConfig>();
            string strSql = string.Empty;
            try
            {
                using (SqlConnection cn = new SqlConnection(connString))
                {
                    cn.Open();
                    // The same column list as GetByIdSucursal without the WHERE clause; both lists
                    // must stay in step with the names ToEntity reads.
                    strSql = "SELECT IDNUBECONFIG ,IDSUCURSAL ,VERSION ,LONGITUDMINDECODIGO ," +
                        "HABILITARRALVETIASYNC ,FRECUENCIASINCRONIZACIONRALVETIA ,PRODUCTOS ," +
                        "PROVEEDORESDEPRODUCTOS ,TRANSFERENCIAS ,PRESENTACIONESDEPRODUCTOS ," +
                        "DESCARGARPEDIDOSSUGERIDOS ,SUBIRPEDIDOSSUGERIDOS ," +
                        "CLIENTES ,VENTAS ,MOVIMIENTOSDECAJA ,PROVEEDORES ,EXISTENCIAS ," +
                        "PRODUCTOSDETAE ,USUARIOS ,PRECIOPORVOLUMEN ,KITSPORVOLUMEN ,COMPRAS ," +
                        "SUCURSALES ,PERMITIRMULTIPLESINSTANCIASSRVSUCURSALES ,KARDEX ,CORTES " +
                        ",RELACIONPRODUCTOSSRVeCOMMERCE ,PRODUCCIONMASA ,IMAGENESDETIENDAENLINEA " +
                        ",MOVIMIENTOSDESALDO ,TAMAÑOBATCHPARASINCRONIZACION " +
                        ",RUTAHISTORIALDEPAQUETES, SRVeCOMMERCE " +
                        ",SRVeCOMMERCEPLATAFORMAS " +
                        ",PRODUCTOSeCOMMERCE " +
                        ",FRECUENCIADESINCRONIZACIONPRODUCTOSeCOMMERCE " +
                        ",TAMAÑOBATCHPARASINCRONIZARPRODUCTOS " +
                        ",NUMEROPRECIOPARAPDORUCTOS " +
                        ",RUTAIMAGENESPRODUCTOSeCOMMERCE " +
                        ",PEDIDOSeCOMMERCE " +
                        ",FRECUENCIASINCRONIZACIONEXISTENCIAS " +
                        ",TAMAÑOBATCHPARASINCRONIZAREXISTENCIAS " +
                        ",EXISTENCIAeCOMMERCE " +
                        ",FRECUENCIASINCRONIACIONPEDIDOSeCOMMERCE " +
                        ",TAMAÑOBATCHPARASINCRONIZARPEDIDOS " +
                        ",FRECUENCIASINCRONIZACIONPLATAFORMAS " +
                        "FROM TBANUBECONFIG";
                    SqlCommand cmd = new SqlCommand(strSql, cn);

                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            // ToEntity builds a new object for each row, so list entries never
                            // share an instance.
                            result.Add(ToEntity(dr));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // As in GetByIdSucursal, the exception is passed on unchanged and the caller
                // receives no partial list.
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Adds a row built from item and returns the identity value the database generated for it.
        /// IDNUBECONFIG is not in the column list, so whatever item.IDNUBECONFIG holds is ignored.
        /// Nothing here checks whether a row for the same IDSUCURSAL already exists; any uniqueness
        /// comes from the table itself, and if a duplicate does go in, GetByIdSucursal returns only
        /// the last matching row it reads and Update changes every matching row.
        /// </summary>
        public static int Insert(NubeConfig item, string connString)
        {
            // The initial 0 is never what gets returned: either the assignment from ExecuteScalar
            // runs or an exception leaves the method.
            int result = 0;
            string strSql = string.Empty;
            try
            {
                using (SqlConnection cn = new SqlConnection(connString))
                {
                    cn.Open();
                    // The column list and the VALUES list must pair up position by position, and
                    // every @name must be one that ToSql adds; a name ToSql does not add makes SQL
                    // Server reject the batch with a "Must declare the scalar variable" error. The
                    // INSERT and the SELECT after it run as one batch on one command, so
                    // SCOPE_IDENTITY sees the identity produced by this INSERT.
                    strSql = "INSERT TBANUBECONFIG (IDSUCURSAL,VERSION,LONGITUDMINDECODIGO" +
                        ",HABILITARRALVETIASYNC" +
                        ",FRECUENCIASINCRONIZACIONRALVETIA" +
                        ",PRODUCTOS" +
                        ",PROVEEDORESDEPRODUCTOS" +
                        ",TRANSFERENCIAS" +
                        ",PRESENTACIONESDEPRODUCTOS" +
                        ",DESCARGARPEDIDOSSUGERIDOS" +
                        ",SUBIRPEDIDOSSUGERIDOS" +
                        ",CLIENTES" +
                        ",VENTAS" +
                        ",MOVIMIENTOSDECAJA" +
                        ",PROVEEDORES" +
                        ",EXISTENCIAS" +
                        ",PRODUCTOSDETAE" +
                        ",USUARIOS" +
                        ",PRECIOPORVOLUMEN" +
                        ",KITSPORVOLUMEN" +
                        ",COMPRAS" +
                        ",SUCURSALES" +
                        ",PERMITIRMULTIPLESINSTANCIASSRVSUCURSALES" +
                        ",KARDEX" +
                        ",CORTES" +
                        ",RELACIONPRODUCTOSSRVeCOMMERCE" +
                        ",PRODUCCIONMASA" +
                        ",IMAGENESDETIENDAENLINEA" +
                        ",MOVIMIENTOSDESALDO" +
                        ",TAMAÑOBATCHPARASINCRONIZACION" +
                        ",RUTAHISTORIALDEPAQUETES" +
                        ",SRVeCOMMERCE" +
                        ",SRVeCOMMERCEPLATAFORMAS" +
                        ",PRODUCTOSeCOMMERCE" +
                        ",FRECUENCIADESINCRONIZACIONPRODUCTOSeCOMMERCE" +
                        ",TAMAÑOBATCHPARASINCRONIZARPRODUCTOS" +
                        ",NUMEROPRECIOPARAPDORUCTOS" +
                        ",RUTAIMAGENESPRODUCTOSeCOMMERCE" +
                        ",PEDIDOSeCOMMERCE" +
                        ",FRECUENCIASINCRONIZACIONEXISTENCIAS" +
                        ",TAMAÑOBATCHPARASINCRONIZAREXISTENCIAS" +
                        ",EXISTENCIAeCOMMERCE" +
                        ",FRECUENCIASINCRONIACIONPEDIDOSeCOMMERCE" +
                        ",TAMAÑOBATCHPARASINCRONIZARPEDIDOS" +
                        ",FRECUENCIASINCRONIZACIONPLATAFORMAS" +
                        ") " +
                        "VALUES (@IDSUCURSAL,@VERSION,@LONGITUDMINDECODIGO" +
                        ",@HABILITARRALVETIASYNC" +
                        ",@FRECUENCIASINCRONIZACIONRALVETIA" +
                        ",@PRODUCTOS" +
                        ",@PROVEEDORESDEPRODUCTOS" +
                        ",@TRANSFERENCIAS" +
                        ",@PRESENTACIONESDEPRODUCTOS" +
                        ",@DESCARGARPEDIDOSSUGERIDOS" +
                        ",@SUBIRPEDIDOSSUGERIDOS" +
                        ",@CLIENTES" +
                        ",@VENTAS" +
                        ",@MOVIMIENTOSDECAJA" +
                        ",@PROVEEDORES" +
                        ",@EXISTENCIAS" +
                        ",@PRODUCTOSDETAE" +
                        ",@USUARIOS" +
                        ",@PRECIOPORVOLUMEN" +
                        ",@KITSPORVOLUMEN" +
                        ",@COMPRAS" +
                        ",@SUCURSALES" +
                        ",@PERMITIRMULTIPLESINSTANCIASSRVSUCURSALES" +
                        ",@KARDEX" +
                        ",@CORTES" +
                        ",@RELACIONPRODUCTOSSRVeCOMMERCE" +
                        ",@PRODUCCIONMASA" +
                        ",@IMAGENESDETIENDAENLINEA" +
                        ",@MOVIMIENTOSDESALDO" +
                        ",@TAMAÑOBATCHPARASINCRONIZACION" +
                        ",@RUTAHISTORIALDEPAQUETES" +
                        ",@SRVeCOMMERCE" +
                        ",@SRVeCOMMERCEPLATAFORMAS" +
                        ",@PRODUCTOSeCOMMERCE" +
                        ",@FRECUENCIADESINCRONIZACIONPRODUCTOSeCOMMERCE" +
                        ",@TAMAÑOBATCHPARASINCRONIZARPRODUCTOS" +
                        ",@NUMEROPRECIOPARAPDORUCTOS" +
                        ",@RUTAIMAGENESPRODUCTOSeCOMMERCE" +
                        ",@PEDIDOSeCOMMERCE" +
                        ",@FRECUENCIASINCRONIZACIONEXISTENCIAS" +
                        ",@TAMAÑOBATCHPARASINCRONIZAREXISTENCIAS" +
                        ",@EXISTENCIAeCOMMERCE" +
                        ",@FRECUENCIASINCRONIACIONPEDIDOSeCOMMERCE" +
                        ",@TAMAÑOBATCHPARASINCRONIZARPEDIDOS" +
                        ",@FRECUENCIASINCRONIZACIONPLATAFORMAS); " +
                        "SELECT SCOPE_IDENTITY()";
                    SqlCommand cmd = new SqlCommand(strSql, cn);
                    // ToSql adds every parameter the text above uses, including @IDSUCURSAL, and
                    // must run before the command executes.
                    ToSql(item, ref cmd);
                    // ExecuteScalar returns the first column of the first result set. The INSERT
                    // produces none, so that is the SCOPE_IDENTITY value, a decimal that
                    // Convert.ToInt32 narrows, so 42 comes back as 42. If no identity value was
                    // produced the result is NULL and arrives as DBNull, and Convert.ToInt32 then
                    // throws InvalidCastException instead of returning a number.
                    result = Convert.ToInt32(cmd.ExecuteScalar());
                }
            }
            catch (Exception ex)
            {
                // Rethrown unchanged, so a failed insert never returns an id.
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Overwrites every column of each row whose IDSUCURSAL equals item.IDSUCURSAL and returns
        /// the number of rows affected. The match is on IDSUCURSAL alone, not IDNUBECONFIG, so
        /// duplicate rows for one sucursal all get the same values and the count exceeds 1; no
        /// match returns 0. With item.IDSUCURSAL null, ToSql sends DBNull and the WHERE compares
        /// IDSUCURSAL = NULL, which is never true under SQL Server's default ANSI_NULLS setting, so
        /// nothing changes and 0 comes back.
        /// </summary>
        public static int Update(NubeConfig item, string connString)
        {
            int result = 0;
            string strSql = string.Empty;
            try
            {
                using (SqlConnection cn = new SqlConnection(connString))
                {
                    cn.Open();
                    // IDSUCURSAL is set from the same parameter the WHERE clause matches on, so it
                    // writes back the value it already had and cannot move a row to another
                    // sucursal. Every other column is assigned too, and ToSql turns unset
                    // properties into NULL, so an entity with only a few properties filled clears
                    // the rest. The safe sequence is to load the row with GetByIdSucursal, change
                    // it, and then pass it here.
                    strSql = "UPDATE TBANUBECONFIG SET IDSUCURSAL = @IDSUCURSAL" +
                        ",VERSION = @VERSION" +
                        ",LONGITUDMINDECODIGO = @LONGITUDMINDECODIGO" +
                        ",HABILITARRALVETIASYNC = @HABILITARRALVETIASYNC" +
                        ",FRECUENCIASINCRONIZACIONRALVETIA = @FRECUENCIASINCRONIZACIONRALVETIA" +
                        ",PRODUCTOS = @PRODUCTOS" +
                        ",PROVEEDORESDEPRODUCTOS = @PROVEEDORESDEPRODUCTOS" +
                        ",TRANSFERENCIAS = @TRANSFERENCIAS" +
                        ",PRESENTACIONESDEPRODUCTOS = @PRESENTACIONESDEPRODUCTOS" +
                        ",DESCARGARPEDIDOSSUGERIDOS = @DESCARGARPEDIDOSSUGERIDOS" +
                        ",SUBIRPEDIDOSSUGERIDOS = @SUBIRPEDIDOSSUGERIDOS" +
                        ",CLIENTES = @CLIENTES" +
                        ",VENTAS = @VENTAS" +
                        ",MOVIMIENTOSDECAJA = @MOVIMIENTOSDECAJA" +
                        ",PROVEEDORES = @PROVEEDORES" +
                        ",EXISTENCIAS = @EXISTENCIAS" +
                        ",PRODUCTOSDETAE = @PRODUCTOSDETAE" +
                        ",USUARIOS = @USUARIOS" +
                        ",PRECIOPORVOLUMEN = @PRECIOPORVOLUMEN" +
                        ",KITSPORVOLUMEN = @KITSPORVOLUMEN" +
                        ",COMPRAS = @COMPRAS" +
                        ",SUCURSALES = @SUCURSALES" +
                        ",PERMITIRMULTIPLESINSTANCIASSRVSUCURSALES = @PERMITIRMULTIPLESINSTANCIASSRVSUCURSALES" +
                        ",KARDEX = @KARDEX" +
                        ",CORTES = @CORTES" +
                        ",RELACIONPRODUCTOSSRVeCOMMERCE = @RELACIONPRODUCTOSSRVeCOMMERCE" +
                        ",PRODUCCIONMASA = @PRODUCCIONMASA" +
                        ",IMAGENESDETIENDAENLINEA = @IMAGENESDETIENDAENLINEA" +
                        ",MOVIMIENTOSDESALDO = @MOVIMIENTOSDESALDO" +
                        ",TAMAÑOBATCHPARASINCRONIZACION=@TAMAÑOBATCHPARASINCRONIZACION" +
                        ",RUTAHISTORIALDEPAQUETES=@RUTAHISTORIALDEPAQUETES" +
                        ",SRVeCOMMERCE = @SRVeCOMMERCE" +
                        ",SRVeCOMMERCEPLATAFORMAS = @SRVeCOMMERCEPLATAFORMAS" +
                        ",PRODUCTOSeCOMMERCE = @PRODUCTOSeCOMMERCE" +
                        ",FRECUENCIADESINCRONIZACIONPRODUCTOSeCOMMERCE = @FRECUENCIADESINCRONIZACIONPRODUCTOSeCOMMERCE" +
                        ",TAMAÑOBATCHPARASINCRONIZARPRODUCTOS = @TAMAÑOBATCHPARASINCRONIZARPRODUCTOS" +
                        ",NUMEROPRECIOPARAPDORUCTOS = @NUMEROPRECIOPARAPDORUCTOS" +
                        ",RUTAIMAGENESPRODUCTOSeCOMMERCE = @RUTAIMAGENESPRODUCTOSeCOMMERCE" +
                        ",PEDIDOSeCOMMERCE = @PEDIDOSeCOMMERCE" +
                        ",FRECUENCIASINCRONIZACIONEXISTENCIAS = @FRECUENCIASINCRONIZACIONEXISTENCIAS" +
                        ",TAMAÑOBATCHPARASINCRONIZAREXISTENCIAS = @TAMAÑOBATCHPARASINCRONIZAREXISTENCIAS" +
                        ",EXISTENCIAeCOMMERCE = @EXISTENCIAeCOMMERCE" +
                        ",FRECUENCIASINCRONIACIONPEDIDOSeCOMMERCE = @FRECUENCIASINCRONIACIONPEDIDOSeCOMMERCE" +
                        ",TAMAÑOBATCHPARASINCRONIZARPEDIDOS = @TAMAÑOBATCHPARASINCRONIZARPEDIDOS" +
                        ",FRECUENCIASINCRONIZACIONPLATAFORMAS = @FRECUENCIASINCRONIZACIONPLATAFORMAS " +
                        "WHERE IDSUCURSAL = @IDSUCURSAL";
                    SqlCommand cmd = new SqlCommand(strSql, cn);
                    ToSql(item, ref cmd);
                    // The row count from ExecuteNonQuery is what the caller receives, and it is
                    // the only sign of whether any row matched.
                    result = cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // Rethrown as in the other methods; the caller gets no count when the statement
                // fails.
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Copies the reader's current row into a new NubeConfig, so the caller must already have
        /// called Read and got true. Each column is checked against DBNull first, and a NULL column
        /// leaves that property at whatever the NubeConfig constructor gave it. Values are
        /// converted by printing them with ToString and parsing the text back into the property's
        /// type.
        /// </summary>
        private static NubeConfig ToEntity(SqlDataReader reader)
        {
            NubeConfig result = new NubeConfig();
            // IDNUBECONFIG is only ever read from the database; ToSql has no parameter for it, so
            // Insert and Update never write it.
            if (reader["IDNUBECONFIG"] != DBNull.Value)
                result.IDNUBECONFIG = int.Parse(reader["IDNUBECONFIG"].ToString());
            // int.Parse throws FormatException for text that is not a whole number, for example
            // "5.00" from a decimal column, and OverflowException for values above Int32.MaxValue,
            // for example 3000000000 from a bigint column.
            if (reader["IDSUCURSAL"] != DBNull.Value)
                result.IDSUCURSAL = int.Parse(reader["IDSUCURSAL"].ToString());
            if (reader["VERSION"] != DBNull.Value)
                result.VERSION = int.Parse(reader["VERSION"].ToString());
            if (reader["LONGITUDMINDECODIGO"] != DBNull.Value)
                result.LONGITUDMINDECODIGO = int.Parse(reader["LONGITUDMINDECODIGO"].ToString());
            // bool.Parse accepts only "True" or "False", ignoring case and surrounding spaces. A
            // bit column comes out of the reader as a bool that prints exactly that way, while a
            // value that prints as "1" throws FormatException. The same holds for every bool.Parse
            // below.
            if (reader["HABILITARRALVETIASYNC"] != DBNull.Value)
                result.HABILITARRALVETIASYNC = bool.Parse(reader["HABILITARRALVETIASYNC"].ToString());
            if (reader["FRECUENCIASINCRONIZACIONRALVETIA"] != DBNull.Value)
                result.FRECUENCIASINCRONIZACIONRALVETIA = int.Parse(reader["FRECUENCIASINCRONIZACIONRALVETIA"].ToString());
            if (reader["PRODUCTOS"] != DBNull.Value)
                result.PRODUCTOS = bool.Parse(reader["PRODUCTOS"].ToString());
            if (reader["PROVEEDORESDEPRODUCTOS"] != DBNull.Value)
                result.PROVEEDORESDEPRODUCTOS = bool.Parse(reader["PROVEEDORESDEPRODUCTOS"].ToString());
            if (reader["TRANSFERENCIAS"] != DBNull.Value)
                result.TRANSFERENCIAS = bool.Parse(reader["TRANSFERENCIAS"].ToString());
            if (reader["PRESENTACIONESDEPRODUCTOS"] != DBNull.Value)
                result.PRESENTACIONESDEPRODUCTOS = bool.Parse(reader["PRESENTACIONESDEPRODUCTOS"].ToString());
            if (reader["DESCARGARPEDIDOSSUGERIDOS"] != DBNull.Value)
                result.DESCARGARPEDIDOSSUGERIDOS = bool.Parse(reader["DESCARGARPEDIDOSSUGERIDOS"].ToString());
            if (reader["SUBIRPEDIDOSSUGERIDOS"] != DBNull.Value)
                result.SUBIRPEDIDOSSUGERIDOS = bool.Parse(reader["SUBIRPEDIDOSSUGERIDOS"].ToString());
            if (reader["CLIENTES"] != DBNull.Value)
                result.CLIENTES = bool.Parse(reader["CLIENTES"].ToString());
            if (reader["VENTAS"] != DBNull.Value)
                result.VENTAS = bool.Parse(reader["VENTAS"].ToString());
            if (reader["MOVIMIENTOSDECAJA"] != DBNull.Value)
                result.MOVIMIENTOSDECAJA = bool.Parse(reader["MOVIMIENTOSDECAJA"].ToString());
            if (reader["PROVEEDORES"] != DBNull.Value)
                result.PROVEEDORES = bool.Parse(reader["PROVEEDORES"].ToString());
            if (reader["EXISTENCIAS"] != DBNull.Value)
                result.EXISTENCIAS = bool.Parse(reader["EXISTENCIAS"].ToString());
            if (reader["PRODUCTOSDETAE"] != DBNull.Value)
                result.PRODUCTOSDETAE = bool.Parse(reader["PRODUCTOSDETAE"].ToString());
            if (reader["USUARIOS"] != DBNull.Value)
                result.USUARIOS = bool.Parse(reader["USUARIOS"].ToString());
            if (reader["PRECIOPORVOLUMEN"] != DBNull.Value)
                result.PRECIOPORVOLUMEN = bool.Parse(reader["PRECIOPORVOLUMEN"].ToString());
            if (reader["KITSPORVOLUMEN"] != DBNull.Value)
                result.KITSPORVOLUMEN = bool.Parse(reader["KITSPORVOLUMEN"].ToString());
            if (reader["COMPRAS"] != DBNull.Value)
                result.COMPRAS = bool.Parse(reader["COMPRAS"].ToString());
            if (reader["SUCURSALES"] != DBNull.Value)
                result.SUCURSALES = bool.Parse(reader["SUCURSALES"].ToString());
            if (reader["PERMITIRMULTIPLESINSTANCIASSRVSUCURSALES"] != DBNull.Value)
                result.PERMITIRMULTIPLESINSTANCIASSRVSUCURSALES = bool.Parse(reader["PERMITIRMULTIPLESINSTANCIASSRVSUCURSALES"].ToString());
            if (reader["KARDEX"] != DBNull.Value)
                result.KARDEX = bool.Parse(reader["KARDEX"].ToString());
            if (reader["CORTES"] != DBNull.Value)
                result.CORTES = bool.Parse(reader["CORTES"].ToString());
            if (reader["RELACIONPRODUCTOSSRVeCOMMERCE"] != DBNull.Value)
                result.RELACIONPRODUCTOSSRVeCOMMERCE = bool.Parse(reader["RELACIONPRODUCTOSSRVeCOMMERCE"].ToString());
            if (reader["PRODUCCIONMASA"] != DBNull.Value)
                result.PRODUCCIONMASA = bool.Parse(reader["PRODUCCIONMASA"].ToString());
            if (reader["IMAGENESDETIENDAENLINEA"] != DBNull.Value)
                result.IMAGENESDETIENDAENLINEA = bool.Parse(reader["IMAGENESDETIENDAENLINEA"].ToString());
            if (reader["MOVIMIENTOSDESALDO"] != DBNull.Value)
                result.MOVIMIENTOSDESALDO = bool.Parse(reader["MOVIMIENTOSDESALDO"].ToString());
            // Batch sizes and frequencies are parsed but not range-checked, so zero or a negative
            // number is passed through as stored.
            if (reader["TAMAÑOBATCHPARASINCRONIZACION"] != DBNull.Value)
                result.TAMAÑOBATCHPARASINCRONIZACION = int.Parse(reader["TAMAÑOBATCHPARASINCRONIZACION"].ToString());
            // Text columns need no parsing; the value is copied as printed. An empty string stored
            // here stays empty on read, but ToSql writes an empty string back as NULL, so loading
            // a row and then calling Update turns "" into NULL in the table.
            if (reader["RUTAHISTORIALDEPAQUETES"] != DBNull.Value)
                result.RUTAHISTORIALDEPAQUETES = reader["RUTAHISTORIALDEPAQUETES"].ToString();
            if (reader["SRVeCOMMERCE"] != DBNull.Value)
                result.SRVeCOMMERCE = bool.Parse(reader["SRVeCOMMERCE"].ToString());
            if (reader["SRVeCOMMERCEPLATAFORMAS"] != DBNull.Value)
                result.SRVeCOMMERCEPLATAFORMAS = bool.Parse(reader["SRVeCOMMERCEPLATAFORMAS"].ToString());
            if (reader["PRODUCTOSeCOMMERCE"] != DBNull.Value)
                result.PRODUCTOSeCOMMERCE = bool.Parse(reader["PRODUCTOSeCOMMERCE"].ToString());
            if (reader["FRECUENCIADESINCRONIZACIONPRODUCTOSeCOMMERCE"] != DBNull.Value)
                result.FRECUENCIADESINCRONIZACIONPRODUCTOSeCOMMERCE = int.Parse(reader["FRECUENCIADESINCRONIZACIONPRODUCTOSeCOMMERCE"].ToString());
            if (reader["TAMAÑOBATCHPARASINCRONIZARPRODUCTOS"] != DBNull.Value)
                result.TAMAÑOBATCHPARASINCRONIZARPRODUCTOS = int.Parse(reader["TAMAÑOBATCHPARASINCRONIZARPRODUCTOS"].ToString());
            if (reader["NUMEROPRECIOPARAPDORUCTOS"] != DBNull.Value)
                result.NUMEROPRECIOPARAPDORUCTOS = int.Parse(reader["NUMEROPRECIOPARAPDORUCTOS"].ToString());
            // Same text handling as RUTAHISTORIALDEPAQUETES, including the round trip from an
            // empty string to NULL.
            if (reader["RUTAIMAGENESPRODUCTOSeCOMMERCE"] != DBNull.Value)
                result.RUTAIMAGENESPRODUCTOSeCOMMERCE = reader["RUTAIMAGENESPRODUCTOSeCOMMERCE"].ToString();
            if (reader["PEDIDOSeCOMMERCE"] != DBNull.Value)
                result.PEDIDOSeCOMMERCE = bool.Parse(reader["PEDIDOSeCOMMERCE"].ToString());
            if (reader["FRECUENCIASINCRONIZACIONEXISTENCIAS"] != DBNull.Value)
                result.FRECUENCIASINCRONIZACIONEXISTENCIAS = int.Parse(reader["FRECUENCIASINCRONIZACIONEXISTENCIAS"].ToString());
            if (reader["TAMAÑOBATCHPARASINCRONIZAREXISTENCIAS"] != DBNull.Value)
                result.TAMAÑOBATCHPARASINCRONIZAREXISTENCIAS = int.Parse(reader["TAMAÑOBATCHPARASINCRONIZAREXISTENCIAS"].ToString());
            if (reader["EXISTENCIAeCOMMERCE"] != DBNull.Value)
                result.EXISTENCIAeCOMMERCE = bool.Parse(reader["EXISTENCIAeCOMMERCE"].ToString());
            if (reader["FRECUENCIASINCRONIACIONPEDIDOSeCOMMERCE"] != DBNull.Value)
                result.FRECUENCIASINCRONIACIONPEDIDOSeCOMMERCE = int.Parse(reader["FRECUENCIASINCRONIACIONPEDIDOSeCOMMERCE"].ToString());
            if (reader["TAMAÑOBATCHPARASINCRONIZARPEDIDOS"] != DBNull.Value)
                result.TAMAÑOBATCHPARASINCRONIZARPEDIDOS = int.Parse(reader["TAMAÑOBATCHPARASINCRONIZARPEDIDOS"].ToString());
            if (reader["FRECUENCIASINCRONIZACIONPLATAFORMAS"] != DBNull.Value)
                result.FRECUENCIASINCRONIZACIONPLATAFORMAS = int.Parse(reader["FRECUENCIASINCRONIZACIONPLATAFORMAS"].ToString());
            // The object returned is new for each call, so entities mapped from different rows
            // never share an instance.
            return result;
        }

        /// <summary>
        /// Adds one named parameter per column to sqlCmd for both Insert and Update, which use the
        /// same names, so one filler serves both statements. A nullable without a value is sent as
        /// DBNull.Value rather than a null reference, because SqlClient treats a parameter whose
        /// Value is null as not supplied and the command fails, while DBNull.Value sends SQL NULL.
        /// A nullable that has a value boxes to its underlying int or bool, so AddWithValue infers
        /// Int or Bit from it.
        /// </summary>
        private static void ToSql(NubeConfig item, ref SqlCommand sqlCmd)
        {
            // @IDSUCURSAL is both the inserted value and the key in Update's SET and WHERE, so a
            // null here inserts a row with no sucursal or makes Update match nothing.
            if (item.IDSUCURSAL.HasValue)
                sqlCmd.Parameters.AddWithValue("@IDSUCURSAL", item.IDSUCURSAL);
            else
                sqlCmd.Parameters.AddWithValue("@IDSUCURSAL", DBNull.Value);

            // The order of these additions does not matter, because the parameters are bound by
            // name; what counts is that each name matches the SQL text exactly, Ñ included.
            if (item.VERSION.HasValue)
                sqlCmd.Parameters.AddWithValue("@VERSION", item.VERSION);
            else
                sqlCmd.Parameters.AddWithValue("@VERSION", DBNull.Value);
            if (item.LONGITUDMINDECODIGO.HasValue)
                sqlCmd.Parameters.AddWithValue("@LONGITUDMINDECODIGO", item.LONGITUDMINDECODIGO);
            else
                sqlCmd.Parameters.AddWithValue("@LONGITUDMINDECODIGO", DBNull.Value);
            if (item.HABILITARRALVETIASYNC.HasValue)
                sqlCmd.Parameters.AddWithValue("@HABILITARRALVETIASYNC", item.HABILITARRALVETIASYNC);
            else
                sqlCmd.Parameters.AddWithValue("@HABILITARRALVETIASYNC", DBNull.Value);
            if (item.FRECUENCIASINCRONIZACIONRALVETIA.HasValue)
                sqlCmd.Parameters.AddWithValue("@FRECUENCIASINCRONIZACIONRALVETIA", item.FRECUENCIASINCRONIZACIONRALVETIA);
            else
                sqlCmd.Parameters.AddWithValue("@FRECUENCIASINCRONIZACIONRALVETIA", DBNull.Value);
            if (item.PRODUCTOS.HasValue)
                sqlCmd.Parameters.AddWithValue("@PRODUCTOS", item.PRODUCTOS);
            else
                sqlCmd.Parameters.AddWithValue("@PRODUCTOS", DBNull.Value);
            if (item.PROVEEDORESDEPRODUCTOS.HasValue)
                sqlCmd.Parameters.AddWithValue("@PROVEEDORESDEPRODUCTOS", item.PROVEEDORESDEPRODUCTOS);
            else
                sqlCmd.Parameters.AddWithValue("@PROVEEDORESDEPRODUCTOS", DBNull.Value);
            if (item.TRANSFERENCIAS.HasValue)
                sqlCmd.Parameters.AddWithValue("@TRANSFERENCIAS", item.TRANSFERENCIAS);
            else
                sqlCmd.Parameters.AddWithValue("@TRANSFERENCIAS", DBNull.Value);
            if (item.PRESENTACIONESDEPRODUCTOS.HasValue)
                sqlCmd.Parameters.AddWithValue("@PRESENTACIONESDEPRODUCTOS", item.PRESENTACIONESDEPRODUCTOS);
            else
                sqlCmd.Parameters.AddWithValue("@PRESENTACIONESDEPRODUCTOS", DBNull.Value);
            if (item.DESCARGARPEDIDOSSUGERIDOS.HasValue)
                sqlCmd.Parameters.AddWithValue("@DESCARGARPEDIDOSSUGERIDOS", item.DESCARGARPEDIDOSSUGERIDOS);
            else
                sqlCmd.Parameters.AddWithValue("@DESCARGARPEDIDOSSUGERIDOS", DBNull.Value);
            if (item.SUBIRPEDIDOSSUGERIDOS.HasValue)
                sqlCmd.Parameters.AddWithValue("@SUBIRPEDIDOSSUGERIDOS", item.SUBIRPEDIDOSSUGERIDOS);
            else
                sqlCmd.Parameters.AddWithValue("@SUBIRPEDIDOSSUGERIDOS", DBNull.Value);
            if (item.CLIENTES.HasValue)
                sqlCmd.Parameters.AddWithValue("@CLIENTES", item.CLIENTES);
            else
                sqlCmd.Parameters.AddWithValue("@CLIENTES", DBNull.Value);
            if (item.VENTAS.HasValue)
                sqlCmd.Parameters.AddWithValue("@VENTAS", item.VENTAS);
            else
                sqlCmd.Parameters.AddWithValue("@VENTAS", DBNull.Value);
            if (item.MOVIMIENTOSDECAJA.HasValue)
                sqlCmd.Parameters.AddWithValue("@MOVIMIENTOSDECAJA", item.MOVIMIENTOSDECAJA);
            else
                sqlCmd.Parameters.AddWithValue("@MOVIMIENTOSDECAJA", DBNull.Value);
            if (item.PROVEEDORES.HasValue)
                sqlCmd.Parameters.AddWithValue("@PROVEEDORES", item.PROVEEDORES);
            else
                sqlCmd.Parameters.AddWithValue("@PROVEEDORES", DBNull.Value);
            if (item.EXISTENCIAS.HasValue)
                sqlCmd.Parameters.AddWithValue("@EXISTENCIAS", item.EXISTENCIAS);
            else
                sqlCmd.Parameters.AddWithValue("@EXISTENCIAS", DBNull.Value);
            if (item.PRODUCTOSDETAE.HasValue)
                sqlCmd.Parameters.AddWithValue("@PRODUCTOSDETAE", item.PRODUCTOSDETAE);
            else
                sqlCmd.Parameters.AddWithValue("@PRODUCTOSDETAE", DBNull.Value);
            if (item.USUARIOS.HasValue)
                sqlCmd.Parameters.AddWithValue("@USUARIOS", item.USUARIOS);
            else
                sqlCmd.Parameters.AddWithValue("@USUARIOS", DBNull.Value);
            if (item.PRECIOPORVOLUMEN.HasValue)
                sqlCmd.Parameters.AddWithValue("@PRECIOPORVOLUMEN", item.PRECIOPORVOLUMEN);
            else
                sqlCmd.Parameters.AddWithValue("@PRECIOPORVOLUMEN", DBNull.Value);
            if (item.KITSPORVOLUMEN.HasValue)
                sqlCmd.Parameters.AddWithValue("@KITSPORVOLUMEN", item.KITSPORVOLUMEN);
            else
                sqlCmd.Parameters.AddWithValue("@KITSPORVOLUMEN", DBNull.Value);
            if (item.COMPRAS.HasValue)
                sqlCmd.Parameters.AddWithValue("@COMPRAS", item.COMPRAS);
            else
                sqlCmd.Parameters.AddWithValue("@COMPRAS", DBNull.Value);
            if (item.SUCURSALES.HasValue)
                sqlCmd.Parameters.AddWithValue("@SUCURSALES", item.SUCURSALES);
            else
                sqlCmd.Parameters.AddWithValue("@SUCURSALES", DBNull.Value);
            if (item.PERMITIRMULTIPLESINSTANCIASSRVSUCURSALES.HasValue)
                sqlCmd.Parameters.AddWithValue("@PERMITIRMULTIPLESINSTANCIASSRVSUCURSALES", item.PERMITIRMULTIPLESINSTANCIASSRVSUCURSALES);
            else
                sqlCmd.Parameters.AddWithValue("@PERMITIRMULTIPLESINSTANCIASSRVSUCURSALES", DBNull.Value);
            if (item.KARDEX.HasValue)
                sqlCmd.Parameters.AddWithValue("@KARDEX", item.KARDEX);
            else
                sqlCmd.Parameters.AddWithValue("@KARDEX", DBNull.Value);
            if (item.CORTES.HasValue)
                sqlCmd.Parameters.AddWithValue("@CORTES", item.CORTES);
            else
                sqlCmd.Parameters.AddWithValue("@CORTES", DBNull.Value);
            if (item.RELACIONPRODUCTOSSRVeCOMMERCE.HasValue)
                sqlCmd.Parameters.AddWithValue("@RELACIONPRODUCTOSSRVeCOMMERCE", item.RELACIONPRODUCTOSSRVeCOMMERCE);
            else
                sqlCmd.Parameters.AddWithValue("@RELACIONPRODUCTOSSRVeCOMMERCE", DBNull.Value);
            if (item.PRODUCCIONMASA.HasValue)
                sqlCmd.Parameters.AddWithValue("@PRODUCCIONMASA", item.PRODUCCIONMASA);
            else
                sqlCmd.Parameters.AddWithValue("@PRODUCCIONMASA", DBNull.Value);
            if (item.IMAGENESDETIENDAENLINEA.HasValue)
                sqlCmd.Parameters.AddWithValue("@IMAGENESDETIENDAENLINEA", item.IMAGENESDETIENDAENLINEA);
            else
                sqlCmd.Parameters.AddWithValue("@IMAGENESDETIENDAENLINEA", DBNull.Value);
            if (item.MOVIMIENTOSDESALDO.HasValue)
                sqlCmd.Parameters.AddWithValue("@MOVIMIENTOSDESALDO", item.MOVIMIENTOSDESALDO);
            else
                sqlCmd.Parameters.AddWithValue("@MOVIMIENTOSDESALDO", DBNull.Value);
            if (item.TAMAÑOBATCHPARASINCRONIZACION.HasValue)
                sqlCmd.Parameters.AddWithValue("@TAMAÑOBATCHPARASINCRONIZACION", item.TAMAÑOBATCHPARASINCRONIZACION);
            else
                sqlCmd.Parameters.AddWithValue("@TAMAÑOBATCHPARASINCRONIZACION", DBNull.Value);
            // Text fields use IsNullOrEmpty instead of HasValue, so both null and "" become SQL
            // NULL, and an empty string can never be stored through this path.
            if (!string.IsNullOrEmpty(item.RUTAHISTORIALDEPAQUETES))
                sqlCmd.Parameters.AddWithValue("@RUTAHISTORIALDEPAQUETES", item.RUTAHISTORIALDEPAQUETES);
            else
                sqlCmd.Parameters.AddWithValue("@RUTAHISTORIALDEPAQUETES", DBNull.Value);
            if (item.SRVeCOMMERCE.HasValue)
                sqlCmd.Parameters.AddWithValue("@SRVeCOMMERCE", item.SRVeCOMMERCE);
            else
                sqlCmd.Parameters.AddWithValue("@SRVeCOMMERCE", DBNull.Value);
            if (item.SRVeCOMMERCEPLATAFORMAS.HasValue)
                sqlCmd.Parameters.AddWithValue("@SRVeCOMMERCEPLATAFORMAS", item.SRVeCOMMERCEPLATAFORMAS);
            else
                sqlCmd.Parameters.AddWithValue("@SRVeCOMMERCEPLATAFORMAS", DBNull.Value);
            if (item.PRODUCTOSeCOMMERCE.HasValue)
                sqlCmd.Parameters.AddWithValue("@PRODUCTOSeCOMMERCE", item.PRODUCTOSeCOMMERCE);
            else
                sqlCmd.Parameters.AddWithValue("@PRODUCTOSeCOMMERCE", DBNull.Value);
            if (item.FRECUENCIADESINCRONIZACIONPRODUCTOSeCOMMERCE.HasValue)
                sqlCmd.Parameters.AddWithValue("@FRECUENCIADESINCRONIZACIONPRODUCTOSeCOMMERCE", item.FRECUENCIADESINCRONIZACIONPRODUCTOSeCOMMERCE);
            else
                sqlCmd.Parameters.AddWithValue("@FRECUENCIADESINCRONIZACIONPRODUCTOSeCOMMERCE", DBNull.Value);
            if (item.TAMAÑOBATCHPARASINCRONIZARPRODUCTOS.HasValue)
                sqlCmd.Parameters.AddWithValue("@TAMAÑOBATCHPARASINCRONIZARPRODUCTOS", item.TAMAÑOBATCHPARASINCRONIZARPRODUCTOS);
            else
                sqlCmd.Parameters.AddWithValue("@TAMAÑOBATCHPARASINCRONIZARPRODUCTOS", DBNull.Value);
            if (item.NUMEROPRECIOPARAPDORUCTOS.HasValue)
                sqlCmd.Parameters.AddWithValue("@NUMEROPRECIOPARAPDORUCTOS", item.NUMEROPRECIOPARAPDORUCTOS);
            else
                sqlCmd.Parameters.AddWithValue("@NUMEROPRECIOPARAPDORUCTOS", DBNull.Value);
            // Same rule as for RUTAHISTORIALDEPAQUETES: null or empty is sent as NULL.
            if (!string.IsNullOrEmpty(item.RUTAIMAGENESPRODUCTOSeCOMMERCE))
                sqlCmd.Parameters.AddWithValue("@RUTAIMAGENESPRODUCTOSeCOMMERCE", item.RUTAIMAGENESPRODUCTOSeCOMMERCE);
            else
                sqlCmd.Parameters.AddWithValue("@RUTAIMAGENESPRODUCTOSeCOMMERCE", DBNull.Value);
            if (item.PEDIDOSeCOMMERCE.HasValue)
                sqlCmd.Parameters.AddWithValue("@PEDIDOSeCOMMERCE", item.PEDIDOSeCOMMERCE);
            else
                sqlCmd.Parameters.AddWithValue("@PEDIDOSeCOMMERCE", DBNull.Value);
            if (item.FRECUENCIASINCRONIZACIONEXISTENCIAS.HasValue)
                sqlCmd.Parameters.AddWithValue("@FRECUENCIASINCRONIZACIONEXISTENCIAS", item.FRECUENCIASINCRONIZACIONEXISTENCIAS);
            else
                sqlCmd.Parameters.AddWithValue("@FRECUENCIASINCRONIZACIONEXISTENCIAS", DBNull.Value);
            if (item.TAMAÑOBATCHPARASINCRONIZAREXISTENCIAS.HasValue)
                sqlCmd.Parameters.AddWithValue("@TAMAÑOBATCHPARASINCRONIZAREXISTENCIAS", item.TAMAÑOBATCHPARASINCRONIZAREXISTENCIAS);
            else
                sqlCmd.Parameters.AddWithValue("@TAMAÑOBATCHPARASINCRONIZAREXISTENCIAS", DBNull.Value);
            if (item.EXISTENCIAeCOMMERCE.HasValue)
                sqlCmd.Parameters.AddWithValue("@EXISTENCIAeCOMMERCE", item.EXISTENCIAeCOMMERCE);
            else
                sqlCmd.Parameters.AddWithValue("@EXISTENCIAeCOMMERCE", DBNull.Value);
            if (item.FRECUENCIASINCRONIACIONPEDIDOSeCOMMERCE.HasValue)
                sqlCmd.Parameters.AddWithValue("@FRECUENCIASINCRONIACIONPEDIDOSeCOMMERCE", item.FRECUENCIASINCRONIACIONPEDIDOSeCOMMERCE);
            else
                sqlCmd.Parameters.AddWithValue("@FRECUENCIASINCRONIACIONPEDIDOSeCOMMERCE", DBNull.Value);
            if (item.TAMAÑOBATCHPARASINCRONIZARPEDIDOS.HasValue)
                sqlCmd.Parameters.AddWithValue("@TAMAÑOBATCHPARASINCRONIZARPEDIDOS", item.TAMAÑOBATCHPARASINCRONIZARPEDIDOS);
            else
                sqlCmd.Parameters.AddWithValue("@TAMAÑOBATCHPARASINCRONIZARPEDIDOS", DBNull.Value);
            // This is the last parameter the Insert and Update texts use. A new column needs its
            // own pair of branches here as well as entries in both statements, in both SELECTs and
            // in ToEntity.
            if (item.FRECUENCIASINCRONIZACIONPLATAFORMAS.HasValue)
                sqlCmd.Parameters.AddWithValue("@FRECUENCIASINCRONIZACIONPLATAFORMAS", item.FRECUENCIASINCRONIZACIONPLATAFORMAS);
            else
                sqlCmd.Parameters.AddWithValue("@FRECUENCIASINCRONIZACIONPLATAFORMAS", DBNull.Value);
        }
    }
}
