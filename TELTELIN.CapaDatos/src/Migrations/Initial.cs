/*
 * An empty migration: Up and Down change no schema; applying it only records it in the migration
 * history.
 */
namespace TELTELIN.CapaDatos.Migrations
{
    using System.Data.Entity.Migrations;
    
    public sealed partial class Initial : DbMigration
    {
        public override void Up()
        {
        }
        
        public override void Down()
        {
        }
    }
}
