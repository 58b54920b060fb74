using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using TELTELIN.CapaDatos.ProviderSql;
using TELTELIN.eCommerce.Models;
using Xunit;

namespace TELTELIN.Tests
{
    /// <summary>
    /// TELTELIN eCommerce catalogue, stock and orders against the WooCommerce
    /// stand-in, as the timers and buttons of Main run them.
    /// </summary>
    [Collection("Programa")]
    public class EcommerceTests
    {
        private readonly Programa programa;
        private string cs => (string)programa.Campo("connString");

        public EcommerceTests(Programa programa)
        {
            this.programa = programa;
            foreach (var bandera in new[] { "esHabilitarSRVeCommerce", "esHabilitarSincronizacionProductosSRVeCommerce",
                "esHabilitarSincronizacionExistenciasSRVeCommerce", "esHabilitarSincronizacionPedidosSRVeCommerce" })
                programa.Asignar(bandera, true);
            programa.Asignar("numeroPrecioTeltelinEcommerce", 2);
        }

        private JObject Tienda() => JObject.Parse(programa.Web.Get("_admin/state/woo"));

        private JToken ProductoDeLaTienda(string sku) =>
            (Tienda()["productos"] as JObject ?? new JObject()).Properties().Select(p => p.Value).FirstOrDefault(p => (string)p["sku"] == sku);

        [Fact]
        public void ProductosSeCreanSeEnlazanYLlevanPrecioYExistencia()
        {
            // The seed's products 1001 and 1002 with an image already on the web, so they qualify.
            programa.Ejecutar("INSERT INTO TBAIMAGEN (RUTA, RUTAREMOTA, IDTIPOIMAGEN, ACTIVO, IDPRODUCTO) VALUES " +
                "('1001.jpg', 'http://images.example/1001.jpg', 1, 1, 1), ('1002.jpg', 'http://images.example/1002.jpg', 1, 1, 2)");
            programa.Llamar("CrearProductosSRVeCommerce");
            programa.Llamar("ActualizarProductosSRVeCommerce", true);

            foreach (var (id, sku) in new[] { (1, "1001"), (2, "1002") })
            {
                JToken enTienda = ProductoDeLaTienda(sku);
                Assert.NotNull(enTienda);
                var enlace = ProductoEcommerceSql.GetByProductoIdAndEcommerceId(id, (int)eCommerceType.woocommerce, cs).Single();
                Assert.Equal((string)enTienda["id"], enlace.IDPUBLICACION);
            }
            Assert.Equal("9.50", (string)ProductoDeLaTienda("1001")["regular_price"]);

            // A price change goes out with the next timer run (changed since the last sync).
            programa.Ejecutar("UPDATE TBAPRODUCTO SET PRECIO2 = 11.25 WHERE IDPRODUCTO = 1");
            programa.Llamar("ActualizarProductosSRVeCommerce", true);
            Assert.Equal("11.25", (string)ProductoDeLaTienda("1001")["regular_price"]);

            // A stock change reaches the shop.
            programa.Ejecutar("UPDATE TBAEXISTENCIA SET EXISTENCIA = 42 WHERE IDPRODUCTO = 1 AND IDSUCURSAL = 1");
            programa.Llamar("ActualizarExistenciasSRVeCommerce", true);
            Programa.Esperar(() => (int?)ProductoDeLaTienda("1001")["stock_quantity"] == 42, "the stock did not reach the shop");
        }

        [Fact]
        public void ProductoSinNombreEcommerceSeInformaYNoSeCrea()
        {
            string codigo = "SN-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            programa.Ejecutar("INSERT INTO TBAPRODUCTO (CODIGO, NOMBRE, PRECIO1, ACTIVO, INGREDIENTE, VENTAECOMMERCE) VALUES ('" + codigo + "', 'Sin nombre', 5, -1, 0, 1)");
            programa.Ejecutar("INSERT INTO TBAEXISTENCIA (IDPRODUCTO, EXISTENCIA, IDSUCURSAL) SELECT IDPRODUCTO, 3, 1 FROM TBAPRODUCTO WHERE CODIGO = '" + codigo + "'");
            programa.Ejecutar("INSERT INTO TBAIMAGEN (RUTA, RUTAREMOTA, IDPRODUCTO) SELECT 'x.jpg', 'http://images.example/x.jpg', IDPRODUCTO FROM TBAPRODUCTO WHERE CODIGO = '" + codigo + "'");

            programa.Llamar("CrearProductosSRVeCommerce");
            Assert.Contains(codigo + " no se ha sincronizado a TELTELIN eCommerce por falta de nombre del producto", programa.Eventos());
            Assert.Null(ProductoDeLaTienda(codigo));
        }

        [Fact]
        public void UnPedidoDeLaTiendaSeDescarga()
        {
            programa.Web.Post("wp-json/wc/v3/orders?consumer_key=ck_prueba&consumer_secret=cs_prueba",
                "{\"status\":\"processing\",\"billing\":{\"first_name\":\"Ana\"}}");
            int enProceso = (Tienda()["pedidos"] as JObject).Properties().Count(p => (string)p.Value["status"] == "processing");
            int antes = programa.Eventos().Count;

            programa.Responder("btnforzarsincronizacionpedidossrvecommerce_Click");
            Programa.Esperar(() => programa.Eventos().Skip(antes).Contains($"Se han descargado {enProceso} pedidos de TELTELIN eCommerce"), "the order was not downloaded");
        }
    }
}
