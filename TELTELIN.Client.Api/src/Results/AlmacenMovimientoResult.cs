namespace TELTELIN.Client.Api.Results
{
    using TELTELIN.CapaDatos.Entities;
    using System.Collections.Generic;

    /// <summary>
    /// Only one of AlmacenMovimientos or Error is set by AlmacenService.
    /// </summary>
    public class AlmacenMovimientoResult
    {
        #region Propiedades

        public List<AlmacenMovimiento> AlmacenMovimientos { get; set; }

        public TeltelinApiError Error { get; set; }

        public int RowsAffected { get; set; }


        #endregion

    }
}
