/*
 * Filter input for task queries, with assignment and recurrence selectors, assigned ids held both
 * as one string and as a list, and DiasRecurrenciaTarea pairs of a day number and a flag.
 */
using System.Collections.Generic;

namespace TELTELIN.CapaDatos.Entities
{
    public partial class TareaParametrosFiltrado
    {
        public int Asignacion { get; set; }
        public int Recurrencia { get; set; }
        public string IdAsignados { get; set; }
        public string IdUsuariosApp { get; set; } 
        /// <summary>
        /// Neither list is created by the class, so both stay null until assigned, and calling Add
        /// on one first throws NullReferenceException.
        /// </summary>
        public List<string> ListaIdAsignados { get; set; }
        public List<DiasRecurrenciaTarea> ListaRecurrencia { get; set; }

    }

    public partial class DiasRecurrenciaTarea
    {
        public int Dia { get; set; }
        public bool Valor { get; set; }
    }
}
