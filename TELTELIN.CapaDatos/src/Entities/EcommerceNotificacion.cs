/*
 * Holds one notification record as settable auto-properties. Only IDECOMMERCENOTIF is a plain int,
 * reading 0 until assigned; every other value-type property is Nullable and starts as null.
 */
using System;

namespace TELTELIN.CapaDatos.Entities
{
    public class EcommerceNotificacion
    {
        public int IDECOMMERCENOTIF { get; set; }

        public Nullable<int> IDECOMMERCE { get; set; }

        public Nullable<DateTime> FECHAENVIADA { get; set; }

        public Nullable<DateTime> FECHARECIBIDA { get; set; }

        public string TIPONOTIFICACION { get; set; }

        public string RECURSO { get; set; }

        public Nullable<int> NUMEROINTENTOS { get; set; }

        public string BODY { get; set; }

        public string SIGNATURE { get; set; }

        public Nullable<bool> PROCESADA { get; set; }

        public Nullable<DateTime> FECHAPROCESADA { get; set; }
    }
}
