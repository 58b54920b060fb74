/*
 * Return shape of SaldoMovService.GetSaldoMovUsuarioByFecha: SaldosMov is set on success and Error
 * on a failed HTTP status, never both.
 */
namespace TELTELIN.Client.Api.Results
{
    using TELTELIN.CapaDatos.Entities;
    using System.Collections.Generic;

    public class SaldoMovResult
    {
        #region Propiedades

        public List<SaldoMov> SaldosMov { get; set; }
        
        public TeltelinApiError Error { get; set; }

        public int RowsAffected { get; set; }


        #endregion

    }
}
