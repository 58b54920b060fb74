using System.Data.SqlClient;
using TELTELIN.CapaDatos.Entities;


namespace TELTELIN.CapaDatos.ProviderSql
{
    /// <summary>
    /// Holds no members.
    /// </summary>
    public class MesSincronizadoSql
    {
    }
}
