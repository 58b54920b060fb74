/*
 * Plain data holder for a return outcome: a response code and message, the products not returned
 * and those returned, a text form of the returned ones, and an amount.
 */
using TELTELIN.CapaDatos.Entities;
using System.Collections.Generic;

namespace TELTELIN.CapaNegocios
{
    public class DevolucionResult
    {
        public string CodigoRespuesta { get; set; }

        public string Mensaje { get; set; }

        public List<VentaBLL.ProductoDevolucion> ProductoNODevueltos { get; set; }

        public List<VentaArticulo> ProductosDevueltos { get; set; }

        public string strProductosDevueltos { get; set; }

        public decimal ImporteDevolucion { get; set; }
    }
}
