/*
 * Reads and writes TBAVEHICULOCOMPATIBLE rows, each holding its own key plus the ids IDPRODUCTO,
 * IDYEAR, IDMODELO, IDMARCA and IDMOTOR, and maps them to VehiculoCompatible. Get and GetAll
 * select the same six columns and pass each row to the private ToEntity. Insert and Update bind
 * the five ids through ToSql, and Update adds the key itself. Each call opens its own connection
 * from the given string and passes any failure on to the caller.
 */
using TELTELIN.CapaDatos.Entities;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class VehiculoCompatibleSql
    {
        public static VehiculoCompatible Get(int id, string connString)
        {
            // Stays null when no row matches, so callers must check for null before using the
            // result.
            VehiculoCompatible item = null;

            try
            {
                using (SqlConnection cn = new SqlConnection(connString))
                {
                    string qryText = string.Empty;
                    // Each continuation piece starts with a space, so the joined SQL keeps its
                    // words apart. Removing that space would fuse IDMOTOR with FROM.
                    qryText = "SELECT IDVEHICULOCOMPATIBLE, IDPRODUCTO, IDYEAR, IDMODELO, IDMARCA, IDMOTOR " +
                              " FROM TBAVEHICULOCOMPATIBLE" +
                              " WHERE IDVEHICULOCOMPATIBLE = @IDVEHICULOCOMPATIBLE";
                    SqlCommand qry = new SqlCommand(qryText, cn);
                    qry.Parameters.AddWithValue("@IDVEHICULOCOMPATIBLE", id);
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

        public static List<VehiculoCompatible> GetAll(string connString)
        {
            // Returns an empty list, never null, when the table is empty. The order is whatever
            // the server returns, since there is no ORDER BY.
            List<VehiculoCompatible> items = new List<VehiculoCompatible>();
            try
            {
                using (SqlConnection cn = new SqlConnection(connString))
                {
                    string qryText = string.Empty;
                    qryText = "SELECT IDVEHICULOCOMPATIBLE, IDPRODUCTO, IDYEAR, IDMODELO, IDMARCA, IDMOTOR" +
                              " FROM TBAVEHICULOCOMPATIBLE ";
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

        public static int Insert(VehiculoCompatible item, string connString)
        {
            int res = 0;

            try
            {
                using (SqlConnection cn = new SqlConnection(connString))
                {
                    // The batch inserts the row and then selects SCOPE_IDENTITY(), so
                    // ExecuteScalar returns the new IDVEHICULOCOMPATIBLE as a decimal, which
                    // Convert.ToInt32 narrows to an int.
                    SqlCommand qry = new SqlCommand("INSERT TBAVEHICULOCOMPATIBLE(IDPRODUCTO, IDYEAR, IDMODELO, IDMARCA, IDMOTOR) " +
                        " VALUES(@IDPRODUCTO, @IDYEAR, @IDMODELO, @IDMARCA, @IDMOTOR); SELECT SCOPE_IDENTITY()", cn);
                    // ToSql must bind all five placeholders before the command runs, or SQL Server
                    // rejects the batch for a missing parameter.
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

        public static int Update(VehiculoCompatible item, string connString)
        {
            int res = 0;

            try
            {
                using (SqlConnection cn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("UPDATE TBAVEHICULOCOMPATIBLE SET IDPRODUCTO=@IDPRODUCTO, IDYEAR=@IDYEAR, IDMODELO=@IDMODELO, IDMARCA=@IDMARCA, IDMOTOR=@IDMOTOR WHERE IDVEHICULOCOMPATIBLE=@IDVEHICULOCOMPATIBLE; ", cn);
                    // The key is bound here because ToSql binds only the five id columns, not
                    // IDVEHICULOCOMPATIBLE.
                    qry.Parameters.AddWithValue("@IDVEHICULOCOMPATIBLE", item.IDVEHICULOCOMPATIBLE);
                    ToSql(item, ref qry);
                    cn.Open();
                    // Returns the number of rows changed, so 0 means no row had that
                    // IDVEHICULOCOMPATIBLE.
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
        /// Binds the five id columns shared by the insert and update text. Each placeholder name
        /// must match those in the SQL exactly.
        /// </summary>
        private static void ToSql(VehiculoCompatible item, ref SqlCommand qry)
        {
            // Only null becomes DBNull. Any other value, including 0, is sent as it is, so 0 is
            // not treated as missing.
            if (item.IDPRODUCTO != null)
                qry.Parameters.AddWithValue("@IDPRODUCTO", item.IDPRODUCTO);
            else
                qry.Parameters.AddWithValue("@IDPRODUCTO", DBNull.Value);

            if (item.IDYEAR != null)
                qry.Parameters.AddWithValue("@IDYEAR", item.IDYEAR);
            else
                qry.Parameters.AddWithValue("@IDYEAR", DBNull.Value);

            if (item.IDMODELO != null)
                qry.Parameters.AddWithValue("@IDMODELO", item.IDMODELO);
            else
                qry.Parameters.AddWithValue("@IDMODELO", DBNull.Value);

            if (item.IDMARCA != null)
                qry.Parameters.AddWithValue("@IDMARCA", item.IDMARCA);
            else
                qry.Parameters.AddWithValue("@IDMARCA", DBNull.Value);

            if (item.IDMOTOR != null)
                qry.Parameters.AddWithValue("@IDMOTOR", item.IDMOTOR);
            else
                qry.Parameters.AddWithValue("@IDMOTOR", DBNull.Value);
        }

        /// <summary>
        /// Maps the reader's current row. Each id is converted to text and parsed back with
        /// int.Parse, and a NULL or absent column leaves its property at the default.
        /// </summary>
        private static VehiculoCompatible ToEntity(SqlDataReader reader)
        {
            VehiculoCompatible item = new VehiculoCompatible();

            if (Helpers.HasColumn(reader, "IDVEHICULOCOMPATIBLE") && reader["IDVEHICULOCOMPATIBLE"] != DBNull.Value)
                item.IDVEHICULOCOMPATIBLE = int.Parse(reader["IDVEHICULOCOMPATIBLE"].ToString());

            if (Helpers.HasColumn(reader, "IDPRODUCTO") && reader["IDPRODUCTO"] != DBNull.Value)
                item.IDPRODUCTO = int.Parse(reader["IDPRODUCTO"].ToString());

            if (Helpers.HasColumn(reader, "IDYEAR") && reader["IDYEAR"] != DBNull.Value)
                item.IDYEAR = int.Parse(reader["IDYEAR"].ToString());

            if (Helpers.HasColumn(reader, "IDMODELO") && reader["IDMODELO"] != DBNull.Value)
                item.IDMODELO = int.Parse(reader["IDMODELO"].ToString());

            if (Helpers.HasColumn(reader, "IDMARCA") && reader["IDMARCA"] != DBNull.Value)
                item.IDMARCA = int.Parse(reader["IDMARCA"].ToString());

            if (Helpers.HasColumn(reader, "IDMOTOR") && reader["IDMOTOR"] != DBNull.Value)
                item.IDMOTOR = int.Parse(reader["IDMOTOR"].ToString());

            return item;
        }
    }
}
