namespace TELTELIN.CapaDatos.Entities
{
    /// <summary>
    /// Class Accion.
    /// Is a representation of DB Table TBAACCION.
    /// </summary>
    public class Accion
    {
        #region Attributes
        public int IDACCION { get; set; }
        public string DESCRIPCION { get; set; }
        #endregion // Attributes
    }
}
