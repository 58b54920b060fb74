/*
 * Pairs a database object id with its table name, both as strings.
 */
namespace TELTELIN.ConsolidacionSucursales
{
    public class SqlResource
    {
        public string Id { get; set; }
        public string TableName { get; set; }
    }
}
