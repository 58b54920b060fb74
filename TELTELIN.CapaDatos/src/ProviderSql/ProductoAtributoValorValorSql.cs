/*
 * Reads, inserts and deletes rows of TBAPRODUCTOATRIBUTOVALOR, each pairing an IDPRODUCTOATRIBUTO
 * with an IDATRIBUTOVALOR. Each call opens its own SqlConnection. GetAll maps every row through
 * ToEntity, Insert binds both keys through ToSql and returns the new identity, and Delete removes
 * one row by its key. Exceptions are rethrown with a bare throw, so their stack trace is kept.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class ProductoAtributoValorValorSql
    {
        /// <summary>
        /// Returns every row of the table with no filter or ordering, or an empty list when the
        /// table has no rows.
        /// </summary>
        public static List<ProductoAtributoValor> GetAll(string connString)
        {
            List<ProductoAtributoValor> lst = new List<ProductoAtributoValor>();
            try
            {
                using (SqlConnection cn = new SqlConnection(connString))
                {
                    string qryString = string.Empty;
                    qryString = "SELECT IDPRODUCTOATRIBUTOVALOR, IDPRODUCTOATRIBUTO, IDATRIBUTOVALOR FROM TBAPRODUCTOATRIBUTOVALOR";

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

        public static int Insert(ProductoAtributoValor item, string connString)
        {
            int newID = 0;
            try
            {
                using (SqlConnection cn = new SqlConnection(connString))
                {
                    // SELECT SCOPE_IDENTITY() runs in the same batch, so it reports the identity
                    // created by this INSERT, and Convert.ToInt32 turns its numeric form into the
                    // returned key.
                    SqlCommand qry = new SqlCommand("INSERT TBAPRODUCTOATRIBUTOVALOR(IDPRODUCTOATRIBUTO, IDATRIBUTOVALOR) " +
                                                    "VALUES(@IDPRODUCTOATRIBUTO, @IDATRIBUTOVALOR); SELECT SCOPE_IDENTITY()", cn);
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
        /// Returns the number of rows removed, 0 when no row has that IDPRODUCTOATRIBUTOVALOR.
        /// </summary>
        public static int Delete(int id, string connString)
        {
            int result = 0;
            try
            {
                using (SqlConnection cn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("DELETE FROM TBAPRODUCTOATRIBUTOVALOR WHERE IDPRODUCTOATRIBUTOVALOR = @IDPRODUCTOATRIBUTOVALOR", cn);
                    qry.Parameters.AddWithValue("@IDPRODUCTOATRIBUTOVALOR", id);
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

        private static void ToSql(ProductoAtributoValor item, ref SqlCommand qry)
        {
            // Both keys are bound exactly as they are, with no DBNull substitution, unlike the
            // optional columns in the other providers.
            qry.Parameters.AddWithValue("@IDPRODUCTOATRIBUTO", item.IDPRODUCTOATRIBUTO);
            qry.Parameters.AddWithValue("@IDATRIBUTOVALOR", item.IDATRIBUTOVALOR);
        }

        /// <summary>
        /// Builds the entity from the current reader row; a property whose column is NULL keeps its
        /// default value.
        /// </summary>
        public static ProductoAtributoValor ToEntity(SqlDataReader reader)
        {
            ProductoAtributoValor productoAtributoValor = new ProductoAtributoValor();

            if (reader["IDPRODUCTOATRIBUTOVALOR"] != DBNull.Value) productoAtributoValor.IDPRODUCTOATRIBUTOVALOR = int.Parse(reader["IDPRODUCTOATRIBUTOVALOR"].ToString());
            if (reader["IDPRODUCTOATRIBUTO"] != DBNull.Value) productoAtributoValor.IDPRODUCTOATRIBUTO = int.Parse(reader["IDPRODUCTOATRIBUTO"].ToString());
            if (reader["IDATRIBUTOVALOR"] != DBNull.Value) productoAtributoValor.IDATRIBUTOVALOR = int.Parse(reader["IDATRIBUTOVALOR"].ToString());

            return productoAtributoValor;
        }
        #endregion
    }
}
