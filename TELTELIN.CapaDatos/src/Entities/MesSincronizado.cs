/*
 * Holds a MesSincronizado entry: an int key, a Nombre string and an optional SucursalId.
 */
namespace TELTELIN.CapaDatos.Entities
{
    public class MesSincronizado
    {
        public int MesSincronizadoId { get; set; }
        public string Nombre { get; set; }
        public int? SucursalId { get; set; }
    }
}
