/*
 * Persists TBAMONEDA rows, each holding an ID, a description and a TIPOCAMBIO decimal, as Moneda
 * entities. Every call opens and disposes its own connection. Reads map each row through ToEntity,
 * and writes bind @DESCRIPCION and @TIPOCAMBIO through ToSql. Update adds the @IDMONEDA key on its
 * own before the shared parameters are bound.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.ProviderSql
{
	public class MonedaSql
	{
		public static Moneda Get(int id, string connString)
		{
			// Remains null when no row has the given IDMONEDA.
			Moneda item = null;
			try
			{
				using (SqlConnection cn = new SqlConnection(connString))
				{
					string consulta = string.Empty;
					consulta = "SELECT IDMONEDA, DESCRIPCION, TIPOCAMBIO FROM TBAMONEDA WHERE IDMONEDA = @IDMONEDA";
					SqlCommand cmd = new SqlCommand(consulta, cn);
					cmd.Parameters.AddWithValue("@IDMONEDA", id);
					cn.Open();
					SqlDataReader dr = cmd.ExecuteReader();
					while (dr.Read())
					{
						item = ToEntity(dr);
					}
				}
			}
			catch(Exception ex)
			{
				throw ex;
			}
			return item;
		}

		public static List<Moneda> GetAll(string connString)
		{
			// Empty, not null, when TBAMONEDA has no rows.
			List<Moneda> lista = new List<Moneda>();
			try
			{
				using (SqlConnection cn = new SqlConnection(connString))
				{
					string consulta = string.Empty;
					consulta = "SELECT IDMONEDA, DESCRIPCION, TIPOCAMBIO FROM TBAMONEDA ";
					SqlCommand cmd = new SqlCommand(consulta, cn);
					cn.Open();
					SqlDataReader dr = cmd.ExecuteReader();
					while (dr.Read())
					{
						lista.Add(ToEntity(dr));
					}
				}
			}
			catch(Exception ex)
			{
				throw ex;
			}
			return lista;
		}

		public static int Insert(Moneda item, string connString)
		{
			int id = 0;
			try
			{
				using (SqlConnection cn = new SqlConnection(connString))
				{
					// The batch ends with SELECT SCOPE_IDENTITY(), so ExecuteScalar returns the
					// key just generated, converted to int.
					SqlCommand qry = new SqlCommand("INSERT TBAMONEDA(DESCRIPCION, TIPOCAMBIO) VALUES(@DESCRIPCION, @TIPOCAMBIO); SELECT SCOPE_IDENTITY()", cn);
					ToSql(item, ref qry);
					cn.Open();
					id = Convert.ToInt32(qry.ExecuteScalar());
				}
			}
			catch(Exception ex)
			{
				throw ex;
			}
			return id;
		}

		public static int Update(Moneda item, string connString)
		{
			int affectedRows = 0;
			try
			{
				using (SqlConnection cn = new SqlConnection(connString))
				{
					SqlCommand qry = new SqlCommand("UPDATE TBAMONEDA SET DESCRIPCION=@DESCRIPCION, TIPOCAMBIO=@TIPOCAMBIO WHERE IDMONEDA=@IDMONEDA; ", cn);
					// The WHERE key is bound here, and the column values come from ToSql. A result
					// of 0 means nothing matched.
					qry.Parameters.AddWithValue("@IDMONEDA", item.IDMONEDA);
					ToSql(item, ref qry);
					cn.Open();
					affectedRows = qry.ExecuteNonQuery();
				}
			}
			catch(Exception ex)
			{
				throw ex;
			}
			return affectedRows;
		}
		
		private static void ToSql(Moneda item, ref SqlCommand qry)
        {
            // A null or empty description is written as SQL NULL.
            if (!string.IsNullOrEmpty(item.DESCRIPCION)) qry.Parameters.AddWithValue("@DESCRIPCION", item.DESCRIPCION); else qry.Parameters.AddWithValue("@DESCRIPCION", DBNull.Value);
            // A null TIPOCAMBIO becomes DBNull.Value. Otherwise AddWithValue infers the
            // parameter's SQL type from the value it is given.
            if (item.TIPOCAMBIO != null) qry.Parameters.AddWithValue("@TIPOCAMBIO", item.TIPOCAMBIO); else qry.Parameters.AddWithValue("@TIPOCAMBIO", DBNull.Value);
        }
		
		private static Moneda ToEntity(SqlDataReader reader)
		{
			Moneda item = new Moneda();
			if(Helpers.HasColumn(reader,"IDMONEDA") && reader["IDMONEDA"] != DBNull.Value)
				item.IDMONEDA = int.Parse(reader["IDMONEDA"].ToString());
			if(Helpers.HasColumn(reader,"DESCRIPCION") && reader["DESCRIPCION"] != DBNull.Value)
				item.DESCRIPCION = reader["DESCRIPCION"].ToString();
			// The decimal goes through ToString and decimal.Parse, both under the current culture.
			// For example, 17.25 becomes "17.25" (or "17,25" under a comma culture) and is read
			// back as 17.25.
			if(Helpers.HasColumn(reader,"TIPOCAMBIO") && reader["TIPOCAMBIO"] != DBNull.Value)
				item.TIPOCAMBIO = decimal.Parse(reader["TIPOCAMBIO"].ToString());
			return item;
		}
		
	}
}
