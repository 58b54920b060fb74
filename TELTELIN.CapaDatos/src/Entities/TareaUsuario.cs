/*
 * Per-user task record that also carries report figures such as assigned, completed and on-time
 * counts. The percentage and minute fields are strings, so any arithmetic on them needs parsing
 * first.
 */
using System;

namespace TELTELIN.CapaDatos.Entities
{
    #pragma warning disable 1591

    using System;
    
    public partial class TareaUsuario
    {
        public int IDTAREAUSUARIO { get; set; }
        public Nullable<int> IDTAREA { get; set; }
        public Nullable<int> IDUSUARIO { get; set; }
        public Nullable<System.DateTime> FECHAINICIO { get; set; }
        public Nullable<System.DateTime> FECHAFIN { get; set; }
        public Nullable<int> IDESTATUS { get; set; }
        public Nullable<int> DURACION { get; set; }
        public Nullable<bool> TERMINADAENTIEMPO { get; set; }       
        public string OBSERVACIONES { get; set; }
        public string NOMBRE { get; set; }
        public Nullable<int> TAREASASIGNADAS { get; set; }
        public Nullable<int> TAREASREALIZADAS { get; set; }
        public string PORCCUMPLIMIENTO { get; set; }
        public Nullable<int> FINALIZADASATIEMPO { get; set; }
        public string PORCFINALIZADOATIEMPO { get; set; }
        public string DESCRIPCION { get; set; }
        public string TIEMPOESTIMADOMIN { get; set; }
        public string DURACIONMIN { get; set; }
        /// <summary>
        /// EVIDENCIAREQUERIDA is a plain bool here but Nullable&lt;bool&gt; on Tarea, so copying it
        /// from a Tarea needs ?? false or GetValueOrDefault(). A new instance starts at false.
        /// </summary>
        public bool EVIDENCIAREQUERIDA { get; set; }
        public Nullable<System.Guid> USUARIOIDAPP { get; set; }
    }
}
