using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace TELTELIN.CapaDatos.ProviderSql
{
    /// <summary>
    /// Data access for TBAARMAZON; each call opens and closes its own connection.
    /// </summary>
    public class ArmazonSql
    {

        /// <summary>
        /// Método que devuelve todos los datos de la tabla TBAARMAZON activos
        /// </summary>
        /// <param name="connString">Cadena de conexión</param>
        /// <param name="esActivo">si esta activo*</param>
        /// <returns>Devuelve lista de armazones</returns>
        public static List<Entities.Armazon> GetAll(string connString, bool esActivo = true)
        {
            List<Entities.Armazon> list = new List<Entities.Armazon>();
            try
            {
                using (SqlConnection cnn = new SqlConnection(connString))
                {
                    string qry = string.Empty;
                    qry = "SELECT IDARMAZON,DESCRIPCION,ACTIVO,TIMESTAMP FROM TBAARMAZON WHERE ACTIVO = @ACTIVO";
                    SqlCommand cmd = new SqlCommand(qry, cnn);
                    // The default is true, so a call without esActivo lists only active rows.
                    // Inactive rows need an explicit false.
                    cmd.Parameters.AddWithValue("@ACTIVO", esActivo);
                    cnn.Open();
                    SqlDataReader dr = cmd.ExecuteReader();

                    while (dr.Read())
                    {
                        // ToEntity reads columns by name, so the SELECT list must keep IDARMAZON,
                        // DESCRIPCION and ACTIVO.
                        list.Add(ToEntity(dr));
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return list;
        }

        /// <summary>
        /// Método que obtiene datos de la tabla TBAARMAZON
        /// </summary>
        /// <param name="id">Llave identificador IDARMAZON</param>
        /// <param name="connString">Cadena de conexión</param>
        /// <returns>Devuelve datos de tipo Armazon</returns>
        public static Entities.Armazon Get(int id, string connString)
        {
            // Stays null when no row matches the id, so callers must check for null.
            Entities.Armazon item = null;
            try
            {
                using (SqlConnection cnn = new SqlConnection(connString))
                {
                    string qry = string.Empty;
                    qry = @"SELECT IDARMAZON,DESCRIPCION,ACTIVO,TIMESTAMP FROM TBAARMAZON WHERE IDARMAZON = @IDARMAZON";
                    SqlCommand cmd = new SqlCommand(qry, cnn);
                    cmd.Parameters.AddWithValue("@IDARMAZON", id);
                    cnn.Open();
                    SqlDataReader dr = cmd.ExecuteReader();
                    // If several rows came back, the last one read would win; IDARMAZON is
                    // expected to match at most one row.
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

            return item;
        }

        /// <summary>
        /// Método que inserta un registro a la tabla tbaarmazon
        /// </summary>
        /// <param name="item">Armazon</param>
        /// <param name="connString">Cadena de conexión</param>
        /// <returns>Devuelve un entero dependiendo si se insertó o no un registro</returns>
        public static int Insert(Entities.Armazon item, string connString)
        {
            int result = 0;
            try
            {
                using (SqlConnection cnn = new SqlConnection(connString))
                {
                    // SCOPE_IDENTITY() returns the identity created by this INSERT in this scope,
                    // as a decimal. Convert.ToInt32 turns it into the new IDARMAZON, for example
                    // 15.0 becomes 15.
                    SqlCommand qry = new SqlCommand("INSERT TBAARMAZON (DESCRIPCION,ACTIVO) VALUES (@DESCRIPCION,@ACTIVO); SELECT SCOPE_IDENTITY()", cnn);
                    ToSql(item, ref qry);
                    cnn.Open();
                    result = Convert.ToInt32(qry.ExecuteScalar());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Método que actualiza un registro de la tabla tbaarmazon
        /// </summary>
        /// <param name="item">Armazon</param>
        /// <param name="connString">Cadena de conexión</param>
        /// <returns>Devuelve un entero dependiendo si se actualizo o no el registro</returns>
        public static int Update(Entities.Armazon item, string connString)
        {
            int result = 0;
            try
            {
                using (SqlConnection cnn = new SqlConnection(connString))
                {
                    // Returns the rows affected: 1 when the id exists and 0 when it does not. No
                    // exception is raised for a missing id.
                    SqlCommand qry = new SqlCommand("UPDATE TBAARMAZON SET DESCRIPCION = @DESCRIPCION, ACTIVO = @ACTIVO WHERE IDARMAZON = @IDARMAZON;", cnn);
                    // SqlClient binds parameters by name, so adding @IDARMAZON before the ToSql
                    // parameters is fine.
                    qry.Parameters.AddWithValue("@IDARMAZON", item.IDARMAZON);
                    ToSql(item, ref qry);
                    cnn.Open();
                    result = qry.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Método tipo helper, que transforma un tipo de dato entity a un SQlCommand
        /// </summary>
        /// <param name="item">Armazon</param>
        /// <param name="qry">Cadena SQL</param>
        private static void ToSql(Entities.Armazon item, ref SqlCommand qry)
        {
            // An empty description is stored as NULL rather than as an empty string. Reading it
            // back leaves DESCRIPCION at its default.
            if (!string.IsNullOrEmpty(item.DESCRIPCION)) qry.Parameters.AddWithValue("@DESCRIPCION", item.DESCRIPCION); else qry.Parameters.AddWithValue("@DESCRIPCION", DBNull.Value);
            // A null ACTIVO is written as NULL and is not defaulted here.
            if (item.ACTIVO != null) qry.Parameters.AddWithValue("@ACTIVO", item.ACTIVO); else qry.Parameters.AddWithValue("@ACTIVO", DBNull.Value);

        }

        /// <summary>
        /// Método tipo helper, que transforma un tipo de dato SqlDataReader a entity
        /// </summary>
        /// <param name="reader">Registro de cursor tipo SqlDataReader</param>
        /// <returns></returns>
        public static Entities.Armazon ToEntity(SqlDataReader reader)
        {
            Entities.Armazon item = new Entities.Armazon();
            // The value goes through ToString and int.Parse, so any non-integer content in the
            // column throws a FormatException.
            if (reader["IDARMAZON"] != DBNull.Value) item.IDARMAZON = int.Parse(reader["IDARMAZON"].ToString());
            // DBNull.ToString() is an empty string, so this single check skips both NULL and empty
            // text.
            if (!string.IsNullOrEmpty(reader["DESCRIPCION"].ToString())) item.DESCRIPCION = reader["DESCRIPCION"].ToString();
            // A bit column converts to "True" or "False", which is the text bool.Parse accepts.
            if (reader["ACTIVO"] != DBNull.Value) item.ACTIVO = bool.Parse(reader["ACTIVO"].ToString());


            return item;
        }

    }
}
