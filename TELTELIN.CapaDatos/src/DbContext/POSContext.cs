/*
 * Entity Framework 6 context built from a supplied connection string that exposes four entity
 * sets. Its model setup marks the RowVersion property of Publicacion as a concurrency token.
 */
using System.Data.Entity;

using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.DbContext
{
    public class POSContext : System.Data.Entity.DbContext
    {

        public POSContext(string connString) : base(connString)
        {
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // IsRowVersion makes EF add RowVersion to the WHERE clause of updates and deletes, so
            // saving a stale copy throws a concurrency exception.
            modelBuilder.Entity<Publicacion>()
                .Property(s => s.RowVersion)              
         .IsRowVersion();                                 
        }



        public virtual DbSet<Publicacion> Publicaciones { get; set; }
        public virtual DbSet<PlataformaEcommerce> PlataformasEcommerce { get; set; }
        public virtual DbSet<TipoProducto> TipoProductos { get; set; }
        public virtual DbSet<NubeConfig> NubeConfig { get; set; }



    }
}
