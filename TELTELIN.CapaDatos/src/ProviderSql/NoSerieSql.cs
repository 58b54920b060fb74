/*
 * Maps TBANOSERIE rows, which hold a product ID, a NOSERIE string and a short ESTATUS, to and from
 * NoSerie entities. Each method opens its own connection from connString and disposes it on exit.
 * Reads pass every row through ToEntity. Insert and Update bind @IDPRODUCTO, @NOSERIE and @ESTATUS
 * through the shared ToSql, and Update also binds the @IDNOSERIE key.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.ProviderSql
{
	public class NoSerieSql
	{
		public static NoSerie Get(int id, string connString)
		{
			// Stays null when no row has the given IDNOSERIE; if several match, the last one read
			// is returned.
			NoSerie item = null;
			try
			{
				using (SqlConnection cn = new SqlConnection(connString))
				{
					string consulta = string.Empty;
					consulta = "SELECT IDNOSERIE, IDPRODUCTO, NOSERIE, ESTATUS FROM TBANOSERIE WHERE IDNOSERIE = @IDNOSERIE";
					SqlCommand cmd = new SqlCommand(consulta, cn);
					cmd.Parameters.AddWithValue("@IDNOSERIE", id);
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

		public static List<NoSerie> GetAll(string connString)
		{
			// Returned empty rather than null when no rows exist.
			List<NoSerie> lista = new List<NoSerie>();
			try
			{
				using (SqlConnection cn = new SqlConnection(connString))
				{
					string consulta = string.Empty;
					consulta = "SELECT IDNOSERIE, IDPRODUCTO, NOSERIE, ESTATUS FROM TBANOSERIE";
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

		public static int Insert(NoSerie item, string connString)
		{
			int id = 0;
			try
			{
				using (SqlConnection cn = new SqlConnection(connString))
				{
					// The trailing SELECT SCOPE_IDENTITY() returns the IDNOSERIE generated by this
					// INSERT, converted to int.
					SqlCommand qry = new SqlCommand("INSERT TBANOSERIE(IDPRODUCTO, NOSERIE, ESTATUS) VALUES(@IDPRODUCTO, @NOSERIE, @ESTATUS); SELECT SCOPE_IDENTITY()", cn);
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

		public static int Update(NoSerie item, string connString)
		{
			int affectedRows = 0;
			try
			{
				using (SqlConnection cn = new SqlConnection(connString))
				{
					SqlCommand qry = new SqlCommand("UPDATE TBANOSERIE SET IDPRODUCTO=@IDPRODUCTO, NOSERIE=@NOSERIE, ESTATUS=@ESTATUS WHERE IDNOSERIE=@IDNOSERIE; ", cn);
					// The key goes only into the WHERE clause. A result of 0 means no row with
					// this IDNOSERIE was found.
					qry.Parameters.AddWithValue("@IDNOSERIE", item.IDNOSERIE);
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
		
		private static NoSerie ToEntity(SqlDataReader reader)
		{
			NoSerie item = new NoSerie();
			// Each column is set only when the reader has it and it isn't NULL. IDs are parsed as
			// int and ESTATUS as short, so a value such as 1 becomes "1" and then the short 1.
			if(Helpers.HasColumn(reader,"IDNOSERIE") && reader["IDNOSERIE"] != DBNull.Value)
				item.IDNOSERIE = int.Parse(reader["IDNOSERIE"].ToString());
			if(Helpers.HasColumn(reader,"IDPRODUCTO") && reader["IDPRODUCTO"] != DBNull.Value)
				item.IDPRODUCTO = int.Parse(reader["IDPRODUCTO"].ToString());
			if(Helpers.HasColumn(reader,"NOSERIE") && reader["NOSERIE"] != DBNull.Value)
				item.NOSERIE = reader["NOSERIE"].ToString();
			if(Helpers.HasColumn(reader,"ESTATUS") && reader["ESTATUS"] != DBNull.Value)
				item.ESTATUS = short.Parse(reader["ESTATUS"].ToString());
			return item;
		}
		
		private static void ToSql(NoSerie item, ref SqlCommand qry)
        {
            // Null values become DBNull.Value so that the columns are written as SQL NULL.
            if (item.IDPRODUCTO != null) qry.Parameters.AddWithValue("@IDPRODUCTO", item.IDPRODUCTO); else qry.Parameters.AddWithValue("@IDPRODUCTO", DBNull.Value);
            // An empty NOSERIE is stored as NULL, so a "" serial number reads back as the entity's
            // default value.
            if (!string.IsNullOrEmpty(item.NOSERIE)) qry.Parameters.AddWithValue("@NOSERIE", item.NOSERIE); else qry.Parameters.AddWithValue("@NOSERIE", DBNull.Value);
            if (item.ESTATUS != null) qry.Parameters.AddWithValue("@ESTATUS", item.ESTATUS); else qry.Parameters.AddWithValue("@ESTATUS", DBNull.Value);
        }
		
	}
}
