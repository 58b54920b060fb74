/*
 * Describes one conflict by table name, a string id and a DbConflictType from the Microsoft Sync
 * Framework data namespace.
 */
using Microsoft.Synchronization.Data;

namespace TELTELIN.ConsolidacionSucursales
{
    public class DbConflict
    {
        public string TableName { get; set; }
        public string Id { get; set; }
        public DbConflictType ConflictType { get; set; }
    }
}
