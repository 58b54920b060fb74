/*
 * Reads and writes batch rows in TBALOTE. Each method opens and disposes its own SqlConnection, so
 * calls share no connection or transaction. Lookups build a parameterized SELECT, narrowed by
 * product when esRalveTiaHabilitado is set, and map rows through ToEntity. Insert binds its values
 * through ToSql and reads the new key back, and ActualizaCantidadLote changes one batch's stock in
 * place. Error handling differs: the lookups by batch rethrow, GetAllByProductoId has no catch,
 * ActualizaCantidadLote rethrows, and Insert prints the error and returns 0.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class LoteSql
    {
        /// <summary>
        /// Finds a batch by its LOTE value. Returns null if nothing matches. A query error is
        /// written to the console and rethrown.
        /// </summary>
        public static Lote GetByLoteNumero(string lote, int productoId, string connString, bool esRalveTiaHabilitado = false)
        {
            Lote item = null;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string qry = string.Empty;
                    SqlCommand sqlCmd;

                    // With the flag set the match is also limited to productoId; without it
                    // productoId is never bound, so a batch code used by several products can
                    // match any of them.
                    if (esRalveTiaHabilitado)
                    {
                        qry = "SELECT IDLOTE, IDPRODUCTO, IDEXISTENCIA, LOTE, FECHACAD, EXISTENCIA, ACTIVO FROM TBALOTE WHERE LOTE LIKE @LOTE AND IDPRODUCTO = @IDPRODUCTO";
                        sqlCmd = new SqlCommand(qry, conn);
                        sqlCmd.Parameters.AddWithValue("@IDPRODUCTO", productoId);
                    }
                    else
                    {
                        qry = "SELECT IDLOTE, IDPRODUCTO, IDEXISTENCIA, LOTE, FECHACAD, EXISTENCIA, ACTIVO FROM TBALOTE WHERE LOTE LIKE @LOTE";
                        sqlCmd = new SqlCommand(qry, conn);
                    }

                    // The value reaches LIKE unchanged, so % or _ inside lote act as wildcards,
                    // while a plain code such as A123 behaves as an equality test.
                    sqlCmd.Parameters.AddWithValue("@LOTE", lote);

                    conn.Open();
                    var reader = sqlCmd.ExecuteReader();
                    // Each matching row is mapped and overwrites the previous one, so with several
                    // matches the result is the last row the reader returns.
                    while (reader.Read())
                    {
                        item = ToEntity(reader, esRalveTiaHabilitado);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }

            return item;
        }

        /// <summary>
        /// Returns the active batches of a product whose stock is strictly above the threshold.
        /// With the default 0, a batch holding 0 is left out and one holding 0.5 is kept. No match
        /// gives an empty list. There is no catch here, so connection and query errors reach the
        /// caller.
        /// </summary>
        public static List<Lote> GetAllByProductoId(int productoId, string connString, double existencia = 0.0000, bool esRalveTiaHabilitado = false)
        {
            var result = new List<Lote>();

            using (SqlConnection conn = new SqlConnection(connString))
            {

                string qry = string.Empty;
                qry = "SELECT IDLOTE, IDPRODUCTO, IDEXISTENCIA, LOTE, FECHACAD, EXISTENCIA, ACTIVO FROM TBALOTE WHERE IDPRODUCTO = @IDPRODUCTO AND ACTIVO = '-1'  AND EXISTENCIA > @EXISTENCIA ";
                SqlCommand sqlCmd = new SqlCommand(qry, conn);
                sqlCmd.Parameters.AddWithValue("@IDPRODUCTO", productoId);
                sqlCmd.Parameters.AddWithValue("@EXISTENCIA", existencia);

                conn.Open();
                var reader = sqlCmd.ExecuteReader();
                while (reader.Read())
                {
                    result.Add(ToEntity(reader, esRalveTiaHabilitado));
                }
            }

            return result;
        }

        /// <summary>
        /// Looks up one batch by id. The product check applies only when the flag is set. Returns
        /// null when the row is missing. A query failure is rethrown.
        /// </summary>
        public static Lote Get(int loteId, int productoId, string connString, bool esRalveTiaHabilitado = false)
        {
            Lote item = null;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string qry = string.Empty;
                    SqlCommand sqlCmd;

                    if (esRalveTiaHabilitado)
                    {
                        qry = "SELECT IDLOTE, IDPRODUCTO, IDEXISTENCIA, LOTE, FECHACAD, EXISTENCIA, ACTIVO FROM TBALOTE WHERE IDLOTE = @IDLOTE AND IDPRODUCTO = @IDPRODUCTO";
                        sqlCmd = new SqlCommand(qry, conn);
                        sqlCmd.Parameters.AddWithValue("@IDPRODUCTO", productoId);
                    }
                    else
                    {
                        qry = "SELECT IDLOTE, IDPRODUCTO, IDEXISTENCIA, LOTE, FECHACAD, EXISTENCIA, ACTIVO FROM TBALOTE WHERE IDLOTE = @IDLOTE";
                        sqlCmd = new SqlCommand(qry, conn);
                    }

                    sqlCmd.Parameters.AddWithValue("@IDLOTE", loteId);

                    conn.Open();
                    var reader = sqlCmd.ExecuteReader();
                    // The loop keeps the last row read. item stays null when the id, or the id and
                    // product pair, is absent.
                    while (reader.Read())
                    {
                        item = ToEntity(reader, esRalveTiaHabilitado);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }

            return item;
        }

        /// <summary>
        /// Adds a batch and returns its new IDLOTE. It returns 0 when anything fails, because the
        /// catch only prints the message and falls through to the initial value.
        /// esRalveTiaHabilitado does not change the statement.
        /// </summary>
        public static int Insert(Lote item, string connString, bool esRalveTiaHabilitado = false)
        {
            int result = 0;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // SCOPE_IDENTITY in the same batch returns the key generated by this INSERT.
                    // ExecuteScalar yields it as a decimal, and Convert.ToInt32 narrows it to int.
                    SqlCommand qry = new SqlCommand("INSERT TBALOTE(IDPRODUCTO, IDEXISTENCIA, LOTE, FECHACAD, EXISTENCIA, ACTIVO) VALUES(@IDPRODUCTO, @IDEXISTENCIA, @LOTE, @FECHACAD, @EXISTENCIA, @ACTIVO); SELECT SCOPE_IDENTITY()", conn);
                    ToSql(item, ref qry);  
                    conn.Open();
                    result = Convert.ToInt32(qry.ExecuteScalar());
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Adds cantidad to the EXISTENCIA of one batch, or subtracts it when esSuma is false, and
        /// returns the rows affected: 1 when IDLOTE exists, 0 otherwise. For a stock of 10 and
        /// cantidad 3, the sum stores 13 and the subtraction stores 7. No floor is applied, so
        /// subtracting 12 stores -2.
        /// </summary>
        public static int ActualizaCantidadLote(int idLote, decimal cantidad, bool esSuma, string connString)
        {
            int result = 0;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {

                    SqlCommand qry = new SqlCommand();
                    if (esSuma)
                        qry = new SqlCommand("UPDATE TBALOTE SET EXISTENCIA = (SELECT EXISTENCIA + @CANTIDAD FROM TBALOTE WHERE IDLOTE=@IDLOTE) WHERE IDLOTE=@IDLOTE", conn);
                    else
                        qry = new SqlCommand("UPDATE TBALOTE SET EXISTENCIA = (SELECT EXISTENCIA - @CANTIDAD FROM TBALOTE WHERE IDLOTE=@IDLOTE) WHERE IDLOTE=@IDLOTE", conn);

                    qry.Parameters.AddWithValue("@IDLOTE", idLote);
                    qry.Parameters.AddWithValue("@CANTIDAD", cantidad);
                    conn.Open();
                    result = qry.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return result;
        }

        #region "Helpers"
        /// <summary>
        /// Binds all six parameters named in the INSERT text, so none can be skipped. A null value,
        /// or an empty LOTE, is sent as DBNull and stored as NULL.
        /// </summary>
        private static void ToSql(Lote item, ref SqlCommand qry)
        {
            if (item.IDPRODUCTO != null)
                qry.Parameters.AddWithValue("@IDPRODUCTO", item.IDPRODUCTO);
            else
                qry.Parameters.AddWithValue("@IDPRODUCTO", DBNull.Value);

            if (item.IDEXISTENCIA != null)
                qry.Parameters.AddWithValue("@IDEXISTENCIA", item.IDEXISTENCIA);
            else
                qry.Parameters.AddWithValue("@IDEXISTENCIA", DBNull.Value);

            if (!string.IsNullOrEmpty(item.LOTE))
                qry.Parameters.AddWithValue("@LOTE", item.LOTE);
            else
                qry.Parameters.AddWithValue("@LOTE", DBNull.Value);

            if (item.FECHACAD != null)
                qry.Parameters.AddWithValue("@FECHACAD", item.FECHACAD);
            else
                qry.Parameters.AddWithValue("@FECHACAD", DBNull.Value);

            if (item.EXISTENCIA != null)
                qry.Parameters.AddWithValue("@EXISTENCIA", item.EXISTENCIA);
            else
                qry.Parameters.AddWithValue("@EXISTENCIA", DBNull.Value);

            if (item.ACTIVO != null)
                qry.Parameters.AddWithValue("@ACTIVO", item.ACTIVO);
            else
                qry.Parameters.AddWithValue("@ACTIVO", DBNull.Value);
        }

        /// <summary>
        /// Builds a Lote from the current reader row. A NULL column leaves its property at the
        /// default. Each value is turned into text and parsed back, so EXISTENCIA ends up as a
        /// float.
        /// </summary>
        private static Lote ToEntity(SqlDataReader reader, bool esRalveTiaHabilitado)
        {
            var item = new Lote();

            if (reader["IDLOTE"] != DBNull.Value)
                item.IDLOTE = int.Parse(reader["IDLOTE"].ToString());

            if (reader["IDPRODUCTO"] != DBNull.Value)
                item.IDPRODUCTO = int.Parse(reader["IDPRODUCTO"].ToString());

            if (reader["IDEXISTENCIA"] != DBNull.Value)
                item.IDEXISTENCIA = int.Parse(reader["IDEXISTENCIA"].ToString());

            // A NULL column prints as an empty string, so a NULL LOTE and an empty one both leave
            // the property unset.
            if (!string.IsNullOrEmpty(reader["LOTE"].ToString()))
                item.LOTE = reader["LOTE"].ToString();

            if (reader["FECHACAD"] != DBNull.Value)
                item.FECHACAD = DateTime.Parse(reader["FECHACAD"].ToString());

            if (reader["EXISTENCIA"] != DBNull.Value)
                item.EXISTENCIA = float.Parse(reader["EXISTENCIA"].ToString());

            if (reader["ACTIVO"] != DBNull.Value)
                item.ACTIVO = short.Parse(reader["ACTIVO"].ToString());

            return item;
        }
        #endregion
    }
}
