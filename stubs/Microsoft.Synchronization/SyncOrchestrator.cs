// Stand-in for Microsoft Sync Framework (Microsoft.Synchronization), which no registry serves:
// own code written from its callers (TELTELIN.ConsolidacionSucursales.SqlSync and the program),
// with only the members they use. A sync compares the rows of the scope's tables on both sides
// by primary key and inserts or updates, on the receiving side, the rows that are new or differ
// and that the sending side added or changed since the scope's last sync (every row before it).
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Microsoft.Synchronization.Data;
using Microsoft.Synchronization.Data.SqlServer;

namespace Microsoft.Synchronization
{
    /// <summary>
    /// Order of the legs of a sync: Upload goes from the local provider to the remote one,
    /// Download from the remote to the local one.
    /// </summary>
    public enum SyncDirectionOrder
    {
        Upload,
        Download,
        UploadAndDownload,
        DownloadAndUpload
    }

    /// <summary>
    /// Counts of one Synchronize call, per leg.
    /// </summary>
    public class SyncOperationStatistics
    {
        public DateTime SyncStartTime { get; internal set; }
        public DateTime SyncEndTime { get; internal set; }
        public int UploadChangesApplied { get; internal set; }
        public int UploadChangesFailed { get; internal set; }
        public int DownloadChangesApplied { get; internal set; }
        public int DownloadChangesFailed { get; internal set; }
    }

    /// <summary>
    /// Runs the legs that Direction asks for between LocalProvider and RemoteProvider. In a
    /// two-way direction the first leg runs first, so its source wins a row changed on both sides.
    /// </summary>
    public class SyncOrchestrator
    {
        public SqlSyncProvider LocalProvider { get; set; }
        public SqlSyncProvider RemoteProvider { get; set; }
        public SyncDirectionOrder Direction { get; set; }

        public SyncOperationStatistics Synchronize()
        {
            var stats = new SyncOperationStatistics { SyncStartTime = DateTime.Now };
            bool abrirLocal = LocalProvider.Connection.State != ConnectionState.Open;
            bool abrirRemoto = RemoteProvider.Connection.State != ConnectionState.Open;
            try
            {
                if (abrirLocal) LocalProvider.Connection.Open();
                if (abrirRemoto) RemoteProvider.Connection.Open();
                // Both sides must hold the scope before any row moves.
                LocalProvider.CargarScope();
                RemoteProvider.CargarScope();
                // What each side held after the last sync is kept in the local database, as a
                // remote one may sync with several local ones.
                LocalProvider.Huellas = ScopeInfo.LeerHuellas(LocalProvider.Connection, LocalProvider.ScopeName, "L");
                RemoteProvider.Huellas = ScopeInfo.LeerHuellas(LocalProvider.Connection, LocalProvider.ScopeName, "R");

                bool subirPrimero = Direction == SyncDirectionOrder.Upload || Direction == SyncDirectionOrder.UploadAndDownload;
                bool subir = Direction != SyncDirectionOrder.Download;
                bool bajar = Direction != SyncDirectionOrder.Upload;
                if (subir && subirPrimero) Subir(stats);
                if (bajar) Bajar(stats);
                if (subir && !subirPrimero) Subir(stats);
                ScopeInfo.Asegurar(LocalProvider.Connection);
                Recordar(LocalProvider, "L");
                Recordar(RemoteProvider, "R");
            }
            finally
            {
                if (abrirLocal) LocalProvider.Connection.Close();
                if (abrirRemoto) RemoteProvider.Connection.Close();
            }
            stats.SyncEndTime = DateTime.Now;
            return stats;
        }

        private void Subir(SyncOperationStatistics stats)
        {
            Enviar(LocalProvider, RemoteProvider, out int aplicados, out int fallidos);
            stats.UploadChangesApplied += aplicados;
            stats.UploadChangesFailed += fallidos;
        }

        private void Bajar(SyncOperationStatistics stats)
        {
            Enviar(RemoteProvider, LocalProvider, out int aplicados, out int fallidos);
            stats.DownloadChangesApplied += aplicados;
            stats.DownloadChangesFailed += fallidos;
        }

