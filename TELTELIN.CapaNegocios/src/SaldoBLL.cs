/*
 * Applies a debit or credit to a user's stored balance and records the movement. The Saldo
 * argument is validated first. The current balance is then read through SaldoSql.Get, and the call
 * is refused if that row is missing, already busy or, for debits, short of funds. Next a busy flag
 * is written to storage, the balance is changed, the flag is cleared in a finally block, and a
 * SaldoMov row is inserted with the starting and ending balance. Validation failures come back as
 * an Error inside the result rather than as exceptions.
 */
using TELTELIN.CapaDatos.Entities;
using TELTELIN.CapaDatos.ProviderSql;
using TELTELIN.CapaNegocios.Results;
using System;

using TELTELIN.CapaDatos;

namespace TELTELIN.CapaNegocios
{
    public class SaldoBLL
    {
        /// <summary>
        /// Descripción: Metodo para actualizar el saldo de un usuario.
        /// </summary>
        /// <param name="saldo"></param>
        /// <param name="idVenta"></param>
        /// <param name="importe"></param>
        /// <param name="tipoMov"></param>
        /// <returns></returns>
        public static SaldoBLLResult ActualizarSaldo(Saldo saldo, TipoMovEnum tipoMov, decimal importe, int? idVenta, int? idSucursal, 
            string connString, bool esRalveTiaHabilitado, Guid? idAplicacion, int idUsuarioElaboro, Guid? usuarioIdAppElaboro)
        {
            SaldoBLLResult result = null;
            SaldoMov saldoMov = null;
            SaldoSql.SaldoResult saldoResult = null;
            
            try
            {
                // IDUSUARIO must be set and non-zero; otherwise the call ends here with an Error
                // and no storage is read or written.
                if (saldo.IDUSUARIO == null || saldo.IDUSUARIO == 0)
                {
                    result = new SaldoBLLResult();
                    result.Error = new Error { Codigo = "IDUSUARIO no proporcionado", Mensaje = "Propiedad inválida de 'IDUSUARIO' para el objeto Saldo." };
                    return result;
                }

                // When esRalveTiaHabilitado is on, USUARIOIDAPP is also required, since it is
                // passed to the lookups below.
                if (esRalveTiaHabilitado && saldo.USUARIOIDAPP == null)
                {
                    result = new SaldoBLLResult();
                    result.Error = new Error { Codigo = "USUARIOIDAPP no proporcionado", Mensaje = "Propiedad inválida de 'USUARIOIDAPP' para el objeto Saldo." };
                    return result;
                }

                Saldo saldoGet = SaldoSql.Get((int)saldo.IDUSUARIO, connString, esRalveTiaHabilitado, saldo.USUARIOIDAPP);
                
                // The stored row must exist and carry both IDs; a null USUARIOIDAPP on it fails
                // this check whatever esRalveTiaHabilitado is.
                if (saldoGet == null
                    || saldoGet.IDUSUARIO == null 
                    || saldoGet.USUARIOIDAPP == null)
                {
                    result = new SaldoBLLResult();
                    result.Error = new Error { Codigo = "1", Mensaje = "Este Usuario no tiene monedero activo." };
                    return result;
                }

                // PROCESANDO is the busy flag this method sets around its own balance update; if
                // it is already true, the call stops instead of waiting.
                if (saldoGet.PROCESANDO == true)
                {
                    result = new SaldoBLLResult();
                    result.Error = new Error { Codigo = "Procesando.", Mensaje = "Este usuario ya está siendo procesado." };
                    return result;
                }

                // Debit branch. Example: a stored SALDO of 100 with importe 150 is refused, while
                // importe 80 proceeds.
                if ((tipoMov == TipoMovEnum.RETIROCAJA) || (tipoMov == TipoMovEnum.CARGO))
                {
                    if (saldoGet.SALDO < importe)
                    {
                        result = new SaldoBLLResult();
                        result.Error = new Error { Codigo = "Saldo insuficiente.", Mensaje = "El usuario no tiene suficiente saldo para realizar este movimiento." };
                        return result;
                    }
                    // The busy flag is set on the caller's Saldo object and written before the
                    // balance change, then cleared afterwards. If ActualizarSaldo throws, the flag
                    // is still cleared before the exception propagates.
                    saldo.PROCESANDO = true;
                    SaldoSql.UpdateProcesando(saldo, connString, esRalveTiaHabilitado);

                    try
                    {
                        // These movement types pass false to SaldoSql.ActualizarSaldo, and the
                        // crediting branch passes true; the returned SaldoInicial and SaldoFinal
                        // fill the movement row.
                        saldoResult = SaldoSql.ActualizarSaldo(saldo.IDUSUARIO, importe, false, connString, esRalveTiaHabilitado, saldo.USUARIOIDAPP);
                    }
                    finally
                    {
                        saldo.PROCESANDO = false;
                        SaldoSql.UpdateProcesando(saldo, connString, esRalveTiaHabilitado);
                    }

                    // The movement amount is forced negative, so an importe of 80 or -80 is stored
                    // as -80.
                    saldoMov = new SaldoMov
                    {
                        FECHA = DateTime.Now,
                        IDVENTA = null,
                        IDTIPOMOV = (int)tipoMov,
                        IDUSUARIO = saldo.IDUSUARIO,
                        IDSUCURSAL = idSucursal,
                        USUARIOIDAPP = saldo.USUARIOIDAPP,
                        IDAPLICACION = idAplicacion,
                        SALDOINICIAL = saldoResult.SaldoInicial,
                        IMPORTE = (Math.Abs(importe) * (-1)),
                        SALDOFINAL = saldoResult.SaldoFinal,
                        IDUSUARIOELABORO = idUsuarioElaboro,
                        USUARIOIDAPPELABORO = usuarioIdAppElaboro
                    };

                    // Only RETIROCAJA links the movement to the sale; CARGO keeps IDVENTA null.
                    if (tipoMov == TipoMovEnum.RETIROCAJA)
                    {
                        saldoMov.IDVENTA = idVenta;
                    }

                    result = new SaldoBLLResult();
                    result.RegistrosAfectados = SaldoMovSql.Insert(saldoMov, connString);
                }
                else if ((tipoMov == TipoMovEnum.DEPOSITOCAJA || tipoMov == TipoMovEnum.REDUCIRCARGO)
                    || tipoMov == TipoMovEnum.ABONO)
                {
                    // Credit branch: there is no balance check, so any importe is accepted, but
                    // the same busy-flag sequence applies.
                    saldo.PROCESANDO = true;
                    SaldoSql.UpdateProcesando(saldo, connString, esRalveTiaHabilitado);

                    try
                    {
                        saldoResult = SaldoSql.ActualizarSaldo(saldo.IDUSUARIO, importe, true, connString, esRalveTiaHabilitado, saldo.USUARIOIDAPP);
                    }
                    finally
                    {
                        saldo.PROCESANDO = false;
                        SaldoSql.UpdateProcesando(saldo, connString, esRalveTiaHabilitado);
                    }

                    saldoMov = new SaldoMov()
                    {
                        FECHA = DateTime.Now,
                        IDVENTA = null,
                        IDTIPOMOV = (int)tipoMov,
                        IDUSUARIO = saldo.IDUSUARIO,
                        IDSUCURSAL = idSucursal,
                        USUARIOIDAPP = saldo.USUARIOIDAPP,
                        IDAPLICACION = idAplicacion,
                        SALDOINICIAL = saldoResult.SaldoInicial,
                        IMPORTE = Math.Abs(importe),
                        SALDOFINAL = saldoResult.SaldoFinal,
                        IDUSUARIOELABORO = idUsuarioElaboro,
                        USUARIOIDAPPELABORO = usuarioIdAppElaboro
                    };

                    // REDUCIRCARGO keeps IDVENTA null, while DEPOSITOCAJA and ABONO carry idVenta,
                    // which may itself be null.
                    if (tipoMov == TipoMovEnum.DEPOSITOCAJA || tipoMov == TipoMovEnum.ABONO)
                    {
                        saldoMov.IDVENTA = idVenta;
                    }

                    result = new SaldoBLLResult();
                    result.RegistrosAfectados = SaldoMovSql.Insert(saldoMov, connString);
                }
                else
                {
                    // Any other TipoMovEnum value yields an Error, and the balance, flag and
                    // movement table are left untouched.
                    result = new SaldoBLLResult();
                    result.Error = new Error { Codigo = "Tipo de Movimiento Inválido", Mensaje = "El tipo de movimiento: " + tipoMov.ToString() + " no es válido." };
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return result;
        }
    }
}
