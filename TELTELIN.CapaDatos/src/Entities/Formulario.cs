namespace TELTELIN.CapaDatos.Entities
{
    /// <summary>
    /// Class Formulario.
    /// Is a representation of DB Table TBAFORMULARIO.
    /// </summary>
    public class Formulario
    {
        #region Attributes
        #endregion // Attributes
    }
}
