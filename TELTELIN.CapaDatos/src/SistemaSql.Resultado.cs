namespace TELTELIN.CapaDatos
{
    public partial class SistemaSql
    {
        /// <summary>
        /// Result of a folio operation: the last folio before and after the operation and how many
        /// rows it touched.
        /// </summary>
        public class SistemaResult
        {
            /// <summary>
            /// Último Folio de la base de datos antes de la operación.
            /// </summary>
            public int FolioAnterior { get; set; }

            /// <summary>
            /// Último Folio de la base de datos después de la operación.
            /// </summary>
            public int FolioActual { get; set; }

            /// <summary>
            /// La cantidad de registros afectados en la operación, ya sea registros insertados, actualizados o eliminados.
            /// </summary>
            public int RegistrosAfectados { get; set; }
        }
    }
}
