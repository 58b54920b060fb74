/*
 * Reads and writes rows of TBAPAGOCFDI, turning each row into a PagoCFDI with integer, decimal and
 * Guid fields. Get and GetAll select the same ten columns and pass each row to ToEntity, which
 * parses every column by its type. Insert and Update bind the nine non-key columns through ToSql.
 * Insert returns the key the database generates, while Update binds the key itself and returns the
 * count of rows changed. Each public method opens and disposes its own connection from the given
 * string, so calls share no state and may run in any order.
 */
using System;
using System.Data.SqlClient;
using TELTELIN.CapaDatos.Entities;
using System.Collections.Generic;

namespace TELTELIN.CapaDatos.ProviderSql{
	public class PagoCFDISql{
	
		/// <summary>
		///		Returns PagoCFDI
		/// </summary>
		public static PagoCFDI Get(int id, string connString)
		{
			// Null is returned when no row has this IDPAGOCFDI.
			PagoCFDI Result = null;
			try
			{
				using (SqlConnection mConnection = new SqlConnection(connString))
				{
					var sql = string.Empty;

					sql = "SELECT IDPAGOCFDI, IDVENTAORIGINAL, IDVENTAPAGOCFDI, IMPSALDOINSOLUTO, IMPSALDOANT, IMPPAGADO, NUMPARCIALIDAD, IDESTATUSPAGO, IDSUCURSAL, IDAPLICACION FROM TBAPAGOCFDI WHERE IDPAGOCFDI = @IDPAGOCFDI";

					SqlCommand qry = new SqlCommand(sql, mConnection);
					qry.Parameters.AddWithValue("@IDPAGOCFDI", id);

					mConnection.Open();
					SqlDataReader reader = qry.ExecuteReader();
					// Each row read replaces Result, so with several matches the last one wins.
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
		///		Returns List<PagoCFDI>
		/// </summary>
		public static List<PagoCFDI> GetAll(string connString)
		{
			// An empty table gives an empty list, never null.
			List<PagoCFDI> Result = new List<PagoCFDI>();
			try
			{
				using (SqlConnection mConnection = new SqlConnection(connString))
				{					
					var sql = string.Empty;

					sql = "SELECT IDPAGOCFDI, IDVENTAORIGINAL, IDVENTAPAGOCFDI, IMPSALDOINSOLUTO, IMPSALDOANT, IMPPAGADO, NUMPARCIALIDAD, IDESTATUSPAGO, IDSUCURSAL, IDAPLICACION FROM TBAPAGOCFDI";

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
		///		Insert PagoCFDI
		/// </summary>
		public static int Insert(PagoCFDI item, string connString)
		{
			int Result = 0;
			try
			{
				using (SqlConnection mConnection = new SqlConnection(connString))
				{
					// The key column is not in the INSERT list. SCOPE_IDENTITY() in the same batch
					// returns the value the database generated for it.
					var qry = new SqlCommand("INSERT TBAPAGOCFDI(IDVENTAORIGINAL, IDVENTAPAGOCFDI, IMPSALDOINSOLUTO, IMPSALDOANT, IMPPAGADO, NUMPARCIALIDAD, IDESTATUSPAGO, IDSUCURSAL, IDAPLICACION) VALUES(@IDVENTAORIGINAL, @IDVENTAPAGOCFDI, @IMPSALDOINSOLUTO, @IMPSALDOANT, @IMPPAGADO, @NUMPARCIALIDAD, @IDESTATUSPAGO, @IDSUCURSAL, @IDAPLICACION); SELECT SCOPE_IDENTITY()", mConnection);
					ToSql(item, ref qry);

					mConnection.Open();
					// SCOPE_IDENTITY() comes back as a decimal, which Convert.ToInt32 turns into
					// the int returned as the new key.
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
		///		Update PagoCFDI
		/// </summary>
		public static int Update(PagoCFDI item, string connString)
		{
			int Result = 0;
			try
			{
				using (SqlConnection mConnection = new SqlConnection(connString))
				{
					SqlCommand qry = new SqlCommand("UPDATE TBAPAGOCFDI SET IDVENTAORIGINAL=@IDVENTAORIGINAL, IDVENTAPAGOCFDI=@IDVENTAPAGOCFDI, IMPSALDOINSOLUTO=@IMPSALDOINSOLUTO, IMPSALDOANT=@IMPSALDOANT, IMPPAGADO=@IMPPAGADO, NUMPARCIALIDAD=@NUMPARCIALIDAD, IDESTATUSPAGO=@IDESTATUSPAGO, IDSUCURSAL=@IDSUCURSAL, IDAPLICACION=@IDAPLICACION WHERE IDPAGOCFDI=@IDPAGOCFDI; ", mConnection);
					// Only Update binds @IDPAGOCFDI, since ToSql binds just the nine non-key
					// columns. Together they supply all ten parameters the UPDATE text names.
					qry.Parameters.AddWithValue("@IDPAGOCFDI", item.IDPAGOCFDI);
					ToSql(item, ref qry);

					mConnection.Open();
					// Returns the number of rows affected, so 0 means no row matched the given
					// IDPAGOCFDI.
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
		///		Convert SQL to Entity
		/// </summary>
		private static PagoCFDI ToEntity(SqlDataReader reader)
		{
			// A property is left unset when its column is missing from the reader or holds DBNull.
			PagoCFDI p = new PagoCFDI();

			if (Helpers.HasColumn(reader, "IDPAGOCFDI"))
			{
				if (reader["IDPAGOCFDI"] != DBNull.Value) p.IDPAGOCFDI = int.Parse(reader["IDPAGOCFDI"].ToString());

			}
			if (Helpers.HasColumn(reader, "IDVENTAORIGINAL"))
			{
				if (reader["IDVENTAORIGINAL"] != DBNull.Value) p.IDVENTAORIGINAL =int.Parse(reader["IDVENTAORIGINAL"].ToString());

			}
			if (Helpers.HasColumn(reader, "IDVENTAPAGOCFDI"))
			{
				if (reader["IDVENTAPAGOCFDI"] != DBNull.Value) p.IDVENTAPAGOCFDI =int.Parse(reader["IDVENTAPAGOCFDI"].ToString());

			}
			if (Helpers.HasColumn(reader, "IMPSALDOINSOLUTO"))
			{
				// Amounts pass through ToString and Decimal.Parse, and both use the current
				// culture, so the conversion is consistent. For example, with a dot as decimal
				// separator, a stored 1250.50 becomes the text "1250.50" and parses back to
				// 1250.50m.
				if (reader["IMPSALDOINSOLUTO"] != DBNull.Value) p.IMPSALDOINSOLUTO =Decimal.Parse(reader["IMPSALDOINSOLUTO"].ToString());

			}
			if (Helpers.HasColumn(reader, "IMPSALDOANT"))
			{
				if (reader["IMPSALDOANT"] != DBNull.Value) p.IMPSALDOANT =Decimal.Parse(reader["IMPSALDOANT"].ToString());

			}
			if (Helpers.HasColumn(reader, "IMPPAGADO"))
			{
				if (reader["IMPPAGADO"] != DBNull.Value) p.IMPPAGADO =Decimal.Parse(reader["IMPPAGADO"].ToString());

			}
			if (Helpers.HasColumn(reader, "NUMPARCIALIDAD"))
			{
				if (reader["NUMPARCIALIDAD"] != DBNull.Value) p.NUMPARCIALIDAD =int.Parse(reader["NUMPARCIALIDAD"].ToString());

			}
			if (Helpers.HasColumn(reader, "IDESTATUSPAGO"))
			{
				if (reader["IDESTATUSPAGO"] != DBNull.Value) p.IDESTATUSPAGO =int.Parse(reader["IDESTATUSPAGO"].ToString());

			}
			if (Helpers.HasColumn(reader, "IDSUCURSAL"))
			{
				if (reader["IDSUCURSAL"] != DBNull.Value) p.IDSUCURSAL =int.Parse(reader["IDSUCURSAL"].ToString());

			}
			if (Helpers.HasColumn(reader, "IDAPLICACION"))
			{
				// IDAPLICACION is read in its text form and parsed with Guid.Parse, so the
				// column's string form must be a valid Guid or this throws.
				if (reader["IDAPLICACION"] != DBNull.Value) p.IDAPLICACION =Guid.Parse(reader["IDAPLICACION"].ToString());

			}


			return p;
		}


		/// <summary>
		///		Convert Entity to SQL
		/// </summary>
		private static void ToSql(PagoCFDI item, ref  SqlCommand qry)
		{
			// Each of the nine non-key parameters is always added, with DBNull.Value standing in
			// for a null property. This way neither the INSERT nor the UPDATE text ever lacks a
			// parameter.
			if (item.IDVENTAORIGINAL != null) qry.Parameters.AddWithValue("@IDVENTAORIGINAL", item.IDVENTAORIGINAL);
			else qry.Parameters.AddWithValue("@IDVENTAORIGINAL", DBNull.Value);
			
			if (item.IDVENTAPAGOCFDI != null) qry.Parameters.AddWithValue("@IDVENTAPAGOCFDI", item.IDVENTAPAGOCFDI);
			else qry.Parameters.AddWithValue("@IDVENTAPAGOCFDI", DBNull.Value);
			
			// Amounts are compared only with null, so a zero amount is sent as 0, not as NULL.
			if (item.IMPSALDOINSOLUTO != null) qry.Parameters.AddWithValue("@IMPSALDOINSOLUTO", item.IMPSALDOINSOLUTO);
			else qry.Parameters.AddWithValue("@IMPSALDOINSOLUTO", DBNull.Value);
			
			if (item.IMPSALDOANT != null) qry.Parameters.AddWithValue("@IMPSALDOANT", item.IMPSALDOANT);
			else qry.Parameters.AddWithValue("@IMPSALDOANT", DBNull.Value);
			
			if (item.IMPPAGADO != null) qry.Parameters.AddWithValue("@IMPPAGADO", item.IMPPAGADO);
			else qry.Parameters.AddWithValue("@IMPPAGADO", DBNull.Value);
			
			if (item.NUMPARCIALIDAD != null) qry.Parameters.AddWithValue("@NUMPARCIALIDAD", item.NUMPARCIALIDAD);
			else qry.Parameters.AddWithValue("@NUMPARCIALIDAD", DBNull.Value);
			
			if (item.IDESTATUSPAGO != null) qry.Parameters.AddWithValue("@IDESTATUSPAGO", item.IDESTATUSPAGO);
			else qry.Parameters.AddWithValue("@IDESTATUSPAGO", DBNull.Value);
			
			if (item.IDSUCURSAL != null) qry.Parameters.AddWithValue("@IDSUCURSAL", item.IDSUCURSAL);
			else qry.Parameters.AddWithValue("@IDSUCURSAL", DBNull.Value);
			
			// IDAPLICACION is bound as whatever value the property holds, and is written as NULL
			// when the property is null.
			if (item.IDAPLICACION != null) qry.Parameters.AddWithValue("@IDAPLICACION", item.IDAPLICACION);
			else qry.Parameters.AddWithValue("@IDAPLICACION", DBNull.Value);
			

		}


	}
}
