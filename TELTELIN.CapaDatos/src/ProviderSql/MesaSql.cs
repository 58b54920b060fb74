/*
 * Persists TBAMESA rows as Mesa entities. Get and GetAll select ten columns and map each row with
 * ToEntity, while Insert and Update send the nine non-key values through ToSql. The columns mix
 * integers, the string NOMBRE and the Guid USUARIOIDAPP, so ToEntity chooses int.Parse, ToString
 * or Guid.Parse column by column. Every call owns a short-lived connection built from connString.
 */
namespace TELTELIN.CapaDatos.ProviderSql
{
    using System;
    using System.Data.SqlClient;
    using System.Collections.Generic;
    using TELTELIN.CapaDatos.Entities;
    
    public class MesaSql
    {
        /// <summary>
        /// If no row has IDMESA = id, o stays null and null is returned.
        /// </summary>
        public static Mesa Get(int id, string connString)
        {
            Mesa o = null;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string qryStr = string.Empty;
                    qryStr = "SELECT IDMESA, IDMESERO, IDESTATUS, NOMBRE, LOCATIONX, LOCATIONY, SIZEW, SIZEH, IDAREAMESA, USUARIOIDAPP FROM TBAMESA WHERE IDMESA = @IDMESA";

                    SqlCommand qry = new SqlCommand(qryStr, conn);
                    qry.Parameters.AddWithValue("@IDMESA", id);

                    conn.Open();

                    // ToEntity is called only while the reader is on a row, that is, after Read
                    // has returned true.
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
        /// No filter is applied here: every TBAMESA row is returned, and the list is empty when the
        /// table is empty.
        /// </summary>
        public static List<Mesa> GetAll(string connString)
        {
            List<Mesa> olist = new List<Mesa>();

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string qryStr = string.Empty;
                    qryStr = "SELECT IDMESA, IDMESERO, IDESTATUS, NOMBRE, LOCATIONX, LOCATIONY, SIZEW, SIZEH, IDAREAMESA, USUARIOIDAPP FROM TBAMESA";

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

        public static int Insert(Mesa item, string connString)
        {
            int result = 0;
            
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // The VALUES list mirrors the column list in order. ToSql must add all nine
                    // parameter names or the batch fails. SCOPE_IDENTITY then returns the new
                    // IDMESA.
                    SqlCommand qry = new SqlCommand("INSERT TBAMESA(IDMESERO, IDESTATUS, NOMBRE, LOCATIONX, LOCATIONY, SIZEW, SIZEH, IDAREAMESA, USUARIOIDAPP) VALUES(@IDMESERO, @IDESTATUS, @NOMBRE, @LOCATIONX, @LOCATIONY, @SIZEW, @SIZEH, @IDAREAMESA, @USUARIOIDAPP); SELECT SCOPE_IDENTITY()", conn);

                    ToSql(item, ref qry);

                    conn.Open();

                    // ExecuteScalar returns the SCOPE_IDENTITY value, and Convert.ToInt32 turns it
                    // into the int result.
                    result = Convert.ToInt32(qry.ExecuteScalar());
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return result;
        }

        public static int Update(Mesa item, string connString)
        {
            int result = 0;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // Every field is written back, so a caller that changes only LOCATIONX must
                    // still pass the other values, or those columns become NULL.
                    SqlCommand qry = new SqlCommand("UPDATE TBAMESA SET IDMESERO=@IDMESERO, IDESTATUS=@IDESTATUS, NOMBRE=@NOMBRE, LOCATIONX=@LOCATIONX, LOCATIONY=@LOCATIONY, SIZEW=@SIZEW, SIZEH=@SIZEH, IDAREAMESA=@IDAREAMESA, USUARIOIDAPP=@USUARIOIDAPP " +
                                                            " WHERE IDMESA=@IDMESA; ", conn);

                    // The key comes from item.IDMESA; when it matches no row, the method returns
                    // 0.
                    qry.Parameters.AddWithValue("@IDMESA", item.IDMESA);
                    ToSql(item, ref qry);

                    conn.Open();

                    result = qry.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return result;
        }

        
        private static void ToSql(Mesa item, ref SqlCommand qry)
        {
            if (item.IDMESERO != null)
                qry.Parameters.AddWithValue("@IDMESERO", item.IDMESERO);
            else
                qry.Parameters.AddWithValue("@IDMESERO", DBNull.Value);
            if (item.IDESTATUS != null)
                qry.Parameters.AddWithValue("@IDESTATUS", item.IDESTATUS);
            else
                qry.Parameters.AddWithValue("@IDESTATUS", DBNull.Value);
            if (!string.IsNullOrEmpty(item.NOMBRE))
                qry.Parameters.AddWithValue("@NOMBRE", item.NOMBRE);
            else
                qry.Parameters.AddWithValue("@NOMBRE", DBNull.Value);
            if (item.LOCATIONX != null)
                qry.Parameters.AddWithValue("@LOCATIONX", item.LOCATIONX);
            else
                qry.Parameters.AddWithValue("@LOCATIONX", DBNull.Value);
            if (item.LOCATIONY != null)
                qry.Parameters.AddWithValue("@LOCATIONY", item.LOCATIONY);
            else
                qry.Parameters.AddWithValue("@LOCATIONY", DBNull.Value);
            if (item.SIZEW != null)
                qry.Parameters.AddWithValue("@SIZEW", item.SIZEW);
            else
                qry.Parameters.AddWithValue("@SIZEW", DBNull.Value);
            if (item.SIZEH != null)
                qry.Parameters.AddWithValue("@SIZEH", item.SIZEH);
            else
                qry.Parameters.AddWithValue("@SIZEH", DBNull.Value);
            if (item.IDAREAMESA != null)
                qry.Parameters.AddWithValue("@IDAREAMESA", item.IDAREAMESA);
            else
                qry.Parameters.AddWithValue("@IDAREAMESA", DBNull.Value);
            // When USUARIOIDAPP is set, its Guid value is passed, and AddWithValue sends it as a
            // uniqueidentifier parameter.
            if (item.USUARIOIDAPP != null)
                qry.Parameters.AddWithValue("@USUARIOIDAPP", item.USUARIOIDAPP);
            else
                qry.Parameters.AddWithValue("@USUARIOIDAPP", DBNull.Value);
            
        }

        /// <summary>
        /// Maps the current row. Integer columns go through text and int.Parse, so SIZEW 80 becomes
        /// "80" and then 80.
        /// </summary>
        private static Mesa ToEntity(SqlDataReader reader)
        {
            Mesa o = new Mesa();

            if (Helpers.HasColumn(reader, "IDMESA") && (reader["IDMESA"] != DBNull.Value))
                o.IDMESA = int.Parse(reader["IDMESA"].ToString());
            if (Helpers.HasColumn(reader, "IDMESERO") && (reader["IDMESERO"] != DBNull.Value))
                o.IDMESERO = int.Parse(reader["IDMESERO"].ToString());
            if (Helpers.HasColumn(reader, "IDESTATUS") && (reader["IDESTATUS"] != DBNull.Value))
                o.IDESTATUS = int.Parse(reader["IDESTATUS"].ToString());
            if (Helpers.HasColumn(reader, "NOMBRE") && (reader["NOMBRE"] != DBNull.Value))
                o.NOMBRE = reader["NOMBRE"].ToString();
            if (Helpers.HasColumn(reader, "LOCATIONX") && (reader["LOCATIONX"] != DBNull.Value))
                o.LOCATIONX = int.Parse(reader["LOCATIONX"].ToString());
            if (Helpers.HasColumn(reader, "LOCATIONY") && (reader["LOCATIONY"] != DBNull.Value))
                o.LOCATIONY = int.Parse(reader["LOCATIONY"].ToString());
            if (Helpers.HasColumn(reader, "SIZEW") && (reader["SIZEW"] != DBNull.Value))
                o.SIZEW = int.Parse(reader["SIZEW"].ToString());
            if (Helpers.HasColumn(reader, "SIZEH") && (reader["SIZEH"] != DBNull.Value))
                o.SIZEH = int.Parse(reader["SIZEH"].ToString());
            if (Helpers.HasColumn(reader, "IDAREAMESA") && (reader["IDAREAMESA"] != DBNull.Value))
                o.IDAREAMESA = int.Parse(reader["IDAREAMESA"].ToString());
            // Guid.Parse accepts the hyphenated text that a Guid's ToString produces, so a stored
            // uniqueidentifier comes back as the same Guid.
            if (Helpers.HasColumn(reader, "USUARIOIDAPP") && (reader["USUARIOIDAPP"] != DBNull.Value))
                o.USUARIOIDAPP = Guid.Parse(reader["USUARIOIDAPP"].ToString());
            

            return o;
        }
    }
}
