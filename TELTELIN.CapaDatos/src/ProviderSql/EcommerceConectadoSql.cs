/*
 * Reads and writes TBAECOMMERCECONECTADO rows, opening a new SqlConnection for each call. The four
 * read methods differ in their joins and filters, but all of them pass rows to ToEntity. ToEntity
 * maps the shared column set to an EcommerceConectado and uses HasColumn to pick up the ECOMMERCE
 * alias, which only the LEFT JOIN queries supply. Insert, InsertModif and Update bind values
 * through ToSql, which turns null or empty values into SQL NULL. Get lets exceptions reach the
 * caller; every other method writes the message to the console and returns the list built so far,
 * null, or 0.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class EcommerceConectadoSql
    {
        /// <summary>
        /// Returns the rows together with their joined status and platform names. Because these are
        /// LEFT JOINs, rows with no matching IDESTATUS or IDECOMMERCE are kept, and their joined
        /// columns come back NULL.
        /// </summary>
        public static List<EcommerceConectado> GetAllPlataformasActivas(string connString)
        {
            List<EcommerceConectado> ret = new List<EcommerceConectado>();

            try
            {
                using (SqlConnection cn = new SqlConnection(connString))
                {
                    string qry = string.Empty;
                    // The unprefixed NOMBRE is the connected row's own column. The platform's
                    // NOMBRE is aliased ECOMMERCE, and ToEntity copies it into DESCRIPCION.
                    qry = "SELECT IDECOMMERCECONECTADO, TBAECOMMERCE.IDECOMMERCE, TBAECOMMERCE.NOMBRE ECOMMERCE, TBAECOMMERCECONECTADO.IDESTATUS, TBAESTATUS.DESCRIPCION ESTATUS, FECHAULTIMOACCESO, CLIENT_ID, CLIENT_SECRET, CODE, ACCESS_TOKEN, CONSUMER_SECRET, CONSUMER_KEY, USUARIO, REFRESHTOKEN, COUNTRY, EMAIL, EXPIRES, TBAECOMMERCECONECTADO.NOMBRE, APELLIDOS, NICKNAME, FECHADEREGISTROPLATAFORMA, MERCADOLIBREAPPSCOPE, TOKENTYPE FROM TBAECOMMERCECONECTADO LEFT JOIN TBAESTATUS ON TBAECOMMERCECONECTADO.IDESTATUS = TBAESTATUS.IDESTATUS LEFT JOIN TBAECOMMERCE ON TBAECOMMERCE.IDECOMMERCE = TBAECOMMERCECONECTADO.IDECOMMERCE";

                    SqlCommand cm = new SqlCommand(qry, cn);

                    cn.Open();

                    SqlDataReader dr = cm.ExecuteReader();

                    while (dr.Read())
                    {
                        ret.Add(ToEntity(dr));
                    }
                }
            }
            catch (Exception ex)
            {
                // After a failure the partial list is returned, so an empty list can mean either
                // no rows or an error.
                Console.Write(ex.Message);
            }

            return ret;
        }

        /// <summary>
        /// Filters on the platform id stored in TBAECOMMERCECONECTADO.IDECOMMERCE, not on the row's
        /// own key. If several rows match, the loop keeps the last one read; if none match, or on
        /// error, it returns null.
        /// </summary>
        public static EcommerceConectado GetByPlataformaId(int ecommerceId, string connString)
        {
            EcommerceConectado ret = null;

            try
            {
                using (SqlConnection cn = new SqlConnection(connString))
                {
                    string qry = string.Empty;
                    qry = "SELECT IDECOMMERCECONECTADO, TBAECOMMERCE.IDECOMMERCE, TBAECOMMERCE.NOMBRE ECOMMERCE, TBAECOMMERCECONECTADO.IDESTATUS, TBAESTATUS.DESCRIPCION ESTATUS, FECHAULTIMOACCESO, CLIENT_ID, CLIENT_SECRET, CODE, ACCESS_TOKEN, CONSUMER_SECRET, CONSUMER_KEY, USUARIO, REFRESHTOKEN, COUNTRY, EMAIL, EXPIRES, TBAECOMMERCECONECTADO.NOMBRE, APELLIDOS, NICKNAME, FECHADEREGISTROPLATAFORMA, MERCADOLIBREAPPSCOPE, TOKENTYPE FROM TBAECOMMERCECONECTADO LEFT JOIN TBAESTATUS ON TBAECOMMERCECONECTADO.IDESTATUS = TBAESTATUS.IDESTATUS LEFT JOIN TBAECOMMERCE ON TBAECOMMERCE.IDECOMMERCE = TBAECOMMERCECONECTADO.IDECOMMERCE WHERE TBAECOMMERCECONECTADO.IDECOMMERCE = @IDPLATAFORMA";

                    SqlCommand cm = new SqlCommand(qry, cn);
                    cm.Parameters.AddWithValue("@IDPLATAFORMA", ecommerceId);

                    cn.Open();

                    SqlDataReader dr = cm.ExecuteReader();

                    while (dr.Read())
                    {
                        ret = ToEntity(dr);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }

            return ret;
        }

        /// <summary>
        /// The INNER JOIN on TBAESTATUS leaves out rows whose IDESTATUS has no matching status row.
        /// </summary>
        public static List<EcommerceConectado> GetAll(string connString)
        {
            List<EcommerceConectado> ret = new List<EcommerceConectado>();
            try
            {
                using (SqlConnection cn = new SqlConnection(connString))
                {
                    string qry = string.Empty;
                    qry = "SELECT IDECOMMERCECONECTADO, IDECOMMERCE, TBAECOMMERCECONECTADO.IDESTATUS, DESCRIPCION, FECHAULTIMOACCESO, CLIENT_ID, CLIENT_SECRET, CODE, ACCESS_TOKEN, CONSUMER_SECRET, CONSUMER_KEY, USUARIO, REFRESHTOKEN, COUNTRY, EMAIL, EXPIRES, NOMBRE, APELLIDOS, NICKNAME, FECHADEREGISTROPLATAFORMA, MERCADOLIBREAPPSCOPE, TOKENTYPE FROM TBAECOMMERCECONECTADO INNER JOIN TBAESTATUS ON TBAECOMMERCECONECTADO.IDESTATUS = TBAESTATUS.IDESTATUS";

                    SqlCommand cm = new SqlCommand(qry, cn);

                    cn.Open();

                    SqlDataReader dr = cm.ExecuteReader();

                    while (dr.Read())
                    {
                        ret.Add(ToEntity(dr));
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }

            return ret;
        }

        /// <summary>
        /// Looks the row up by IDECOMMERCECONECTADO with no joins. Errors are not caught here, so a
        /// null result means only that no row matched.
        /// </summary>
        public static EcommerceConectado Get(int id, string connString)
        {
            EcommerceConectado ret = null;
            using (SqlConnection cn = new SqlConnection(connString))
            {
                string qry = string.Empty;
                qry = "SELECT IDECOMMERCECONECTADO, IDECOMMERCE, IDESTATUS, FECHAULTIMOACCESO, CLIENT_ID, CLIENT_SECRET, CODE, ACCESS_TOKEN, CONSUMER_SECRET, CONSUMER_KEY, USUARIO, REFRESHTOKEN, COUNTRY, EMAIL, EXPIRES, NOMBRE, APELLIDOS, NICKNAME, FECHADEREGISTROPLATAFORMA, MERCADOLIBREAPPSCOPE, TOKENTYPE FROM TBAECOMMERCECONECTADO WHERE IDECOMMERCECONECTADO = @IDECOMMERCECONECTADO";

                SqlCommand cm = new SqlCommand(qry, cn);
                cm.Parameters.AddWithValue("@IDECOMMERCECONECTADO", id);

                cn.Open();

                SqlDataReader dr = cm.ExecuteReader();

                while (dr.Read())
                {
                    ret = ToEntity(dr);
                }
            }

            return ret;
        }

        /// <summary>
        /// Writes all twenty columns from item and returns the new IDECOMMERCECONECTADO from
        /// SCOPE_IDENTITY(), converted to int. Any failure is logged and 0 is returned.
        /// </summary>
        public static int Insert(EcommerceConectado item, string connString)
        {
            int ret = 0;

            try
            {
                using (SqlConnection cn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("INSERT TBAECOMMERCECONECTADO(IDECOMMERCE, IDESTATUS, FECHAULTIMOACCESO, CLIENT_ID, CLIENT_SECRET, CODE, ACCESS_TOKEN, CONSUMER_SECRET, CONSUMER_KEY, USUARIO, REFRESHTOKEN, COUNTRY, EMAIL, EXPIRES, NOMBRE, APELLIDOS, NICKNAME, FECHADEREGISTROPLATAFORMA, MERCADOLIBREAPPSCOPE, TOKENTYPE) VALUES(@IDECOMMERCE, @IDESTATUS, @FECHAULTIMOACCESO, @CLIENT_ID, @CLIENT_SECRET, @CODE, @ACCESS_TOKEN, @CONSUMER_SECRET, @CONSUMER_KEY, @USUARIO, @REFRESHTOKEN, @COUNTRY, @EMAIL, @EXPIRES, @NOMBRE, @APELLIDOS, @NICKNAME, @FECHADEREGISTROPLATAFORMA, @MERCADOLIBREAPPSCOPE, @TOKENTYPE); SELECT SCOPE_IDENTITY()", cn);
                    ToSql(item, ref qry);

                    cn.Open();

                    ret = Convert.ToInt32(qry.ExecuteScalar());
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }
            return ret;
        }

        /// <summary>
        /// The new row's IDECOMMERCE and IDESTATUS come from the literals in the statement, not
        /// from item. The statement names no other column, so it does not use the parameters ToSql
        /// binds. Returns the new id, or 0 on failure.
        /// </summary>
        public static int InsertModif(EcommerceConectado item, string connString)
        {
            int ret = 0;

            try
            {
                using (SqlConnection cn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("INSERT TBAECOMMERCECONECTADO(IDECOMMERCE, IDESTATUS) VALUES(4, 10); SELECT SCOPE_IDENTITY()", cn);
                    ToSql(item, ref qry);

                    cn.Open();

                    ret = Convert.ToInt32(qry.ExecuteScalar());
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }
            return ret;
        }

        /// <summary>
        /// Overwrites every column of the row that has item's IDECOMMERCECONECTADO, so a property
        /// left null or empty in item clears that column. Returns the affected-row count; 0 means
        /// no row matched or a failure was logged.
        /// </summary>
        public static int Update(EcommerceConectado item, string connString)
        {
            int ret = 0;

            try
            {
                using (SqlConnection cn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("UPDATE TBAECOMMERCECONECTADO SET IDECOMMERCE=@IDECOMMERCE, IDESTATUS=@IDESTATUS, FECHAULTIMOACCESO=@FECHAULTIMOACCESO, CLIENT_ID=@CLIENT_ID, CLIENT_SECRET=@CLIENT_SECRET, CODE=@CODE, ACCESS_TOKEN=@ACCESS_TOKEN, CONSUMER_SECRET=@CONSUMER_SECRET, CONSUMER_KEY=@CONSUMER_KEY, USUARIO=@USUARIO, REFRESHTOKEN=@REFRESHTOKEN, COUNTRY=@COUNTRY, EMAIL=@EMAIL, EXPIRES=@EXPIRES, NOMBRE=@NOMBRE, APELLIDOS=@APELLIDOS, NICKNAME=@NICKNAME, FECHADEREGISTROPLATAFORMA=@FECHADEREGISTROPLATAFORMA, MERCADOLIBREAPPSCOPE=@MERCADOLIBREAPPSCOPE, TOKENTYPE=@TOKENTYPE WHERE IDECOMMERCECONECTADO=@IDECOMMERCECONECTADO; ", cn);
                    qry.Parameters.AddWithValue("@IDECOMMERCECONECTADO", item.IDECOMMERCECONECTADO);

                    ToSql(item, ref qry);

                    cn.Open();

                    ret = qry.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }
            return ret;
        }

        /// <summary>
        /// Binds the twenty parameters named by Insert and Update, one per column. Null values and
        /// empty strings are sent as DBNull.Value, because SqlClient treats a null parameter value
        /// as not supplied. ToEntity also skips empty text, so a token saved as "" is stored as
        /// NULL and read back unset.
        /// </summary>
        private static void ToSql(EcommerceConectado item, ref SqlCommand qry)
        {
            if (item.IDECOMMERCE != null) qry.Parameters.AddWithValue("@IDECOMMERCE", item.IDECOMMERCE); else qry.Parameters.AddWithValue("@IDECOMMERCE", DBNull.Value);
            if (item.IDESTATUS != null) qry.Parameters.AddWithValue("@IDESTATUS", item.IDESTATUS); else qry.Parameters.AddWithValue("@IDESTATUS", DBNull.Value);
            if (item.FECHAULTIMOACCESO != null) qry.Parameters.AddWithValue("@FECHAULTIMOACCESO", item.FECHAULTIMOACCESO); else qry.Parameters.AddWithValue("@FECHAULTIMOACCESO", DBNull.Value);
            if (!string.IsNullOrEmpty(item.CLIENT_ID)) qry.Parameters.AddWithValue("@CLIENT_ID", item.CLIENT_ID); else qry.Parameters.AddWithValue("@CLIENT_ID", DBNull.Value);
            if (!string.IsNullOrEmpty(item.CLIENT_SECRET)) qry.Parameters.AddWithValue("@CLIENT_SECRET", item.CLIENT_SECRET); else qry.Parameters.AddWithValue("@CLIENT_SECRET", DBNull.Value);
            if (!string.IsNullOrEmpty(item.CODE)) qry.Parameters.AddWithValue("@CODE", item.CODE); else qry.Parameters.AddWithValue("@CODE", DBNull.Value);
            if (!string.IsNullOrEmpty(item.ACCESS_TOKEN)) qry.Parameters.AddWithValue("@ACCESS_TOKEN", item.ACCESS_TOKEN); else qry.Parameters.AddWithValue("@ACCESS_TOKEN", DBNull.Value);
            if (!string.IsNullOrEmpty(item.CONSUMER_SECRET)) qry.Parameters.AddWithValue("@CONSUMER_SECRET", item.CONSUMER_SECRET); else qry.Parameters.AddWithValue("@CONSUMER_SECRET", DBNull.Value);
            if (!string.IsNullOrEmpty(item.CONSUMER_KEY)) qry.Parameters.AddWithValue("@CONSUMER_KEY", item.CONSUMER_KEY); else qry.Parameters.AddWithValue("@CONSUMER_KEY", DBNull.Value);
            if (!string.IsNullOrEmpty(item.USUARIO)) qry.Parameters.AddWithValue("@USUARIO", item.USUARIO); else qry.Parameters.AddWithValue("@USUARIO", DBNull.Value);
            if (!string.IsNullOrEmpty(item.TOKENTYPE)) qry.Parameters.AddWithValue("@TOKENTYPE", item.TOKENTYPE); else qry.Parameters.AddWithValue("@TOKENTYPE", DBNull.Value);
            if (!string.IsNullOrEmpty(item.MERCADOLIBREAPPSCOPE)) qry.Parameters.AddWithValue("@MERCADOLIBREAPPSCOPE", item.MERCADOLIBREAPPSCOPE); else qry.Parameters.AddWithValue("@MERCADOLIBREAPPSCOPE", DBNull.Value);
            if (item.FECHADEREGISTROPLATAFORMA != null) qry.Parameters.AddWithValue("@FECHADEREGISTROPLATAFORMA", item.FECHADEREGISTROPLATAFORMA); else qry.Parameters.AddWithValue("@FECHADEREGISTROPLATAFORMA", DBNull.Value);
            if (!string.IsNullOrEmpty(item.NICKNAME)) qry.Parameters.AddWithValue("@NICKNAME", item.NICKNAME); else qry.Parameters.AddWithValue("@NICKNAME", DBNull.Value);
            if (!string.IsNullOrEmpty(item.APELLIDOS)) qry.Parameters.AddWithValue("@APELLIDOS", item.APELLIDOS); else qry.Parameters.AddWithValue("@APELLIDOS", DBNull.Value);
            if (!string.IsNullOrEmpty(item.NOMBRE)) qry.Parameters.AddWithValue("@NOMBRE", item.NOMBRE); else qry.Parameters.AddWithValue("@NOMBRE", DBNull.Value);
            if (!string.IsNullOrEmpty(item.EXPIRES)) qry.Parameters.AddWithValue("@EXPIRES", item.EXPIRES); else qry.Parameters.AddWithValue("@EXPIRES", DBNull.Value);
            if (!string.IsNullOrEmpty(item.EMAIL)) qry.Parameters.AddWithValue("@EMAIL", item.EMAIL); else qry.Parameters.AddWithValue("@EMAIL", DBNull.Value);
            if (!string.IsNullOrEmpty(item.COUNTRY)) qry.Parameters.AddWithValue("@COUNTRY", item.COUNTRY); else qry.Parameters.AddWithValue("@COUNTRY", DBNull.Value);
            if (!string.IsNullOrEmpty(item.REFRESHTOKEN)) qry.Parameters.AddWithValue("@REFRESHTOKEN", item.REFRESHTOKEN); else qry.Parameters.AddWithValue("@REFRESHTOKEN", DBNull.Value);
        }

        /// <summary>
        /// Maps the current reader row to a new EcommerceConectado. Every column except ECOMMERCE
        /// is read by name without a check, and SqlDataReader throws IndexOutOfRangeException for
        /// an unknown name, so each query here must select all of them. NULL or empty text leaves
        /// the property unset. Numbers and dates are turned to text and parsed back: an IDESTATUS
        /// of 3 becomes "3", then 3.
        /// </summary>
        public static EcommerceConectado ToEntity(SqlDataReader reader)
        {
            EcommerceConectado ret = new EcommerceConectado();

            if (!string.IsNullOrEmpty(reader["REFRESHTOKEN"].ToString())) ret.REFRESHTOKEN = reader["REFRESHTOKEN"].ToString();
            if (!string.IsNullOrEmpty(reader["COUNTRY"].ToString())) ret.COUNTRY = reader["COUNTRY"].ToString();
            if (!string.IsNullOrEmpty(reader["EMAIL"].ToString())) ret.EMAIL = reader["EMAIL"].ToString();
            if (!string.IsNullOrEmpty(reader["EXPIRES"].ToString())) ret.EXPIRES = reader["EXPIRES"].ToString();
            if (!string.IsNullOrEmpty(reader["NOMBRE"].ToString())) ret.NOMBRE = reader["NOMBRE"].ToString();
            if (!string.IsNullOrEmpty(reader["APELLIDOS"].ToString())) ret.APELLIDOS = reader["APELLIDOS"].ToString();
            if (!string.IsNullOrEmpty(reader["NICKNAME"].ToString())) ret.NICKNAME = reader["NICKNAME"].ToString();
            if (reader["FECHADEREGISTROPLATAFORMA"] != DBNull.Value) ret.FECHADEREGISTROPLATAFORMA = DateTime.Parse(reader["FECHADEREGISTROPLATAFORMA"].ToString());
            if (!string.IsNullOrEmpty(reader["MERCADOLIBREAPPSCOPE"].ToString())) ret.MERCADOLIBREAPPSCOPE = reader["MERCADOLIBREAPPSCOPE"].ToString();
            if (!string.IsNullOrEmpty(reader["TOKENTYPE"].ToString())) ret.TOKENTYPE = reader["TOKENTYPE"].ToString();
            // Only the two LEFT JOIN queries select ECOMMERCE, so HasColumn guards this read, and
            // rows from Get and GetAll keep DESCRIPCION unset.
            if (HasColumn(reader, "ECOMMERCE") && !string.IsNullOrEmpty(reader["ECOMMERCE"].ToString())) ret.DESCRIPCION = reader["ECOMMERCE"].ToString();

            // In the LEFT JOIN queries this column is TBAECOMMERCE.IDECOMMERCE. When the platform
            // row is missing it is NULL, and the property stays unset even if the connected row
            // holds a value.
            if (reader["IDECOMMERCE"] != DBNull.Value) ret.IDECOMMERCE = int.Parse(reader["IDECOMMERCE"].ToString());
            if (reader["IDECOMMERCECONECTADO"] != DBNull.Value) ret.IDECOMMERCECONECTADO = int.Parse(reader["IDECOMMERCECONECTADO"].ToString());
            if (reader["IDECOMMERCE"] != DBNull.Value) ret.IDECOMMERCE = int.Parse(reader["IDECOMMERCE"].ToString());
            if (reader["IDESTATUS"] != DBNull.Value) ret.IDESTATUS = int.Parse(reader["IDESTATUS"].ToString());
            if (reader["FECHAULTIMOACCESO"] != DBNull.Value) ret.FECHAULTIMOACCESO = DateTime.Parse(reader["FECHAULTIMOACCESO"].ToString());
            if (!string.IsNullOrEmpty(reader["CLIENT_ID"].ToString())) ret.CLIENT_ID = reader["CLIENT_ID"].ToString();
            if (!string.IsNullOrEmpty(reader["CLIENT_SECRET"].ToString())) ret.CLIENT_SECRET = reader["CLIENT_SECRET"].ToString();
            if (!string.IsNullOrEmpty(reader["CODE"].ToString())) ret.CODE = reader["CODE"].ToString();
            if (!string.IsNullOrEmpty(reader["ACCESS_TOKEN"].ToString())) ret.ACCESS_TOKEN = reader["ACCESS_TOKEN"].ToString();
            if (!string.IsNullOrEmpty(reader["CONSUMER_SECRET"].ToString())) ret.CONSUMER_SECRET = reader["CONSUMER_SECRET"].ToString();
            if (!string.IsNullOrEmpty(reader["CONSUMER_KEY"].ToString())) ret.CONSUMER_KEY = reader["CONSUMER_KEY"].ToString();
            if (!string.IsNullOrEmpty(reader["USUARIO"].ToString())) ret.USUARIO = reader["USUARIO"].ToString();

            return ret;
        }

        /// <summary>
        /// Scans the reader's column names with a case-insensitive ordinal comparison, so
        /// "ecommerce" matches the alias ECOMMERCE. Returns false when no column has that name.
        /// </summary>
        private static bool HasColumn(SqlDataReader reader, string name)
        {
            for (int i = 0; i < reader.FieldCount; i++)
            {
                if (string.Equals(reader.GetName(i), name, StringComparison.OrdinalIgnoreCase)) return true;
            }
            return false;
        }

    }
}
