/*
 * Reads and writes the product and service catalog in TBACATPRODSERV. Besides key lookup and a
 * full listing, it offers two substring searches: one over a combined description text and one
 * over CLAVEPRODSERV, both ordered by CLAVEPRODSERV. All reads share ToEntity, which fills only
 * the columns a query returns, so search results come back with some properties left at their
 * defaults. Insert and Update share ToSql for the six data columns.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class CatalogoProductoServicioSql
    {
        /// <summary>
        /// Fetches one catalog entry by IDCATPRODSERV with all seven columns; the result is null if
        /// no row matches, and the last row read if several do.
        /// </summary>
        public static CatalogoProductoServicio Get(int id, string connString)
        {
            CatalogoProductoServicio item = null;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string query = string.Empty;
                    query = "SELECT IDCATPRODSERV, CLAVEPRODSERV, DESCRIPCION, FECHAINICIOVIGENCIA, IVATRASLADADO, IEPSTRASLADADO, DESCRIPCION2 FROM TBACATPRODSERV WHERE IDCATPRODSERV = @IDCATPRODSERV";

                    SqlCommand qry = new SqlCommand(query, conn);
                    qry.Parameters.AddWithValue("@IDCATPRODSERV", id);

                    conn.Open();
                    SqlDataReader reader = qry.ExecuteReader();

                    while (reader.Read())
                    {
                        item = ToEntity(reader);
                    }
                }
            }
            catch (Exception ex)
            {

                throw ex;
            }

            return item;
        }

        /// <summary>
        /// Lists the whole catalog with DESCRIPCION and DESCRIPCION2 kept apart, unlike the
        /// searches, and in no guaranteed order.
        /// </summary>
        public static List<CatalogoProductoServicio> GetAll(string connString)
        {
            List<CatalogoProductoServicio> lst = new List<CatalogoProductoServicio>();

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string query = string.Empty;
                    query = "SELECT IDCATPRODSERV, CLAVEPRODSERV, DESCRIPCION, FECHAINICIOVIGENCIA, IVATRASLADADO, IEPSTRASLADADO, DESCRIPCION2 FROM TBACATPRODSERV " ;

                    SqlCommand qry = new SqlCommand(query, conn);
                    conn.Open();
                    SqlDataReader reader = qry.ExecuteReader();

                    while (reader.Read())
                    {
                        lst.Add(ToEntity(reader));
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return lst;
        }
        //--------------------------------------------------
        //busqueda por descricion
        //--------------------------------------------------
        public static List<CatalogoProductoServicio> GetAllByDescripcion(string descripcion,string connString)
        {
            // Searches on a display text built in SQL from DESCRIPCION, a space, and DESCRIPCION2
            // in parentheses. For 'Leche' and 'Entera' the text is 'Leche (Entera)'; a NULL
            // DESCRIPCION gives '(Entera)', and a NULL DESCRIPCION2 gives 'Leche ()'. The same
            // expression is returned as DESCRIPCION, so callers get the combined text and
            // DESCRIPCION2 stays unset.
            List<CatalogoProductoServicio> lst = new List<CatalogoProductoServicio>();

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {

                    // The WHERE clause repeats the SELECT expression because SQL Server does not
                    // let WHERE refer to a column alias. ISNULL keeps the text non-null, so an
                    // empty search term gives LIKE '%%' and returns every row.
                    SqlCommand qry = new SqlCommand(
                       @"SELECT 
                        IDCATPRODSERV,
                        CLAVEPRODSERV, 
                        ISNULL(DESCRIPCION + ' ','') + '('+( ISNULL(DESCRIPCION2 + '','')) + ')'  AS DESCRIPCION ,
                        FECHAINICIOVIGENCIA,
                        IVATRASLADADO,
                        IEPSTRASLADADO 
                        FROM TBACATPRODSERV 
                        WHERE ISNULL(DESCRIPCION + ' ','') + '('+( ISNULL(DESCRIPCION2 + '','')) + ')' 
                        LIKE '%' + @DESCRIPCION +'%' 	
                        ORDER BY CLAVEPRODSERV", conn);
                    // SQL places the bound term between % wildcards, so it matches anywhere in the
                    // text; any % or _ the caller includes also acts as a LIKE wildcard.
                    qry.Parameters.AddWithValue("@DESCRIPCION", descripcion);
                    conn.Open();
                    SqlDataReader reader = qry.ExecuteReader();

                    while (reader.Read())
                    {
                        lst.Add(ToEntity(reader));
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return lst;
        }
        
        //--------------------------------------------------
        //busqueda por get all by clvePRoductoServicio
        //--------------------------------------------------
        public static List<CatalogoProductoServicio> GetAllByClaveProdServ(string ClaveProductoServicio, string connString)
        {
            // Substring search on CLAVEPRODSERV; for example, the term '501' matches any clave
            // that contains '501'. The query returns neither IDCATPRODSERV nor DESCRIPCION2, so
            // ToEntity leaves both at their defaults, and the results carry no key to pass to
            // Update.
            List<CatalogoProductoServicio> lst = new List<CatalogoProductoServicio>();

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand(@"SELECT 
                        CLAVEPRODSERV,
                        ISNULL(DESCRIPCION + ' ','') + '('+( ISNULL(DESCRIPCION2 + '','')) + ')'  AS DESCRIPCION ,
                        FECHAINICIOVIGENCIA,
                        IVATRASLADADO,
                        IEPSTRASLADADO 
                        FROM TBACATPRODSERV 
                        WHERE CLAVEPRODSERV LIKE '%'+@CLAVEPRODSERV+'%' 	
                        ORDER BY CLAVEPRODSERV", conn);
                    qry.Parameters.AddWithValue("@CLAVEPRODSERV", ClaveProductoServicio);
                    conn.Open();
                    SqlDataReader reader = qry.ExecuteReader();

                    while (reader.Read())
                    {
                        lst.Add(ToEntity(reader));
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return lst;
        }


        /// <summary>
        /// Inserts an entry and returns its identity from SCOPE_IDENTITY(); ToSql adds the six data
        /// parameters before execution.
        /// </summary>
        public static int Insert(CatalogoProductoServicio item, string connString)
        {
            int id = 0;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("INSERT TBACATPRODSERV(CLAVEPRODSERV, DESCRIPCION, FECHAINICIOVIGENCIA, IVATRASLADADO, IEPSTRASLADADO, DESCRIPCION2) VALUES(@CLAVEPRODSERV, @DESCRIPCION, @FECHAINICIOVIGENCIA, @IVATRASLADADO, @IEPSTRASLADADO, @DESCRIPCION2); SELECT SCOPE_IDENTITY()", conn);
                    ToSql(item, ref qry);
                    conn.Open();
                    id = Convert.ToInt32(qry.ExecuteScalar());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return id;
        }


        /// <summary>
        /// Replaces all six data columns of the row keyed by item.IDCATPRODSERV, CLAVEPRODSERV
        /// included, and returns the number of rows changed, which is 0 when no row has that key.
        /// </summary>
        public static int Update(CatalogoProductoServicio item, string connString)
        {
            int filasAfectadas = 0;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("UPDATE TBACATPRODSERV SET CLAVEPRODSERV=@CLAVEPRODSERV, DESCRIPCION = @DESCRIPCION, FECHAINICIOVIGENCIA = @FECHAINICIOVIGENCIA, IVATRASLADADO = @IVATRASLADADO, IEPSTRASLADADO = @IEPSTRASLADADO, DESCRIPCION2 = @DESCRIPCION2 WHERE IDCATPRODSERV=@IDCATPRODSERV; ", conn);
                    // The key is bound separately because ToSql handles only the data columns it
                    // shares with Insert.
                    qry.Parameters.AddWithValue("@IDCATPRODSERV", item.IDCATPRODSERV);
                    ToSql(item, ref qry);
                    conn.Open();

                    filasAfectadas = qry.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {

                throw ex;
            }

            return filasAfectadas;
        }

        /// <summary>
        /// Binds the six data parameters. Each string property is tested with IsNullOrEmpty, so
        /// both an empty string and null are stored as NULL; FECHAINICIOVIGENCIA is sent as NULL
        /// only when it is null.
        /// </summary>
        static void ToSql(CatalogoProductoServicio item, ref SqlCommand qry)
        {
        if (!string.IsNullOrEmpty(item.CLAVEPRODSERV))
          qry.Parameters.AddWithValue("@CLAVEPRODSERV", item.CLAVEPRODSERV);
        else
          qry.Parameters.AddWithValue("@CLAVEPRODSERV", System.DBNull.Value);
          
        if (!string.IsNullOrEmpty(item.DESCRIPCION))
          qry.Parameters.AddWithValue("@DESCRIPCION", item.DESCRIPCION);
        else
          qry.Parameters.AddWithValue("@DESCRIPCION", System.DBNull.Value);
          
        if (item.FECHAINICIOVIGENCIA != null)
          qry.Parameters.AddWithValue("@FECHAINICIOVIGENCIA", item.FECHAINICIOVIGENCIA);
        else
          qry.Parameters.AddWithValue("@FECHAINICIOVIGENCIA", System.DBNull.Value);
          
        if (!string.IsNullOrEmpty(item.IVATRASLADADO))
          qry.Parameters.AddWithValue("@IVATRASLADADO", item.IVATRASLADADO);
        else
          qry.Parameters.AddWithValue("@IVATRASLADADO", System.DBNull.Value);
          
        if (!string.IsNullOrEmpty(item.IEPSTRASLADADO))
          qry.Parameters.AddWithValue("@IEPSTRASLADADO", item.IEPSTRASLADADO);
        else
          qry.Parameters.AddWithValue("@IEPSTRASLADADO", System.DBNull.Value);
          
        if (!string.IsNullOrEmpty(item.DESCRIPCION2))
          qry.Parameters.AddWithValue("@DESCRIPCION2", item.DESCRIPCION2);
        else
          qry.Parameters.AddWithValue("@DESCRIPCION2", System.DBNull.Value);
          
        }

        /// <summary>
        /// Turns the current row into an entity. The search queries return fewer columns, and
        /// reader[name] throws IndexOutOfRangeException for a column the reader lacks, so the
        /// Helpers.HasColumn test comes first in each condition; skipped columns keep their
        /// defaults. FECHAINICIOVIGENCIA goes through ToString and DateTime.Parse, both under the
        /// current culture.
        /// </summary>
        static CatalogoProductoServicio ToEntity(SqlDataReader reader)
        {
            CatalogoProductoServicio item = new CatalogoProductoServicio();

            if (Helpers.HasColumn(reader, "IDCATPRODSERV") && reader["IDCATPRODSERV"] != DBNull.Value)
                item.IDCATPRODSERV = int.Parse(reader["IDCATPRODSERV"].ToString());

            if (Helpers.HasColumn(reader, "CLAVEPRODSERV") && reader["CLAVEPRODSERV"] != DBNull.Value)
                item.CLAVEPRODSERV = reader["CLAVEPRODSERV"].ToString();

            if (Helpers.HasColumn(reader, "DESCRIPCION") && reader["DESCRIPCION"] != DBNull.Value)
                item.DESCRIPCION = reader["DESCRIPCION"].ToString();

            if (Helpers.HasColumn(reader, "FECHAINICIOVIGENCIA") && reader["FECHAINICIOVIGENCIA"] != DBNull.Value)
                item.FECHAINICIOVIGENCIA = DateTime.Parse(reader["FECHAINICIOVIGENCIA"].ToString());

            if (Helpers.HasColumn(reader, "IVATRASLADADO") && reader["IVATRASLADADO"] != DBNull.Value)
                item.IVATRASLADADO = reader["IVATRASLADADO"].ToString();

            if (Helpers.HasColumn(reader, "IEPSTRASLADADO") && reader["IEPSTRASLADADO"] != DBNull.Value)
                item.IEPSTRASLADADO = reader["IEPSTRASLADADO"].ToString();

            if (Helpers.HasColumn(reader, "DESCRIPCION2") && reader["DESCRIPCION2"] != DBNull.Value)
                item.DESCRIPCION2 = reader["DESCRIPCION2"].ToString();

            return item;
        }
    }
}
