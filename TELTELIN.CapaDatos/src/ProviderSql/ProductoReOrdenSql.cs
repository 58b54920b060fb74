/*
 * Reads and writes rows of TBAPRODUCTOREORDEN, each pairing IDPRODUCTO with the three integer
 * columns DIASINVENTARIO, DIASENTREGA and DIASSEGURIDAD. Each public method opens a fresh
 * connection from the given string, runs one parameterized statement and closes the connection at
 * the end of its using block. Insert and Update fill the same four data parameters through ToSql,
 * and the two read methods map rows through ToEntity.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class ProductoReOrdenSql
    {
        /// <summary>
        /// Returns null when no row has that IDPRODUCTOREORDEN; if more than one row matched, the
        /// last one read would be returned.
        /// </summary>
        public static ProductoReOrden Get(int id, string connString)
        {
            ProductoReOrden resultado = null;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString)) 
                {
                    string query = string.Empty;
                    query = "SELECT IDPRODUCTOREORDEN, IDPRODUCTO, DIASINVENTARIO, DIASENTREGA, DIASSEGURIDAD FROM TBAPRODUCTOREORDEN WHERE IDPRODUCTOREORDEN = @IDPRODUCTOREORDEN";

                    SqlCommand comm = new SqlCommand(query, conn);
                    comm.Parameters.AddWithValue("@IDPRODUCTOREORDEN", id);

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
        /// Reads all rows with no filter; an empty table yields an empty list rather than null.
        /// </summary>
        public static List<ProductoReOrden> GetAll(string connString)
        {
            List<ProductoReOrden> resultado = new List<ProductoReOrden>();
            try
            {
                using (SqlConnection conn = new SqlConnection(connString)) 
                {
                    string query = string.Empty;
                    query = "SELECT IDPRODUCTOREORDEN, IDPRODUCTO, DIASINVENTARIO, DIASENTREGA, DIASSEGURIDAD FROM TBAPRODUCTOREORDEN ";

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
        /// Returns the key the database assigned to the new row, read from SCOPE_IDENTITY in the
        /// same batch and converted to int; IDPRODUCTOREORDEN in item is not sent.
        /// </summary>
        public static int Insert(ProductoReOrden item, string connString)
        {
            int resultado = 0;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("INSERT TBAPRODUCTOREORDEN(IDPRODUCTO, DIASINVENTARIO, DIASENTREGA, DIASSEGURIDAD) VALUES(@IDPRODUCTO, @DIASINVENTARIO, @DIASENTREGA, @DIASSEGURIDAD); SELECT SCOPE_IDENTITY()", conn);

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
        /// Writes all four data columns, with null properties written as NULL, to the row keyed by
        /// item.IDPRODUCTOREORDEN, and returns the number of rows affected, which is 0 when no row
        /// has that key.
        /// </summary>
        public static int Update(ProductoReOrden item, string connString)
        {
            int resultado = 0;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("UPDATE TBAPRODUCTOREORDEN SET IDPRODUCTO=@IDPRODUCTO, DIASINVENTARIO=@DIASINVENTARIO, DIASENTREGA=@DIASENTREGA, DIASSEGURIDAD=@DIASSEGURIDAD WHERE IDPRODUCTOREORDEN=@IDPRODUCTOREORDEN; ", conn);

                    // The key is added here because ToSql supplies only the columns shared with
                    // Insert.
                    qry.Parameters.AddWithValue("@IDPRODUCTOREORDEN", item.IDPRODUCTOREORDEN);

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
        /// Adds the four parameters that both the INSERT and the UPDATE text expect, so their names
        /// must stay in step with both statements. A null property is sent as DBNull.Value, because
        /// a parameter left with a null value counts as not supplied and the command fails.
        /// </summary>
        private static void ToSql(ProductoReOrden item, ref SqlCommand qry)
        {
            if (item.IDPRODUCTO != null)
                qry.Parameters.AddWithValue("@IDPRODUCTO", item.IDPRODUCTO);
            else
                qry.Parameters.AddWithValue("@IDPRODUCTO", DBNull.Value);

            if (item.DIASINVENTARIO != null)
                qry.Parameters.AddWithValue("@DIASINVENTARIO", item.DIASINVENTARIO);
            else
                qry.Parameters.AddWithValue("@DIASINVENTARIO", DBNull.Value);

            if (item.DIASENTREGA != null)
                qry.Parameters.AddWithValue("@DIASENTREGA", item.DIASENTREGA);
            else
                qry.Parameters.AddWithValue("@DIASENTREGA", DBNull.Value);

            if (item.DIASSEGURIDAD != null)
                qry.Parameters.AddWithValue("@DIASSEGURIDAD", item.DIASSEGURIDAD);
            else
                qry.Parameters.AddWithValue("@DIASSEGURIDAD", DBNull.Value);
        }

        /// <summary>
        /// Copies each column only when Helpers.HasColumn finds it and its value is not NULL,
        /// leaving the other properties at the defaults of a new ProductoReOrden. Values are parsed
        /// from their text form, so a DIASENTREGA of 7 is read as "7" and parsed back to 7.
        /// </summary>
        private static ProductoReOrden ToEntity(SqlDataReader reader)
        {
            ProductoReOrden resultado = new ProductoReOrden();

            if (Helpers.HasColumn(reader, "IDPRODUCTOREORDEN") && reader["IDPRODUCTOREORDEN"] != DBNull.Value) resultado.IDPRODUCTOREORDEN = int.Parse(reader["IDPRODUCTOREORDEN"].ToString());
            if (Helpers.HasColumn(reader, "IDPRODUCTO") && reader["IDPRODUCTO"] != DBNull.Value) resultado.IDPRODUCTO = int.Parse(reader["IDPRODUCTO"].ToString());
            if (Helpers.HasColumn(reader, "DIASINVENTARIO") && reader["DIASINVENTARIO"] != DBNull.Value) resultado.DIASINVENTARIO = int.Parse(reader["DIASINVENTARIO"].ToString());
            if (Helpers.HasColumn(reader, "DIASENTREGA") && reader["DIASENTREGA"] != DBNull.Value) resultado.DIASENTREGA = int.Parse(reader["DIASENTREGA"].ToString());
            if (Helpers.HasColumn(reader, "DIASSEGURIDAD") && reader["DIASSEGURIDAD"] != DBNull.Value) resultado.DIASSEGURIDAD = int.Parse(reader["DIASSEGURIDAD"].ToString());
            return resultado;
        }

        #endregion
    }
}
