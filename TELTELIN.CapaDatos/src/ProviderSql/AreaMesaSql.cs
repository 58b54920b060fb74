/*
 * Maps TBAAREAMESA rows to AreaMesa entities and back. Get and GetAll select IDAREAMESA, CODIGO,
 * DESCRIPCION, IMAGEN and ACTIVO and hand each row to ToEntity. Insert and Update build their
 * command, let ToSql bind the four data columns, then open the connection and execute. Update
 * binds @IDAREAMESA itself because ToSql never adds the key. Each call uses its own connection
 * from connString, which is closed when the using block ends.
 */
#region Using
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using TELTELIN.CapaDatos.Entities;
#endregion

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class AreaMesaSql
    {
  
		/// <summary>
		/// Gives the AreaMesa with IDAREAMESA = id, or null if the query returns no row; with more
		/// than one row, the last one overwrites the earlier ones.
		/// </summary>
		public static AreaMesa Get(int id, string connString)
        {
            AreaMesa item = null;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string Qry = string.Empty;

                    Qry = "SELECT IDAREAMESA, CODIGO, DESCRIPCION, IMAGEN, ACTIVO FROM TBAAREAMESA WHERE IDAREAMESA = @IDAREAMESA";

                    SqlCommand qry = new SqlCommand(Qry, conn);

                    qry.Parameters.AddWithValue("@IDAREAMESA", id);

                    conn.Open();

                    SqlDataReader r = qry.ExecuteReader();

                    while (r.Read())
                    {
                        item = ToEntity(r);
                    }
                }
            } 
            catch (Exception exc)
            {
                throw exc;
            }

            return item;
        }

		/// <summary>
		/// Reads the whole table into a new list; no rows means an empty list. The SQL has no ORDER
		/// BY, so callers must not depend on the order.
		/// </summary>
		public static List<AreaMesa> GetAll(string connString)
        {
            List<AreaMesa> list = new List<AreaMesa>();

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string Qry = string.Empty;

                    Qry = "SELECT IDAREAMESA,  CODIGO, DESCRIPCION, IMAGEN, ACTIVO FROM TBAAREAMESA";

                    SqlCommand qry = new SqlCommand(Qry, conn);

                    conn.Open();

                    SqlDataReader r = qry.ExecuteReader();

                    while (r.Read())
                    {
                        list.Add(ToEntity(r));
                    }
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return list;
        }

		public static int Insert(AreaMesa item, string connString)
        {
            int r = 0;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // SELECT SCOPE_IDENTITY() runs after the INSERT in the same batch, so
                    // ExecuteScalar returns the generated IDAREAMESA, which Convert.ToInt32 turns
                    // from a decimal into an int.
                    SqlCommand qry = new SqlCommand("INSERT TBAAREAMESA(CODIGO, DESCRIPCION, IMAGEN, ACTIVO) VALUES(@CODIGO, @DESCRIPCION, @IMAGEN, @ACTIVO); SELECT SCOPE_IDENTITY()", conn);

                    ToSql(item, ref qry);

                    conn.Open();

                    r = Convert.ToInt32(qry.ExecuteScalar());
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return r;
        }

        /// <summary>
        /// All four data columns are overwritten from item, so a property left null or empty clears
        /// that column to NULL. The result is the affected-row count, 0 if the key is not found.
        /// </summary>
        public static int Update(AreaMesa item, string connString)
        {
            int r = 0;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("UPDATE TBAAREAMESA SET CODIGO = @CODIGO,  DESCRIPCION = @DESCRIPCION, IMAGEN = @IMAGEN, ACTIVO = @ACTIVO WHERE IDAREAMESA = @IDAREAMESA; ", conn);

                    // The key is bound here because ToSql only binds the four data parameters, and
                    // the WHERE clause needs @IDAREAMESA.
                    qry.Parameters.AddWithValue("@IDAREAMESA", item.IDAREAMESA);

                    ToSql(item, ref qry);

                    conn.Open();

                    r = qry.ExecuteNonQuery();
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return r;
        }

		private static void ToSql(AreaMesa item, ref SqlCommand qry)
        {
                // Each string parameter becomes DBNull when it is null or empty, so an empty
                // CODIGO, DESCRIPCION or IMAGEN is stored as NULL rather than as "".
                if (!String.IsNullOrEmpty(item.DESCRIPCION))
                    qry.Parameters.AddWithValue("@DESCRIPCION", item.DESCRIPCION);
                else
                    qry.Parameters.AddWithValue("@DESCRIPCION", DBNull.Value);

                if (!String.IsNullOrEmpty(item.CODIGO))
                    qry.Parameters.AddWithValue("@CODIGO", item.CODIGO);
                else
                    qry.Parameters.AddWithValue("@CODIGO", DBNull.Value);

                if (!String.IsNullOrEmpty(item.IMAGEN))
                    qry.Parameters.AddWithValue("@IMAGEN", item.IMAGEN);
                else
                    qry.Parameters.AddWithValue("@IMAGEN", DBNull.Value);

                // ACTIVO is a nullable int. When it has a value, such as 1, that value is bound;
                // when it has none, NULL is sent.
                if (item.ACTIVO.HasValue)
                    qry.Parameters.AddWithValue("@ACTIVO", item.ACTIVO);
                else
                    qry.Parameters.AddWithValue("@ACTIVO", DBNull.Value);
		}

		/// <summary>
		/// Builds a fresh AreaMesa from the reader's current row, so the caller must already have
		/// called Read.
		/// </summary>
		private static AreaMesa ToEntity(SqlDataReader reader)
        {
            AreaMesa item = new AreaMesa();

                    // Columns the reader lacks, or that hold NULL, are skipped and leave their
                    // property unset. Numeric columns are parsed from their string text, so a
                    // value of 3 yields 3.
                    if (Helpers.HasColumn(reader,"IDAREAMESA") && reader["IDAREAMESA"] != DBNull.Value)
                        item.IDAREAMESA = int.Parse(reader["IDAREAMESA"].ToString());

                    if (Helpers.HasColumn(reader, "CODIGO") && reader["CODIGO"] != DBNull.Value)
                        item.CODIGO = reader["CODIGO"].ToString();

                    if (Helpers.HasColumn(reader, "DESCRIPCION") && reader["DESCRIPCION"] != DBNull.Value)
                        item.DESCRIPCION = reader["DESCRIPCION"].ToString();

                    if (Helpers.HasColumn(reader, "IMAGEN") && reader["IMAGEN"] != DBNull.Value)
                        item.IMAGEN = reader["IMAGEN"].ToString();

                    if (Helpers.HasColumn(reader, "ACTIVO") && reader["ACTIVO"] != DBNull.Value)
                        item.ACTIVO = int.Parse(reader["ACTIVO"].ToString());
			
			return item;
        }
    }
}
