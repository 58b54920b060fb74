/*
 * Reads and writes department rows in the TBADEPARTAMENTO table with plain ADO.NET, opening a new
 * SqlConnection in each method and closing it when that method returns. Every read builds its
 * query, runs a reader and passes each row to ToEntity. Every insert or update passes the entity
 * to ToSql, which adds the shared column parameters. SaveAsync and Insert first look the id up
 * through GetAsync or Get, each on its own connection, and insert only when no row comes back.
 * Only GetAll swallows errors, while Insert, Update and Delete log them to the console and
 * rethrow.
 */
using TELTELIN.CapaDatos.Entities;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading.Tasks;
namespace TELTELIN.CapaDatos.ProviderSql
{
    public class DepartamentoSql
    {  

        //Métodos Asíncronos

        public static async Task<Departamento> GetAsync(int id, string connString)
        {
            // Stays null when no row has the given id, so callers test for null to tell a missing
            // department.
            Departamento _result = null;
            using (SqlConnection conn = new SqlConnection(connString))
            {
                string qry = "SELECT IDDEPARTAMENTO, DESCRIPCION, ULTACT, ACTIVO, IDSRVECOMMERCE FROM TBADEPARTAMENTO WHERE IDDEPARTAMENTO = @IDDEPARTAMENTO";
                SqlCommand sqlCmd = new SqlCommand(qry, conn);
                sqlCmd.Parameters.AddWithValue("@IDDEPARTAMENTO", id);
                conn.Open();
                SqlDataReader reader = await sqlCmd.ExecuteReaderAsync();
                // Each row read overwrites the result, so if more than one row matched, the last
                // row read would be returned.
                while (reader.Read())
                {
                    _result = ToEntity(reader);
                }
            }
            return _result;
        }

        public static async Task<List<Departamento>> GetAllAsync(string connString)
        {
            // An empty list, not null, is returned when no department is active.
            List<Departamento> _result = new List<Entities.Departamento>();
            using (SqlConnection conn = new SqlConnection(connString))
            {
                // Only rows whose ACTIVO is '1' are listed, so departments marked inactive never
                // appear here.
                string qry = "SELECT IDDEPARTAMENTO, DESCRIPCION, ULTACT, ACTIVO, IDSRVECOMMERCE FROM TBADEPARTAMENTO WHERE ACTIVO='1'";
                SqlCommand sqlCmd = new SqlCommand(qry, conn);
                conn.Open();
                SqlDataReader reader = await sqlCmd.ExecuteReaderAsync();

                while (reader.Read())
                {
                    _result.Add(ToEntity(reader));
                }
            }
            return _result;
        }

        /// <summary>
        /// A synchronous read of the active departments that have an e-commerce id; lastChanges
        /// narrows it to rows changed since the last recorded sync.
        /// </summary>
        public static List<Departamento> GetAllInEcommerce(bool lastChanges, string connString)
        {
            List<Departamento> _result = new List<Departamento>();
            using (SqlConnection conn = new SqlConnection(connString))
            {

                string qry = String.Empty;
                if (lastChanges)
                {
                    // The subquery must give exactly one value. If TBASYNCECOMMERCE has no
                    // TBADEPARTAMENTO row, the comparison with NULL matches nothing and the list
                    // is empty. If it has two rows, SQL Server raises an error.
                    qry = "SELECT IDDEPARTAMENTO, DESCRIPCION, ULTACT, ACTIVO, IDSRVECOMMERCE FROM TBADEPARTAMENTO WHERE ACTIVO='1' AND IDSRVECOMMERCE IS NOT NULL AND TBADEPARTAMENTO.TIMESTAMP > (SELECT LASTSYNCTIMESTAMP FROM TBASYNCECOMMERCE WHERE TABLENAME = 'TBADEPARTAMENTO')";
                }
                else
                {
                    // Without lastChanges every active department that has an e-commerce id is
                    // returned, whatever its TIMESTAMP.
                    qry = "SELECT IDDEPARTAMENTO, DESCRIPCION, ULTACT, ACTIVO, IDSRVECOMMERCE FROM TBADEPARTAMENTO WHERE ACTIVO='1' AND IDSRVECOMMERCE IS NOT NULL";
                }
                SqlCommand cmd = new SqlCommand(qry, conn);
                conn.Open();
                SqlDataReader dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    _result.Add(ToEntity(dr));
                }
            }
            return _result;
        }

