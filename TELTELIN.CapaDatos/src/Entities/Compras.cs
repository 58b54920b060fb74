/*
 * Holds one purchase as plain settable properties, with no validation or logic of its own.
 */
using System.ComponentModel.DataAnnotations;

namespace TELTELIN.CapaDatos.Entities
{
    public class Compras
    {
        public int IDPROVEEDOR { get; set; }

        public int IDPRODUCTO { get; set; }

        /// <summary>
        /// This date and FECHADOC are plain strings, and nothing here checks their format.
        /// </summary>
        public string FECHA { get; set; }

        public string PROVEEDOR { get; set; }

        public string TIPODOC { get; set; }

        public string NODOC { get; set; }

        public string FECHADOC { get; set; }

        public double COSTO { get; set; }

    }
}
