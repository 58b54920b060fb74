/*
 * Combines a nullable product reference with four int? references, IDYEAR, IDMODELO, IDMARCA and
 * IDMOTOR, under one key.
 */
namespace TELTELIN.CapaDatos.Entities
{
    public class VehiculoCompatible
    {
        public int IDVEHICULOCOMPATIBLE { get; set; }

        public int? IDPRODUCTO { get; set; }

        public int? IDYEAR { get; set; }

        public int? IDMODELO { get; set; }

        public int? IDMARCA { get; set; }

        public int? IDMOTOR { get; set; }
    }
}
