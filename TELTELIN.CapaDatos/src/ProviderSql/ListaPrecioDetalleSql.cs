/*
 * Provides Get, GetAll, Insert and Update for TBALISTAPRECIOSDET rows as ListaPrecioDetalle
 * entities. Reads go through ToEntity, which copies the selected columns into a new entity. Writes
 * share ToSql, which supplies the eight non-key parameters, while Update adds the key
 * @IDLISTAPRECIOSDET itself. Every method opens its own SqlConnection from connString and closes
 * it when its using block ends, so no state is kept between calls.
 */
namespace TELTELIN.CapaDatos.ProviderSql
{
    using System;
    using System.Data.SqlClient;
    using System.Collections.Generic;
    using TELTELIN.CapaDatos.Entities;
    
    public class ListaPrecioDetalleSql
    {
        /// <summary>
        /// Looks up one row by IDLISTAPRECIOSDET. Returns null if none matches, and the last row
        /// read if the reader yields several.
        /// </summary>
        public static ListaPrecioDetalle Get(int id, string connString)
        {
            ListaPrecioDetalle o = null;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string qryStr = string.Empty;
                    // ToEntity reads values by these same column names, so this list and ToEntity
                    // must be kept in step.
                    qryStr = "SELECT IDLISTAPRECIOSDET, IDLISTAPRECIOS, IDBASE, BASE, IDGRUPO, IDMARCA, IDPRODUCTO, DESCPORC, UTILIDADPORC FROM TBALISTAPRECIOSDET WHERE IDLISTAPRECIOSDET = @IDLISTAPRECIOSDET";

                    SqlCommand qry = new SqlCommand(qryStr, conn);
                    qry.Parameters.AddWithValue("@IDLISTAPRECIOSDET", id);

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
        /// Loads every row with no filter and no ORDER BY, so the list follows whatever order SQL
        /// Server returns. An empty table gives an empty list.
        /// </summary>
        public static List<ListaPrecioDetalle> GetAll(string connString)
        {
            List<ListaPrecioDetalle> olist = new List<ListaPrecioDetalle>();

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string qryStr = string.Empty;
                    qryStr = "SELECT IDLISTAPRECIOSDET, IDLISTAPRECIOS, IDBASE, BASE, IDGRUPO, IDMARCA, IDPRODUCTO, DESCPORC, UTILIDADPORC FROM TBALISTAPRECIOSDET";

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

        public static int Insert(ListaPrecioDetalle item, string connString)
        {
            int result = 0;
            
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // The eight columns in the INSERT list pair with the eight parameters that
                    // ToSql adds. IDLISTAPRECIOSDET is not inserted; the value SCOPE_IDENTITY
                    // returns for this batch becomes the method's result.
                    SqlCommand qry = new SqlCommand("INSERT TBALISTAPRECIOSDET(IDLISTAPRECIOS, IDBASE, BASE, IDGRUPO, IDMARCA, IDPRODUCTO, DESCPORC, UTILIDADPORC) VALUES(@IDLISTAPRECIOS, @IDBASE, @BASE, @IDGRUPO, @IDMARCA, @IDPRODUCTO, @DESCPORC, @UTILIDADPORC); SELECT SCOPE_IDENTITY()", conn);

                    ToSql(item, ref qry);

                    conn.Open();

                    // Convert.ToInt32 is needed because SCOPE_IDENTITY returns a numeric value,
                    // which SqlClient boxes as a decimal.
                    result = Convert.ToInt32(qry.ExecuteScalar());
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return result;
        }

        public static int Update(ListaPrecioDetalle item, string connString)
        {
            int result = 0;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // Update overwrites all eight non-key columns, so a property left null on item
                    // sets that column to NULL instead of leaving it unchanged.
                    SqlCommand qry = new SqlCommand("UPDATE TBALISTAPRECIOSDET SET IDLISTAPRECIOS=@IDLISTAPRECIOS, IDBASE=@IDBASE, BASE=@BASE, IDGRUPO=@IDGRUPO, IDMARCA=@IDMARCA, IDPRODUCTO=@IDPRODUCTO, DESCPORC=@DESCPORC, UTILIDADPORC=@UTILIDADPORC " +
                                                            " WHERE IDLISTAPRECIOSDET=@IDLISTAPRECIOSDET; ", conn);

                    qry.Parameters.AddWithValue("@IDLISTAPRECIOSDET", item.IDLISTAPRECIOSDET);
                    ToSql(item, ref qry);

                    conn.Open();

                    // Returns the count of affected rows, which is 0 when no row had
                    // item.IDLISTAPRECIOSDET.
                    result = qry.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return result;
        }

        
        private static void ToSql(ListaPrecioDetalle item, ref SqlCommand qry)
        {
            if (item.IDLISTAPRECIOS != null)
                qry.Parameters.AddWithValue("@IDLISTAPRECIOS", item.IDLISTAPRECIOS);
            else
                qry.Parameters.AddWithValue("@IDLISTAPRECIOS", DBNull.Value);
            if (item.IDBASE != null)
                qry.Parameters.AddWithValue("@IDBASE", item.IDBASE);
            else
                qry.Parameters.AddWithValue("@IDBASE", DBNull.Value);
            if (!string.IsNullOrEmpty(item.BASE))
                qry.Parameters.AddWithValue("@BASE", item.BASE);
            else
                qry.Parameters.AddWithValue("@BASE", DBNull.Value);
            if (item.IDGRUPO != null)
                qry.Parameters.AddWithValue("@IDGRUPO", item.IDGRUPO);
            else
                qry.Parameters.AddWithValue("@IDGRUPO", DBNull.Value);
            if (item.IDMARCA != null)
                qry.Parameters.AddWithValue("@IDMARCA", item.IDMARCA);
            else
                qry.Parameters.AddWithValue("@IDMARCA", DBNull.Value);
            if (item.IDPRODUCTO != null)
                qry.Parameters.AddWithValue("@IDPRODUCTO", item.IDPRODUCTO);
            else
                qry.Parameters.AddWithValue("@IDPRODUCTO", DBNull.Value);
            // AddWithValue infers the SQL parameter type from the runtime type of the boxed value,
            // not from the column's declared type.
            if (item.DESCPORC != null)
                qry.Parameters.AddWithValue("@DESCPORC", item.DESCPORC);
            else
                qry.Parameters.AddWithValue("@DESCPORC", DBNull.Value);
            if (item.UTILIDADPORC != null)
                qry.Parameters.AddWithValue("@UTILIDADPORC", item.UTILIDADPORC);
            else
                qry.Parameters.AddWithValue("@UTILIDADPORC", DBNull.Value);
            
        }

        /// <summary>
        /// Builds one entity from the reader's current row. IDs are parsed with int.Parse and the
        /// two percentages with float.Parse, both from their text form. A DBNull column leaves its
        /// property at the default from new ListaPrecioDetalle().
        /// </summary>
        private static ListaPrecioDetalle ToEntity(SqlDataReader reader)
        {
            ListaPrecioDetalle o = new ListaPrecioDetalle();

            if (Helpers.HasColumn(reader, "IDLISTAPRECIOSDET") && (reader["IDLISTAPRECIOSDET"] != DBNull.Value))
                o.IDLISTAPRECIOSDET = int.Parse(reader["IDLISTAPRECIOSDET"].ToString());
            if (Helpers.HasColumn(reader, "IDLISTAPRECIOS") && (reader["IDLISTAPRECIOS"] != DBNull.Value))
                o.IDLISTAPRECIOS = int.Parse(reader["IDLISTAPRECIOS"].ToString());
            if (Helpers.HasColumn(reader, "IDBASE") && (reader["IDBASE"] != DBNull.Value))
                o.IDBASE = int.Parse(reader["IDBASE"].ToString());
            if (Helpers.HasColumn(reader, "BASE") && (reader["BASE"] != DBNull.Value))
                o.BASE = reader["BASE"].ToString();
            if (Helpers.HasColumn(reader, "IDGRUPO") && (reader["IDGRUPO"] != DBNull.Value))
                o.IDGRUPO = int.Parse(reader["IDGRUPO"].ToString());
            if (Helpers.HasColumn(reader, "IDMARCA") && (reader["IDMARCA"] != DBNull.Value))
                o.IDMARCA = int.Parse(reader["IDMARCA"].ToString());
            if (Helpers.HasColumn(reader, "IDPRODUCTO") && (reader["IDPRODUCTO"] != DBNull.Value))
                o.IDPRODUCTO = int.Parse(reader["IDPRODUCTO"].ToString());
            // float.Parse reads the text that ToString produced under the same current culture. A
            // DESCPORC of 12.5 becomes "12.5" in a culture that uses a period, or "12,5" in one
            // that uses a comma, and is parsed back to 12.5f either way.
            if (Helpers.HasColumn(reader, "DESCPORC") && (reader["DESCPORC"] != DBNull.Value))
                o.DESCPORC = float.Parse(reader["DESCPORC"].ToString());
            if (Helpers.HasColumn(reader, "UTILIDADPORC") && (reader["UTILIDADPORC"] != DBNull.Value))
                o.UTILIDADPORC = float.Parse(reader["UTILIDADPORC"].ToString());
            

            return o;
        }
    }
}
