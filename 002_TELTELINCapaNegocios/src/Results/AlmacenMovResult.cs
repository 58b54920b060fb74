namespace TELTELIN.CapaNegocios.Results
{
    /// <summary>
    /// Resultado de un movimiento de almacén (AlmacenMovBLL): sin Error cuando la salida se
    /// registró; con Error y cero registros afectados cuando no pasó la validación.
    /// </summary>
    public class AlmacenMovResult
    {
        public int RegistrosAfectados { get; set; }

        public Error Error { get; set; }
    }
}
