/*
 * Loads and stores TBAARTICULO rows as Articulo entities. Get and GetAll select the key plus ten
 * data columns and build each entity in ToEntity. Insert and Update bind those ten columns through
 * ToSql, so one method defines how every writable field reaches SQL. Update also binds the key
 * @IDARTICULO, and Insert returns the identity the database creates. Every call opens and closes
 * its own connection from connString and shares no fields with other calls.
 */
#region Using
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using TELTELIN.CapaDatos.Entities;
#endregion

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class ArticuloSql
    {
  
		/// <summary>
		/// Looks up one article by IDARTICULO. No matching row gives null; if more than one row
		/// matched, the last one read is returned.
		/// </summary>
		public static Articulo Get(int id, string connString)
        {
            Articulo item = null;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string Qry = string.Empty;

                    Qry = "SELECT IDARTICULO, IDCLIENTE, IDDESCRIPCIONART, IDTIPOART, IDMARCA, IDMODELO, IDTALLA, IDCOLOR, NOSERIE, OBSERVACIONES, FECHAALTA FROM TBAARTICULO WHERE IDARTICULO = @IDARTICULO";

                    SqlCommand qry = new SqlCommand(Qry, conn);

                    qry.Parameters.AddWithValue("@IDARTICULO", id);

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
		/// Returns all articles without filtering or ordering; an empty table yields an empty list
		/// rather than null.
		/// </summary>
		public static List<Articulo> GetAll(string connString)
        {
            List<Articulo> list = new List<Articulo>();

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string Qry = string.Empty;

                    Qry = "SELECT IDARTICULO, IDCLIENTE, IDDESCRIPCIONART, IDTIPOART, IDMARCA, IDMODELO, IDTALLA, IDCOLOR, NOSERIE, OBSERVACIONES, FECHAALTA FROM TBAARTICULO ";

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

		public static int Insert(Articulo item, string connString)
        {
            int r = 0;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // The column list and VALUES list must stay in the same order and each name
                    // must match a parameter ToSql adds, or the statement fails when executed. The
                    // trailing SELECT SCOPE_IDENTITY() makes ExecuteScalar return the new
                    // IDARTICULO, which Convert.ToInt32 turns into an int.
                    SqlCommand qry = new SqlCommand("INSERT TBAARTICULO(IDCLIENTE, IDDESCRIPCIONART, IDTIPOART, IDMARCA, IDMODELO, IDTALLA, IDCOLOR, NOSERIE, OBSERVACIONES, FECHAALTA) VALUES(@IDCLIENTE, @IDDESCRIPCIONART, @IDTIPOART, @IDMARCA, @IDMODELO, @IDTALLA, @IDCOLOR, @NOSERIE, @OBSERVACIONES, @FECHAALTA ); SELECT SCOPE_IDENTITY()", conn);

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
        /// Overwrites all ten data columns of the row whose IDARTICULO equals item.IDARTICULO and
        /// returns how many rows changed; 0 means no such row. Properties without a value write
        /// NULL, so a partly filled item clears the columns it leaves empty.
        /// </summary>
        public static int Update(Articulo item, string connString)
        {
            int r = 0;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("UPDATE TBAARTICULO SET IDCLIENTE = @IDCLIENTE, IDDESCRIPCIONART = @IDDESCRIPCIONART, IDTIPOART = @IDTIPOART, IDMARCA = @IDMARCA, IDMODELO = @IDMODELO, IDTALLA = @IDTALLA, IDCOLOR = @IDCOLOR, NOSERIE = @NOSERIE, OBSERVACIONES = @OBSERVACIONES, FECHAALTA = @FECHAALTA   WHERE IDARTICULO=@IDARTICULO; ", conn);

                    // The key parameter is bound here because ToSql does not add @IDARTICULO.
                    qry.Parameters.AddWithValue("@IDARTICULO", item.IDARTICULO);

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

		private static void ToSql(Articulo item, ref SqlCommand qry)
        {
                // Every parameter is always added, either with the value or with DBNull, because
                // both statements reference all ten names and a missing one would make the command
                // fail.
                if (item.IDCLIENTE.HasValue)
                    qry.Parameters.AddWithValue("@IDCLIENTE", item.IDCLIENTE);
                else
                    qry.Parameters.AddWithValue("@IDCLIENTE", DBNull.Value);
 
                // Nullable ints are bound only when HasValue is true; for example, IDTIPOART = 7
                // binds 7, and IDTIPOART = null binds NULL.
                if (item.IDDESCRIPCIONART.HasValue)
                    qry.Parameters.AddWithValue("@IDDESCRIPCIONART", item.IDDESCRIPCIONART);
                else
                    qry.Parameters.AddWithValue("@IDDESCRIPCIONART", DBNull.Value);
 
                if (item.IDTIPOART.HasValue)
                    qry.Parameters.AddWithValue("@IDTIPOART", item.IDTIPOART);
                else
                    qry.Parameters.AddWithValue("@IDTIPOART", DBNull.Value);
 
                if (item.IDMARCA.HasValue)
                    qry.Parameters.AddWithValue("@IDMARCA", item.IDMARCA);
                else
                    qry.Parameters.AddWithValue("@IDMARCA", DBNull.Value);
 
                if (item.IDMODELO.HasValue)
                    qry.Parameters.AddWithValue("@IDMODELO", item.IDMODELO);
                else
                    qry.Parameters.AddWithValue("@IDMODELO", DBNull.Value);
 
                if (item.IDTALLA.HasValue)
                    qry.Parameters.AddWithValue("@IDTALLA", item.IDTALLA);
                else
                    qry.Parameters.AddWithValue("@IDTALLA", DBNull.Value);
 
                if (item.IDCOLOR.HasValue)
                    qry.Parameters.AddWithValue("@IDCOLOR", item.IDCOLOR);
                else
                    qry.Parameters.AddWithValue("@IDCOLOR", DBNull.Value);
 
                // For the text columns, an empty string counts as missing and is written as NULL,
                // so NOSERIE = "" is read back later as null.
                if (!String.IsNullOrEmpty(item.NOSERIE))
                    qry.Parameters.AddWithValue("@NOSERIE", item.NOSERIE);
                else
                    qry.Parameters.AddWithValue("@NOSERIE", DBNull.Value);
 
                if (!String.IsNullOrEmpty(item.OBSERVACIONES))
                    qry.Parameters.AddWithValue("@OBSERVACIONES", item.OBSERVACIONES);
                else
                    qry.Parameters.AddWithValue("@OBSERVACIONES", DBNull.Value);

                // FECHAALTA is a nullable DateTime bound the same way: a value when present, NULL
                // otherwise.
                if (item.FECHAALTA.HasValue)
                    qry.Parameters.AddWithValue("@FECHAALTA", item.FECHAALTA);
                else
                    qry.Parameters.AddWithValue("@FECHAALTA", DBNull.Value);
		}

		/// <summary>
		/// Reads the reader's current row into a new Articulo, so Read must have returned true
		/// first.
		/// </summary>
		private static Articulo ToEntity(SqlDataReader reader)
        {
            Articulo item = new Articulo();

                    // A column is copied only if Helpers.HasColumn finds it and it is not DBNull;
                    // otherwise the property keeps its default. Integer columns are parsed from
                    // their ToString text.
                    if (Helpers.HasColumn(reader,"IDARTICULO") && reader["IDARTICULO"] != DBNull.Value)
                        item.IDARTICULO = int.Parse(reader["IDARTICULO"].ToString());

                    if (Helpers.HasColumn(reader, "IDCLIENTE") && reader["IDCLIENTE"] != DBNull.Value)
                        item.IDCLIENTE = int.Parse(reader["IDCLIENTE"].ToString());

                    if (Helpers.HasColumn(reader, "IDDESCRIPCIONART") && reader["IDDESCRIPCIONART"] != DBNull.Value)
                        item.IDDESCRIPCIONART = int.Parse(reader["IDDESCRIPCIONART"].ToString());

                    if (Helpers.HasColumn(reader, "IDTIPOART") && reader["IDTIPOART"] != DBNull.Value)
                        item.IDTIPOART = int.Parse(reader["IDTIPOART"].ToString());

                    if (Helpers.HasColumn(reader, "IDMARCA") && reader["IDMARCA"] != DBNull.Value)
                        item.IDMARCA = int.Parse(reader["IDMARCA"].ToString());

                    if (Helpers.HasColumn(reader, "IDMODELO") && reader["IDMODELO"] != DBNull.Value)
                        item.IDMODELO = int.Parse(reader["IDMODELO"].ToString());

                    if (Helpers.HasColumn(reader, "IDTALLA") && reader["IDTALLA"] != DBNull.Value)
                        item.IDTALLA = int.Parse(reader["IDTALLA"].ToString());

                    if (Helpers.HasColumn(reader, "IDCOLOR") && reader["IDCOLOR"] != DBNull.Value)
                        item.IDCOLOR = int.Parse(reader["IDCOLOR"].ToString());

                    if (Helpers.HasColumn(reader, "NOSERIE") && reader["NOSERIE"] != DBNull.Value)
                        item.NOSERIE = reader["NOSERIE"].ToString();

                    if (Helpers.HasColumn(reader, "OBSERVACIONES") && reader["OBSERVACIONES"] != DBNull.Value)
                        item.OBSERVACIONES = reader["OBSERVACIONES"].ToString();

                    // FECHAALTA is rebuilt by formatting the stored value as a string and parsing
                    // it back with DateTime.Parse.
                    if (Helpers.HasColumn(reader, "FECHAALTA") && reader["FECHAALTA"] != DBNull.Value)
                        item.FECHAALTA = DateTime.Parse(reader["FECHAALTA"].ToString());
            
            return item;
        }
    }
}
