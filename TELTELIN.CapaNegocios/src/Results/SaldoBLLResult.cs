namespace TELTELIN.CapaNegocios.Results
{
    /// <summary>
    /// Result of SaldoBLL.ActualizarSaldo: the movement records inserted, or the Error that
    /// stopped the movement (no affected records).
    /// </summary>
    public class SaldoBLLResult
    {
        public int RegistrosAfectados { get; set; }

        public Error Error { get; set; }
    }
}
