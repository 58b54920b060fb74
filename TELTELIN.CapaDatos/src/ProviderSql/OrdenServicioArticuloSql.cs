/*
 * Reads and writes rows of TBAORDENSERVART through ADO.NET, turning each row into an
 * OrdenServicioArticulo. Get and GetAll run a SELECT of the same eight columns and pass each row
 * to ToEntity. Insert and Update bind the seven non-key columns through ToSql and differ only in
 * how the key is handled. Every public method opens its own connection from the given connection
 * string inside a using block, so calls share no connection state, and any exception is rethrown
 * to the caller.
 */
using System;
using System.Data.SqlClient;
using TELTELIN.CapaDatos.Entities;
using System.Collections.Generic;

namespace TELTELIN.CapaDatos.ProviderSql{
	public class OrdenServicioArticuloSql{
	
		/// <summary>
		///		Returns OrdenServicioArticulo
		/// </summary>
		public static OrdenServicioArticulo Get(int id, string connString)
		{
			// Stays null when no row matches the id, so callers must check for null.
			OrdenServicioArticulo Result = null;
			try
			{
				using (SqlConnection mConnection = new SqlConnection(connString))
				{
					var sql = string.Empty;

					// The id is sent as a parameter rather than being concatenated into the SQL
					// text.
					sql = "SELECT IDORDENSERVART, IDARTICULO, IDVENTA, IDCLIENTE, ACCESORIOS, OBSERVACIONES, FALLA, CONTRASENIA FROM TBAORDENSERVART WHERE IDORDENSERVART = @IDORDENSERVART";

					SqlCommand qry = new SqlCommand(sql, mConnection);
					qry.Parameters.AddWithValue("@IDORDENSERVART", id);

					mConnection.Open();
					SqlDataReader reader = qry.ExecuteReader();
					// Each pass overwrites Result, so if several rows came back the last one read
					// is returned.
					while (reader.Read()){
						Result = ToEntity(reader);						
					}
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
			return Result;
 
		}

		/// <summary>
		///		Returns List<OrdenServicioArticulo>
		/// </summary>
		public static List<OrdenServicioArticulo> GetAll(string connString)
		{
			// Starts empty, so a table with no rows yields an empty list rather than null.
			List<OrdenServicioArticulo> Result = new List<OrdenServicioArticulo>();
			try
			{
				using (SqlConnection mConnection = new SqlConnection(connString))
				{					
					var sql = string.Empty;

					sql = "SELECT IDORDENSERVART, IDARTICULO, IDVENTA, IDCLIENTE, ACCESORIOS, OBSERVACIONES, FALLA, CONTRASENIA FROM TBAORDENSERVART";

					SqlCommand qry = new SqlCommand(sql, mConnection);

					mConnection.Open();
					SqlDataReader reader = qry.ExecuteReader();
					while (reader.Read()){
						Result.Add(ToEntity(reader));						
					}
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
			return Result;
 
		}

		/// <summary>
		///		Insert OrdenServicioArticulo
		/// </summary>
		public static int Insert(OrdenServicioArticulo item, string connString)
		{
			int Result = 0;
			try
			{
				using (SqlConnection mConnection = new SqlConnection(connString))
				{
					// IDORDENSERVART is left out of the column list because the database generates
					// it. SCOPE_IDENTITY() in the same batch returns that generated value, which
					// becomes the method's result.
					var qry = new SqlCommand("INSERT TBAORDENSERVART(IDARTICULO, IDVENTA, IDCLIENTE, ACCESORIOS, OBSERVACIONES, FALLA, CONTRASENIA) VALUES(@IDARTICULO, @IDVENTA, @IDCLIENTE, @ACCESORIOS, @OBSERVACIONES, @FALLA, @CONTRASENIA); SELECT SCOPE_IDENTITY()", mConnection);
					ToSql(item, ref qry);

					mConnection.Open();
					// ExecuteScalar returns SCOPE_IDENTITY() as a decimal, so Convert.ToInt32 is
					// needed to produce the int key.
					Result = Convert.ToInt32(qry.ExecuteScalar());
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
			return Result;

		}

		/// <summary>
		///		Update OrdenServicioArticulo
		/// </summary>
		public static int Update(OrdenServicioArticulo item, string connString)
		{
			int Result = 0;
			try
			{
				using (SqlConnection mConnection = new SqlConnection(connString))
				{
					SqlCommand qry = new SqlCommand("UPDATE TBAORDENSERVART SET IDARTICULO=@IDARTICULO, IDVENTA=@IDVENTA, IDCLIENTE=@IDCLIENTE, ACCESORIOS=@ACCESORIOS, OBSERVACIONES=@OBSERVACIONES, FALLA=@FALLA, CONTRASENIA=@CONTRASENIA WHERE IDORDENSERVART=@IDORDENSERVART; ", mConnection);
					// The key is bound here because ToSql binds only the non-key columns. Together
					// they supply every parameter the UPDATE text names.
					qry.Parameters.AddWithValue("@IDORDENSERVART", item.IDORDENSERVART);
					ToSql(item, ref qry);

					mConnection.Open();
					// Returns the number of rows changed, so 0 means no row had that
					// IDORDENSERVART.
					Result = qry.ExecuteNonQuery();
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
			return Result;

		}


		/// <summary>
		///		Convert Entity to SQL
		/// </summary>
		private static void ToSql(OrdenServicioArticulo item, ref  SqlCommand qry)
		{
			// Every non-key parameter is added, holding either the property value or DBNull.Value.
			// A parameter holding a C# null is not sent as SQL NULL, and the statement would then
			// lack a value it names.
			if (item.IDARTICULO != null) qry.Parameters.AddWithValue("@IDARTICULO", item.IDARTICULO);
			else qry.Parameters.AddWithValue("@IDARTICULO", DBNull.Value);
			
			if (item.IDVENTA != null) qry.Parameters.AddWithValue("@IDVENTA", item.IDVENTA);
			else qry.Parameters.AddWithValue("@IDVENTA", DBNull.Value);
			
			if (item.IDCLIENTE != null) qry.Parameters.AddWithValue("@IDCLIENTE", item.IDCLIENTE);
			else qry.Parameters.AddWithValue("@IDCLIENTE", DBNull.Value);
			
			// String checks use IsNullOrEmpty, so an empty string is stored as NULL rather than as
			// an empty value.
			if (!string.IsNullOrEmpty(item.ACCESORIOS)) qry.Parameters.AddWithValue("@ACCESORIOS", item.ACCESORIOS);
			else qry.Parameters.AddWithValue("@ACCESORIOS", DBNull.Value);
			
			if (!string.IsNullOrEmpty(item.OBSERVACIONES)) qry.Parameters.AddWithValue("@OBSERVACIONES", item.OBSERVACIONES);
			else qry.Parameters.AddWithValue("@OBSERVACIONES", DBNull.Value);
			
			if (!string.IsNullOrEmpty(item.FALLA)) qry.Parameters.AddWithValue("@FALLA", item.FALLA);
			else qry.Parameters.AddWithValue("@FALLA", DBNull.Value);
			
			if (!string.IsNullOrEmpty(item.CONTRASENIA)) qry.Parameters.AddWithValue("@CONTRASENIA", item.CONTRASENIA);
			else qry.Parameters.AddWithValue("@CONTRASENIA", DBNull.Value);
			

		}


		/// <summary>
		///		Convert SQL to Entity
		/// </summary>
		private static OrdenServicioArticulo ToEntity(SqlDataReader reader)
		{
			// A property is left untouched on the new entity when its column is absent from the
			// reader or holds DBNull.
			OrdenServicioArticulo p = new OrdenServicioArticulo();

			if (Helpers.HasColumn(reader, "IDORDENSERVART"))
			{
				// Numeric columns are converted through ToString and int.Parse, so a stored 15
				// arrives as "15" and parses back to 15.
				if (reader["IDORDENSERVART"] != DBNull.Value) p.IDORDENSERVART = int.Parse(reader["IDORDENSERVART"].ToString());

			}
			if (Helpers.HasColumn(reader, "IDARTICULO"))
			{
				if (reader["IDARTICULO"] != DBNull.Value) p.IDARTICULO =int.Parse(reader["IDARTICULO"].ToString());

			}
			if (Helpers.HasColumn(reader, "IDVENTA"))
			{
				if (reader["IDVENTA"] != DBNull.Value) p.IDVENTA =int.Parse(reader["IDVENTA"].ToString());

			}
			if (Helpers.HasColumn(reader, "IDCLIENTE"))
			{
				if (reader["IDCLIENTE"] != DBNull.Value) p.IDCLIENTE =int.Parse(reader["IDCLIENTE"].ToString());

			}
			if (Helpers.HasColumn(reader, "ACCESORIOS"))
			{
				// Text columns are copied in their string form, with no trimming or length check.
				if (reader["ACCESORIOS"] != DBNull.Value) p.ACCESORIOS =(reader["ACCESORIOS"].ToString());

			}
			if (Helpers.HasColumn(reader, "OBSERVACIONES"))
			{
				if (reader["OBSERVACIONES"] != DBNull.Value) p.OBSERVACIONES =(reader["OBSERVACIONES"].ToString());

			}
			if (Helpers.HasColumn(reader, "FALLA"))
			{
				if (reader["FALLA"] != DBNull.Value) p.FALLA =(reader["FALLA"].ToString());

			}
			if (Helpers.HasColumn(reader, "CONTRASENIA"))
			{
				if (reader["CONTRASENIA"] != DBNull.Value) p.CONTRASENIA =(reader["CONTRASENIA"].ToString());

			}


			return p;
		}


	}
}
