/*
 * Reads, inserts and deletes rows of TBAPRODUCTOATRIBUTO, which pair an IDPRODUCTO with an
 * IDATRIBUTO and carry the flags VISIBLEENPAGINAPRODUCTO and USADOPARAVARIACIONES. Each call opens
 * its own SqlConnection. GetAll maps every row through ToEntity, Insert binds the entity through
 * ToSql and returns the new identity from SCOPE_IDENTITY(), and Delete removes one row by its key.
 * Exceptions are rethrown with a bare throw, which keeps their stack trace.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class ProductoProductoAtributoSql
    {
        /// <summary>
        /// Returns every row of the table with no filter or ordering, or an empty list when the
        /// table has no rows.
        /// </summary>
        public static List<ProductoAtributo> GetAll(string connString)
        {
            List<ProductoAtributo> lst = new List<ProductoAtributo>();
            try
            {
                using (SqlConnection cn = new SqlConnection(connString))
                {
                    string qryString = string.Empty;
                    qryString = "SELECT IDPRODUCTOATRIBUTO, IDPRODUCTO, IDATRIBUTO, VISIBLEENPAGINAPRODUCTO, USADOPARAVARIACIONES FROM TBAPRODUCTOATRIBUTO";

                    SqlCommand qry = new SqlCommand(qryString, cn);
                    cn.Open();

                    SqlDataReader dr = qry.ExecuteReader();
                    while (dr.Read())
                    {
                        lst.Add(ToEntity(dr));
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            return lst;
        }

        public static int Insert(ProductoAtributo item, string connString)
        {
            int newID = 0;
            try
            {
                using (SqlConnection cn = new SqlConnection(connString))
                {
                    // SELECT SCOPE_IDENTITY() runs in the same batch as the INSERT, so the value
                    // read with ExecuteScalar is the identity this INSERT created, converted from
                    // numeric to int.
                    SqlCommand qry = new SqlCommand("INSERT TBAPRODUCTOATRIBUTO(IDPRODUCTO, IDATRIBUTO, VISIBLEENPAGINAPRODUCTO, USADOPARAVARIACIONES) " +
                                                    "VALUES(@IDPRODUCTO, @IDATRIBUTO, @VISIBLEENPAGINAPRODUCTO, @USADOPARAVARIACIONES); SELECT SCOPE_IDENTITY()", cn);
                    ToSql(item, ref qry);
                    cn.Open();

                    newID = Convert.ToInt32(qry.ExecuteScalar());
                }
            }
            catch (Exception)
            {
                throw;
            }
            return newID;
        }

        /// <summary>
        /// Removes the row with the given IDPRODUCTOATRIBUTO and returns the number of rows
        /// deleted, 0 when no row has that key.
        /// </summary>
        public static int Delete(int id, string connString)
        {
            int result = 0;
            try
            {
                using (SqlConnection cn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("DELETE FROM TBAPRODUCTOATRIBUTO WHERE IDPRODUCTOATRIBUTO = @IDPRODUCTOATRIBUTO", cn);
                    qry.Parameters.AddWithValue("@IDPRODUCTOATRIBUTO", id);
                    cn.Open();

                    result = qry.ExecuteNonQuery();
                }
            }
            catch (SqlException)
            {
                throw;
            }
            return result;
        }

        #region Métodos de apoyo

        private static void ToSql(ProductoAtributo item, ref SqlCommand qry)
        {
            // IDPRODUCTO and IDATRIBUTO are bound as they are.
            qry.Parameters.AddWithValue("@IDPRODUCTO", item.IDPRODUCTO);
            qry.Parameters.AddWithValue("@IDATRIBUTO", item.IDATRIBUTO);

            // A null flag is bound as DBNull.Value, so the column is stored as SQL NULL instead of
            // true or false.
            if (item.VISIBLEENPAGINAPRODUCTO != null) qry.Parameters.AddWithValue("@VISIBLEENPAGINAPRODUCTO", item.VISIBLEENPAGINAPRODUCTO); else qry.Parameters.AddWithValue("@VISIBLEENPAGINAPRODUCTO", DBNull.Value);
            if (item.USADOPARAVARIACIONES != null) qry.Parameters.AddWithValue("@USADOPARAVARIACIONES", item.USADOPARAVARIACIONES); else qry.Parameters.AddWithValue("@USADOPARAVARIACIONES", DBNull.Value);
        }

        /// <summary>
        /// Builds the entity from the current reader row; a property whose column is NULL keeps its
        /// default value.
        /// </summary>
        public static ProductoAtributo ToEntity(SqlDataReader reader)
        {
            ProductoAtributo productoAtributo = new ProductoAtributo();

            if (reader["IDPRODUCTOATRIBUTO"] != DBNull.Value) productoAtributo.IDPRODUCTOATRIBUTO = int.Parse(reader["IDPRODUCTOATRIBUTO"].ToString());
            if (reader["IDPRODUCTO"] != DBNull.Value) productoAtributo.IDPRODUCTO = int.Parse(reader["IDPRODUCTO"].ToString());
            if (reader["IDATRIBUTO"] != DBNull.Value) productoAtributo.IDATRIBUTO = int.Parse(reader["IDATRIBUTO"].ToString());
            // A bit column is read as a bool whose ToString gives "True" or "False", the form
            // bool.Parse accepts.
            if (reader["VISIBLEENPAGINAPRODUCTO"] != DBNull.Value) productoAtributo.VISIBLEENPAGINAPRODUCTO = bool.Parse(reader["VISIBLEENPAGINAPRODUCTO"].ToString());
            if (reader["USADOPARAVARIACIONES"] != DBNull.Value) productoAtributo.USADOPARAVARIACIONES = bool.Parse(reader["USADOPARAVARIACIONES"].ToString());

            return productoAtributo;
        }
        #endregion
    }
}
