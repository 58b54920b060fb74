/*
 * Bank-account record whose owner may be a client or a supplier through two nullable ids; nothing
 * here requires exactly one of them.
 */
namespace TELTELIN.CapaDatos.Entities
{
    public class CuentaBanco
    {
        public int IDCUENTABANCO { get; set; }
        public int? IDCLIENTE { get; set; }
        public int? IDPROVEEDOR { get; set; }
        public int? IDBANCO { get; set; }
        public string CUENTA { get; set; }
        public short? ACTIVO { get; set; }
    }
}
