/*
 * Reads and writes rows of TBAPRODUCTOSUCURSAL, each identified by the pair IDPRODUCTO and
 * IDSUCURSAL and carrying an ACTIVO value. Unlike the other tables handled here, there is no
 * generated key: callers supply both key parts, Insert returns a row count instead of an identity,
 * and Update can change only ACTIVO. Every method opens and closes its own connection, ToSql adds
 * the ACTIVO parameter, and ToEntity maps rows back into objects.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class ProductoSucursalSql
    {
        /// <summary>
        /// The product comes first and the branch second.
        /// </summary>
        public static ProductoSucursal Get(int idProducto, int idSucursal, string connString)
        {
            ProductoSucursal resultado = null;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString)) 
                {
                    string query = string.Empty;
                    query = "SELECT IDPRODUCTO, IDSUCURSAL, ACTIVO FROM TBAPRODUCTOSUCURSAL WHERE IDPRODUCTO = @IDPRODUCTO AND IDSUCURSAL=@IDSUCURSAL";

                    SqlCommand comm = new SqlCommand(query, conn);
                    comm.Parameters.AddWithValue("@IDPRODUCTO", idProducto);
                    comm.Parameters.AddWithValue("@IDSUCURSAL", idSucursal);

                    conn.Open();
                    SqlDataReader reader = comm.ExecuteReader();
                    // Both key parts must match, so only rows for that exact product and branch
                    // are read; when none match, resultado stays null and the method returns null.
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
        /// Returns every IDPRODUCTO and IDSUCURSAL pair in the table; an empty table gives an empty
        /// list.
        /// </summary>
        public static List<ProductoSucursal> GetAll(string connString)
        {
            List<ProductoSucursal> resultado = new List<ProductoSucursal>();
            try
            {
                using (SqlConnection conn = new SqlConnection(connString)) 
                {
                    string query = string.Empty;
                    query = "SELECT IDPRODUCTO, IDSUCURSAL, ACTIVO FROM TBAPRODUCTOSUCURSAL ";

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

        public static int Insert(ProductoSucursal item, string connString)
        {
            int resultado = 0;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // IDPRODUCTO, IDSUCURSAL and ACTIVO are sent. The return value is the number
                    // of rows inserted.
                    SqlCommand qry = new SqlCommand("INSERT TBAPRODUCTOSUCURSAL(IDPRODUCTO, IDSUCURSAL, ACTIVO) VALUES(@IDPRODUCTO, @IDSUCURSAL, @ACTIVO); ", conn);

                    // The key columns are added here rather than in ToSql because Update needs
                    // them in its WHERE clause, not in its SET list.
                    qry.Parameters.AddWithValue("@IDPRODUCTO", item.IDPRODUCTO);
                    qry.Parameters.AddWithValue("@IDSUCURSAL", item.IDSUCURSAL);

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

        /// <summary>
        /// Changes only ACTIVO for the row matching both IDPRODUCTO and IDSUCURSAL and returns the
        /// number of rows affected, so 0 means no row has that pair.
        /// </summary>
        public static int Update(ProductoSucursal item, string connString)
        {
            int resultado = 0;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("UPDATE TBAPRODUCTOSUCURSAL SET ACTIVO = @ACTIVO WHERE IDPRODUCTO=@IDPRODUCTO AND IDSUCURSAL=@IDSUCURSAL; ", conn);

                    qry.Parameters.AddWithValue("@IDPRODUCTO", item.IDPRODUCTO);
                    qry.Parameters.AddWithValue("@IDSUCURSAL", item.IDSUCURSAL);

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
        /// Only ACTIVO is added here. The key parameters are set by Insert and Update themselves.
        /// </summary>
        private static void ToSql(ProductoSucursal item, ref SqlCommand qry)
        {
            // A null ACTIVO is sent as DBNull.Value, since a parameter with a null value counts as
            // not supplied; an Update with ACTIVO null therefore sets the column to NULL.
            if (item.ACTIVO != null)
                qry.Parameters.AddWithValue("@ACTIVO", item.ACTIVO);
            else
                qry.Parameters.AddWithValue("@ACTIVO", DBNull.Value);
        }

        /// <summary>
        /// Copies each of the three columns only when Helpers.HasColumn finds it and its value is
        /// not NULL; otherwise the property keeps its default in a new ProductoSucursal.
        /// </summary>
        private static ProductoSucursal ToEntity(SqlDataReader reader)
        {
            ProductoSucursal resultado = new ProductoSucursal();

            if (Helpers.HasColumn(reader, "IDPRODUCTO") && reader["IDPRODUCTO"] != DBNull.Value) resultado.IDPRODUCTO = int.Parse(reader["IDPRODUCTO"].ToString());
            if (Helpers.HasColumn(reader, "IDSUCURSAL") && reader["IDSUCURSAL"] != DBNull.Value) resultado.IDSUCURSAL = int.Parse(reader["IDSUCURSAL"].ToString());
            // ACTIVO is parsed as an int from its text form, so a stored 1 becomes "1" and then 1.
            if (Helpers.HasColumn(reader, "ACTIVO") && reader["ACTIVO"] != DBNull.Value) resultado.ACTIVO = int.Parse(reader["ACTIVO"].ToString());
            return resultado;
        }

        #endregion
    }
}
