/*
 * Manages brand rows in TBAMARCA, with async lookup and save beside synchronous get, insert,
 * update and delete. Each method opens its own SqlConnection. SaveAsync, Insert and Update first
 * look the brand up by IDMARCA through Get or GetAsync, which open a separate connection. That
 * lookup decides between INSERT and UPDATE, or whether to write at all. ToSql binds parameters and
 * ToEntity maps rows. Get, GetAsync, GetAllAsync and SaveAsync let errors reach the caller.
 * GetAll, Insert and Update print errors and return defaults, and Delete does so only for
 * SqlException.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading.Tasks;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class MarcaSql
    {
        /// <summary>
        /// Only command execution is awaited; opening the connection and reading rows run
        /// synchronously. Returns the last matching row, or null when the IDMARCA is absent.
        /// </summary>
        public static async Task<Marca> GetAsync(int id, string connString)
        {
            Marca result = null;
            using (SqlConnection conn = new SqlConnection(connString))
            {
                SqlCommand sqlCmd = new SqlCommand("SELECT IDMARCA, DESCRIPCION, ULTACT, ACTIVO, IDSRVECOMMERCE FROM TBAMARCA WHERE IDMARCA = @IDMARCA", conn);
                sqlCmd.Parameters.AddWithValue("@IDMARCA", id);
                conn.Open();
                var reader = await sqlCmd.ExecuteReaderAsync();
                while (reader.Read())
                {
                    result = ToEntity(reader);
                }
            }

            return result;
        }

        public static async Task<List<Marca>> GetAllAsync(string connString)
        {
            var result = new List<Marca>();
            using (SqlConnection conn = new SqlConnection(connString))
            {
                // Only brands with ACTIVO = '1' are listed, the same filter GetAll uses.
                string qry = "SELECT IDMARCA, DESCRIPCION, ULTACT, ACTIVO, IDSRVECOMMERCE FROM TBAMARCA WHERE ACTIVO='1'";
                SqlCommand sqlCmd = new SqlCommand(qry, conn);
                conn.Open();
                var reader = await sqlCmd.ExecuteReaderAsync();
                while (reader.Read())
                {
                    result.Add(ToEntity(reader));
                }
            }

            return result;
        }

        /// <summary>
        /// Inserts and returns the new IDMARCA when the id is 0 or less or no row carries it.
        /// Otherwise it updates and returns the rows affected. An existing brand 7 yields 1, while
        /// a new brand yields its fresh key, so the number only makes sense once the caller knows
        /// which case ran.
        /// </summary>
        public static async Task<int> SaveAsync(Marca item, string connString)
        {
            int result = 0;
            using (SqlConnection conn = new SqlConnection(connString))
            {
                Marca current = null; ;

                // Ids of 0 or below go straight to the insert without a lookup.
                if (item.IDMARCA > 0)
                    current = await GetAsync(item.IDMARCA, connString);

                if (current == null)
                {
                    SqlCommand qry = new SqlCommand("INSERT TBAMARCA(DESCRIPCION, ULTACT, ACTIVO, IDSRVECOMMERCE) VALUES(@DESCRIPCION, @ULTACT, @ACTIVO, @IDSRVECOMMERCE); SELECT SCOPE_IDENTITY()", conn);
                    ToSql(item, ref qry);
                    conn.Open();
                    result = Convert.ToInt32(await qry.ExecuteScalarAsync());
                }
                else
                {
                    // This UPDATE changes only DESCRIPCION and IDSRVECOMMERCE. ToSql still binds
                    // @ULTACT and @ACTIVO, which this text never references, so those columns keep
                    // their stored values.
                    SqlCommand qry = new SqlCommand("UPDATE TBAMARCA SET DESCRIPCION = @DESCRIPCION,IDSRVECOMMERCE = @IDSRVECOMMERCE WHERE IDMARCA=@IDMARCA", conn);
                    qry.Parameters.AddWithValue("@IDMARCA", item.IDMARCA);
                    ToSql(item, ref qry);
                    conn.Open();
                    result = qry.ExecuteNonQuery();
                }
            }

            return result;
        }

        /// <summary>
        /// Errors are printed and swallowed, so an empty list can mean either no active brands or a
        /// failed query.
        /// </summary>
        public static List<Marca> GetAll(string connString)
        {
            var result = new  List<Marca>();
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string qry = string.Empty;
                    qry = "SELECT IDMARCA, DESCRIPCION, ULTACT, ACTIVO, IDSRVECOMMERCE FROM TBAMARCA WHERE ACTIVO='1'";
                    SqlCommand sqlCmd = new SqlCommand(qry, conn);
                    conn.Open();
                    var reader = sqlCmd.ExecuteReader();
                    while (reader.Read())
                    {
                        result.Add(ToEntity(reader));
                    }
                }

            }
            catch(Exception ex)
            {
                Console.Write(ex.Message);
            }
            return result;
        }

        /// <summary>
        /// There is no catch, so errors reach the caller. Insert and Update call this for their
        /// existence check inside their own try.
        /// </summary>
        public static Marca Get(int id, string connString)
        {
            Marca result = null;

            using (SqlConnection conn = new SqlConnection(connString))
            {
                string qry = string.Empty;
                qry = "SELECT IDMARCA, DESCRIPCION, ULTACT, ACTIVO, IDSRVECOMMERCE FROM TBAMARCA WHERE IDMARCA = @IDMARCA";
                SqlCommand sqlCmd = new SqlCommand(qry, conn);
                sqlCmd.Parameters.AddWithValue("@IDMARCA", id);
                conn.Open();
                var reader = sqlCmd.ExecuteReader();
                while (reader.Read())
                {
                    result = ToEntity(reader);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the new IDMARCA. It returns 0 when a row with item.IDMARCA already exists or the
        /// statement fails; an existing brand is left untouched rather than updated.
        /// </summary>
        public static int Insert(Marca item, string connString)
        {
            int result = 0;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    Marca current = Get(item.IDMARCA, connString);

                    if (current == null)
                    {
                        SqlCommand qry = new SqlCommand("INSERT TBAMARCA(DESCRIPCION, ULTACT, ACTIVO, IDSRVECOMMERCE) VALUES(@DESCRIPCION, @ULTACT, @ACTIVO, @IDSRVECOMMERCE); SELECT SCOPE_IDENTITY()", conn);
                        ToSql(item, ref qry);
                        conn.Open();
                        result = Convert.ToInt32(qry.ExecuteScalar());
                    }
                }
            }
            catch(Exception ex)
            {
                Console.Write(ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Overwrites DESCRIPCION, ULTACT and IDSRVECOMMERCE of an existing brand and returns the
        /// rows affected. A missing brand or a printed error gives 0. ACTIVO is bound but not
        /// written.
        /// </summary>
        public static int Update(Marca item, string connString)
        {
            int result = 0;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    Marca  current = Get(item.IDMARCA, connString);
                    if (current != null)
                    {
                        SqlCommand qry = new SqlCommand("UPDATE TBAMARCA SET DESCRIPCION = @DESCRIPCION, ULTACT = @ULTACT, IDSRVECOMMERCE = @IDSRVECOMMERCE WHERE IDMARCA=@IDMARCA; ", conn);
                        qry.Parameters.AddWithValue("@IDMARCA", item.IDMARCA);
                        ToSql(item, ref qry);
                        conn.Open();
                        result = qry.ExecuteNonQuery();
                    }
                }

            }
            catch(Exception ex)
            {
                Console.Write(ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Returns the number of rows removed, 0 when the id is absent. Only SqlException is
        /// caught, so other failures, such as a malformed connection string, reach the caller.
        /// </summary>
        public static int Delete(int id, string connString)
        {
            int result = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("DELETE FROM TBAMARCA WHERE IDMARCA = @IDMARCA", conn);
                    qry.Parameters.AddWithValue("@IDMARCA", id);
                    conn.Open();
                    result = qry.ExecuteNonQuery();
                }
            }
            catch(SqlException ex)
            {
                Console.Write(ex.Message);
            }
            return result;
        }

        #region "Helpers"
        /// <summary>
        /// Binds the four shared parameters. An empty DESCRIPCION and any null value become DBNull,
        /// except ACTIVO, which defaults to 1 so that a brand saved without it is stored active and
        /// appears in GetAll.
        /// </summary>
        static void ToSql(Marca item, ref SqlCommand qry)
        {
            if (!string.IsNullOrEmpty(item.DESCRIPCION))
                qry.Parameters.AddWithValue("@DESCRIPCION", item.DESCRIPCION);
            else
                qry.Parameters.AddWithValue("@DESCRIPCION", DBNull.Value);

            if (item.ULTACT != null)
                qry.Parameters.AddWithValue("@ULTACT", item.ULTACT);
            else
                qry.Parameters.AddWithValue("@ULTACT", DBNull.Value);

            if (item.ACTIVO != null)
                qry.Parameters.AddWithValue("@ACTIVO", item.ACTIVO);
            else
                qry.Parameters.AddWithValue("@ACTIVO", 1);

            if (item.IDSRVECOMMERCE != null)
                qry.Parameters.AddWithValue("@IDSRVECOMMERCE", item.IDSRVECOMMERCE);
            else
                qry.Parameters.AddWithValue("@IDSRVECOMMERCE", DBNull.Value);
        }

        static Marca ToEntity(SqlDataReader reader)
        {
            var item = new Marca();

            if(reader["IDMARCA"] != DBNull.Value)
                item.IDMARCA = int.Parse(reader["IDMARCA"].ToString());

            if(!string.IsNullOrEmpty(reader["DESCRIPCION"].ToString()))
                item.DESCRIPCION = reader["DESCRIPCION"].ToString();

            if(reader["ULTACT"] != DBNull.Value)
                item.ULTACT = DateTime.Parse(reader["ULTACT"].ToString());

            // ACTIVO is read only when Helpers.HasColumn finds it on the reader. bool.Parse
            // accepts only True or False text, so the column's printed value must take that form.
            if (Helpers.HasColumn(reader, "ACTIVO"))
            {
                if (reader["ACTIVO"] != DBNull.Value)
                    item.ACTIVO = bool.Parse(reader["ACTIVO"].ToString());
            }

            if (reader["IDSRVECOMMERCE"] != DBNull.Value)
                item.IDSRVECOMMERCE = int.Parse(reader["IDSRVECOMMERCE"].ToString());

            return item;
        }
        #endregion     
    }
}
