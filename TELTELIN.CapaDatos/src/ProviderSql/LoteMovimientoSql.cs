/*
 * Inserts one movement row into TBALOTEMOV and returns its new identity. The esRalveTiaHabilitado
 * flag picks between two INSERT forms, and only the flagged form writes LOTEIDSUCURSAL. The same
 * flag is passed to ToSql, so the bound parameters match the placeholders in the chosen statement.
 * Exceptions are caught, their message goes to the console, and 0 is returned.
 */
using System;
using System.Data.SqlClient;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class LoteMovimientoSql
    {
        /// <summary>
        /// The flag defaults to false, so callers that omit it get the seven-column insert. The
        /// result is the SCOPE_IDENTITY value, or 0 if anything throws.
        /// </summary>
        public static int Insert(LoteMovimiento item, string connString, bool esRalveTiaHabilitado = false)
        {
            var result = 0;
            try
            {
                using (var conn = new SqlConnection(connString))
                {
                    var qryStr = string.Empty;
                    // Both branches differ only in LOTEIDSUCURSAL. If ToSql got a different flag,
                    // the statement would reference @LOTEIDSUCURSAL without it being bound, and
                    // SQL Server would reject the batch.
                    if (esRalveTiaHabilitado)
                    {
                        qryStr += "INSERT TBALOTEMOV(FECHA, " +
                                  "IDLOTE, " +
                                  "IDPRODUCTO, " +
                                  "IDTIPOMOV, " +
                                  "IDCOMPRA, " +
                                  "IDALMMOV, " +
                                  "CANTIDAD," +
                                  "LOTEIDSUCURSAL) " +
                                  "VALUES(@FECHA, " +
                                  "@IDLOTE, " +
                                  "@IDPRODUCTO, " +
                                  "@IDTIPOMOV, " +
                                  "@IDCOMPRA, " +
                                  "@IDALMMOV, " +
                                  "@CANTIDAD," +
                                  "@LOTEIDSUCURSAL); ";
                    }
                    else
                    {
                         qryStr += "INSERT TBALOTEMOV(FECHA, " +
                                  "IDLOTE, " +
                                  "IDPRODUCTO, " +
                                  "IDTIPOMOV, " +
                                  "IDCOMPRA, " +
                                  "IDALMMOV, " +
                                  "CANTIDAD) " +
                                  "VALUES(@FECHA, " +
                                  "@IDLOTE, " +
                                  "@IDPRODUCTO, " +
                                  "@IDTIPOMOV, " +
                                  "@IDCOMPRA, " +
                                  "@IDALMMOV, " +
                                  "@CANTIDAD); ";
                    }
                    // This SELECT is appended to the same batch, so ExecuteScalar reads the
                    // identity created by this INSERT rather than one from another scope.
                    qryStr += "SELECT SCOPE_IDENTITY()";

                    var cmd = new SqlCommand(qryStr, conn);
                    ToSql(item, ref cmd,esRalveTiaHabilitado);

                    conn.Open();
                    result = Convert.ToInt32(cmd.ExecuteScalar());
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return result;
        }


        /// <summary>
        /// Binds one parameter per column, and any nullable property without a value is sent as
        /// DBNull. For example, a movement with no IDCOMPRA stores NULL in IDCOMPRA while the other
        /// columns receive their values.
        /// </summary>
        private static void ToSql(LoteMovimiento item, ref SqlCommand qry, bool esRalveTiaHabilitado)
        {
            if (item.FECHA.HasValue)
                qry.Parameters.AddWithValue("@FECHA", item.FECHA);
            else
                qry.Parameters.AddWithValue("@FECHA", DBNull.Value);

            if (item.IDLOTE.HasValue)
                qry.Parameters.AddWithValue("@IDLOTE", item.IDLOTE);
            else
                qry.Parameters.AddWithValue("@IDLOTE", DBNull.Value);

            if (item.IDPRODUCTO.HasValue)
                qry.Parameters.AddWithValue("@IDPRODUCTO", item.IDPRODUCTO);
            else
                qry.Parameters.AddWithValue("@IDPRODUCTO", DBNull.Value);

            if (item.IDTIPOMOV.HasValue)
                qry.Parameters.AddWithValue("@IDTIPOMOV", item.IDTIPOMOV);
            else
                qry.Parameters.AddWithValue("@IDTIPOMOV", DBNull.Value);

            if (item.IDCOMPRA.HasValue)
                qry.Parameters.AddWithValue("@IDCOMPRA", item.IDCOMPRA);
            else
                qry.Parameters.AddWithValue("@IDCOMPRA", DBNull.Value);

            if (item.IDALMMOV.HasValue)
                qry.Parameters.AddWithValue("@IDALMMOV", item.IDALMMOV);
            else
                qry.Parameters.AddWithValue("@IDALMMOV", DBNull.Value);

            if (item.CANTIDAD.HasValue)
                qry.Parameters.AddWithValue("@CANTIDAD", item.CANTIDAD);
            else
                qry.Parameters.AddWithValue("@CANTIDAD", DBNull.Value);

            // @LOTEIDSUCURSAL is added only when the flagged statement, the one that references
            // it, was built.
            if (esRalveTiaHabilitado)
            {
                if (item.LOTEIDSUCURSAL.HasValue)
                    qry.Parameters.AddWithValue("@LOTEIDSUCURSAL", item.LOTEIDSUCURSAL);
                else
                    qry.Parameters.AddWithValue("@LOTEIDSUCURSAL", DBNull.Value);
            }
        }
    }
}
