/*
 * ABRIR is set to 1, so CORTEZ through ELIMINAR take 2 to 6, and 0 names no member.
 */
namespace TELTELIN.CapaDatos
{
    public enum PermisoEnum { ABRIR=1, CORTEZ, EDITAR, CAMBIOS, CANCELAR, ELIMINAR }
}
