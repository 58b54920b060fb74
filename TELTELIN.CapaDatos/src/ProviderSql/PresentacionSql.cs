/*
 * Reads and writes rows of TBAPRESENTACIONPROD through ADO.NET, opening a new SqlConnection for
 * each call from the caller's connection string. Each query hands its rows to ToEntity, and each
 * write fills its parameters through ToSql, so these two helpers decide how nulls move between the
 * entity and the table. Insert and Update first call Get on a separate connection to decide
 * whether to act, so the existence check and the write are two separate round trips. GetAll
 * returns only rows whose ACTIVO equals '1', while Get returns a row whatever its flag.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class PresentacionSql
    {

        /// <summary>
        /// Returns null when no row matches, and Insert and Update read that null as "not found".
        /// If several rows came back, the loop would keep the last one.
        /// </summary>
        public static Presentacion Get(int id, string connString)
        {
            Presentacion item = null;
            using (var conn = new SqlConnection(connString))
            {
                SqlCommand qry = new SqlCommand(@"SELECT IDPRESENTACIONPROD, DESCRIPCION, ULTACT, ACTIVO FROM TBAPRESENTACIONPROD WHERE IDPRESENTACIONPROD = @IDPRESENTACIONPROD", conn);
                qry.Parameters.AddWithValue(@"@IDPRESENTACIONPROD", id);
                conn.Open();
                SqlDataReader reader = qry.ExecuteReader();
                while (reader.Read())
                {
                    item = ToEntity(reader);
                }
            }
            return item;
        }

        /// <summary>
        /// Returns an empty list, not null, when no active rows exist. Errors from opening the
        /// connection or reading reach the caller.
        /// </summary>
        public static List<Presentacion> GetAll(string connString)
        {
            List<Presentacion> list = new List<Presentacion>();
            using (var conn = new SqlConnection(connString))
            {
                SqlCommand qry = new SqlCommand(@"SELECT IDPRESENTACIONPROD, DESCRIPCION, ULTACT, ACTIVO FROM TBAPRESENTACIONPROD WHERE ACTIVO='1'", conn);
                conn.Open();
                SqlDataReader reader = qry.ExecuteReader();
                while (reader.Read())
                {
                    list.Add(PresentacionSql.ToEntity(reader));
                }
            }
            return list;
        }


        /// <summary>
        /// Returns the new identity, or 0 when a row with the same IDPRESENTACIONPROD already
        /// exists; any exception is written to the console and then rethrown.
        /// </summary>
        public static int Insert(Presentacion item, string connString)
        {
            int result = 0;
            try
            {
                using (var conn = new SqlConnection(connString))
                {
                    // The check looks up item.IDPRESENTACIONPROD, but the INSERT does not write
                    // that column. The id therefore only decides whether to insert, and a new row
                    // gets the identity the table assigns.
                    Presentacion presentacionExistente = PresentacionSql.Get(item.IDPRESENTACIONPROD, connString);
                    if (presentacionExistente == null)
                    {
                        SqlCommand qry = new SqlCommand(@"INSERT TBAPRESENTACIONPROD(DESCRIPCION, ULTACT, ACTIVO) VALUES(@DESCRIPCION, @ULTACT, @ACTIVO); SELECT SCOPE_IDENTITY()", conn);
                        PresentacionSql.ToSql(item, ref qry);
                        conn.Open();
                        // SCOPE_IDENTITY returns the identity created by this batch as a numeric
                        // value, and Convert.ToInt32 turns it into the int result. For example, a
                        // new row with identity 42 returns 42.
                        result = Convert.ToInt32(qry.ExecuteScalar());
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
                throw;
            }

            return result;
        }

        /// <summary>
        /// Returns the affected row count, or 0 when the row does not exist; a failing command throws.
        /// </summary>
        public static int Update(Presentacion item, string connString)
        {
            int result = 0;
            try
            {
                using (var conn = new SqlConnection(connString))
                {
                    Presentacion presentacionExistente = PresentacionSql.Get(item.IDPRESENTACIONPROD, connString);
                    if (presentacionExistente != null)
                    {
                        // ToSql binds @ACTIVO; the active flag is written only when the caller
                        // sets it, so an unset flag leaves the stored value as it is.
                        SqlCommand qry = new SqlCommand(@"UPDATE TBAPRESENTACIONPROD SET DESCRIPCION = @DESCRIPCION, ULTACT = @ULTACT" + (item.ACTIVO.HasValue ? ", ACTIVO = @ACTIVO" : "") + " WHERE IDPRESENTACIONPROD=@IDPRESENTACIONPROD; ", conn);
                        // The key is bound here because ToSql binds only DESCRIPCION, ULTACT and
                        // ACTIVO, and the WHERE clause needs the key too.
                        qry.Parameters.AddWithValue(@"@IDPRESENTACIONPROD", item.IDPRESENTACIONPROD);
                        PresentacionSql.ToSql(item, ref qry);
                        conn.Open();
                        result = qry.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
                throw;
            }

            return result;
        }

        /// <summary>
        /// Only SqlException is caught here and it is not rethrown, unlike Insert and Update;
        /// other exceptions reach the caller.
        /// </summary>
        public static int Delete(int id, string connString)
        {
            int result = 0;
            try
            {
                using (var conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand(@"DELETE FROM TBAPRESENTACIONPROD WHERE IDPRESENTACIONPROD = @IDPRESENTACIONPROD", conn);
                    qry.Parameters.AddWithValue(@"@IDPRESENTACIONPROD", id);
                    conn.Open();
                    result = qry.ExecuteNonQuery();
                }
            }
            catch (SqlException ex)
            {
                Console.Write(ex.Message);
            }
            return result;
        }

        private static void ToSql(Presentacion item, ref SqlCommand qry)
        {
            if (!String.IsNullOrEmpty(item.DESCRIPCION))
                qry.Parameters.AddWithValue(@"@DESCRIPCION", item.DESCRIPCION);
            else
                qry.Parameters.AddWithValue(@"@DESCRIPCION", DBNull.Value);
            if (item.ULTACT != null)
                qry.Parameters.AddWithValue(@"@ULTACT", item.ULTACT);
            else
                qry.Parameters.AddWithValue(@"@ULTACT", DBNull.Value);

            if(item.ACTIVO != null)
                qry.Parameters.AddWithValue(@"@ACTIVO", item.ACTIVO);
            else
                qry.Parameters.AddWithValue(@"@ACTIVO", 1);
        }

        /// <summary>
        /// Parses the key with no DBNull check, so the key column must be present and non-null.
        /// DESCRIPCION and ULTACT keep their defaults when the column holds DBNull. ULTACT goes
        /// through ToString and DateTime.Parse under the current culture.
        /// </summary>
        private static Presentacion ToEntity(SqlDataReader reader)
        {
            Presentacion item = new Presentacion();
            item.IDPRESENTACIONPROD = int.Parse(reader[@"IDPRESENTACIONPROD"].ToString());
            if (reader[@"DESCRIPCION"] != DBNull.Value)
                item.DESCRIPCION = reader[@"DESCRIPCION"].ToString();
            if (reader[@"ULTACT"] != DBNull.Value)
                item.ULTACT = DateTime.Parse(reader[@"ULTACT"].ToString());

            // A DBNull ACTIVO leaves the flag unset, which Update then reads as "keep the stored
            // value".
            if (Helpers.HasColumn(reader, "ACTIVO"))
            {
                if (reader["ACTIVO"] != DBNull.Value)
                    item.ACTIVO = bool.Parse(reader[@"ACTIVO"].ToString());
            }
            return item;
        }
    }
}
