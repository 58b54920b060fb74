/*
 * Records a warehouse stock exit for one product inside one transaction. When quantity and product
 * id are positive, it changes stock (esSuma picks the direction), takes the next folio, saves a
 * movement header and one detail line, then writes a kardex entry. The static data calls share the
 * connection string and branch flag. Only the success path completes the transaction. Rejected
 * input returns a result carrying an Error, and data failures surface as exceptions.
 */
using System;
using System.Data.Common;
using System.Transactions;
using TELTELIN.CapaDatos;
using TELTELIN.CapaDatos.Entities;
using TELTELIN.CapaDatos.ProviderSql;

namespace TELTELIN.CapaNegocios
{
	public class AlmacenMovBLL
	{
		public static Results.AlmacenMovResult SalidaProduccionMasa(
			int idProducto, decimal cantidadSalida, TipoFolioEnum tipoFolio,
			bool esSuma, int idUsuario, int? idLote, int? antibiotico,
			int? idMedico, int? retenida, string noReceta, string observaciones,
			string connString, bool ralveTiaEsActivo, int? idSucursal,
			Guid? usuarioIdApp, Guid? idAplicacion)
		{
			decimal costoProducto = 5M;
			Results.AlmacenMovResult operacion = new Results.AlmacenMovResult();
			// Every data call below enlists in this scope, so a failure in a later step also
			// undoes the stock and folio changes made before it.
			TransactionScope transaccion = new TransactionScope();

			try
			{
				// A zero quantity or a product id of zero or less skips every data call and goes
				// to the error branch below.
				if (cantidadSalida > 0 && idProducto > 0)
				{
					//Actualizar existencia
					ExistenciaSql.ExistenciaResult resultEx = ExistenciaSql.ActualizarExistencia(idProducto,
						cantidadSalida, esSuma, connString, ralveTiaEsActivo, idSucursal);

					//Actualizar la serie de la tabla folio
					SistemaSql.SistemaResult resulFolioA = SistemaSql.UpdateSelectFolio(tipoFolio, connString);

					SistemaSql sistema = new SistemaSql(connString);
					sistema.Get(1);

					// The folio value from before the update is used as the header folio and again
					// as the kardex folio text, so both records share one number.
					int folioConsecutivo = resulFolioA.FolioAnterior;

					AlmacenMovimiento entityAlmMov = new AlmacenMovimiento()
					{
						IDTIPOMOV = (int)TipoMovEnum.Salida,
						FECHA = DateTime.Now,
						FOLIO = folioConsecutivo.ToString(),
						SUBTOTAL = 0M,
						IVA = 0M,
						TOTAL = 0M,
						AFECTO = -1,
						OBSERVACIONES = observaciones,
						CANCELADO = 0,
						FECHACANCELADO = null,
						IDESTATUS = (int)EstatusEnum.Terminado,
						IDUSUARIO = idUsuario,
						IDSUCURSALORIGEN = null,
						IDSUCURSALDESTINO = null,
						FACTURADO = null,
						IDCAUSA = null,
						IDMOTIVOMOV = (int)MotivoMovimientoEnum.Bascula,
						IDAPLICACION = idAplicacion,
						USUARIOIDAPP = usuarioIdApp,
						IDALMMOVRELACIONADO = null,
						CONCILIADO = null,
						IDAPLICACIONRELACIONADO = null
					};

					int idAlmMov = AlmacenMovimientoSql.Insert(entityAlmMov, connString, ralveTiaEsActivo);
					// Insert traces its error and returns 0 when the header is not saved. Throwing
					// leaves the scope without Complete, so the steps above roll back.
					if (idAlmMov <= 0) throw new Exception("No se pudo guardar el movimiento de almacén");

					AlmacenMovimientoDetalle entityAMDet = new AlmacenMovimientoDetalle()
					{
						IDALMMOV = idAlmMov,
						IDPRODUCTO = idProducto,
						CANTIDAD = Double.Parse(cantidadSalida.ToString()),
						COSTO = costoProducto,
						IMPORTE = 0M,
						SUBTOTALU = 0M,
						IVAU = 0M,
						SUBTOTAL = 0M,
						TOTALIVA = 0M,
						IVA = 0M,
						LOTE = null,
						FECHACAD = null,
						IDLOTE = null,
						ANTIBIOTICO = 0,
						UMEDIDA = "",
						KIT = 0,
						EXISTENCIA = Double.Parse(resultEx.ExistenciaFinal.ToString()),
						FALTANTE = 0,
						SOBRANTE = 0,
						IDAPLICACION = idAplicacion
					};

					AlmacenMovimientoDetalleSql.Insert(entityAMDet, connString, ralveTiaEsActivo);

					// Initial and final stock come from the same update result, so the kardex
					// entry matches the detail line.
					KardexSql.FnKardex(idUsuario, idProducto, idAlmMov, resultEx.ExistenciaInicial,
						resultEx.ExistenciaFinal, cantidadSalida, idLote,
						0, antibiotico, TipoMovEnum.Salida, resulFolioA.FolioAnterior.ToString(),
						connString, idMedico, retenida, noReceta, ralveTiaEsActivo, idSucursal, usuarioIdApp, idAplicacion);
					transaccion.Complete();
				}
				else
				{
					operacion.Error = new Error();
					operacion.RegistrosAfectados = 0;

					// Only an exact zero gets the quantity message; a negative quantity with a
					// valid product gets the product message.
					if (cantidadSalida == 0)
					{
						operacion.Error.Mensaje = "No puedes hacer una salida de cantidad 0";
						operacion.Error.Codigo = "CÓDIGO";
					}
					else
					{
						operacion.Error.Mensaje = "No puedes hacer una salida sin un IdProducto";
						operacion.Error.Codigo = "CÓDIGO";
					}
				}
			}
			catch (Exception ex)
			{
				// Any exception from the data calls is rethrown, and the scope, left without
				// Complete, rolls back the steps already saved.
				throw ex;
			}
			finally
			{
				// Disposing before Complete has run rolls the scope back; on the error branch
				// nothing was written, so nothing is undone.
				transaccion.Dispose();
			}

			// On success the result carries no Error; on rejected input it holds a message, a code
			// and zero affected records.
			return operacion;
		}
	}

	/// <summary>
	/// Message and code pair attached to a result when an operation is rejected.
	/// </summary>
	public class Error
	{
		public string Mensaje { get; set; }
		public string Codigo { get; set; }
	}
}
