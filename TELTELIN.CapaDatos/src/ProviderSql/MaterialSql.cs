/*
 * Reads, inserts and updates TBAMATERIAL rows as Material entities. Each method opens its own
 * connection and either reads rows through ToEntity or fills parameters through ToSql. Every
 * method rethrows any exception to the caller.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.ProviderSql
{
	public class MaterialSql
	{
		/// <summary>
		/// Returns only the rows whose ACTIVO equals esActivo. The default gives active materials
		/// and false gives only inactive ones; no single call returns both.
		/// </summary>
		public static List<Material> GetAll(string connString, bool esActivo = true)
		{
			List<Material> items = new List<Material>();

			try
			{
				using (SqlConnection conn = new SqlConnection(connString))
				{
					string selectSql = string.Empty;
					selectSql = @"SELECT IDMATERIAL,DESCRIPCION,ACTIVO,TIMESTAMP FROM TBAMATERIAL WHERE ACTIVO = @ACTIVO";

					SqlCommand qry = new SqlCommand(selectSql, conn);
					qry.Parameters.AddWithValue("@ACTIVO", esActivo);

					conn.Open();

					SqlDataReader dr = qry.ExecuteReader();

					while (dr.Read())
					{
						items.Add(ToEntity(dr));
					}
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}

			return items;
		}
		/// <summary>
		/// Returns null when no row has that IDMATERIAL. If several rows matched, each overwrites
		/// item and the last one read is returned.
		/// </summary>
		public static Material Get(int id, string connString)
		{
			Material item = null;

			try
			{
				using (SqlConnection conn = new SqlConnection(connString))
				{
					string selectSql = string.Empty;
					selectSql = @"SELECT IDMATERIAL,DESCRIPCION,ACTIVO,TIMESTAMP FROM TBAMATERIAL WHERE IDMATERIAL = @IDMATERIAL";

					SqlCommand qry = new SqlCommand(selectSql, conn);
					qry.Parameters.AddWithValue("@IDMATERIAL", id);

					conn.Open();

					SqlDataReader dr = qry.ExecuteReader();

					while (dr.Read())
					{
						item = ToEntity(dr);
					}
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}

			return item;
		}

		/// <summary>
		/// Returns the new IDMATERIAL from SCOPE_IDENTITY(), converted to int by Convert.ToInt32.
		/// </summary>
		public static int Insert(Material item, string connString)
		{
			int result = 0;

			try
			{
				using (SqlConnection conn = new SqlConnection(connString))
				{
					SqlCommand qry = new SqlCommand(@"INSERT TBAMATERIAL (DESCRIPCION,ACTIVO) VALUES (@DESCRIPCION,@ACTIVO); SELECT SCOPE_IDENTITY()", conn);

					ToSql(item, ref qry);

					conn.Open();

					result = Convert.ToInt32(qry.ExecuteScalar());
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}

			return result;
		}

		/// <summary>
		/// Returns the number of rows changed, which is 0 when IDMATERIAL matches no row.
		/// </summary>
		public static int Update(Material item, string connString)
		{
			int result = 0;

			try
			{
				using (SqlConnection conn = new SqlConnection(connString))
				{
					SqlCommand qry = new SqlCommand(@"UPDATE TBAMATERIAL SET DESCRIPCION = @DESCRIPCION, ACTIVO = @ACTIVO WHERE IDMATERIAL = @IDMATERIAL;", conn);
					qry.Parameters.AddWithValue("@IDMATERIAL", item.IDMATERIAL);
					ToSql(item, ref qry);

					conn.Open();

					result = qry.ExecuteNonQuery();
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}

			return result;
		}

		private static void ToSql(Material item, ref SqlCommand qry)
		{
			// An empty or null DESCRIPCION is stored as NULL rather than as an empty string, and a
			// null ACTIVO is stored as NULL.
			if (!String.IsNullOrEmpty(item.DESCRIPCION))
				qry.Parameters.AddWithValue("@DESCRIPCION", item.DESCRIPCION);
			else
				qry.Parameters.AddWithValue("@DESCRIPCION", DBNull.Value);

			if (item.ACTIVO != null)
				qry.Parameters.AddWithValue("@ACTIVO", item.ACTIVO);
			else
				qry.Parameters.AddWithValue("@ACTIVO", DBNull.Value);

		}

		public static Material ToEntity(SqlDataReader reader)
		{
			Material item = new Material();

			if (reader["IDMATERIAL"] != DBNull.Value)
				item.IDMATERIAL = Int32.Parse(reader["IDMATERIAL"].ToString());

			// A NULL DESCRIPCION becomes an empty string through ToString, so both NULL and empty
			// text leave DESCRIPCION unset.
			if (!String.IsNullOrEmpty(reader["DESCRIPCION"].ToString()))
				item.DESCRIPCION = reader["DESCRIPCION"].ToString();

			// ACTIVO is parsed from its text form, such as True or False.
			if (reader["ACTIVO"] != DBNull.Value)
				item.ACTIVO = Boolean.Parse(reader["ACTIVO"].ToString());


			return item;
		}
	}
}
