namespace TELTELIN.CapaDatos.Entities
{
    /// <summary>
    /// Class ClasePrueba.
    /// Is a representation of DB Table TBACLASEPRUEBA.
    /// </summary>
    public class ClasePrueba
    {
        #region Attributes
        #endregion // Attributes
    }
}
