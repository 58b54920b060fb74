/*
 * Keeps the links between products and providers in TBAPRODUCTOPROVEEDOR: it lists one provider's
 * links, adds a link and removes a link by its own key. Insert fills its parameters through ToSql
 * and reads the new key back with SCOPE_IDENTITY, while GetByProveedorId maps rows through
 * ToEntity. Each method opens its own SqlConnection and has no try/catch, so SQL and parsing
 * errors reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public static class ProductoProveedorSql
    {
        /// <summary>
        /// Returns an empty list when the provider has no links.
        /// </summary>
        public static List<ProductoProveedor> GetByProveedorId(int proveedorId, string connString)
        {
            List<ProductoProveedor> list = new List<ProductoProveedor>();
            using (var conn = new SqlConnection(connString))
            {
                SqlCommand qry = new SqlCommand(@"SELECT IDPRODUCTOPROVEEDOR, IDPRODUCTO, IDPROVEEDOR FROM TBAPRODUCTOPROVEEDOR WHERE IDPROVEEDOR = @IDPROVEEDOR", conn);
                qry.Parameters.AddWithValue(@"@IDPROVEEDOR", proveedorId);
                conn.Open();
                SqlDataReader reader = qry.ExecuteReader();
                while (reader.Read())
                {
                    list.Add(ProductoProveedorSql.ToEntity(reader));
                }
            }
            return list;
        }

        /// <summary>
        /// Nothing here checks for an existing pair, so inserting the same product and provider
        /// twice adds a second row unless the table itself rejects it.
        /// </summary>
        public static int Insert(ProductoProveedor item, string connString)
        {
            int result = 0;
            using (var conn = new SqlConnection(connString))
            {
                string sql = string.Empty;
                sql = @"INSERT TBAPRODUCTOPROVEEDOR(IDPRODUCTO, IDPROVEEDOR) VALUES(@IDPRODUCTO, @IDPROVEEDOR); SELECT SCOPE_IDENTITY()";
                var qry = new SqlCommand(sql, conn);
                ProductoProveedorSql.ToSql(item, ref qry);
                conn.Open();
                result = Convert.ToInt32(qry.ExecuteScalar());
            }

            return result;
        }

        /// <summary>
        /// Deletes by IDPRODUCTOPROVEEDOR, the link's own key, not by product or provider id.
        /// Returns 0 when no row matches.
        /// </summary>
        public static int Delete(int id, string connString)
        {
            int result = 0;
            using (var conn = new SqlConnection(connString))
            {
                string sql = string.Empty;
                sql = @"DELETE FROM TBAPRODUCTOPROVEEDOR WHERE IDPRODUCTOPROVEEDOR = @IDPRODUCTOPROVEEDOR";
                var qry = new SqlCommand(sql, conn);
                qry.Parameters.AddWithValue(@"@IDPRODUCTOPROVEEDOR", id);
                conn.Open();
                result = qry.ExecuteNonQuery();
            }

            return result;
        }

        private static ProductoProveedor ToEntity(SqlDataReader reader)
        {
            ProductoProveedor item = new ProductoProveedor();
            // The key is parsed with no DBNull check, so it must be present. The two foreign keys
            // stay unset when their columns hold DBNull.
            item.IDPRODUCTOPROVEEDOR = int.Parse(reader[@"IDPRODUCTOPROVEEDOR"].ToString());
            if (reader[@"IDPRODUCTO"] != DBNull.Value)
                item.IDPRODUCTO = int.Parse(reader[@"IDPRODUCTO"].ToString());
            if (reader[@"IDPROVEEDOR"] != DBNull.Value)
                item.IDPROVEEDOR = int.Parse(reader[@"IDPROVEEDOR"].ToString());
            return item;
        }

        /// <summary>
        /// A null IDPRODUCTO or IDPROVEEDOR is sent as DBNull, so the insert leaves that side of
        /// the link NULL.
        /// </summary>
        private static void ToSql(ProductoProveedor item, ref SqlCommand qry)
        {
            if (item.IDPRODUCTO != null)
                qry.Parameters.AddWithValue(@"@IDPRODUCTO", item.IDPRODUCTO);
            else
                qry.Parameters.AddWithValue(@"@IDPRODUCTO", DBNull.Value);
            if (item.IDPROVEEDOR != null)
                qry.Parameters.AddWithValue(@"@IDPROVEEDOR", item.IDPROVEEDOR);
            else
                qry.Parameters.AddWithValue(@"@IDPROVEEDOR", DBNull.Value);
        }
    }
}
