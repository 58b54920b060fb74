/*
 * Reads and writes rows of TBACATTE, which has an IDCATTE key and 19 data columns, using a fresh
 * SqlConnection for every call. Get and GetAll select the same column list and map each row
 * through ToEntity by column name. Insert and Update share ToSql, which adds one parameter per
 * data column, so both statements depend on it naming exactly the parameters their SQL text uses.
 * A column added to the table has to be added to both SELECT strings, the INSERT and UPDATE texts,
 * ToSql and ToEntity together. Otherwise the server rejects an undeclared parameter, or a value is
 * silently left out.
 */
using TELTELIN.CapaDatos.Entities;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class CatteSql
    {
        /// <summary>
        /// Returns null when no row has the given id. With several matches each row overwrites p
        /// and the last one read is returned.
        /// </summary>
        public static Catte Get(int id, string connString)
        {
            Catte p = null;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string qryString = string.Empty;

                    // ToEntity looks columns up by name, so the order of this list does not
                    // matter, but each name must match one of its checks for the value to reach
                    // the entity.
                    qryString = "SELECT IDCATTE, IDPRODUCTOTE, NOMBRE, REFERENCIA1, REFERENCIA2, REFERENCIA3, TAMREF1, TAMREF2, TAMREF3, INFO1, INFO2, INFO3, PRIORIDAD, CARGOADICIONALCLIENTE, MONTO, COMISIONCLIENTE, IDCATEGORIA, INFOLEGAL, IDPROVEEDORTE, CARRIER FROM TBACATTE WHERE IDCATTE = @IDCATTE";

                    SqlCommand qry = new SqlCommand(qryString, conn);
                    qry.Parameters.AddWithValue("@IDCATTE", id);
                    conn.Open();

                    SqlDataReader reader = qry.ExecuteReader();

                    while (reader.Read())
                    {
                        p = ToEntity(reader);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return p;
        }

        /// <summary>
        /// Returns an empty list rather than null for an empty table. With no ORDER BY, the order
        /// is whatever the server returns.
        /// </summary>
        public static List<Catte> GetAll(string connString)
        {
            List<Catte> p = new List<Catte>();

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string qryString = string.Empty;

                    qryString = "SELECT IDCATTE, IDPRODUCTOTE, NOMBRE, REFERENCIA1, REFERENCIA2, REFERENCIA3, TAMREF1, TAMREF2, TAMREF3, INFO1, INFO2, INFO3, PRIORIDAD, CARGOADICIONALCLIENTE, MONTO, COMISIONCLIENTE, IDCATEGORIA, INFOLEGAL, IDPROVEEDORTE, CARRIER FROM TBACATTE";

                    SqlCommand qry = new SqlCommand(qryString, conn);
                    conn.Open();

                    SqlDataReader reader = qry.ExecuteReader();

                    while (reader.Read())
                    {
                        p.Add(ToEntity(reader));
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return p;
        }

        /// <summary>
        /// Returns the IDCATTE the database generated, read from SCOPE_IDENTITY() in the same
        /// batch. IDCATTE is not in the column list, so whatever the item holds there is ignored.
        /// </summary>
        public static int Insert(Catte item, string connString)
        {
            int id = 0;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("INSERT TBACATTE(IDPRODUCTOTE, NOMBRE, REFERENCIA1, REFERENCIA2, REFERENCIA3, TAMREF1, TAMREF2, TAMREF3, INFO1, INFO2, INFO3, PRIORIDAD, CARGOADICIONALCLIENTE, MONTO, COMISIONCLIENTE, IDCATEGORIA, INFOLEGAL, IDPROVEEDORTE, CARRIER) VALUES(@IDPRODUCTOTE, @NOMBRE, @REFERENCIA1, @REFERENCIA2, @REFERENCIA3, @TAMREF1, @TAMREF2, @TAMREF3, @INFO1, @INFO2, @INFO3, @PRIORIDAD, @CARGOADICIONALCLIENTE, @MONTO, @COMISIONCLIENTE, @IDCATEGORIA, @INFOLEGAL, @IDPROVEEDORTE, @CARRIER); SELECT SCOPE_IDENTITY()", conn);

                    ToSql(item, ref qry);
                    conn.Open();

                    id = Convert.ToInt32(qry.ExecuteScalar());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return id;
        }

        /// <summary>
        /// Returns the number of rows affected, not an id. A result
        /// of 0 means no row had that IDCATTE.
        /// </summary>
        public static int Update(Catte item, string connString)
        {
            int filasAfectadas = 0;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // The SET list names every data column, so each one is overwritten. A null, or
                    // for strings an empty, field in item clears the stored value to NULL instead
                    // of keeping it. The WHERE on IDCATTE limits the change to that row.
                    SqlCommand qry = new SqlCommand("UPDATE TBACATTE SET IDPRODUCTOTE = @IDPRODUCTOTE, " +
                                                                                                 " NOMBRE = @NOMBRE," +
                                                                                                 " REFERENCIA1 = @REFERENCIA1," +
                                                                                                 " REFERENCIA2 = @REFERENCIA2," +
                                                                                                 " REFERENCIA3 = @REFERENCIA3," +
                                                                                                 " TAMREF1=@TAMREF1," +
                                                                                                 " TAMREF2=@TAMREF2," +
                                                                                                 " TAMREF3=@TAMREF3," +
                                                                                                 " INFO1=@INFO1," +
                                                                                                 " INFO2=@INFO2," +
                                                                                                 " INFO3=@INFO3," +
                                                                                                 " PRIORIDAD=@PRIORIDAD," +
                                                                                                 " CARGOADICIONALCLIENTE=@CARGOADICIONALCLIENTE," +
                                                                                                 " MONTO=@MONTO," +
                                                                                                 " COMISIONCLIENTE=@COMISIONCLIENTE," +
                                                                                                 " IDCATEGORIA=@IDCATEGORIA," +
                                                                                                 " INFOLEGAL=@INFOLEGAL," +
                                                                                                 " IDPROVEEDORTE=@IDPROVEEDORTE," +
                                                                                                 " CARRIER=@CARRIER" +
                                                                                                 " WHERE IDCATTE = @IDCATTE; ", conn);

                    // The key is bound here because ToSql adds only the 19 data columns. SqlClient
                    // matches parameters by name, so it can come first.
                    qry.Parameters.AddWithValue("@IDCATTE", item.IDCATTE);
                    ToSql(item, ref qry);
                    conn.Open();

                    filasAfectadas = qry.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return filasAfectadas;
        }

        /// <summary>
        /// String fields are tested with IsNullOrEmpty, so both null and "" are written as NULL. An
        /// item saved with NOMBRE = "" and read back comes out with NOMBRE left unset by ToEntity
        /// rather than "".
        /// </summary>
        private static void ToSql(Catte item, ref SqlCommand qry)
        {

            if (!string.IsNullOrEmpty(item.IDPRODUCTOTE))
                qry.Parameters.AddWithValue("@IDPRODUCTOTE", item.IDPRODUCTOTE);
            else
                qry.Parameters.AddWithValue("@IDPRODUCTOTE", DBNull.Value);

            if (!string.IsNullOrEmpty(item.NOMBRE))
                qry.Parameters.AddWithValue("@NOMBRE", item.NOMBRE);
            else
                qry.Parameters.AddWithValue("@NOMBRE", DBNull.Value);

            if (!string.IsNullOrEmpty(item.REFERENCIA1))
                qry.Parameters.AddWithValue("@REFERENCIA1", item.REFERENCIA1);
            else
                qry.Parameters.AddWithValue("@REFERENCIA1", DBNull.Value);

            if (!string.IsNullOrEmpty(item.REFERENCIA2))
                qry.Parameters.AddWithValue("@REFERENCIA2", item.REFERENCIA2);
            else
                qry.Parameters.AddWithValue("@REFERENCIA2", DBNull.Value);

            if (!string.IsNullOrEmpty(item.REFERENCIA3))
                qry.Parameters.AddWithValue("@REFERENCIA3", item.REFERENCIA3);
            else
                qry.Parameters.AddWithValue("@REFERENCIA3", DBNull.Value);

            // TAMREF1 to TAMREF3, PRIORIDAD, the three amounts, IDCATEGORIA and IDPROVEEDORTE are
            // only compared with null. A null becomes DBNull.Value, while any other value, zero
            // included, is passed as it is.
            if (item.TAMREF1 != null)
                qry.Parameters.AddWithValue("@TAMREF1", item.TAMREF1);
            else
                qry.Parameters.AddWithValue("@TAMREF1", DBNull.Value);

            if (item.TAMREF2 != null)
                qry.Parameters.AddWithValue("@TAMREF2", item.TAMREF2);
            else
                qry.Parameters.AddWithValue("@TAMREF2", DBNull.Value);

            if (item.TAMREF3 != null)
                qry.Parameters.AddWithValue("@TAMREF3", item.TAMREF3);
            else
                qry.Parameters.AddWithValue("@TAMREF3", DBNull.Value);

            // INFO1 to INFO3, INFOLEGAL and CARRIER follow the same string rule as NOMBRE: empty
            // text is stored as NULL.
            if (!string.IsNullOrEmpty(item.INFO1))
                qry.Parameters.AddWithValue("@INFO1", item.INFO1);
            else
                qry.Parameters.AddWithValue("@INFO1", DBNull.Value);

            if (!string.IsNullOrEmpty(item.INFO2))
                qry.Parameters.AddWithValue("@INFO2", item.INFO2);
            else
                qry.Parameters.AddWithValue("@INFO2", DBNull.Value);

            if (!string.IsNullOrEmpty(item.INFO3))
                qry.Parameters.AddWithValue("@INFO3", item.INFO3);
            else
                qry.Parameters.AddWithValue("@INFO3", DBNull.Value);

            if (item.PRIORIDAD != null)
                qry.Parameters.AddWithValue("@PRIORIDAD", item.PRIORIDAD);
            else
                qry.Parameters.AddWithValue("@PRIORIDAD", DBNull.Value);

            if (item.CARGOADICIONALCLIENTE != null)
                qry.Parameters.AddWithValue("@CARGOADICIONALCLIENTE", item.CARGOADICIONALCLIENTE);
            else
                qry.Parameters.AddWithValue("@CARGOADICIONALCLIENTE", DBNull.Value);

            if (item.MONTO != null)
                qry.Parameters.AddWithValue("@MONTO", item.MONTO);
            else
                qry.Parameters.AddWithValue("@MONTO", DBNull.Value);

            if (item.COMISIONCLIENTE != null)
                qry.Parameters.AddWithValue("@COMISIONCLIENTE", item.COMISIONCLIENTE);
            else
                qry.Parameters.AddWithValue("@COMISIONCLIENTE", DBNull.Value);

            if (item.IDCATEGORIA != null)
                qry.Parameters.AddWithValue("@IDCATEGORIA", item.IDCATEGORIA);
            else
                qry.Parameters.AddWithValue("@IDCATEGORIA", DBNull.Value);

            if (!string.IsNullOrEmpty(item.INFOLEGAL))
                qry.Parameters.AddWithValue("@INFOLEGAL", item.INFOLEGAL);
            else
                qry.Parameters.AddWithValue("@INFOLEGAL", DBNull.Value);

            if (item.IDPROVEEDORTE != null)
                qry.Parameters.AddWithValue("@IDPROVEEDORTE", item.IDPROVEEDORTE);
            else
                qry.Parameters.AddWithValue("@IDPROVEEDORTE", DBNull.Value);

            if (!string.IsNullOrEmpty(item.CARRIER))
                qry.Parameters.AddWithValue("@CARRIER", item.CARRIER);
            else
                qry.Parameters.AddWithValue("@CARRIER", DBNull.Value);
        }

        /// <summary>
        /// Convert from database to entity
        /// </summary>
        private static Catte ToEntity(SqlDataReader reader)
        {
            // Each property is set only when Helpers.HasColumn passes for its column and the value
            // is not DBNull. Otherwise the property keeps whatever new Catte() gave it, which is
            // how a NULL column shows up on the entity.
            Catte p = new Catte();

            if (Helpers.HasColumn(reader, "IDCATTE") && reader["IDCATTE"] != DBNull.Value)
                p.IDCATTE = int.Parse(reader["IDCATTE"].ToString());

            // Text columns are copied with ToString, so they arrive as the text form of whatever
            // the reader returns.
            if (Helpers.HasColumn(reader, "IDPRODUCTOTE") && reader["IDPRODUCTOTE"] != DBNull.Value)
                p.IDPRODUCTOTE = reader["IDPRODUCTOTE"].ToString();

            if (Helpers.HasColumn(reader, "NOMBRE") && reader["NOMBRE"] != DBNull.Value)
                p.NOMBRE = reader["NOMBRE"].ToString();

            if (Helpers.HasColumn(reader, "REFERENCIA1") && reader["REFERENCIA1"] != DBNull.Value)
                p.REFERENCIA1 = reader["REFERENCIA1"].ToString();

            if (Helpers.HasColumn(reader, "REFERENCIA2") && reader["REFERENCIA2"] != DBNull.Value)
                p.REFERENCIA2 = reader["REFERENCIA2"].ToString();

            if (Helpers.HasColumn(reader, "REFERENCIA3") && reader["REFERENCIA3"] != DBNull.Value)
                p.REFERENCIA3 = reader["REFERENCIA3"].ToString();

            // Integer columns are read by formatting the value with ToString and parsing it back:
            // a stored 250 becomes "250" and then 250. Text that is not a whole number makes
            // int.Parse throw, and the whole Get or GetAll call fails.
            if (Helpers.HasColumn(reader, "TAMREF1") && reader["TAMREF1"] != DBNull.Value)
                p.TAMREF1 = int.Parse(reader["TAMREF1"].ToString());

            if (Helpers.HasColumn(reader, "TAMREF2") && reader["TAMREF2"] != DBNull.Value)
                p.TAMREF2 = int.Parse(reader["TAMREF2"].ToString());

            if (Helpers.HasColumn(reader, "TAMREF3") && reader["TAMREF3"] != DBNull.Value)
                p.TAMREF3 = int.Parse(reader["TAMREF3"].ToString());

            if (Helpers.HasColumn(reader, "INFO1") && reader["INFO1"] != DBNull.Value)
                p.INFO1 = reader["INFO1"].ToString();

            if (Helpers.HasColumn(reader, "INFO2") && reader["INFO2"] != DBNull.Value)
                p.INFO2 = reader["INFO2"].ToString();

            if (Helpers.HasColumn(reader, "INFO3") && reader["INFO3"] != DBNull.Value)
                p.INFO3 = reader["INFO3"].ToString();

            if (Helpers.HasColumn(reader, "PRIORIDAD") && reader["PRIORIDAD"] != DBNull.Value)
                p.PRIORIDAD = int.Parse(reader["PRIORIDAD"].ToString());

            // Both ToString and float.Parse use the current culture, so the decimal separator they
            // use matches. A float keeps about seven significant digits, so a stored 1234.56789
            // comes back as roughly 1234.568. MONTO and COMISIONCLIENTE go through the same
            // conversion.
            if (Helpers.HasColumn(reader, "CARGOADICIONALCLIENTE") && reader["CARGOADICIONALCLIENTE"] != DBNull.Value)
                p.CARGOADICIONALCLIENTE = float.Parse(reader["CARGOADICIONALCLIENTE"].ToString());

            if (Helpers.HasColumn(reader, "MONTO") && reader["MONTO"] != DBNull.Value)
                p.MONTO = float.Parse(reader["MONTO"].ToString());

            if (Helpers.HasColumn(reader, "COMISIONCLIENTE") && reader["COMISIONCLIENTE"] != DBNull.Value)
                p.COMISIONCLIENTE = float.Parse(reader["COMISIONCLIENTE"].ToString());

            if (Helpers.HasColumn(reader, "IDCATEGORIA") && reader["IDCATEGORIA"] != DBNull.Value)
                p.IDCATEGORIA = int.Parse(reader["IDCATEGORIA"].ToString());

            if (Helpers.HasColumn(reader, "INFOLEGAL") && reader["INFOLEGAL"] != DBNull.Value)
                p.INFOLEGAL = reader["INFOLEGAL"].ToString();

            // short.Parse accepts only -32768 to 32767, so a stored 40000 throws OverflowException
            // and the Get or GetAll that read it fails.
            if (Helpers.HasColumn(reader, "IDPROVEEDORTE") && reader["IDPROVEEDORTE"] != DBNull.Value)
                p.IDPROVEEDORTE = short.Parse(reader["IDPROVEEDORTE"].ToString());

            if (Helpers.HasColumn(reader, "CARRIER") && reader["CARRIER"] != DBNull.Value)
                p.CARRIER = reader["CARRIER"].ToString();

            return p;
        }
    }
}
