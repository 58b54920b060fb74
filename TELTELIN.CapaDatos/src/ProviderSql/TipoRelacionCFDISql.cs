/*
 * Reads and writes rows of TBATIPORELACIONCFDI, mapping them to TipoRelacionCFDI. Get and GetAll
 * select the same three columns and pass each row to the private ToEntity. Insert and Update use
 * ToSql to bind the two editable columns, and Update adds the key itself. Every method opens its
 * own connection from the given string and passes any failure on to the caller.
 */
using TELTELIN.CapaDatos.Entities;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class TipoRelacionCFDISql
    {
        public static TipoRelacionCFDI Get(int id, string connString)
        {
            // Stays null when no row matches, so callers must check for null. If more than one row
            // came back, the last one read would be returned.
            TipoRelacionCFDI item = null;

            try
            {
                using (SqlConnection cn = new SqlConnection(connString))
                {
                    string qryText = string.Empty;
                    qryText = "SELECT IDTIPORELACIONCFDI, CLAVERELACIONCFDI, DESCRIPCION FROM TBATIPORELACIONCFDI WHERE IDTIPORELACIONCFDI = @IDTIPORELACIONCFDI";
                    SqlCommand qry = new SqlCommand(qryText, cn);
                    qry.Parameters.AddWithValue("@IDTIPORELACIONCFDI", id);
                    cn.Open();
                    SqlDataReader reader = qry.ExecuteReader();
                    while (reader.Read())
                    {
                        // Each row read overwrites item, so only the last row is returned.
                        item = ToEntity(reader);
                    }
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
            return item;
        }

        /// <summary>
        /// Returns an empty list, never null, when the table has no rows. Rows arrive in whatever
        /// order the server returns them, since the query has no ORDER BY.
        /// </summary>
        public static List<TipoRelacionCFDI> GetAll(string connString)
        {
            List<TipoRelacionCFDI> items = new List<TipoRelacionCFDI>();
            try
            {
                using (SqlConnection cn = new SqlConnection(connString))
                {
                    string qryText = string.Empty;
                    qryText = "SELECT IDTIPORELACIONCFDI, CLAVERELACIONCFDI, DESCRIPCION FROM TBATIPORELACIONCFDI";
                    SqlCommand qry = new SqlCommand(qryText, cn);
                    cn.Open();
                    SqlDataReader reader = qry.ExecuteReader();
                    while (reader.Read())
                    {
                        items.Add(ToEntity(reader));
                    }
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
            return items;
        }

        public static int Insert(TipoRelacionCFDI item, string connString)
        {
            int res = 0;

            try
            {
                using (SqlConnection cn = new SqlConnection(connString))
                {
                    // The batch inserts the row and then selects SCOPE_IDENTITY(), the identity
                    // created in this scope, so ExecuteScalar returns the new IDTIPORELACIONCFDI.
                    // SQL Server returns it as a decimal, and Convert.ToInt32 narrows it; for
                    // example, 15.0 becomes 15.
                    SqlCommand qry = new SqlCommand("INSERT TBATIPORELACIONCFDI(CLAVERELACIONCFDI, DESCRIPCION) VALUES(@CLAVERELACIONCFDI, @DESCRIPCION); SELECT SCOPE_IDENTITY()", cn);
                    ToSql(item, ref qry);
                    cn.Open();
                    res = Convert.ToInt32(qry.ExecuteScalar());
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return res;
        }

        public static int Update(TipoRelacionCFDI item, string connString)
        {
            int res = 0;

            try
            {
                using (SqlConnection cn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("UPDATE TBATIPORELACIONCFDI SET CLAVERELACIONCFDI=@CLAVERELACIONCFDI, DESCRIPCION=@DESCRIPCION WHERE IDTIPORELACIONCFDI=@IDTIPORELACIONCFDI; ", cn);
                    // The key parameter is added here because ToSql binds only the two data
                    // columns.
                    qry.Parameters.AddWithValue("@IDTIPORELACIONCFDI", item.IDTIPORELACIONCFDI);
                    ToSql(item, ref qry);
                    cn.Open();
                    // ExecuteNonQuery returns the number of rows changed, so 0 means no row had
                    // that IDTIPORELACIONCFDI.
                    res = qry.ExecuteNonQuery();
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return res;
        }

        /// <summary>
        /// Null or empty strings are stored as NULL, so clearing a description through Update
        /// writes NULL rather than an empty string.
        /// </summary>
        private static void ToSql(TipoRelacionCFDI item, ref SqlCommand qry)
        {
            if (!string.IsNullOrEmpty(item.CLAVERELACIONCFDI))
                qry.Parameters.AddWithValue("@CLAVERELACIONCFDI", item.CLAVERELACIONCFDI);
            else
                qry.Parameters.AddWithValue("@CLAVERELACIONCFDI", DBNull.Value);
            if (!string.IsNullOrEmpty(item.DESCRIPCION))
                qry.Parameters.AddWithValue("@DESCRIPCION", item.DESCRIPCION);
            else
                qry.Parameters.AddWithValue("@DESCRIPCION", DBNull.Value);
        }

        /// <summary>
        /// Maps the reader's current row. Each column is optional, so a NULL or absent column
        /// leaves that property at its default value.
        /// </summary>
        private static TipoRelacionCFDI ToEntity(SqlDataReader reader)
        {
            TipoRelacionCFDI item = new TipoRelacionCFDI();

            if (Helpers.HasColumn(reader, "IDTIPORELACIONCFDI") && reader["IDTIPORELACIONCFDI"] != DBNull.Value)
                item.IDTIPORELACIONCFDI = int.Parse(reader["IDTIPORELACIONCFDI"].ToString());

            if (Helpers.HasColumn(reader, "CLAVERELACIONCFDI") && reader["CLAVERELACIONCFDI"] != DBNull.Value)
                item.CLAVERELACIONCFDI = reader["CLAVERELACIONCFDI"].ToString();

            if (Helpers.HasColumn(reader, "DESCRIPCION") && reader["DESCRIPCION"] != DBNull.Value)
                item.DESCRIPCION = reader["DESCRIPCION"].ToString();

            return item;
        }
    }
    }
