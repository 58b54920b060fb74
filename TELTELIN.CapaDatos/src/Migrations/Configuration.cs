/*
 * Sets up Entity Framework migrations for POSContext with automatic migrations turned off. After
 * migrating, Seed upserts reference data: four e-commerce platforms and two product types, so that
 * rerunning it updates rows rather than duplicating them.
 */
namespace TELTELIN.CapaDatos.Migrations
{
    using TELTELIN.CapaDatos.DbContext;
    using TELTELIN.CapaDatos.Entities;
    using System.Data.Entity;
    using System.Data.Entity.Migrations;

    internal sealed class Configuration : DbMigrationsConfiguration<POSContext>
    {
        public Configuration()
        {
            // Because this is false, every schema change must come from an explicit migration
            // class such as Initial.
            AutomaticMigrationsEnabled = false;
        }

        protected override void Seed(POSContext context)
        {
            // Rows are matched on NOMBRE, so renaming a platform here inserts a new row and leaves
            // the old one. Woocommerce gets no APIURL.
            context.PlataformasEcommerce.AddOrUpdate(
                p => p.NOMBRE,
                new PlataformaEcommerce { CODIGOECOMMERCE = "MELI",   NOMBRE = "Mercado Libre", APIURL = "https://api.mercadolibre.com/" },
                new PlataformaEcommerce { CODIGOECOMMERCE = "WOO",    NOMBRE = "Woocommerce" },
                new PlataformaEcommerce { CODIGOECOMMERCE = "LINIO",  NOMBRE = "Linio MX", APIURL ="https://sellercenter-api.linio.com.mx/" },
                new PlataformaEcommerce { CODIGOECOMMERCE = "CLARO",  NOMBRE = "Claro Shop", APIURL = "https://selfservice.claroshop.com/apicm/v1/" }
            );

            // Rows are matched on CODIGOTIPOPRODUCTO, so the names can change while codes "1" and
            // "2" stay the same.
            context.TipoProductos.AddOrUpdate(
                p => p.CODIGOTIPOPRODUCTO,
                new TipoProducto { CODIGOTIPOPRODUCTO = "1", NOMBRE = "Simple", ACTIVO = true },
                new TipoProducto { CODIGOTIPOPRODUCTO = "2", NOMBRE = "Variable", ACTIVO = true }
            );

        }
    }
}
