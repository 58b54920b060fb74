/*
 * Loads and saves TBAMOTOR rows, an ID and a description, as Motor entities. Each method works on
 * its own short-lived SqlConnection. ToEntity turns reader rows into entities, and ToSql supplies
 * @DESCRIPCION to both the INSERT and the UPDATE.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.ProviderSql
{
	public class MotorSql
	{
		public static Motor Get(int id, string connString)
		{
			// Null unless a row with this IDMOTOR exists.
			Motor item = null;
			try
			{
				using (SqlConnection cn = new SqlConnection(connString))
				{
					string consulta = string.Empty;
					consulta = "SELECT IDMOTOR, DESCRIPCION FROM TBAMOTOR WHERE IDMOTOR = @IDMOTOR";
					SqlCommand cmd = new SqlCommand(consulta, cn);
					cmd.Parameters.AddWithValue("@IDMOTOR", id);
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

		public static List<Motor> GetAll(string connString)
		{
			// Comes back empty when the table has no rows.
			List<Motor> lista = new List<Motor>();
			try
			{
				using (SqlConnection cn = new SqlConnection(connString))
				{
					string consulta = string.Empty;
					consulta = "SELECT IDMOTOR, DESCRIPCION FROM TBAMOTOR";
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

		public static int Insert(Motor item, string connString)
		{
			int id = 0;
			try
			{
				using (SqlConnection cn = new SqlConnection(connString))
				{
					// SCOPE_IDENTITY() returns the identity value generated by this INSERT, and
					// Convert.ToInt32 turns that numeric result into the returned key.
					SqlCommand qry = new SqlCommand("INSERT TBAMOTOR(DESCRIPCION) VALUES(@DESCRIPCION); SELECT SCOPE_IDENTITY()", cn);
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

		public static int Update(Motor item, string connString)
		{
			int affectedRows = 0;
			try
			{
				using (SqlConnection cn = new SqlConnection(connString))
				{
					SqlCommand qry = new SqlCommand("UPDATE TBAMOTOR SET DESCRIPCION = @DESCRIPCION WHERE IDMOTOR=@IDMOTOR; ", cn);
					// The key is bound first and the description is added by ToSql. The method
					// returns the number of rows changed, which is 0 for an unknown IDMOTOR.
					qry.Parameters.AddWithValue("@IDMOTOR", item.IDMOTOR);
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
		
		private static void ToSql(Motor item, ref SqlCommand qry)
        {
            // An empty description is stored as NULL, the same as a null one.
            if (!string.IsNullOrEmpty(item.DESCRIPCION)) qry.Parameters.AddWithValue("@DESCRIPCION", item.DESCRIPCION); else qry.Parameters.AddWithValue("@DESCRIPCION", DBNull.Value);
        }
		
		private static Motor ToEntity(SqlDataReader reader)
		{
			Motor item = new Motor();
			// A column that is missing from the reader or holds NULL leaves its property at the
			// entity's default.
			if(Helpers.HasColumn(reader,"IDMOTOR") && reader["IDMOTOR"] != DBNull.Value)
				item.IDMOTOR = int.Parse(reader["IDMOTOR"].ToString());
			if(Helpers.HasColumn(reader,"DESCRIPCION") && reader["DESCRIPCION"] != DBNull.Value)
				item.DESCRIPCION = reader["DESCRIPCION"].ToString();
			return item;
		}
		
	}
}
