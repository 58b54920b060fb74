/*
 * Reads and writes TBAACCION rows through ADO.NET and maps each row to an Accion. Get and GetAll
 * run a SELECT and pass each row to ToEntity. Insert and Update fill @DESCRIPCION through ToSql
 * before running their statement. Every public method opens its own SqlConnection from connString
 * and closes it when its using block ends, so calls share no state.
 */
#region Using
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using TELTELIN.CapaDatos.Entities;
#endregion

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class AccionSql
    {
  
		/// <summary>
		/// Returns the Accion whose IDACCION equals id, or null when no row matches; if several
		/// rows came back, the last one read would be returned.
		/// </summary>
		public static Accion Get(int id, string connString)
        {
            Accion item = null;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string Qry = string.Empty;

                    Qry = "SELECT IDACCION, DESCRIPCION FROM TBAACCION WHERE IDACCION = @IDACCION";

                    SqlCommand qry = new SqlCommand(Qry, conn);

                    qry.Parameters.AddWithValue("@IDACCION", id);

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
                // Any failure while opening, querying or reading reaches the caller as an
                // exception, so no partial result is returned.
                throw exc;
            }

            return item;
        }

		/// <summary>
		/// Returns every TBAACCION row in the order the server sends it; an empty table gives an
		/// empty list, never null.
		/// </summary>
		public static List<Accion> GetAll(string connString)
        {
            List<Accion> list = new List<Accion>();

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string Qry = string.Empty;

                    Qry = "SELECT IDACCION, DESCRIPCION FROM TBAACCION ";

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

		public static int Insert(Accion item, string connString)
        {
            int r = 0;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // The batch inserts the row and then selects SCOPE_IDENTITY(), the identity
                    // value created in this scope, so ExecuteScalar yields the new key; a new
                    // IDACCION of 42 comes back as 42.
                    SqlCommand qry = new SqlCommand("INSERT TBAACCION(DESCRIPCION) VALUES(@DESCRIPCION); SELECT SCOPE_IDENTITY()", conn);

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
        /// Returns the number of rows changed, which is 0 when no row has item.IDACCION.
        /// </summary>
        public static int Update(Accion item, string connString)
        {
            int r = 0;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("UPDATE TBAACCION SET DESCRIPCION = @DESCRIPCION WHERE IDACCION=@IDACCION; ", conn);

                    qry.Parameters.AddWithValue("@IDACCION", item.IDACCION);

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

		private static void ToSql(Accion item, ref SqlCommand qry)
        {
                // An empty DESCRIPCION is sent as NULL, the same as a null one, so saving "" and
                // reading it back gives a null description.
                if (!String.IsNullOrEmpty(item.DESCRIPCION))
                    qry.Parameters.AddWithValue("@DESCRIPCION", item.DESCRIPCION);
                else
                    qry.Parameters.AddWithValue("@DESCRIPCION", DBNull.Value);
        }

		private static Accion ToEntity(SqlDataReader reader)
        {
            Accion item = new Accion();

                    // A column is copied only when Helpers.HasColumn accepts its name and its
                    // value is not DBNull; otherwise the property keeps its default. IDACCION goes
                    // through its string form and int.Parse.
                    if (Helpers.HasColumn(reader,"IDACCION") && reader["IDACCION"] != DBNull.Value)
                        item.IDACCION = int.Parse(reader["IDACCION"].ToString());

                    if (Helpers.HasColumn(reader, "DESCRIPCION") && reader["DESCRIPCION"] != DBNull.Value)
                        item.DESCRIPCION = reader["DESCRIPCION"].ToString();
			
			return item;
        }
    }
}
