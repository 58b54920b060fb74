/*
 * Holds a Medico entry with the int key IDMEDICO and NOMBRE, DOMICILIO, CEDULA and TELEFONO as
 * strings.
 */
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.Entities
{
    public class Medico
    {
        public int IDMEDICO { get; set; }
        public string NOMBRE { get; set; }
        public string DOMICILIO { get; set; }
        public string CEDULA { get; set; }
        public string TELEFONO { get; set; }
    }
}
