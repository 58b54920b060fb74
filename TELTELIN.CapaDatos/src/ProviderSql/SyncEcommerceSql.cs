/*
 * Sets LASTSYNCTIMESTAMP in TBASYNCECOMMERCE, for the entry named tableName, to the largest
 * TIMESTAMP in that table. QuoteTableName brackets the name placed in the FROM clause, while the
 * WHERE match binds the name as a parameter. Errors are written to the console and 0 is returned.
 */
using System;
using System.Data.SqlClient;
using System.Linq;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class SyncEcommerceSql
    {
        /// <summary>
        /// Returns the number of TBASYNCECOMMERCE rows updated, which is 0 when no entry has this
        /// TABLENAME.
        /// </summary>
        public static int UpdateLastSync(string tableName, string connString)
        {
            var result = 0;
            try
            {
                using (var conn = new SqlConnection(connString))
                {
                    var cmd = new SqlCommand("UPDATE TBASYNCECOMMERCE " +
                                               "SET LASTSYNCTIMESTAMP=TABLEECOMMERCE.MAXTIMESTAMP " +
                                               "FROM (" +
                                               "SELECT MAX(TIMESTAMP) MAXTIMESTAMP FROM " + QuoteTableName(tableName) +
                                               ") AS TABLEECOMMERCE " +
                                               "WHERE TBASYNCECOMMERCE.TABLENAME = @TABLENAME", conn);
                    cmd.Parameters.AddWithValue("@TABLENAME", tableName);
                    conn.Open();
                    result = cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Brackets each dot-separated part and doubles any inner ], e.g. "dbo.Orders" becomes
        /// "[dbo].[Orders]" and "a]b" becomes "[a]]b]". Brackets at the ends of a part are trimmed
        /// first, so "[dbo].[Orders]" comes out unchanged.
        /// </summary>
        private static string QuoteTableName(string tableName)
        {
            return string.Join(".", tableName.Split('.')
                .Select(part => "[" + part.Trim('[', ']').Replace("]", "]]") + "]"));
        }
    }
}
