/*
 * Maps TBAPRODUCTOECOMMERCE rows to ProductoEcommerce entities for several lookups: all rows, by
 * product, by a list of products, by product and platform, and by publication. It also inserts,
 * updates and deletes rows. Every query goes through the public ToEntity and every write through
 * ToSql, so these two decide how nullable columns become DBNull and back. Each call opens its own
 * SqlConnection. Every method except Get catches all exceptions, writes the message to the console
 * and returns what it has, so a failure reaches callers as an empty or partial list or a 0. Get
 * lets exceptions through.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class ProductoEcommerceSql
    {
        /// <summary>
        /// Returns every row with no filter. PLATAFORMA stays unset because this query has no join.
        /// </summary>
        public static List<ProductoEcommerce> GetAll(string connString)
        {
            List<ProductoEcommerce> list = new List<ProductoEcommerce>();

            try
            {
                using (var conn = new SqlConnection(connString))
                {
                    string sql = string.Empty;
                    sql = @"SELECT IDPRODUCTOECOMMERCE, IDPRODUCTO, IDECOMMERCE, IDESTATUS, IDPUBLICACION, NOMBRE, IDVARIACION, IDCOLOR, IDTALLA FROM TBAPRODUCTOECOMMERCE";

                    var qry = new SqlCommand(sql, conn);
                    conn.Open();
                    var dr = qry.ExecuteReader();
                    while (dr.Read())
                    {
                        list.Add(ProductoEcommerceSql.ToEntity(dr));
                    }
                }


            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }

            return list;
        }

        /// <summary>
        /// Returns all rows for one product, possibly several, in no set order because the query
        /// has no ORDER BY.
        /// </summary>
        public static List<ProductoEcommerce> GetAllByProductoId(int productoId, string connString)
        {
            List<ProductoEcommerce> list = new List<ProductoEcommerce>();

            try
            {
                using (var conn = new SqlConnection(connString))
                {
                    string sql = string.Empty;
                    sql = @"SELECT IDPRODUCTOECOMMERCE, IDPRODUCTO, IDECOMMERCE, IDESTATUS, IDPUBLICACION, NOMBRE, IDVARIACION, IDCOLOR, IDTALLA FROM TBAPRODUCTOECOMMERCE WHERE IDPRODUCTO = @IDPRODUCTO";
                    var qry = new SqlCommand(sql, conn);
                    qry.Parameters.AddWithValue(@"@IDPRODUCTO", productoId);
                    conn.Open();
                    var dr = qry.ExecuteReader();
                    while (dr.Read())
                    {
                        list.Add(ProductoEcommerceSql.ToEntity(dr));
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }

            return list;
        }

        public static List<ProductoEcommerce> GetAllByProductoIds(int[] ids, string connString)
        {
            List<ProductoEcommerce> list = new List<ProductoEcommerce>();

            try
            {
                using (var conn = new SqlConnection(connString))
                {
                    string sql = string.Empty;
                    // The ids are joined into the SQL text instead of being bound as parameters;
                    // for example, {3, 7, 12} gives IN (3,7,12). An empty array gives IN (), which
                    // SQL Server rejects, and the catch then returns the empty list. A null array
                    // throws inside the try and also ends in an empty list.
                    var productoIds = string.Join(",", ids);
                    sql = @"SELECT IDPRODUCTOECOMMERCE, IDPRODUCTO, IDECOMMERCE, IDESTATUS, IDPUBLICACION, NOMBRE, IDVARIACION, IDCOLOR, IDTALLA FROM TBAPRODUCTOECOMMERCE WHERE IDPRODUCTO IN (" + productoIds + ")";
                    var qry = new SqlCommand(sql, conn);
                    conn.Open();
                    var dr = qry.ExecuteReader();
                    while (dr.Read())
                    {
                        list.Add(ProductoEcommerceSql.ToEntity(dr));
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }

            return list;
        }

        /// <summary>
        /// Returns a list because nothing in the query limits the match to a single row.
        /// </summary>
        public static List<ProductoEcommerce> GetByProductoIdAndEcommerceId(int productoId, int ecommerceId, string connString)
        {
            List<ProductoEcommerce> list = new List<ProductoEcommerce>();

            try
            {
                using (var conn = new SqlConnection(connString))
                {
                    string sql = string.Empty;
                    sql = @"SELECT IDPRODUCTOECOMMERCE, IDPRODUCTO, IDECOMMERCE, IDESTATUS, IDPUBLICACION, NOMBRE, IDVARIACION, IDCOLOR, IDTALLA FROM TBAPRODUCTOECOMMERCE WHERE IDPRODUCTO = @IDPRODUCTO AND IDECOMMERCE=@IDECOMMERCE";
                    var qry = new SqlCommand(sql, conn);
                    qry.Parameters.AddWithValue(@"@IDPRODUCTO", productoId);
                    qry.Parameters.AddWithValue(@"@IDECOMMERCE", ecommerceId);
                    conn.Open();
                    var dr = qry.ExecuteReader();
                    while (dr.Read())
                    {
                        list.Add(ProductoEcommerceSql.ToEntity(dr));
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }

            return list;
        }

        public static List<ProductoEcommerce> GetAllByProductoTeltelinId(int productoId, string connString)
        {
            List<ProductoEcommerce> list = new List<ProductoEcommerce>();

            try
            {
                using (var conn = new SqlConnection(connString))
                {
                    string sql = string.Empty;
                    // The LEFT JOIN keeps rows whose IDECOMMERCE has no match in TBAECOMMERCE;
                    // their PLATAFORMA is DBNull, and ToEntity leaves it unset. IDECOMMERCE and
                    // NOMBRE need table prefixes because both tables have them.
                    // TBAECOMMERCE.NOMBRE is aliased to PLATAFORMA so it does not clash with the
                    // product NOMBRE.
                    sql = @"SELECT IDPRODUCTOECOMMERCE, IDPRODUCTO, TBAPRODUCTOECOMMERCE.IDECOMMERCE, TBAECOMMERCE.NOMBRE PLATAFORMA, IDPUBLICACION, IDVARIACION, TBAPRODUCTOECOMMERCE.IDESTATUS, TBAPRODUCTOECOMMERCE.NOMBRE, IDCOLOR, IDTALLA FROM TBAPRODUCTOECOMMERCE LEFT JOIN TBAECOMMERCE ON TBAECOMMERCE.IDECOMMERCE = TBAPRODUCTOECOMMERCE.IDECOMMERCE WHERE IDPRODUCTO = @IDPRODUCTO";
                    var qry = new SqlCommand(sql, conn);
                    qry.Parameters.AddWithValue(@"@IDPRODUCTO", productoId);
                    conn.Open();
                    var dr = qry.ExecuteReader();
                    while (dr.Read())
                    {
                        list.Add(ProductoEcommerceSql.ToEntity(dr));
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }

            return list;
        }

        /// <summary>
        /// publicacionId is bound as a string parameter, so the match against IDPUBLICACION is a
        /// text comparison.
        /// </summary>
        public static List<ProductoEcommerce> GetAllByPublicacionId(string publicacionId, string connString)
        {
            List<ProductoEcommerce> list = new List<ProductoEcommerce>();

            try
            {
                using (var conn = new SqlConnection(connString))
                {
                    string sql = string.Empty;
                    sql = @"SELECT IDPRODUCTOECOMMERCE, IDPRODUCTO, IDECOMMERCE, IDESTATUS, IDPUBLICACION, NOMBRE, IDVARIACION, IDCOLOR, IDTALLA FROM TBAPRODUCTOECOMMERCE WHERE IDPUBLICACION = @IDPUBLICACION";
                    var qry = new SqlCommand(sql, conn);
                    qry.Parameters.AddWithValue(@"@IDPUBLICACION", publicacionId);
                    conn.Open();
                    var dr = qry.ExecuteReader();
                    while (dr.Read())
                    {
                        list.Add(ProductoEcommerceSql.ToEntity(dr));
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }

            return list;
        }

        /// <summary>
        /// Unlike the other readers here, this method has no try/catch, so connection and query
        /// errors reach the caller. No match returns null, and several matches keep the last one.
        /// </summary>
        public static ProductoEcommerce Get(int id, string connString)
        {
            ProductoEcommerce item = null;
            using (var conn = new SqlConnection(connString))
            {
                string sql = string.Empty;
                sql = @"SELECT IDPRODUCTOECOMMERCE, IDPRODUCTO, IDECOMMERCE, IDESTATUS, IDPUBLICACION, NOMBRE, IDVARIACION, IDCOLOR, IDTALLA FROM TBAPRODUCTOECOMMERCE WHERE IDPRODUCTOECOMMERCE = @IDPRODUCTOECOMMERCE";
                var qry = new SqlCommand(sql, conn);
                qry.Parameters.AddWithValue(@"@IDPRODUCTOECOMMERCE", id);
                conn.Open();
                var dr = qry.ExecuteReader();
                while (dr.Read())
                {
                    item = ProductoEcommerceSql.ToEntity(dr);
                }
            }
            return item;
        }

        /// <summary>
        /// Returns the new identity from SCOPE_IDENTITY, or 0 if any step throws, because the catch
        /// only logs the message.
        /// </summary>
        public static int Insert(ProductoEcommerce item, string connString)
        {
            int result = 0;
            try
            {
                using (var conn = new SqlConnection(connString))
                {
                    var qry = new SqlCommand(@"INSERT TBAPRODUCTOECOMMERCE(IDPRODUCTO, IDECOMMERCE, IDESTATUS, IDPUBLICACION, NOMBRE, IDVARIACION, IDCOLOR, IDTALLA) VALUES(@IDPRODUCTO, @IDECOMMERCE, @IDESTATUS, @IDPUBLICACION, @NOMBRE, @IDVARIACION, @IDCOLOR, @IDTALLA); SELECT SCOPE_IDENTITY()", conn);
                    ProductoEcommerceSql.ToSql(item, ref qry);
                    conn.Open();
                    result = Convert.ToInt32(qry.ExecuteScalar());
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Overwrites every data column, so a null property on item writes DBNull instead of
        /// keeping the stored value. To change a single field, load the row with Get first. Returns
        /// the rows affected, which is 0 when no row has that key or the command failed.
        /// </summary>
        public static int Update(ProductoEcommerce item, string connString)
        {
            int result = 0;
            try
            {
                using (var conn = new SqlConnection(connString))
                {
                    var qry = new SqlCommand(@"UPDATE TBAPRODUCTOECOMMERCE SET IDPRODUCTO=@IDPRODUCTO, IDECOMMERCE=@IDECOMMERCE, IDESTATUS=@IDESTATUS, IDPUBLICACION=@IDPUBLICACION, NOMBRE=@NOMBRE, IDVARIACION=@IDVARIACION, IDCOLOR=@IDCOLOR, IDTALLA=@IDTALLA WHERE IDPRODUCTOECOMMERCE=@IDPRODUCTOECOMMERCE; ", conn);
                    // ToSql does not bind the key, so it is added here for the WHERE clause.
                    qry.Parameters.AddWithValue(@"@IDPRODUCTOECOMMERCE", item.IDPRODUCTOECOMMERCE);
                    ProductoEcommerceSql.ToSql(item, ref qry);
                    conn.Open();
                    result = qry.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Returns the number of rows removed, which is 0 when no row has that key or when the
        /// command throws.
        /// </summary>
        public static int Delete(int id, string connString)
        {
            int result = 0;
            try
            {
                using (var conn = new SqlConnection(connString))
                {
                    var qry = new SqlCommand(@"DELETE FROM TBAPRODUCTOECOMMERCE WHERE IDPRODUCTOECOMMERCE=@IDPRODUCTOECOMMERCE; ", conn);
                    qry.Parameters.AddWithValue(@"@IDPRODUCTOECOMMERCE", id);
                    conn.Open();
                    result = qry.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Binds the eight data columns shared by the INSERT and UPDATE text. Null ints and null or
        /// empty strings become DBNull, so an empty NOMBRE, IDPUBLICACION or IDVARIACION is stored
        /// as NULL, not ''. It adds parameters rather than replacing them, so call it once per
        /// command.
        /// </summary>
        private static void ToSql(ProductoEcommerce item, ref SqlCommand qry)
        {
            if (item.IDPRODUCTO != null)
                qry.Parameters.AddWithValue(@"@IDPRODUCTO", item.IDPRODUCTO);
            else
                qry.Parameters.AddWithValue(@"@IDPRODUCTO", DBNull.Value);
            if (item.IDECOMMERCE != null)
                qry.Parameters.AddWithValue(@"@IDECOMMERCE", item.IDECOMMERCE);
            else
                qry.Parameters.AddWithValue(@"@IDECOMMERCE", DBNull.Value);
            if (item.IDESTATUS != null)
                qry.Parameters.AddWithValue(@"@IDESTATUS", item.IDESTATUS);
            else
                qry.Parameters.AddWithValue(@"@IDESTATUS", DBNull.Value);
            if (!String.IsNullOrEmpty(item.IDPUBLICACION))
                qry.Parameters.AddWithValue(@"@IDPUBLICACION", item.IDPUBLICACION);
            else
                qry.Parameters.AddWithValue(@"@IDPUBLICACION", DBNull.Value);
            if (!String.IsNullOrEmpty(item.NOMBRE))
                qry.Parameters.AddWithValue(@"@NOMBRE", item.NOMBRE);
            else
                qry.Parameters.AddWithValue(@"@NOMBRE", DBNull.Value);
            if (!String.IsNullOrEmpty(item.IDVARIACION))
                qry.Parameters.AddWithValue(@"@IDVARIACION", item.IDVARIACION);
            else
                qry.Parameters.AddWithValue(@"@IDVARIACION", DBNull.Value);
            if (item.IDCOLOR != null)
                qry.Parameters.AddWithValue(@"@IDCOLOR", item.IDCOLOR);
            else
                qry.Parameters.AddWithValue(@"@IDCOLOR", DBNull.Value);
            if (item.IDTALLA != null)
                qry.Parameters.AddWithValue(@"@IDTALLA", item.IDTALLA);
            else
                qry.Parameters.AddWithValue(@"@IDTALLA", DBNull.Value);
        }

        /// <summary>
        /// Reads columns by name, so the result set must contain each of the nine columns listed
        /// below; only PLATAFORMA may be missing.
        /// </summary>
        public static ProductoEcommerce ToEntity(SqlDataReader reader)
        {
            //IDPRODUCTOECOMMERCE, IDPRODUCTO, IDECOMMERCE, IDESTATUS, IDPUBLICACION, NOMBRE, IDVARIACION, IDCOLOR, IDTALLA
            ProductoEcommerce item = new ProductoEcommerce();

            // Integer columns are parsed from their text, and a DBNull leaves the property at its
            // default. IDPRODUCTO, IDECOMMERCE, IDESTATUS, IDCOLOR and IDTALLA follow the same
            // rule.
            if (reader["IDPRODUCTOECOMMERCE"] != DBNull.Value)
                item.IDPRODUCTOECOMMERCE = int.Parse(reader["IDPRODUCTOECOMMERCE"].ToString());
            if (reader["IDPRODUCTO"] != DBNull.Value)
                item.IDPRODUCTO = int.Parse(reader["IDPRODUCTO"].ToString());
            if (reader["IDECOMMERCE"] != DBNull.Value)
                item.IDECOMMERCE = int.Parse(reader["IDECOMMERCE"].ToString());
            if (reader["IDESTATUS"] != DBNull.Value)
                item.IDESTATUS = int.Parse(reader["IDESTATUS"].ToString());
            // DBNull and empty text both give '' from ToString, so either case leaves
            // IDPUBLICACION unset. NOMBRE and IDVARIACION follow the same rule.
            if (!String.IsNullOrEmpty(reader["IDPUBLICACION"].ToString()))
                item.IDPUBLICACION = reader["IDPUBLICACION"].ToString();
            if (!String.IsNullOrEmpty(reader["NOMBRE"].ToString()))
                item.NOMBRE = reader["NOMBRE"].ToString();
            if (!String.IsNullOrEmpty(reader["IDVARIACION"].ToString()))
                item.IDVARIACION = reader["IDVARIACION"].ToString();

            // PLATAFORMA comes only from the join in GetAllByProductoTeltelinId; checking for it
            // lets one mapper serve all the queries.
            if (Helpers.HasColumn(reader, "PLATAFORMA"))
            {
                if (!String.IsNullOrEmpty(reader["PLATAFORMA"].ToString()))
                    item.PLATAFORMA = reader["PLATAFORMA"].ToString();
            }

            if (reader["IDCOLOR"] != DBNull.Value)
                item.IDCOLOR = int.Parse(reader["IDCOLOR"].ToString());
            if (reader["IDTALLA"] != DBNull.Value)
                item.IDTALLA = int.Parse(reader["IDTALLA"].ToString());

            return item;
        }
    }
}
