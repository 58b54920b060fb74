/*
 * Maps rows of TBAIVA to Iva entities and back through SqlClient, opening a new connection from
 * connString on every call. Get and GetAll run SELECTs and turn each row into an Iva through
 * ToEntity. Insert and Update build parameterized statements whose shared columns are filled by
 * ToSql, so both writes agree on which values become NULL.
 */
namespace TELTELIN.CapaDatos.ProviderSql
{
    using System;
    using System.Data.SqlClient;
    using System.Collections.Generic;
    using TELTELIN.CapaDatos.Entities;
    
    public class IvaSql
    {
        /// <summary>
        /// Returns null when no row has the given IDIVA. If the reader yields several rows, each
        /// one overwrites o and the last row read is returned.
        /// </summary>
        public static Iva Get(int id, string connString)
        {
            Iva o = null;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string qryStr = string.Empty;
                    qryStr = "SELECT IDIVA, DESCRIPCION, TASA FROM TBAIVA WHERE IDIVA = @IDIVA";

                    SqlCommand qry = new SqlCommand(qryStr, conn);
                    qry.Parameters.AddWithValue("@IDIVA", id);

                    // The connection is opened only after the parameters are set. The using block
                    // closes it on exit, including when an exception escapes.
                    conn.Open();

                    SqlDataReader dr = qry.ExecuteReader();
                    while (dr.Read())
                    {
                        o = ToEntity(dr);
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return o;
        }

        /// <summary>
        /// Returns an empty list, never null, when the table has no rows.
        /// </summary>
        public static List<Iva> GetAll(string connString)
        {
            List<Iva> olist = new List<Iva>();

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string qryStr = string.Empty;
                    qryStr = "SELECT IDIVA, DESCRIPCION, TASA FROM TBAIVA";

                    SqlCommand qry = new SqlCommand(qryStr, conn);

                    conn.Open();

                    SqlDataReader dr = qry.ExecuteReader();
                    while (dr.Read())
                    {
                        olist.Add(ToEntity(dr));
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return olist;
        }

        public static int Insert(Iva item, string connString)
        {
            int result = 0;
            
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // The batch inserts the row and then selects SCOPE_IDENTITY, so ExecuteScalar
                    // yields the IDIVA generated by this insert. Convert.ToInt32 turns that
                    // numeric result into the returned int.
                    SqlCommand qry = new SqlCommand("INSERT TBAIVA(DESCRIPCION, TASA) VALUES(@DESCRIPCION, @TASA); SELECT SCOPE_IDENTITY()", conn);

                    ToSql(item, ref qry);

                    conn.Open();

                    result = Convert.ToInt32(qry.ExecuteScalar());
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return result;
        }

        public static int Update(Iva item, string connString)
        {
            int result = 0;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("UPDATE TBAIVA SET DESCRIPCION = @DESCRIPCION, TASA=@TASA " +
                                                            " WHERE IDIVA=@IDIVA; ", conn);

                    // @IDIVA is added before ToSql runs, but SqlClient binds parameters by name,
                    // so the order in which they are added does not matter.
                    qry.Parameters.AddWithValue("@IDIVA", item.IDIVA);
                    ToSql(item, ref qry);

                    conn.Open();

                    // This is the number of affected rows, so 0 means no row had item.IDIVA.
                    result = qry.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return result;
        }

        
        private static void ToSql(Iva item, ref SqlCommand qry)
        {
            if (!string.IsNullOrEmpty(item.DESCRIPCION))
                qry.Parameters.AddWithValue("@DESCRIPCION", item.DESCRIPCION);
            else
                qry.Parameters.AddWithValue("@DESCRIPCION", DBNull.Value);
            if (item.TASA != null)
                qry.Parameters.AddWithValue("@TASA", item.TASA);
            else
                qry.Parameters.AddWithValue("@TASA", DBNull.Value);
            
        }

        private static Iva ToEntity(SqlDataReader reader)
        {
            Iva o = new Iva();

            // Each property is set only when Helpers.HasColumn passes for that column and the
            // value is not DBNull; otherwise it keeps its value from new Iva().
            if (Helpers.HasColumn(reader, "IDIVA") && (reader["IDIVA"] != DBNull.Value))
                o.IDIVA = int.Parse(reader["IDIVA"].ToString());
            if (Helpers.HasColumn(reader, "DESCRIPCION") && (reader["DESCRIPCION"] != DBNull.Value))
                o.DESCRIPCION = reader["DESCRIPCION"].ToString();
            // TASA is converted through its text form: a stored 10.5 is read as the string "10.5"
            // and parsed back to 10.5f, with both steps using the current culture.
            if (Helpers.HasColumn(reader, "TASA") && (reader["TASA"] != DBNull.Value))
                o.TASA = float.Parse(reader["TASA"].ToString());
            

            return o;
        }
    }
}
