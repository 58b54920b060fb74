/*
 * Static ADO.NET access to the TBAWEBHOOK table. It reads the rows for one e-commerce id filtered
 * by processed state, inserts a row and returns its new identity, and updates the processed flag.
 * Each public method opens its own SqlConnection in a using block, so calls share no state and can
 * run in any order. Errors are caught, written to the console and turned into an empty list, a 0
 * id or 0 rows, so callers cannot tell a failure from no data. ToEntity and ToSql convert between
 * reader columns, entity properties and command parameters.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class WebhookSql
    {
        /// <summary>
        /// With procesada true it returns only rows where PROCESADA = 1. With false, the default,
        /// it returns rows where PROCESADA is 0 or NULL, so rows inserted with no value count as
        /// pending.
        /// </summary>
        public static List<Webhook> GetAllByEcommerceId(int ecommerceId, string connString, bool procesada = false)
        {
            List<Webhook> returnList = new List<Webhook>();

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string consulta = string.Empty;

                    if (procesada)
                    {
                        consulta = "" +
                            "SELECT IDWEBHOOK, CONTENIDO, TOPIC, IDECOMMERCE, [SIGNATURE], ORIGEN, PROCESADA, RESOURCE, FECHARECIBIDA, FECHAPROCESADA " +
                            "FROM TBAWEBHOOK WHERE IDECOMMERCE = @IDCOMMERCE AND PROCESADA =  1";
                    }
                    else
                    {
                        consulta = "" +
                            "SELECT IDWEBHOOK, CONTENIDO, TOPIC, IDECOMMERCE, [SIGNATURE], ORIGEN, PROCESADA, RESOURCE, FECHARECIBIDA, FECHAPROCESADA " +
                            "FROM TBAWEBHOOK WHERE IDECOMMERCE = @IDCOMMERCE AND (PROCESADA IS NULL OR PROCESADA = 0)";
                    }
                    SqlCommand qry = new SqlCommand(consulta, conn);
                    // The parameter name @IDCOMMERCE must match the placeholder in both query
                    // strings; it differs from the column name IDECOMMERCE.
                    qry.Parameters.AddWithValue("@IDCOMMERCE", ecommerceId);
                    conn.Open();

                    var dr = qry.ExecuteReader();
                    while (dr.Read())
                    {
                        returnList.Add(ToEntity(dr));
                    }
                }
            }
            catch (Exception ex)
            {
                // An error part way through ends the loop, and the method still returns the rows
                // already added, possibly none.
                System.Console.Write(ex.Message);
            }

            return returnList;
        }

        /// <summary>
        /// Returns the new IDWEBHOOK, or 0 when anything fails.
        /// </summary>
        public static int Insert(Webhook item, string connString)
        {
            int id = 0;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // SELECT SCOPE_IDENTITY() in the same batch returns the identity created by
                    // this INSERT. ExecuteScalar returns it as a decimal, which is why
                    // Convert.ToInt32 is used.
                    SqlCommand qry = new SqlCommand("INSERT TBAWEBHOOK(CONTENIDO, TOPIC, IDECOMMERCE, SIGNATURE, ORIGEN, PROCESADA, RESOURCE, FECHARECIBIDA, FECHAPROCESADA) " +
                       "VALUES(@CONTENIDO, @TOPIC, @IDECOMMERCE, @SIGNATURE, @ORIGEN, @PROCESADA, @RESOURCE, @FECHARECIBIDA, @FECHAPROCESADA); SELECT SCOPE_IDENTITY()", conn);

                    // ToSql has to add every placeholder named in the statement, otherwise
                    // execution fails.
                    ToSql(item, ref qry);

                    conn.Open();
                    id = Convert.ToInt32(qry.ExecuteScalar());
                }
            }
            catch (Exception ex)
            {
                System.Console.Write(ex.Message);
            }

            return id;
        }

        /// <summary>
        /// Sets PROCESADA on one row and returns the rows affected: 1 when the id matches, and 0
        /// for an unknown id or any error.
        /// </summary>
        public static int UpdateEstatus(int webhookId, bool procesada, string connString)
        {
            int numRows = 0;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("UPDATE TBAWEBHOOK SET PROCESADA=@PROCESADA WHERE IDWEBHOOK=@IDWEBHOOK; ", conn);

                    qry.Parameters.AddWithValue("@IDWEBHOOK", webhookId);
                    // A bool parameter is sent as SQL bit, so true is stored as 1 and
                    // GetAllByEcommerceId with procesada true then returns the row.
                    qry.Parameters.AddWithValue("@PROCESADA", procesada);

                    conn.Open();
                    numRows = qry.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                System.Console.Write(ex.Message);
            }

            return numRows;
        }

        /// <summary>
        /// Maps the current reader row. String columns are set only when their text is non-empty,
        /// so both NULL and an empty string leave the property null. Numbers and dates pass through
        /// ToString and Parse.
        /// </summary>
        public static Webhook ToEntity(SqlDataReader reader)
        {

            Webhook item = new Webhook();

            if (reader["IDWEBHOOK"] != DBNull.Value)
                item.IDWEBHOOK = int.Parse(reader["IDWEBHOOK"].ToString());

            if (!string.IsNullOrEmpty(reader["CONTENIDO"].ToString()))
                item.CONTENIDO = reader["CONTENIDO"].ToString();

            if (!string.IsNullOrEmpty(reader["TOPIC"].ToString()))
                item.TOPIC = reader["TOPIC"].ToString();

            if (reader["IDECOMMERCE"] != DBNull.Value)
                item.IDECOMMERCE = int.Parse(reader["IDECOMMERCE"].ToString());

            if (!string.IsNullOrEmpty(reader["SIGNATURE"].ToString()))
                item.SIGNATURE = reader["SIGNATURE"].ToString();

            if (!string.IsNullOrEmpty(reader["ORIGEN"].ToString()))
                item.ORIGEN = reader["ORIGEN"].ToString();

            // A bit column comes back as a bool whose text is "True" or "False", which bool.Parse
            // accepts.
            if (reader["PROCESADA"] != DBNull.Value)
                item.PROCESADA = bool.Parse(reader["PROCESADA"].ToString()); 

            if (!string.IsNullOrEmpty(reader["RESOURCE"].ToString()))
                item.RESOURCE = reader["RESOURCE"].ToString();

            // Dates round-trip through ToString and DateTime.Parse, both using the current
            // culture.
            if (reader["FECHARECIBIDA"] != DBNull.Value)
                item.FECHARECIBIDA = DateTime.Parse(reader["FECHARECIBIDA"].ToString());

            if (reader["FECHAPROCESADA"] != DBNull.Value)
                item.FECHAPROCESADA = DateTime.Parse(reader["FECHAPROCESADA"].ToString());

            return item;
        }

        /// <summary>
        /// Adds one parameter for each INSERT placeholder. Null or empty strings and nullables
        /// without a value become DBNull, so the column is stored as NULL. For example, TOPIC = ""
        /// is saved as NULL, and ToEntity later leaves TOPIC null. qry is passed by ref, but only
        /// its Parameters collection is changed.
        /// </summary>
        static void ToSql(Webhook item, ref SqlCommand qry)
        {
            if (!string.IsNullOrEmpty(item.CONTENIDO))
                qry.Parameters.AddWithValue("@CONTENIDO", item.CONTENIDO);
            else
                qry.Parameters.AddWithValue("@CONTENIDO", DBNull.Value);

            if (!string.IsNullOrEmpty(item.TOPIC))
                qry.Parameters.AddWithValue("@TOPIC", item.TOPIC);
            else
                qry.Parameters.AddWithValue("@TOPIC", DBNull.Value);

            if (item.IDECOMMERCE.HasValue)
                qry.Parameters.AddWithValue("@IDECOMMERCE", item.IDECOMMERCE);
            else
                qry.Parameters.AddWithValue("@IDECOMMERCE", DBNull.Value);

            if (!string.IsNullOrEmpty(item.SIGNATURE))
                qry.Parameters.AddWithValue("@SIGNATURE", item.SIGNATURE);
            else
                qry.Parameters.AddWithValue("@SIGNATURE", DBNull.Value);

            if (!string.IsNullOrEmpty(item.ORIGEN))
                qry.Parameters.AddWithValue("@ORIGEN", item.ORIGEN);
            else
                qry.Parameters.AddWithValue("@ORIGEN", DBNull.Value);

            if (item.PROCESADA.HasValue)
                qry.Parameters.AddWithValue("@PROCESADA", item.PROCESADA);
            else
                qry.Parameters.AddWithValue("@PROCESADA", DBNull.Value);

            if (!string.IsNullOrEmpty(item.RESOURCE))
                qry.Parameters.AddWithValue("@RESOURCE", item.RESOURCE);
            else
                qry.Parameters.AddWithValue("@RESOURCE", DBNull.Value);

            if (item.FECHARECIBIDA.HasValue)
                qry.Parameters.AddWithValue("@FECHARECIBIDA", item.FECHARECIBIDA);
            else
                qry.Parameters.AddWithValue("@FECHARECIBIDA", DBNull.Value);

            if (item.FECHAPROCESADA.HasValue)
                qry.Parameters.AddWithValue("@FECHAPROCESADA", item.FECHAPROCESADA);
            else
                qry.Parameters.AddWithValue("@FECHAPROCESADA", DBNull.Value);

        }

    }
}
