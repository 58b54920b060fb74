/*
 * Holds one user: identity and contact text, POS permission switches, per-action validation flags,
 * and optional links to a post, a branch and a table. It only stores values, and deciding what
 * each flag permits is left to the code that reads it.
 */
using System;

namespace TELTELIN.CapaDatos.Entities
{
    #pragma warning disable 1591

    using System;
    
    public partial class Usuario
    {
        public int IDUSUARIO { get; set; }
        public string NOMBRE { get; set; }
        public string APELLIDO { get; set; }
        public string USUARIO { get; set; }
        public string DOMICILIO { get; set; }
        public string TELEFONO { get; set; }
        public string EMAIL { get; set; }
        public string OBSERVACIONES { get; set; }
        public string CONTRASENIA { get; set; }
        /// <summary>
        /// ACTIVO, VALIDACIONESCAJA, SOLOMESA and EPRECIO1 to EPRECIO5 are nullable shorts, not
        /// bools. They must be compared with numbers, and null must be handled apart from 0.
        /// </summary>
        public Nullable<short> ACTIVO { get; set; }
        public Nullable<short> VALIDACIONESCAJA { get; set; }
        public Nullable<short> SOLOMESA { get; set; }
        public Nullable<int> IDMESA { get; set; }
        public Nullable<short> EPRECIO1 { get; set; }
        public Nullable<short> EPRECIO2 { get; set; }
        public Nullable<short> EPRECIO3 { get; set; }
        public Nullable<short> EPRECIO4 { get; set; }
        public Nullable<short> EPRECIO5 { get; set; }
        public Nullable<bool> CANCELACIONES { get; set; }
        public Nullable<bool> DEVOLUCIONES { get; set; }
        public Nullable<bool> REEMBOLSOS { get; set; }
        public Nullable<bool> RETIROS { get; set; }
        public Nullable<bool> ESSUPERVISORPOS { get; set; }
        /// <summary>
        /// IDAPLICACION is a non-nullable Guid here, unlike the nullable one on Sucursal and Venta,
        /// so a Guid? value must be unwrapped before it is assigned.
        /// </summary>
        public System.Guid IDAPLICACION { get; set; }
        public Nullable<bool> ESTIPOROL { get; set; }
        public Nullable<int> IDPUESTO { get; set; }
        public Nullable<int> IDSUCURSAL { get; set; }
        /// <summary>
        /// VALIDARAPERTURACAJON through VALIDARELIMVTAG are separate nullable bools. Each must be
        /// checked on its own, and null is neither true nor false.
        /// </summary>
        public Nullable<bool> VALIDARAPERTURACAJON { get; set; }
        public Nullable<bool> VALIDARDEPOSITO { get; set; }
        public Nullable<bool> VALIDARRETIRO { get; set; }
        public Nullable<bool> VALIDARMOVCAJA { get; set; }
        public Nullable<bool> VALIDARPRECIO { get; set; }
        public Nullable<bool> VALIDARDEVOLUCION { get; set; }
        public Nullable<bool> VALIDARCANCELAR { get; set; }
        public Nullable<bool> VALIDARDESHACER { get; set; }
        public Nullable<bool> VALIDARDESCMAXIMO { get; set; }
        public Nullable<bool> VALIDARDESCIMPORTE { get; set; }
        public Nullable<bool> VALIDARREIMPRIMIR { get; set; }
        public Nullable<bool> VALIDARQUITARPROD { get; set; }
        public Nullable<bool> VALIDARELIMVTAG { get; set; }
        public string IDCOMPUESTO { get; set; }
    }
}
