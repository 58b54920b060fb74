/*
 * Reads and writes TBAESCOLARIDAD, a table with an IDESCOLARIDAD key and a DESCRIPCION text,
 * through SqlClient. Every public method opens and closes its own connection from the given
 * string. Get and GetAll map rows with ToEntity. Insert and Update both bind DESCRIPCION through
 * ToSql and differ only in how they handle the key.
 */
namespace TELTELIN.CapaDatos.ProviderSql
{
    using System;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using Entities;

    public class EscolaridadSql
    {
        /// <summary>
        /// Returns the row with the given key, or null when none matches; if more than one row
        /// matched, the last row read would win.
        /// </summary>
        public static Escolaridad Get(int id, string connString)
        {
            Escolaridad qryEntity = null; //Retorno
            try
            {

                using (SqlConnection sqlConn = new SqlConnection(connString))
                {
                    string sql = string.Empty;
                    sql = "SELECT IDESCOLARIDAD, DESCRIPCION FROM TBAESCOLARIDAD WHERE IDESCOLARIDAD = @IDESCOLARIDAD";
                    SqlCommand qry = new SqlCommand(sql, sqlConn);
                    qry.Parameters.AddWithValue("@IDESCOLARIDAD", id);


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
                // Server and parsing errors go straight to the caller, so the method returns only
                // after a successful read.
                throw (ex);
            }

            return qryEntity;
        }

        /// <summary>
        /// Returns all rows in the order the server sends them, as there is no ORDER BY; an empty
        /// table yields an empty list.
        /// </summary>
        public static List<Escolaridad> GetAll(string connString)
        {
            List<Escolaridad> qryEntities = new List<Escolaridad>(); //Retorno
            try
            {

                using (SqlConnection sqlConn = new SqlConnection(connString))
                {
                    string sql = string.Empty;
                    sql = "SELECT IDESCOLARIDAD, DESCRIPCION FROM TBAESCOLARIDAD";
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
        /// Inserts only DESCRIPCION and returns the key the table generated. The key is read from
        /// SCOPE_IDENTITY and converted from its decimal form to int; item.IDESCOLARIDAD is not
        /// used.
        /// </summary>
        public static int Insert(Escolaridad item, string connString)
        {
            int resultado = 0;
            try
            {

                using (SqlConnection sqlConn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("INSERT TBAESCOLARIDAD(DESCRIPCION) VALUES(@DESCRIPCION); SELECT SCOPE_IDENTITY()", sqlConn);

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
        /// Sets DESCRIPCION on the row keyed by item.IDESCOLARIDAD and returns the number of rows
        /// affected, which is 0 when that key does not exist.
        /// </summary>
        public static int Update(Escolaridad item, string connString)
        {
            int resultado = 0;
            try
            {

                using (SqlConnection sqlConn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("UPDATE TBAESCOLARIDAD SET DESCRIPCION = @DESCRIPCION WHERE IDESCOLARIDAD=@IDESCOLARIDAD; ", sqlConn);

                    //Parametros
                    qry.Parameters.AddWithValue("@IDESCOLARIDAD", item.IDESCOLARIDAD);
                    // ToSql binds only @DESCRIPCION, so the key parameter for the WHERE clause has
                    // to be added separately just above.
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
        /// A null or empty DESCRIPCION is sent as DBNull.Value, so saving an empty string and
        /// reading the row back gives null.
        /// </summary>
        private static void ToSql(Escolaridad item, ref SqlCommand qry)
        {
            //Parametros
            if (!string.IsNullOrEmpty(item.DESCRIPCION))
                qry.Parameters.AddWithValue("@DESCRIPCION", item.DESCRIPCION);
            else
                qry.Parameters.AddWithValue("@DESCRIPCION", DBNull.Value);
        }

        /// <summary>
        /// Maps the reader's current row. A column for which Helpers.HasColumn returns false, or
        /// which holds NULL, leaves its property as new Escolaridad() set it; IDESCOLARIDAD is
        /// parsed from its string form with int.Parse.
        /// </summary>
        private static Escolaridad ToEntity(SqlDataReader reader)
        {
            Escolaridad entity = new Escolaridad();

            //Llenado
            if (Helpers.HasColumn(reader, "IDESCOLARIDAD") && reader["IDESCOLARIDAD"] != DBNull.Value)
                entity.IDESCOLARIDAD = int.Parse(reader["IDESCOLARIDAD"].ToString());
            if (Helpers.HasColumn(reader, "DESCRIPCION") && reader["DESCRIPCION"] != DBNull.Value)
                entity.DESCRIPCION = reader["DESCRIPCION"].ToString();

            return entity;
        }
    }
}
