namespace TELTELIN.CapaDatos.Entities
{
    /// <summary>
    /// Class Escolaridad.
    /// Is a representation of DB Table TBAESCOLARIDAD.
    /// </summary>
    public class Escolaridad
    {
        #region Attributes
        public int IDESCOLARIDAD { get; set; }
        public string DESCRIPCION { get; set; }
        #endregion // Attributes
    }
}