        public static async Task<int> SaveAsync(Departamento item, string connString)
        {
            // Holds the new identity after an insert or the affected row count after an update, so
            // the caller cannot tell the two cases apart by value alone.
            int _result = 0;
            using (SqlConnection conn = new SqlConnection(connString))
            {
                Departamento _current = null;
                // An id of 0 or less skips the lookup and always inserts, so new items are saved
                // with the default id.
                if (item.IDDEPARTAMENTO > 0)
                {
                    // GetAsync opens its own connection, and conn here is not opened until the
                    // chosen command runs.
                    _current = await GetAsync(item.IDDEPARTAMENTO, connString);
                }

                // A positive id with no matching row is also inserted, and the database then
                // assigns a new identity instead of using item.IDDEPARTAMENTO.
                if (_current == null)
                {
                    SqlCommand qry = new SqlCommand("INSERT TBADEPARTAMENTO(DESCRIPCION, ULTACT, ACTIVO, IDSRVECOMMERCE) " +
                        "VALUES(@DESCRIPCION, @ULTACT, @ACTIVO, @IDSRVECOMMERCE); SELECT SCOPE_IDENTITY()", conn);
                    ToSql(item, ref qry);
                    conn.Open();
                    // SCOPE_IDENTITY() comes back as a numeric value, so it is converted to int to
                    // give the id of the new row.
                    _result = Convert.ToInt32(await qry.ExecuteScalarAsync());
                }
                else
                {
                    // The active flag is written only when the caller sets it, so an unset flag
                    // leaves the stored value as it is.
                    SqlCommand qry = new SqlCommand("UPDATE TBADEPARTAMENTO SET DESCRIPCION = @DESCRIPCION, ULTACT = @ULTACT, IDSRVECOMMERCE = @IDSRVECOMMERCE" + (item.ACTIVO.HasValue ? ", ACTIVO = @ACTIVO" : "") + " WHERE IDDEPARTAMENTO=@IDDEPARTAMENTO;", conn);
                    qry.Parameters.AddWithValue("@IDDEPARTAMENTO", item.IDDEPARTAMENTO);
                    ToSql(item, ref qry);
                    conn.Open();
                    // The update runs synchronously inside the async method. A count of 0 means
                    // the row was deleted between the lookup and the update.
                    _result = qry.ExecuteNonQuery();
                }
            }
            return _result;
        }

        //Métodos de Acceso a Datos

        public static List<Departamento> GetAll(string connString)
        {
            List<Departamento> _result = new List<Departamento>();
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string qry = string.Empty;

                    // Lists the same active departments as GetAllAsync, but synchronously.
                    qry = "SELECT IDDEPARTAMENTO, DESCRIPCION, ULTACT, ACTIVO, IDSRVECOMMERCE FROM TBADEPARTAMENTO WHERE ACTIVO='1'";
                    SqlCommand cmd = new SqlCommand(qry, conn);
                    conn.Open();
                    SqlDataReader dr = cmd.ExecuteReader();
                    while (dr.Read())
                    {
                        _result.Add(ToEntity(dr));
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is only written to the console, so the caller gets the rows read
                // before the failure, or an empty list, and no exception.
                Console.Write(ex.Message);
            }
            return _result;
        }

