/*
 * Holds a nullable client reference, a DateTime? FECHA and an int? HABITACION under an int key.
 */
using System;

namespace TELTELIN.CapaDatos.Entities
{
   public class Reservacion
    {
        public int IDRESERVACION { get; set; }
        public Nullable<int> IDCLIENTE { get; set; }
        public Nullable<DateTime> FECHA { get; set; }
        public Nullable<int> HABITACION { get; set; }
    }
}
