/*
 * Reads and writes TBAMODIFICADOR rows, an ID plus a description, as Modificador entities. Each
 * method opens a fresh connection for the call and disposes it at the end of its using block. Get
 * and GetAll share ToEntity for the column mapping. Insert and Update share ToSql, so @DESCRIPCION
 * is bound the same way in both.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.ProviderSql
{
	public class ModificadorSql
	{
		public static Modificador Get(int id, string connString)
		{
			// Null is returned when no row has the given IDMODIFICADOR, and the last row wins if
			// more than one matches.
			Modificador item = null;
			try
			{
				using (SqlConnection cn = new SqlConnection(connString))
				{
					string consulta = string.Empty;
					consulta = "SELECT IDMODIFICADOR, DESCRIPCION FROM TBAMODIFICADOR WHERE IDMODIFICADOR = @IDMODIFICADOR";
					SqlCommand cmd = new SqlCommand(consulta, cn);
					cmd.Parameters.AddWithValue("@IDMODIFICADOR", id);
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

		public static List<Modificador> GetAll(string connString)
		{
			// An empty table yields an empty list rather than null.
			List<Modificador> lista = new List<Modificador>();
			try
			{
				using (SqlConnection cn = new SqlConnection(connString))
				{
					string consulta = string.Empty;
					consulta = "SELECT IDMODIFICADOR, DESCRIPCION FROM TBAMODIFICADOR ";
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

		public static int Insert(Modificador item, string connString)
		{
			int id = 0;
			try
			{
				using (SqlConnection cn = new SqlConnection(connString))
				{
					// SELECT SCOPE_IDENTITY() in the same batch returns the new row's identity
					// value, which is then converted to int.
					SqlCommand qry = new SqlCommand("INSERT TBAMODIFICADOR(DESCRIPCION) VALUES(@DESCRIPCION); SELECT SCOPE_IDENTITY()", cn);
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

		public static int Update(Modificador item, string connString)
		{
			int affectedRows = 0;
			try
			{
				using (SqlConnection cn = new SqlConnection(connString))
				{
					SqlCommand qry = new SqlCommand("UPDATE TBAMODIFICADOR SET DESCRIPCION = @DESCRIPCION WHERE IDMODIFICADOR=@IDMODIFICADOR; ", cn);
					// Only the key is bound here, and ToSql adds @DESCRIPCION. The method returns
					// 0 if no row has this ID.
					qry.Parameters.AddWithValue("@IDMODIFICADOR", item.IDMODIFICADOR);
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
		
		private static void ToSql(Modificador item, ref SqlCommand qry)
        {
            // Null and "" are both stored as SQL NULL. For example, saving DESCRIPCION = "" and
            // reading the row back leaves the entity's default value, not "".
            if (!string.IsNullOrEmpty(item.DESCRIPCION)) qry.Parameters.AddWithValue("@DESCRIPCION", item.DESCRIPCION); else qry.Parameters.AddWithValue("@DESCRIPCION", DBNull.Value);
        }
		
		private static Modificador ToEntity(SqlDataReader reader)
		{
			Modificador item = new Modificador();
			// Columns that are absent from the reader or NULL are skipped, and those properties
			// keep their defaults.
			if(Helpers.HasColumn(reader,"IDMODIFICADOR") && reader["IDMODIFICADOR"] != DBNull.Value)
				item.IDMODIFICADOR = int.Parse(reader["IDMODIFICADOR"].ToString());
			if(Helpers.HasColumn(reader,"DESCRIPCION") && reader["DESCRIPCION"] != DBNull.Value)
				item.DESCRIPCION = reader["DESCRIPCION"].ToString();
			return item;
		}
		
	}
}
