/*
 * Reads and writes rows of the TBAALMMOVDET table through plain SqlClient commands and maps them
 * to and from AlmacenMovimientoDetalle objects. Each public method picks one of two SQL texts from
 * esRalveTiaHabilitado, adds its parameters, runs the command and, for reads, hands each row to
 * ToEntity, while Insert and Update bind their values through ToSql. The flag a method receives
 * must be the same one it passes on to ToEntity or ToSql, because the flag decides both whether
 * IDAPLICACION appears in the SQL and whether the mapper reads or binds that column.
 * GetAllByAlmacenMovimiento also calls LoteSql.Get to attach each line's lot.
 */
using TELTELIN.CapaDatos.Entities;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading.Tasks;

namespace TELTELIN.CapaDatos.ProviderSql
{
    /// <summary>
    /// Data access for warehouse movement detail lines in TBAALMMOVDET. Every method opens and
    /// disposes its own connection. When esRalveTiaHabilitado is true, rows are filtered by
    /// IDAPLICACION on read and tagged with it on write. Errors are written to the console and
    /// swallowed, so callers get null, an empty list or 0 instead of an exception.
    /// </summary>
    public class AlmacenMovimientoDetalleSql
    {
        /// <summary>
        /// retorna una AlmacenMovimientoDetalle por su numero IDALMMOVDET
        /// </summary>
        /// <param name="id"></param>
        /// <param name="connString"></param>
        /// <param name="esRalveTiaHabilitado"></param>
        /// <param name="aplicacionId"></param>
        /// <returns></returns>
        public static async Task<AlmacenMovimientoDetalle> GetAsync(int id, string connString, bool esRalveTiaHabilitado = false, Guid? aplicacionId = null)
        {
            // Stays null when no row matches or when the query throws, so a null result does not
            // tell the caller which of the two happened.
            AlmacenMovimientoDetalle entity = null;

            try
            {
                using (var conn = new SqlConnection(connString))
                {
                    string qry = string.Empty;
                    SqlCommand sqlCmd;

                    // This branch also selects IDSUCURSALDESTINO and IDTIPOMOV, but ToEntity reads
                    // neither of them, so the flag only changes which rows match and whether
                    // IDAPLICACION is filled.
                    if (esRalveTiaHabilitado)
                    {
                        qry = "SELECT "
                            + "IDALMMOVDET, IDALMMOV, IDPRODUCTO, CANTIDAD, COSTO, IMPORTE, SUBTOTALU, IVAU, SUBTOTAL, TOTALIVA, IVA, LOTE, FECHACAD, IDLOTE, ANTIBIOTICO, UMEDIDA, KIT, EXISTENCIA, FALTANTE, SOBRANTE, IDAPLICACION, IDSUCURSALDESTINO, IDTIPOMOV "
                            + "FROM TBAALMMOVDET "
                            + "WHERE IDALMMOVDET = @IDALMMOVDET AND IDAPLICACION = @IDAPLICACION";
                        sqlCmd = new SqlCommand(qry, conn);
                        // The application id is added here, inside the branch, because only this
                        // SQL text contains @IDAPLICACION; @IDALMMOVDET is shared by both texts
                        // and is added after the branch.
                        sqlCmd.Parameters.AddWithValue("@IDAPLICACION", aplicacionId);
                    }
                    else
                    {
                        qry = "SELECT "
                            + "IDALMMOVDET, IDALMMOV, IDPRODUCTO, CANTIDAD, COSTO, IMPORTE, SUBTOTALU, IVAU, SUBTOTAL, TOTALIVA, IVA, LOTE, FECHACAD, IDLOTE, ANTIBIOTICO, UMEDIDA, KIT, EXISTENCIA, FALTANTE, SOBRANTE "
                            + "FROM TBAALMMOVDET "
                            + "WHERE IDALMMOVDET = @IDALMMOVDET";
                        sqlCmd = new SqlCommand(qry, conn);
                    }

                    sqlCmd.Parameters.AddWithValue("@IDALMMOVDET", id);

                    // The connection is opened synchronously and the rows are read with the
                    // synchronous Read, so only the command execution is awaited.
                    conn.Open();
                    SqlDataReader reader = await sqlCmd.ExecuteReaderAsync();
                    // IDALMMOVDET identifies a single line, so at most one row is expected; if
                    // more rows came back, each would overwrite entity and the last one would be
                    // returned.
                    while (reader.Read())
                    {
                        entity = ToEntity(reader, esRalveTiaHabilitado);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }

            return entity;
        }

        /// <summary>
        /// retorna una lista de todos los AlmacenMovimientoDetalle que pertenecen a IDALMMOV 
        /// </summary>
        /// <param name="almacenMovimientoId"></param>
        /// <param name="connString"></param>
        /// <param name="esRalveTiaHabilitado"></param>
        /// <param name="aplicacionId"></param>
        /// <returns></returns>
        public static List<AlmacenMovimientoDetalle> GetAllByAlmacenMovimiento(int almacenMovimientoId, string connString, bool esRalveTiaHabilitado = false, Guid? aplicacionId = null)
        {
            // The list is created before the try block, so on any failure the caller gets an empty
            // list or only the lines read before the error, never null.
            List<AlmacenMovimientoDetalle> list = new List<AlmacenMovimientoDetalle>();

            try
            {
                using (var conn = new SqlConnection(connString))
                {
                    string qry = string.Empty;
                    SqlCommand sqlCmd;

                    // The flag both adds the IDAPLICACION filter and selects that column, which
                    // ToEntity reads only when given the same flag.
                    if (esRalveTiaHabilitado)
                    {
                        qry = "SELECT "
                            + "IDALMMOVDET, IDALMMOV, IDPRODUCTO, CANTIDAD, COSTO, IMPORTE, SUBTOTALU, IVAU, SUBTOTAL, TOTALIVA, IVA, LOTE, FECHACAD, IDLOTE, ANTIBIOTICO, UMEDIDA, KIT, EXISTENCIA, FALTANTE, SOBRANTE, IDAPLICACION "
                            + "FROM TBAALMMOVDET "
                            + "WHERE IDALMMOV = @IDALMMOV AND IDAPLICACION = @IDAPLICACION";
                        sqlCmd = new SqlCommand(qry, conn);
                        sqlCmd.Parameters.AddWithValue("@IDAPLICACION", aplicacionId);
                    }
                    else
                    {
                        qry = "SELECT "
                            + "IDALMMOVDET, IDALMMOV, IDPRODUCTO, CANTIDAD, COSTO, IMPORTE, SUBTOTALU, IVAU, SUBTOTAL, TOTALIVA, IVA, LOTE, FECHACAD, IDLOTE, ANTIBIOTICO, UMEDIDA, KIT, EXISTENCIA, FALTANTE, SOBRANTE "
                            + "FROM TBAALMMOVDET "
                            + "WHERE IDALMMOV = @IDALMMOV";
                        sqlCmd = new SqlCommand(qry, conn);
                    }

                    sqlCmd.Parameters.AddWithValue("@IDALMMOV", almacenMovimientoId);

                    conn.Open();
                    // Unlike GetAsync, this method runs fully synchronously.
                    SqlDataReader dr = sqlCmd.ExecuteReader();
                    while (dr.Read())
                    {
                        // Each row is mapped first; the lot lookup below then enriches the mapped
                        // object before it is added to the list.
                        AlmacenMovimientoDetalle detalle = ToEntity(dr, esRalveTiaHabilitado);
                        // obtenemos el lote asociado
                        if (detalle.IDLOTE.HasValue && detalle.IDLOTE.Value > 0)
                        {
                            // This runs one extra lookup for every line that has a positive
                            // IDLOTE, so a movement with 10 lot-tracked lines makes 10 LoteSql.Get
                            // calls while this reader is still open. The LOTE property receives
                            // the looked-up lot, while the LOTE column's text was already stored
                            // in LOTENUMERO by ToEntity.
                            detalle.LOTE = LoteSql.Get(detalle.IDLOTE.Value, detalle.IDPRODUCTO.Value, connString, esRalveTiaHabilitado);
                        }
                        list.Add(detalle);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }

            return list;
        }

        /// <summary>
        /// retorna una lista de todos los AlmacenMovimientoDetalle que tengan el IDPRODUCTO = id
        /// </summary>
        /// <param name="id"></param>
        /// <param name="connString"></param>
        /// <param name="esRalveTiaHabilitado"></param>
        /// <returns></returns>
        public static List<AlmacenMovimientoDetalle> GetByIdProducto(int id, string connString, bool esRalveTiaHabilitado = false)
        {
            // Empty when the product has no lines or when the query fails.
            List<AlmacenMovimientoDetalle> list = new List<AlmacenMovimientoDetalle>();

            try
            {
                using (var conn = new SqlConnection(connString))
                {
                    string qry = string.Empty;

                    // This query has no application filter, so it returns lines of every
                    // application for the product. IDAPLICACION is selected only in cloud mode.
                    qry = "SELECT "
                          + "IDALMMOVDET, IDALMMOV, IDPRODUCTO, CANTIDAD, COSTO, IMPORTE, SUBTOTALU, IVAU, SUBTOTAL, TOTALIVA, IVA, LOTE, FECHACAD, IDLOTE, ANTIBIOTICO, UMEDIDA, KIT, EXISTENCIA, FALTANTE, SOBRANTE"
                          + (esRalveTiaHabilitado ? ", IDAPLICACION " : " ")
                          + "FROM TBAALMMOVDET "
                          + "WHERE IDPRODUCTO = @IDPRODUCTO";
                    // The parameter is added after construction; the SQL has only @IDPRODUCTO, so
                    // no application id is passed in either mode.
                    SqlCommand sqlCmd = new SqlCommand(qry, conn);

                    sqlCmd.Parameters.AddWithValue("@IDPRODUCTO", id);

                    conn.Open();
                    SqlDataReader dr = sqlCmd.ExecuteReader();
                    while (dr.Read())
                    {
                        // No lot lookup is done here, so LOTE stays unset and only LOTENUMERO
                        // carries the lot text.
                        list.Add(ToEntity(dr, esRalveTiaHabilitado));
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }

            return list;
        }

        /// <summary>
        /// inserta un AlmacenMovimientoDetalle en la base de datos
        /// </summary>
        /// <param name="item"></param>
        /// <param name="connString"></param>
        /// <param name="esRalveTiaHabilitado"></param>
        /// <returns></returns>
        public static int Insert(AlmacenMovimientoDetalle item, string connString, bool esRalveTiaHabilitado = false)
        {
            // Stays 0 on failure; a successful insert returns the new identity, which is normally
            // positive, so 0 can be read as "not inserted".
            int result = 0;

            try
            {
                using (var conn = new SqlConnection(connString))
                {
                    string qry = string.Empty;

                    // IDALMMOVDET is left out of both column lists because the database generates
                    // it; the trailing SELECT SCOPE_IDENTITY() in the same batch returns that
                    // generated key.
                    if (esRalveTiaHabilitado)
                    {
                        // In this branch the row is tagged with item.IDAPLICACION, bound by ToSql,
                        // so the caller must set that property before inserting.
                        qry = "INSERT TBAALMMOVDET"
                              + "(IDALMMOV, IDPRODUCTO, CANTIDAD, COSTO, IMPORTE, SUBTOTALU, IVAU, SUBTOTAL, TOTALIVA, IVA, LOTE, FECHACAD, IDLOTE, ANTIBIOTICO, UMEDIDA, KIT, EXISTENCIA, FALTANTE, SOBRANTE, IDAPLICACION) "
                              + "VALUES"
                              + "(@IDALMMOV, @IDPRODUCTO, @CANTIDAD, @COSTO, @IMPORTE, @SUBTOTALU, @IVAU, @SUBTOTAL, @TOTALIVA, @IVA, @LOTE, @FECHACAD, @IDLOTE, @ANTIBIOTICO, @UMEDIDA, @KIT, @EXISTENCIA, @FALTANTE, @SOBRANTE, @IDAPLICACION); "
                              + "SELECT SCOPE_IDENTITY()";
                    }
                    else
                    {
                        qry = "INSERT TBAALMMOVDET"
                              + "(IDALMMOV, IDPRODUCTO, CANTIDAD, COSTO, IMPORTE, SUBTOTALU, IVAU, SUBTOTAL, TOTALIVA, IVA, LOTE, FECHACAD, IDLOTE, ANTIBIOTICO, UMEDIDA, KIT, EXISTENCIA, FALTANTE, SOBRANTE) "
                              + "VALUES"
                              + "(@IDALMMOV, @IDPRODUCTO, @CANTIDAD, @COSTO, @IMPORTE, @SUBTOTALU, @IVAU, @SUBTOTAL, @TOTALIVA, @IVA, @LOTE, @FECHACAD, @IDLOTE, @ANTIBIOTICO, @UMEDIDA, @KIT, @EXISTENCIA, @FALTANTE, @SOBRANTE); "
                              + "SELECT SCOPE_IDENTITY()";
                    }

                    SqlCommand sqlCmd = new SqlCommand(qry, conn);
                    // ToSql binds every value parameter the INSERT text names, including
                    // @IDAPLICACION only when the flag is true, which matches the column list
                    // chosen above.
                    ToSql(item, ref sqlCmd, esRalveTiaHabilitado);

                    conn.Open();
                    // SCOPE_IDENTITY() comes back as a decimal, so Convert.ToInt32 turns a result
                    // of 57 into the int 57; a null result converts to 0.
                    result = Convert.ToInt32(sqlCmd.ExecuteScalar());
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Actualiza un AlmacenMovimientoDetalle en la base de datos
        /// </summary>
        /// <param name="item"></param>
        /// <param name="connString"></param>
        /// <param name="esRalveTiaHabilitado"></param>
        /// <returns></returns>
        public static int Update(AlmacenMovimientoDetalle item, string connString, bool esRalveTiaHabilitado = false)
        {
            // Holds the affected row count from ExecuteNonQuery: 1 when the line was found and
            // changed, 0 when no row matched or an exception was caught.
            int result = 0;

            try
            {
                using (var conn = new SqlConnection(connString))
                {
                    string qry = string.Empty;

                    // The SET list leaves out IDALMMOV and IDAPLICACION, so an update never moves
                    // a line to another movement or application, even though ToSql still binds
                    // @IDALMMOV.
                    if (esRalveTiaHabilitado)
                    {
                        // Here the match also needs IDAPLICACION to equal item.IDAPLICACION; if
                        // that property is null, ToSql binds DBNull, and under default ANSI null
                        // comparison no row matches, so the result is 0.
                        qry = "UPDATE TBAALMMOVDET SET"
                                + " IDPRODUCTO = @IDPRODUCTO, CANTIDAD = @CANTIDAD, COSTO = @COSTO, IMPORTE = @IMPORTE, SUBTOTALU = @SUBTOTALU, IVAU = @IVAU, SUBTOTAL = @SUBTOTAL, "
                                + "TOTALIVA = @TOTALIVA, IVA = @IVA, LOTE = @LOTE, FECHACAD = @FECHACAD, IDLOTE = @IDLOTE, ANTIBIOTICO = @ANTIBIOTICO, UMEDIDA = @UMEDIDA, KIT = @KIT, "
                                + "EXISTENCIA = @EXISTENCIA, FALTANTE = @FALTANTE, SOBRANTE = @SOBRANTE "
                                + "WHERE IDALMMOVDET = @IDALMMOVDET AND IDAPLICACION = @IDAPLICACION";
                    }
                    else
                    {
                        qry = "UPDATE TBAALMMOVDET SET"
                                + " IDPRODUCTO = @IDPRODUCTO, CANTIDAD = @CANTIDAD, COSTO = @COSTO, IMPORTE = @IMPORTE, SUBTOTALU = @SUBTOTALU, IVAU = @IVAU, SUBTOTAL = @SUBTOTAL, "
                                + "TOTALIVA = @TOTALIVA, IVA = @IVA, LOTE = @LOTE, FECHACAD = @FECHACAD, IDLOTE = @IDLOTE, ANTIBIOTICO = @ANTIBIOTICO, UMEDIDA = @UMEDIDA, KIT = @KIT, "
                                + "EXISTENCIA = @EXISTENCIA, FALTANTE = @FALTANTE, SOBRANTE = @SOBRANTE "
                                + "WHERE IDALMMOVDET = @IDALMMOVDET";
                    }

                    SqlCommand sqlCmd = new SqlCommand(qry, conn);
                    // The key is bound here because ToSql only binds the value columns that Insert
                    // also needs; Insert has no @IDALMMOVDET at all.
                    sqlCmd.Parameters.AddWithValue("@IDALMMOVDET", item.IDALMMOVDET);
                    ToSql(item, ref sqlCmd, esRalveTiaHabilitado);

                    conn.Open();
                    result = sqlCmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }

            return result;
        }

        /// <summary>
        /// convertimos una AlmacenMovimientoDetalle a los parametros de SqlCommand
        /// </summary>
        /// <param name="item"></param>
        /// <param name="sqlCmd"></param>
        /// <param name="esRalveTiaHabilitado"></param>
        private static void ToSql(AlmacenMovimientoDetalle item, ref SqlCommand sqlCmd, bool esRalveTiaHabilitado)
        {
            // Each nullable property is bound either to its value or to DBNull.Value, so a missing
            // value is written as SQL NULL rather than leaving a parameter unset.
            if (item.IDALMMOV.HasValue)
                sqlCmd.Parameters.AddWithValue("@IDALMMOV", item.IDALMMOV);
            else
                sqlCmd.Parameters.AddWithValue("@IDALMMOV", DBNull.Value);

            if (item.IDPRODUCTO.HasValue)
                sqlCmd.Parameters.AddWithValue("@IDPRODUCTO", item.IDPRODUCTO);
            else
                sqlCmd.Parameters.AddWithValue("@IDPRODUCTO", DBNull.Value);

            if (item.CANTIDAD.HasValue)
                sqlCmd.Parameters.AddWithValue("@CANTIDAD", item.CANTIDAD);
            else
                sqlCmd.Parameters.AddWithValue("@CANTIDAD", DBNull.Value);

            if (item.COSTO.HasValue)
                sqlCmd.Parameters.AddWithValue("@COSTO", item.COSTO);
            else
                sqlCmd.Parameters.AddWithValue("@COSTO", DBNull.Value);

            if (item.IMPORTE.HasValue)
                sqlCmd.Parameters.AddWithValue("@IMPORTE", item.IMPORTE);
            else
                sqlCmd.Parameters.AddWithValue("@IMPORTE", DBNull.Value);

            if (item.SUBTOTALU.HasValue)
                sqlCmd.Parameters.AddWithValue("@SUBTOTALU", item.SUBTOTALU);
            else
                sqlCmd.Parameters.AddWithValue("@SUBTOTALU", DBNull.Value);

            if (item.IVAU.HasValue)
                sqlCmd.Parameters.AddWithValue("@IVAU", item.IVAU);
            else
                sqlCmd.Parameters.AddWithValue("@IVAU", DBNull.Value);

            if (item.SUBTOTAL.HasValue)
                sqlCmd.Parameters.AddWithValue("@SUBTOTAL", item.SUBTOTAL);
            else
                sqlCmd.Parameters.AddWithValue("@SUBTOTAL", DBNull.Value);

            if (item.TOTALIVA.HasValue)
                sqlCmd.Parameters.AddWithValue("@TOTALIVA", item.TOTALIVA);
            else
                sqlCmd.Parameters.AddWithValue("@TOTALIVA", DBNull.Value);

            if (item.IVA.HasValue)
                sqlCmd.Parameters.AddWithValue("@IVA", item.IVA);
            else
                sqlCmd.Parameters.AddWithValue("@IVA", DBNull.Value);

            // Unlike the other columns, an empty or null LOTENUMERO is written as an empty string,
            // so LOTE is never set to NULL through Insert or Update.
            if (!string.IsNullOrEmpty(item.LOTENUMERO))
                sqlCmd.Parameters.AddWithValue("@LOTE", item.LOTENUMERO);
            else
                sqlCmd.Parameters.AddWithValue("@LOTE", string.Empty);

            if (item.FECHACAD.HasValue)
                sqlCmd.Parameters.AddWithValue("@FECHACAD", item.FECHACAD);
            else
                sqlCmd.Parameters.AddWithValue("@FECHACAD", DBNull.Value);

            if (item.IDLOTE.HasValue)
                sqlCmd.Parameters.AddWithValue("@IDLOTE", item.IDLOTE);
            else
                sqlCmd.Parameters.AddWithValue("@IDLOTE", DBNull.Value);

            if (item.ANTIBIOTICO.HasValue)
                sqlCmd.Parameters.AddWithValue("@ANTIBIOTICO", item.ANTIBIOTICO);
            else
                sqlCmd.Parameters.AddWithValue("@ANTIBIOTICO", DBNull.Value);

            // UMEDIDA goes the other way: an empty string becomes NULL, so a line saved with "" is
            // read back with UMEDIDA left null.
            if (!string.IsNullOrEmpty(item.UMEDIDA))
                sqlCmd.Parameters.AddWithValue("@UMEDIDA", item.UMEDIDA);
            else
                sqlCmd.Parameters.AddWithValue("@UMEDIDA", DBNull.Value);

            if (item.KIT.HasValue)
                sqlCmd.Parameters.AddWithValue("@KIT", item.KIT);
            else
                sqlCmd.Parameters.AddWithValue("@KIT", DBNull.Value);

            if (item.EXISTENCIA.HasValue)
                sqlCmd.Parameters.AddWithValue("@EXISTENCIA", item.EXISTENCIA);
            else
                sqlCmd.Parameters.AddWithValue("@EXISTENCIA", DBNull.Value);

            if (item.FALTANTE.HasValue)
                sqlCmd.Parameters.AddWithValue("@FALTANTE", item.FALTANTE);
            else
                sqlCmd.Parameters.AddWithValue("@FALTANTE", DBNull.Value);

            if (item.SOBRANTE.HasValue)
                sqlCmd.Parameters.AddWithValue("@SOBRANTE", item.SOBRANTE);
            else
                sqlCmd.Parameters.AddWithValue("@SOBRANTE", DBNull.Value);

            // @IDAPLICACION is bound only when the flag is true, because only the flagged SQL
            // texts in Insert and Update reference it.
            if (esRalveTiaHabilitado)
            {
                if (item.IDAPLICACION.HasValue)
                    sqlCmd.Parameters.AddWithValue("@IDAPLICACION", item.IDAPLICACION);
                else
                    sqlCmd.Parameters.AddWithValue("@IDAPLICACION", DBNull.Value);
            }
        }

        /// <summary>
        /// convertimos un SqlDataReader a una entity AlmacenMovimientoDetalle
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="esRalveTiaHabilitado"></param>
        /// <returns></returns>
        private static AlmacenMovimientoDetalle ToEntity(SqlDataReader reader, bool esRalveTiaHabilitado)
        {
            // IDALMMOVDET is parsed without a DBNull check, since it is the row key and every
            // query here selects it.
            AlmacenMovimientoDetalle entity = new AlmacenMovimientoDetalle
            {
                IDALMMOVDET = int.Parse(reader["IDALMMOVDET"].ToString())
            };

            // Each value goes through its text form and back with the current culture for both
            // steps, so a decimal such as 12.50 round-trips within one process; a column that is
            // DBNull leaves the property at its default.
            if (reader["IDALMMOV"] != DBNull.Value)
                entity.IDALMMOV = int.Parse(reader["IDALMMOV"].ToString());

            if (reader["IDPRODUCTO"] != DBNull.Value)
                entity.IDPRODUCTO = int.Parse(reader["IDPRODUCTO"].ToString());

            // CANTIDAD, EXISTENCIA, FALTANTE and SOBRANTE are parsed as float whatever the
            // column's type, so a value with more significant digits than single precision holds
            // is rounded.
            if (reader["CANTIDAD"] != DBNull.Value)
                entity.CANTIDAD = float.Parse(reader["CANTIDAD"].ToString());

            if (reader["COSTO"] != DBNull.Value)
                entity.COSTO = decimal.Parse(reader["COSTO"].ToString());

            if (reader["IMPORTE"] != DBNull.Value)
                entity.IMPORTE = decimal.Parse(reader["IMPORTE"].ToString());

            if (reader["SUBTOTALU"] != DBNull.Value)
                entity.SUBTOTALU = decimal.Parse(reader["SUBTOTALU"].ToString());

            if (reader["IVAU"] != DBNull.Value)
                entity.IVAU = decimal.Parse(reader["IVAU"].ToString());

            if (reader["SUBTOTAL"] != DBNull.Value)
                entity.SUBTOTAL = decimal.Parse(reader["SUBTOTAL"].ToString());

            if (reader["TOTALIVA"] != DBNull.Value)
                entity.TOTALIVA = decimal.Parse(reader["TOTALIVA"].ToString());

            if (reader["IVA"] != DBNull.Value)
                entity.IVA = decimal.Parse(reader["IVA"].ToString());

            // The LOTE column's text goes into LOTENUMERO, matching ToSql, which writes LOTENUMERO
            // back into the LOTE column.
            if (reader["LOTE"] != DBNull.Value)
                entity.LOTENUMERO = reader["LOTE"].ToString();

            if (reader["FECHACAD"] != DBNull.Value)
                entity.FECHACAD = DateTime.Parse(reader["FECHACAD"].ToString());

            if (reader["IDLOTE"] != DBNull.Value)
                entity.IDLOTE = int.Parse(reader["IDLOTE"].ToString());

            if (reader["ANTIBIOTICO"] != DBNull.Value)
                entity.ANTIBIOTICO = short.Parse(reader["ANTIBIOTICO"].ToString());

            if (reader["UMEDIDA"] != DBNull.Value)
                entity.UMEDIDA = reader["UMEDIDA"].ToString();

            if (reader["KIT"] != DBNull.Value)
                entity.KIT = short.Parse(reader["KIT"].ToString());

            if (reader["EXISTENCIA"] != DBNull.Value)
                entity.EXISTENCIA = float.Parse(reader["EXISTENCIA"].ToString());

            if (reader["FALTANTE"] != DBNull.Value)
                entity.FALTANTE = float.Parse(reader["FALTANTE"].ToString());

            if (reader["SOBRANTE"] != DBNull.Value)
                entity.SOBRANTE = float.Parse(reader["SOBRANTE"].ToString());

            // The column is read only under the flag, because the unflagged queries do not select
            // IDAPLICACION and reading a missing column from the reader would throw.
            if (esRalveTiaHabilitado)
            {
                if (reader["IDAPLICACION"] != DBNull.Value)
                    entity.IDAPLICACION = new Guid(reader["IDAPLICACION"].ToString());
            }

            return entity;
        }
    }
}
