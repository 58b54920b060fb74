/*
 * Loads the volume pricing row of one product from TBAPRECIOVOLUMEN. GetAllByProductoId runs one
 * query for all 28 columns and hands each row to ToEntity, which copies the columns into a
 * PrecioVolumen. The row holds five numbered tiers, each with PRECIOnVOLUMEN, UTILIDADnVOLUMEN,
 * PRECIOnCANTINICIAL, PRECIOnCANTFINAL and PRECIOnMENSAJE, and ToEntity maps every tier by the
 * same pattern. Any exception is rethrown to the caller.
 */
using System;
using System.Data.SqlClient;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.ProviderSql
{
	public class PrecioVolumenSql
	{
		/// <summary>
		/// Returns a single PrecioVolumen, not a list. When several rows match IDPRODUCTO, each
		/// overwrites the previous one and only the last row read is returned. When no row matches,
		/// the result is null.
		/// </summary>
		public static PrecioVolumen GetAllByProductoId(int Idproducto, string connString)
		{
			PrecioVolumen item = null;

			try
			{
				using (SqlConnection conn = new SqlConnection(connString))
				{
					SqlCommand qry = new SqlCommand(@"SELECT [IDPRECIOVOLUMEN],[IDPRODUCTO],[IDSUCURSAL],[PRECIO1VOLUMEN],[UTILIDAD1VOLUMEN],[PRECIO1CANTINICIAL],[PRECIO1CANTFINAL],[PRECIO1MENSAJE],[PRECIO2VOLUMEN],[UTILIDAD2VOLUMEN],[PRECIO2CANTINICIAL],[PRECIO2CANTFINAL],[PRECIO2MENSAJE],[PRECIO3VOLUMEN],[UTILIDAD3VOLUMEN],[PRECIO3CANTINICIAL],[PRECIO3CANTFINAL],[PRECIO3MENSAJE],[PRECIO4VOLUMEN],[UTILIDAD4VOLUMEN],[PRECIO4CANTINICIAL],[PRECIO4CANTFINAL],[PRECIO4MENSAJE],[PRECIO5VOLUMEN],[UTILIDAD5VOLUMEN],[PRECIO5CANTINICIAL],[PRECIO5CANTFINAL],[PRECIO5MENSAJE] FROM TBAPRECIOVOLUMEN WHERE IDPRODUCTO = @IDPRODUCTO", conn);
					qry.Parameters.AddWithValue("@IDPRODUCTO", Idproducto);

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
		/// Maps the current row. Each numeric column is read as text and parsed into a decimal or
		/// int, and a NULL column leaves its property at the default.
		/// </summary>
		private static PrecioVolumen ToEntity(SqlDataReader reader)
		{
			PrecioVolumen item = new PrecioVolumen();

			// IDPRECIOVOLUMEN is read without a NULL check, so it must hold a value. A NULL would
			// give an empty string, and Int32.Parse would throw FormatException.
			item.IDPRECIOVOLUMEN = Int32.Parse(reader["IDPRECIOVOLUMEN"].ToString());

			if (reader["IDPRODUCTO"] != DBNull.Value)
				item.IDPRODUCTO = Int32.Parse(reader["IDPRODUCTO"].ToString());

			if (reader["IDSUCURSAL"] != DBNull.Value)
				item.IDSUCURSAL = Int32.Parse(reader["IDSUCURSAL"].ToString());

			// Tier 1 reads its price, utility and both quantity bounds as decimals. Tiers 2 to 5
			// below repeat the same five steps with their own column names.
			if (reader["PRECIO1VOLUMEN"] != DBNull.Value)
				item.PRECIO1VOLUMEN = decimal.Parse(reader["PRECIO1VOLUMEN"].ToString());

			if (reader["UTILIDAD1VOLUMEN"] != DBNull.Value)
				item.UTILIDAD1VOLUMEN = decimal.Parse(reader["UTILIDAD1VOLUMEN"].ToString());

			if (reader["PRECIO1CANTINICIAL"] != DBNull.Value)
				item.PRECIO1CANTINICIAL = decimal.Parse(reader["PRECIO1CANTINICIAL"].ToString());

			if (reader["PRECIO1CANTFINAL"] != DBNull.Value)
				item.PRECIO1CANTFINAL = decimal.Parse(reader["PRECIO1CANTFINAL"].ToString());

			// A NULL message becomes an empty string through ToString, so both NULL and empty text
			// leave PRECIO1MENSAJE unset. The messages of the other tiers work the same way.
			if (!string.IsNullOrEmpty(reader["PRECIO1MENSAJE"].ToString()))
				item.PRECIO1MENSAJE = reader["PRECIO1MENSAJE"].ToString();

			if (reader["PRECIO2VOLUMEN"] != DBNull.Value)
				item.PRECIO2VOLUMEN = decimal.Parse(reader["PRECIO2VOLUMEN"].ToString());

			if (reader["UTILIDAD2VOLUMEN"] != DBNull.Value)
				item.UTILIDAD2VOLUMEN = decimal.Parse(reader["UTILIDAD2VOLUMEN"].ToString());

			if (reader["PRECIO2CANTINICIAL"] != DBNull.Value)
				item.PRECIO2CANTINICIAL = decimal.Parse(reader["PRECIO2CANTINICIAL"].ToString());

			if (reader["PRECIO2CANTFINAL"] != DBNull.Value)
				item.PRECIO2CANTFINAL = decimal.Parse(reader["PRECIO2CANTFINAL"].ToString());

			if (!string.IsNullOrEmpty(reader["PRECIO2MENSAJE"].ToString()))
				item.PRECIO2MENSAJE = reader["PRECIO2MENSAJE"].ToString();

			if (reader["PRECIO3VOLUMEN"] != DBNull.Value)
				item.PRECIO3VOLUMEN = decimal.Parse(reader["PRECIO3VOLUMEN"].ToString());

			if (reader["UTILIDAD3VOLUMEN"] != DBNull.Value)
				item.UTILIDAD3VOLUMEN = decimal.Parse(reader["UTILIDAD3VOLUMEN"].ToString());

			if (reader["PRECIO3CANTINICIAL"] != DBNull.Value)
				item.PRECIO3CANTINICIAL = decimal.Parse(reader["PRECIO3CANTINICIAL"].ToString());

			if (reader["PRECIO3CANTFINAL"] != DBNull.Value)
				item.PRECIO3CANTFINAL = decimal.Parse(reader["PRECIO3CANTFINAL"].ToString());

			if (!string.IsNullOrEmpty(reader["PRECIO3MENSAJE"].ToString()))
				item.PRECIO3MENSAJE = reader["PRECIO3MENSAJE"].ToString();

			if (reader["PRECIO4VOLUMEN"] != DBNull.Value)
				item.PRECIO4VOLUMEN = decimal.Parse(reader["PRECIO4VOLUMEN"].ToString());

			if (reader["UTILIDAD4VOLUMEN"] != DBNull.Value)
				item.UTILIDAD4VOLUMEN = decimal.Parse(reader["UTILIDAD4VOLUMEN"].ToString());

			if (reader["PRECIO4CANTINICIAL"] != DBNull.Value)
				item.PRECIO4CANTINICIAL = decimal.Parse(reader["PRECIO4CANTINICIAL"].ToString());

			if (reader["PRECIO4CANTFINAL"] != DBNull.Value)
				item.PRECIO4CANTFINAL = decimal.Parse(reader["PRECIO4CANTFINAL"].ToString());

			if (!string.IsNullOrEmpty(reader["PRECIO4MENSAJE"].ToString()))
				item.PRECIO4MENSAJE = reader["PRECIO4MENSAJE"].ToString();

			if (reader["PRECIO5VOLUMEN"] != DBNull.Value)
				item.PRECIO5VOLUMEN = decimal.Parse(reader["PRECIO5VOLUMEN"].ToString());

			if (reader["UTILIDAD5VOLUMEN"] != DBNull.Value)
				item.UTILIDAD5VOLUMEN = decimal.Parse(reader["UTILIDAD5VOLUMEN"].ToString());

			if (reader["PRECIO5CANTINICIAL"] != DBNull.Value)
				item.PRECIO5CANTINICIAL = decimal.Parse(reader["PRECIO5CANTINICIAL"].ToString());

			if (reader["PRECIO5CANTFINAL"] != DBNull.Value)
				item.PRECIO5CANTFINAL = decimal.Parse(reader["PRECIO5CANTFINAL"].ToString());

			if (!string.IsNullOrEmpty(reader["PRECIO5MENSAJE"].ToString()))
				item.PRECIO5MENSAJE = reader["PRECIO5MENSAJE"].ToString();

			return item;
		}
	}
}
