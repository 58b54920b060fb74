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
        /// Corre la sincronización con TELTELIN Nube fuera del hilo de la interfaz. Mientras corre,
        /// el botón y la frecuencia quedan deshabilitados, la bandeja muestra el ícono activo y
        /// isDownloadScopeBusy evita que el timer o el botón empiecen otra.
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
                await Task.Run(() => _bwRalveTia_DoWork());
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
        /// Descarga de TELTELIN Nube los traspasos y devoluciones con destino a esta sucursal que aún
        /// no están en la base local, y después las compras de la sucursal (CompraSync). Cada traspaso
        /// se inserta sin conciliar y relacionado con el original (IDALMMOVRELACIONADO e
        /// IDAPLICACIONRELACIONADO), para que la sucursal lo reciba.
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

            string compras = await CompraSync.DownloadAsync(sucursalId, clienteId, connString, _compraService);
            Invoke((Action)(() =>
            {
                eventosGridView.Rows.Add(DateTime.Now, $"Se han descargado {traspasosDescargados} traspasos");
                eventosGridView.Rows.Add(DateTime.Now, compras);
            }));
            return true;
        }

        /// <summary>
        /// Corre el script de actualización de la base de datos local (ActualizarBdLocalScript.sql,
        /// junto al ejecutable) con la sucursal y la aplicación de este sistema, y muestra el
        /// resultado en actualizarBdLocalLabel.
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
        /// Consulta la dirección pública de la sucursal y la escribe en el registro DNS configurado
        /// del dominio (API de dominios de GoDaddy). El resultado queda en la bitácora de eventos.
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
