/*
 * Holds a static helper that takes a scope and a connection string, prepares a SQL Server lock
 * query on a new connection, and returns a flag that starts as false.
 */
using System;
using System.Data.SqlClient;

namespace TELTELIN.ConsolidacionSucursales
{
    public static class Helpers
    {
        public static bool CheckIfScopeIsBlocked(RalveTia scope, string connString)
        {
            bool blocked = false;
            try
            {
                using (var con = new SqlConnection(connString))
                {
                    // Each lock's resource_associated_entity_id is matched to a partition's
                    // hobt_id, so locked rows and pages resolve to their owning object id and
                    // table name.
                    var cmd = new SqlCommand(@"SELECT p.OBJECT_ID Id, OBJECT_NAME(p.OBJECT_ID) AS TableName FROM sys.dm_tran_locks l 
JOIN sys.partitions p ON l.resource_associated_entity_id = p.hobt_id
                                                        group by p.object_id", con);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return blocked;
        }
    }
}
