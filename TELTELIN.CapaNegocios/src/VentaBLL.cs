/*
 * Handles merchandise returns against a sale found by document type and folio. Each public entry
 * point loads the sale and its lines through the data-layer providers. It then checks every
 * requested ProductoDevolucion against the sale's open lines by product, earlier return status,
 * quantity and, when asked, the days allowed since the sale, and reports the outcome as a code and
 * message in a DevolucionResult. Writes start only after that check: stock goes up, a kardex
 * movement is recorded, the line gets status 9, any lot quantity is restored, and for "CR" sales
 * the client and sale balances drop by the returned amount. Devolucion passes its writes to
 * fnDevolver and may return part of a request, while the two numbered methods write only when
 * every item passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELTELIN.CapaDatos;
using TELTELIN.CapaDatos.Entities;
using static TELTELIN.CapaDatos.ProviderSql.ExistenciaSql;

namespace TELTELIN.CapaNegocios
{
    /// <summary>
    /// Has only static methods and one nested request type, so no state carries over between calls
    /// and each call reads the sale again through connString.
    /// </summary>
    public class VentaBLL
    {
        /// <summary>
        /// validacionDiasDevolucion of 0 turns off the per-item day limit. condicionDevolucion of 0
        /// makes the request all-or-nothing: if any item fails, nothing is written. Any other value
        /// returns the items that passed and reports the rest. esRalveTiaHabilitado, idSucursal,
        /// usuarioIdApp and idAplicacion are only passed on to the data-layer calls.
        /// </summary>
        public static DevolucionResult Devolucion(int idTipoDoc, string folioVenta, List<ProductoDevolucion> ListaDevolucion, int idUsuario,
            string connString, int validacionDiasDevolucion, int condicionDevolucion, bool esRalveTiaHabilitado = false,
            int? idSucursal = 0, Guid? usuarioIdApp = null,
            Guid? idAplicacion = null)
        {
            // One result object collects codes, messages and both product lists for the whole
            // call. fnDevolver later fills in its amount and final code.
            DevolucionResult result = new DevolucionResult();
            try
            {
                // The same sale object is used later for the date check and for the credit
                // balances. No reload happens after the writes.
                Venta ventaResult = TELTELIN.CapaDatos.ProviderSql.VentaSql.GetByFolioDev(idTipoDoc, folioVenta, connString, esRalveTiaHabilitado,
                    idSucursal, idAplicacion);
                // A missing sale and a sale with IDVENTA 0 both count as not found and get code
                // "00", with the folio put into the message.
                if (ventaResult == null || ventaResult.IDVENTA == 0)
                {
                    result.CodigoRespuesta = "00";
                    result.Mensaje = string.Format(VentaResources._00, folioVenta);
                }
                else if (ventaResult?.CANCELADO == -1)
                {
                    result.CodigoRespuesta = "01";
                    result.Mensaje = VentaResources._01;
                }
                else
                if (ventaResult?.CANCELADO != -1)
                {
                    // The lines are loaded once, and every request item is checked against this
                    // list in memory.
                    List<VentaArticulo> ventaArticulo = TELTELIN.CapaDatos.ProviderSql.VentaArticuloSql.GetAllByVentaId(ventaResult.IDVENTA, connString, esRalveTiaHabilitado, idAplicacion);
                    // A null list and an empty list are told apart ("06" versus "08"). Both return
                    // at once, before either result list is created.
                    if (ventaArticulo == null)
                    {
                        result.CodigoRespuesta = "06";
                        result.Mensaje = VentaResources._06;
                        return result;
                    }
                    else
                    if (ventaArticulo.Count == 0)
                    {
                        result.CodigoRespuesta = "08";
                        result.Mensaje = VentaResources._08;
                        return result;
                    }
                    else

                    if (ListaDevolucion.Count <= ventaArticulo.Count)
                    {
                        // Both lists are created here, so code later in this branch and in
                        // fnDevolver can add to them without null checks.
                        result.ProductoNODevueltos = new List<ProductoDevolucion>();
                        result.ProductosDevueltos = new List<VentaArticulo>();
                        // Failure codes overwrite each other, so CodigoRespuesta shows the last
                        // failure. Messages are appended with += so every failure stays in
                        // Mensaje.
                        foreach (ProductoDevolucion articuloDevolucion in ListaDevolucion)
                        {
                            // The first filter picks every line of the requested product. An empty
                            // match means the product is not in the sale, which gives "03".
                            List<VentaArticulo> resultArticuloDev = ventaArticulo.Where(x => x.IDPRODUCTO == articuloDevolucion.IdProducto).ToList();
                            if (resultArticuloDev.Count > 0)
                            {
                                // Lines with any IDESTATUSART value are left out, so only lines
                                // never returned can match. If a product has lines but none are
                                // open, the item gets "09".
                                resultArticuloDev = resultArticuloDev.Where(x => x.IDESTATUSART == null).ToList();
                                if (resultArticuloDev.Count > 0)
                                {
                                    // With no day limit, only the quantity has to match a line
                                    // exactly.
                                    if (validacionDiasDevolucion == 0)
                                    {
                                        // The quantity has to equal a single line's CANTIDAD. For
                                        // example, with open lines of 2 and 3 units of one
                                        // product, a request for 3 picks the 3-unit line, while a
                                        // request for 5 fails with "05" even though 5 units were
                                        // sold.
                                        resultArticuloDev = resultArticuloDev.Where(x => x.CANTIDAD == articuloDevolucion.Cantidad).ToList();
                                        if (resultArticuloDev.Count > 0)
                                        {
                                            // Setting status 9 on the in-memory line makes the
                                            // filter above skip it. A second request for the same
                                            // product and quantity then cannot take the same line.
                                            // Nothing is stored until fnDevolver runs.
                                            resultArticuloDev.First().IDESTATUSART = 9;
                                            result.ProductosDevueltos.Add(resultArticuloDev.First());
                                        }
                                        else
                                        {
                                            // The quantity failure keeps the request item, not a
                                            // sale line, so the caller gets back exactly what it
                                            // sent.
                                            result.CodigoRespuesta = "05";
                                            result.Mensaje += string.Format(VentaResources._05, folioVenta, articuloDevolucion.Codigo,
                                                articuloDevolucion.Nombre, articuloDevolucion.Cantidad);

                                            result.ProductoNODevueltos.Add(articuloDevolucion);
                                        };
                                    }
                                    else
                                    {
                                        // DateTime.Now.Date is midnight today, and FECHADEVENTA
                                        // must have a value here or .Value throws. A sale at 15:00
                                        // three days ago gives 2 days 9 hours, and ts.Days reads
                                        // 2.
                                        TimeSpan ts = (DateTime.Now.Date - ventaResult.FECHADEVENTA.Value);

                                        // A null or zero diasParaDevolucion fails this test, so
                                        // such a product can never be returned under the day
                                        // limit. With a 10-day-old sale and a limit of 7, 10 <= 7
                                        // is false, which gives "07".
                                        if (ts.Days <= articuloDevolucion.diasParaDevolucion && articuloDevolucion.diasParaDevolucion > 0)
                                        {
                                            // Once the item is within its day limit, the same
                                            // exact-quantity match as the branch without a limit
                                            // applies.
                                            resultArticuloDev = resultArticuloDev.Where(x => x.CANTIDAD == articuloDevolucion.Cantidad).ToList();
                                            if (resultArticuloDev.Count > 0)
                                            {
                                                resultArticuloDev.First().IDESTATUSART = 9;
                                                result.ProductosDevueltos.Add(resultArticuloDev.First());
                                            }
                                            else
                                            {
                                                result.CodigoRespuesta = "05";
                                                result.Mensaje += string.Format(VentaResources._05, folioVenta, articuloDevolucion.Codigo,
                                                    articuloDevolucion.Nombre, articuloDevolucion.Cantidad);

                                                result.ProductoNODevueltos.Add(articuloDevolucion);
                                            };
                                        }
                                        else
                                        {
                                            // An item past its limit, or with no usable limit, is
                                            // reported with "07" and never reaches the quantity
                                            // check.
                                            result.CodigoRespuesta = "07";
                                            result.Mensaje += string.Format(VentaResources._07, articuloDevolucion.Codigo, articuloDevolucion.Nombre, articuloDevolucion.Cantidad);
                                            result.ProductoNODevueltos.Add(articuloDevolucion);
                                        }
                                    }
                                }
                                else
                                {
                                    // The product is in the sale, but each of its lines already
                                    // has a status.
                                    result.CodigoRespuesta = "09";
                                    result.Mensaje += string.Format(VentaResources._09, articuloDevolucion.Codigo, articuloDevolucion.Nombre,
                                        articuloDevolucion.Cantidad);
                                    result.ProductoNODevueltos.Add(articuloDevolucion);
                                }
                            }
                            else
                            {
                                // No line of the sale has this product.
                                result.CodigoRespuesta = "03";
                                result.Mensaje += string.Format(VentaResources._03, folioVenta, articuloDevolucion.Codigo, articuloDevolucion.Nombre,
                                    articuloDevolucion.Cantidad);
                                result.ProductoNODevueltos.Add(articuloDevolucion);
                            }


                        }
                        // If no item passed, fnDevolver does not run. The result then keeps the
                        // last failure code and the built-up messages.
                        if (result.ProductosDevueltos.Count > 0)
                        {
                            // In all-or-nothing mode, one failed item returns with no writes at
                            // all. ProductosDevueltos still lists the items that would have
                            // passed, and their status 9 exists only in memory.
                            if (condicionDevolucion == 0 && result.ProductoNODevueltos.Count > 0)
                            {
                                return result;
                            }
                            // fnDevolver gets the same list as both its returned and not-returned
                            // arguments. It also gets the existing result, so the failure list and
                            // messages built here carry into its final code choice.
                            result = fnDevolver(result.ProductosDevueltos, result.ProductosDevueltos, folioVenta, idUsuario, ventaResult,
                                result, connString, esRalveTiaHabilitado, idSucursal, usuarioIdApp, idAplicacion);

                        }
                    }
                    else
                    {
                        // Code "04" replaces the message instead of appending to it, because no
                        // item was checked.
                        result.CodigoRespuesta = "04";
                        result.Mensaje = string.Format(VentaResources._04, folioVenta);
                    }
                }
            }
            catch (Exception ex)
            {
                // Every exception goes back to the caller, so a failure partway through the writes
                // leaves earlier writes in place.
                throw ex;
            }
            return result;
        }

        public static DevolucionResult fnDevolver(List<VentaArticulo> productosDevueltos,
            List<VentaArticulo> productosNoDevueltos,
            string folioVenta, int idUsuario,
            Venta ventaResult, DevolucionResult result, string connString,
            bool esRalveTiaHabilitado, int? idSucursal = 0,
            Guid? usuarioIdApp = null,
            Guid? idAplicacion = null)
        {
            // For each line, four steps run in order: stock update, kardex record, line status,
            // then lot. The kardex needs the before and after stock that the stock update returns.
            foreach (VentaArticulo item in productosDevueltos)
            {
                // The returned amount adds up the stored net amount of each whole line. Because
                // only exact-quantity matches get here, no proration is needed. Lines worth 150
                // and 50 add 200 to the total.
                result.ImporteDevolucion += (item.IMPORTENETO.Value);
                // The true flag goes with the return direction. The returned ExistenciaInicial and
                // ExistenciaFinal are recorded unchanged in the kardex entry that follows.
                ExistenciaResult resultActualizacionExistencia = TELTELIN.CapaDatos.ProviderSql.ExistenciaSql.ActualizarExistencia(item.IDPRODUCTO.Value, item.CANTIDAD.Value, true, connString,
                    esRalveTiaHabilitado, idSucursal);
                // The kardex row is tied to the product, lot, sale and ANTIBIOTICO flag of the
                // sale line. Its movement type is DevolucionSobreVenta and it carries the folio.
                TELTELIN.CapaDatos.ProviderSql.KardexSql.FnKardex(idUsuario, (int)item.IDPRODUCTO, null,
                    resultActualizacionExistencia.ExistenciaInicial,
                    resultActualizacionExistencia.ExistenciaFinal,
                    item.CANTIDAD,
                    item.IDLOTE,
                    item.IDVENTA, item.ANTIBIOTICO,
                    TipoMovEnum.DevolucionSobreVenta, folioVenta, connString,
                    null, null, null,
                    esRalveTiaHabilitado,
                    idSucursal,
                    usuarioIdApp,
                    idAplicacion);

                // This stores status 9, the same value the validation set in memory, so later
                // calls see the line as returned and skip it.
                TELTELIN.CapaDatos.ProviderSql.VentaArticuloSql.UpdateIdEstatusArt(item.IDVENTAART, 9, connString,
                    esRalveTiaHabilitado,
                    idAplicacion);
                // Lot quantity is restored only when the line has a positive IDLOTE.
                if (item.IDLOTE != null && item.IDLOTE > 0)
                {
                    TELTELIN.CapaDatos.ProviderSql.LoteSql.ActualizaCantidadLote((int)item.IDLOTE, item.CANTIDAD.Value, true, connString);
                }

            }

            //Ajustar el saldo en la tabla cliente y venta, solo en caso de que la condición de pago sea de Crédito
            if (ventaResult.CONDPAGO == "CR")
            {
                // New balances are the values loaded with the sale minus the total returned here.
                // For example, CREDITOSALDO 1000 and SALDO 400, with 200 returned, gives 800 and
                // 200. The new values are written as absolutes, not as changes.
                decimal SaldoCliente = ventaResult.CREDITOSALDO.Value - result.ImporteDevolucion;
                decimal saldoVenta = ventaResult.SALDO.Value - result.ImporteDevolucion;
                // A credit sale with no IDCLIENTE changes neither balance, not even the sale's own
                // SALDO.
                if (ventaResult.IDCLIENTE != null)
                {
                    TELTELIN.CapaDatos.ProviderSql.ClienteSql.AjustarSaldo((int)ventaResult.IDCLIENTE, SaldoCliente, connString);;
                    TELTELIN.CapaDatos.ProviderSql.VentaSql.AjustarSaldo(ventaResult.IDVENTA, saldoVenta, connString,
                        esRalveTiaHabilitado: esRalveTiaHabilitado,
                        idSucursal: idSucursal,
                        idAplicacion: idAplicacion);
                }
            }
            // With no failures, the code is "02" and the message is replaced. Otherwise "10" keeps
            // the built-up failure messages and adds a readable list of what was returned.
            if (result.ProductoNODevueltos.Count == 0)
            {
                result.CodigoRespuesta = "02";
                result.Mensaje = VentaResources._02;
            }
            else
            {
                result.CodigoRespuesta = "10";
                foreach (var item in result.ProductosDevueltos)
                {
                    // Each returned line adds code, name and quantity, followed by two line
                    // breaks, to strProductosDevueltos.
                    result.strProductosDevueltos += (item.CODIGO + " - " + item.NOMBRE + " - Cantidad: " + item.CANTIDAD + ".\n\n");
                }
            }
            return result;
        }

        /// <summary>
        /// One requested return line. IdProducto, Cantidad and the display fields Codigo and Nombre
        /// come from the caller. The two numbered methods fill IdVentaArt, IdVenta and Antibiotico
        /// from the matched sale line and use IdLote as given. diasParaDevolucion is read only when
        /// a day limit is on.
        /// </summary>
        public class ProductoDevolucion
        {
            public Int32 IdProducto { get; set; }
            public String Nombre { get; set; }
            public String Codigo { get; set; }
            public Decimal Cantidad { get; set; }
            public Int32 IdLote { get; set; }
            public Int32? Antibiotico { get; set; }
            public Int32 IdVentaArt { get; set; }
            public Int32 IdVenta { get; set; }
            public Int32? diasParaDevolucion { get; set; }
        }

        /// <summary>
        /// A variant that does its own checks and writes, with no partial mode. Any failure on any
        /// item leaves the database untouched. Its code numbers differ from Devolucion: "04" is
        /// cancelled, "06" is too many items, "08" and "09" are list errors, and "09" also means
        /// already returned.
        /// </summary>
        public static 
            DevolucionResult Devolucion06042021(int idTipoDoc, string folioVenta, List<ProductoDevolucion> ListaDevolucion, int idUsuario, 
            string connString,int validacionDiasDevolucion, bool esRalveTiaHabilitado = false, int? idSucursal = 0, Guid? usuarioIdApp = null,
            Guid? idAplicacion = null)
        {
            // contador counts the sale lines checked without a product match for the current
            // request item. It is reset for each item, so after the loop it holds the value for
            // the last item only.
            int contador = 0;

            // This adds up the net amounts of matched lines while checking, so the credit
            // adjustment later does not need a second pass.
            decimal? importeDevolucion = 0;
            DevolucionResult result = new DevolucionResult();
            try
            {
                Venta ventaResult = TELTELIN.CapaDatos.ProviderSql.VentaSql.GetByFolioDev(idTipoDoc, folioVenta, connString, esRalveTiaHabilitado,
                    idSucursal, idAplicacion);
                if (ventaResult == null || ventaResult.IDVENTA == 0)
                {
                    result.CodigoRespuesta = "00";
                    result.Mensaje = "No se encontró ninguna venta con el Folio " + folioVenta + ".";
                }
                else if (ventaResult?.CANCELADO == -1)
                {
                    result.CodigoRespuesta = "04";
                    result.Mensaje = "El estatus del folio es cancelado.";
                }
                else
                if (ventaResult?.CANCELADO != -1)
                {
                    List<VentaArticulo> ventaArticulo = TELTELIN.CapaDatos.ProviderSql.VentaArticuloSql.GetAllByVentaId(ventaResult.IDVENTA, connString, esRalveTiaHabilitado, idAplicacion);
                    if (ventaArticulo == null)
                    {
                        result.CodigoRespuesta = "08";
                        result.Mensaje = "No se completó la devolución. Error al obtener la lista de artículos de la venta.";
                        return result;
                    }
                    else
                    if (ventaArticulo.Count == 0)
                    {
                        result.CodigoRespuesta = "09";
                        result.Mensaje = "No se completó la devolución. La lista de artículos de la venta está vacía.";
                        return result;
                    }
                    else

                    if (ListaDevolucion.Count <= ventaArticulo.Count)
                    {
                        // Only the failure list is created here. This variant has no
                        // returned-products list, because success means every item was returned.
                        result.ProductoNODevueltos = new List<VentaBLL.ProductoDevolucion>();
                        //Seccion donde valida si los productos que ya se marcaron para devolver existen en la venta
                        foreach (var item in ListaDevolucion)
                        {
                            contador = 0;
                            // Empty names and codes become "" so the messages built by
                            // concatenation stay the same shape.
                            if (string.IsNullOrEmpty(item.Nombre))
                            {
                                item.Nombre = "";
                            }

                            if (string.IsNullOrEmpty(item.Codigo))
                            {
                                item.Codigo = "";
                            }
                            foreach (var i in ventaArticulo)
                            {
                                // The loop goes through the sale lines in order. The first open
                                // line of the product decides the item's outcome, and the break
                                // ends the search for that item.
                                if (i.IDPRODUCTO == item.IdProducto)
                                {
                                    if (i.IDESTATUSART == null)
                                    {
                                        if (validacionDiasDevolucion == 0)
                                        {
                                            // Only the first open sale line with the product is
                                            // checked, because of the break below. A matching
                                            // quantity on a later line of the same product is
                                            // never tried.
                                            if (item.Cantidad == i.CANTIDAD)
                                            {
                                                // A match copies the line's identifiers onto the
                                                // request item. The write phase then works only from
                                                // ListaDevolucion and never looks at the sale lines
                                                // again.
                                                item.IdVentaArt = i.IDVENTAART;
                                                importeDevolucion = importeDevolucion + i.IMPORTENETO;
                                                item.IdVenta = (int)i.IDVENTA;
                                                item.Antibiotico = i.ANTIBIOTICO == null ? null : (Int32?)(int)i.ANTIBIOTICO;
                                                // Marking the in-memory line as returned stops a
                                                // later request item for the same product from
                                                // matching it again.
                                                i.IDESTATUSART = 9;
                                            }
                                            else
                                            {
                                                result.CodigoRespuesta = "05";
                                                result.Mensaje += "No se completó la devolución porque la cantidad a devolver debe "
                                                    + "ser igual a lo vendido en el folio: " + folioVenta + " Para el producto:\n" +
                                                                item.Codigo + " - " + item.Nombre + ".\n\n";
                                                result.ProductoNODevueltos.Add(item);
                                            }
                                        }
                                        else
                                        {
                                            // This uses the same whole-day difference as
                                            // Devolucion. Here a null diasParaDevolucion also
                                            // fails the comparison, but a limit of 0 still allows
                                            // a return on the day of the sale.
                                            TimeSpan ts = (DateTime.Now.Date - ventaResult.FECHADEVENTA.Value);
                                            if (ts.Days <= item.diasParaDevolucion)
                                            {
                                                if (item.Cantidad == i.CANTIDAD)
                                                {
                                                    item.IdVentaArt = i.IDVENTAART;
                                                    importeDevolucion = importeDevolucion + i.IMPORTENETO;
                                                    item.IdVenta = (int)i.IDVENTA;
                                                    item.Antibiotico = i.ANTIBIOTICO == null ? null : (Int32?)(int)i.ANTIBIOTICO;
                                                    i.IDESTATUSART = 9;
                                                }
                                                else
                                                {
                                                    result.CodigoRespuesta = "05";
                                                    result.Mensaje += "No se completó la devolución porque la cantidad a devolver debe "
                                                        + "ser igual a lo vendido en el folio: " + folioVenta + " Para el producto:\n" +
                                                                    item.Codigo + " - " + item.Nombre + ".\n\n";
                                                    result.ProductoNODevueltos.Add(item);
                                                }
                                            }
                                            else
                                            {
                                                result.CodigoRespuesta = "07";
                                                result.Mensaje += "No se completó la devolución porque se venció la fecha para la devolución del producto:\n" +
                                                            item.Codigo + " - " + item.Nombre + ".\n\n";
                                                result.ProductoNODevueltos.Add(item);
                                            }
                                        }
                                        // Whatever the result, the first open line of the product
                                        // ends the search for this item.
                                        break;
                                    }
                                    else
                                    {
                                        // If this line was already returned but another open line
                                        // of the product exists, the search moves on to that line.
                                        // "09" is given only when every line of the product is
                                        // taken.
                                        if (ventaArticulo.Any(x => x.IDPRODUCTO == item.IdProducto && x.IDESTATUSART == null))
                                        {
                                            continue;
                                        }
                                        result.CodigoRespuesta = "09";
                                        result.Mensaje += "No se completó la devolución porque ya ha sido devuelto anteriormente el producto:\n " +
                                                    item.Codigo + " - " + item.Nombre + ".\n\n";
                                        result.ProductoNODevueltos.Add(item);
                                        break;
                                    }
                                }
                                else //Esto no valida nada, solo acumula al contador
                                {
                                    // When every sale line has failed to match the product,
                                    // contador equals the line count. With a 4-line sale, the
                                    // fourth miss sets "03".
                                    contador++;
                                    if (contador == ventaArticulo.Count)
                                    {
                                        result.CodigoRespuesta = "03";
                                        result.Mensaje += "No se completó la devolución porque el siguiente producto no se encuentra en la venta del folio "
                                        + folioVenta + ":\n" + item.Codigo + " - " + item.Nombre + ".\n\n";
                                        result.ProductoNODevueltos.Add(item);
                                        break;
                                    }
                                }
                            }
                        }

                        //Devolución de mercancía
                        if (contador < ventaArticulo.Count && result.CodigoRespuesta == null)
                        {
                            foreach (var item in ListaDevolucion)
                            {
                                // Stock, kardex, line status and lot are updated in the same order
                                // as in fnDevolver. Here the values come from the request item,
                                // not the sale line.
                                ExistenciaResult resultActualizacionExistencia = TELTELIN.CapaDatos.ProviderSql.ExistenciaSql.ActualizarExistencia(item.IdProducto, item.Cantidad, true, connString,
                                    esRalveTiaHabilitado, idSucursal);
                                TELTELIN.CapaDatos.ProviderSql.KardexSql.FnKardex(idUsuario, item.IdProducto, null,
                                    resultActualizacionExistencia.ExistenciaInicial,
                                    resultActualizacionExistencia.ExistenciaFinal,
                                    item.Cantidad,
                                    item.IdLote, item.IdVenta, item.Antibiotico,
                                    TipoMovEnum.DevolucionSobreVenta, folioVenta, connString,
                                    null, null, null,
                                    esRalveTiaHabilitado,
                                    idSucursal,
                                    usuarioIdApp,
                                    idAplicacion);
                                TELTELIN.CapaDatos.ProviderSql.VentaArticuloSql.UpdateIdEstatusArt(item.IdVentaArt, 9, connString,
                                    esRalveTiaHabilitado,
                                    idAplicacion);
                                // IdLote is a plain int here, so any value of 0 or below skips the
                                // lot update.
                                if (item.IdLote > 0)
                                {
                                    TELTELIN.CapaDatos.ProviderSql.LoteSql.ActualizaCantidadLote(item.IdLote, item.Cantidad, true, connString);
                                };

                            }
                            //Ajustar el saldo en la tabla cliente y venta, solo en caso de que la condición de pago sea de Crédito
                            if (ventaResult.CONDPAGO == "CR")
                            {
                                // This is the same balance update as fnDevolver, using the total
                                // built up during validation.
                                decimal SaldoCliente = ventaResult.CREDITOSALDO.Value - importeDevolucion.Value;
                                decimal saldoVenta = ventaResult.SALDO.Value - importeDevolucion.Value;
                                if (ventaResult.IDCLIENTE != null)
                                {
                                    TELTELIN.CapaDatos.ProviderSql.ClienteSql.AjustarSaldo((int)ventaResult.IDCLIENTE, SaldoCliente, connString);
                                    TELTELIN.CapaDatos.ProviderSql.VentaSql.AjustarSaldo(ventaResult.IDVENTA, saldoVenta, connString,
                                        esRalveTiaHabilitado:esRalveTiaHabilitado,
                                        idSucursal:idSucursal, 
                                        idAplicacion: idAplicacion);
                                }
                            }
                            result.CodigoRespuesta = "02";
                            result.Mensaje = "Mercancía Devuelta Exitosamente.";
                            // On success the failure list is replaced by the whole request list.
                            result.ProductoNODevueltos = ListaDevolucion;
                        }
                    }
                    else
                    {
                        result.CodigoRespuesta = "06";
                        result.Mensaje = "Hay más productos marcados para devolver que en la venta.";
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
        /// The simplest variant. It has no day limit and no failure list, and it stops at the first
        /// failing item. Each failure replaces Mensaje instead of adding to it, so only one reason
        /// is reported. Writes follow only when every item matched.
        /// </summary>
        public static DevolucionResult Devolucion30032021(int idTipoDoc, string folioVenta, List<ProductoDevolucion> ListaDevolucion, int idUsuario, string connString,
            bool esRalveTiaHabilitado = false, int? idSucursal = 0, Guid? usuarioIdApp = null,
            Guid? idAplicacion = null)
        {
            int contador = 0;

            decimal? importeDevolucion = 0;
            DevolucionResult result = new DevolucionResult();
            try
            {
                Venta ventaResult = TELTELIN.CapaDatos.ProviderSql.VentaSql.GetByFolioDev(idTipoDoc, folioVenta, connString,
                                esRalveTiaHabilitado,
                                idSucursal, 
                                 idAplicacion);
                // The lines are loaded before the not-found check, but only when a sale was
                // returned. A sale with IDVENTA 0 is not treated as missing here.
                List<VentaArticulo> ventaArticulo = ventaResult == null ? null : TELTELIN.CapaDatos.ProviderSql.VentaArticuloSql.GetAllByVentaId(ventaResult.IDVENTA, connString, esRalveTiaHabilitado, idAplicacion);
                if (ventaResult == null)
                {
                    result.CodigoRespuesta = "00";
                    result.Mensaje = "No se encontró ninguna venta con ese Folio.";
                }
                else if (ventaResult?.CANCELADO == -1)
                {
                    result.CodigoRespuesta = "04";
                    result.Mensaje = "El estatus del folio es cancelado.";
                }
                else
                if (ventaResult?.CANCELADO != -1)
                {
                    // The item-count check uses the loaded list directly, with no separate
                    // handling for a null or empty list.
                    if (ListaDevolucion.Count <= ventaArticulo.Count)
                    {
                        //Seccion donde valida si los productos que ya se marcaron para devolver existen en la venta
                        foreach (var item in ListaDevolucion)
                        {
                            contador = 0;
                            if (string.IsNullOrEmpty(item.Nombre))
                            {
                                item.Nombre = "";
                            }

                            if (string.IsNullOrEmpty(item.Codigo))
                            {
                                item.Codigo = "";
                            }
                            foreach (var i in ventaArticulo)
                            {
                                if (i.IDPRODUCTO == item.IdProducto)
                                {
                                    if (i.IDESTATUSART == null)
                                    {
                                        // As in the other methods, only an exact quantity on the
                                        // first open line of the product is accepted.
                                        if (item.Cantidad == i.CANTIDAD)
                                        {
                                            item.IdVentaArt = i.IDVENTAART;
                                            importeDevolucion = importeDevolucion + i.IMPORTENETO;
                                            item.IdVenta = (int)i.IDVENTA;
                                            item.Antibiotico = i.ANTIBIOTICO == null ? null : (Int32?)(int)i.ANTIBIOTICO;
                                            // This sets the same in-memory status 9 as the other
                                            // methods, so repeated request items cannot share a
                                            // line.
                                            i.IDESTATUSART = 9;
                                        }
                                        else
                                        {
                                            result.CodigoRespuesta = "05";
                                            result.Mensaje = "No se devolvió la mercancía. La cantidad a devolver del producto "
                                                + item.Codigo + " - " + item.Nombre + " debe ser igual a lo comprado en el folio: " + folioVenta;
                                        }
                                        break;
                                    }
                                    else
                                    {
                                        // An already-returned line passes the search to a later
                                        // open line of the same product, if one exists.
                                        if (ventaArticulo.Any(x => x.IDPRODUCTO == item.IdProducto && x.IDESTATUSART == null))
                                        {
                                            continue;
                                        }
                                        result.CodigoRespuesta = "09";
                                        result.Mensaje = "No se completó la devolución porque el producto " + item.Codigo
                                            + " - " + item.Nombre + " ya ha sido devuelto anteriormente.";
                                        break;
                                    }
                                }
                                else //Esto no valida nada, solo acumula al contador
                                {
                                    // This counts misses in the same way as Devolucion06042021.
                                    contador++;
                                    if (contador == ventaArticulo.Count)
                                    {
                                        result.CodigoRespuesta = "03";
                                        result.Mensaje = "No se puede devolver el producto " + item.Codigo + " - " + item.Nombre
                                            + " porque no se encuentra en la venta del folio: " + folioVenta;
                                        break;
                                    }
                                }
                            }
                            // The request loop stops once the current item failed: not found
                            // (contador equals the line count), wrong quantity ("05"), or already
                            // returned ("09"). For example, if item two of five is not in the
                            // sale, items three to five are never checked.
                            if (!(contador != ventaArticulo.Count && result.CodigoRespuesta != "05") || result.CodigoRespuesta == "09")
                            {
                                break;
                            }
                        }

                        //Devolución de mercancía
                        if (contador < ventaArticulo.Count && result.CodigoRespuesta == null)
                        {
                            foreach (var item in ListaDevolucion)
                            {
                                ExistenciaResult resultActualizacionExistencia = TELTELIN.CapaDatos.ProviderSql.ExistenciaSql.ActualizarExistencia(item.IdProducto, item.Cantidad, true, connString,
                                    esRalveTiaHabilitado, idSucursal);
                                TELTELIN.CapaDatos.ProviderSql.KardexSql.FnKardex(idUsuario, item.IdProducto, null,
                                    resultActualizacionExistencia.ExistenciaInicial,
                                    resultActualizacionExistencia.ExistenciaFinal,
                                    item.Cantidad,
                                    item.IdLote, item.IdVenta, item.Antibiotico,
                                    TipoMovEnum.DevolucionSobreVenta, folioVenta, connString,
                                    null, null, null,
                                    esRalveTiaHabilitado,
                                    idSucursal,
                                    usuarioIdApp,
                                    idAplicacion);
                                TELTELIN.CapaDatos.ProviderSql.VentaArticuloSql.UpdateIdEstatusArt(item.IdVentaArt, 9, connString,
                                    esRalveTiaHabilitado,
                                    idAplicacion);
                                // The lot update uses the request's IdLote and skips values of 0
                                // or below.
                                if (item.IdLote > 0)
                                {
                                    TELTELIN.CapaDatos.ProviderSql.LoteSql.ActualizaCantidadLote(item.IdLote, item.Cantidad, true, connString);
                                };

                            }
                            //Ajustar el saldo en la tabla cliente y venta, solo en caso de que la condición de pago sea de Crédito
                            if (ventaResult.CONDPAGO == "CR")
                            {
                                // The balances are lowered by the total matched during validation,
                                // using the balances read with the sale.
                                decimal SaldoCliente = ventaResult.CREDITOSALDO.Value - importeDevolucion.Value;
                                decimal saldoVenta = ventaResult.SALDO.Value - importeDevolucion.Value;
                                if (ventaResult.IDCLIENTE != null)
                                {
                                    TELTELIN.CapaDatos.ProviderSql.ClienteSql.AjustarSaldo((int)ventaResult.IDCLIENTE, SaldoCliente, connString);
                                    // Here the optional arguments are passed by position, in the
                                    // order esRalveTiaHabilitado, idSucursal, idAplicacion.
                                    TELTELIN.CapaDatos.ProviderSql.VentaSql.AjustarSaldo(ventaResult.IDVENTA, saldoVenta, connString,
                                          esRalveTiaHabilitado,
                                idSucursal,
                                 idAplicacion);
                                }
                            }
                            // On success the code is "02", and ProductoNODevueltos is set to the
                            // full request list.
                            result.CodigoRespuesta = "02";
                            result.Mensaje = "Mercancía Devuelta Exitosamente.";
                            result.ProductoNODevueltos = ListaDevolucion;
                        }
                    }
                    else
                    {
                        result.CodigoRespuesta = "06";
                        result.Mensaje = "Hay más productos marcados para devolver que en la venta.";
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }
    }
}
