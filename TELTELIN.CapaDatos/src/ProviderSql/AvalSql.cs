/*
 * Reads and writes TBAAVAL rows as Aval entities, each method opening its own connection from the
 * caller's connection string. GetAll, Get and GetByCliente select every column and turn each row
 * into an entity through ToEntity, while Insert and Update bind the twenty data columns through
 * ToSql. Insert and Update first call Get on the entity's IDAVAL, which opens a second connection
 * of its own, and write only when that lookup finds the row absent or present respectively. Get
 * and GetByCliente have no catch, so their errors reach the caller without the console write.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace TELTELIN.CapaDatos.ProviderSql
{
    /// <summary>
    /// Data access for TBAAVAL, the guarantors linked to a client through IDCLIENTE. GetAll,
    /// Insert and Update write errors to the console and then rethrow them.
    /// </summary>
    public class AvalSql
    {
        /// <summary>
        /// Método que obtiene todos los datos de la tabla TBAAVAL
        /// </summary>
        /// <param name="connString">Cadena de conexión</param>
        /// <returns>Devuelve lista de avales</returns>
        public static List<Entities.Aval> GetAll(string connString)
        {
            List<Entities.Aval> list = new List<Entities.Aval>();
            try
            {
                using (SqlConnection cnn = new SqlConnection(connString))
                {
                    string qry = string.Empty;
                    // SELECT * is used, so ToEntity needs every column it reads by name to exist
                    // in TBAAVAL. Otherwise the indexer throws and the error reaches the caller.
                    qry = "SELECT * FROM TBAAVAL";
                    SqlCommand cmd = new SqlCommand(qry, cnn);
                    cnn.Open();
                    // One entity per row is added in the order the reader returns them; an empty
                    // table gives an empty list.
                    SqlDataReader dr = cmd.ExecuteReader();

                    while (dr.Read())
                    {
                        list.Add(ToEntity(dr));
                    }
                }
            }
            catch (Exception ex)
            {
                // Console.Write prints only the message, with no newline, and the bare throw then
                // passes the original exception on unchanged.
                System.Console.Write(ex.Message);
                throw;
            }
            return list;
        }

        /// <summary>
        /// Returns null when no row has this IDAVAL; if several rows matched, the loop would keep
        /// the last one read.
        /// </summary>
        public static Entities.Aval Get(int id, string connString)
        {
            Entities.Aval item = null;
            // The connection is disposed when the block ends, even if ExecuteReader throws.
            using (SqlConnection cnn = new SqlConnection(connString))
            {

                string qry = string.Empty;
                qry = "SELECT * FROM TBAAVAL WHERE IDAVAL = @IDAVAL";
                SqlCommand cmd = new SqlCommand(qry, cnn);
                cmd.Parameters.AddWithValue("@IDAVAL", id);
                cnn.Open();
                SqlDataReader dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    item = ToEntity(dr);
                }
            }
            return item;
        }
        /// <summary>
        /// A client with several guarantors yields only the last row the reader delivers, and with
        /// no ORDER BY that row is not fixed; a client with none yields null.
        /// </summary>
        public static Entities.Aval GetByCliente(int id, string connString)
        {
            Entities.Aval item = null;
            using (SqlConnection cnn = new SqlConnection(connString))
            {

                string qry = string.Empty;
                qry = "SELECT * FROM TBAAVAL WHERE IDCLIENTE = @IDCLIENTE";
                SqlCommand cmd = new SqlCommand(qry, cnn);
                cmd.Parameters.AddWithValue("@IDCLIENTE", id);
                cnn.Open();
                SqlDataReader dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    item = ToEntity(dr);
                }
            }
            return item;
        }


        public static int Insert(Entities.Aval item, string connString)
        {
            int result = 0;
            try
            {
                using (SqlConnection cnn = new SqlConnection(connString))
                {
                    // Get opens its own connection while cnn is still closed. If a row with this
                    // IDAVAL already exists, nothing is inserted and Insert returns 0.
                    Entities.Aval avalExistente = Get(item.IDAVAL, connString);
                    if (avalExistente == null)
                    {
                        // IDAVAL is not in the column list, so the database assigns it and
                        // SCOPE_IDENTITY() returns it in the same batch.
                        SqlCommand qry = new SqlCommand("INSERT TBAAVAL(IDCLIENTE, IDCOLONIA,IDPOBLACION, IDMUNICIPIO, IDESTADO, NOMBRE, DOMICILIO, CP, RFC, CURP,CONTACTO,TELEFONO1, TELEFONO2, FAX, CELULAR, EMAIL, PAGINAWEB, OBSERVACIONES, NOEXTERIOR,NOINTERIOR) VALUES(@IDCLIENTE, @IDCOLONIA, @IDPOBLACION, @IDMUNICIPIO, @IDESTADO, @NOMBRE, @DOMICILIO, @CP, @RFC, @CURP, @CONTACTO, @TELEFONO1, @TELEFONO2, @FAX, @CELULAR, @EMAIL, @PAGINAWEB, @OBSERVACIONES, @NOEXTERIOR, @NOINTERIOR); SELECT SCOPE_IDENTITY()", cnn);
                        ToSql(item, ref qry);
                        cnn.Open();
                        // ExecuteScalar returns the identity as a decimal; Convert.ToInt32 turns,
                        // for example, 37 into the int 37 that Insert returns.
                        result = Convert.ToInt32(qry.ExecuteScalar());
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.Write(ex.Message);
                throw;
            }
            return result;
        }

        public static int Update(Entities.Aval item, string connString)
        {
            int result = 0;
            try
            {
                using (SqlConnection cnn = new SqlConnection(connString))
                {
                    // When Get finds no row for this IDAVAL, no UPDATE is sent and Update returns
                    // 0 without opening cnn.
                    Entities.Aval avalExistente = Get(item.IDAVAL, connString);
                    if (avalExistente != null)
                    {
                        SqlCommand qry = new SqlCommand("UPDATE TBAAVAL SET IDCLIENTE=@IDCLIENTE, IDCOLONIA=@IDCOLONIA, IDPOBLACION=@IDPOBLACION, IDMUNICIPIO=@IDMUNICIPIO, IDESTADO=@IDESTADO, NOMBRE=@NOMBRE, DOMICILIO=@DOMICILIO, CP=@CP, RFC=@RFC, CURP=@CURP,CONTACTO=@CONTACTO,TELEFONO1=@TELEFONO1, TELEFONO2=@TELEFONO2, FAX=@FAX, CELULAR=@CELULAR, EMAIL=@EMAIL, PAGINAWEB=@PAGINAWEB, OBSERVACIONES=@OBSERVACIONES, NOEXTERIOR=@NOEXTERIOR, NOINTERIOR=@NOINTERIOR WHERE IDAVAL=@IDAVAL; ", cnn);
                        // The key is bound here because ToSql binds only the data columns, not the
                        // @IDAVAL used in the WHERE clause.
                        qry.Parameters.AddWithValue("@IDAVAL", item.IDAVAL);
                        ToSql(item, ref qry);
                        cnn.Open();
                        // ExecuteNonQuery reports the rows changed, normally 1 after the lookup
                        // above found the row.
                        result = qry.ExecuteNonQuery();

                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.Write(ex.Message);
                throw;
            }
            return result;
        }
        /// <summary>
        /// Insert and Update share this method, so its twenty parameter names must match the
        /// placeholders in both statements; every placeholder gets a value in one branch or the
        /// other.
        /// </summary>
        private static void ToSql(Entities.Aval item, ref SqlCommand qry)
        {
            // The five id columns are sent as DBNull.Value when the entity holds null, leaving the
            // column NULL instead of failing on an unbound parameter.
            if (item.IDCLIENTE != null) qry.Parameters.AddWithValue("@IDCLIENTE", item.IDCLIENTE); else qry.Parameters.AddWithValue("@IDCLIENTE", DBNull.Value);
            if (item.IDCOLONIA != null) qry.Parameters.AddWithValue("@IDCOLONIA", item.IDCOLONIA); else qry.Parameters.AddWithValue("@IDCOLONIA", DBNull.Value);
            if (item.IDPOBLACION != null) qry.Parameters.AddWithValue("@IDPOBLACION", item.IDPOBLACION); else qry.Parameters.AddWithValue("@IDPOBLACION", DBNull.Value);
            if (item.IDMUNICIPIO != null) qry.Parameters.AddWithValue("@IDMUNICIPIO", item.IDMUNICIPIO); else qry.Parameters.AddWithValue("@IDMUNICIPIO", DBNull.Value);
            if (item.IDESTADO != null) qry.Parameters.AddWithValue("@IDESTADO", item.IDESTADO); else qry.Parameters.AddWithValue("@IDESTADO", DBNull.Value);
            // From here on, a null or empty string is stored as SQL NULL, so an empty text never
            // reaches TBAAVAL.
            if (!string.IsNullOrEmpty(item.NOMBRE)) qry.Parameters.AddWithValue("@NOMBRE", item.NOMBRE); else qry.Parameters.AddWithValue("@NOMBRE", DBNull.Value);
            if (!string.IsNullOrEmpty(item.DOMICILIO)) qry.Parameters.AddWithValue("@DOMICILIO", item.DOMICILIO); else qry.Parameters.AddWithValue("@DOMICILIO", DBNull.Value);
            if (!string.IsNullOrEmpty(item.CP)) qry.Parameters.AddWithValue("@CP", item.CP); else qry.Parameters.AddWithValue("@CP", DBNull.Value);
            if (!string.IsNullOrEmpty(item.RFC)) qry.Parameters.AddWithValue("@RFC", item.RFC); else qry.Parameters.AddWithValue("@RFC", DBNull.Value);
            if (!string.IsNullOrEmpty(item.CURP)) qry.Parameters.AddWithValue("@CURP", item.CURP); else qry.Parameters.AddWithValue("@CURP", DBNull.Value);
            if (!string.IsNullOrEmpty(item.CONTACTO)) qry.Parameters.AddWithValue("@CONTACTO", item.CONTACTO); else qry.Parameters.AddWithValue("@CONTACTO", DBNull.Value);
            if (!string.IsNullOrEmpty(item.TELEFONO1)) qry.Parameters.AddWithValue("@TELEFONO1", item.TELEFONO1); else qry.Parameters.AddWithValue("@TELEFONO1", DBNull.Value);
            if (!string.IsNullOrEmpty(item.TELEFONO2)) qry.Parameters.AddWithValue("@TELEFONO2", item.TELEFONO2); else qry.Parameters.AddWithValue("@TELEFONO2", DBNull.Value);
            if (!string.IsNullOrEmpty(item.FAX)) qry.Parameters.AddWithValue("@FAX", item.FAX); else qry.Parameters.AddWithValue("@FAX", DBNull.Value);
            if (!string.IsNullOrEmpty(item.CELULAR)) qry.Parameters.AddWithValue("@CELULAR", item.CELULAR); else qry.Parameters.AddWithValue("@CELULAR", DBNull.Value);
            if (!string.IsNullOrEmpty(item.EMAIL)) qry.Parameters.AddWithValue("@EMAIL", item.EMAIL); else qry.Parameters.AddWithValue("@EMAIL", DBNull.Value);
            if (!string.IsNullOrEmpty(item.PAGINAWEB)) qry.Parameters.AddWithValue("@PAGINAWEB", item.PAGINAWEB); else qry.Parameters.AddWithValue("@PAGINAWEB", DBNull.Value);
            if (!string.IsNullOrEmpty(item.OBSERVACIONES)) qry.Parameters.AddWithValue("@OBSERVACIONES", item.OBSERVACIONES); else qry.Parameters.AddWithValue("@OBSERVACIONES", DBNull.Value);
            if (!string.IsNullOrEmpty(item.NOEXTERIOR)) qry.Parameters.AddWithValue("@NOEXTERIOR", item.NOEXTERIOR); else qry.Parameters.AddWithValue("@NOEXTERIOR", DBNull.Value);
            if (!string.IsNullOrEmpty(item.NOINTERIOR)) qry.Parameters.AddWithValue("@NOINTERIOR", item.NOINTERIOR); else qry.Parameters.AddWithValue("@NOINTERIOR", DBNull.Value);
        }

        /// <summary>
        /// Reads columns by name, so it works with the SELECT * queries above only while TBAAVAL
        /// has every column listed here.
        /// </summary>
        private static Entities.Aval ToEntity(SqlDataReader reader)
        {
            Entities.Aval item = new Entities.Aval();
            // Numbers go through ToString and int.Parse: a stored 12 becomes "12" and then 12,
            // while NULL leaves the property at its default.
            if (reader["IDAVAL"] != DBNull.Value) item.IDAVAL = int.Parse(reader["IDAVAL"].ToString());
            if (reader["IDCLIENTE"] != DBNull.Value) item.IDCLIENTE = int.Parse(reader["IDCLIENTE"].ToString());
            if (reader["IDPOBLACION"] != DBNull.Value) item.IDPOBLACION = int.Parse(reader["IDPOBLACION"].ToString());
            if (reader["IDCOLONIA"] != DBNull.Value) item.IDCOLONIA = int.Parse(reader["IDCOLONIA"].ToString());
            if (reader["IDMUNICIPIO"] != DBNull.Value) item.IDMUNICIPIO = int.Parse(reader["IDMUNICIPIO"].ToString());
            if (reader["IDESTADO"] != DBNull.Value) item.IDESTADO = int.Parse(reader["IDESTADO"].ToString());
            // A NULL column reads as DBNull, whose ToString is empty, so NULL and an empty string
            // both leave the text property unset.
            if (!string.IsNullOrEmpty(reader["NOMBRE"].ToString())) item.NOMBRE = reader["NOMBRE"].ToString();
            if (!string.IsNullOrEmpty(reader["DOMICILIO"].ToString())) item.DOMICILIO = reader["DOMICILIO"].ToString();
            if (!string.IsNullOrEmpty(reader["CP"].ToString())) item.CP = reader["CP"].ToString();
            if (!string.IsNullOrEmpty(reader["RFC"].ToString())) item.RFC = reader["RFC"].ToString();
            if (!string.IsNullOrEmpty(reader["CURP"].ToString())) item.CURP = reader["CURP"].ToString();
            if (!string.IsNullOrEmpty(reader["CONTACTO"].ToString())) item.CONTACTO = reader["CONTACTO"].ToString();
            if (!string.IsNullOrEmpty(reader["TELEFONO1"].ToString())) item.TELEFONO1 = reader["TELEFONO1"].ToString();
            if (!string.IsNullOrEmpty(reader["TELEFONO2"].ToString())) item.TELEFONO2 = reader["TELEFONO2"].ToString();
            if (!string.IsNullOrEmpty(reader["FAX"].ToString())) item.FAX = reader["FAX"].ToString();
            if (!string.IsNullOrEmpty(reader["FAX"].ToString())) item.FAX = reader["FAX"].ToString();
            if (!string.IsNullOrEmpty(reader["CELULAR"].ToString())) item.CELULAR = reader["CELULAR"].ToString();
            if (!string.IsNullOrEmpty(reader["EMAIL"].ToString())) item.EMAIL = reader["EMAIL"].ToString();
            if (!string.IsNullOrEmpty(reader["PAGINAWEB"].ToString())) item.PAGINAWEB = reader["PAGINAWEB"].ToString();
            if (!string.IsNullOrEmpty(reader["OBSERVACIONES"].ToString())) item.OBSERVACIONES = reader["OBSERVACIONES"].ToString();
            if (!string.IsNullOrEmpty(reader["NOEXTERIOR"].ToString())) item.NOEXTERIOR = reader["NOEXTERIOR"].ToString();
            if (!string.IsNullOrEmpty(reader["NOINTERIOR"].ToString())) item.NOINTERIOR = reader["NOINTERIOR"].ToString();
            // Properties whose columns were NULL or empty keep the defaults the new Aval started
            // with.
            return item;
        }
    }
}
