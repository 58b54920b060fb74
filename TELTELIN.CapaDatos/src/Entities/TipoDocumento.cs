/*
 * Id and description pair for a document type.
 */
namespace TELTELIN.CapaDatos.Entities
{
    #pragma warning disable 1591

    
    public partial class TipoDocumento
    {
        public int IDTIPODOC { get; set; }
        public string DESCRIPCION { get; set; }
    }
}
