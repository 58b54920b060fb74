namespace TELTELIN.CapaNegocios.Results
{
    /// <summary>
    /// Result of a stock movement (AlmacenMovBLL): no Error when the outgoing movement was
    /// recorded; an Error and zero affected records when it failed validation.
    /// </summary>
    public class AlmacenMovResult
    {
        public int RegistrosAfectados { get; set; }

        public Error Error { get; set; }
    }
}
