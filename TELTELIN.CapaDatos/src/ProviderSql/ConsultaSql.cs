/*
 * Moves rows of the TBACONSULTA table to and from Consulta objects through ADO.NET against SQL
 * Server. GetAll and Get run a SELECT over one fixed column list and turn each returned row into
 * an entity through ToEntity. Insert and Update build their command text, then let ToSql bind a
 * named parameter for every column before the command runs, so the @ names in both texts and in
 * ToSql must stay identical. Each public method opens and disposes its own connection from the
 * connection string it is given, so no state is kept between calls. Any exception is rethrown to
 * the caller.
 */
using TELTELIN.CapaDatos.Entities;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace TELTELIN.CapaDatos.ProviderSql
{
	/// <summary>
	/// Stateless data-access class: it has no fields, and every method is static and takes what it
	/// needs as arguments.
	/// </summary>
	public class ConsultaSql
	{
		#region metodos de lectura
		/// <summary>
		/// Returns one Consulta per row in the table, in the order the server sends them; an empty
		/// table gives an empty list, not null.
		/// </summary>
		public static List<Consulta> GetAll(string connString)
		{
			List<Consulta> list = new List<Consulta>();
			try
			{
				using (SqlConnection cnn = new SqlConnection(connString))
				{
					string qry = string.Empty;
					// The column names here must match the names ToEntity reads by indexer; a
					// column missing from this list makes the reader's name lookup throw
					// IndexOutOfRangeException for every row.
					qry = "SELECT IDCONSULTA, IDCLIENTE, IDVENTA, PADECIMIENTOACT,DIGESTIVO,RESPIRATORIO,CARDIO,GENITOURINARIO,NERVIOSO,MUSCULO,LINFO,PESOACT,PESOSHAB,TALLA,FC,FR,TASIS,TADIAS,TEMPERATURA,HABITUSEXT,CABEZA,CUELLO,TORAX,ABDOMEN,EXTREMIDADES,NEUROLOGICO,PIEL,GENITO,EXAMENLAB,EXAMENGAB,DIAGNOSTICO,IMC,RC,PCEFALICO,PABDOMINAL,IMG,ESFERAOJODERECHO,CILINDROOJODERECHO,ADDOJODERECHO,EJEOJODERECHO,ALTOJODERECHO,DIPOJODERECHO,IDTIPOMICA,IDMATERIAL,IDTRATAMIENTO,IDARMAZON,OBSERVACIONESOJODERECHO,ESFERAOJOIZQUIERDO,CILINDROOJOIZQUIERDO,ADDOJOIZQUIERDO,EJEOJOIZQUIERDO,ALTOJOIZQUIERDO,DIPOJOIZQUIERDO,OBSERVACIONESOJOIZQUIERDO FROM TBACONSULTA";
					SqlCommand cmd = new SqlCommand(qry, cnn);
					cnn.Open();
					SqlDataReader dr = cmd.ExecuteReader();
					while (dr.Read())
					{
						// Each row is converted as soon as the reader advances, because ToEntity
						// reads the current row only.
						list.Add(ToEntity(dr));
					}
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
			// Reached only when no exception occurred, so a partly filled list is never returned.
			return list;
		}

		/// <summary>
		/// Looks up one record by IDCONSULTA and returns null when no row matches; if several rows
		/// matched, the loop would overwrite item and keep the last one.
		/// </summary>
		public static Consulta Get(int id, string connString)
		{
			Consulta item = null;
			try
			{
				using (SqlConnection cnn = new SqlConnection(connString))
				{
					string qry = string.Empty;
					qry = "SELECT IDCONSULTA, IDCLIENTE, IDVENTA, PADECIMIENTOACT,DIGESTIVO,RESPIRATORIO,CARDIO,GENITOURINARIO,NERVIOSO,MUSCULO,LINFO,PESOACT,PESOSHAB,TALLA,FC,FR,TASIS,TADIAS,TEMPERATURA,HABITUSEXT,CABEZA,CUELLO,TORAX,ABDOMEN,EXTREMIDADES,NEUROLOGICO,PIEL,GENITO,EXAMENLAB,EXAMENGAB,DIAGNOSTICO,IMC,RC,PCEFALICO,PABDOMINAL,IMG,ESFERAOJODERECHO,CILINDROOJODERECHO,ADDOJODERECHO,EJEOJODERECHO,ALTOJODERECHO,DIPOJODERECHO,IDTIPOMICA,IDMATERIAL,IDTRATAMIENTO,IDARMAZON,OBSERVACIONESOJODERECHO,ESFERAOJOIZQUIERDO,CILINDROOJOIZQUIERDO,ADDOJOIZQUIERDO,EJEOJOIZQUIERDO,ALTOJOIZQUIERDO,DIPOJOIZQUIERDO,OBSERVACIONESOJOIZQUIERDO FROM TBACONSULTA WHERE IDCONSULTA = @IDCONSULTA";
					SqlCommand cmd = new SqlCommand(qry, cnn);
					// Bound as a parameter rather than concatenated into the text; AddWithValue
					// infers an int parameter from the C# type of id.
					cmd.Parameters.AddWithValue("@IDCONSULTA", id);
					cnn.Open();
					SqlDataReader dr = cmd.ExecuteReader();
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
			// Still null here when the WHERE clause matched nothing, so callers must check for
			// null.
			return item;
		}

		#endregion

		#region metodos de escritura

		/// <summary>
		/// Inserts a new record and returns the identity value generated for it; the entity's
		/// IDCONSULTA is not part of the column list, so whatever it holds is ignored.
		/// </summary>
		public static int Insert(Consulta item, string connString)
		{
			int id = 0;
			try
			{
				using (SqlConnection cnn = new SqlConnection(connString))
				{
					// Columns and VALUES placeholders line up by position, while ToSql fills the
					// placeholders by name; the trailing SELECT SCOPE_IDENTITY() runs in the same
					// batch and scope, so it returns the key of this insert.
					SqlCommand cmd = new SqlCommand("INSERT TBACONSULTA(IDCLIENTE, IDVENTA, PADECIMIENTOACT,DIGESTIVO,RESPIRATORIO,CARDIO,GENITOURINARIO,NERVIOSO,MUSCULO,LINFO,PESOACT,PESOSHAB,TALLA,FC,FR,TASIS,TADIAS,TEMPERATURA,HABITUSEXT,CABEZA,CUELLO,TORAX,ABDOMEN,EXTREMIDADES,NEUROLOGICO,PIEL,GENITO,EXAMENLAB,EXAMENGAB,DIAGNOSTICO,IMC,RC,PCEFALICO,PABDOMINAL,IMG,ESFERAOJODERECHO,CILINDROOJODERECHO,ADDOJODERECHO,EJEOJODERECHO,ALTOJODERECHO,DIPOJODERECHO,IDTIPOMICA,IDMATERIAL,IDTRATAMIENTO,IDARMAZON,OBSERVACIONESOJODERECHO,ESFERAOJOIZQUIERDO,CILINDROOJOIZQUIERDO,ADDOJOIZQUIERDO,EJEOJOIZQUIERDO,ALTOJOIZQUIERDO,DIPOJOIZQUIERDO,OBSERVACIONESOJOIZQUIERDO) VALUES(@IDCLIENTE, @IDVENTA, @PADECIMIENTOACT,@DIGESTIVO,@RESPIRATORIO,@CARDIO,@GENITOURINARIO,@NERVIOSO,@MUSCULO,@LINFO,@PESOACT,@PESOSHAB,@TALLA,@FC,@FR,@TASIS,@TADIAS,@TEMPERATURA,@HABITUSEXT,@CABEZA,@CUELLO,@TORAX,@ABDOMEN,@EXTREMIDADES,@NEUROLOGICO,@PIEL,@GENITO,@EXAMENLAB,@EXAMENGAB,@DIAGNOSTICO,@IMC,@RC,@PCEFALICO,@PABDOMINAL,@IMG,@ESFERAOJODERECHO,@CILINDROOJODERECHO,@ADDOJODERECHO,@EJEOJODERECHO,@ALTOJODERECHO,@DIPOJODERECHO,@IDTIPOMICA,@IDMATERIAL,@IDTRATAMIENTO,@IDARMAZON,@OBSERVACIONESOJODERECHO,@ESFERAOJOIZQUIERDO,@CILINDROOJOIZQUIERDO,@ADDOJOIZQUIERDO,@EJEOJOIZQUIERDO,@ALTOJOIZQUIERDO,@DIPOJOIZQUIERDO,@OBSERVACIONESOJOIZQUIERDO); SELECT SCOPE_IDENTITY()", cnn);
					// All value parameters must be in place before the command executes, or SQL
					// Server rejects the batch for a parameter that was not supplied.
					ToSql(item, ref cmd);
					cnn.Open();
					// INSERT returns no result set, so ExecuteScalar takes the first column of the
					// SELECT's row; SCOPE_IDENTITY() arrives as a decimal and Convert.ToInt32
					// narrows it, e.g. 57M becomes 57.
					id = Convert.ToInt32(cmd.ExecuteScalar());
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
			return id;
		}

		/// <summary>
		/// Overwrites every column of the record whose IDCONSULTA matches and returns the affected
		/// row count: 1 on a match, 0 when the id does not exist. Because ToSql writes NULL for
		/// unset values, an entity with a property left null or empty clears that column in the
		/// database.
		/// </summary>
		public static int Update(Consulta item, string connString)
		{
			int affrow = 0;
			try
			{
				using (SqlConnection cnn = new SqlConnection(connString))
				{
					SqlCommand cmd = new SqlCommand("UPDATE TBACONSULTA SET IDCLIENTE = @IDCLIENTE, IDVENTA = @IDVENTA, PADECIMIENTOACT = @PADECIMIENTOACT,DIGESTIVO = @DIGESTIVO,RESPIRATORIO = @RESPIRATORIO,CARDIO = @CARDIO,GENITOURINARIO = @GENITOURINARIO,NERVIOSO = @NERVIOSO,MUSCULO = @MUSCULO,LINFO = @LINFO,PESOACT = @PESOACT,PESOSHAB = @PESOSHAB,TALLA = @TALLA,FC = @FC,FR = @FR,TASIS = @TASIS,TADIAS = @TADIAS,TEMPERATURA = @TEMPERATURA,HABITUSEXT = @HABITUSEXT,CABEZA = @CABEZA,CUELLO = @CUELLO,TORAX=@TORAX,ABDOMEN=@ABDOMEN,EXTREMIDADES=@EXTREMIDADES,NEUROLOGICO=@NEUROLOGICO,PIEL=@PIEL,GENITO=@GENITO,EXAMENLAB=@EXAMENLAB,EXAMENGAB=@EXAMENGAB,DIAGNOSTICO=@DIAGNOSTICO,IMC=@IMC,RC=@RC,PCEFALICO=@PCEFALICO,PABDOMINAL=@PABDOMINAL,IMG=@IMG,ESFERAOJODERECHO=@ESFERAOJODERECHO,CILINDROOJODERECHO=@CILINDROOJODERECHO,ADDOJODERECHO=@ADDOJODERECHO,EJEOJODERECHO=@EJEOJODERECHO,ALTOJODERECHO=@ALTOJODERECHO,DIPOJODERECHO=@DIPOJODERECHO,IDTIPOMICA=@IDTIPOMICA,IDMATERIAL=@IDMATERIAL,IDTRATAMIENTO=@IDTRATAMIENTO,IDARMAZON=@IDARMAZON,OBSERVACIONESOJODERECHO=@OBSERVACIONESOJODERECHO,ESFERAOJOIZQUIERDO=@ESFERAOJOIZQUIERDO,CILINDROOJOIZQUIERDO=@CILINDROOJOIZQUIERDO,ADDOJOIZQUIERDO=@ADDOJOIZQUIERDO,EJEOJOIZQUIERDO=@EJEOJOIZQUIERDO,ALTOJOIZQUIERDO=@ALTOJOIZQUIERDO,DIPOJOIZQUIERDO=@DIPOJOIZQUIERDO,OBSERVACIONESOJOIZQUIERDO=@OBSERVACIONESOJOIZQUIERDO  WHERE IDCONSULTA=@IDCONSULTA ; ", cnn);
					// IDCONSULTA is bound here and not in ToSql because Insert must not send it;
					// SqlClient binds by name, so adding it before the other parameters is fine.
					cmd.Parameters.AddWithValue("@IDCONSULTA", item.IDCONSULTA);
					ToSql(item, ref cmd);
					cnn.Open();
					affrow = cmd.ExecuteNonQuery();
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
			// Callers can treat 0 as "no such record"; no exception is raised for a missing id.
			return affrow;
		}

		#endregion

		#region metodos auxiliares

		/// <summary>
		/// Adds one parameter per writable column to the command, shared by Insert and Update.
		/// Nullable numbers without a value and strings that are null or empty are sent as
		/// DBNull.Value, because a parameter whose Value is C# null counts as not supplied. Thus ""
		/// is stored as NULL, while " " is stored as a single space. Adding a column means adding a
		/// line here, the column in both command texts, and a read in ToEntity.
		/// </summary>
		private static void ToSql(Consulta item, ref SqlCommand qry)
		{
			// For a nullable int, AddWithValue receives the boxed inner value: IDCLIENTE = 12
			// binds 12, and IDCLIENTE = null takes the else branch and binds DBNull.
			if (item.IDCLIENTE.HasValue) qry.Parameters.AddWithValue("@IDCLIENTE", item.IDCLIENTE); else qry.Parameters.AddWithValue("@IDCLIENTE", DBNull.Value);
			if (item.IDVENTA.HasValue) qry.Parameters.AddWithValue("@IDVENTA", item.IDVENTA); else qry.Parameters.AddWithValue("@IDVENTA", DBNull.Value);
			// From here through IMG the fields are strings, so the test is IsNullOrEmpty rather
			// than HasValue.
			if (!string.IsNullOrEmpty(item.PADECIMIENTOACT)) qry.Parameters.AddWithValue("@PADECIMIENTOACT", item.PADECIMIENTOACT); else qry.Parameters.AddWithValue("@PADECIMIENTOACT", DBNull.Value);
			if (!string.IsNullOrEmpty(item.DIGESTIVO)) qry.Parameters.AddWithValue("@DIGESTIVO", item.DIGESTIVO); else qry.Parameters.AddWithValue("@DIGESTIVO", DBNull.Value);
			if (!string.IsNullOrEmpty(item.RESPIRATORIO)) qry.Parameters.AddWithValue("@RESPIRATORIO", item.RESPIRATORIO); else qry.Parameters.AddWithValue("@RESPIRATORIO", DBNull.Value);
			if (!string.IsNullOrEmpty(item.CARDIO)) qry.Parameters.AddWithValue("@CARDIO", item.CARDIO); else qry.Parameters.AddWithValue("@CARDIO", DBNull.Value);
			if (!string.IsNullOrEmpty(item.GENITOURINARIO)) qry.Parameters.AddWithValue("@GENITOURINARIO", item.GENITOURINARIO); else qry.Parameters.AddWithValue("@GENITOURINARIO", DBNull.Value);
			if (!string.IsNullOrEmpty(item.NERVIOSO)) qry.Parameters.AddWithValue("@NERVIOSO", item.NERVIOSO); else qry.Parameters.AddWithValue("@NERVIOSO", DBNull.Value);
			if (!string.IsNullOrEmpty(item.MUSCULO)) qry.Parameters.AddWithValue("@MUSCULO", item.MUSCULO); else qry.Parameters.AddWithValue("@MUSCULO", DBNull.Value);
			if (!string.IsNullOrEmpty(item.LINFO)) qry.Parameters.AddWithValue("@LINFO", item.LINFO); else qry.Parameters.AddWithValue("@LINFO", DBNull.Value);
			if (!string.IsNullOrEmpty(item.PESOACT)) qry.Parameters.AddWithValue("@PESOACT", item.PESOACT); else qry.Parameters.AddWithValue("@PESOACT", DBNull.Value);
			if (!string.IsNullOrEmpty(item.PESOSHAB)) qry.Parameters.AddWithValue("@PESOSHAB", item.PESOSHAB); else qry.Parameters.AddWithValue("@PESOSHAB", DBNull.Value);
			if (!string.IsNullOrEmpty(item.TALLA)) qry.Parameters.AddWithValue("@TALLA", item.TALLA); else qry.Parameters.AddWithValue("@TALLA", DBNull.Value);
			if (!string.IsNullOrEmpty(item.FC)) qry.Parameters.AddWithValue("@FC", item.FC); else qry.Parameters.AddWithValue("@FC", DBNull.Value);
			if (!string.IsNullOrEmpty(item.FR)) qry.Parameters.AddWithValue("@FR", item.FR); else qry.Parameters.AddWithValue("@FR", DBNull.Value);
			if (!string.IsNullOrEmpty(item.TASIS)) qry.Parameters.AddWithValue("@TASIS", item.TASIS); else qry.Parameters.AddWithValue("@TASIS", DBNull.Value);
			if (!string.IsNullOrEmpty(item.TADIAS)) qry.Parameters.AddWithValue("@TADIAS", item.TADIAS); else qry.Parameters.AddWithValue("@TADIAS", DBNull.Value);
			if (!string.IsNullOrEmpty(item.TEMPERATURA)) qry.Parameters.AddWithValue("@TEMPERATURA", item.TEMPERATURA); else qry.Parameters.AddWithValue("@TEMPERATURA", DBNull.Value);
			if (!string.IsNullOrEmpty(item.HABITUSEXT)) qry.Parameters.AddWithValue("@HABITUSEXT", item.HABITUSEXT); else qry.Parameters.AddWithValue("@HABITUSEXT", DBNull.Value);
			if (!string.IsNullOrEmpty(item.CABEZA)) qry.Parameters.AddWithValue("@CABEZA", item.CABEZA); else qry.Parameters.AddWithValue("@CABEZA", DBNull.Value);
			if (!string.IsNullOrEmpty(item.CUELLO)) qry.Parameters.AddWithValue("@CUELLO", item.CUELLO); else qry.Parameters.AddWithValue("@CUELLO", DBNull.Value);
			if (!string.IsNullOrEmpty(item.TORAX)) qry.Parameters.AddWithValue("@TORAX", item.TORAX); else qry.Parameters.AddWithValue("@TORAX", DBNull.Value);
			if (!string.IsNullOrEmpty(item.ABDOMEN)) qry.Parameters.AddWithValue("@ABDOMEN", item.ABDOMEN); else qry.Parameters.AddWithValue("@ABDOMEN", DBNull.Value);
			if (!string.IsNullOrEmpty(item.EXTREMIDADES)) qry.Parameters.AddWithValue("@EXTREMIDADES", item.EXTREMIDADES); else qry.Parameters.AddWithValue("@EXTREMIDADES", DBNull.Value);
			if (!string.IsNullOrEmpty(item.NEUROLOGICO)) qry.Parameters.AddWithValue("@NEUROLOGICO", item.NEUROLOGICO); else qry.Parameters.AddWithValue("@NEUROLOGICO", DBNull.Value);
			if (!string.IsNullOrEmpty(item.PIEL)) qry.Parameters.AddWithValue("@PIEL", item.PIEL); else qry.Parameters.AddWithValue("@PIEL", DBNull.Value);
			if (!string.IsNullOrEmpty(item.GENITO)) qry.Parameters.AddWithValue("@GENITO", item.GENITO); else qry.Parameters.AddWithValue("@GENITO", DBNull.Value);
			if (!string.IsNullOrEmpty(item.EXAMENLAB)) qry.Parameters.AddWithValue("@EXAMENLAB", item.EXAMENLAB); else qry.Parameters.AddWithValue("@EXAMENLAB", DBNull.Value);
			if (!string.IsNullOrEmpty(item.EXAMENGAB)) qry.Parameters.AddWithValue("@EXAMENGAB", item.EXAMENGAB); else qry.Parameters.AddWithValue("@EXAMENGAB", DBNull.Value);
			if (!string.IsNullOrEmpty(item.DIAGNOSTICO)) qry.Parameters.AddWithValue("@DIAGNOSTICO", item.DIAGNOSTICO); else qry.Parameters.AddWithValue("@DIAGNOSTICO", DBNull.Value);
			if (!string.IsNullOrEmpty(item.IMC)) qry.Parameters.AddWithValue("@IMC", item.IMC); else qry.Parameters.AddWithValue("@IMC", DBNull.Value);
			if (!string.IsNullOrEmpty(item.RC)) qry.Parameters.AddWithValue("@RC", item.RC); else qry.Parameters.AddWithValue("@RC", DBNull.Value);
			if (!string.IsNullOrEmpty(item.PCEFALICO)) qry.Parameters.AddWithValue("@PCEFALICO", item.PCEFALICO); else qry.Parameters.AddWithValue("@PCEFALICO", DBNull.Value);
			if (!string.IsNullOrEmpty(item.PABDOMINAL)) qry.Parameters.AddWithValue("@PABDOMINAL", item.PABDOMINAL); else qry.Parameters.AddWithValue("@PABDOMINAL", DBNull.Value);
			if (!string.IsNullOrEmpty(item.IMG)) qry.Parameters.AddWithValue("@IMG", item.IMG); else qry.Parameters.AddWithValue("@IMG", DBNull.Value);
			// Sphere, cylinder and add are nullable decimals, so AddWithValue infers a decimal
			// parameter, e.g. -1.25M binds as -1.25.
			if (item.ESFERAOJODERECHO.HasValue) qry.Parameters.AddWithValue("@ESFERAOJODERECHO", item.ESFERAOJODERECHO); else qry.Parameters.AddWithValue("@ESFERAOJODERECHO", DBNull.Value);
			if (item.CILINDROOJODERECHO.HasValue) qry.Parameters.AddWithValue("@CILINDROOJODERECHO", item.CILINDROOJODERECHO); else qry.Parameters.AddWithValue("@CILINDROOJODERECHO", DBNull.Value);
			if (item.ADDOJODERECHO.HasValue) qry.Parameters.AddWithValue("@ADDOJODERECHO", item.ADDOJODERECHO); else qry.Parameters.AddWithValue("@ADDOJODERECHO", DBNull.Value);
			// Axis, height and DIP are strings in the entity, unlike the decimal values just
			// above, so an empty value also becomes NULL.
			if (!string.IsNullOrEmpty(item.EJEOJODERECHO)) qry.Parameters.AddWithValue("@EJEOJODERECHO", item.EJEOJODERECHO); else qry.Parameters.AddWithValue("@EJEOJODERECHO", DBNull.Value);
			if (!string.IsNullOrEmpty(item.ALTOJODERECHO)) qry.Parameters.AddWithValue("@ALTOJODERECHO", item.ALTOJODERECHO); else qry.Parameters.AddWithValue("@ALTOJODERECHO", DBNull.Value);
			if (!string.IsNullOrEmpty(item.DIPOJODERECHO)) qry.Parameters.AddWithValue("@DIPOJODERECHO", item.DIPOJODERECHO); else qry.Parameters.AddWithValue("@DIPOJODERECHO", DBNull.Value);
			// The four foreign-key style ids are nullable ints and follow the same HasValue rule
			// as IDCLIENTE.
			if (item.IDTIPOMICA.HasValue) qry.Parameters.AddWithValue("@IDTIPOMICA", item.IDTIPOMICA); else qry.Parameters.AddWithValue("@IDTIPOMICA", DBNull.Value);
			if (item.IDMATERIAL.HasValue) qry.Parameters.AddWithValue("@IDMATERIAL", item.IDMATERIAL); else qry.Parameters.AddWithValue("@IDMATERIAL", DBNull.Value);
			if (item.IDTRATAMIENTO.HasValue) qry.Parameters.AddWithValue("@IDTRATAMIENTO", item.IDTRATAMIENTO); else qry.Parameters.AddWithValue("@IDTRATAMIENTO", DBNull.Value);
			if (item.IDARMAZON.HasValue) qry.Parameters.AddWithValue("@IDARMAZON", item.IDARMAZON); else qry.Parameters.AddWithValue("@IDARMAZON", DBNull.Value);
			if (!string.IsNullOrEmpty(item.OBSERVACIONESOJODERECHO)) qry.Parameters.AddWithValue("@OBSERVACIONESOJODERECHO", item.OBSERVACIONESOJODERECHO); else qry.Parameters.AddWithValue("@OBSERVACIONESOJODERECHO", DBNull.Value);

			// The left-eye group repeats the right-eye rules field for field: decimals by
			// HasValue, strings by IsNullOrEmpty.
			if (item.ESFERAOJOIZQUIERDO.HasValue) qry.Parameters.AddWithValue("@ESFERAOJOIZQUIERDO", item.ESFERAOJOIZQUIERDO); else qry.Parameters.AddWithValue("@ESFERAOJOIZQUIERDO", DBNull.Value);
			if (item.CILINDROOJOIZQUIERDO.HasValue) qry.Parameters.AddWithValue("@CILINDROOJOIZQUIERDO", item.CILINDROOJOIZQUIERDO); else qry.Parameters.AddWithValue("@CILINDROOJOIZQUIERDO", DBNull.Value);
			if (item.ADDOJOIZQUIERDO.HasValue) qry.Parameters.AddWithValue("@ADDOJOIZQUIERDO", item.ADDOJOIZQUIERDO); else qry.Parameters.AddWithValue("@ADDOJOIZQUIERDO", DBNull.Value);
			if (!string.IsNullOrEmpty(item.EJEOJOIZQUIERDO)) qry.Parameters.AddWithValue("@EJEOJOIZQUIERDO", item.EJEOJOIZQUIERDO); else qry.Parameters.AddWithValue("@EJEOJOIZQUIERDO", DBNull.Value);
			if (!string.IsNullOrEmpty(item.ALTOJOIZQUIERDO)) qry.Parameters.AddWithValue("@ALTOJOIZQUIERDO", item.ALTOJOIZQUIERDO); else qry.Parameters.AddWithValue("@ALTOJOIZQUIERDO", DBNull.Value);
			if (!string.IsNullOrEmpty(item.DIPOJOIZQUIERDO)) qry.Parameters.AddWithValue("@DIPOJOIZQUIERDO", item.DIPOJOIZQUIERDO); else qry.Parameters.AddWithValue("@DIPOJOIZQUIERDO", DBNull.Value);
			if (!string.IsNullOrEmpty(item.OBSERVACIONESOJOIZQUIERDO)) qry.Parameters.AddWithValue("@OBSERVACIONESOJOIZQUIERDO", item.OBSERVACIONESOJOIZQUIERDO); else qry.Parameters.AddWithValue("@OBSERVACIONESOJOIZQUIERDO", DBNull.Value);

		}

		/// <summary>
		/// Builds a Consulta from the row the reader is currently positioned on; the caller must
		/// have called Read and the row must contain every column named here. A NULL column leaves
		/// the property at the value the Consulta constructor gives it. Numbers are parsed from
		/// their string form, so each value goes through ToString and back.
		/// </summary>
		public static Consulta ToEntity(SqlDataReader reader)
		{
			Consulta item = new Consulta();
			// DBNull is tested before parsing because DBNull.Value.ToString() is the empty string
			// and int.Parse("") would throw FormatException.
			if (!(reader["IDCONSULTA"] == DBNull.Value)) item.IDCONSULTA = int.Parse(reader["IDCONSULTA"].ToString());
			if (!(reader["IDCLIENTE"] == DBNull.Value)) item.IDCLIENTE = Int32.Parse(reader["IDCLIENTE"].ToString());
			if (!(reader["IDVENTA"] == DBNull.Value)) item.IDVENTA = Int32.Parse(reader["IDVENTA"].ToString());
			// For text columns a NULL reads as "" through ToString, so NULL and an empty string
			// both leave the property unset; this mirrors ToSql, which writes "" as NULL.
			if (!string.IsNullOrEmpty(reader["PADECIMIENTOACT"].ToString())) item.PADECIMIENTOACT = reader["PADECIMIENTOACT"].ToString();
			if (!string.IsNullOrEmpty(reader["DIGESTIVO"].ToString())) item.DIGESTIVO = reader["DIGESTIVO"].ToString();
			if (!string.IsNullOrEmpty(reader["RESPIRATORIO"].ToString())) item.RESPIRATORIO = reader["RESPIRATORIO"].ToString();
			if (!string.IsNullOrEmpty(reader["CARDIO"].ToString())) item.CARDIO = reader["CARDIO"].ToString();
			if (!string.IsNullOrEmpty(reader["GENITOURINARIO"].ToString())) item.GENITOURINARIO = reader["GENITOURINARIO"].ToString();
			if (!string.IsNullOrEmpty(reader["NERVIOSO"].ToString())) item.NERVIOSO = reader["NERVIOSO"].ToString();
			if (!string.IsNullOrEmpty(reader["MUSCULO"].ToString())) item.MUSCULO = reader["MUSCULO"].ToString();
			if (!string.IsNullOrEmpty(reader["LINFO"].ToString())) item.LINFO = reader["LINFO"].ToString();
			// Measurements such as weight, height, heart rate and blood pressure are kept as text
			// end to end, so no numeric parsing or range check happens here.
			if (!string.IsNullOrEmpty(reader["PESOACT"].ToString())) item.PESOACT = reader["PESOACT"].ToString();
			if (!string.IsNullOrEmpty(reader["PESOSHAB"].ToString())) item.PESOSHAB = reader["PESOSHAB"].ToString();
			if (!string.IsNullOrEmpty(reader["TALLA"].ToString())) item.TALLA = reader["TALLA"].ToString();
			if (!string.IsNullOrEmpty(reader["FC"].ToString())) item.FC = reader["FC"].ToString();
			if (!string.IsNullOrEmpty(reader["FR"].ToString())) item.FR = reader["FR"].ToString();
			if (!string.IsNullOrEmpty(reader["TASIS"].ToString())) item.TASIS = reader["TASIS"].ToString();
			if (!string.IsNullOrEmpty(reader["TADIAS"].ToString())) item.TADIAS = reader["TADIAS"].ToString();
			if (!string.IsNullOrEmpty(reader["TEMPERATURA"].ToString())) item.TEMPERATURA = reader["TEMPERATURA"].ToString();
			if (!string.IsNullOrEmpty(reader["HABITUSEXT"].ToString())) item.HABITUSEXT = reader["HABITUSEXT"].ToString();
			if (!string.IsNullOrEmpty(reader["CABEZA"].ToString())) item.CABEZA = reader["CABEZA"].ToString();
			if (!string.IsNullOrEmpty(reader["CUELLO"].ToString())) item.CUELLO = reader["CUELLO"].ToString();
			if (!string.IsNullOrEmpty(reader["TORAX"].ToString())) item.TORAX = reader["TORAX"].ToString();
			if (!string.IsNullOrEmpty(reader["ABDOMEN"].ToString())) item.ABDOMEN = reader["ABDOMEN"].ToString();
			if (!string.IsNullOrEmpty(reader["EXTREMIDADES"].ToString())) item.EXTREMIDADES = reader["EXTREMIDADES"].ToString();
			if (!string.IsNullOrEmpty(reader["NEUROLOGICO"].ToString())) item.NEUROLOGICO = reader["NEUROLOGICO"].ToString();
			if (!string.IsNullOrEmpty(reader["PIEL"].ToString())) item.PIEL = reader["PIEL"].ToString();
			if (!string.IsNullOrEmpty(reader["GENITO"].ToString())) item.GENITO = reader["GENITO"].ToString();
			if (!string.IsNullOrEmpty(reader["EXAMENLAB"].ToString())) item.EXAMENLAB = reader["EXAMENLAB"].ToString();
			if (!string.IsNullOrEmpty(reader["EXAMENGAB"].ToString())) item.EXAMENGAB = reader["EXAMENGAB"].ToString();
			if (!string.IsNullOrEmpty(reader["DIAGNOSTICO"].ToString())) item.DIAGNOSTICO = reader["DIAGNOSTICO"].ToString();
			if (!string.IsNullOrEmpty(reader["IMC"].ToString())) item.IMC = reader["IMC"].ToString();
			if (!string.IsNullOrEmpty(reader["RC"].ToString())) item.RC = reader["RC"].ToString();
			if (!string.IsNullOrEmpty(reader["PCEFALICO"].ToString())) item.PCEFALICO = reader["PCEFALICO"].ToString();
			if (!string.IsNullOrEmpty(reader["PABDOMINAL"].ToString())) item.PABDOMINAL = reader["PABDOMINAL"].ToString();
			if (!string.IsNullOrEmpty(reader["IMG"].ToString())) item.IMG = reader["IMG"].ToString();
			// decimal.ToString and decimal.Parse both use the current culture, so a stored -1.25
			// reads back as -1.25M within the same culture.
			if (!(reader["ESFERAOJODERECHO"] == DBNull.Value)) item.ESFERAOJODERECHO = decimal.Parse(reader["ESFERAOJODERECHO"].ToString());
			if (!(reader["CILINDROOJODERECHO"] == DBNull.Value)) item.CILINDROOJODERECHO = decimal.Parse(reader["CILINDROOJODERECHO"].ToString());
			if (!(reader["ADDOJODERECHO"] == DBNull.Value)) item.ADDOJODERECHO = decimal.Parse(reader["ADDOJODERECHO"].ToString());
			// Axis, height and DIP are text columns, so they take the empty-string test rather
			// than the DBNull test.
			if (!string.IsNullOrEmpty(reader["EJEOJODERECHO"].ToString())) item.EJEOJODERECHO = reader["EJEOJODERECHO"].ToString();
			if (!string.IsNullOrEmpty(reader["ALTOJODERECHO"].ToString())) item.ALTOJODERECHO = reader["ALTOJODERECHO"].ToString();
			if (!string.IsNullOrEmpty(reader["DIPOJODERECHO"].ToString())) item.DIPOJODERECHO = reader["DIPOJODERECHO"].ToString();
			// Ids are parsed with int.Parse from the boxed value's text, e.g. a stored 3 becomes
			// "3" and then 3.
			if (!(reader["IDTIPOMICA"] == DBNull.Value)) item.IDTIPOMICA = int.Parse(reader["IDTIPOMICA"].ToString());
			if (!(reader["IDMATERIAL"] == DBNull.Value)) item.IDMATERIAL = int.Parse(reader["IDMATERIAL"].ToString());
			if (!(reader["IDTRATAMIENTO"] == DBNull.Value)) item.IDTRATAMIENTO = int.Parse(reader["IDTRATAMIENTO"].ToString());
			if (!string.IsNullOrEmpty(reader["OBSERVACIONESOJODERECHO"].ToString())) item.OBSERVACIONESOJODERECHO = reader["OBSERVACIONESOJODERECHO"].ToString();
			// IDARMAZON is read after the right-eye observations, unlike its order in the SELECT;
			// reads by name do not depend on column order.
			if (!(reader["IDARMAZON"] == DBNull.Value)) item.IDARMAZON = int.Parse(reader["IDARMAZON"].ToString());
			if (!string.IsNullOrEmpty(reader["OBSERVACIONESOJODERECHO"].ToString())) item.OBSERVACIONESOJODERECHO = reader["OBSERVACIONESOJODERECHO"].ToString();
			// Left-eye decimals mirror the right-eye ones: DBNull check first, then culture-based
			// decimal.Parse.
			if (!(reader["ESFERAOJOIZQUIERDO"] == DBNull.Value)) item.ESFERAOJOIZQUIERDO = decimal.Parse(reader["ESFERAOJOIZQUIERDO"].ToString());
			if (!(reader["CILINDROOJOIZQUIERDO"] == DBNull.Value)) item.CILINDROOJOIZQUIERDO = decimal.Parse(reader["CILINDROOJOIZQUIERDO"].ToString());
			if (!(reader["ADDOJOIZQUIERDO"] == DBNull.Value)) item.ADDOJOIZQUIERDO = decimal.Parse(reader["ADDOJOIZQUIERDO"].ToString());
			// Left-eye text fields follow the same empty-string rule as the right-eye text fields.
			if (!string.IsNullOrEmpty(reader["EJEOJOIZQUIERDO"].ToString())) item.EJEOJOIZQUIERDO = reader["EJEOJOIZQUIERDO"].ToString();
			if (!string.IsNullOrEmpty(reader["ALTOJOIZQUIERDO"].ToString())) item.ALTOJOIZQUIERDO = reader["ALTOJOIZQUIERDO"].ToString();
			if (!string.IsNullOrEmpty(reader["DIPOJOIZQUIERDO"].ToString())) item.DIPOJOIZQUIERDO = reader["DIPOJOIZQUIERDO"].ToString();
			if (!string.IsNullOrEmpty(reader["OBSERVACIONESOJOIZQUIERDO"].ToString())) item.OBSERVACIONESOJOIZQUIERDO = reader["OBSERVACIONESOJOIZQUIERDO"].ToString();

			// Any property whose column was NULL or empty is still at the Consulta default when
			// returned.
			return item;
		}

		#endregion
	}
}
