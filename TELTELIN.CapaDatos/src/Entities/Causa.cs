namespace TELTELIN.CapaDatos.Entities
{
    /// <summary>
    /// Class Causa.
    /// Is a representation of DB Table TBACAUSA.
    /// </summary>
    public class Causa
    {
        #region Attributes
        public int IDCAUSA { get; set; }
        public string DESCRIPCION { get; set; }
        #endregion // Attributes
    }
}
