/*
 * Return shape of SaldoService calls: each call fills Saldo, RowsAffected or Error, depending on
 * the endpoint and the HTTP status.
 */
namespace TELTELIN.Client.Api.Results
{
    using TELTELIN.CapaDatos.Entities;

    public class SaldoResult
    {
        #region Propiedades

        public Saldo Saldo { get; set; }
        
        public TeltelinApiError Error { get; set; }

        public int RowsAffected { get; set; }


        #endregion

    }
}
