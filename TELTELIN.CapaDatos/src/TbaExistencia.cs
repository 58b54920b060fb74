/*
 * Holds one stock record for a product at a branch, with current, minimum and ideal quantities.
 */
namespace TELTELIN.CapaDatos
{
    #region TbaExistencia


    public class TbaExistencia
    {
        #region PropiedadesAutomaticas

        public int IdExistencia { get; set; }

        public int IdProducto { get; set; }

        /// <summary>
        /// The three quantities are double, so fractional amounts such as 2.5 can be held.
        /// </summary>
        public double Existencia { get; set; }

        public double Minima { get; set; }

        public double Ideal { get; set; }

        public int IdSucursal { get; set; }


        #endregion
    }
    #endregion
}
