/*
 * Reads notification-type rows from TBATIPONOTIFICACION and maps them to TipoNotificacion
 * entities. GetById opens a connection for each call, runs a parameterized select of every column,
 * and passes each returned row to ToEntity. ToEntity is public, so any reader that returns some of
 * these columns can reuse it. ToSql builds the parameter list for a write command, turning empty
 * text and null values into database NULL. Nothing is shared between calls: the caller supplies
 * the connection string every time.
 */
using TELTELIN.CapaDatos.Entities;
using System;
using System.Data.SqlClient;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class TipoNotificacionSql
    {
        public static TipoNotificacion GetById(int idTipoNotificacion, string connString)
        {
            // Starts as an empty entity rather than null, so when no row matches the id the caller
            // gets a TipoNotificacion with default property values instead of null.
            TipoNotificacion item = new TipoNotificacion();
            try
            {
                // The using block closes the connection when the method leaves, whether it returns
                // normally or throws.
                using (SqlConnection cn = new SqlConnection(connString))
                {
                    string qryText = "SELECT IDTIPONOTIFICACION, CODIGOTIPONOTIFICACION, TITLE, MESSAGE, IMAGE, LAUNCHURL, LARGEICON, BIGPICTURE, SMALLICON, LOCKSCREENVISIBILITY, PRIORIDAD, TIMETOLIVE, ADDITIONALDATA, SENDINMEDIATLY, STARTDATE, PERUSEROPTIMIZATION FROM TBATIPONOTIFICACION WHERE IDTIPONOTIFICACION = @IDTIPONOTIFICACION";
                    SqlCommand qry = new SqlCommand(qryText, cn);
                    qry.Parameters.AddWithValue("@IDTIPONOTIFICACION", idTipoNotificacion);
                    cn.Open();
                    SqlDataReader reader = qry.ExecuteReader();
                    // Each row read overwrites item, so if several rows came back the last one
                    // read is the one returned.
                    while (reader.Read())
                    {
                        item = ToEntity(reader);
                    }
                }
            }
            catch (Exception exc)
            {
                // Any connection, query or parsing failure is passed on to the caller; nothing is
                // swallowed or logged here.
                throw exc;
            }
            return item;
        }

        private static void ToSql(TipoNotificacion item, ref SqlCommand qry)
        {

            // IsNullOrEmpty sends both null and "" as DBNull, so an empty title is stored as NULL,
            // not as an empty string. The same rule applies to every text field below.
            if (!string.IsNullOrEmpty(item.TITLE))
                qry.Parameters.AddWithValue("@TITLE", item.TITLE);
            else
                qry.Parameters.AddWithValue("@TITLE", DBNull.Value);

            if (!string.IsNullOrEmpty(item.MESSAGE))
                qry.Parameters.AddWithValue("@MESSAGE", item.MESSAGE);
            else
                qry.Parameters.AddWithValue("@MESSAGE", DBNull.Value);

            if (!string.IsNullOrEmpty(item.IMAGE))
                qry.Parameters.AddWithValue("@IMAGE", item.IMAGE);
            else
                qry.Parameters.AddWithValue("@IMAGE", DBNull.Value);

            if (!string.IsNullOrEmpty(item.LAUNCHURL))
                qry.Parameters.AddWithValue("@LAUNCHURL", item.LAUNCHURL);
            else
                qry.Parameters.AddWithValue("@LAUNCHURL", DBNull.Value);

            if (!string.IsNullOrEmpty(item.LARGEICON))
                qry.Parameters.AddWithValue("@LARGEICON", item.LARGEICON);
            else
                qry.Parameters.AddWithValue("@LARGEICON", DBNull.Value);

            if (!string.IsNullOrEmpty(item.BIGPICTURE))
                qry.Parameters.AddWithValue("@BIGPICTURE", item.BIGPICTURE);
            else
                qry.Parameters.AddWithValue("@BIGPICTURE", DBNull.Value);

            if (!string.IsNullOrEmpty(item.SMALLICON))
                qry.Parameters.AddWithValue("@SMALLICON", item.SMALLICON);
            else
                qry.Parameters.AddWithValue("@SMALLICON", DBNull.Value);

            if (!string.IsNullOrEmpty(item.LOCKSCREENVISIBILITY))
                qry.Parameters.AddWithValue("@LOCKSCREENVISIBILITY", item.LOCKSCREENVISIBILITY);
            else
                qry.Parameters.AddWithValue("@LOCKSCREENVISIBILITY", DBNull.Value);

            if (!string.IsNullOrEmpty(item.PRIORIDAD))
                qry.Parameters.AddWithValue("@PRIORIDAD", item.PRIORIDAD);
            else
                qry.Parameters.AddWithValue("@PRIORIDAD", DBNull.Value);

            if (!string.IsNullOrEmpty(item.TIMETOLIVE))
                qry.Parameters.AddWithValue("@TIMETOLIVE", item.TIMETOLIVE);
            else
                qry.Parameters.AddWithValue("@TIMETOLIVE", DBNull.Value);

            if (!string.IsNullOrEmpty(item.ADDITIONALDATA))
                qry.Parameters.AddWithValue("@ADDITIONALDATA", item.ADDITIONALDATA);
            else
                qry.Parameters.AddWithValue("@ADDITIONALDATA", DBNull.Value);

            if (!string.IsNullOrEmpty(item.PERUSEROPTIMIZATION))
                qry.Parameters.AddWithValue("@PERUSEROPTIMIZATION", item.PERUSEROPTIMIZATION);
            else
                qry.Parameters.AddWithValue("@PERUSEROPTIMIZATION", DBNull.Value);

            // For these two non-text fields only null becomes DBNull. Any other value, including
            // false, is sent as it is.
            if (item.SENDINMEDIATLY != null)
                qry.Parameters.AddWithValue("@SENDINMEDIATLY", item.SENDINMEDIATLY);
            else
                qry.Parameters.AddWithValue("@SENDINMEDIATLY", DBNull.Value);

            if (item.STARTDATE != null)
                qry.Parameters.AddWithValue("@STARTDATE", item.STARTDATE);
            else
                qry.Parameters.AddWithValue("@STARTDATE", DBNull.Value);
        }

        /// <summary>
        /// Builds an entity from the reader's current row, so the caller must already have called
        /// Read. Each column is checked first with Helpers.HasColumn, so a reader that returns only
        /// some of these columns still maps. A missing or NULL column leaves that property at its
        /// default.
        /// </summary>
        public static TipoNotificacion ToEntity(SqlDataReader reader)
        {
            TipoNotificacion item = new TipoNotificacion();

            // The value is converted to text and parsed back. For example, an int 7 becomes "7"
            // and then 7 again.
            if (Helpers.HasColumn(reader, "IDTIPONOTIFICACION") && reader["IDTIPONOTIFICACION"] != DBNull.Value)
                item.IDTIPONOTIFICACION = int.Parse(reader["IDTIPONOTIFICACION"].ToString());

            if (Helpers.HasColumn(reader, "CODIGOTIPONOTIFICACION") && reader["CODIGOTIPONOTIFICACION"] != DBNull.Value)
                item.CODIGOTIPONOTIFICACION = reader["CODIGOTIPONOTIFICACION"].ToString();

            if (Helpers.HasColumn(reader, "TITLE") && reader["TITLE"] != DBNull.Value)
                item.TITLE = reader["TITLE"].ToString();

            if (Helpers.HasColumn(reader, "MESSAGE") && reader["MESSAGE"] != DBNull.Value)
                item.MESSAGE = reader["MESSAGE"].ToString();

            if (Helpers.HasColumn(reader, "IMAGE") && reader["IMAGE"] != DBNull.Value)
                item.IMAGE = reader["IMAGE"].ToString();

            if (Helpers.HasColumn(reader, "LAUNCHURL") && reader["LAUNCHURL"] != DBNull.Value)
                item.LAUNCHURL = reader["LAUNCHURL"].ToString();

            if (Helpers.HasColumn(reader, "LARGEICON") && reader["LARGEICON"] != DBNull.Value)
                item.LARGEICON = reader["LARGEICON"].ToString();

            if (Helpers.HasColumn(reader, "BIGPICTURE") && reader["BIGPICTURE"] != DBNull.Value)
                item.BIGPICTURE = reader["BIGPICTURE"].ToString();

            if (Helpers.HasColumn(reader, "SMALLICON") && reader["SMALLICON"] != DBNull.Value)
                item.SMALLICON = reader["SMALLICON"].ToString();

            if (Helpers.HasColumn(reader, "LOCKSCREENVISIBILITY") && reader["LOCKSCREENVISIBILITY"] != DBNull.Value)
                item.LOCKSCREENVISIBILITY = reader["LOCKSCREENVISIBILITY"].ToString();

            if (Helpers.HasColumn(reader, "PRIORIDAD") && reader["PRIORIDAD"] != DBNull.Value)
                item.PRIORIDAD = reader["PRIORIDAD"].ToString();

            if (Helpers.HasColumn(reader, "TIMETOLIVE") && reader["TIMETOLIVE"] != DBNull.Value)
                item.TIMETOLIVE = reader["TIMETOLIVE"].ToString();

            if (Helpers.HasColumn(reader, "ADDITIONALDATA") && reader["ADDITIONALDATA"] != DBNull.Value)
                item.ADDITIONALDATA = reader["ADDITIONALDATA"].ToString();

            if (Helpers.HasColumn(reader, "PERUSEROPTIMIZATION") && reader["PERUSEROPTIMIZATION"] != DBNull.Value)
                item.PERUSEROPTIMIZATION = reader["PERUSEROPTIMIZATION"].ToString();

            // A SQL bit is read as a bool whose text is "True" or "False", which bool.Parse
            // accepts.
            if (Helpers.HasColumn(reader, "SENDINMEDIATLY") && reader["SENDINMEDIATLY"] != DBNull.Value)
                item.SENDINMEDIATLY = bool.Parse(reader["SENDINMEDIATLY"].ToString());

            // The date goes through ToString and DateTime.Parse, and both use the current culture,
            // so the text written is the text expected when it is read back.
            if (Helpers.HasColumn(reader, "STARTDATE") && reader["STARTDATE"] != DBNull.Value)
                item.STARTDATE = DateTime.Parse(reader["STARTDATE"].ToString());


            return item;
        }
    }
    }
