/*
 * Carries one branch's data: key, name, contact fields and several text settings.
 */
using System;

namespace TELTELIN.CapaDatos
{
    #region TbaSucursal


    public class TbaSucursal
    {
        #region PropiedadesAutomaticas

        public int IdSucursal { get; set; }

        public String Nombre { get; set; }

        public String DOMICILIO { get; set; }

        public String TELEFONO { get; set; }

        public String OBSERVACIONES { get; set; }

        public String SERVIDOR { get; set; }

        public String CONTRASENIA { get; set; }

        public String CONEXION { get; set; }

        /// <summary>
        /// IDLISTAPRECIOS is a string, unlike the int key IdSucursal, so any numeric value must be
        /// parsed by whatever reads it.
        /// </summary>
        public String IDLISTAPRECIOS { get; set; }


        #endregion
    }
    #endregion
}
