/*
 * Advances one of several folio counters stored as columns of TBASISTEMA by one and reports the
 * old and new values, and writes a setting column on the same table. UpdateSelectFolio builds one
 * SQL batch from the requested folio type, runs it through a data reader and copies the single
 * captured row into a SistemaResult. UpdateProductoComision sends a parameterized UPDATE and
 * returns the affected-row count. Each method opens and disposes its own connection, so calls
 * share no state and need no particular order.
 */
#region Using

using System;
using System.Data.SqlClient;
#endregion

namespace TELTELIN.CapaDatos
{
    public partial class SistemaSql
    {
        #region Folio

        /// <summary>
        /// Returns the folio before and after the increment together with the row count. The
        /// increment and the read happen in one UPDATE statement, so the numbers returned are the
        /// ones this statement wrote. The batch takes no parameters: the column name comes only
        /// from the fixed strings in the switch. With zero rows in TBASISTEMA nothing is updated,
        /// no row is captured, and the result keeps the values it had when it was created.
        /// </summary>
        public static SistemaResult UpdateSelectFolio(TipoFolioEnum tipoFolio, string connString)
        {
            try
            {
                SistemaResult result = new SistemaResult();
                // The connection is opened here and disposed when the block ends, so the reader
                // created below is used only inside this block.
                using (SqlConnection cn = new SqlConnection(connString))
                {
                    cn.Open();
                    //Estableciendo el commando a ejecutar
                    string querystring = string.Empty;
                    SqlCommand command = new SqlCommand();
                    // The UPDATE has no WHERE clause. Its scalar subquery must yield at most one
                    // value, so the statement works only while TBASISTEMA holds at most one row;
                    // with more rows SQL Server rejects the subquery and the exception reaches the
                    // caller. The table variable exists because OUTPUT ... INTO needs a target,
                    // and the final SELECT of the batch returns what was captured there.
                    querystring = "DECLARE @FOLIO TABLE (FOLIOANTERIOR INT, FOLIOACTUAL INT); UPDATE TBASISTEMA SET ";
                    // Each case appends the same text, differing only in the column name. A new
                    // folio type therefore needs a matching TBASISTEMA column and a case written
                    // in this pattern. An enum value with no case leaves the batch ending at "SET
                    // ", which the server rejects at ExecuteReader.
                    switch (tipoFolio)
                    {
                        case TipoFolioEnum.FOLIOABONOS:
                            // deleted holds the value before the SET and inserted the value after
                            // it. For example, if FOLIOABONOS is 41, the captured row is
                            // FOLIOANTERIOR 41 and FOLIOACTUAL 42.
                            querystring += "FOLIOABONOS = (SELECT (FOLIOABONOS + 1) FROM TBASISTEMA) OUTPUT deleted.FOLIOABONOS AS FOLIOANTERIOR, inserted.FOLIOABONOS AS FOLIOACTUAL INTO @FOLIO; SELECT * FROM @FOLIO";
                            break;
                        case TipoFolioEnum.FOLIOAJUSTES:
                            querystring += "FOLIOAJUSTES = (SELECT (FOLIOAJUSTES + 1) FROM TBASISTEMA) OUTPUT deleted.FOLIOAJUSTES AS FOLIOANTERIOR, inserted.FOLIOAJUSTES AS FOLIOACTUAL INTO @FOLIO; SELECT * FROM @FOLIO";
                            break;
                        case TipoFolioEnum.FOLIOAPARTADOS:
                            querystring += "FOLIOAPARTADOS = (SELECT (FOLIOAPARTADOS + 1) FROM TBASISTEMA) OUTPUT deleted.FOLIOAPARTADOS AS FOLIOANTERIOR, inserted.FOLIOAPARTADOS AS FOLIOACTUAL INTO @FOLIO; SELECT * FROM @FOLIO";
                            break;
                        case TipoFolioEnum.FOLIOCOMPRAS:
                            querystring += "FOLIOCOMPRAS = (SELECT (FOLIOCOMPRAS + 1) FROM TBASISTEMA) OUTPUT deleted.FOLIOCOMPRAS AS FOLIOANTERIOR, inserted.FOLIOCOMPRAS AS FOLIOACTUAL INTO @FOLIO; SELECT * FROM @FOLIO";
                            break;
                        case TipoFolioEnum.FOLIOCORTE:
                            querystring += "FOLIOCORTE = (SELECT (FOLIOCORTE + 1) FROM TBASISTEMA) OUTPUT deleted.FOLIOCORTE AS FOLIOANTERIOR, inserted.FOLIOCORTE AS FOLIOACTUAL INTO @FOLIO; SELECT * FROM @FOLIO";
                            break;
                        case TipoFolioEnum.FOLIOCOTIZACIONES:
                            querystring += "FOLIOCOTIZACIONES = (SELECT (FOLIOCOTIZACIONES + 1) FROM TBASISTEMA) OUTPUT deleted.FOLIOCOTIZACIONES AS FOLIOANTERIOR, inserted.FOLIOCOTIZACIONES AS FOLIOACTUAL INTO @FOLIO; SELECT * FROM @FOLIO";
                            break;
                        case TipoFolioEnum.FOLIOCOTIZACIONPROVEEDOR:
                            querystring += "FOLIOCOTIZACIONPROVEEDOR = (SELECT (FOLIOCOTIZACIONPROVEEDOR + 1) FROM TBASISTEMA) OUTPUT deleted.FOLIOCOTIZACIONPROVEEDOR AS FOLIOANTERIOR, inserted.FOLIOCOTIZACIONPROVEEDOR AS FOLIOACTUAL INTO @FOLIO; SELECT * FROM @FOLIO";
                            break;
                        case TipoFolioEnum.FOLIODDEVOLUCIONES:
                            querystring += "FOLIODDEVOLUCIONES = (SELECT (FOLIODDEVOLUCIONES + 1) FROM TBASISTEMA) OUTPUT deleted.FOLIODDEVOLUCIONES AS FOLIOANTERIOR, inserted.FOLIODDEVOLUCIONES AS FOLIOACTUAL INTO @FOLIO; SELECT * FROM @FOLIO";
                            break;
                        case TipoFolioEnum.FOLIOENTRADAS:
                            querystring += "FOLIOENTRADAS = (SELECT (FOLIOENTRADAS + 1) FROM TBASISTEMA) OUTPUT deleted.FOLIOENTRADAS AS FOLIOANTERIOR, inserted.FOLIOENTRADAS AS FOLIOACTUAL INTO @FOLIO; SELECT * FROM @FOLIO";
                            break;
                        case TipoFolioEnum.FOLIONOTADECREDITO:
                            querystring += "FOLIONOTADECREDITO = (SELECT (FOLIONOTADECREDITO + 1) FROM TBASISTEMA) OUTPUT deleted.FOLIONOTADECREDITO AS FOLIOANTERIOR, inserted.FOLIONOTADECREDITO AS FOLIOACTUAL INTO @FOLIO; SELECT * FROM @FOLIO";
                            break;
                        case TipoFolioEnum.FOLIOORDENDECOMPRA:
                            querystring += "FOLIOORDENDECOMPRA = (SELECT (FOLIOORDENDECOMPRA + 1) FROM TBASISTEMA) OUTPUT deleted.FOLIOORDENDECOMPRA AS FOLIOANTERIOR, inserted.FOLIOORDENDECOMPRA AS FOLIOACTUAL INTO @FOLIO; SELECT * FROM @FOLIO";
                            break;
                        case TipoFolioEnum.FOLIOORDENDESERVICIO:
                            querystring += "FOLIOORDENDESERVICIO = (SELECT (FOLIOORDENDESERVICIO + 1) FROM TBASISTEMA) OUTPUT deleted.FOLIOORDENDESERVICIO AS FOLIOANTERIOR, inserted.FOLIOORDENDESERVICIO AS FOLIOACTUAL INTO @FOLIO; SELECT * FROM @FOLIO";
                            break;
                        case TipoFolioEnum.FOLIOORDENDESERVICIOART:
                            querystring += "FOLIOORDENDESERVICIOART = (SELECT (FOLIOORDENDESERVICIOART + 1) FROM TBASISTEMA) OUTPUT deleted.FOLIOORDENDESERVICIOART AS FOLIOANTERIOR, inserted.FOLIOORDENDESERVICIOART AS FOLIOACTUAL INTO @FOLIO; SELECT * FROM @FOLIO";
                            break;
                        case TipoFolioEnum.FOLIOPAGOS:
                            querystring += "FOLIOPAGOS = (SELECT (FOLIOPAGOS + 1) FROM TBASISTEMA) OUTPUT deleted.FOLIOPAGOS AS FOLIOANTERIOR, inserted.FOLIOPAGOS AS FOLIOACTUAL INTO @FOLIO; SELECT * FROM @FOLIO";
                            break;
                        case TipoFolioEnum.FOLIOPEDIDOS:
                            querystring += "FOLIOPEDIDOS = (SELECT (FOLIOPEDIDOS + 1) FROM TBASISTEMA) OUTPUT deleted.FOLIOPEDIDOS AS FOLIOANTERIOR, inserted.FOLIOPEDIDOS AS FOLIOACTUAL INTO @FOLIO; SELECT * FROM @FOLIO";
                            break;
                        case TipoFolioEnum.FOLIOPEDIDOSUGERIDO:
                            querystring += "FOLIOPEDIDOSUGERIDO = (SELECT (FOLIOPEDIDOSUGERIDO + 1) FROM TBASISTEMA) OUTPUT deleted.FOLIOPEDIDOSUGERIDO AS FOLIOANTERIOR, inserted.FOLIOPEDIDOSUGERIDO AS FOLIOACTUAL INTO @FOLIO; SELECT * FROM @FOLIO";
                            break;
                        case TipoFolioEnum.FOLIORECETA:
                            querystring += "FOLIORECETA = (SELECT (FOLIORECETA + 1) FROM TBASISTEMA) OUTPUT deleted.FOLIORECETA AS FOLIOANTERIOR, inserted.FOLIORECETA AS FOLIOACTUAL INTO @FOLIO; SELECT * FROM @FOLIO";
                            break;
                        case TipoFolioEnum.FOLIORECIBOHONORARIOS:
                            querystring += "FOLIORECIBOHONORARIOS = (SELECT (FOLIORECIBOHONORARIOS + 1) FROM TBASISTEMA) OUTPUT deleted.FOLIORECIBOHONORARIOS AS FOLIOANTERIOR, inserted.FOLIORECIBOHONORARIOS AS FOLIOACTUAL INTO @FOLIO; SELECT * FROM @FOLIO";
                            break;
                        case TipoFolioEnum.FOLIORECIBOSARRENDAMIENTO:
                            querystring += "FOLIORECIBOSARRENDAMIENTO = (SELECT (FOLIORECIBOSARRENDAMIENTO + 1) FROM TBASISTEMA) OUTPUT deleted.FOLIORECIBOSARRENDAMIENTO AS FOLIOANTERIOR, inserted.FOLIORECIBOSARRENDAMIENTO AS FOLIOACTUAL INTO @FOLIO; SELECT * FROM @FOLIO";
                            break;
                        case TipoFolioEnum.FOLIORECTXPROD:
                            querystring += "FOLIORECTXPROD = (SELECT (FOLIORECTXPROD + 1) FROM TBASISTEMA) OUTPUT deleted.FOLIORECTXPROD AS FOLIOANTERIOR, inserted.FOLIORECTXPROD AS FOLIOACTUAL INTO @FOLIO; SELECT * FROM @FOLIO";
                            break;
                        case TipoFolioEnum.FOLIOREP:
                            querystring += "FOLIOREP = (SELECT (FOLIOREP + 1) FROM TBASISTEMA) OUTPUT deleted.FOLIOREP AS FOLIOANTERIOR, inserted.FOLIOREP AS FOLIOACTUAL INTO @FOLIO; SELECT * FROM @FOLIO";
                            break;
                        case TipoFolioEnum.FOLIOSALIDAS:
                            querystring += "FOLIOSALIDAS = (SELECT (FOLIOSALIDAS + 1) FROM TBASISTEMA) OUTPUT deleted.FOLIOSALIDAS AS FOLIOANTERIOR, inserted.FOLIOSALIDAS AS FOLIOACTUAL INTO @FOLIO; SELECT * FROM @FOLIO";
                            break;
                        case TipoFolioEnum.FOLIOSIGUIENTE:
                            querystring += "FOLIOSIGUIENTE = (SELECT (FOLIOSIGUIENTE + 1) FROM TBASISTEMA) OUTPUT deleted.FOLIOSIGUIENTE AS FOLIOANTERIOR, inserted.FOLIOSIGUIENTE AS FOLIOACTUAL INTO @FOLIO; SELECT * FROM @FOLIO";
                            break;
                        case TipoFolioEnum.FOLIOTICKET:
                            querystring += "FOLIOTICKET = (SELECT (FOLIOTICKET + 1) FROM TBASISTEMA) OUTPUT deleted.FOLIOTICKET AS FOLIOANTERIOR, inserted.FOLIOTICKET AS FOLIOACTUAL INTO @FOLIO; SELECT * FROM @FOLIO";
                            break;
                        case TipoFolioEnum.FOLIOTRASPASOS:
                            querystring += "FOLIOTRASPASOS = (SELECT (FOLIOTRASPASOS + 1) FROM TBASISTEMA) OUTPUT deleted.FOLIOTRASPASOS AS FOLIOANTERIOR, inserted.FOLIOTRASPASOS AS FOLIOACTUAL INTO @FOLIO; SELECT * FROM @FOLIO";
                            break;
                        #region Movimientos rurales
                        // The cases in this region and the next follow the same pattern as the
                        // cases above.
                        case TipoFolioEnum.FOLIODESPENSAENESPECIE:
                            querystring += "FOLIODESPENSAENESPECIE = (SELECT (FOLIODESPENSAENESPECIE + 1) FROM TBASISTEMA) OUTPUT deleted.FOLIODESPENSAENESPECIE AS FOLIOANTERIOR, inserted.FOLIODESPENSAENESPECIE AS FOLIOACTUAL INTO @FOLIO; SELECT * FROM @FOLIO";
                            break;
                        #endregion

                        #region Devolucion de vales
                        case TipoFolioEnum.FOLIODEVOLUCIONVALES:
                            querystring += "FOLIODEVOLUCIONVALES = (SELECT (FOLIODEVOLUCIONVALES + 1) FROM TBASISTEMA) OUTPUT deleted.FOLIODEVOLUCIONVALES AS FOLIOANTERIOR, inserted.FOLIODEVOLUCIONVALES AS FOLIOACTUAL INTO @FOLIO; SELECT * FROM @FOLIO";
                            break;
                        #endregion

                    }
                    command = new SqlCommand(querystring, cn);
                    // The reader returns the rows of the final SELECT from @FOLIO: one row when a
                    // TBASISTEMA row was updated, none when the table is empty.
                    SqlDataReader dr = command.ExecuteReader();
                    // With a single captured row this loop runs once. With no rows both folio
                    // properties stay at their initial values.
                    while (dr.Read())
                    {
                        // The check is needed because a NULL counter stays NULL after adding 1. In
                        // that case both columns come back as DBNull and the matching property is
                        // left unchanged rather than failing in Parse.
                        if (dr["FOLIOANTERIOR"] != DBNull.Value)
                        {
                            // The value is converted through its text form. A value outside the
                            // Int32 range would make Parse throw, and that exception propagates
                            // like any other.
                            result.FolioAnterior = Int32.Parse(dr["FOLIOANTERIOR"].ToString());
                        }
                        if (dr["FOLIOACTUAL"] != DBNull.Value)
                        {
                            result.FolioActual = Int32.Parse(dr["FOLIOACTUAL"].ToString());
                        }
                    }
                    // This is read only after the loop has consumed every row of the reader.
                    result.RegistrosAfectados = dr.RecordsAffected;
                }
                return result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
        #region Metodos UpdateItemFields
        public static int GetProductoComision()
        {
            int result = 0;
            try
            {
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Stores idProductoComision in IDPRODUCTOCOMISIONFPAGO of the row whose IDSISTEMA is 1 and
        /// returns ExecuteNonQuery's count. The count is 1 when that row exists and 0 when it does
        /// not, and the method does not check it, so callers must. Unlike UpdateSelectFolio, this
        /// UPDATE is limited by a WHERE clause.
        /// </summary>
        public static int UpdateProductoComision(int idProductoComision, string connString)
        {
            int result = 0;
            string querystring = string.Empty;
            try
            {
                using (SqlConnection cn = new SqlConnection(connString))
                {
                    cn.Open();
                    //Estableciendo el commando a ejecutar
                    
                    querystring = "UPDATE TBASISTEMA SET IDPRODUCTOCOMISIONFPAGO = @IDPRODUCTOCOMISIONFPAGO WHERE IDSISTEMA = 1";
                    SqlCommand command = new SqlCommand(querystring, cn);
                    // The value is sent as a parameter, and AddWithValue infers an integer SQL
                    // type from the C# int. The id itself is never placed in the query text.
                    command.Parameters.AddWithValue("@IDPRODUCTOCOMISIONFPAGO", idProductoComision);
                    result = command.ExecuteNonQuery();
                    
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }
        #endregion

    }
}