        public static Departamento Get(int id, string connString)
        {
            // Null is returned when no department has this id, and Insert relies on that to decide
            // whether to insert.
            Departamento _result = null;
            using (SqlConnection conn = new SqlConnection(connString))
            {
                string qry = string.Empty;

                qry = "SELECT IDDEPARTAMENTO, DESCRIPCION, ULTACT, ACTIVO, IDSRVECOMMERCE FROM TBADEPARTAMENTO WHERE IDDEPARTAMENTO = @IDDEPARTAMENTO";

                SqlCommand cmd = new SqlCommand(qry, conn);
                cmd.Parameters.AddWithValue("@IDDEPARTAMENTO", id);
                conn.Open();
                SqlDataReader dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    _result = ToEntity(dr);
                }
            }
            return _result;
        }

        /// <summary>
        /// Returns 0 without inserting when a row with the item's id already exists. Errors are
        /// written to the console and rethrown.
        /// </summary>
        public static int Insert(Departamento item, string connString)
        {
            int _result = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // Get opens a second connection of its own. The outer conn is opened only when
                    // the insert actually runs.
                    Departamento current = Get(item.IDDEPARTAMENTO, connString);
                    if (current == null)
                    {
                        SqlCommand qry = new SqlCommand("INSERT TBADEPARTAMENTO(DESCRIPCION, ULTACT, ACTIVO, IDSRVECOMMERCE) " +
                            "VALUES(@DESCRIPCION, @ULTACT, @ACTIVO, @IDSRVECOMMERCE); SELECT SCOPE_IDENTITY()", conn);
                        ToSql(item, ref qry);
                        conn.Open();
                        // The numeric SCOPE_IDENTITY() result is converted to the new int id.
                        _result = Convert.ToInt32(qry.ExecuteScalar());
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
                throw;
            }
            return _result;
        }

        /// <summary>
        /// Returns the number of affected rows. It is 0 when the id does not exist. Errors are
        /// written to the console and rethrown.
        /// </summary>
        public static int Update(Departamento item, string connString)
        {
            int _result = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // ACTIVO is not in the SET list, so this method never changes the active flag,
                    // unlike the update path in SaveAsync.
                    SqlCommand qry = new SqlCommand("UPDATE TBADEPARTAMENTO SET DESCRIPCION = @DESCRIPCION, ULTACT = @ULTACT, IDSRVECOMMERCE=@IDSRVECOMMERCE WHERE IDDEPARTAMENTO=@IDDEPARTAMENTO;", conn);
                    qry.Parameters.AddWithValue("@IDDEPARTAMENTO", item.IDDEPARTAMENTO);
                    ToSql(item, ref qry);
                    conn.Open();
                    _result = qry.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
                throw;
            }
            return _result;
        }

        /// <summary>
        /// Only SqlException is caught; it is written to the console and rethrown, so a delete
        /// blocked by a foreign key reaches the caller instead of returning 0.
        /// </summary>
        public static int Delete(int id, string connString)
        {
            int _result = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("DELETE FROM TBADEPARTAMENTO WHERE IDDEPARTAMENTO = @IDDEPARTAMENTO", conn);
                    qry.Parameters.AddWithValue("@IDDEPARTAMENTO", id);
                    conn.Open();
                    // The count is 0 when no row had this id.
                    _result = qry.ExecuteNonQuery();
                }
            }
            catch (SqlException ex)
            {
                Console.Write(ex.Message);
                throw;
            }
            return _result;
        }

        /// <summary>
        /// Adds the four shared column parameters. An empty description and a missing date or
        /// e-commerce id become NULL, and a missing active flag becomes 1, so new departments are
        /// saved active by default.
        /// </summary>
        private static void ToSql(Departamento item, ref SqlCommand qry)
        {

            if (!string.IsNullOrEmpty(item.DESCRIPCION)) qry.Parameters.AddWithValue("@DESCRIPCION", item.DESCRIPCION); else qry.Parameters.AddWithValue("@DESCRIPCION", DBNull.Value);
            if (item.ULTACT != null) qry.Parameters.AddWithValue("@ULTACT", item.ULTACT);
            else qry.Parameters.AddWithValue("@ULTACT", DBNull.Value);
            if (item.ACTIVO != null) qry.Parameters.AddWithValue("@ACTIVO", item.ACTIVO);
            else qry.Parameters.AddWithValue("@ACTIVO", 1);
            if (item.IDSRVECOMMERCE != null)
                qry.Parameters.AddWithValue("@IDSRVECOMMERCE", item.IDSRVECOMMERCE);
            else
                qry.Parameters.AddWithValue("@IDSRVECOMMERCE", DBNull.Value);
        }

        /// <summary>
        /// Builds a Departamento from the reader's current row. IDDEPARTAMENTO, DESCRIPCION, ULTACT
        /// and IDSRVECOMMERCE must be in the result set, but ACTIVO may be absent.
        /// </summary>
        public static Departamento ToEntity(SqlDataReader reader)
        {
            Departamento _result = new Departamento();
            if (reader["IDDEPARTAMENTO"] != DBNull.Value)
                _result.IDDEPARTAMENTO = int.Parse(reader["IDDEPARTAMENTO"].ToString());
            // DBNull turns into an empty string through ToString, so a NULL and an empty
            // description both leave the property unset.
            if (!string.IsNullOrEmpty(reader["DESCRIPCION"].ToString()))
                _result.DESCRIPCION = reader["DESCRIPCION"].ToString();
            if (reader["ULTACT"] != DBNull.Value)
                _result.ULTACT = DateTime.Parse(reader["ULTACT"].ToString());
            // The column check lets result sets without ACTIVO still map, leaving the flag unset.
            if(Helpers.HasColumn(reader,"ACTIVO"))
            {
                if (reader["ACTIVO"] != DBNull.Value)
                    _result.ACTIVO = bool.Parse(reader["ACTIVO"].ToString());
            }

            if (reader["IDSRVECOMMERCE"] != DBNull.Value)
                _result.IDSRVECOMMERCE = int.Parse(reader["IDSRVECOMMERCE"].ToString());
            return _result;
        }
    }
}
