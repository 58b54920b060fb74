/*
 * Reads and writes rows of the SQL Server table TBAHISTORIACLINICA through ADO.NET, with one
 * static method per operation. Get and GetAll run a SELECT over the same column list and turn each
 * row into a HistoriaClinica through ToEntity. Insert and Update build parameterized statements
 * whose values come from ToSql, which maps each entity property to a named parameter and sends
 * DBNull.Value for missing values. No state is shared between calls: each public method opens its
 * own SqlConnection from the connection string passed in and disposes it before returning. Update
 * alone binds the key parameter, because ToSql never adds @IDHISTORIACLINICA.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.ProviderSql
{
	/// <summary>
	/// Has no fields, so nothing is shared between calls. Each public method creates, opens and
	/// disposes its own SqlConnection from the connString argument, and the private helpers ToSql
	/// and ToEntity only touch the command or reader handed to them. Callers therefore choose the
	/// database on every call, and concurrent calls do not interfere through this class.
	/// </summary>
	public class HistoriaClinicaSql
	{
		#region Select

        /// <summary>
        /// Obtiene la ficha de un registro por su identificador.
        /// </summary>
        /// <returns>Entidad HistoriaClinica</returns>
        public static HistoriaClinica Get(int id, string connString)
        {
            // Stays null unless the reader yields a row, so an id with no matching record makes
            // Get return null instead of throwing; callers must check for that.
            HistoriaClinica _entity = null;
            var _qry = string.Empty;

            try
            {
                // This column list must match the names ToEntity looks up, because a column
                // dropped from this SELECT leaves its property unassigned rather than failing. The
                // id goes in through the @IDHISTORIACLINICA placeholder, so its value is sent as a
                // parameter and is never concatenated into the SQL text.
                _qry = @"SELECT  IDHISTORIACLINICA, IDCLIENTE, IDPOBLACIONNAC, IDPOBLACIONRES, IDMUNICIPIONAC, IDMUNICIPIORES, IDCOLONIARES, IDESTADONAC, IDESTADORES, IDOCUPACION, IDESCOLARIDAD, FECHAREG, FECHANAC, FECHAULTACT, NOMBREHC, GENERO, ESTADOCIVIL, NOMBREPAPA, NOMBREMAMA, NOMBREPAREJA, PAISNAC, PAISRES, DOMICILIORES, CPRES, TELEFONOHC, CELULARHC, EMAILHC, CARDIOLOGICO, CARDIOLOGICOACT, NEOPLASICO, NEOPLASICOACT, ENDOCRINO, ENDOCRINOACT, OTRO, OTROACT, ALIMENTACION, CASA, PROPIA, NOCUARTOS, NOHABITANTES, SERVICIOS, ZOONOSIS, COMBE, TOXICOMANIAS, TOXICOMANIASACT, ALCOHOLISMO, ALCOHOLISMOACT, TABAQUISMO, TABAQUISMOACT, ESQUEMAVACUNACION, ENFERINFANCIA, ENFERINFANCIAACT, QUIRURGICOS, QUIRURGICOSACT, CRONICODEGERA, CRONICODEGERAACT, ALERGICO, ALERGICOACT, TRAUMATICO, TRAUMATICOACT, MENARCA, MERITMO, IVSA, NPS, GESTAS, PARTOS, CESAREAS, ABORTOS, HIJOSVIVOS, PARTOPRE, MUERTEPERI, EMBARAZOMULTIPLE, FUR, FPP, FUP, FUA, FUDOC, DIGESTIVO, DIGESTIVOACT, RESPIRATORIO, RESPIRATORIOACT, CARDIO, CARDIOACT, GENITOURINARIO, GENITOURINARIOACT, NERVIOSO, NERVIOSOACT, MUSCULO, MUSCULOACT, LINFO, LINFOACT, GRUPOSAN FROM TBAHISTORIACLINICA WHERE IDHISTORIACLINICA = @IDHISTORIACLINICA";

                // The using block disposes the connection when the block ends, whether it ends
                // normally or through an exception, so the connection is released on both paths.
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // The command is built against the still-closed connection; only execution
                    // needs it open.
                    SqlCommand cmd = new SqlCommand(_qry, conn);
                    // AddWithValue infers the SQL type from the CLR type of id, here int, so for
                    // example id 42 runs the query with @IDHISTORIACLINICA sent as the int 42.
                    cmd.Parameters.AddWithValue("@IDHISTORIACLINICA", id);

                    // Opening is deferred until the command and its parameter are ready, which
                    // keeps the connection open only for the execution and the reading of rows.
                    conn.Open();                

                    // The reader streams rows over the open connection, so every row has to be
                    // consumed inside the using block; once the connection is disposed the rows
                    // can no longer be read.
                    SqlDataReader reader = cmd.ExecuteReader();
                    // Each row overwrites _entity, so if the filter ever returned more than one
                    // row the last one read would be the result; with no row the loop body never
                    // runs and _entity stays null.
                    while (reader.Read())
                    {
                        // ToEntity reads only the current row, so it is called only after Read has
                        // returned true.
                        _entity = ToEntity(reader);
                    }
                }

            }
            catch (Exception exp)
            {
                // Any failure, from opening the connection through parsing a column in ToEntity,
                // leaves through here: the same exception object is thrown on to the caller,
                // nothing is logged or wrapped, and no partial entity is returned.
                throw exp;
            }

            return _entity;
        }

        /// <summary>
        /// Obtiene un listado de los registros de HistoriaClinica
        /// </summary>
        /// <returns>Listado de entidades</returns>
        public static List<HistoriaClinica> GetAll(string connString)
        {
            // Created before the query runs so that an empty table gives an empty list, never
            // null, and callers can iterate the result without a null check.
            var _lista = new List<HistoriaClinica>();
            var _qry = string.Empty;

            try
            {
                // Same column list as Get but without a WHERE clause, so every row of
                // TBAHISTORIACLINICA is loaded into memory at once. There is no ORDER BY, so the
                // order of the list is whatever order SQL Server returns and must not be relied
                // on.
                _qry = @"SELECT  IDHISTORIACLINICA, IDCLIENTE, IDPOBLACIONNAC, IDPOBLACIONRES, IDMUNICIPIONAC, IDMUNICIPIORES, IDCOLONIARES, IDESTADONAC, IDESTADORES, IDOCUPACION, IDESCOLARIDAD, FECHAREG, FECHANAC, FECHAULTACT, NOMBREHC, GENERO, ESTADOCIVIL, NOMBREPAPA, NOMBREMAMA, NOMBREPAREJA, PAISNAC, PAISRES, DOMICILIORES, CPRES, TELEFONOHC, CELULARHC, EMAILHC, CARDIOLOGICO, CARDIOLOGICOACT, NEOPLASICO, NEOPLASICOACT, ENDOCRINO, ENDOCRINOACT, OTRO, OTROACT, ALIMENTACION, CASA, PROPIA, NOCUARTOS, NOHABITANTES, SERVICIOS, ZOONOSIS, COMBE, TOXICOMANIAS, TOXICOMANIASACT, ALCOHOLISMO, ALCOHOLISMOACT, TABAQUISMO, TABAQUISMOACT, ESQUEMAVACUNACION, ENFERINFANCIA, ENFERINFANCIAACT, QUIRURGICOS, QUIRURGICOSACT, CRONICODEGERA, CRONICODEGERAACT, ALERGICO, ALERGICOACT, TRAUMATICO, TRAUMATICOACT, MENARCA, MERITMO, IVSA, NPS, GESTAS, PARTOS, CESAREAS, ABORTOS, HIJOSVIVOS, PARTOPRE, MUERTEPERI, EMBARAZOMULTIPLE, FUR, FPP, FUP, FUA, FUDOC, DIGESTIVO, DIGESTIVOACT, RESPIRATORIO, RESPIRATORIOACT, CARDIO, CARDIOACT, GENITOURINARIO, GENITOURINARIOACT, NERVIOSO, NERVIOSOACT, MUSCULO, MUSCULOACT, LINFO, LINFOACT, GRUPOSAN FROM TBAHISTORIACLINICA ";
                // As in Get, the connection is disposed when the block ends; the whole table is
                // read while it is open, so a large table keeps the connection busy for the full
                // read.
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // No parameters are added because this statement has no placeholders.
                    SqlCommand cmd = new SqlCommand(_qry, conn);
                    conn.Open();
                    SqlDataReader reader = cmd.ExecuteReader();
                    // One HistoriaClinica is created per row; for a table of three rows the loop
                    // runs three times and the list ends with three entities in read order.
                    while (reader.Read())
                    {
                        _lista.Add(ToEntity(reader));
                    }
                }
            }
            catch (Exception exp)
            {
                // Errors are passed on unchanged, as in Get; a failure part-way through reading
                // discards the rows already collected, because _lista is not returned on that
                // path.
                throw exp;
            }

            return _lista;
        }
		#endregion //Select
        #region Insert Update

        /// <summary>
        /// Inserta el registro en SQL
        /// </summary>
        /// <param name="item">Entidad HistoriaClinica</param>
        /// <returns>ID Insertado</returns>
        public static int Insert(HistoriaClinica item, string connString)
        {
            // Holds the new key; it is only returned after ExecuteScalar has succeeded, because
            // any failure leaves the method through the catch instead.
            int _id = 0;
            try
            {
                // The connection comes from the string passed in on this call; nothing is reused
                // from Get or GetAll.
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // The INSERT names every column except IDHISTORIACLINICA, whose value the
                    // database generates. Appending SELECT SCOPE_IDENTITY() in the same batch
                    // returns the identity value produced by this INSERT in the current scope and
                    // session, so an identity created by a trigger on another table, or by another
                    // session, is not picked up. Each @name here must have a parameter supplied by
                    // ToSql, or execution fails.
                    SqlCommand qry = new SqlCommand("INSERT TBAHISTORIACLINICA(IDCLIENTE, IDPOBLACIONNAC, IDPOBLACIONRES, IDMUNICIPIONAC, IDMUNICIPIORES, IDCOLONIARES, IDESTADONAC, IDESTADORES, IDOCUPACION, IDESCOLARIDAD, FECHAREG, FECHANAC, FECHAULTACT, NOMBREHC, GENERO, ESTADOCIVIL, NOMBREPAPA, NOMBREMAMA, NOMBREPAREJA, PAISNAC, PAISRES, DOMICILIORES, CPRES, TELEFONOHC, CELULARHC, EMAILHC, CARDIOLOGICO, CARDIOLOGICOACT, NEOPLASICO, NEOPLASICOACT, ENDOCRINO, ENDOCRINOACT, OTRO, OTROACT, ALIMENTACION, CASA, PROPIA, NOCUARTOS, NOHABITANTES, SERVICIOS, ZOONOSIS, COMBE, TOXICOMANIAS, TOXICOMANIASACT, ALCOHOLISMO, ALCOHOLISMOACT, TABAQUISMO, TABAQUISMOACT, ESQUEMAVACUNACION, ENFERINFANCIA, ENFERINFANCIAACT, QUIRURGICOS, QUIRURGICOSACT, CRONICODEGERA, CRONICODEGERAACT, ALERGICO, ALERGICOACT, TRAUMATICO, TRAUMATICOACT, MENARCA, MERITMO, IVSA, NPS, GESTAS, PARTOS, CESAREAS, ABORTOS, HIJOSVIVOS, PARTOPRE, MUERTEPERI, EMBARAZOMULTIPLE, FUR, FPP, FUP, FUA, FUDOC, DIGESTIVO, DIGESTIVOACT, RESPIRATORIO, RESPIRATORIOACT, CARDIO, CARDIOACT, GENITOURINARIO, GENITOURINARIOACT, NERVIOSO, NERVIOSOACT, MUSCULO, MUSCULOACT, LINFO, LINFOACT, GRUPOSAN) VALUES(@IDCLIENTE, @IDPOBLACIONNAC, @IDPOBLACIONRES, @IDMUNICIPIONAC, @IDMUNICIPIORES, @IDCOLONIARES, @IDESTADONAC, @IDESTADORES, @IDOCUPACION, @IDESCOLARIDAD, @FECHAREG, @FECHANAC, @FECHAULTACT, @NOMBREHC, @GENERO, @ESTADOCIVIL, @NOMBREPAPA, @NOMBREMAMA, @NOMBREPAREJA, @PAISNAC, @PAISRES, @DOMICILIORES, @CPRES, @TELEFONOHC, @CELULARHC, @EMAILHC, @CARDIOLOGICO, @CARDIOLOGICOACT, @NEOPLASICO, @NEOPLASICOACT, @ENDOCRINO, @ENDOCRINOACT, @OTRO, @OTROACT, @ALIMENTACION, @CASA, @PROPIA, @NOCUARTOS, @NOHABITANTES, @SERVICIOS, @ZOONOSIS, @COMBE, @TOXICOMANIAS, @TOXICOMANIASACT, @ALCOHOLISMO, @ALCOHOLISMOACT, @TABAQUISMO, @TABAQUISMOACT, @ESQUEMAVACUNACION, @ENFERINFANCIA, @ENFERINFANCIAACT, @QUIRURGICOS, @QUIRURGICOSACT, @CRONICODEGERA, @CRONICODEGERAACT, @ALERGICO, @ALERGICOACT, @TRAUMATICO, @TRAUMATICOACT, @MENARCA, @MERITMO, @IVSA, @NPS, @GESTAS, @PARTOS, @CESAREAS, @ABORTOS, @HIJOSVIVOS, @PARTOPRE, @MUERTEPERI, @EMBARAZOMULTIPLE, @FUR, @FPP, @FUP, @FUA, @FUDOC, @DIGESTIVO, @DIGESTIVOACT, @RESPIRATORIO, @RESPIRATORIOACT, @CARDIO, @CARDIOACT, @GENITOURINARIO, @GENITOURINARIOACT, @NERVIOSO, @NERVIOSOACT, @MUSCULO, @MUSCULOACT, @LINFO, @LINFOACT, @GRUPOSAN); SELECT SCOPE_IDENTITY()", conn);
                    
                    
                    // ToSql fills in every VALUES placeholder on this command; it can run before
                    // Open because the parameters only have to be in place by the time
                    // ExecuteScalar sends the batch.
                    ToSql(item, ref qry);

                    // Opened just before execution; the using block closes it right after the id
                    // has been read.
                    conn.Open();
                    // ExecuteScalar returns the first column of the first row of the first result
                    // set; the INSERT yields no result set, so that value comes from SELECT
                    // SCOPE_IDENTITY(). SQL Server returns it as a decimal, and Convert.ToInt32
                    // turns, for example, 42m into 42.
                    _id = Convert.ToInt32(qry.ExecuteScalar());
                }
            }
            catch (Exception exp)
            {
                // Errors reach the caller unchanged, so a caller never receives an id from a call
                // that threw.
                throw exp;
            }

            return _id;
        }

        /// <summary>
        /// Actualiza el registro en SQL
        /// </summary>
        /// <param name="item">Entidad HistoriaClinica</param>
        /// <param name="connString">Conn string.</param>
        /// <returns>Registros afectados</returns>
        public static int Update(HistoriaClinica item, string connString)
        {
            // Becomes the rows-affected count; a returned 0 means the statement ran and no row had
            // the given key.
            int _result = 0;

            try
            {
                // Each update gets its own connection, opened from the string passed in on this
                // call.
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // The SET list covers the same columns as the INSERT, so every stored value is
                    // overwritten from the entity, with NULL for each property that is null or,
                    // for text, empty. Only the WHERE key is bound outside ToSql. An entity loaded
                    // only in part therefore writes NULL into the columns it leaves unset.
                    SqlCommand qry = new SqlCommand("UPDATE TBAHISTORIACLINICA SET IDCLIENTE= @IDCLIENTE, IDPOBLACIONNAC=@IDPOBLACIONNAC, IDPOBLACIONRES=@IDPOBLACIONRES, IDMUNICIPIONAC=@IDMUNICIPIONAC, IDMUNICIPIORES=@IDMUNICIPIORES, IDCOLONIARES=@IDCOLONIARES, IDESTADONAC=@IDESTADONAC, IDESTADORES=@IDESTADORES, IDOCUPACION=@IDOCUPACION, IDESCOLARIDAD=@IDESCOLARIDAD, FECHAREG=@FECHAREG, FECHANAC=@FECHANAC, FECHAULTACT=@FECHAULTACT, NOMBREHC=@NOMBREHC, GENERO=@GENERO, ESTADOCIVIL=@ESTADOCIVIL, NOMBREPAPA=@NOMBREPAPA, NOMBREMAMA=@NOMBREMAMA, NOMBREPAREJA=@NOMBREPAREJA, PAISNAC=@PAISNAC, PAISRES=@PAISRES, DOMICILIORES=@DOMICILIORES, CPRES=@CPRES, TELEFONOHC=@TELEFONOHC, CELULARHC=@CELULARHC, EMAILHC=@EMAILHC, CARDIOLOGICO=@CARDIOLOGICO, CARDIOLOGICOACT=@CARDIOLOGICOACT, NEOPLASICO=@NEOPLASICO, NEOPLASICOACT=@NEOPLASICOACT, ENDOCRINO=@ENDOCRINO, ENDOCRINOACT=@ENDOCRINOACT, OTRO=@OTRO, OTROACT=@OTROACT, ALIMENTACION=@ALIMENTACION, CASA=@CASA, PROPIA=@PROPIA, NOCUARTOS=@NOCUARTOS, NOHABITANTES=@NOHABITANTES, SERVICIOS=@SERVICIOS, ZOONOSIS=@ZOONOSIS, COMBE=@COMBE, TOXICOMANIAS=@TOXICOMANIAS, TOXICOMANIASACT=@TOXICOMANIASACT, ALCOHOLISMO=@ALCOHOLISMO, ALCOHOLISMOACT=@ALCOHOLISMOACT, TABAQUISMO=@TABAQUISMO, TABAQUISMOACT=@TABAQUISMOACT, ESQUEMAVACUNACION=@ESQUEMAVACUNACION, ENFERINFANCIA=@ENFERINFANCIA, ENFERINFANCIAACT=@ENFERINFANCIAACT, QUIRURGICOS=@QUIRURGICOS, QUIRURGICOSACT=@QUIRURGICOSACT, CRONICODEGERA=@CRONICODEGERA, CRONICODEGERAACT=@CRONICODEGERAACT, ALERGICO=@ALERGICO, ALERGICOACT=@ALERGICOACT, TRAUMATICO=@TRAUMATICO, TRAUMATICOACT=@TRAUMATICOACT, MENARCA=@MENARCA, MERITMO=@MERITMO, IVSA=@IVSA, NPS=@NPS, GESTAS=@GESTAS, PARTOS=@PARTOS, CESAREAS=@CESAREAS, ABORTOS=@ABORTOS, HIJOSVIVOS=@HIJOSVIVOS, PARTOPRE=@PARTOPRE, MUERTEPERI=@MUERTEPERI, EMBARAZOMULTIPLE=@EMBARAZOMULTIPLE, FUR=@FUR, FPP=@FPP, FUP=@FUP, FUA=@FUA, FUDOC=@FUDOC, DIGESTIVO=@DIGESTIVO, DIGESTIVOACT=@DIGESTIVOACT, RESPIRATORIO=@RESPIRATORIO, RESPIRATORIOACT=@RESPIRATORIOACT, CARDIO=@CARDIO, CARDIOACT=@CARDIOACT, GENITOURINARIO=@GENITOURINARIO, GENITOURINARIOACT=@GENITOURINARIOACT, NERVIOSO=@NERVIOSO, NERVIOSOACT=@NERVIOSOACT, MUSCULO=@MUSCULO, MUSCULOACT=@MUSCULOACT, LINFO=@LINFO, LINFOACT=@LINFOACT, GRUPOSAN=@GRUPOSAN WHERE IDHISTORIACLINICA=@IDHISTORIACLINICA; ", conn);

                    // ToSql never adds @IDHISTORIACLINICA, so this line is what binds the WHERE
                    // key; without it SQL Server rejects the batch because the variable is not
                    // declared. The key is taken as it stands, so an entity whose
                    // IDHISTORIACLINICA matches no row updates nothing.
                    qry.Parameters.AddWithValue("@IDHISTORIACLINICA", item.IDHISTORIACLINICA);
					// Adds the parameters for all SET placeholders; parameters are matched by
					// name, so adding the key first does not disturb the mapping.
					ToSql(item, ref qry);
                    // Open comes after both the key and the SET parameters are on the command,
                    // which is all ExecuteNonQuery needs.
                    conn.Open();

                    // ExecuteNonQuery returns how many rows the UPDATE touched: 1 for one matching
                    // row, 0 when no row has that key.
                    _result = qry.ExecuteNonQuery();
                }
            }
            catch (Exception exp)
            {
                // Failures reach the caller unchanged, so the count is only returned when the
                // statement actually ran.
                throw exp;
            }

            return _result;
        }
        /// <summary>
        /// Agrega los parámetros de la entidad al comando SQL.
        /// </summary>
        /// <param name="item">Item.</param>
        /// <param name="qry">Qry.</param>
        private static void ToSql(HistoriaClinica item, ref SqlCommand qry)
        {
			// Shared by Insert and Update because both statements use the same placeholder names;
			// it only adds to the command's Parameters collection and runs no SQL. The command
			// arrives by ref, but the method changes only what is inside it. Each property gets
			// exactly one parameter, chosen by whether a value is present.
			if(item.IDCLIENTE.HasValue)
				qry.Parameters.AddWithValue("@IDCLIENTE", item.IDCLIENTE);
            else
                qry.Parameters.AddWithValue("@IDCLIENTE", DBNull.Value);
			// Nullable value properties follow this pattern: when HasValue is true the nullable is
			// boxed, which for an int? holding 5 yields a boxed int 5 and AddWithValue types the
			// parameter as int; when it is empty, DBNull.Value is sent so the column is written as
			// SQL NULL. A plain null Value would instead make SQL Server report the parameter as
			// not supplied.
			if(item.IDPOBLACIONNAC.HasValue)
				qry.Parameters.AddWithValue("@IDPOBLACIONNAC", item.IDPOBLACIONNAC);
            else
                qry.Parameters.AddWithValue("@IDPOBLACIONNAC", DBNull.Value);
			if(item.IDPOBLACIONRES.HasValue)
				qry.Parameters.AddWithValue("@IDPOBLACIONRES", item.IDPOBLACIONRES);
            else
                qry.Parameters.AddWithValue("@IDPOBLACIONRES", DBNull.Value);
			if(item.IDMUNICIPIONAC.HasValue)
				qry.Parameters.AddWithValue("@IDMUNICIPIONAC", item.IDMUNICIPIONAC);
            else
                qry.Parameters.AddWithValue("@IDMUNICIPIONAC", DBNull.Value);
			if(item.IDMUNICIPIORES.HasValue)
				qry.Parameters.AddWithValue("@IDMUNICIPIORES", item.IDMUNICIPIORES);
            else
                qry.Parameters.AddWithValue("@IDMUNICIPIORES", DBNull.Value);
			if(item.IDCOLONIARES.HasValue)
				qry.Parameters.AddWithValue("@IDCOLONIARES", item.IDCOLONIARES);
            else
                qry.Parameters.AddWithValue("@IDCOLONIARES", DBNull.Value);
			if(item.IDESTADONAC.HasValue)
				qry.Parameters.AddWithValue("@IDESTADONAC", item.IDESTADONAC);
            else
                qry.Parameters.AddWithValue("@IDESTADONAC", DBNull.Value);
			if(item.IDESTADORES.HasValue)
				qry.Parameters.AddWithValue("@IDESTADORES", item.IDESTADORES);
            else
                qry.Parameters.AddWithValue("@IDESTADORES", DBNull.Value);
			if(item.IDOCUPACION.HasValue)
				qry.Parameters.AddWithValue("@IDOCUPACION", item.IDOCUPACION);
            else
                qry.Parameters.AddWithValue("@IDOCUPACION", DBNull.Value);
			if(item.IDESCOLARIDAD.HasValue)
				qry.Parameters.AddWithValue("@IDESCOLARIDAD", item.IDESCOLARIDAD);
            else
                qry.Parameters.AddWithValue("@IDESCOLARIDAD", DBNull.Value);
			// Date properties use the same rule: a DateTime value is sent as a datetime parameter
			// and a missing one as NULL.
			if(item.FECHAREG.HasValue)
				qry.Parameters.AddWithValue("@FECHAREG", item.FECHAREG);
            else
                qry.Parameters.AddWithValue("@FECHAREG", DBNull.Value);
			if(item.FECHANAC.HasValue)
				qry.Parameters.AddWithValue("@FECHANAC", item.FECHANAC);
            else
                qry.Parameters.AddWithValue("@FECHANAC", DBNull.Value);
			if(item.FECHAULTACT.HasValue)
				qry.Parameters.AddWithValue("@FECHAULTACT", item.FECHAULTACT);
            else
                qry.Parameters.AddWithValue("@FECHAULTACT", DBNull.Value);
			// Text properties are tested with IsNullOrEmpty rather than HasValue, so both null and
			// an empty string become SQL NULL; an entity with NOMBREHC set to an empty string is
			// stored with NOMBREHC NULL and read back by ToEntity with that property left
			// unassigned.
			if(!string.IsNullOrEmpty(item.NOMBREHC))
				qry.Parameters.AddWithValue("@NOMBREHC", item.NOMBREHC);
            else
                qry.Parameters.AddWithValue("@NOMBREHC", DBNull.Value);
			// GENERO and ESTADOCIVIL are nullable values, not text, so they follow the HasValue
			// rule; a value of 0 is still sent as 0, not as NULL.
			if(item.GENERO.HasValue)
				qry.Parameters.AddWithValue("@GENERO", item.GENERO);
            else
                qry.Parameters.AddWithValue("@GENERO", DBNull.Value);
			if(item.ESTADOCIVIL.HasValue)
				qry.Parameters.AddWithValue("@ESTADOCIVIL", item.ESTADOCIVIL);
            else
                qry.Parameters.AddWithValue("@ESTADOCIVIL", DBNull.Value);
			if(!string.IsNullOrEmpty(item.NOMBREPAPA))
				qry.Parameters.AddWithValue("@NOMBREPAPA", item.NOMBREPAPA);
            else
                qry.Parameters.AddWithValue("@NOMBREPAPA", DBNull.Value);
			if(!string.IsNullOrEmpty(item.NOMBREMAMA))
				qry.Parameters.AddWithValue("@NOMBREMAMA", item.NOMBREMAMA);
            else
                qry.Parameters.AddWithValue("@NOMBREMAMA", DBNull.Value);
			if(!string.IsNullOrEmpty(item.NOMBREPAREJA))
				qry.Parameters.AddWithValue("@NOMBREPAREJA", item.NOMBREPAREJA);
            else
                qry.Parameters.AddWithValue("@NOMBREPAREJA", DBNull.Value);
			if(!string.IsNullOrEmpty(item.PAISNAC))
				qry.Parameters.AddWithValue("@PAISNAC", item.PAISNAC);
            else
                qry.Parameters.AddWithValue("@PAISNAC", DBNull.Value);
			if(!string.IsNullOrEmpty(item.PAISRES))
				qry.Parameters.AddWithValue("@PAISRES", item.PAISRES);
            else
                qry.Parameters.AddWithValue("@PAISRES", DBNull.Value);
			if(!string.IsNullOrEmpty(item.DOMICILIORES))
				qry.Parameters.AddWithValue("@DOMICILIORES", item.DOMICILIORES);
            else
                qry.Parameters.AddWithValue("@DOMICILIORES", DBNull.Value);
			// CPRES is handled as text, so leading zeros in the value are kept exactly as given;
			// only an empty value becomes NULL.
			if(!string.IsNullOrEmpty(item.CPRES))
				qry.Parameters.AddWithValue("@CPRES", item.CPRES);
            else
                qry.Parameters.AddWithValue("@CPRES", DBNull.Value);
			if(!string.IsNullOrEmpty(item.TELEFONOHC))
				qry.Parameters.AddWithValue("@TELEFONOHC", item.TELEFONOHC);
            else
                qry.Parameters.AddWithValue("@TELEFONOHC", DBNull.Value);
			if(!string.IsNullOrEmpty(item.CELULARHC))
				qry.Parameters.AddWithValue("@CELULARHC", item.CELULARHC);
            else
                qry.Parameters.AddWithValue("@CELULARHC", DBNull.Value);
			// Contact text is passed through as given, with no format check here; only the empty
			// case is turned into NULL.
			if(!string.IsNullOrEmpty(item.EMAILHC))
				qry.Parameters.AddWithValue("@EMAILHC", item.EMAILHC);
            else
                qry.Parameters.AddWithValue("@EMAILHC", DBNull.Value);
			// From here most text properties come in pairs with a nullable companion whose name
			// ends in ACT; each half is checked on its own, so a text with an unset companion is
			// stored as that text plus NULL.
			if(!string.IsNullOrEmpty(item.CARDIOLOGICO))
				qry.Parameters.AddWithValue("@CARDIOLOGICO", item.CARDIOLOGICO);
            else
                qry.Parameters.AddWithValue("@CARDIOLOGICO", DBNull.Value);
			if(item.CARDIOLOGICOACT.HasValue)
				qry.Parameters.AddWithValue("@CARDIOLOGICOACT", item.CARDIOLOGICOACT);
            else
                qry.Parameters.AddWithValue("@CARDIOLOGICOACT", DBNull.Value);
			if(!string.IsNullOrEmpty(item.NEOPLASICO))
				qry.Parameters.AddWithValue("@NEOPLASICO", item.NEOPLASICO);
            else
                qry.Parameters.AddWithValue("@NEOPLASICO", DBNull.Value);
			if(item.NEOPLASICOACT.HasValue)
				qry.Parameters.AddWithValue("@NEOPLASICOACT", item.NEOPLASICOACT);
            else
                qry.Parameters.AddWithValue("@NEOPLASICOACT", DBNull.Value);
			if(!string.IsNullOrEmpty(item.ENDOCRINO))
				qry.Parameters.AddWithValue("@ENDOCRINO", item.ENDOCRINO);
            else
                qry.Parameters.AddWithValue("@ENDOCRINO", DBNull.Value);
			if(item.ENDOCRINOACT.HasValue)
				qry.Parameters.AddWithValue("@ENDOCRINOACT", item.ENDOCRINOACT);
            else
                qry.Parameters.AddWithValue("@ENDOCRINOACT", DBNull.Value);
			if(!string.IsNullOrEmpty(item.OTRO))
				qry.Parameters.AddWithValue("@OTRO", item.OTRO);
            else
                qry.Parameters.AddWithValue("@OTRO", DBNull.Value);
			if(item.OTROACT.HasValue)
				qry.Parameters.AddWithValue("@OTROACT", item.OTROACT);
            else
                qry.Parameters.AddWithValue("@OTROACT", DBNull.Value);
			if(!string.IsNullOrEmpty(item.ALIMENTACION))
				qry.Parameters.AddWithValue("@ALIMENTACION", item.ALIMENTACION);
            else
                qry.Parameters.AddWithValue("@ALIMENTACION", DBNull.Value);
			if(!string.IsNullOrEmpty(item.CASA))
				qry.Parameters.AddWithValue("@CASA", item.CASA);
            else
                qry.Parameters.AddWithValue("@CASA", DBNull.Value);
			// PROPIA, NOCUARTOS and NOHABITANTES are nullable values: 0 is written as 0, and only
			// a missing value becomes NULL.
			if(item.PROPIA.HasValue)
				qry.Parameters.AddWithValue("@PROPIA", item.PROPIA);
            else
                qry.Parameters.AddWithValue("@PROPIA", DBNull.Value);
			if(item.NOCUARTOS.HasValue)
				qry.Parameters.AddWithValue("@NOCUARTOS", item.NOCUARTOS);
            else
                qry.Parameters.AddWithValue("@NOCUARTOS", DBNull.Value);
			if(item.NOHABITANTES.HasValue)
				qry.Parameters.AddWithValue("@NOHABITANTES", item.NOHABITANTES);
            else
                qry.Parameters.AddWithValue("@NOHABITANTES", DBNull.Value);
			if(!string.IsNullOrEmpty(item.SERVICIOS))
				qry.Parameters.AddWithValue("@SERVICIOS", item.SERVICIOS);
            else
                qry.Parameters.AddWithValue("@SERVICIOS", DBNull.Value);
			if(item.ZOONOSIS.HasValue)
				qry.Parameters.AddWithValue("@ZOONOSIS", item.ZOONOSIS);
            else
                qry.Parameters.AddWithValue("@ZOONOSIS", DBNull.Value);
			if(item.COMBE.HasValue)
				qry.Parameters.AddWithValue("@COMBE", item.COMBE);
            else
                qry.Parameters.AddWithValue("@COMBE", DBNull.Value);
			if(!string.IsNullOrEmpty(item.TOXICOMANIAS))
				qry.Parameters.AddWithValue("@TOXICOMANIAS", item.TOXICOMANIAS);
            else
                qry.Parameters.AddWithValue("@TOXICOMANIAS", DBNull.Value);
			if(item.TOXICOMANIASACT.HasValue)
				qry.Parameters.AddWithValue("@TOXICOMANIASACT", item.TOXICOMANIASACT);
            else
                qry.Parameters.AddWithValue("@TOXICOMANIASACT", DBNull.Value);
			if(!string.IsNullOrEmpty(item.ALCOHOLISMO))
				qry.Parameters.AddWithValue("@ALCOHOLISMO", item.ALCOHOLISMO);
            else
                qry.Parameters.AddWithValue("@ALCOHOLISMO", DBNull.Value);
			if(item.ALCOHOLISMOACT.HasValue)
				qry.Parameters.AddWithValue("@ALCOHOLISMOACT", item.ALCOHOLISMOACT);
            else
                qry.Parameters.AddWithValue("@ALCOHOLISMOACT", DBNull.Value);
			if(!string.IsNullOrEmpty(item.TABAQUISMO))
				qry.Parameters.AddWithValue("@TABAQUISMO", item.TABAQUISMO);
            else
                qry.Parameters.AddWithValue("@TABAQUISMO", DBNull.Value);
			if(item.TABAQUISMOACT.HasValue)
				qry.Parameters.AddWithValue("@TABAQUISMOACT", item.TABAQUISMOACT);
            else
                qry.Parameters.AddWithValue("@TABAQUISMOACT", DBNull.Value);
			// ESQUEMAVACUNACION sits between the text pairs but is a nullable value, so it uses
			// HasValue rather than IsNullOrEmpty.
			if(item.ESQUEMAVACUNACION.HasValue)
				qry.Parameters.AddWithValue("@ESQUEMAVACUNACION", item.ESQUEMAVACUNACION);
            else
                qry.Parameters.AddWithValue("@ESQUEMAVACUNACION", DBNull.Value);
			if(!string.IsNullOrEmpty(item.ENFERINFANCIA))
				qry.Parameters.AddWithValue("@ENFERINFANCIA", item.ENFERINFANCIA);
            else
                qry.Parameters.AddWithValue("@ENFERINFANCIA", DBNull.Value);
			if(item.ENFERINFANCIAACT.HasValue)
				qry.Parameters.AddWithValue("@ENFERINFANCIAACT", item.ENFERINFANCIAACT);
            else
                qry.Parameters.AddWithValue("@ENFERINFANCIAACT", DBNull.Value);
			if(!string.IsNullOrEmpty(item.QUIRURGICOS))
				qry.Parameters.AddWithValue("@QUIRURGICOS", item.QUIRURGICOS);
            else
                qry.Parameters.AddWithValue("@QUIRURGICOS", DBNull.Value);
			if(item.QUIRURGICOSACT.HasValue)
				qry.Parameters.AddWithValue("@QUIRURGICOSACT", item.QUIRURGICOSACT);
            else
                qry.Parameters.AddWithValue("@QUIRURGICOSACT", DBNull.Value);
			if(!string.IsNullOrEmpty(item.CRONICODEGERA))
				qry.Parameters.AddWithValue("@CRONICODEGERA", item.CRONICODEGERA);
            else
                qry.Parameters.AddWithValue("@CRONICODEGERA", DBNull.Value);
			if(item.CRONICODEGERAACT.HasValue)
				qry.Parameters.AddWithValue("@CRONICODEGERAACT", item.CRONICODEGERAACT);
            else
                qry.Parameters.AddWithValue("@CRONICODEGERAACT", DBNull.Value);
			if(!string.IsNullOrEmpty(item.ALERGICO))
				qry.Parameters.AddWithValue("@ALERGICO", item.ALERGICO);
            else
                qry.Parameters.AddWithValue("@ALERGICO", DBNull.Value);
			if(item.ALERGICOACT.HasValue)
				qry.Parameters.AddWithValue("@ALERGICOACT", item.ALERGICOACT);
            else
                qry.Parameters.AddWithValue("@ALERGICOACT", DBNull.Value);
			if(!string.IsNullOrEmpty(item.TRAUMATICO))
				qry.Parameters.AddWithValue("@TRAUMATICO", item.TRAUMATICO);
            else
                qry.Parameters.AddWithValue("@TRAUMATICO", DBNull.Value);
			if(item.TRAUMATICOACT.HasValue)
				qry.Parameters.AddWithValue("@TRAUMATICOACT", item.TRAUMATICOACT);
            else
                qry.Parameters.AddWithValue("@TRAUMATICOACT", DBNull.Value);
			// MENARCA, MERITMO and IVSA are text properties, so an empty string for any of them is
			// stored as NULL, while the nullable NPS that follows keeps a 0 as 0.
			if(!string.IsNullOrEmpty(item.MENARCA))
				qry.Parameters.AddWithValue("@MENARCA", item.MENARCA);
            else
                qry.Parameters.AddWithValue("@MENARCA", DBNull.Value);
			if(!string.IsNullOrEmpty(item.MERITMO))
				qry.Parameters.AddWithValue("@MERITMO", item.MERITMO);
            else
                qry.Parameters.AddWithValue("@MERITMO", DBNull.Value);
			if(!string.IsNullOrEmpty(item.IVSA))
				qry.Parameters.AddWithValue("@IVSA", item.IVSA);
            else
                qry.Parameters.AddWithValue("@IVSA", DBNull.Value);
			if(item.NPS.HasValue)
				qry.Parameters.AddWithValue("@NPS", item.NPS);
            else
                qry.Parameters.AddWithValue("@NPS", DBNull.Value);
			// GESTAS through EMBARAZOMULTIPLE are all nullable values; for example GESTAS = 2
			// sends 2, GESTAS = 0 sends 0, and an unset GESTAS sends NULL.
			if(item.GESTAS.HasValue)
				qry.Parameters.AddWithValue("@GESTAS", item.GESTAS);
            else
                qry.Parameters.AddWithValue("@GESTAS", DBNull.Value);
			if(item.PARTOS.HasValue)
				qry.Parameters.AddWithValue("@PARTOS", item.PARTOS);
            else
                qry.Parameters.AddWithValue("@PARTOS", DBNull.Value);
			if(item.CESAREAS.HasValue)
				qry.Parameters.AddWithValue("@CESAREAS", item.CESAREAS);
            else
                qry.Parameters.AddWithValue("@CESAREAS", DBNull.Value);
			if(item.ABORTOS.HasValue)
				qry.Parameters.AddWithValue("@ABORTOS", item.ABORTOS);
            else
                qry.Parameters.AddWithValue("@ABORTOS", DBNull.Value);
			if(item.HIJOSVIVOS.HasValue)
				qry.Parameters.AddWithValue("@HIJOSVIVOS", item.HIJOSVIVOS);
            else
                qry.Parameters.AddWithValue("@HIJOSVIVOS", DBNull.Value);
			if(item.PARTOPRE.HasValue)
				qry.Parameters.AddWithValue("@PARTOPRE", item.PARTOPRE);
            else
                qry.Parameters.AddWithValue("@PARTOPRE", DBNull.Value);
			if(item.MUERTEPERI.HasValue)
				qry.Parameters.AddWithValue("@MUERTEPERI", item.MUERTEPERI);
            else
                qry.Parameters.AddWithValue("@MUERTEPERI", DBNull.Value);
			if(item.EMBARAZOMULTIPLE.HasValue)
				qry.Parameters.AddWithValue("@EMBARAZOMULTIPLE", item.EMBARAZOMULTIPLE);
            else
                qry.Parameters.AddWithValue("@EMBARAZOMULTIPLE", DBNull.Value);
			// FUR, FPP, FUP, FUA and FUDOC are nullable dates handled the same way as FECHAREG.
			if(item.FUR.HasValue)
				qry.Parameters.AddWithValue("@FUR", item.FUR);
            else
                qry.Parameters.AddWithValue("@FUR", DBNull.Value);
			if(item.FPP.HasValue)
				qry.Parameters.AddWithValue("@FPP", item.FPP);
            else
                qry.Parameters.AddWithValue("@FPP", DBNull.Value);
			if(item.FUP.HasValue)
				qry.Parameters.AddWithValue("@FUP", item.FUP);
            else
                qry.Parameters.AddWithValue("@FUP", DBNull.Value);
			if(item.FUA.HasValue)
				qry.Parameters.AddWithValue("@FUA", item.FUA);
            else
                qry.Parameters.AddWithValue("@FUA", DBNull.Value);
			if(item.FUDOC.HasValue)
				qry.Parameters.AddWithValue("@FUDOC", item.FUDOC);
            else
                qry.Parameters.AddWithValue("@FUDOC", DBNull.Value);
			// The pairs from DIGESTIVO through LINFOACT repeat the text-plus-ACT rule used above.
			if(!string.IsNullOrEmpty(item.DIGESTIVO))
				qry.Parameters.AddWithValue("@DIGESTIVO", item.DIGESTIVO);
            else
                qry.Parameters.AddWithValue("@DIGESTIVO", DBNull.Value);
			if(item.DIGESTIVOACT.HasValue)
				qry.Parameters.AddWithValue("@DIGESTIVOACT", item.DIGESTIVOACT);
            else
                qry.Parameters.AddWithValue("@DIGESTIVOACT", DBNull.Value);
			if(!string.IsNullOrEmpty(item.RESPIRATORIO))
				qry.Parameters.AddWithValue("@RESPIRATORIO", item.RESPIRATORIO);
            else
                qry.Parameters.AddWithValue("@RESPIRATORIO", DBNull.Value);
			if(item.RESPIRATORIOACT.HasValue)
				qry.Parameters.AddWithValue("@RESPIRATORIOACT", item.RESPIRATORIOACT);
            else
                qry.Parameters.AddWithValue("@RESPIRATORIOACT", DBNull.Value);
			if(!string.IsNullOrEmpty(item.CARDIO))
				qry.Parameters.AddWithValue("@CARDIO", item.CARDIO);
            else
                qry.Parameters.AddWithValue("@CARDIO", DBNull.Value);
			if(item.CARDIOACT.HasValue)
				qry.Parameters.AddWithValue("@CARDIOACT", item.CARDIOACT);
            else
                qry.Parameters.AddWithValue("@CARDIOACT", DBNull.Value);
			if(!string.IsNullOrEmpty(item.GENITOURINARIO))
				qry.Parameters.AddWithValue("@GENITOURINARIO", item.GENITOURINARIO);
            else
                qry.Parameters.AddWithValue("@GENITOURINARIO", DBNull.Value);
			if(item.GENITOURINARIOACT.HasValue)
				qry.Parameters.AddWithValue("@GENITOURINARIOACT", item.GENITOURINARIOACT);
            else
                qry.Parameters.AddWithValue("@GENITOURINARIOACT", DBNull.Value);
			if(!string.IsNullOrEmpty(item.NERVIOSO))
				qry.Parameters.AddWithValue("@NERVIOSO", item.NERVIOSO);
            else
                qry.Parameters.AddWithValue("@NERVIOSO", DBNull.Value);
			if(item.NERVIOSOACT.HasValue)
				qry.Parameters.AddWithValue("@NERVIOSOACT", item.NERVIOSOACT);
            else
                qry.Parameters.AddWithValue("@NERVIOSOACT", DBNull.Value);
			if(!string.IsNullOrEmpty(item.MUSCULO))
				qry.Parameters.AddWithValue("@MUSCULO", item.MUSCULO);
            else
                qry.Parameters.AddWithValue("@MUSCULO", DBNull.Value);
			if(item.MUSCULOACT.HasValue)
				qry.Parameters.AddWithValue("@MUSCULOACT", item.MUSCULOACT);
            else
                qry.Parameters.AddWithValue("@MUSCULOACT", DBNull.Value);
			if(!string.IsNullOrEmpty(item.LINFO))
				qry.Parameters.AddWithValue("@LINFO", item.LINFO);
            else
                qry.Parameters.AddWithValue("@LINFO", DBNull.Value);
			if(item.LINFOACT.HasValue)
				qry.Parameters.AddWithValue("@LINFOACT", item.LINFOACT);
            else
                qry.Parameters.AddWithValue("@LINFOACT", DBNull.Value);
			// GRUPOSAN is the last placeholder shared by the two statements; a column added to
			// both SQL texts also needs a block here, or the command fails for the missing
			// parameter.
			if(item.GRUPOSAN.HasValue)
				qry.Parameters.AddWithValue("@GRUPOSAN", item.GRUPOSAN);
            else
                qry.Parameters.AddWithValue("@GRUPOSAN", DBNull.Value);
		}
        #endregion //Insert Update

		#region Utils
		
		/// <summary>
		/// Builds one HistoriaClinica from the reader's current row, so the caller must have
		/// advanced the reader with Read first. Every property goes through the same guarded step;
		/// a property whose column is absent or NULL is simply not assigned and keeps the value the
		/// new HistoriaClinica started with. Any parse failure throws out of the calling Get or
		/// GetAll.
		/// </summary>
		private static HistoriaClinica ToEntity(SqlDataReader reader)
        {
            // A fresh instance per row means no value can carry over from the previous row into
            // the next when a column is NULL.
            HistoriaClinica entity = new HistoriaClinica();

            // Validate if a column exist in the reader
            if (Helpers.HasColumn(reader, "IDHISTORIACLINICA") && reader["IDHISTORIACLINICA"] != DBNull.Value)
                entity.IDHISTORIACLINICA = int.Parse(reader["IDHISTORIACLINICA"].ToString());

            // The && short-circuits, so the reader is never indexed by a name the HasColumn check
            // rejected; SqlDataReader throws IndexOutOfRangeException for an unknown column name.
            // Numeric values go through text: an IDCLIENTE stored as 17 becomes "17" and int.Parse
            // gives 17 back.
            if (Helpers.HasColumn(reader, "IDCLIENTE") && reader["IDCLIENTE"] != DBNull.Value)
                entity.IDCLIENTE = int.Parse(reader["IDCLIENTE"].ToString());

            if (Helpers.HasColumn(reader, "IDPOBLACIONNAC") && reader["IDPOBLACIONNAC"] != DBNull.Value)
                entity.IDPOBLACIONNAC = int.Parse(reader["IDPOBLACIONNAC"].ToString());

            if (Helpers.HasColumn(reader, "IDPOBLACIONRES") && reader["IDPOBLACIONRES"] != DBNull.Value)
                entity.IDPOBLACIONRES = int.Parse(reader["IDPOBLACIONRES"].ToString());

            if (Helpers.HasColumn(reader, "IDMUNICIPIONAC") && reader["IDMUNICIPIONAC"] != DBNull.Value)
                entity.IDMUNICIPIONAC = int.Parse(reader["IDMUNICIPIONAC"].ToString());

            if (Helpers.HasColumn(reader, "IDMUNICIPIORES") && reader["IDMUNICIPIORES"] != DBNull.Value)
                entity.IDMUNICIPIORES = int.Parse(reader["IDMUNICIPIORES"].ToString());

            if (Helpers.HasColumn(reader, "IDCOLONIARES") && reader["IDCOLONIARES"] != DBNull.Value)
                entity.IDCOLONIARES = int.Parse(reader["IDCOLONIARES"].ToString());

            if (Helpers.HasColumn(reader, "IDESTADONAC") && reader["IDESTADONAC"] != DBNull.Value)
                entity.IDESTADONAC = int.Parse(reader["IDESTADONAC"].ToString());

            if (Helpers.HasColumn(reader, "IDESTADORES") && reader["IDESTADORES"] != DBNull.Value)
                entity.IDESTADORES = int.Parse(reader["IDESTADORES"].ToString());

            if (Helpers.HasColumn(reader, "IDOCUPACION") && reader["IDOCUPACION"] != DBNull.Value)
                entity.IDOCUPACION = int.Parse(reader["IDOCUPACION"].ToString());

            if (Helpers.HasColumn(reader, "IDESCOLARIDAD") && reader["IDESCOLARIDAD"] != DBNull.Value)
                entity.IDESCOLARIDAD = int.Parse(reader["IDESCOLARIDAD"].ToString());

            // Dates also go through text: the value's ToString and DateTime.Parse both use the
            // current thread culture, so the round trip relies on both running under the same
            // culture settings.
            if (Helpers.HasColumn(reader, "FECHAREG") && reader["FECHAREG"] != DBNull.Value)
                entity.FECHAREG = DateTime.Parse(reader["FECHAREG"].ToString());

            if (Helpers.HasColumn(reader, "FECHANAC") && reader["FECHANAC"] != DBNull.Value)
                entity.FECHANAC = DateTime.Parse(reader["FECHANAC"].ToString());

            if (Helpers.HasColumn(reader, "FECHAULTACT") && reader["FECHAULTACT"] != DBNull.Value)
                entity.FECHAULTACT = DateTime.Parse(reader["FECHAULTACT"].ToString());

            // Text columns are copied with ToString, so a stored empty string arrives as an empty
            // string; only NULL leaves the property unassigned.
            if (Helpers.HasColumn(reader, "NOMBREHC") && reader["NOMBREHC"] != DBNull.Value)
                entity.NOMBREHC = reader["NOMBREHC"].ToString();

            // int.Parse throws FormatException when the text is not an integer, and that exception
            // ends the whole Get or GetAll call rather than skipping the field.
            if (Helpers.HasColumn(reader, "GENERO") && reader["GENERO"] != DBNull.Value)
                entity.GENERO = int.Parse(reader["GENERO"].ToString());

            if (Helpers.HasColumn(reader, "ESTADOCIVIL") && reader["ESTADOCIVIL"] != DBNull.Value)
                entity.ESTADOCIVIL = int.Parse(reader["ESTADOCIVIL"].ToString());

            if (Helpers.HasColumn(reader, "NOMBREPAPA") && reader["NOMBREPAPA"] != DBNull.Value)
                entity.NOMBREPAPA = reader["NOMBREPAPA"].ToString();

            if (Helpers.HasColumn(reader, "NOMBREMAMA") && reader["NOMBREMAMA"] != DBNull.Value)
                entity.NOMBREMAMA = reader["NOMBREMAMA"].ToString();

            if (Helpers.HasColumn(reader, "NOMBREMAMA") && reader["NOMBREMAMA"] != DBNull.Value)
                entity.NOMBREMAMA = reader["NOMBREMAMA"].ToString();

            if (Helpers.HasColumn(reader, "NOMBREPAREJA") && reader["NOMBREPAREJA"] != DBNull.Value)
                entity.NOMBREPAREJA = reader["NOMBREPAREJA"].ToString();

            if (Helpers.HasColumn(reader, "PAISNAC") && reader["PAISNAC"] != DBNull.Value)
                entity.PAISNAC = reader["PAISNAC"].ToString();

            if (Helpers.HasColumn(reader, "PAISRES") && reader["PAISRES"] != DBNull.Value)
                entity.PAISRES = reader["PAISRES"].ToString();

            if (Helpers.HasColumn(reader, "DOMICILIORES") && reader["DOMICILIORES"] != DBNull.Value)
                entity.DOMICILIORES = reader["DOMICILIORES"].ToString();

            if (Helpers.HasColumn(reader, "CPRES") && reader["CPRES"] != DBNull.Value)
                entity.CPRES = reader["CPRES"].ToString();

            if (Helpers.HasColumn(reader, "TELEFONOHC") && reader["TELEFONOHC"] != DBNull.Value)
                entity.TELEFONOHC = reader["TELEFONOHC"].ToString();

            if (Helpers.HasColumn(reader, "CELULARHC") && reader["CELULARHC"] != DBNull.Value)
                entity.CELULARHC = reader["CELULARHC"].ToString();

            if (Helpers.HasColumn(reader, "EMAILHC") && reader["EMAILHC"] != DBNull.Value)
                entity.EMAILHC = reader["EMAILHC"].ToString();

            if (Helpers.HasColumn(reader, "CARDIOLOGICO") && reader["CARDIOLOGICO"] != DBNull.Value)
                entity.CARDIOLOGICO = reader["CARDIOLOGICO"].ToString();

            // Each ACT companion is parsed as an int separately from its text partner, so one can
            // be assigned while the other stays unassigned.
            if (Helpers.HasColumn(reader, "CARDIOLOGICOACT") && reader["CARDIOLOGICOACT"] != DBNull.Value)
                entity.CARDIOLOGICOACT = int.Parse(reader["CARDIOLOGICOACT"].ToString());

            if (Helpers.HasColumn(reader, "NEOPLASICO") && reader["NEOPLASICO"] != DBNull.Value)
                entity.NEOPLASICO = reader["NEOPLASICO"].ToString();

            if (Helpers.HasColumn(reader, "NEOPLASICOACT") && reader["NEOPLASICOACT"] != DBNull.Value)
                entity.NEOPLASICOACT = int.Parse(reader["NEOPLASICOACT"].ToString());

            if (Helpers.HasColumn(reader, "ENDOCRINO") && reader["ENDOCRINO"] != DBNull.Value)
                entity.ENDOCRINO = reader["ENDOCRINO"].ToString();

            if (Helpers.HasColumn(reader, "ENDOCRINOACT") && reader["ENDOCRINOACT"] != DBNull.Value)
                entity.ENDOCRINOACT = int.Parse(reader["ENDOCRINOACT"].ToString());

            if (Helpers.HasColumn(reader, "OTRO") && reader["OTRO"] != DBNull.Value)
                entity.OTRO = reader["OTRO"].ToString();

            if (Helpers.HasColumn(reader, "OTROACT") && reader["OTROACT"] != DBNull.Value)
                entity.OTROACT = int.Parse(reader["OTROACT"].ToString());

            if (Helpers.HasColumn(reader, "ALIMENTACION") && reader["ALIMENTACION"] != DBNull.Value)
                entity.ALIMENTACION = reader["ALIMENTACION"].ToString();

            if (Helpers.HasColumn(reader, "CASA") && reader["CASA"] != DBNull.Value)
                entity.CASA = reader["CASA"].ToString();

            // PROPIA, NOCUARTOS and NOHABITANTES are parsed as ints; int.Parse accepts a leading
            // sign, so a stored -1 maps to -1.
            if (Helpers.HasColumn(reader, "PROPIA") && reader["PROPIA"] != DBNull.Value)
                entity.PROPIA = int.Parse(reader["PROPIA"].ToString());

            if (Helpers.HasColumn(reader, "NOCUARTOS") && reader["NOCUARTOS"] != DBNull.Value)
                entity.NOCUARTOS = int.Parse(reader["NOCUARTOS"].ToString());

            if (Helpers.HasColumn(reader, "NOHABITANTES") && reader["NOHABITANTES"] != DBNull.Value)
                entity.NOHABITANTES = int.Parse(reader["NOHABITANTES"].ToString());

            if (Helpers.HasColumn(reader, "SERVICIOS") && reader["SERVICIOS"] != DBNull.Value)
                entity.SERVICIOS = reader["SERVICIOS"].ToString();

            if (Helpers.HasColumn(reader, "ZOONOSIS") && reader["ZOONOSIS"] != DBNull.Value)
                entity.ZOONOSIS = int.Parse(reader["ZOONOSIS"].ToString());

            if (Helpers.HasColumn(reader, "COMBE") && reader["COMBE"] != DBNull.Value)
                entity.COMBE = int.Parse(reader["COMBE"].ToString());

            if (Helpers.HasColumn(reader, "TOXICOMANIAS") && reader["TOXICOMANIAS"] != DBNull.Value)
                entity.TOXICOMANIAS = reader["TOXICOMANIAS"].ToString();

            if (Helpers.HasColumn(reader, "TOXICOMANIASACT") && reader["TOXICOMANIASACT"] != DBNull.Value)
                entity.TOXICOMANIASACT = int.Parse(reader["TOXICOMANIASACT"].ToString());

            if (Helpers.HasColumn(reader, "ALCOHOLISMO") && reader["ALCOHOLISMO"] != DBNull.Value)
                entity.ALCOHOLISMO = reader["ALCOHOLISMO"].ToString();

            if (Helpers.HasColumn(reader, "ALCOHOLISMOACT") && reader["ALCOHOLISMOACT"] != DBNull.Value)
                entity.ALCOHOLISMOACT = int.Parse(reader["ALCOHOLISMOACT"].ToString());

            if (Helpers.HasColumn(reader, "TABAQUISMO") && reader["TABAQUISMO"] != DBNull.Value)
                entity.TABAQUISMO = reader["TABAQUISMO"].ToString();

            if (Helpers.HasColumn(reader, "TABAQUISMOACT") && reader["TABAQUISMOACT"] != DBNull.Value)
                entity.TABAQUISMOACT = int.Parse(reader["TABAQUISMOACT"].ToString());

            // ESQUEMAVACUNACION is read as an int, matching the HasValue handling it gets in
            // ToSql.
            if (Helpers.HasColumn(reader, "ESQUEMAVACUNACION") && reader["ESQUEMAVACUNACION"] != DBNull.Value)
                entity.ESQUEMAVACUNACION = int.Parse(reader["ESQUEMAVACUNACION"].ToString());

            if (Helpers.HasColumn(reader, "ENFERINFANCIA") && reader["ENFERINFANCIA"] != DBNull.Value)
                entity.ENFERINFANCIA = reader["ENFERINFANCIA"].ToString();

            if (Helpers.HasColumn(reader, "ENFERINFANCIAACT") && reader["ENFERINFANCIAACT"] != DBNull.Value)
                entity.ENFERINFANCIAACT = int.Parse(reader["ENFERINFANCIAACT"].ToString());

            if (Helpers.HasColumn(reader, "QUIRURGICOS") && reader["QUIRURGICOS"] != DBNull.Value)
                entity.QUIRURGICOS = reader["QUIRURGICOS"].ToString();

            if (Helpers.HasColumn(reader, "QUIRURGICOSACT") && reader["QUIRURGICOSACT"] != DBNull.Value)
                entity.QUIRURGICOSACT = int.Parse(reader["QUIRURGICOSACT"].ToString());

            if (Helpers.HasColumn(reader, "CRONICODEGERA") && reader["CRONICODEGERA"] != DBNull.Value)
                entity.CRONICODEGERA = reader["CRONICODEGERA"].ToString();

            if (Helpers.HasColumn(reader, "CRONICODEGERAACT") && reader["CRONICODEGERAACT"] != DBNull.Value)
                entity.CRONICODEGERAACT = int.Parse(reader["CRONICODEGERAACT"].ToString());

            if (Helpers.HasColumn(reader, "ALERGICO") && reader["ALERGICO"] != DBNull.Value)
                entity.ALERGICO = reader["ALERGICO"].ToString();

            if (Helpers.HasColumn(reader, "ALERGICOACT") && reader["ALERGICOACT"] != DBNull.Value)
                entity.ALERGICOACT = int.Parse(reader["ALERGICOACT"].ToString());

            if (Helpers.HasColumn(reader, "TRAUMATICO") && reader["TRAUMATICO"] != DBNull.Value)
                entity.TRAUMATICO = reader["TRAUMATICO"].ToString();

            if (Helpers.HasColumn(reader, "TRAUMATICOACT") && reader["TRAUMATICOACT"] != DBNull.Value)
                entity.TRAUMATICOACT = int.Parse(reader["TRAUMATICOACT"].ToString());

            if (Helpers.HasColumn(reader, "MENARCA") && reader["MENARCA"] != DBNull.Value)
                entity.MENARCA = reader["MENARCA"].ToString();

            if (Helpers.HasColumn(reader, "MERITMO") && reader["MERITMO"] != DBNull.Value)
                entity.MERITMO = reader["MERITMO"].ToString();

            if (Helpers.HasColumn(reader, "IVSA") && reader["IVSA"] != DBNull.Value)
                entity.IVSA = reader["IVSA"].ToString();

            // NPS is parsed as an int, unlike the three text columns just before it.
            if (Helpers.HasColumn(reader, "NPS") && reader["NPS"] != DBNull.Value)
                entity.NPS = int.Parse(reader["NPS"].ToString());

            // GESTAS through EMBARAZOMULTIPLE are all parsed as ints in the same way.
            if (Helpers.HasColumn(reader, "GESTAS") && reader["GESTAS"] != DBNull.Value)
                entity.GESTAS = int.Parse(reader["GESTAS"].ToString());

            if (Helpers.HasColumn(reader, "PARTOS") && reader["PARTOS"] != DBNull.Value)
                entity.PARTOS = int.Parse(reader["PARTOS"].ToString());

            if (Helpers.HasColumn(reader, "CESAREAS") && reader["CESAREAS"] != DBNull.Value)
                entity.CESAREAS = int.Parse(reader["CESAREAS"].ToString());

            if (Helpers.HasColumn(reader, "ABORTOS") && reader["ABORTOS"] != DBNull.Value)
                entity.ABORTOS = int.Parse(reader["ABORTOS"].ToString());

            if (Helpers.HasColumn(reader, "HIJOSVIVOS") && reader["HIJOSVIVOS"] != DBNull.Value)
                entity.HIJOSVIVOS = int.Parse(reader["HIJOSVIVOS"].ToString());

            if (Helpers.HasColumn(reader, "PARTOPRE") && reader["PARTOPRE"] != DBNull.Value)
                entity.PARTOPRE = int.Parse(reader["PARTOPRE"].ToString());

            if (Helpers.HasColumn(reader, "MUERTEPERI") && reader["MUERTEPERI"] != DBNull.Value)
                entity.MUERTEPERI = int.Parse(reader["MUERTEPERI"].ToString());

            if (Helpers.HasColumn(reader, "EMBARAZOMULTIPLE") && reader["EMBARAZOMULTIPLE"] != DBNull.Value)
                entity.EMBARAZOMULTIPLE = int.Parse(reader["EMBARAZOMULTIPLE"].ToString());

            // FUR, FPP, FUP, FUA and FUDOC use the same text round trip as FECHAREG.
            if (Helpers.HasColumn(reader, "FUR") && reader["FUR"] != DBNull.Value)
                entity.FUR = DateTime.Parse(reader["FUR"].ToString());

            if (Helpers.HasColumn(reader, "FPP") && reader["FPP"] != DBNull.Value)
                entity.FPP = DateTime.Parse(reader["FPP"].ToString());

            if (Helpers.HasColumn(reader, "FUP") && reader["FUP"] != DBNull.Value)
                entity.FUP = DateTime.Parse(reader["FUP"].ToString());

            if (Helpers.HasColumn(reader, "FUA") && reader["FUA"] != DBNull.Value)
                entity.FUA = DateTime.Parse(reader["FUA"].ToString());

            if (Helpers.HasColumn(reader, "FUDOC") && reader["FUDOC"] != DBNull.Value)
                entity.FUDOC = DateTime.Parse(reader["FUDOC"].ToString());

            if (Helpers.HasColumn(reader, "DIGESTIVO") && reader["DIGESTIVO"] != DBNull.Value)
                entity.DIGESTIVO = reader["DIGESTIVO"].ToString();

            // RESPIRATORIO and the later pairs map their text and ACT values the same way as the
            // pairs above.
            if (Helpers.HasColumn(reader, "RESPIRATORIO") && reader["RESPIRATORIO"] != DBNull.Value)
                entity.RESPIRATORIO = reader["RESPIRATORIO"].ToString();

            if (Helpers.HasColumn(reader, "RESPIRATORIOACT") && reader["RESPIRATORIOACT"] != DBNull.Value)
                entity.RESPIRATORIOACT = int.Parse(reader["RESPIRATORIOACT"].ToString());

            if (Helpers.HasColumn(reader, "CARDIO") && reader["CARDIO"] != DBNull.Value)
                entity.CARDIO = reader["CARDIO"].ToString();

            if (Helpers.HasColumn(reader, "CARDIOACT") && reader["CARDIOACT"] != DBNull.Value)
                entity.CARDIOACT = int.Parse(reader["CARDIOACT"].ToString());

            if (Helpers.HasColumn(reader, "GENITOURINARIO") && reader["GENITOURINARIO"] != DBNull.Value)
                entity.GENITOURINARIO = reader["GENITOURINARIO"].ToString();

            if (Helpers.HasColumn(reader, "GENITOURINARIOACT") && reader["GENITOURINARIOACT"] != DBNull.Value)
                entity.GENITOURINARIOACT = int.Parse(reader["GENITOURINARIOACT"].ToString());

            if (Helpers.HasColumn(reader, "NERVIOSO") && reader["NERVIOSO"] != DBNull.Value)
                entity.NERVIOSO = reader["NERVIOSO"].ToString();

            if (Helpers.HasColumn(reader, "NERVIOSOACT") && reader["NERVIOSOACT"] != DBNull.Value)
                entity.NERVIOSOACT = int.Parse(reader["NERVIOSOACT"].ToString());

            if (Helpers.HasColumn(reader, "MUSCULO") && reader["MUSCULO"] != DBNull.Value)
                entity.MUSCULO = reader["MUSCULO"].ToString();

            if (Helpers.HasColumn(reader, "MUSCULOACT") && reader["MUSCULOACT"] != DBNull.Value)
                entity.MUSCULOACT = int.Parse(reader["MUSCULOACT"].ToString());

            if (Helpers.HasColumn(reader, "LINFO") && reader["LINFO"] != DBNull.Value)
                entity.LINFO = reader["LINFO"].ToString();

            if (Helpers.HasColumn(reader, "LINFOACT") && reader["LINFOACT"] != DBNull.Value)
                entity.LINFOACT = int.Parse(reader["LINFOACT"].ToString());

            // GRUPOSAN is the last mapped column; a column added to the SELECT lists also needs a
            // guarded step here, or its value is read from the database but never reaches the
            // entity.
            if (Helpers.HasColumn(reader, "GRUPOSAN") && reader["GRUPOSAN"] != DBNull.Value)
                entity.GRUPOSAN = int.Parse(reader["GRUPOSAN"].ToString());

            // The entity is returned even when every column was NULL, so a null result from Get
            // only ever comes from the absence of a row, not from an empty one.
            return entity;
        }
		
		#endregion //Utils
    }
}
