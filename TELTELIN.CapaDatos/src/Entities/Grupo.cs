/*
 * Holds a Grupo catalog entry as settable properties; every field but the int key IDGRUPO is
 * nullable, so a new instance starts with all of them null.
 */
using System;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.Entities
{
    public class Grupo
    {
        public int IDGRUPO { get; set; }
        public string DESCRIPCION { get; set; }
        public decimal? COMISION { get; set; }
        public int? IDAREAIMPRESION { get; set; }
        public int? ORDEN { get; set; }
        public int? TIPOGRUPO { get; set; }
        public DateTime? ULTACT { get; set; }
        public bool? ACTIVO { get; set; }
        public int? IDSRVECOMMERCE { get; set; }
    }
}