        /// <summary>
        /// Records in the local database what each row of the side holds now. A row that failed to
        /// apply (null) keeps its old record, so the next sync sends it again.
        /// </summary>
        private void Recordar(SqlSyncProvider lado, string nombre)
        {
            foreach (var tabla in lado.Tablas)
            {
                var desc = SqlSyncDescriptionBuilder.GetDescriptionForTable(tabla.TableName, lado.Connection);
                foreach (var fila in lado.LeerFilas(desc))
                {
                    string huella = SqlSyncProvider.Huella(desc, fila.Value);
                    if (!lado.Huellas.TryGetValue(SqlSyncProvider.Recordada(tabla.TableName, fila.Key), out string antes) || (antes != null && antes != huella))
                        ScopeInfo.GuardarHuella(LocalProvider.Connection, LocalProvider.ScopeName, nombre, tabla.TableName, fila.Key, huella);
                }
            }
        }

        /// <summary>
        /// One leg: for each table of the source's scope, the source rows new or changed since the
        /// last sync that the destination lacks or holds with other values, cut into batches of at
        /// most the source's MemoryDataCacheSize (KB; 0 is one batch per table) and applied on the
        /// destination.
        /// </summary>
        private static void Enviar(SqlSyncProvider origen, SqlSyncProvider destino, out int aplicados, out int fallidos)
        {
            aplicados = fallidos = 0;
            var lotes = new List<Tuple<DbSyncTableDescription, List<object[]>, HashSet<string>>>();
            foreach (var tabla in origen.Tablas)
            {
                var desc = SqlSyncDescriptionBuilder.GetDescriptionForTable(tabla.TableName, destino.Connection);
                var filasDestino = destino.LeerFilas(desc);
                var cambios = new List<object[]>();
                var existentes = new HashSet<string>();
                foreach (var fila in origen.LeerFilas(desc))
                {
                    if (origen.Huellas.TryGetValue(SqlSyncProvider.Recordada(tabla.TableName, fila.Key), out string huella) && huella == SqlSyncProvider.Huella(desc, fila.Value))
                        continue;
                    if (!filasDestino.TryGetValue(fila.Key, out object[] actual))
                        cambios.Add(fila.Value);
                    else if (!Iguales(desc, fila.Value, actual))
                    {
                        cambios.Add(fila.Value);
                        existentes.Add(fila.Key);
                    }
                }
                origen.OnSyncProgress(new DbSyncProgressEventArgs(tabla.TableName, DbSyncStage.SelectingChanges, cambios.Count, 0, 0, 0));

                long limite = origen.MemoryDataCacheSize * 1024L, tamanio = 0;
                var lote = new List<object[]>();
                foreach (var fila in cambios)
                {
                    long t = fila.Sum(v => v is string s ? s.Length * 2L : v is byte[] b ? b.LongLength : 8L);
                    if (limite > 0 && lote.Count > 0 && tamanio + t > limite)
                    {
                        lotes.Add(Tuple.Create(desc, lote, existentes));
                        lote = new List<object[]>();
                        tamanio = 0;
                    }
                    lote.Add(fila);
                    tamanio += t;
                }
                if (lote.Count > 0) lotes.Add(Tuple.Create(desc, lote, existentes));
            }

            int numero = 0;
            var porTabla = new Dictionary<string, int[]>();
            foreach (var l in lotes)
            {
                string tabla = l.Item1.TableName;
                if (!porTabla.ContainsKey(tabla)) porTabla[tabla] = new int[3];
                var cuenta = porTabla[tabla];
                foreach (var fila in l.Item2)
                {
                    bool existe = l.Item3.Contains(SqlSyncProvider.Llave(l.Item1, fila));
                    if (destino.Aplicar(l.Item1, fila, existe)) cuenta[existe ? 1 : 0]++;
                    else
                    {
                        cuenta[2]++;
                        origen.Huellas[SqlSyncProvider.Recordada(tabla, SqlSyncProvider.Llave(l.Item1, fila))] = null;
                    }
                }
                destino.OnBatchApplied(new DbBatchAppliedEventArgs(++numero, lotes.Count));
                if (l == lotes.Last(x => x.Item1.TableName == tabla))
                    destino.OnSyncProgress(new DbSyncProgressEventArgs(tabla, DbSyncStage.ApplyingChanges, cuenta.Sum(), cuenta[0], cuenta[1], cuenta[2]));
            }
            aplicados = porTabla.Values.Sum(c => c[0] + c[1]);
            fallidos = porTabla.Values.Sum(c => c[2]);
        }

        private static bool Iguales(DbSyncTableDescription desc, object[] a, object[] b)
        {
            for (int i = 0; i < a.Length; i++)
            {
                if (!desc.Columns[i].Sincronizable) continue;
                if (a[i] is byte[] x && b[i] is byte[] y) { if (!x.SequenceEqual(y)) return false; }
                else if (!Equals(a[i], b[i])) return false;
            }
            return true;
        }
    }
}
