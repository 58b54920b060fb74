/*
 * Reads and writes rows of the TBAEMPRESA table through SqlClient. Each public method takes a
 * connection string, then opens, uses and closes its own connection, so calls share no state and
 * none of them joins a transaction with another. Get and GetAll run a SELECT and turn each row
 * into an Empresa through ToEntity. Insert and Update bind the entity's values through ToSql and
 * return the new key or the count of changed rows. ToSql and ToEntity are the only places that map
 * columns, so the column lists in the four SQL texts must stay in step with them.
 */
namespace TELTELIN.CapaDatos.ProviderSql
{
    using System;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using Entities;

    /// <summary>
    /// Holds only static methods and no fields, so it needs no instance and every call must be
    /// given the connection string.
    /// </summary>
    public class EmpresaSql
    {
        /// <summary>
        /// Returns the Empresa whose IDEMPRESA equals id, or null when no row matches. The reader
        /// is looped to its end and each row overwrites qryEntity, so if several rows came back the
        /// last one read would be returned.
        /// </summary>
        public static Empresa Get(int id, string connString)
        {
            Empresa qryEntity = null; //Retorno
            try
            {

                // The using block closes the connection when the block ends, both after a normal
                // return and when opening, querying or mapping throws.
                using (SqlConnection sqlConn = new SqlConnection(connString))
                {
                    string sql = string.Empty;
                    sql = "SELECT IDEMPRESA, NOMBRE, NOMBREBD, OBSERVACIONES, VERSIONBD, IDSUCURSAL, ULTACTPROD, ULTACTGRUPO, ULTACTMARCA, ULTACTMODELO, ULTACTTALLA, ULTACTCOLOR FROM TBAEMPRESA WHERE IDEMPRESA = @IDEMPRESA";
                    SqlCommand qry = new SqlCommand(sql, sqlConn);
                    // The id is sent as a typed parameter and is not spliced into the SQL text, so
                    // the statement text stays the same for every id.
                    qry.Parameters.AddWithValue("@IDEMPRESA", id);


                    //Open the connection
                    sqlConn.Open();
                    SqlDataReader reader = qry.ExecuteReader();
                    while (reader.Read())
                    {
                        //Poblar
                        qryEntity = ToEntity(reader);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is passed on to the caller and nothing is logged or swallowed, so
                // the return below is reached only when the whole read succeeded.
                throw (ex);
            }

            return qryEntity;
        }

        /// <summary>
        /// Returns every TBAEMPRESA row in the order the server sends them, since the SELECT has
        /// neither ORDER BY nor WHERE. An empty table gives an empty list, not null.
        /// </summary>
        public static List<Empresa> GetAll(string connString)
        {
            List<Empresa> qryEntities = new List<Empresa>(); //Retorno
            try
            {

                using (SqlConnection sqlConn = new SqlConnection(connString))
                {
                    string sql = string.Empty;
                    sql = "SELECT IDEMPRESA, NOMBRE, NOMBREBD, OBSERVACIONES, VERSIONBD, IDSUCURSAL, ULTACTPROD, ULTACTGRUPO, ULTACTMARCA, ULTACTMODELO, ULTACTTALLA, ULTACTCOLOR FROM TBAEMPRESA";
                    SqlCommand qry = new SqlCommand(sql, sqlConn);


                    //Open the connection
                    sqlConn.Open();
                    SqlDataReader reader = qry.ExecuteReader();
                    while (reader.Read())
                    {
                        //Poblar
                        qryEntities.Add(ToEntity(reader));
                    }
                }
            }
            catch (Exception ex)
            {
                throw (ex);
            }

            return qryEntities;
        }

        /// <summary>
        /// Inserts item without IDEMPRESA, which the table generates, and returns the new key; any
        /// IDEMPRESA already set on item is ignored. SCOPE_IDENTITY gives the identity made by this
        /// INSERT in the same scope, and SqlClient returns it as a decimal, hence Convert.ToInt32.
        /// </summary>
        public static int Insert(Empresa item, string connString)
        {
            int resultado = 0;
            try
            {

                using (SqlConnection sqlConn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("INSERT TBAEMPRESA(NOMBRE, NOMBREBD, OBSERVACIONES, VERSIONBD, IDSUCURSAL, ULTACTPROD, ULTACTGRUPO, ULTACTMARCA, ULTACTMODELO, ULTACTTALLA, ULTACTCOLOR) VALUES(@NOMBRE, @NOMBREBD, @OBSERVACIONES, @VERSIONBD, @IDSUCURSAL, @ULTACTPROD, @ULTACTGRUPO, @ULTACTMARCA, @ULTACTMODELO, @ULTACTTALLA, @ULTACTCOLOR); SELECT SCOPE_IDENTITY()", sqlConn);

                    //Parametros
                    ToSql(item, ref qry);

                    //Open the connection
                    sqlConn.Open();
                    resultado = Convert.ToInt32(qry.ExecuteScalar());
                }
            }
            catch (Exception ex)
            {
                throw (ex);
            }

            return resultado;
        }

        /// <summary>
        /// Overwrites all eleven data columns of the row whose IDEMPRESA equals item.IDEMPRESA and
        /// returns the number of rows changed, so 0 means no row had that key. ToSql writes NULL
        /// for every property left null or empty, so a partly filled Empresa clears the columns it
        /// lacks.
        /// </summary>
        public static int Update(Empresa item, string connString)
        {
            int resultado = 0;
            try
            {

                using (SqlConnection sqlConn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("UPDATE TBAEMPRESA SET NOMBRE = @NOMBRE,  NOMBREBD = @NOMBREBD, OBSERVACIONES = @OBSERVACIONES, VERSIONBD = @VERSIONBD, IDSUCURSAL = @IDSUCURSAL, ULTACTPROD=@ULTACTPROD, ULTACTGRUPO=@ULTACTGRUPO, ULTACTMARCA=@ULTACTMARCA, ULTACTMODELO=@ULTACTMODELO, ULTACTTALLA=@ULTACTTALLA, ULTACTCOLOR=@ULTACTCOLOR WHERE IDEMPRESA = @IDEMPRESA; ", sqlConn);

                    //Parametros
                    qry.Parameters.AddWithValue("@IDEMPRESA", item.IDEMPRESA);
                    // ToSql does not add @IDEMPRESA, which is why it is added just above for the
                    // WHERE clause. SqlClient matches parameters to placeholders by name, so the
                    // order of the two steps does not matter.
                    ToSql(item, ref qry);

                    //Open the connection
                    sqlConn.Open();
                    resultado = qry.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw (ex);
            }

            return resultado;
        }

        /// <summary>
        /// Adds one parameter for each of the eleven non-key columns, named to match the
        /// placeholders in both the INSERT and the UPDATE text. Null values become DBNull.Value
        /// because SqlClient treats a parameter holding null as not supplied and rejects the
        /// command. Strings are tested with IsNullOrEmpty, so an empty NOMBRE is stored as NULL,
        /// and Get later returns it as null rather than as an empty string.
        /// </summary>
        private static void ToSql(Empresa item, ref SqlCommand qry)
        {
            //Parametros
            if (!string.IsNullOrEmpty(item.NOMBRE))
                qry.Parameters.AddWithValue("@NOMBRE", item.NOMBRE);
            else
                qry.Parameters.AddWithValue("@NOMBRE", DBNull.Value);
            if (!string.IsNullOrEmpty(item.NOMBREBD))
                qry.Parameters.AddWithValue("@NOMBREBD", item.NOMBREBD);
            else
                qry.Parameters.AddWithValue("@NOMBREBD", DBNull.Value);
            if (!string.IsNullOrEmpty(item.OBSERVACIONES))
                qry.Parameters.AddWithValue("@OBSERVACIONES", item.OBSERVACIONES);
            else
                qry.Parameters.AddWithValue("@OBSERVACIONES", DBNull.Value);
            if (!string.IsNullOrEmpty(item.VERSIONBD))
                qry.Parameters.AddWithValue("@VERSIONBD", item.VERSIONBD);
            else
                qry.Parameters.AddWithValue("@VERSIONBD", DBNull.Value);
            // From here on the properties are nullable value types checked with HasValue; an unset
            // IDSUCURSAL or ULTACT date is stored as NULL, not as 0 or a default date.
            if (item.IDSUCURSAL.HasValue)
                qry.Parameters.AddWithValue("@IDSUCURSAL", item.IDSUCURSAL);
            else
                qry.Parameters.AddWithValue("@IDSUCURSAL", DBNull.Value);
            if (item.ULTACTPROD.HasValue)
                qry.Parameters.AddWithValue("@ULTACTPROD", item.ULTACTPROD);
            else
                qry.Parameters.AddWithValue("@ULTACTPROD", DBNull.Value);
            if (item.ULTACTGRUPO.HasValue)
                qry.Parameters.AddWithValue("@ULTACTGRUPO", item.ULTACTGRUPO);
            else
                qry.Parameters.AddWithValue("@ULTACTGRUPO", DBNull.Value);
            if (item.ULTACTMARCA.HasValue)
                qry.Parameters.AddWithValue("@ULTACTMARCA", item.ULTACTMARCA);
            else
                qry.Parameters.AddWithValue("@ULTACTMARCA", DBNull.Value);
            if (item.ULTACTMODELO.HasValue)
                qry.Parameters.AddWithValue("@ULTACTMODELO", item.ULTACTMODELO);
            else
                qry.Parameters.AddWithValue("@ULTACTMODELO", DBNull.Value);
            if (item.ULTACTTALLA.HasValue)
                qry.Parameters.AddWithValue("@ULTACTTALLA", item.ULTACTTALLA);
            else
                qry.Parameters.AddWithValue("@ULTACTTALLA", DBNull.Value);
            if (item.ULTACTCOLOR.HasValue)
                qry.Parameters.AddWithValue("@ULTACTCOLOR", item.ULTACTCOLOR);
            else
                qry.Parameters.AddWithValue("@ULTACTCOLOR", DBNull.Value);
        }

        /// <summary>
        /// Builds an Empresa from the reader's current row, so it must only be called after Read
        /// has returned true. Each property is set only when Helpers.HasColumn returns true for its
        /// column and the value is not DBNull; otherwise it keeps the value it got from new
        /// Empresa().
        /// </summary>
        private static Empresa ToEntity(SqlDataReader reader)
        {
            Empresa entity = new Empresa();

            //Llenado
            if (Helpers.HasColumn(reader, "IDEMPRESA") && reader["IDEMPRESA"] != DBNull.Value)
                entity.IDEMPRESA = int.Parse(reader["IDEMPRESA"].ToString());
            if (Helpers.HasColumn(reader, "NOMBRE") && reader["NOMBRE"] != DBNull.Value)
                entity.NOMBRE = reader["NOMBRE"].ToString();
            if (Helpers.HasColumn(reader, "NOMBREBD") && reader["NOMBREBD"] != DBNull.Value)
                entity.NOMBREBD = reader["NOMBREBD"].ToString();
            if (Helpers.HasColumn(reader, "OBSERVACIONES") && reader["OBSERVACIONES"] != DBNull.Value)
                entity.OBSERVACIONES = reader["OBSERVACIONES"].ToString();
            if (Helpers.HasColumn(reader, "VERSIONBD") && reader["VERSIONBD"] != DBNull.Value)
                entity.VERSIONBD = reader["VERSIONBD"].ToString();
            // Numbers and dates are read through their string form and parsed back. int.Parse and
            // DateTime.Parse use the current culture, the same one ToString used, and a value that
            // fails to parse throws and ends the whole Get or GetAll.
            if (Helpers.HasColumn(reader, "IDSUCURSAL") && reader["IDSUCURSAL"] != DBNull.Value)
                entity.IDSUCURSAL = int.Parse(reader["IDSUCURSAL"].ToString());
            if (Helpers.HasColumn(reader, "ULTACTPROD") && reader["ULTACTPROD"] != DBNull.Value)
                entity.ULTACTPROD = DateTime.Parse(reader["ULTACTPROD"].ToString());
            if (Helpers.HasColumn(reader, "ULTACTGRUPO") && reader["ULTACTGRUPO"] != DBNull.Value)
                entity.ULTACTGRUPO = DateTime.Parse(reader["ULTACTGRUPO"].ToString());
            if (Helpers.HasColumn(reader, "ULTACTMARCA") && reader["ULTACTMARCA"] != DBNull.Value)
                entity.ULTACTMARCA = DateTime.Parse(reader["ULTACTMARCA"].ToString());
            if (Helpers.HasColumn(reader, "ULTACTMODELO") && reader["ULTACTMODELO"] != DBNull.Value)
                entity.ULTACTMODELO = DateTime.Parse(reader["ULTACTMODELO"].ToString());
            if (Helpers.HasColumn(reader, "ULTACTTALLA") && reader["ULTACTTALLA"] != DBNull.Value)
                entity.ULTACTTALLA = DateTime.Parse(reader["ULTACTTALLA"].ToString());
            if (Helpers.HasColumn(reader, "ULTACTCOLOR") && reader["ULTACTCOLOR"] != DBNull.Value)
                entity.ULTACTCOLOR = DateTime.Parse(reader["ULTACTCOLOR"].ToString());

            return entity;
        }
    }
}
