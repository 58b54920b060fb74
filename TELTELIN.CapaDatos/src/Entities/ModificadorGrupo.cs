/*
 * Links an IDGRUPO to an IDMODIFICADOR, both nullable, under its own key.
 */
namespace TELTELIN.CapaDatos.Entities
{
    public class ModificadorGrupo
    {
        public int IDMODIFICADORGRUPO { get; set; }

        public int? IDGRUPO { get; set; }

        public int? IDMODIFICADOR { get; set; }
    }
}
