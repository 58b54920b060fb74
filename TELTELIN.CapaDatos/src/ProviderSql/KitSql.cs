/*
 * Reads and writes TBAKIT rows, each tying a kit product (IDPRODUCTOKIT) to a base product
 * (IDPRODUCTOBASE) with CANTIDAD, PRECIOU, IMPORTE and COSTO. Each query method opens its own
 * SqlConnection from the given string inside a using block, so no connection is shared between
 * calls. Rows become Kit objects through ToEntity, and Insert and Update fill the same six column
 * parameters through ToSql. Failures are handled per method: some rethrow, while others write the
 * message to the console and return an empty or default result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.ProviderSql
{
	public class KitSql
	{
		/// <summary>
		/// On any failure the error is written to the console and rethrown, so a returned list
		/// holds the complete table contents.
		/// </summary>
		public static List<Kit> GetAll(string connString)
		{
			List<Kit> items = new List<Kit>();

			try
			{
				using (SqlConnection conn = new SqlConnection(connString))
				{
					string selectSql = string.Empty;
					selectSql = @"SELECT IDKIT, IDPRODUCTOKIT, IDPRODUCTOBASE, CANTIDAD, PRECIOU, IMPORTE, COSTO FROM TBAKIT";

					SqlCommand qry = new SqlCommand(selectSql, conn);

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
				Console.Write(ex.Message);
				throw;
			}

			return items;
		}

		/// <summary>
		/// Returns null when no row has that IDKIT, and also after a failure, whose message goes to
		/// the console. If several rows matched, each overwrites item and the last one read is
		/// returned.
		/// </summary>
		public static Kit Get(int id, string connString)
		{
			Kit item = null;

			try
			{
				using (SqlConnection conn = new SqlConnection(connString))
				{
					SqlCommand qry = new SqlCommand(@"SELECT IDKIT, IDPRODUCTOKIT, IDPRODUCTOBASE, CANTIDAD, PRECIOU, IMPORTE, COSTO FROM TBAKIT WHERE IDKIT = @IDKIT", conn);
					qry.Parameters.AddWithValue("@IDKIT", id);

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
				Console.Write(ex.Message);
			}

			return item;
		}

		/// <summary>
		/// Returns the rows of one kit, joined to TBAPRODUCTO so each Kit also gets the base
		/// product's CODIGO and NOMBRE. The inner join drops kit rows with no matching product. On
		/// failure the message goes to the console and the rows read so far are returned, possibly
		/// none.
		/// </summary>
		public static List<Kit> GetAllByIDPRODUCTOKIT(int id, string connString)
		{
			List<Kit> items = new List<Kit>();

			try
			{
				using (SqlConnection conn = new SqlConnection(connString))
				{
					string selectSql = string.Empty;
					selectSql = @"SELECT IDKIT, IDPRODUCTOKIT, IDPRODUCTOBASE, CANTIDAD, PRECIOU, IMPORTE, TBAKIT.COSTO, CODIGO, NOMBRE FROM TBAKIT INNER JOIN TBAPRODUCTO ON TBAKIT.IDPRODUCTOBASE = TBAPRODUCTO.IDPRODUCTO WHERE IDPRODUCTOKIT = @IDPRODUCTOKIT";

					SqlCommand qry = new SqlCommand(selectSql, conn);
					qry.Parameters.AddWithValue("@IDPRODUCTOKIT", id);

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
				Console.Write(ex.Message);
			}

			return items;
		}

		/// <summary>
		/// Returns the new IDKIT. When the insert fails, the error is written to the console and
		/// rethrown.
		/// </summary>
		public static int Insert(Kit item, string connString)
		{
			int result = 0;

			try
			{
				using (SqlConnection conn = new SqlConnection(connString))
				{
					// The batch inserts the row and then selects SCOPE_IDENTITY(), the identity
					// value created in this scope. ExecuteScalar returns that value and
					// Convert.ToInt32 turns the numeric result into an int.
					SqlCommand qry = new SqlCommand(@"INSERT TBAKIT(IDPRODUCTOKIT, IDPRODUCTOBASE, CANTIDAD, PRECIOU, IMPORTE, COSTO) VALUES(@IDPRODUCTOKIT, @IDPRODUCTOBASE, @CANTIDAD, @PRECIOU, @IMPORTE, @COSTO); SELECT SCOPE_IDENTITY()", conn);

					ToSql(item, ref qry);

					conn.Open();

					result = Convert.ToInt32(qry.ExecuteScalar());
				}
			}
			catch (Exception ex)
			{
				Console.Write(ex.Message);
				throw;
			}

			return result;
		}

		/// <summary>
		/// Returns the number of rows changed: 0 when no row has that IDKIT. A failed update is
		/// written to the console and rethrown.
		/// </summary>
		public static int Update(Kit item, string connString)
		{
			int result = 0;

			try
			{
				using (SqlConnection conn = new SqlConnection(connString))
				{
					SqlCommand qry = new SqlCommand(@"UPDATE TBAKIT SET IDPRODUCTOKIT=@IDPRODUCTOKIT, IDPRODUCTOBASE=@IDPRODUCTOBASE, CANTIDAD=@CANTIDAD, PRECIOU=@PRECIOU, IMPORTE=@IMPORTE, COSTO=@COSTO WHERE IDKIT=@IDKIT; ", conn);
					// @IDKIT only picks the row to change; ToSql then adds the six column values.
					// SqlClient binds parameters by name, so the order in which they are added
					// does not matter.
					qry.Parameters.AddWithValue("@IDKIT", item.IDKIT);

					ToSql(item, ref qry);

					conn.Open();

					result = qry.ExecuteNonQuery();
				}
			}
			catch (Exception ex)
			{
				Console.Write(ex.Message);
				throw;
			}

			return result;
		}

		/// <summary>
		/// Returns the number of rows removed, 0 when no row has that IDKIT. Only SqlException is
		/// caught: its message goes to the console and 0 is returned, while any other exception
		/// reaches the caller.
		/// </summary>
		public static int Delete(int id, string connString)
		{
			int result = 0;

			try
			{
				using (SqlConnection conn = new SqlConnection(connString))
				{
					SqlCommand qry = new SqlCommand(@"DELETE FROM TBAKIT WHERE IDKIT = @IDKIT", conn);
					qry.Parameters.AddWithValue("@IDKIT", id);

					conn.Open();

					result = qry.ExecuteNonQuery();
				}
			}
			catch (SqlException ex)
			{
				Console.Write(ex.Message);
			}

			return result;
		}

		/// <summary>
		/// Unlike GetAllByIDPRODUCTOKIT, errors are rethrown, so the caller sees failures. Rows come
		/// ordered by IDKIT.
		/// </summary>
		public static DataView GetByIdProductoKit(int idProducto, string connString)
		{
			DataView dataView = new DataView();

			try
			{
				string selectSql = string.Empty;

				using (SqlConnection conn = new SqlConnection(connString))
				{
					conn.Open();

					selectSql = "SELECT TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,CANTIDAD,IDKIT,IMPORTE,PRECIOU,IDPRODUCTOBASE,TBAKIT.COSTO " +
							 "FROM TBAKIT INNER JOIN TBAPRODUCTO ON TBAKIT.IDPRODUCTOBASE = TBAPRODUCTO.IDPRODUCTO " +
							 "WHERE IDPRODUCTOKIT = @IDPRODUCTOKIT ORDER BY IDKIT";

					SqlCommand qry = new SqlCommand(selectSql, conn);
					qry.Parameters.AddWithValue("@IDPRODUCTOKIT", idProducto);

					// The adapter runs the query into a new DataSet whose first table holds the
					// single result set. The returned DataView wraps that table with no filter of
					// its own.
					SqlDataAdapter da = new SqlDataAdapter(qry);
					DataSet dataSet = new DataSet();
					da.Fill(dataSet);
					dataView.Table = dataSet.Tables[0];
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}


			return dataView;
		}

		/// <summary>
		/// Adds the six column parameters shared by the INSERT and UPDATE statements. A null
		/// property is sent as DBNull.Value, because a parameter whose Value is null counts as not
		/// supplied and the command would fail.
		/// </summary>
		private static void ToSql(Kit item, ref SqlCommand qry)
		{
			if (item.IDPRODUCTOKIT != null)
				qry.Parameters.AddWithValue("@IDPRODUCTOKIT", item.IDPRODUCTOKIT);
			else
				qry.Parameters.AddWithValue("@IDPRODUCTOKIT", DBNull.Value);

			if (item.IDPRODUCTOBASE != null)
				qry.Parameters.AddWithValue("@IDPRODUCTOBASE", item.IDPRODUCTOBASE);
			else
				qry.Parameters.AddWithValue("@IDPRODUCTOBASE", DBNull.Value);

			if (item.CANTIDAD != null)
				qry.Parameters.AddWithValue("@CANTIDAD", item.CANTIDAD);
			else
				qry.Parameters.AddWithValue("@CANTIDAD", DBNull.Value);

			if (item.PRECIOU != null)
				qry.Parameters.AddWithValue("@PRECIOU", item.PRECIOU);
			else
				qry.Parameters.AddWithValue("@PRECIOU", DBNull.Value);

			if (item.IMPORTE != null)
				qry.Parameters.AddWithValue("@IMPORTE", item.IMPORTE);
			else
				qry.Parameters.AddWithValue("@IMPORTE", DBNull.Value);

			if (item.COSTO != null)
				qry.Parameters.AddWithValue("@COSTO", item.COSTO);
			else
				qry.Parameters.AddWithValue("@COSTO", DBNull.Value);
		}

		/// <summary>
		/// Maps the current reader row to a Kit. Each column is read as text and parsed into the
		/// property's type, and a NULL column leaves the property at its default. The reader must
		/// carry the seven TBAKIT columns, since indexing a missing name throws.
		/// </summary>
		public static Kit ToEntity(SqlDataReader reader)
		{
			Kit item = new Kit();

			if (reader["IDKIT"] != DBNull.Value)
				item.IDKIT = Int32.Parse(reader["IDKIT"].ToString());

			if (reader["IDPRODUCTOKIT"] != DBNull.Value)
				item.IDPRODUCTOKIT = Int32.Parse(reader["IDPRODUCTOKIT"].ToString());

			if (reader["IDPRODUCTOBASE"] != DBNull.Value)
				item.IDPRODUCTOBASE = Int32.Parse(reader["IDPRODUCTOBASE"].ToString());

			if (reader["CANTIDAD"] != DBNull.Value)
				item.CANTIDAD = float.Parse(reader["CANTIDAD"].ToString());

			if (reader["PRECIOU"] != DBNull.Value)
				item.PRECIOU = decimal.Parse(reader["PRECIOU"].ToString());

			if (reader["IMPORTE"] != DBNull.Value)
				item.IMPORTE = decimal.Parse(reader["IMPORTE"].ToString());

			if (reader["COSTO"] != DBNull.Value)
				item.COSTO = decimal.Parse(reader["COSTO"].ToString());

			// CODIGO and NOMBRE are selected only by the joined query in GetAllByIDPRODUCTOKIT, so
			// their presence is checked before indexing; rows from GetAll and Get leave them
			// unset.
			if (HasColumn(reader, "CODIGO") && reader["CODIGO"] != DBNull.Value)
				item.CODIGO = reader["CODIGO"].ToString();

			if (HasColumn(reader, "NOMBRE") && reader["NOMBRE"] != DBNull.Value)
				item.NOMBRE = reader["NOMBRE"].ToString();


			return item;
		}

		/// <summary>
		/// Scans the reader's field names, ignoring case, and returns true on the first match. With
		/// no fields it returns false.
		/// </summary>
		private static bool HasColumn(SqlDataReader reader, string columnName)
		{
			for (int i = 0; i < reader.FieldCount; i++)
			{
				if (string.Equals(reader.GetName(i), columnName, StringComparison.OrdinalIgnoreCase))
					return true;
			}

			return false;
		}
	}
}
