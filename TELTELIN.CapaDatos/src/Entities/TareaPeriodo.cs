/*
 * Id and description pair for a task period.
 */
namespace TELTELIN.CapaDatos.Entities
{
    #pragma warning disable 1591

    
    public partial class TareaPeriodo
    {
        public int IDTAREAPERIODO { get; set; }
        public string DESCRIPCION { get; set; }
    }
}
