/*
 * Reads and writes group rows in TBAGRUPO and maps them to Grupo objects, in both async and
 * blocking forms. Every method opens its own connection; ToEntity turns a row into a Grupo and
 * ToSql fills the shared write parameters, so the insert and update statements depend on ToSql
 * adding each parameter they name. SaveAsync picks insert or update by first looking the id up
 * with GetAsync, while Insert and Update each check for an existing row with Get before writing.
 * The list methods return only rows with ACTIVO = '1'. The async methods let errors propagate,
 * while GetAll, Insert, Update and Delete write the message and return what they have.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using TELTELIN.CapaDatos.Entities;
using System.Threading.Tasks;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class GrupoSql
    {
        /// <summary>
        /// Returns null when no row has the id; if more than one row comes back, the last one read
        /// wins.
        /// </summary>
        public static async Task<Grupo> GetAsync(int id, string connString)
        {
            Grupo result = null;
            using (SqlConnection conn = new SqlConnection(connString))
            {
                SqlCommand qry = new SqlCommand("SELECT IDGRUPO, DESCRIPCION, COMISION, IDAREAIMPRESION, ORDEN, TIPOGRUPO, ULTACT, ACTIVO, IDSRVECOMMERCE FROM TBAGRUPO WHERE IDGRUPO = @IDGRUPO", conn);
                qry.Parameters.AddWithValue("@IDGRUPO", id);
                conn.Open();
                SqlDataReader reader = await qry.ExecuteReaderAsync();
                // Only ExecuteReaderAsync is awaited; each Read call runs synchronously.
                while (reader.Read())
                {
                    result = ToEntity(reader);
                }
            }
            return result;
        }
        /// <summary>
        /// Same filter and order as GetAll, but with no try/catch, so a database error reaches the
        /// caller.
        /// </summary>
        public static async Task<List<Grupo>> GetAllAsync(string connString)
        {
            List<Grupo> result = new List<Grupo>();
            using (SqlConnection conn = new SqlConnection(connString))
            {
                string qry = "SELECT IDGRUPO, DESCRIPCION, COMISION, IDAREAIMPRESION, ORDEN, TIPOGRUPO, ULTACT, ACTIVO, IDSRVECOMMERCE FROM TBAGRUPO WHERE ACTIVO='1' ORDER BY DESCRIPCION";
                SqlCommand sqlCmd = new SqlCommand(qry, conn);
                conn.Open();
                SqlDataReader reader = await sqlCmd.ExecuteReaderAsync();
                while (reader.Read())
                {
                    result.Add(ToEntity(reader));
                }
            }
            return result;
        }
        /// <summary>
        /// Returns the new identity after an insert but the number of rows changed after an update,
        /// so the caller cannot tell which branch ran from the value alone: an update of one row
        /// returns 1, which could also be a new id.
        /// </summary>
        public static async Task<int> SaveAsync(Grupo item, string connString)
        {
            int result = 0;
            using (SqlConnection conn = new SqlConnection(connString))
            {
                Grupo current = null;
                // An id of zero or less skips the lookup and always inserts.
                if (item.IDGRUPO > 0)
                {
                    // GetAsync opens its own second connection; conn here stays closed until one
                    // branch opens it.
                    current = await GetAsync(item.IDGRUPO, connString);
                }
                // An id above zero with no stored row also lands here, and the INSERT does not
                // name IDGRUPO, so the row gets a new identity instead of the id on the item.
                if (current == null)
                {
                    SqlCommand qry = new SqlCommand("INSERT TBAGRUPO(DESCRIPCION,COMISION, IDAREAIMPRESION, ORDEN, TIPOGRUPO, ULTACT, ACTIVO, IDSRVECOMMERCE) VALUES(@DESCRIPCION, @COMISION, @IDAREAIMPRESION, @ORDEN, @TIPOGRUPO, @ULTACT, @ACTIVO, @IDSRVECOMMERCE); SELECT SCOPE_IDENTITY()", conn);
                    ToSql(item, ref qry);
                    conn.Open();
                    // SCOPE_IDENTITY returns a numeric value, which Convert.ToInt32 narrows to the
                    // int id.
                    result = Convert.ToInt32(await qry.ExecuteScalarAsync());
                }
                else
                {
                    // The active flag is written only when the caller sets it, so an unset flag
                    // leaves the stored value as it is.
                    SqlCommand qry = new SqlCommand("UPDATE TBAGRUPO SET DESCRIPCION = @DESCRIPCION, COMISION=@COMISION, IDAREAIMPRESION=@IDAREAIMPRESION, ORDEN=@ORDEN, TIPOGRUPO=@TIPOGRUPO ,ULTACT = @ULTACT, IDSRVECOMMERCE = @IDSRVECOMMERCE" + (item.ACTIVO.HasValue ? ", ACTIVO = @ACTIVO" : "") + " WHERE IDGRUPO=@IDGRUPO;", conn);
                    qry.Parameters.AddWithValue("@IDGRUPO", item.IDGRUPO);
                    ToSql(item, ref qry);
                    conn.Open();
                    // ToSql still adds @ACTIVO when the flag is unset (as 1), but the statement
                    // built above does not reference it in that case.
                    result = qry.ExecuteNonQuery();
                }
            }
            return result;
        }
        /// <summary>
        /// Swallows any exception after writing its message, so a failure yields the rows read so
        /// far or an empty list.
        /// </summary>
        public static List<Grupo> GetAll(string connString)
        {
            List<Grupo> result = new List<Grupo>();
            try
            {
                using (SqlConnection cn = new SqlConnection(connString))
                {
                    string qry = string.Empty;
                    qry = "SELECT IDGRUPO, DESCRIPCION,COMISION, IDAREAIMPRESION, ORDEN, TIPOGRUPO, ULTACT, ACTIVO, IDSRVECOMMERCE FROM TBAGRUPO WHERE ACTIVO='1' ORDER BY DESCRIPCION";
                    SqlCommand sqlCmd = new SqlCommand(qry, cn);
                    cn.Open();
                    SqlDataReader dr = sqlCmd.ExecuteReader();
                    while (dr.Read())
                    {
                        result.Add(ToEntity(dr));
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }

            return result;

        }
        /// <summary>
        /// Blocking version of GetAsync with the same null-when-missing rule; it has no try/catch,
        /// so errors propagate, including to Insert and Update where they are caught.
        /// </summary>
        public static Grupo Get(int id, string connString)
        {
            Grupo result = null;
            using (SqlConnection cn = new SqlConnection(connString))
            {
                string qry = string.Empty;
                qry = "SELECT IDGRUPO, DESCRIPCION,COMISION, IDAREAIMPRESION, ORDEN, TIPOGRUPO, ULTACT, ACTIVO, IDSRVECOMMERCE FROM TBAGRUPO WHERE IDGRUPO = @IDGRUPO";
                SqlCommand sqlCmd = new SqlCommand(qry, cn);
                sqlCmd.Parameters.AddWithValue("@IDGRUPO", id);
                cn.Open();
                SqlDataReader dr = sqlCmd.ExecuteReader();
                while (dr.Read())
                {
                    result = ToEntity(dr);
                }
            }
            return result;

        }
        /// <summary>
        /// Returns the new identity, or 0 when a row with item.IDGRUPO already exists or any error
        /// occurs, since the catch turns every failure into the initial 0.
        /// </summary>
        public static int Insert(Grupo item, string connString)
        {
            int result = 0;
            try
            {
                using (SqlConnection cn = new SqlConnection(connString))
                {
                    Grupo grupoExistente = Get(item.IDGRUPO, connString);
                    // The existence check runs on a separate connection from Get, and nothing
                    // holds a lock between the check and the INSERT.
                    if (grupoExistente == null)
                    {
                        SqlCommand qry = new SqlCommand("INSERT TBAGRUPO(DESCRIPCION,COMISION, IDAREAIMPRESION, ORDEN, TIPOGRUPO, ULTACT, ACTIVO, IDSRVECOMMERCE) VALUES(@DESCRIPCION, @COMISION, @IDAREAIMPRESION, @ORDEN, @TIPOGRUPO, @ULTACT, @ACTIVO, @IDSRVECOMMERCE); SELECT SCOPE_IDENTITY()", cn);
                        ToSql(item, ref qry);
                        cn.Open();
                        result = Convert.ToInt32(qry.ExecuteScalar());
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }
            return result;
        }
        /// <summary>
        /// Returns the number of rows changed, or 0 when no row has the id or an error is caught.
        /// Unlike SaveAsync, this statement never writes ACTIVO, though ToSql still adds the
        /// parameter.
        /// </summary>
        public static int Update(Grupo item, string connString)
        {
            int result = 0;
            try
            {
                using (SqlConnection cn = new SqlConnection(connString))
                {
                    Grupo grupoExistente = Get(item.IDGRUPO, connString);
                    if (grupoExistente != null)
                    {
                        SqlCommand qry = new SqlCommand("UPDATE TBAGRUPO SET DESCRIPCION = @DESCRIPCION, COMISION=@COMISION, IDAREAIMPRESION=@IDAREAIMPRESION, ORDEN=@ORDEN, TIPOGRUPO=@TIPOGRUPO,ULTACT = @ULTACT, IDSRVECOMMERCE=@IDSRVECOMMERCE WHERE IDGRUPO=@IDGRUPO; ", cn);
                        qry.Parameters.AddWithValue("@IDGRUPO", item.IDGRUPO);
                        ToSql(item, ref qry);
                        cn.Open();
                        result = qry.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }
            return result;
        }
        /// <summary>
        /// Returns the number of rows removed, 0 when the id is not found. Only SqlException is
        /// caught here; any other exception reaches the caller.
        /// </summary>
        public static int Delete(int id, string connString)
        {
            int result = 0;
            try
            {
                using (SqlConnection cn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("DELETE FROM TBAGRUPO WHERE IDGRUPO = @IDGRUPO", cn);
                    qry.Parameters.AddWithValue("@IDGRUPO", id);
                    cn.Open();
                    result = qry.ExecuteNonQuery();
                }
            }
            catch (SqlException ex)
            {
                Console.Write(ex.Message);
            }
            return result;
        }
        private static void ToSql(Grupo item, ref SqlCommand qry)
        {
            if (!string.IsNullOrEmpty(item.DESCRIPCION)) qry.Parameters.AddWithValue("@DESCRIPCION", item.DESCRIPCION); else qry.Parameters.AddWithValue("@DESCRIPCION", DBNull.Value);
            if (item.COMISION != null) qry.Parameters.AddWithValue("@COMISION", item.COMISION); else qry.Parameters.AddWithValue("@COMISION", DBNull.Value);
            if (item.IDAREAIMPRESION != null) qry.Parameters.AddWithValue("@IDAREAIMPRESION", item.IDAREAIMPRESION); else qry.Parameters.AddWithValue("@IDAREAIMPRESION", DBNull.Value);
            if (item.ORDEN != null) qry.Parameters.AddWithValue("@ORDEN", item.ORDEN); else qry.Parameters.AddWithValue("@ORDEN", DBNull.Value);
            // Both branches add 1, so every insert and update stores TIPOGRUPO = 1 whatever
            // item.TIPOGRUPO holds.
            if (item.TIPOGRUPO != null) qry.Parameters.AddWithValue("@TIPOGRUPO", 1); else qry.Parameters.AddWithValue("@TIPOGRUPO", 1);
            if (item.ULTACT != null) qry.Parameters.AddWithValue("@ULTACT", item.ULTACT); else qry.Parameters.AddWithValue("@ULTACT", DBNull.Value);
            // An unset flag is sent as 1, so a new group is active unless the caller sets ACTIVO
            // to false.
            if (item.ACTIVO != null) qry.Parameters.AddWithValue("@ACTIVO", item.ACTIVO); else qry.Parameters.AddWithValue("@ACTIVO", 1);
            if (item.IDSRVECOMMERCE != null) qry.Parameters.AddWithValue("@IDSRVECOMMERCE", item.IDSRVECOMMERCE); else qry.Parameters.AddWithValue("@IDSRVECOMMERCE", DBNull.Value);
        }
        /// <summary>
        /// Maps only the current row; ACTIVO is the only column checked with HasColumn, so every
        /// other column named here must be in the SELECT or the indexer throws.
        /// </summary>
        public static Grupo ToEntity(SqlDataReader reader)
        {
            Grupo result = new Grupo();
            if (reader["IDGRUPO"] != DBNull.Value) result.IDGRUPO = int.Parse(reader["IDGRUPO"].ToString());
            // DBNull converts to an empty string, so both a NULL and an empty DESCRIPCION leave
            // the property unset.
            if (!string.IsNullOrEmpty(reader["DESCRIPCION"].ToString())) result.DESCRIPCION = reader["DESCRIPCION"].ToString();
            if (reader["COMISION"] != DBNull.Value) result.COMISION = decimal.Parse(reader["COMISION"].ToString());
            if (reader["IDAREAIMPRESION"] != DBNull.Value) result.IDAREAIMPRESION = int.Parse(reader["IDAREAIMPRESION"].ToString());
            if (reader["ORDEN"] != DBNull.Value) result.ORDEN = int.Parse(reader["ORDEN"].ToString());
            if (reader["TIPOGRUPO"] != DBNull.Value) result.TIPOGRUPO = int.Parse(reader["TIPOGRUPO"].ToString());
            if (reader["ULTACT"] != DBNull.Value) result.ULTACT = DateTime.Parse(reader["ULTACT"].ToString());
            if (Helpers.HasColumn(reader, "ACTIVO")) if (reader["ACTIVO"] != DBNull.Value) result.ACTIVO =bool.Parse(reader["ACTIVO"].ToString());
            if (reader["IDSRVECOMMERCE"] != DBNull.Value) result.IDSRVECOMMERCE = int.Parse(reader["IDSRVECOMMERCE"].ToString());

            return result;
        }
    }
}
