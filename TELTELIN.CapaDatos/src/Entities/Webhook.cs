/*
 * Stored incoming webhook: raw CONTENIDO, TOPIC, SIGNATURE, ORIGEN and RESOURCE text, an optional
 * IDECOMMERCE link, a PROCESADA flag, and received and processed times. PROCESADA is nullable, so
 * a query for unhandled rows must decide whether null counts as not processed.
 */
using System;

namespace TELTELIN.CapaDatos.Entities
{
    #pragma warning disable 1591

    using System;
    
    public partial class Webhook
    {
        public int IDWEBHOOK { get; set; }
        public string CONTENIDO { get; set; }
        public string TOPIC { get; set; }
        public Nullable<int> IDECOMMERCE { get; set; }
        public string SIGNATURE { get; set; }
        public string ORIGEN { get; set; }
        public Nullable<bool> PROCESADA { get; set; }
        public string RESOURCE { get; set; }
        public Nullable<System.DateTime> FECHARECIBIDA { get; set; }
        public Nullable<System.DateTime> FECHAPROCESADA { get; set; }
    }
}
