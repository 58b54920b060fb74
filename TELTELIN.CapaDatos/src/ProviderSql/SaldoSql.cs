/*
 * Reads and changes per-user balances in TBASALDO. Each public method opens its own connection,
 * builds SQL text, binds values directly or through ToSql, and maps result rows through ToEntity.
 * The esRalveTiaHabilitado or ralveTiaEsActivo flag adds USUARIOIDAPP, so rows are matched or
 * written by both IDUSUARIO and USUARIOIDAPP. ActualizarSaldo adds or subtracts an amount in one
 * batch and returns the balance before and after, captured with OUTPUT. Every method rethrows the
 * exceptions it catches, so failures reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class SaldoSql
    {
        /// <summary>
        /// Returns every balance row with the five columns ToEntity reads. An empty table yields an
        /// empty list.
        /// </summary>
        public static List<Saldo> GetAll(string connString)
        {
            var lst = new List<Saldo>();
            try
            {
                using (var conn = new SqlConnection(connString))
                {
                    conn.Open();

                    string qryStr = string.Empty;

                    qryStr += "SELECT " +
                              "IDSALDO, " +
                              "IDUSUARIO, " +
                              "SALDO, " +
                              "PROCESANDO, " +
                              "USUARIOIDAPP " +
                              "FROM TBASALDO";

                    var cmd = new SqlCommand(qryStr, conn);
                    var dr = cmd.ExecuteReader();

                    while (dr.Read())
                    {
                        lst.Add(ToEntity(dr));
                    }
                }
            }
            catch (Exception ex)
            {

                throw ex;
            }
            return lst;
        }

        /// <summary>
        /// Finds the balance for idUsuaro, narrowed by USUARIOIDAPP when the flag is set. Returns
        /// null if no row matches, or the last row read if several match. With the flag set and
        /// usuarioIdAplicacion null, the comparison USUARIOIDAPP = NULL is not true under the
        /// default ANSI_NULLS setting, so null is returned.
        /// </summary>
        public static Saldo Get(int idUsuaro, string connString, bool esRalveTiaHabilitado, Guid? usuarioIdAplicacion)
        {
            Saldo item = null;
            try
            {
                using (var conn = new SqlConnection(connString))
                {
                    conn.Open();
                    var cmd = new SqlCommand();
                    string qryStr = string.Empty;

                    qryStr += "SELECT " +
                              "IDSALDO, " +
                              "IDUSUARIO, " +
                              "SALDO, " +
                              "PROCESANDO, " +
                              "USUARIOIDAPP " +
                              "FROM TBASALDO " +
                              "WHERE IDUSUARIO = @IDUSUARIO";

                    if (esRalveTiaHabilitado)
                    {
                        qryStr += " AND USUARIOIDAPP = @USUARIOIDAPP";
                        cmd = new SqlCommand(qryStr, conn);
                        cmd.Parameters.AddWithValue("@IDUSUARIO", idUsuaro);
                        // The cast to object lets ?? pick DBNull.Value when usuarioIdAplicacion
                        // has no value, so the parameter carries a database NULL.
                        cmd.Parameters.AddWithValue("@USUARIOIDAPP", (object)usuarioIdAplicacion ?? DBNull.Value);
                    }
                    else
                    {
                        cmd = new SqlCommand(qryStr, conn);
                        cmd.Parameters.AddWithValue("@IDUSUARIO", idUsuaro);
                    }

                    var dr = cmd.ExecuteReader();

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
        /// Inserts a balance row and returns its new IDSALDO from SCOPE_IDENTITY. A missing SALDO
        /// becomes 0 and a missing PROCESANDO becomes false before binding. These defaults are
        /// written back onto the caller's item.
        /// </summary>
        public static int Insert(Saldo item, string connString, bool esRalveTiaHabilitado)
        {
            var result = 0;
            try
            {
                if (!item.SALDO.HasValue)
                {
                    item.SALDO = new decimal();
                }

                if (!item.PROCESANDO.HasValue)
                    item.PROCESANDO = false;

                using (var conn = new SqlConnection(connString))
                {
                    conn.Open();
                    string qryStr = string.Empty;

                    // ToSql gets the same flag, so @USUARIOIDAPP is bound only when this statement
                    // includes the USUARIOIDAPP column.
                    if (esRalveTiaHabilitado)
                    {
                        qryStr += "INSERT TBASALDO (IDUSUARIO," +
                                  "SALDO, " +
                                  "PROCESANDO, " +
                                  "USUARIOIDAPP) " +
                                  "VALUES (@IDUSUARIO," +
                                  "@SALDO, " +
                                  "@PROCESANDO, " +
                                  "@USUARIOIDAPP); ";
                    }
                    else
                    {
                        qryStr += "INSERT TBASALDO (IDUSUARIO," +
                                  "SALDO, " +
                                  "PROCESANDO) " +
                                  "VALUES (@IDUSUARIO," +
                                  "@SALDO, " +
                                  "@PROCESANDO); ";
                    }

                    qryStr += "SELECT SCOPE_IDENTITY()";

                    var cmd = new SqlCommand(qryStr, conn);
                    ToSql(item, ref cmd, esRalveTiaHabilitado);
                    result = Convert.ToInt32(cmd.ExecuteScalar());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Sets SALDO and PROCESANDO on the user's row to the item's values, also matching the app
        /// id when flagged. Returns the affected-row count from ExecuteNonQuery, and the OUTPUT
        /// rows are not read. A user with no row yields 0.
        /// </summary>
        public static int UpdateSaldo(Saldo item, string connString, bool esRalveTiaHabilitado)
        {
            var result = 0;
            try
            {
                using (var conn = new SqlConnection(connString))
                {
                    conn.Open();
                    string qryStr = string.Empty;
                    var cmd = new SqlCommand();

                    qryStr += "UPDATE TBASALDO SET " +
                              "SALDO = @SALDO, " +
                              "PROCESANDO = @PROCESANDO " +
                              "OUTPUT " +
                              "INSERTED.IDSALDO " +
                              "WHERE IDUSUARIO = @IDUSUARIO";

                    if (esRalveTiaHabilitado)
                    {
                        qryStr += " AND USUARIOIDAPP = @USUARIOIDAPP";
                        cmd = new SqlCommand(qryStr, conn);
                    }
                    else
                    {
                        cmd = new SqlCommand(qryStr, conn);
                    }

                    // ToSql binds @IDUSUARIO, @SALDO and @PROCESANDO from the item, plus
                    // @USUARIOIDAPP when flagged. An item whose IDUSUARIO is null sends NULL,
                    // which matches no row.
                    ToSql(item, ref cmd, esRalveTiaHabilitado);

                    result = cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        public static int UpdateProcesando(Saldo item, string connString, bool esRalveTiaHabilitado)
        {
            var result = 0;
            try
            {
                string qryStr = string.Empty;
                var cmd = new SqlCommand();

                using (var conn = new SqlConnection(connString))
                {
                    conn.Open();
                    qryStr += "UPDATE TBASALDO SET " +
                              "PROCESANDO = @PROCESANDO " +
                              "OUTPUT " +
                              "INSERTED.IDSALDO " +
                              "WHERE IDUSUARIO = @IDUSUARIO";

                    if (esRalveTiaHabilitado)
                        qryStr += " AND USUARIOIDAPP = @USUARIOIDAPP";

                    cmd = new SqlCommand(qryStr, conn);
                    ToSql(item, ref cmd, esRalveTiaHabilitado);

                    result = cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        public static SaldoResult ActualizarSaldo(int? idUsuario, decimal importe, bool esSuma, string connString, bool ralveTiaEsActivo = false, Guid? usuarioIdApp = null)
        {
            SaldoResult saldoRes=new SaldoResult();
            try
            {
                using (var conn = new SqlConnection(connString))
                {
                    conn.Open();
                    var cmd = new SqlCommand();
                    var qryStr = string.Empty;

                    if (ralveTiaEsActivo)
                    {
                        if (esSuma)
                        {
                            qryStr += "DECLARE @SALDO TABLE (SALDOANTERIORMOV MONEY, SALDODESPUESMOV MONEY); ";
                            qryStr += "UPDATE TBASALDO SET ";
                            // The new SALDO is the stored balance plus @CANTIDAD. The subquery and
                            // the outer WHERE filter on the same user and app, so the row that is
                            // read is the row that is written.
                            qryStr += "SALDO = (SELECT SALDO + @CANTIDAD FROM TBASALDO WHERE IDUSUARIO = @IDUSUARIO  AND USUARIOIDAPP = @USUARIOIDAPP) ";
                            qryStr += "OUTPUT deleted.SALDO AS SALDOANTERIORMOV, inserted.SALDO AS SALDODESPUESMOV INTO @SALDO ";
                            qryStr += "WHERE IDUSUARIO = @IDUSUARIO ";
                            qryStr+="AND USUARIOIDAPP = @USUARIOIDAPP; ";
                            qryStr += " SELECT * FROM @SALDO";
                        }
                        else
                        {
                            qryStr += "DECLARE @SALDO TABLE (SALDOANTERIORMOV MONEY, SALDODESPUESMOV MONEY); ";
                            qryStr += "UPDATE TBASALDO SET ";
                            // Same as the addition batch except that @CANTIDAD is subtracted. An
                            // amount larger than the balance gives a negative result, e.g. 20 - 30
                            // = -10.
                            qryStr += "SALDO = (SELECT SALDO - @CANTIDAD FROM TBASALDO WHERE IDUSUARIO = @IDUSUARIO  AND USUARIOIDAPP = @USUARIOIDAPP) ";
                            qryStr += "OUTPUT deleted.SALDO AS SALDOANTERIORMOV, inserted.SALDO AS SALDODESPUESMOV INTO @SALDO ";
                            qryStr += "WHERE IDUSUARIO = @IDUSUARIO ";
                            qryStr += "AND USUARIOIDAPP = @USUARIOIDAPP; ";
                            qryStr += " SELECT * FROM @SALDO";
                        }

                        cmd = new SqlCommand(qryStr, conn);
                        // The app-id parameter is added only in this branch, because only these
                        // statements reference @USUARIOIDAPP.
                        cmd.Parameters.AddWithValue("@USUARIOIDAPP",usuarioIdApp);
                    }
                    else
                    {
                        if (esSuma)
                        {
                            qryStr += "DECLARE @SALDO TABLE (SALDOANTERIORMOV MONEY, SALDODESPUESMOV MONEY); ";
                            qryStr += "UPDATE TBASALDO SET ";
                            // Without the flag, the row is matched on IDUSUARIO alone.
                            qryStr += "SALDO = (SELECT SALDO + @CANTIDAD FROM TBASALDO WHERE IDUSUARIO = @IDUSUARIO) ";
                            qryStr += "OUTPUT deleted.SALDO AS SALDOANTERIORMOV, inserted.SALDO AS SALDODESPUESMOV INTO @SALDO ";
                            qryStr += "WHERE IDUSUARIO = @IDUSUARIO; ";
                            qryStr += "SELECT * FROM @SALDO";
                        }
                        else
                        {
                            qryStr += "DECLARE @SALDO TABLE (SALDOANTERIORMOV MONEY, SALDODESPUESMOV MONEY); ";
                            qryStr += "UPDATE TBASALDO SET ";
                            qryStr += "SALDO = (SELECT SALDO - @CANTIDAD FROM TBASALDO WHERE IDUSUARIO = @IDUSUARIO) ";
                            qryStr += "OUTPUT deleted.SALDO AS SALDOANTERIORMOV, inserted.SALDO AS SALDODESPUESMOV INTO @SALDO ";
                            qryStr += "WHERE IDUSUARIO = @IDUSUARIO; ";
                            qryStr += "SELECT * FROM @SALDO";
                        }
                        cmd = new SqlCommand(qryStr, conn);
                    }
                    
                    // A null idUsuario is bound as a null parameter. No row then matches, the
                    // reader yields nothing, and saldoRes keeps no balances.
                    cmd.Parameters.AddWithValue("@IDUSUARIO", idUsuario);
                    cmd.Parameters.AddWithValue("@CANTIDAD", importe);
                    var dr=cmd.ExecuteReader();

                    // Each row read replaces saldoRes, so if more than one row was updated, the
                    // balances of the last one are returned.
                    while (dr.Read())
                    {
                        saldoRes=new SaldoResult();
                        if(dr["SALDOANTERIORMOV"]!=DBNull.Value)
                            saldoRes.SaldoInicial = decimal.Parse(dr["SALDOANTERIORMOV"].ToString());
                        if (dr["SALDODESPUESMOV"] != DBNull.Value)
                            saldoRes.SaldoFinal = decimal.Parse(dr["SALDODESPUESMOV"].ToString());
                    }
                    // When no row was updated, saldoRes is the empty result made above, so the
                    // caller receives zero affected rows and no balances.
                    saldoRes.RegistrosAfectados = dr.RecordsAffected;

                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
            return saldoRes;
        }

        /// <summary>
        /// Holds the outcome of ActualizarSaldo: the balance before and after the change, both null
        /// when no row was updated, and the reader's RecordsAffected.
        /// </summary>
        public class SaldoResult
        {
            public decimal? SaldoInicial { get; set; }
            public decimal? SaldoFinal { get; set; }
            public int RegistrosAfectados { get; set; }
        }


        private static void ToSql(Saldo item, ref SqlCommand sqlCmd, bool esRalveTiaHabilitado)
        {
            if (item.IDUSUARIO.HasValue)
                sqlCmd.Parameters.AddWithValue("@IDUSUARIO", item.IDUSUARIO);
            else
                sqlCmd.Parameters.AddWithValue("@IDUSUARIO", DBNull.Value);

            if (item.SALDO.HasValue)
                sqlCmd.Parameters.AddWithValue("@SALDO", item.SALDO);
            else
                sqlCmd.Parameters.AddWithValue("@SALDO", DBNull.Value);

            if (item.PROCESANDO.HasValue)
                sqlCmd.Parameters.AddWithValue("@PROCESANDO", item.PROCESANDO);
            else
                sqlCmd.Parameters.AddWithValue("@PROCESANDO", DBNull.Value);

            if (esRalveTiaHabilitado)
            {
                if (item.USUARIOIDAPP.HasValue)
                    sqlCmd.Parameters.AddWithValue("@USUARIOIDAPP", item.USUARIOIDAPP);
                else
                    sqlCmd.Parameters.AddWithValue("@USUARIOIDAPP", DBNull.Value);
            }
        }

        /// <summary>
        /// Maps the reader's current row to a Saldo and leaves NULL columns unset. Each value is
        /// parsed from its string form, so PROCESANDO must read as "True" or "False", as a bit
        /// column does, and USUARIOIDAPP must be a GUID string.
        /// </summary>
        private static Saldo ToEntity(SqlDataReader reader)
        {
            var item = new Saldo();
            if (reader["IDSALDO"] != DBNull.Value)
                item.IDSALDO = int.Parse(reader["IDSALDO"].ToString());
            if (reader["IDUSUARIO"] != DBNull.Value)
                item.IDUSUARIO = int.Parse(reader["IDUSUARIO"].ToString());
            if (reader["SALDO"] != DBNull.Value)
                item.SALDO = decimal.Parse(reader["SALDO"].ToString());
            if (reader["PROCESANDO"] != DBNull.Value)
                item.PROCESANDO = bool.Parse(reader["PROCESANDO"].ToString());
            if (reader["USUARIOIDAPP"] != DBNull.Value)
                item.USUARIOIDAPP = new Guid(reader["USUARIOIDAPP"].ToString());
            return item;
        }
    }
}
