using TELTELIN.CapaDatos.Entities;
using TELTELIN.CapaDatos.ProviderSql;
using TELTELIN.Sync.App.Properties;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace TELTELIN.Sync.App
{
    public partial class Main : Form
    {
        #region Sincronización TELTELIN Nube

        private void sincronizarButton_Click(object sender, EventArgs e)
        {
            SincronizarRalveTia();
        }

        /// <summary>
        /// Runs the TELTELIN Nube sync off the UI thread. While it runs, the button and the
        /// frequency are disabled, the tray shows the active icon and isDownloadScopeBusy keeps the
        /// timer or the button from starting another.
        /// </summary>
        private async void SincronizarRalveTia()
        {
            if (isDownloadScopeBusy) return;

            isDownloadScopeBusy = true;
            sincronizarButton.Enabled = false;
            frecuenciaRalveTiaValue.Enabled = false;
            trayIcon.Icon = new System.Drawing.Icon(GetType(), "sync_active.ico");
            try
            {
                await Task.Run(() => SincronizarTablasRalveTia());
            }
            finally
            {
                isDownloadScopeBusy = false;
                sincronizarButton.Enabled = true;
                frecuenciaRalveTiaValue.Enabled = true;
                trayIcon.Icon = new System.Drawing.Icon(GetType(), "sync.ico");
            }
        }

        /// <summary>
        /// Downloads from TELTELIN Nube the transfers and returns bound for this branch that are
        /// not in the local database yet, then the branch's purchases (CompraSync). Each transfer
        /// is inserted unreconciled and related to the original (IDALMMOVRELACIONADO and
        /// IDAPLICACIONRELACIONADO), so the branch can receive it.
        /// </summary>
        private async Task<bool> CheckTraspasos()
        {
            int sucursalId = sistema.IdSucursal.Value;
            int clienteId = sistema.RalveTiaIdCliente ?? 0;

            var traspasosResult = await _almacenService.GetAllBySucursalDestinoAsync(sucursalId, clienteId);
            if (traspasosResult.Error != null)
            {
                Invoke((Action)(() =>
                {
                    eventosGridView.Rows.Add(DateTime.Now, $"Traspasos: {traspasosResult.Error.Codigo} {traspasosResult.Error.Mensaje}");
                }));
                return false;
            }

            int traspasosDescargados = 0;
            foreach (AlmacenMovimiento traspaso in traspasosResult.AlmacenMovimientos)
            {
                if (AlmacenMovimientoSql.ExistsByRelacionado(traspaso.IDALMMOV, traspaso.IDAPLICACION, connString)) continue;

                traspaso.IDALMMOVRELACIONADO = traspaso.IDALMMOV;
                traspaso.IDAPLICACIONRELACIONADO = traspaso.IDAPLICACION;
                traspaso.IDAPLICACION = sistema.IdAplicacion;
                traspaso.CONCILIADO = false;
                traspaso.IDALMMOV = AlmacenMovimientoSql.Insert(traspaso, connString, true);
                if (traspaso.IDALMMOV <= 0) continue;

                traspasosDescargados++;
                if (traspaso.AlmacenMovimientoDetalles == null) continue;
                foreach (AlmacenMovimientoDetalle detalle in traspaso.AlmacenMovimientoDetalles)
                {
                    detalle.IDALMMOV = traspaso.IDALMMOV;
                    detalle.IDAPLICACION = sistema.IdAplicacion;
                    AlmacenMovimientoDetalleSql.Insert(detalle, connString, true);
                }
            }

            string mensajeCompras = await CompraSync.DownloadAsync(sucursalId, clienteId, connString, _compraService);
            Invoke((Action)(() =>
            {
                eventosGridView.Rows.Add(DateTime.Now, $"Se han descargado {traspasosDescargados} traspasos");
                eventosGridView.Rows.Add(DateTime.Now, mensajeCompras);
            }));
            return true;
        }

        /// <summary>
        /// Runs the local database update script (ActualizarBdLocalScript.sql, beside the
        /// executable) with this system's branch and application, and shows the result in
        /// actualizarBdLocalLabel.
        /// </summary>
        private async Task ConsolidarBdLocal()
        {
            actualizarBdLocalButton.Enabled = false;
            actualizarBdLocalLabel.Text = "Actualizando la base de datos local...";
            try
            {
                int resultado = await Helpers.Helpers.UpdateDatabaseAsync(sistema.IdSucursal.Value, sistema.IdAplicacion.Value, connString, "ActualizarBdLocalScript.sql");
                actualizarBdLocalLabel.Text = resultado > 0
                    ? "La base de datos local se ha actualizado correctamente"
                    : "No se encontró el script de actualización de la base de datos local";
            }
            catch (Exception ex)
            {
                actualizarBdLocalLabel.Text = "Error al actualizar la base de datos local: " + ex.Message;
            }
            actualizarBdLocalButton.Enabled = true;
        }

        #endregion

        #region Dominios

        /// <summary>
        /// Looks up the branch's public address and writes it to the domain's configured DNS record
        /// (GoDaddy domains API). The result goes to the event log.
        /// </summary>
        private async void ActualizarDominios()
        {
            if (esActualizarDominiosBusy) return;

            esActualizarDominiosBusy = true;
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    string ip = (await client.GetStringAsync(Settings.Default.IpPublicaUrl)).Trim();

                    var request = new HttpRequestMessage(HttpMethod.Put, string.Format("{0}/v1/domains/{1}/records/{2}/{3}",
                        Settings.Default.GoDaddyApiUrl.TrimEnd('/'), goDaddyDomain, goDaddyRecordType, goDaddyRecordName));
                    request.Headers.TryAddWithoutValidation("Authorization", string.Format("sso-key {0}:{1}", goDaddyKey, goDaddySecret));
                    request.Content = new StringContent(JsonConvert.SerializeObject(new[] { new { data = ip, ttl = 600 } }), Encoding.UTF8, "application/json");

                    HttpResponseMessage response = await client.SendAsync(request);
                    eventosGridView.Rows.Add(DateTime.Now, response.IsSuccessStatusCode
                        ? $"Dominio {goDaddyRecordName}.{goDaddyDomain} actualizado a {ip}"
                        : $"Actualizar dominios: {(int)response.StatusCode} {await response.Content.ReadAsStringAsync()}");
                }
            }
            catch (Exception ex)
            {
                eventosGridView.Rows.Add(DateTime.Now, "Actualizar dominios: " + ex.Message);
            }
            esActualizarDominiosBusy = false;
        }

        #endregion
    }
}
