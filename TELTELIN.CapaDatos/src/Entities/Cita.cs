/*
 * Property bag with keys, a date and text. It carries both an IDSTATUS key and an ESTATUS string,
 * and nothing here links the two.
 */
using System;

namespace TELTELIN.CapaDatos.Entities
{
    public class Cita
    {
        public int IDCITA { get; set; }
        public int? IDCLIENTE { get; set; }
        public int? IDMEDICO { get; set; }
        public int? IDSTATUS { get; set; }
        public DateTime? FECHA { get; set; }
        public string OBSERVACIONES { get; set; }
        public string NOMBRE { get; set; }
        public string ESTATUS { get; set; }
    }

   
}
