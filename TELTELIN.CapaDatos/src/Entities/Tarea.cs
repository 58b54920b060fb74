/*
 * Carries one task: its dates and estimated time, seven day flags, assignment, status text and
 * colour, priority values and observations. Nothing here derives one field from another. Text such
 * as PERIODO, TIEMPO, ESTATUS or PRIORIDADDESCRIPCION must be filled by whoever builds the object,
 * and is not kept in step with IDTAREAPERIODO, IDESTATUS or IDPRIORIDAD.
 */
using System;

namespace TELTELIN.CapaDatos.Entities
{
    #pragma warning disable 1591

    using System;
    
    public partial class Tarea
    {
        public int IDTAREA { get; set; }
        public string DESCRIPCION { get; set; }
        public string NOMBRE { get; set; }
        public Nullable<System.DateTime> FECHAINICIO { get; set; }
        public Nullable<System.DateTime> FECHAFIN { get; set; }
        public Nullable<int> TIEMPOESTIMADO { get; set; }
        public Nullable<int> IDTAREAPERIODO { get; set; }
        /// <summary>
        /// DIA1 through DIA7 are independent nullable flags, and a null entry is neither set nor
        /// cleared, so code that reads them must decide how null counts.
        /// </summary>
        public Nullable<bool> DIA1 { get; set; }
        public Nullable<bool> DIA2 { get; set; }
        public Nullable<bool> DIA3 { get; set; }
        public Nullable<bool> DIA4 { get; set; }
        public Nullable<bool> DIA5 { get; set; }
        public Nullable<bool> DIA6 { get; set; }
        public Nullable<bool> DIA7 { get; set; }
        public Nullable<bool> EVIDENCIAREQUERIDA { get; set; }      
        public Nullable<int> IDTIPOASIGNACION { get; set; }
        public string ASIGNADO { get; set; }
        public string PERIODO { get; set; }
        public Nullable<DateTime> FECHADEALTA { get; set; }
        public string TIEMPO { get; set; }
        public Nullable<int> IDESTATUS { get; set; }
        public string ESTATUS { get; set; }
        public string ESTATUSCOLOR { get; set; }
        public Nullable<int> IDTAREAUSUARIO { get; set; }

        public Nullable<int> IDPRIORIDAD { get; set; }
        public string PRIORIDADDESCRIPCION { get; set; }
        public string COLOR { get; set; }

        public string OBSERVACIONES { get; set; }
    }
}
