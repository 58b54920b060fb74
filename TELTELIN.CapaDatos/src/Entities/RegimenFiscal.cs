/*
 * Holds a key, an int? CLAVESATREGFISCAL code and its description text.
 */
using System;

namespace TELTELIN.CapaDatos.Entities
{
    public class RegimenFiscal
    {
        public int IDREGIMENFISCAL { get; set; }

        public Nullable<int> CLAVESATREGFISCAL { get; set; }
        
        public string DESCRIPCION { get; set; }
}
}
