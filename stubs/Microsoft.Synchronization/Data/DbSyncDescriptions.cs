// Stand-in for Microsoft Sync Framework (Microsoft.Synchronization.Data), which no registry
// serves: own code written from its callers, with only the members they use. Descriptions of a
// scope, its tables and their columns, and the events a provider raises while it syncs.
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Microsoft.Synchronization.Data
{
    /// <summary>
    /// A scope: a name and the tables it syncs, parents before children.
    /// </summary>
    public class DbSyncScopeDescription
    {
        public DbSyncScopeDescription(string scopeName)
        {
            ScopeName = scopeName;
        }

        public string ScopeName { get; private set; }
        public Collection<DbSyncTableDescription> Tables { get; } = new Collection<DbSyncTableDescription>();
    }

    /// <summary>
    /// One table of a scope. FilterClause, when set, is a T-SQL condition on the table's columns
    /// (it may use the scope's filter parameter) that picks the rows the scope syncs.
    /// </summary>
    public class DbSyncTableDescription
    {
        public DbSyncTableDescription(string tableName)
        {
            TableName = tableName;
        }

        public string TableName { get; private set; }
        public string FilterClause { get; set; }
        public Collection<DbSyncColumnDescription> Columns { get; } = new Collection<DbSyncColumnDescription>();
        public DbSyncColumnDescription[] PrimaryKey => Columns.Where(c => c.IsPrimaryKey).ToArray();
    }

    public class DbSyncColumnDescription
    {
        public string Name { get; internal set; }
        public string Type { get; internal set; }
        public bool IsPrimaryKey { get; internal set; }
        public bool IsIdentity { get; internal set; }

        /// <summary>rowversion columns are set by the server and never written.</summary>
        internal bool Sincronizable => Type != "timestamp" && Type != "rowversion";
    }

    public enum DbConflictType
    {
        /// <summary>The destination refused the change (constraint, type or other SQL error).</summary>
        ErrorsOccurred
    }

    public enum DbSyncStage
    {
        SelectingChanges,
        ApplyingChanges
    }

    /// <summary>
    /// A change the destination could not apply; the row is skipped and counted as failed.
    /// </summary>
    public class DbApplyChangeFailedEventArgs : EventArgs
    {
        public DbApplyChangeFailedEventArgs(string tableName, string rowId, DbConflictType conflictType, Exception error)
        {
            TableName = tableName;
            RowId = rowId;
            ConflictType = conflictType;
            Error = error;
        }

        public string TableName { get; private set; }
        /// <summary>Primary key values of the row, joined by commas.</summary>
        public string RowId { get; private set; }
        public DbConflictType ConflictType { get; private set; }
        public Exception Error { get; private set; }
    }

    public class DbBatchAppliedEventArgs : EventArgs
    {
        public DbBatchAppliedEventArgs(int batchNumber, int totalBatches)
        {
            BatchNumber = batchNumber;
            TotalBatches = totalBatches;
        }

        public int BatchNumber { get; private set; }
        public int TotalBatches { get; private set; }
    }

    /// <summary>
    /// Raised by the source when it has selected a table's changes, and by the destination when it
    /// has applied them.
    /// </summary>
    public class DbSyncProgressEventArgs : EventArgs
    {
        public DbSyncProgressEventArgs(string tableName, DbSyncStage stage, int changes, int inserts, int updates, int failed)
        {
            TableName = tableName;
            Stage = stage;
            Changes = changes;
            Inserts = inserts;
            Updates = updates;
            Failed = failed;
        }

        public string TableName { get; private set; }
        public DbSyncStage Stage { get; private set; }
        public int Changes { get; private set; }
        public int Inserts { get; private set; }
        public int Updates { get; private set; }
        public int Failed { get; private set; }
    }
}
