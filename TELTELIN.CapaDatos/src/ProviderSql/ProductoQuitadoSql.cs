/*
 * Reads and writes rows of TBAPRODUCTOQUITADO, mapping each to a ProductoQuitado holding
 * IDPRODUCTO, IDCAUSA, IDORDENDECOMPRA and CANTIDAD. Every public method opens and closes its own
 * connection from the connection string it receives and runs a single parameterized statement.
 * Insert and Update share ToSql for the four data columns, and Get and GetAll share ToEntity for
 * turning rows into objects.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class ProductoQuitadoSql
    {
        /// <summary>
        /// Returns null when no row has that IDPRODUCTOQUITADO; otherwise it returns the last row
        /// the loop reads.
        /// </summary>
        public static ProductoQuitado Get(int id, string connString)
        {
            ProductoQuitado resultado = null;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString)) 
                {
                    string query = string.Empty;
                    query = "SELECT IDPRODUCTOQUITADO, IDPRODUCTO, IDCAUSA, IDORDENDECOMPRA, CANTIDAD FROM TBAPRODUCTOQUITADO WHERE IDPRODUCTOQUITADO = @IDPRODUCTOQUITADO";

                    SqlCommand comm = new SqlCommand(query, conn);
                    comm.Parameters.AddWithValue("@IDPRODUCTOQUITADO", id);

                    conn.Open();
                    SqlDataReader reader = comm.ExecuteReader();
                    while (reader.Read())
                    {
                        resultado = ToEntity(reader);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return resultado;
        }

        /// <summary>
        /// Returns every row of the table in whatever order the server produces; a table with no
        /// rows gives an empty list.
        /// </summary>
        public static List<ProductoQuitado> GetAll(string connString)
        {
            List<ProductoQuitado> resultado = new List<ProductoQuitado>();
            try
            {
                using (SqlConnection conn = new SqlConnection(connString)) 
                {
                    string query = string.Empty;
                    query = "SELECT IDPRODUCTOQUITADO, IDPRODUCTO, IDCAUSA, IDORDENDECOMPRA, CANTIDAD FROM TBAPRODUCTOQUITADO ";

                    SqlCommand comm = new SqlCommand(query, conn);

                    conn.Open();
                    SqlDataReader reader = comm.ExecuteReader();
                    while (reader.Read())
                    {
                        resultado.Add(ToEntity(reader));
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return resultado;
        }

        /// <summary>
        /// Sends only the four data columns. The new key comes back from SCOPE_IDENTITY in the same
        /// batch and is converted to int, so a row given key 8 makes the method return 8.
        /// </summary>
        public static int Insert(ProductoQuitado item, string connString)
        {
            int resultado = 0;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("INSERT TBAPRODUCTOQUITADO(IDPRODUCTO, IDCAUSA, IDORDENDECOMPRA, CANTIDAD) VALUES(@IDPRODUCTO, @IDCAUSA, @IDORDENDECOMPRA, @CANTIDAD); SELECT SCOPE_IDENTITY()", conn);

                    ToSql(item, ref qry);

                    conn.Open();
                    resultado = Convert.ToInt32(qry.ExecuteScalar());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return resultado;
        }

        /// <summary>
        /// Rewrites the four data columns of the row keyed by item.IDPRODUCTOQUITADO and returns
        /// how many rows changed, which is 0 when no row has that key.
        /// </summary>
        public static int Update(ProductoQuitado item, string connString)
        {
            int resultado = 0;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("UPDATE TBAPRODUCTOQUITADO SET IDPRODUCTO=@IDPRODUCTO, IDCAUSA=@IDCAUSA, IDORDENDECOMPRA=@IDORDENDECOMPRA, CANTIDAD=@CANTIDAD WHERE IDPRODUCTOQUITADO = @IDPRODUCTOQUITADO; ", conn);

                    // The key goes in separately because ToSql adds only the columns that Insert
                    // also uses.
                    qry.Parameters.AddWithValue("@IDPRODUCTOQUITADO", item.IDPRODUCTOQUITADO);

                    ToSql(item, ref qry);

                    conn.Open();
                    resultado = qry.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return resultado;
        }

        #region Private

        /// <summary>
        /// Each parameter name must match a placeholder in both the INSERT and the UPDATE text. A
        /// null property is sent as DBNull.Value so the column is set to NULL, since a parameter
        /// whose value is null counts as missing and the command fails.
        /// </summary>
        private static void ToSql(ProductoQuitado item, ref SqlCommand qry)
        {
            if (item.IDPRODUCTO != null)
                qry.Parameters.AddWithValue("@IDPRODUCTO", item.IDPRODUCTO);
            else
                qry.Parameters.AddWithValue("@IDPRODUCTO", DBNull.Value);

            if (item.IDCAUSA != null)
                qry.Parameters.AddWithValue("@IDCAUSA", item.IDCAUSA);
            else
                qry.Parameters.AddWithValue("@IDCAUSA", DBNull.Value);

            if (item.IDORDENDECOMPRA != null)
                qry.Parameters.AddWithValue("@IDORDENDECOMPRA", item.IDORDENDECOMPRA);
            else
                qry.Parameters.AddWithValue("@IDORDENDECOMPRA", DBNull.Value);

            if (item.CANTIDAD != null)
                qry.Parameters.AddWithValue("@CANTIDAD", item.CANTIDAD);
            else
                qry.Parameters.AddWithValue("@CANTIDAD", DBNull.Value);
        }

        /// <summary>
        /// Copies each column only when Helpers.HasColumn finds it and its value is not NULL; a
        /// missing or NULL column leaves the property at the default of a new ProductoQuitado.
        /// </summary>
        private static ProductoQuitado ToEntity(SqlDataReader reader)
        {
            ProductoQuitado resultado = new ProductoQuitado();

            if (Helpers.HasColumn(reader, "IDPRODUCTOQUITADO") && reader["IDPRODUCTOQUITADO"] != DBNull.Value) resultado.IDPRODUCTOQUITADO = int.Parse(reader["IDPRODUCTOQUITADO"].ToString());
            if (Helpers.HasColumn(reader, "IDPRODUCTO") && reader["IDPRODUCTO"] != DBNull.Value) resultado.IDPRODUCTO = int.Parse(reader["IDPRODUCTO"].ToString());
            if (Helpers.HasColumn(reader, "IDCAUSA") && reader["IDCAUSA"] != DBNull.Value) resultado.IDCAUSA = int.Parse(reader["IDCAUSA"].ToString());
            if (Helpers.HasColumn(reader, "IDORDENDECOMPRA") && reader["IDORDENDECOMPRA"] != DBNull.Value) resultado.IDORDENDECOMPRA = int.Parse(reader["IDORDENDECOMPRA"].ToString());
            // CANTIDAD goes through its text form into a float, which holds about seven
            // significant digits; in a culture that uses a dot, a quantity of 2.5 becomes "2.5"
            // and then 2.5f.
            if (Helpers.HasColumn(reader, "CANTIDAD") && reader["CANTIDAD"] != DBNull.Value) resultado.CANTIDAD = float.Parse(reader["CANTIDAD"].ToString());
            return resultado;
        }

        #endregion
    }
}
