using System;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using TELTELIN.CapaDatos.ProviderSql;
using TELTELIN.eCommerce;
using Xunit;

namespace TELTELIN.Tests
{
    /// <summary>
    /// Job 13: the stock of a Mercado Libre listing reaches the product's listings on the other
    /// active platforms (Linio, Claro Shop stand-ins); job 14: the forced renewal of the Mercado
    /// Libre token, as btnrenovartokenmercadolibre does it.
    /// </summary>
    [Collection("Programa")]
    public class PlataformasTests
    {
        private readonly Programa programa;
        private string cs => (string)programa.Campo("connString");

        public PlataformasTests(Programa programa) { this.programa = programa; }

        private string Enviar(string path, string cuerpo, string tipo, Action<WebClient> encabezados = null)
        {
            using (var client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = tipo;
                encabezados?.Invoke(client);
                return client.UploadString(programa.Web.Url + path, cuerpo);
            }
        }

        [Fact]
        public void LaExistenciaDeMercadoLibreLlegaALinioYClaroShop()
        {
            // A listing with one variation of 6 units on Mercado Libre, and the same product on
            // Linio (sku) and Claro Shop (size), both still at 0.
            string token = EcommerceConectadoSql.GetByPlataformaId(1, cs).ACCESS_TOKEN;
            string item = Enviar("meli/items", "{\"title\":\"Playera\",\"price\":100,\"variations\":[{\"available_quantity\":6}]}",
                "application/json", c => c.Headers[HttpRequestHeader.Authorization] = "Bearer " + token);
            string publicacion = Regex.Match(item, "\"id\":\"(MLM\\d+)\"").Groups[1].Value;
            string variacion = Regex.Match(item, "\"variations\":\\[\\{\"id\":(\\d+)").Groups[1].Value;
            string sku = "SKU-" + variacion;
            programa.Web.Post("_admin/linio/products?UserID=linio@tienda.example", "[{\"SellerSku\":\"" + sku + "\",\"Quantity\":0}]");
            string marca = "2024-01-01T00:00:00";
            string firma;
            using (var sha = SHA256.Create())
                firma = string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes("claro-public-key" + marca + "claro-private-key")).Select(b => b.ToString("x2")));
            string talla = Regex.Match(Enviar($"claro/claro-public-key/{firma}/{marca}/tallas", "idcolor=1&estatus=activo&sku=" + sku + "&stock=0",
                "application/x-www-form-urlencoded"), "\"transactionid\":(\\d+)").Groups[1].Value;
            // A product id of its own, so the catalogue jobs leave these links alone.
            int producto = 900000 + int.Parse(talla);
            using (var cn = new SqlConnection(cs))
            {
                cn.Open();
                new SqlCommand("INSERT INTO TBAPRODUCTOECOMMERCE (IDPRODUCTO, IDECOMMERCE, IDESTATUS, IDPUBLICACION, IDVARIACION, IDTALLA) VALUES " +
                    $"({producto}, 1, 1, '{publicacion}', '{variacion}', NULL), ({producto}, 3, 1, '{sku}', NULL, NULL), ({producto}, 4, 1, '{talla}', NULL, {talla})", cn).ExecuteNonQuery();
            }

            // As the timer does it.
            programa.Asignar("esHabilitarSincronizacionPlataformas", true);
            programa.Llamar("SincronizarExistenciasSRVeCommercePlataformas");
            Programa.Esperar(() => programa.Eventos().Contains($"Claro: ID Talla:{talla} Stock:6 Estatus:activo Se actualizo la talla"), "Claro Shop was not updated");
            Assert.Contains($"\"{sku}\":{{\"SellerSku\":\"{sku}\",\"Quantity\":6}}", programa.Web.Get("_admin/state/linio"));
        }

        [Fact]
        public void RenovarTokenGuardaElNuevoOInformaElRechazo()
        {
            var mercadoLibre = EcommerceConectadoSql.GetByPlataformaId(1, cs);
            string anterior = mercadoLibre.ACCESS_TOKEN;

            // Forced, as the button does it, although the token is still valid.
            Assert.Contains("renovado", TeltelinEcommerce.ValidarTokenMercadoLibre(mercadoLibre, cs, true).Result);
            var guardado = EcommerceConectadoSql.GetByPlataformaId(1, cs);
            string estado = programa.Web.Get("_admin/state/meli");
            Assert.NotEqual(anterior, guardado.ACCESS_TOKEN);
            Assert.Contains("\"" + guardado.ACCESS_TOKEN + "\":", estado);
            Assert.Contains("\"" + guardado.REFRESHTOKEN + "\":", estado);
            Assert.Equal("21600", guardado.EXPIRES);
            Assert.True(DateTime.Now - guardado.FECHAULTIMOACCESO.Value < TimeSpan.FromMinutes(1));

            // A refresh token the server does not know is refused, reported, and nothing is saved.
            guardado.REFRESHTOKEN = "TG-desconocido";
            Assert.Contains("Error al renovar token de Mercado Libre Error:400invalid_grant",
                TeltelinEcommerce.ValidarTokenMercadoLibre(guardado, cs, true).Result);
            Assert.Equal(guardado.ACCESS_TOKEN, EcommerceConectadoSql.GetByPlataformaId(1, cs).ACCESS_TOKEN);
        }
    }
}
