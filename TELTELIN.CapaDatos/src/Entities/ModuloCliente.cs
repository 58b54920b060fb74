/*
 * Holds a ModuloCliente row linking IDCLIENTE to IDMODULO with a nullable DISPONIBLE flag, plus
 * DESCRIPCION and RAZONSOCIAL text kept beside the IDs.
 */
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.Entities
{
    public class ModuloCliente
    {
        public int IDMODULOCLIENTE { get; set; }
        public int? IDCLIENTE { get; set; }
        public int? IDMODULO { get; set; }
        public bool? DISPONIBLE { get; set; }

        public string DESCRIPCION { get; set; }
        public string RAZONSOCIAL { get; set; }
    }
}
