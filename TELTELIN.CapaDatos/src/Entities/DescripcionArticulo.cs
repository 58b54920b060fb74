namespace TELTELIN.CapaDatos.Entities
{
    /// <summary>
    /// Class DescripcionArticulo.
    /// Is a representation of DB Table TBADESCRIPCIONART.
    /// </summary>
    public class DescripcionArticulo
    {
        #region Attributes
        public int IDDESCRIPCIONART { get; set; }
        public string DESCRIPCION { get; set; }
        #endregion // Attributes
    }
}
