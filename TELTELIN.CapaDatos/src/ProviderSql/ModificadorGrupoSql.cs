/*
 * Maps TBAMODIFICADORGRUPO rows, each pairing an IDGRUPO with an IDMODIFICADOR, to and from
 * ModificadorGrupo entities through ADO.NET. Each public method opens its own SqlConnection from
 * the given connection string, and the connection is disposed when the using block ends, so calls
 * share no connection state. Every row that is read passes through ToEntity. Insert and Update
 * both bind @IDGRUPO and @IDMODIFICADOR through ToSql, so the two statements always use the same
 * parameter set.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.ProviderSql
{
	public class ModificadorGrupoSql
	{
		public static ModificadorGrupo Get(int id, string connString)
		{
			// Stays null when no row has the given key, so callers must check for null. If several
			// rows matched, the loop would keep the last one.
			ModificadorGrupo item = null;
			try
			{
				using (SqlConnection cn = new SqlConnection(connString))
				{
					string consulta = string.Empty;
					consulta = "SELECT IDMODIFICADORGRUPO, IDGRUPO, IDMODIFICADOR FROM TBAMODIFICADORGRUPO WHERE IDMODIFICADORGRUPO = @IDMODIFICADORGRUPO";
					SqlCommand cmd = new SqlCommand(consulta, cn);
					cmd.Parameters.AddWithValue("@IDMODIFICADORGRUPO", id);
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

		public static List<ModificadorGrupo> GetAll(string connString)
		{
			// Returned empty, not null, when the table has no rows.
			List<ModificadorGrupo> lista = new List<ModificadorGrupo>();
			try
			{
				using (SqlConnection cn = new SqlConnection(connString))
				{
					string consulta = string.Empty;
					consulta = "SELECT IDMODIFICADORGRUPO, IDGRUPO, IDMODIFICADOR FROM TBAMODIFICADORGRUPO";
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

		public static int Insert(ModificadorGrupo item, string connString)
		{
			int id = 0;
			try
			{
				using (SqlConnection cn = new SqlConnection(connString))
				{
					// The second statement in the batch returns the identity value the INSERT
					// generated in the same scope. ExecuteScalar yields it as a numeric value, so
					// Convert.ToInt32 turns it into the new key.
					SqlCommand qry = new SqlCommand("INSERT TBAMODIFICADORGRUPO(IDGRUPO, IDMODIFICADOR) VALUES(@IDGRUPO, @IDMODIFICADOR); SELECT SCOPE_IDENTITY()", cn);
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

		public static int Update(ModificadorGrupo item, string connString)
		{
			int affectedRows = 0;
			try
			{
				using (SqlConnection cn = new SqlConnection(connString))
				{
					SqlCommand qry = new SqlCommand("UPDATE TBAMODIFICADORGRUPO SET IDGRUPO=@IDGRUPO, IDMODIFICADOR=@IDMODIFICADOR WHERE IDMODIFICADORGRUPO=@IDMODIFICADORGRUPO; ", cn);
					// The key is used only in the WHERE clause, and ToSql adds the two column
					// values. A result of 0 means no row had this IDMODIFICADORGRUPO.
					qry.Parameters.AddWithValue("@IDMODIFICADORGRUPO", item.IDMODIFICADORGRUPO);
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
		
		private static void ToSql(ModificadorGrupo item, ref SqlCommand qry)
        {
            // A null ID is sent as DBNull.Value, so the column is written as SQL NULL.
            if (item.IDGRUPO != null) qry.Parameters.AddWithValue("@IDGRUPO", item.IDGRUPO); else qry.Parameters.AddWithValue("@IDGRUPO", DBNull.Value);
            if (item.IDMODIFICADOR != null) qry.Parameters.AddWithValue("@IDMODIFICADOR", item.IDMODIFICADOR); else qry.Parameters.AddWithValue("@IDMODIFICADOR", DBNull.Value);
        }
		
		private static ModificadorGrupo ToEntity(SqlDataReader reader)
		{
			ModificadorGrupo item = new ModificadorGrupo();
			// A column is read only when the reader has it and it isn't NULL; otherwise the
			// property keeps the entity's default. Values go through ToString and int.Parse, so an
			// INT value 42 becomes "42" and then 42.
			if(Helpers.HasColumn(reader,"IDMODIFICADORGRUPO") && reader["IDMODIFICADORGRUPO"] != DBNull.Value)
				item.IDMODIFICADORGRUPO = int.Parse(reader["IDMODIFICADORGRUPO"].ToString());
			if(Helpers.HasColumn(reader,"IDGRUPO") && reader["IDGRUPO"] != DBNull.Value)
				item.IDGRUPO = int.Parse(reader["IDGRUPO"].ToString());
			if(Helpers.HasColumn(reader,"IDMODIFICADOR") && reader["IDMODIFICADOR"] != DBNull.Value)
				item.IDMODIFICADOR = int.Parse(reader["IDMODIFICADOR"].ToString());
			return item;
		}
		
	}
}
