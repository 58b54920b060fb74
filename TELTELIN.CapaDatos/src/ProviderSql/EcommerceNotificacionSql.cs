/*
 * Moves EcommerceNotificacion objects to and from TBAECOMMERCENOTIF. GetAllByEcommerceId selects
 * rows for one IDECOMMERCE and one PROCESADA value and maps each through ToEntity; Insert sends
 * every column through ToSql and returns the new identity; Update writes only PROCESADA and
 * FECHAPROCESADA for one IDECOMMERCENOTIF. Each method opens its own connection from the given
 * string, closes it when the using block ends, and rethrows any error to the caller, so calls
 * share no state.
 */
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.ProviderSql
{
    /// <summary>
    /// Data access for e-commerce webhook notifications; GetAllByEcommerceId, Insert and Update
    /// use TBAECOMMERCENOTIF.
    /// </summary>
    public class EcommerceNotificacionSql
    {
        /// <summary>
        /// Optiene todos los registros de EcommerceNotificaciones por ecommerceID
        /// </summary>
        /// <param name="ecommerceId"></param>
        /// <param name="connString"></param>
        /// <returns></returns>
        public static List<EcommerceNotificacion> GetAllByEcommerceId(int ecommerceId, string connString, bool procesada = false)
        {
            // Starts empty and is returned unchanged when no row matches, so callers get an empty
            // list, never null.
            List<EcommerceNotificacion> lista = new List<EcommerceNotificacion>();
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string qryStr = string.Empty;
                    // The PROCESADA = @PROCESADA test never matches a NULL column, so rows whose
                    // PROCESADA is NULL are returned for neither false nor true.
                    qryStr = "SELECT IDECOMMERCENOTIF, IDECOMMERCE, FECHAENVIADA, FECHARECIBIDA, TIPONOTIFICACION, RECURSO, NUMEROINTENTOS, BODY, SIGNATURE, PROCESADA, FECHAPROCESADA " +
                             "FROM TBAECOMMERCENOTIF " + 
                             "WHERE IDECOMMERCE = @IDCOMMERCE AND PROCESADA =  @PROCESADA";
                    SqlCommand qry = new SqlCommand(qryStr, conn);
                    qry.Parameters.AddWithValue("@IDCOMMERCE", ecommerceId);
                    qry.Parameters.AddWithValue("@PROCESADA", procesada);
                    conn.Open();
                    SqlDataReader reader = qry.ExecuteReader();

                    while (reader.Read())
                    {
                        // ToEntity reads the row the reader is positioned on, so it must be called
                        // only after Read returns true.
                        lista.Add(ToEntity(reader));
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return lista;
        }




        /// <summary>
        /// Inserts one notification and returns its new IDECOMMERCENOTIF; the key itself is not
        /// sent, since the database assigns it.
        /// </summary>
        public static int Insert(EcommerceNotificacion item, string connString)
        {
            int id = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // Every @ name in VALUES must be added by ToSql; a name left out makes SQL
                    // Server reject the batch when it runs.
                    SqlCommand qry = new SqlCommand("INSERT TBAECOMMERCENOTIF(IDECOMMERCE, FECHAENVIADA, FECHARECIBIDA, TIPONOTIFICACION, RECURSO, NUMEROINTENTOS, BODY, SIGNATURE, PROCESADA, FECHAPROCESADA) " +
                                                    "VALUES(@IDECOMMERCE, @FECHAENVIADA, @FECHARECIBIDA, @TIPONOTIFICACION, @RECURSO, @NUMEROINTENTOS, @BODY, @SIGNATURE, @PROCESADA, @FECHAPROCESADA); SELECT SCOPE_IDENTITY()", conn);
                    ToSql(item, ref qry);
                    conn.Open();
                    // SCOPE_IDENTITY() returns a numeric value, read back as a decimal that
                    // Convert.ToInt32 turns into the id, e.g. 42M becomes 42.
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
        /// Changes only PROCESADA and FECHAPROCESADA, leaving other columns as stored, and returns
        /// the affected row count, 0 when no row has that IDECOMMERCENOTIF.
        /// </summary>
        public static int Update(EcommerceNotificacion item, string connString)
        {
            int res = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("UPDATE TBAECOMMERCENOTIF SET " +
                                                    "PROCESADA=@PROCESADA, FECHAPROCESADA=@FECHAPROCESADA " +
                                                    "WHERE IDECOMMERCENOTIF=@IDECOMMERCENOTIF; ", conn);

                    qry.Parameters.AddWithValue("@IDECOMMERCENOTIF", item.IDECOMMERCENOTIF);
                    // A null nullable value is sent as DBNull, as in the conversions in ToSql.
                    qry.Parameters.AddWithValue("@PROCESADA", (object)item.PROCESADA ?? System.DBNull.Value);
                    qry.Parameters.AddWithValue("@FECHAPROCESADA", (object)item.FECHAPROCESADA ?? System.DBNull.Value);
                    conn.Open();
                    // ExecuteNonQuery gives the number of rows the UPDATE changed.
                    res = qry.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return res;
        }

        // Conversión

        public static EcommerceNotificacion ToEntity(SqlDataReader reader)
        {
            // Maps the current row; every column named here must be in the query's SELECT, since
            // reader[name] throws IndexOutOfRangeException for a missing column, unlike
            // VehiculoSql, which tests each name with Helpers.HasColumn first.
            EcommerceNotificacion notificacion = new EcommerceNotificacion();

            // Numbers and dates are parsed from their string form; a DBNull column leaves the
            // property unassigned.
            if (reader["IDECOMMERCENOTIF"] != System.DBNull.Value)
                notificacion.IDECOMMERCENOTIF = int.Parse(reader["IDECOMMERCENOTIF"].ToString());
            if (reader["IDECOMMERCE"] != System.DBNull.Value)
                notificacion.IDECOMMERCE = int.Parse(reader["IDECOMMERCE"].ToString());
            if (reader["FECHAENVIADA"] != System.DBNull.Value)
                notificacion.FECHAENVIADA = DateTime.Parse(reader["FECHAENVIADA"].ToString());
            if (reader["FECHARECIBIDA"] != System.DBNull.Value)
                notificacion.FECHARECIBIDA = DateTime.Parse(reader["FECHARECIBIDA"].ToString());
            // DBNull.ToString() is an empty string, so for text columns both NULL and an empty
            // value leave the property unset.
            if (!string.IsNullOrEmpty(reader["TIPONOTIFICACION"].ToString()))
                notificacion.TIPONOTIFICACION = reader["TIPONOTIFICACION"].ToString();
            if (!string.IsNullOrEmpty(reader["RECURSO"].ToString()))
                notificacion.RECURSO = reader["RECURSO"].ToString();
            if (reader["NUMEROINTENTOS"] != System.DBNull.Value)
                notificacion.NUMEROINTENTOS = int.Parse(reader["NUMEROINTENTOS"].ToString());
            if (!string.IsNullOrEmpty(reader["BODY"].ToString()))
                notificacion.BODY = reader["BODY"].ToString();
            if (!string.IsNullOrEmpty(reader["SIGNATURE"].ToString()))
                notificacion.SIGNATURE = reader["SIGNATURE"].ToString();
            // A bit column comes back as a bool whose ToString() is True or False, both of which
            // bool.Parse accepts.
            if (reader["PROCESADA"] != System.DBNull.Value)
                notificacion.PROCESADA = bool.Parse(reader["PROCESADA"].ToString());
            if (reader["FECHAPROCESADA"] != System.DBNull.Value)
                notificacion.FECHAPROCESADA = DateTime.Parse(reader["FECHAPROCESADA"].ToString());

            return notificacion;
        }
        /// <summary>
        /// Metodo para Insertar o Actualizar un registro del web hook en la tabla tbaecommercenotif
        /// </summary>
        /// <param name="item"></param>
        /// <param name="qry"></param>
        private static void ToSql(EcommerceNotificacion item, ref SqlCommand qry)
        {
            // Each nullable field without a value is sent as DBNull, so the parameter always
            // exists even when the column will be NULL.
            if (item.IDECOMMERCE.HasValue)
                qry.Parameters.AddWithValue("@IDECOMMERCE", item.IDECOMMERCE);
            else
                qry.Parameters.AddWithValue("@IDECOMMERCE", System.DBNull.Value);

            if (item.FECHAENVIADA.HasValue)
                qry.Parameters.AddWithValue("@FECHAENVIADA", item.FECHAENVIADA);
            else
                qry.Parameters.AddWithValue("@FECHAENVIADA", System.DBNull.Value);

            if (item.FECHARECIBIDA.HasValue)
                qry.Parameters.AddWithValue("@FECHARECIBIDA", item.FECHARECIBIDA);
            else
                qry.Parameters.AddWithValue("@FECHARECIBIDA", System.DBNull.Value);

            // Text fields use IsNullOrEmpty, so an empty TIPONOTIFICACION is stored as NULL, not
            // as an empty string.
            if (!string.IsNullOrEmpty(item.TIPONOTIFICACION))
                qry.Parameters.AddWithValue("@TIPONOTIFICACION", item.TIPONOTIFICACION);
            else
                qry.Parameters.AddWithValue("@TIPONOTIFICACION", System.DBNull.Value);

            if (!string.IsNullOrEmpty(item.RECURSO))
                qry.Parameters.AddWithValue("@RECURSO", item.RECURSO);
            else
                qry.Parameters.AddWithValue("@RECURSO", System.DBNull.Value);

            if (item.NUMEROINTENTOS.HasValue)
                qry.Parameters.AddWithValue("@NUMEROINTENTOS", item.NUMEROINTENTOS);
            else
                qry.Parameters.AddWithValue("@NUMEROINTENTOS", System.DBNull.Value);

            if (!string.IsNullOrEmpty(item.BODY))
                qry.Parameters.AddWithValue("@BODY", item.BODY);
            else
                qry.Parameters.AddWithValue("@BODY", System.DBNull.Value);

            if (!string.IsNullOrEmpty(item.SIGNATURE))
                qry.Parameters.AddWithValue("@SIGNATURE", item.SIGNATURE);
            else
                qry.Parameters.AddWithValue("@SIGNATURE", System.DBNull.Value);

            // An insert with PROCESADA unset stores NULL, which the equality filter in
            // GetAllByEcommerceId then never selects.
            if (item.PROCESADA.HasValue)
                qry.Parameters.AddWithValue("@PROCESADA", item.PROCESADA);
            else
                qry.Parameters.AddWithValue("@PROCESADA", System.DBNull.Value);

            if (item.FECHAPROCESADA.HasValue)
                qry.Parameters.AddWithValue("@FECHAPROCESADA", item.FECHAPROCESADA);
            else
                qry.Parameters.AddWithValue("@FECHAPROCESADA", System.DBNull.Value);
        }

    }
}
