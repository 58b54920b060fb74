/*
 * Copies purchases for one branch and client from the cloud service into the local database,
 * inserting only those not already stored locally, then adds any missing detail lines for each
 * purchase. The returned string counts newly inserted purchases or holds the exception message.
 */
using TELTELIN.CapaDatos.ProviderSql;
using TELTELIN.Client.Api;
using TELTELIN.CapaDatos.Entities;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace TELTELIN.Sync.App
{
    public class CompraSync
    {
        public static async Task<string> DownloadAsync(int sucursalId, int clienteId, string localConnString, CompraService _service)
        {
            var result = string.Empty;
            int comprasRowsAffected = 0;

            try
            {
                var comprasCloud = await _service.GetAll(sucursalId, clienteId);
                var comprasLocales = await CompraSql.GetAllAsync(sucursalId, localConnString);

                // If either list is null, nothing is synced.
                if (comprasCloud == null || comprasLocales == null)
                    return "No se ha obtenido nunca compra local o cloud";

                foreach (var compra in comprasCloud)
                {
                    // Local rows keep the cloud id in IDCOMPRAFOREIGN, so matching uses that field
                    // plus the branch.
                    var currentCompra = comprasLocales.FirstOrDefault(p => p.IDCOMPRAFOREIGN == compra.IDCOMPRA && p.IDSUCURSAL == compra.IDSUCURSAL);

                    if (currentCompra == null)
                    {
                        // The cloud id moves to IDCOMPRAFOREIGN so later runs find this row;
                        // IDCOMPRA then takes the id that Insert returns.
                        compra.IDCOMPRAFOREIGN = compra.IDCOMPRA;
                        compra.IDCOMPRA = CompraSql.Insert(compra, localConnString, false);

                        // Only inserts returning a positive id are counted; existing purchases are
                        // not.
                        if (compra.IDCOMPRA > 0)
                            comprasRowsAffected++;
                    }
                    else
                    {
                        // Reusing the local id makes the detail lines attach to the local
                        // purchase.
                        compra.IDCOMPRA = currentCompra.IDCOMPRA;
                    }

                    //Detalles
                    if (compra.IDCOMPRA > 0)
                    {
                        var detallesLocales = CompraDetalleSql.GetByCompraId(compra.IDCOMPRA, localConnString, false);

                        if (detallesLocales != null && compra.CompraDetalles != null)
                        {
                            foreach (var cloud in compra.CompraDetalles)
                            {
                                // Each local detail holds its cloud detail id in IDCOMPRADETLOCAL.
                                var detalleLocal = detallesLocales.FirstOrDefault(p => p.IDCOMPRADETLOCAL == cloud.IDCOMPRADET && p.IDSUCURSAL == compra.IDSUCURSAL);

                                if (detalleLocal == null)
                                {
                                    cloud.IDCOMPRA = compra.IDCOMPRA;
                                    cloud.IDCOMPRADETLOCAL = cloud.IDCOMPRADET;
                                    cloud.IDSUCURSAL = compra.IDSUCURSAL;

                                    CompraDetalleSql.Insert(cloud, localConnString, false);
                                }
                            }
                        }
                    }
                }

                result = $"Se han descargado {comprasRowsAffected} registros de compras";
            }
            catch (Exception ex)
            {
                // The loop stops at the first exception, and the message replaces the count.
                result = ex.Message;
            }


            return result;
        }
    }
}
