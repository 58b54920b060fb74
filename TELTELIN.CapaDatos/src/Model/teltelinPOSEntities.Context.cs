/*
 * Entity Framework context that exposes the TBACOTIZACIONPROVEEDOR and TBACOTIZACIONPROVEEDORDET
 * tables as DbSets. Because OnModelCreating throws, the model must come from the metadata named in
 * the connection string rather than from Code First conventions.
 */
namespace TELTELIN.CapaDatos.Model
{
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    
    public partial class teltelinPOSEntities : DbContext
    {
        /// <summary>
        /// Takes the connection string named teltelinPOSEntities from the application config.
        /// </summary>
        public teltelinPOSEntities()
            : base("name=teltelinPOSEntities")
        {
        }

        /// <summary>
        /// Accepts either a full connection string or a "name=..." reference, as DbContext does.
        /// </summary>
        public teltelinPOSEntities(string connString)
            : base(connString)
        {
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            throw new UnintentionalCodeFirstException();
        }
    
        public virtual DbSet<TBACOTIZACIONPROVEEDOR> TBACOTIZACIONPROVEEDOR { get; set; }
        public virtual DbSet<TBACOTIZACIONPROVEEDORDET> TBACOTIZACIONPROVEEDORDET { get; set; }
    }
}
