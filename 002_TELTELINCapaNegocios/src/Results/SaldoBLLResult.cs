namespace TELTELIN.CapaNegocios.Results
{
    /// <summary>
    /// Resultado de SaldoBLL.ActualizarSaldo: los registros de movimiento insertados, o el Error
    /// que impidió el movimiento (sin registros afectados).
    /// </summary>
    public class SaldoBLLResult
    {
        public int RegistrosAfectados { get; set; }

        public Error Error { get; set; }
    }
}
