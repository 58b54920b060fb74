using System;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using TELTELIN.CapaDatos.ProviderSql;
using TELTELIN.eCommerce.Models;
using Xunit;

namespace TELTELIN.Tests
{
    /// <summary>
    /// The stock of a Mercado Libre listing reaches the product's listings on the other
    /// active platforms (Linio, Claro Shop stand-ins) even when the shop refuses it; and the
    /// forced renewal of the Mercado Libre token with its button.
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
        public void LaExistenciaDeMercadoLibreLlegaALinioYClaroShopAunqueLaTiendaFalle()
        {
            // A listing with one variation of 6 units on Mercado Libre, and the same product on
            // Linio (sku) and Claro Shop (size), both still at 0.
            string token = EcommerceConectadoSql.GetByPlataformaId((int)eCommerceType.mercadolibre, cs).ACCESS_TOKEN;
            string item = Enviar("meli/items", "{\"title\":\"Playera\",\"price\":100,\"variations\":[{\"available_quantity\":6}]}",
                "application/json", c => c.Headers[HttpRequestHeader.Authorization] = "Bearer " + token);
            string publicacion = Regex.Match(item, "\"id\":\"(MLM\\d+)\"").Groups[1].Value;
            string variacion = Regex.Match(item, "\"variations\":\\[\\{\"id\":(\\d+)").Groups[1].Value;
            string sku = "SKU-" + variacion;
            programa.Web.Post("_admin/linio/products?UserID=linio@tienda.example", "[{\"SellerSku\":\"" + sku + "\",\"Quantity\":0}]");
            string marcaTiempo = "2024-01-01T00:00:00";
            string firma;
            using (var sha = SHA256.Create())
                firma = string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes("claro-public-key" + marcaTiempo + "claro-private-key")).Select(b => b.ToString("x2")));
            string talla = Regex.Match(Enviar($"claro/claro-public-key/{firma}/{marcaTiempo}/tallas", "idcolor=1&estatus=activo&sku=" + sku + "&stock=0",
                "application/x-www-form-urlencoded"), "\"transactionid\":(\\d+)").Groups[1].Value;
            // A product id of its own, so the catalogue jobs leave these links alone.
            int producto = 900000 + int.Parse(talla);
            programa.Ejecutar("INSERT INTO TBAPRODUCTOECOMMERCE (IDPRODUCTO, IDECOMMERCE, IDESTATUS, IDPUBLICACION, IDVARIACION, IDTALLA) VALUES " +
                $"({producto}, 1, 1, '{publicacion}', '{variacion}', NULL), ({producto}, 2, 1, '{producto}', NULL, NULL), ({producto}, 3, 1, '{sku}', NULL, NULL), ({producto}, 4, 1, '{talla}', NULL, {talla})");

            // The shop refuses the update (no consumer key): its error is reported and the others still get the stock.
            programa.Ejecutar("UPDATE TBAECOMMERCECONECTADO SET CONSUMER_KEY = '' WHERE IDECOMMERCE = 2");
            try
            {
                // As the timer does it.
                programa.Asignar("esHabilitarSincronizacionPlataformas", true);
                programa.Llamar("SincronizarExistenciasSRVeCommercePlataformas");
                Programa.Esperar(() => programa.Eventos().Contains($"Claro: ID Talla:{talla} Stock:6 Estatus:activo Se actualizo la talla"), "Claro Shop was not updated");
            }
            finally { programa.Ejecutar("UPDATE TBAECOMMERCECONECTADO SET CONSUMER_KEY = 'ck_prueba' WHERE IDECOMMERCE = 2"); }
            Assert.Contains(programa.Eventos(), e => e.StartsWith("TELTELIN eCommerce: Unauthorized:") && e.Contains("woocommerce_rest_cannot_view"));
            Assert.Contains($"\"{sku}\":{{\"SellerSku\":\"{sku}\",\"Quantity\":6}}", programa.Web.Get("_admin/state/linio"));

            // Mercado Libre refusing the whole request (a wrong token) is reported too.
            token = EcommerceConectadoSql.GetByPlataformaId((int)eCommerceType.mercadolibre, cs).ACCESS_TOKEN;
            programa.Ejecutar("UPDATE TBAECOMMERCECONECTADO SET ACCESS_TOKEN = 'APP_USR-otro' WHERE IDECOMMERCE = 1");
            try
            {
                programa.Llamar("SincronizarExistenciasSRVeCommercePlataformas");
                Programa.Esperar(() => programa.Eventos().Exists(e => e.EndsWith("Mercado Libre: 401:invalid access token")), "the refusal was not reported");
            }
            finally { programa.Ejecutar($"UPDATE TBAECOMMERCECONECTADO SET ACCESS_TOKEN = '{token}' WHERE IDECOMMERCE = 1"); }
        }

        [Fact]
        public void RenovarTokenGuardaElNuevoOInformaElRechazo()
        {
            string anterior = EcommerceConectadoSql.GetByPlataformaId((int)eCommerceType.mercadolibre, cs).ACCESS_TOKEN;
            programa.Asignar("esHabilitarSincronizacionPlataformas", true);

            // The button forces the renewal although the token is still valid.
            programa.Responder("btnrenovartokenmercadolibre_Click");
            Programa.Esperar(() => programa.Eventos().Contains("El token de Mercado Libre ha sido renovado éxitosamente")
                && EcommerceConectadoSql.GetByPlataformaId((int)eCommerceType.mercadolibre, cs).ACCESS_TOKEN != anterior, "the token was not renewed");
            var guardado = EcommerceConectadoSql.GetByPlataformaId((int)eCommerceType.mercadolibre, cs);
            string estado = programa.Web.Get("_admin/state/meli");
            Assert.Contains("\"" + guardado.ACCESS_TOKEN + "\":", estado);
            Assert.Contains("\"" + guardado.REFRESHTOKEN + "\":", estado);
            Assert.Equal("21600", guardado.EXPIRES);
            Assert.True(DateTime.Now - guardado.FECHAULTIMOACCESO.Value < TimeSpan.FromMinutes(1));

            // A refresh token the server does not know is refused, reported, and nothing is saved.
            programa.Ejecutar("UPDATE TBAECOMMERCECONECTADO SET REFRESHTOKEN = 'TG-desconocido' WHERE IDECOMMERCE = 1");
            try
            {
                programa.Responder("btnrenovartokenmercadolibre_Click");
                Programa.Esperar(() => programa.Eventos().Exists(e => e.Contains("Error al renovar token de Mercado Libre Error:400invalid_grant")), "the refusal was not reported");
                Assert.Equal(guardado.ACCESS_TOKEN, EcommerceConectadoSql.GetByPlataformaId((int)eCommerceType.mercadolibre, cs).ACCESS_TOKEN);
            }
            finally { programa.Ejecutar($"UPDATE TBAECOMMERCECONECTADO SET REFRESHTOKEN = '{guardado.REFRESHTOKEN}' WHERE IDECOMMERCE = 1"); }
        }
    }
}
