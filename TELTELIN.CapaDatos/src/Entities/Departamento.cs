/*
 * Department catalogue row. Its ACTIVO flag is bool? here, where Empleado and CuentaBanco use
 * short?.
 */
namespace TELTELIN.CapaDatos.Entities
{
    using System;

    public class Departamento
    {
        public int IDDEPARTAMENTO { get; set; }
        public string DESCRIPCION { get; set; }
        public DateTime? ULTACT { get; set; }
        public bool? ACTIVO { get; set; }
        public int? IDSRVECOMMERCE { get; set; }
    }
}
