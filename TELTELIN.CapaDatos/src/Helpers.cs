/*
 * Provides a case-insensitive column-existence check for data records. It also builds a connection
 * string by taking the configured "teltelinPOSEntities1" template and swapping in the server,
 * catalog and password found in a given string.
 */
using System;
using System.Configuration;
using System.Data;

namespace TELTELIN.CapaDatos
{
    public static class Helpers
    {

        /// <summary>
        /// Scans the fields linearly; a record with zero fields returns false.
        /// </summary>
        public static bool HasColumn(this IDataRecord dr, string columnName)
        {
            for (int i = 0; i < dr.FieldCount; i++)
            {
                if (dr.GetName(i).Equals(columnName, StringComparison.InvariantCultureIgnoreCase))
                    return true;
            }
            return false;
        }

        public static string GetConnectionString(string connString)
        {
            // Each key must be present, because IndexOf returns -1 and Substring(-1) throws
            // ArgumentOutOfRangeException.
            string strServer = connString.Substring(connString.IndexOf("Data Source="));
            string strDb = connString.Substring(connString.IndexOf("Initial Catalog="));
            string strLogin = connString.Substring(connString.IndexOf("User ID="));
            string strPass = connString.Substring(connString.IndexOf("Password="));

            // The server and catalog segments are cut at their next ';', while the password
            // segment keeps everything after "Password=".
            return Convert.ToString(ConfigurationManager.ConnectionStrings["teltelinPOSEntities1"])
                .Replace("data source=ServerName", strServer.Substring(0, strServer.IndexOf(";")))
                .Replace("initial catalog=DbName", strDb.Substring(0, strDb.IndexOf(";")))
                .Replace("password=PASSWORD", strPass);
        }
    }
}
