using System;
using System.IO;
using System.Windows.Forms;
using TELTELIN.CapaDatos.ProviderSql;
using Xunit;

namespace TELTELIN.Tests
{
    /// <summary>
    /// The domain DNS update (GoDaddy stand-in, public-address lookup stand-in), and the
    /// product images loaded by code from a folder.
    /// </summary>
    [Collection("Programa")]
    public class DominiosImagenesTests
    {
        private readonly Programa programa;

        public DominiosImagenesTests(Programa programa) { this.programa = programa; }

        [Fact]
        public void ActualizarDominiosPoneLaDireccionPublicaEnElRegistro()
        {
            Programa.Setting("GoDaddyApiUrl", programa.Web.Url + "godaddy");
            Programa.Setting("IpPublicaUrl", programa.Web.Url + "ip");
            programa.Asignar("goDaddyDomain", "dominio.example");
            programa.Asignar("goDaddyRecordName", "www");
            programa.Asignar("goDaddyRecordType", "A");
            programa.Asignar("goDaddyKey", "testkey");
            programa.Asignar("goDaddySecret", "testsecret");
            programa.Asignar("esActualizarDominiosHabilitado", true);
            // The lookup answers the caller's address: the program calls it over loopback.
            string ip = "127.0.0.1";

            programa.Llamar("btnactualizardominios_Click", null, EventArgs.Empty);
            Programa.Esperar(() => programa.Web.Get("_admin/state/godaddy").Contains("\"A www\":[{\"data\":\"" + ip + "\""),
                "the record was not updated");
            Programa.Esperar(() => programa.Eventos().Contains($"Dominio www.dominio.example actualizado a {ip}"), "no event");

            // A key GoDaddy refuses is logged with its answer.
            programa.Asignar("goDaddySecret", "otra");
            programa.Llamar("btnactualizardominios_Click", null, EventArgs.Empty);
            Programa.Esperar(() => programa.Eventos().Exists(e => e.StartsWith("Actualizar dominios: 401")), "the refusal was not logged");
        }

        [Fact]
        public void CargarImagenesPorCodigo()
        {
            string carpeta = Host.NewData();
            foreach (string nombre in new[] { "1001.jpg", "1002.png", "sincodigo.jpg" })
                File.WriteAllBytes(Path.Combine(carpeta, nombre), new byte[] { 0xFF, 0xD8, 0xFF });
            string cs = (string)programa.Campo("connString");
            programa.Main.Invoke((Action)(() => ((Control)programa.Campo("txtrutaimagenesproductos")).Text = carpeta));
            var producto = ProductoSql.GetByCodigo("1002", cs);
            int antes = ImagenSql.GetAllByProductoId(producto.IDPRODUCTO, cs).Count;

            programa.Responder("btnbuscarimagenesecommerce_Click");
            Assert.Contains(ImagenSql.GetAllByProductoId(producto.IDPRODUCTO, cs), i => i.RUTA == Path.Combine(carpeta, "1002.png"));
            // Images already registered are not loaded again.
            programa.Responder("btnbuscarimagenesecommerce_Click");
            Assert.Equal(antes + 1, ImagenSql.GetAllByProductoId(producto.IDPRODUCTO, cs).Count);
        }
    }
}
