/*
 * Holds a nullable product reference and three independent int? DIAS values: DIASINVENTARIO,
 * DIASENTREGA and DIASSEGURIDAD.
 */
using System;

namespace TELTELIN.CapaDatos.Entities
{
    public class ProductoReOrden
    {
        public int IDPRODUCTOREORDEN { get; set; }
        public Nullable<int> IDPRODUCTO { get; set; }
        public Nullable<int> DIASINVENTARIO { get; set; }
        public Nullable<int> DIASENTREGA { get; set; }
        public Nullable<int> DIASSEGURIDAD { get; set; }
    }
}
