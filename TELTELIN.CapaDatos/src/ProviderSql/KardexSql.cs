/*
 * Reads and writes inventory movement rows of the TBAKARDEX table on SQL Server through ADO.NET.
 * Instance methods use the connection string given to the constructor; each call opens its own
 * connection in a using block and disposes it, so no connection is kept between calls. The readers
 * map rows through ToEntity, and Save binds values through ToSql after calling Get to choose
 * between INSERT and UPDATE. Two static methods take the connection string as an argument: one
 * lists a product's movements with names resolved by joins and mapped by ToEntityKardex, the other
 * inserts a movement from loose values and sets the quantity's sign from the movement type. Error
 * handling differs by method, as noted on each.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.ProviderSql
{
    /// <summary>
    /// The only state is the connection string; nothing else is cached between calls.
    /// </summary>
    public class KardexSql
    {
        /// <summary>
        /// Set once by the constructor and read by every instance method to open a fresh
        /// connection; the static methods ignore it and take their own string.
        /// </summary>
        private String connString { get; set; }

        /// <summary>
        /// The string is stored as given and not opened here, so a bad string only fails at the
        /// first query.
        /// </summary>
        public KardexSql(String connectionString)
        {
            connString = connectionString;
        }

        /// <summary>
        /// Returns the movement with this id, or null when no row matches. Errors are written to
        /// the console and rethrown, so Save never takes a failed lookup for a new movement.
        /// </summary>
        public Kardex Get(int id)
        {
            // Stays null unless the reader returns a row; Save treats that null as meaning no such
            // movement exists.
            Kardex item = null;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand cmd = new SqlCommand("SELECT IDKARDEX, IDPRODUCTO, IDVENTA, IDLOTE, IDCOMPRA, IDPROVEEDOR, IDALMMOV, IDTIPOMOV, IDMEDICO, FECHA, CANTIDAD, EXISTENCIAINICIAL, EXSTENCIAFINAL, RETENIDA, NORECETA, ATB, CONTROLADO, IDUSUARIO, IDSUCURSAL, FOLIODOC, IDTIPODOC, PRECIOANTERIOR, PRECIONUEVO, TIPOPRECIO, AFECTO, FECHAAFECTO, IDUSUARIOAFECTO FROM TBAKARDEX WHERE IDKARDEX = @IDKARDEX", conn);
                    cmd.Parameters.AddWithValue("@IDKARDEX", id);
                    conn.Open();
                    SqlDataReader reader=  cmd.ExecuteReader();
                    // IDKARDEX is expected to match one row; if several did, each would overwrite
                    // item and the last one read would be returned.
                    while (reader.Read())
                    {
                        item = ToEntity(reader);
                    }
                }
                return item;
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Lists every movement of one product in one branch, with the product id first and the
        /// branch id second. The query has no ORDER BY, so row order is whatever SQL Server
        /// returns. On any error the message goes to the console and the rows read so far are
        /// returned, so an empty list can mean either no movements or a failed connection.
        /// </summary>
        public List<Kardex> GetAllBySucursalId(int productoId, int sucursalId)
        {
            // Created before the try so the catch can return it; after a failure it holds the rows
            // mapped so far, e.g. 3 entries if the fourth row fails to parse.
            List<Kardex> items = new List<Kardex>();
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand cmd = new SqlCommand("SELECT IDKARDEX, IDPRODUCTO, IDVENTA, IDLOTE, IDCOMPRA, IDPROVEEDOR, IDALMMOV, IDTIPOMOV, IDMEDICO, FECHA, CANTIDAD, EXISTENCIAINICIAL, EXSTENCIAFINAL, RETENIDA, NORECETA, ATB, CONTROLADO, IDUSUARIO, IDSUCURSAL, FOLIODOC, IDTIPODOC, PRECIOANTERIOR, PRECIONUEVO, TIPOPRECIO, AFECTO, FECHAAFECTO, IDUSUARIOAFECTO FROM TBAKARDEX WHERE IDSUCURSAL = @IDSUCURSAL AND IDPRODUCTO = @IDPRODUCTO", conn);
                    cmd.Parameters.AddWithValue("@IDSUCURSAL", sucursalId);
                    cmd.Parameters.AddWithValue("@IDPRODUCTO", productoId);
                    conn.Open();
                    SqlDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        items.Add(ToEntity(reader));
                    }
                }
                return items;
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
                return items;
            }
        }

        /// <summary>
        /// Same pattern as GetAllBySucursalId, but across all branches: one filter on the product,
        /// no ordering, partial or empty list on error.
        /// </summary>
        public List<Kardex> GetAllByProductoId(int productoId)
        {
            List<Kardex> items = new List<Kardex>();
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand cmd = new SqlCommand("SELECT IDKARDEX, IDPRODUCTO, IDVENTA, IDLOTE, IDCOMPRA, IDPROVEEDOR, IDALMMOV, IDTIPOMOV, IDMEDICO, FECHA, CANTIDAD, EXISTENCIAINICIAL, EXSTENCIAFINAL, RETENIDA, NORECETA, ATB, CONTROLADO, IDUSUARIO, IDSUCURSAL, FOLIODOC, IDTIPODOC, PRECIOANTERIOR, PRECIONUEVO, TIPOPRECIO, AFECTO, FECHAAFECTO, IDUSUARIOAFECTO FROM TBAKARDEX WHERE IDPRODUCTO = @IDPRODUCTO", conn);
                    cmd.Parameters.AddWithValue("@IDPRODUCTO", productoId);
                    conn.Open();
                    SqlDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        items.Add(ToEntity(reader));
                    }
                }
                return items;
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
                return items;
            }
        }

        /// <summary>
        /// Filters one product by a movement-type id given as a plain int, with the same
        /// partial-list behaviour on error as the other readers.
        /// </summary>
        public List<Kardex> GetAllByTipoMovimientoId(int productoId, int tipoMovimientoId)
        {
            List<Kardex> items = new List<Kardex>();
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand cmd = new SqlCommand("SELECT IDKARDEX, IDPRODUCTO, IDVENTA, IDLOTE, IDCOMPRA, IDPROVEEDOR, IDALMMOV, IDTIPOMOV, IDMEDICO, FECHA, CANTIDAD, EXISTENCIAINICIAL, EXSTENCIAFINAL, RETENIDA, NORECETA, ATB, CONTROLADO, IDUSUARIO, IDSUCURSAL, FOLIODOC, IDTIPODOC, PRECIOANTERIOR, PRECIONUEVO, TIPOPRECIO, AFECTO, FECHAAFECTO, IDUSUARIOAFECTO FROM TBAKARDEX WHERE IDPRODUCTO = @IDPRODUCTO AND IDTIPOMOV = @IDTIPOMOV", conn);
                    cmd.Parameters.AddWithValue("@IDPRODUCTO", productoId);
                    cmd.Parameters.AddWithValue("@IDTIPOMOV", tipoMovimientoId);
                    conn.Open();
                    SqlDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        items.Add(ToEntity(reader));
                    }
                }
                return items;
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
                return items;
            }
        }

        /// <summary>
        /// Upserts one movement keyed by IDKARDEX. The return value depends on the path: on insert
        /// it is the new IDKARDEX from SCOPE_IDENTITY, on update it is the number of rows changed,
        /// and on any error it is 0 after the message is written to the console. Example: an item
        /// with IDKARDEX 0 and no row 0 in the table is inserted and the caller gets the new id,
        /// say 812. The same item later saved with IDKARDEX 812 takes the UPDATE path and returns
        /// 1.
        /// </summary>
        public int Save(Kardex item)
        {
            int resultado = 0;
            try
            {
                // This connection is opened only after Get has run on its own separate connection.
                // The lookup and the write are therefore two round trips with no transaction
                // between them.
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // If Get throws, control goes straight to the catch below and Save returns 0
                    // without writing anything.
                    Kardex old = Get(item.IDKARDEX);
                    if (old == null)
                    {
                        // IDKARDEX is left out of the column list so the table assigns it. SELECT
                        // SCOPE_IDENTITY() in the same batch returns that value as the first
                        // column of the first row, which ExecuteScalar hands back.
                        SqlCommand cmd = new SqlCommand("INSERT TBAKARDEX("
                        + "IDPRODUCTO, IDVENTA, IDLOTE, IDCOMPRA, IDPROVEEDOR, IDALMMOV, IDTIPOMOV, IDMEDICO, FECHA, CANTIDAD, EXISTENCIAINICIAL, EXSTENCIAFINAL, RETENIDA, NORECETA, ATB, CONTROLADO, IDUSUARIO, IDSUCURSAL, FOLIODOC, IDTIPODOC, PRECIOANTERIOR, PRECIONUEVO, TIPOPRECIO, AFECTO, FECHAAFECTO, IDUSUARIOAFECTO)"
                        + " VALUES(@IDPRODUCTO, @IDVENTA, @IDLOTE, @IDCOMPRA, @IDPROVEEDOR, @IDALMMOV, @IDTIPOMOV, @IDMEDICO, @FECHA, @CANTIDAD, @EXISTENCIAINICIAL, @EXSTENCIAFINAL, @RETENIDA, @NORECETA, @ATB, @CONTROLADO, @IDUSUARIO, @IDSUCURSAL, @FOLIODOC, @IDTIPODOC, @PRECIOANTERIOR, @PRECIONUEVO, @TIPOPRECIO, @AFECTO, @FECHAAFECTO, @IDUSUARIOAFECTO); SELECT SCOPE_IDENTITY()", conn);
                        // ToSql supplies all 26 value parameters; the INSERT text uses no
                        // @IDKARDEX, so none is added on this path.
                        ToSql(item, ref cmd);
                        conn.Open();
                        // SCOPE_IDENTITY yields a numeric value, which Convert.ToInt32 turns into
                        // the int id.
                        resultado = Convert.ToInt32(cmd.ExecuteScalar());
                    }
                    else
                    {
                        // Every column except IDKARDEX is overwritten, so fields left null on the
                        // item become NULL in the row instead of keeping their stored values.
                        SqlCommand cmd = new SqlCommand("UPDATE TBAKARDEX SET " 
                        + "IDPRODUCTO = @IDPRODUCTO, IDVENTA = @IDVENTA, IDLOTE = @IDLOTE, IDCOMPRA = @IDCOMPRA, IDPROVEEDOR = @IDPROVEEDOR, IDALMMOV = @IDALMMOV, IDTIPOMOV = @IDTIPOMOV, IDMEDICO = @IDMEDICO, FECHA = @FECHA, CANTIDAD = @CANTIDAD, EXISTENCIAINICIAL = @EXISTENCIAINICIAL, EXSTENCIAFINAL = @EXSTENCIAFINAL, RETENIDA = @RETENIDA, NORECETA = @NORECETA, ATB = @ATB, CONTROLADO = @CONTROLADO, IDUSUARIO = @IDUSUARIO, IDSUCURSAL = @IDSUCURSAL, FOLIODOC = @FOLIODOC, IDTIPODOC = @IDTIPODOC, PRECIOANTERIOR = @PRECIOANTERIOR, PRECIONUEVO = @PRECIONUEVO, TIPOPRECIO = @TIPOPRECIO, AFECTO=@AFECTO, FECHAAFECTO=@FECHAAFECTO, IDUSUARIOAFECTO=@IDUSUARIOAFECTO WHERE IDKARDEX = @IDKARDEX", conn);
                        // Added here because ToSql never adds @IDKARDEX, and only the WHERE clause
                        // needs it.
                        cmd.Parameters.AddWithValue("@IDKARDEX", item.IDKARDEX);
                        ToSql(item, ref cmd);
                        conn.Open();
                        // ExecuteNonQuery returns the affected row count; 0 means no row matched
                        // the id at update time.
                        resultado = cmd.ExecuteNonQuery();
                    }
                }

                return resultado;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return resultado;
            }
        }

        /// <summary>
        /// Builds the display rows of one product's movement history, with the movement type,
        /// document type, user and branch resolved to their names. Unlike the instance readers it
        /// does not swallow errors: any exception reaches the caller, and a list is returned only
        /// when the whole read succeeds.
        /// </summary>
        public static List<Kardex> GetKardexByIdProducto(string connString, int? IdProducto)
        {
            List<Kardex> list = new List<Kardex>();
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand command;
                    String commandString;
                    // Left joins keep a movement even when its document type, user or branch row
                    // is missing. Those name columns then come back as NULL and stay unset on the
                    // entity. Each movement appears once in the listing.
                    commandString = "SELECT TBAPRODUCTO.IDPRODUCTO,IDKARDEX,TBAKARDEX.IDTIPOMOV,TBAKARDEX.FECHA,TBATIPOMOV.DESCRIPCION AS TIPOMOV,TBATIPODOC.DESCRIPCION AS TIPODOC,TBAKARDEX.FOLIODOC AS FOLIO,EXISTENCIAINICIAL,CANTIDAD,EXSTENCIAFINAL,TBAUSUARIO.USUARIO AS USUARIO,TBASUCURSAL.NOMBRE AS SUCURSAL FROM TBAKARDEX LEFT JOIN TBATIPODOC ON TBAKARDEX.IDTIPODOC = TBATIPODOC.IDTIPODOC LEFT JOIN TBATIPOMOV ON TBAKARDEX.IDTIPOMOV = TBATIPOMOV.IDTIPOMOV LEFT JOIN TBACOMPRA ON TBAKARDEX.IDCOMPRA = TBACOMPRA.IDCOMPRA LEFT JOIN TBAUSUARIO  ON TBAKARDEX.IDUSUARIO = TBAUSUARIO.IDUSUARIO LEFT JOIN TBASUCURSAL ON TBAKARDEX.IDSUCURSAL = TBASUCURSAL.IDSUCURSAL LEFT JOIN TBAPRODUCTO ON TBAKARDEX.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO WHERE TBAPRODUCTO.IDPRODUCTO = @IDPRODUCTO ORDER BY TBAPRODUCTO.NOMBRE,IDKARDEX";
                    // Every row shares one product, so ordering by product name and then IDKARDEX
                    // amounts to IDKARDEX order. The filter is on the joined TBAPRODUCTO column,
                    // so a movement whose product has no TBAPRODUCTO row is left out even though
                    // that join is a left join.
                    command = new SqlCommand(commandString, conn);
                    command.Parameters.AddWithValue("@IDPRODUCTO", IdProducto);
                    conn.Open();
                    SqlDataReader reader = command.ExecuteReader();
                    while (reader.Read())
                    {
                        // ToEntityKardex reads the aliased columns of this SELECT, not the full
                        // column set ToEntity expects.
                        list.Add(ToEntityKardex(reader));
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return list;
        }

        /// <summary>
        /// Inserts one movement from loose values and returns its new IDKARDEX. Unlike Save, it
        /// writes IDAPLICACION and USUARIOIDAPP but not IDCOMPRA, IDPROVEEDOR, CONTROLADO,
        /// IDTIPODOC, the price columns or the AFECTO columns, which get whatever the table
        /// supplies for omitted columns. It sets the quantity's sign from tipoMovimiento, stamps
        /// FECHA with the local clock and passes any error to the caller.
        /// </summary>
        public static int FnKardex(int idUsuario, int idProducto, Nullable<int> idAlmMov, Nullable<decimal> existenciaInicial, Nullable<decimal> existenciaFinal, Nullable<decimal> cantidadMovimiento, Nullable<int> idLote, Nullable<int> idVenta, Nullable<int> antibiotico, TipoMovEnum tipoMovimiento, string folioDoc, string connString, Nullable<int> idMedico = null, Nullable<int> retenida = null, string noReceta = null, bool esRalveTiaHabilitado = false, Nullable<int> idSucursal = null, Nullable<Guid> usuarioIdApp = null, Nullable<Guid> idAplicacion = null)
        {
            int id = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // The VALUES list names the product placeholder @IDPRODUCTOKARDEX, so the
                    // product id must be bound under that name below, not @IDPRODUCTO.
                    SqlCommand sqlCommand = new SqlCommand("INSERT INTO TBAKARDEX(IDPRODUCTO,IDALMMOV,IDLOTE,IDVENTA,IDTIPOMOV,IDMEDICO,FECHA,CANTIDAD,EXISTENCIAINICIAL,EXSTENCIAFINAL,RETENIDA,NORECETA,ATB,IDUSUARIO,FOLIODOC,IDSUCURSAL,IDAPLICACION,USUARIOIDAPP) VALUES (@IDPRODUCTOKARDEX,@IDALMMOV,@IDLOTE,@IDVENTA,@IDTIPOMOV,@IDMEDICO,@FECHA,@CANTIDAD,@EXISTENCIAINICIAL,@EXSTENCIAFINAL,@RETENIDA,@NORECETA,@ATB,@IDUSUARIO,@FOLIODOC,@IDSUCURSAL,@IDAPLICACION,@USUARIOIDAPP); SELECT SCOPE_IDENTITY()", conn);
                    // When the flag is false, the branch, app user and application columns are
                    // stored as NULL even if values were passed. When it is true, they are bound
                    // from the arguments.
                    if (esRalveTiaHabilitado)
                    {
                        sqlCommand.Parameters.AddWithValue("@IDSUCURSAL", idSucursal);
                        sqlCommand.Parameters.AddWithValue("@USUARIOIDAPP", usuarioIdApp);
                        sqlCommand.Parameters.AddWithValue("@IDAPLICACION", idAplicacion);
                    }
                    else
                    {
                        sqlCommand.Parameters.AddWithValue("@IDSUCURSAL", DBNull.Value);
                        sqlCommand.Parameters.AddWithValue("@USUARIOIDAPP", DBNull.Value);
                        sqlCommand.Parameters.AddWithValue("@IDAPLICACION", DBNull.Value);
                    }
                    sqlCommand.Parameters.AddWithValue("@IDUSUARIO", idUsuario);
                    sqlCommand.Parameters.AddWithValue("@IDPRODUCTOKARDEX", idProducto);
                    // As in ToSql, a null value is bound as DBNull so that every placeholder in
                    // the statement still receives a parameter.
                    if (idAlmMov != null)
                        sqlCommand.Parameters.AddWithValue("@IDALMMOV", idAlmMov);
                    else
                        sqlCommand.Parameters.AddWithValue("@idAlmMov", DBNull.Value);
                    if (idVenta != null)
                        sqlCommand.Parameters.AddWithValue("@IDVENTA", idVenta);
                    else
                        sqlCommand.Parameters.AddWithValue("@IDVENTA", DBNull.Value);
                    // The stored quantity takes its sign from the movement type, whatever sign the
                    // caller used. The six outgoing or cancelling types listed below store a
                    // negative amount, and every other type stores a positive one. Example: 5 or
                    // -5 for Venta both store -5, while 5 or -5 for a type not in the list both
                    // store 5.
                    if (cantidadMovimiento != null)
                    {
                        if (tipoMovimiento == TipoMovEnum.Salida || tipoMovimiento == TipoMovEnum.Venta || tipoMovimiento == TipoMovEnum.SalidaTraspaso || tipoMovimiento == TipoMovEnum.CompraCancelada || tipoMovimiento == TipoMovEnum.EntradaCancelada || tipoMovimiento == TipoMovEnum.DevolucionSobreCompra)
                        {
                            sqlCommand.Parameters.AddWithValue("@CANTIDAD", Math.Abs(decimal.Parse(cantidadMovimiento.ToString())) * -1);
                        }
                        else
                        {
                            sqlCommand.Parameters.AddWithValue("@CANTIDAD", Math.Abs(decimal.Parse(cantidadMovimiento.ToString())));
                        }
                    }
                    else
                        sqlCommand.Parameters.AddWithValue("@CANTIDAD", DBNull.Value);

                    // The enum value itself is bound as the movement type; there is no separate
                    // numeric argument for it.
                    sqlCommand.Parameters.AddWithValue("@IDTIPOMOV", tipoMovimiento);
                    // FECHA is the calling machine's local time at the moment of the insert, not a
                    // value from the caller or the server's clock.
                    sqlCommand.Parameters.AddWithValue("@FECHA", DateTime.Now);
                    if (existenciaInicial != null)
                        sqlCommand.Parameters.AddWithValue("@EXISTENCIAINICIAL", existenciaInicial);
                    else
                        sqlCommand.Parameters.AddWithValue("@EXISTENCIAINICIAL", DBNull.Value);
                    if (existenciaFinal != null)
                        sqlCommand.Parameters.AddWithValue("@EXSTENCIAFINAL", existenciaFinal);
                    else
                        sqlCommand.Parameters.AddWithValue("@EXSTENCIAFINAL", DBNull.Value);
                    // An empty folio is stored as NULL just like a null one; noReceta below gets
                    // the same treatment.
                    if (!string.IsNullOrEmpty(folioDoc))
                        sqlCommand.Parameters.AddWithValue("@FOLIODOC", folioDoc);
                    else
                        sqlCommand.Parameters.AddWithValue("@FOLIODOC", DBNull.Value);
                    if (idLote != null)
                        sqlCommand.Parameters.AddWithValue("@IDLOTE", idLote);
                    else
                        sqlCommand.Parameters.AddWithValue("@IDLOTE", DBNull.Value);
                    if (idMedico != null)
                        sqlCommand.Parameters.AddWithValue("@IDMEDICO", idMedico);
                    else
                        sqlCommand.Parameters.AddWithValue("@IDMEDICO", DBNull.Value);
                    if (retenida != null)
                        sqlCommand.Parameters.AddWithValue("@RETENIDA", retenida);
                    else
                        sqlCommand.Parameters.AddWithValue("@RETENIDA", DBNull.Value);
                    if (!string.IsNullOrEmpty(noReceta))
                        sqlCommand.Parameters.AddWithValue("@NORECETA", noReceta);
                    else
                        sqlCommand.Parameters.AddWithValue("@NORECETA", DBNull.Value);
                    // Only -1 is stored as given; any other value, including null or 1, is stored
                    // as 0. Example: antibiotico = -1 stores -1, and antibiotico = 1 stores 0.
                    if (antibiotico == -1)
                        sqlCommand.Parameters.AddWithValue("@ATB", antibiotico);
                    else
                        sqlCommand.Parameters.AddWithValue("@ATB", 0);

                    conn.Open();
                    // SCOPE_IDENTITY in the same batch returns the identity created by this
                    // INSERT, and Convert.ToInt32 turns its numeric result into the returned id.
                    id = Convert.ToInt32(sqlCommand.ExecuteScalar());
                }
            }
            catch (Exception ex)
            {
                // Nothing is logged here; the exception reaches the caller, so id is returned only
                // after a successful insert.
                throw ex;
            }
            return id;
        }

        /// <summary>
        /// Binds the 26 value parameters shared by Save's INSERT and UPDATE, one per column except
        /// IDKARDEX. Each field adds its parameter on both branches because SqlClient does not send
        /// a parameter whose Value is null, and the statement would then fail for a missing one, so
        /// nulls become DBNull.Value. Strings are tested with IsNullOrEmpty, so an empty NORECETA,
        /// FOLIODOC or TIPOPRECIO is stored as NULL. Other fields are tested against null only, so
        /// a 0 id or a false AFECTO is written as given.
        /// </summary>
        public void ToSql(Kardex item, ref SqlCommand qry)
        {
            if (item.IDPRODUCTO != null)
            {
                qry.Parameters.AddWithValue("@IDPRODUCTO", item.IDPRODUCTO);
            }
            else
            {
                qry.Parameters.AddWithValue("@IDPRODUCTO", DBNull.Value);
            }
            if (item.IDVENTA != null)
            {
                qry.Parameters.AddWithValue("@IDVENTA", item.IDVENTA);
            }
            else
            {
                qry.Parameters.AddWithValue("@IDVENTA", DBNull.Value);
            }
            if (item.IDLOTE != null)
            {
                qry.Parameters.AddWithValue("@IDLOTE", item.IDLOTE);
            }
            else
            {
                qry.Parameters.AddWithValue("@IDLOTE", DBNull.Value);
            }
            if (item.IDCOMPRA != null)
            {
                qry.Parameters.AddWithValue("@IDCOMPRA", item.IDCOMPRA);
            }
            else
            {
                qry.Parameters.AddWithValue("@IDCOMPRA", DBNull.Value);
            }
            if (item.IDPROVEEDOR != null)
            {
                qry.Parameters.AddWithValue("@IDPROVEEDOR", item.IDPROVEEDOR);
            }
            else
            {
                qry.Parameters.AddWithValue("@IDPROVEEDOR", DBNull.Value);
            }
            if (item.IDALMMOV != null)
            {
                qry.Parameters.AddWithValue("@IDALMMOV", item.IDALMMOV);
            }
            else
            {
                qry.Parameters.AddWithValue("@IDALMMOV", DBNull.Value);
            }
            if (item.IDTIPOMOV != null)
            {
                qry.Parameters.AddWithValue("@IDTIPOMOV", item.IDTIPOMOV);
            }
            else
            {
                qry.Parameters.AddWithValue("@IDTIPOMOV", DBNull.Value);
            }
            if (item.IDMEDICO != null)
            {
                qry.Parameters.AddWithValue("@IDMEDICO", item.IDMEDICO);
            }
            else
            {
                qry.Parameters.AddWithValue("@IDMEDICO", DBNull.Value);
            }
            // FECHA comes from the item here, whereas FnKardex always stamps the current time.
            if (item.FECHA != null)
            {
                qry.Parameters.AddWithValue("@FECHA", item.FECHA);
            }
            else
            {
                qry.Parameters.AddWithValue("@FECHA", DBNull.Value);
            }
            if (item.CANTIDAD != null)
            {
                qry.Parameters.AddWithValue("@CANTIDAD", item.CANTIDAD);
            }
            else
            {
                qry.Parameters.AddWithValue("@CANTIDAD", DBNull.Value);
            }
            if (item.EXISTENCIAINICIAL != null)
            {
                qry.Parameters.AddWithValue("@EXISTENCIAINICIAL", item.EXISTENCIAINICIAL);
            }
            else
            {
                qry.Parameters.AddWithValue("@EXISTENCIAINICIAL", DBNull.Value);
            }
            if (item.EXSTENCIAFINAL != null)
            {
                qry.Parameters.AddWithValue("@EXSTENCIAFINAL", item.EXSTENCIAFINAL);
            }
            else
            {
                qry.Parameters.AddWithValue("@EXSTENCIAFINAL", DBNull.Value);
            }
            if (item.RETENIDA != null)
            {
                qry.Parameters.AddWithValue("@RETENIDA", item.RETENIDA);
            }
            else
            {
                qry.Parameters.AddWithValue("@RETENIDA", DBNull.Value);
            }
            if (!string.IsNullOrEmpty(item.NORECETA))
            {
                qry.Parameters.AddWithValue("@NORECETA", item.NORECETA);
            }
            else
            {
                qry.Parameters.AddWithValue("@NORECETA", DBNull.Value);
            }
            if (item.ATB != null)
            {
                qry.Parameters.AddWithValue("@ATB", item.ATB);
            }
            else
            {
                qry.Parameters.AddWithValue("@ATB", DBNull.Value);
            }
            if (item.CONTROLADO != null)
            {
                qry.Parameters.AddWithValue("@CONTROLADO", item.CONTROLADO);
            }
            else
            {
                qry.Parameters.AddWithValue("@CONTROLADO", DBNull.Value);
            }
            if (item.IDUSUARIO != null)
            {
                qry.Parameters.AddWithValue("@IDUSUARIO", item.IDUSUARIO);
            }
            else
            {
                qry.Parameters.AddWithValue("@IDUSUARIO", DBNull.Value);
            }
            if (item.IDSUCURSAL != null)
            {
                qry.Parameters.AddWithValue("@IDSUCURSAL", item.IDSUCURSAL);
            }
            else
            {
                qry.Parameters.AddWithValue("@IDSUCURSAL", DBNull.Value);
            }
            if (!string.IsNullOrEmpty(item.FOLIODOC))
            {
                qry.Parameters.AddWithValue("@FOLIODOC", item.FOLIODOC);
            }
            else
            {
                qry.Parameters.AddWithValue("@FOLIODOC", DBNull.Value);
            }
            // IDTIPODOC is the column GetKardexByIdProducto joins to resolve the document type
            // name, so a NULL here leaves TIPODOC empty in that listing.
            if (item.IDTIPODOC != null)
            {
                qry.Parameters.AddWithValue("@IDTIPODOC", item.IDTIPODOC);
            }
            else
            {
                qry.Parameters.AddWithValue("@IDTIPODOC", DBNull.Value);
            }
            if (item.PRECIOANTERIOR != null)
            {
                qry.Parameters.AddWithValue("@PRECIOANTERIOR", item.PRECIOANTERIOR);
            }
            else
            {
                qry.Parameters.AddWithValue("@PRECIOANTERIOR", DBNull.Value);
            }
            if (item.PRECIONUEVO != null)
            {
                qry.Parameters.AddWithValue("@PRECIONUEVO", item.PRECIONUEVO);
            }
            else
            {
                qry.Parameters.AddWithValue("@PRECIONUEVO", DBNull.Value);
            }
            if (!string.IsNullOrEmpty(item.TIPOPRECIO))
            {
                qry.Parameters.AddWithValue("@TIPOPRECIO", item.TIPOPRECIO);
            }
            else
            {
                qry.Parameters.AddWithValue("@TIPOPRECIO", DBNull.Value);
            }
            if (item.AFECTO != null)
            {
                qry.Parameters.AddWithValue("@AFECTO", item.AFECTO);
            }
            else
            {
                qry.Parameters.AddWithValue("@AFECTO", DBNull.Value);
            }
            if (item.FECHAAFECTO != null)
            {
                qry.Parameters.AddWithValue("@FECHAAFECTO", item.FECHAAFECTO);
            }
            else
            {
                qry.Parameters.AddWithValue("@FECHAAFECTO", DBNull.Value);
            }
            if (item.IDUSUARIOAFECTO != null)
            {
                qry.Parameters.AddWithValue("@IDUSUARIOAFECTO", item.IDUSUARIOAFECTO);
            }
            else
            {
                qry.Parameters.AddWithValue("@IDUSUARIOAFECTO", DBNull.Value);
            }
        }

        /// <summary>
        /// Maps one row of the 27-column SELECT shared by Get and the three GetAll readers into a
        /// Kardex. The reader must be positioned on a row and expose every one of these column
        /// names, or the name indexer throws. Every column except IDKARDEX is checked for DBNull
        /// and left at the entity's default when NULL. Each value is turned to text and parsed back
        /// to the property's type.
        /// </summary>
        public Kardex ToEntity(SqlDataReader reader)
        {
            Kardex item = new Kardex();
            // IDKARDEX is the table's key, so it is read without a DBNull check.
            item.IDKARDEX = int.Parse(reader["IDKARDEX"].ToString());
            if (reader["IDPRODUCTO"] != DBNull.Value)
            {
                item.IDPRODUCTO = int.Parse(reader["IDPRODUCTO"].ToString());
            }
            if (reader["IDVENTA"] != DBNull.Value)
            {
                item.IDVENTA = int.Parse(reader["IDVENTA"].ToString());
            }
            if (reader["IDLOTE"] != DBNull.Value)
            {
                item.IDLOTE = int.Parse(reader["IDLOTE"].ToString());
            }
            if (reader["IDCOMPRA"] != DBNull.Value)
            {
                item.IDCOMPRA = int.Parse(reader["IDCOMPRA"].ToString());
            }
            if (reader["IDPROVEEDOR"] != DBNull.Value)
            {
                item.IDPROVEEDOR = int.Parse(reader["IDPROVEEDOR"].ToString());
            }
            if (reader["IDALMMOV"] != DBNull.Value)
            {
                item.IDALMMOV = int.Parse(reader["IDALMMOV"].ToString());
            }
            if (reader["IDTIPOMOV"] != DBNull.Value)
            {
                item.IDTIPOMOV = int.Parse(reader["IDTIPOMOV"].ToString());
            }
            if (reader["IDMEDICO"] != DBNull.Value)
            {
                item.IDMEDICO = int.Parse(reader["IDMEDICO"].ToString());
            }
            if (reader["FECHA"] != DBNull.Value)
            {
                // The date goes through its default string form under the current culture and
                // back, so seconds survive but fractions are dropped: 10:15:30.250 comes back as
                // 10:15:30. FECHAAFECTO below is read the same way.
                item.FECHA = DateTime.Parse(reader["FECHA"].ToString());
            }
            if (reader["CANTIDAD"] != DBNull.Value)
            {
                item.CANTIDAD = int.Parse(reader["CANTIDAD"].ToString());
            }
            if (reader["EXISTENCIAINICIAL"] != DBNull.Value)
            {
                item.EXISTENCIAINICIAL = int.Parse(reader["EXISTENCIAINICIAL"].ToString());
            }
            if (reader["EXSTENCIAFINAL"] != DBNull.Value)
            {
                item.EXSTENCIAFINAL = int.Parse(reader["EXSTENCIAFINAL"].ToString());
            }
            if (reader["RETENIDA"] != DBNull.Value)
            {
                item.RETENIDA = short.Parse(reader["RETENIDA"].ToString());
            }
            if (reader["NORECETA"] != DBNull.Value)
            {
                item.NORECETA = reader["NORECETA"].ToString();
            }
            if (reader["ATB"] != DBNull.Value)
            {
                item.ATB = short.Parse(reader["ATB"].ToString());
            }
            if (reader["CONTROLADO"] != DBNull.Value)
            {
                item.CONTROLADO = short.Parse(reader["CONTROLADO"].ToString());
            }
            if (reader["IDUSUARIO"] != DBNull.Value)
            {
                item.IDUSUARIO = int.Parse(reader["IDUSUARIO"].ToString());
            }
            if (reader["IDSUCURSAL"] != DBNull.Value)
            {
                item.IDSUCURSAL = int.Parse(reader["IDSUCURSAL"].ToString());
            }
            if (reader["FOLIODOC"] != DBNull.Value)
            {
                item.FOLIODOC = reader["FOLIODOC"].ToString();
            }
            if (reader["IDTIPODOC"] != DBNull.Value)
            {
                item.IDTIPODOC = int.Parse(reader["IDTIPODOC"].ToString());
            }
            if (reader["PRECIOANTERIOR"] != DBNull.Value)
            {
                item.PRECIOANTERIOR = decimal.Parse(reader["PRECIOANTERIOR"].ToString());
            }
            if (reader["PRECIONUEVO"] != DBNull.Value)
            {
                item.PRECIONUEVO = decimal.Parse(reader["PRECIONUEVO"].ToString());
            }
            if (reader["TIPOPRECIO"] != DBNull.Value)
            {
                item.TIPOPRECIO = reader["TIPOPRECIO"].ToString();
            }
            if (reader["AFECTO"] != DBNull.Value)
            {
                // A bit column reads as a bool whose text is True or False, which bool.Parse
                // accepts.
                item.AFECTO = bool.Parse(reader["AFECTO"].ToString());
            }
            if (reader["FECHAAFECTO"] != DBNull.Value)
            {
                item.FECHAAFECTO = DateTime.Parse(reader["FECHAAFECTO"].ToString());
            }
            if (reader["IDUSUARIOAFECTO"] != DBNull.Value)
            {
                item.IDUSUARIOAFECTO = int.Parse(reader["IDUSUARIOAFECTO"].ToString());
            }

            return item;
        }

        /// <summary>
        /// Maps one row of GetKardexByIdProducto's joined SELECT. It reads the aliases TIPOMOV,
        /// TIPODOC, FOLIO, USUARIO and SUCURSAL into name fields, where ToEntity reads the ids.
        /// IDPRODUCTO, IDKARDEX and IDTIPOMOV are parsed without a DBNull check. IDPRODUCTO cannot
        /// be NULL here because the query's WHERE matches it against the requested product.
        /// </summary>
        private static Kardex ToEntityKardex(SqlDataReader reader)
        {
            Kardex item = new Kardex();
            item.IDPRODUCTO = int.Parse(reader["IDPRODUCTO"].ToString());
            item.IDKARDEX = int.Parse(reader["IDKARDEX"].ToString());
            item.IDTIPOMOV = int.Parse(reader["IDTIPOMOV"].ToString());
            if (reader["FECHA"] != DBNull.Value)
            {
                item.FECHA = DateTime.Parse(reader["FECHA"].ToString());
            }

            if (reader["TIPOMOV"] != DBNull.Value)
            {
                item.TIPOMOV = reader["TIPOMOV"].ToString();
            }
            if (reader["TIPODOC"] != DBNull.Value)
            {
                item.TIPODOC = reader["TIPODOC"].ToString();
            }
            if (reader["FOLIO"] != DBNull.Value)
            {
                // FOLIO is the query's alias for TBAKARDEX.FOLIODOC, so the folio lands in FOLIO
                // here rather than in FOLIODOC.
                item.FOLIO = reader["FOLIO"].ToString();
            }
            if (reader["EXISTENCIAINICIAL"] != DBNull.Value)
            {
                // Stock and quantity are parsed as double. A quantity that FnKardex stored
                // negative for an outgoing movement keeps its sign, e.g. -5.
                item.EXISTENCIAINICIAL = double.Parse(reader["EXISTENCIAINICIAL"].ToString());
            }
            if (reader["CANTIDAD"] != DBNull.Value)
            {
                item.CANTIDAD = double.Parse(reader["CANTIDAD"].ToString());
            }
            if (reader["EXSTENCIAFINAL"] != DBNull.Value)
            {
                item.EXSTENCIAFINAL = double.Parse(reader["EXSTENCIAFINAL"].ToString());
            }
            if (reader["USUARIO"] != DBNull.Value)
            {
                // USUARIO and SUCURSAL are the user's login and the branch's name from the joined
                // tables, not their ids.
                item.USUARIO = reader["USUARIO"].ToString();
            }
            if (reader["SUCURSAL"] != DBNull.Value)
            {
                item.SUCURSAL = reader["SUCURSAL"].ToString();
            }
            return item;
        }
    }
}
