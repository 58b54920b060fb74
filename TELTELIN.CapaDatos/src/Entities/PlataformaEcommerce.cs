/*
 * Data-annotated platform record. Table maps the class to TBAPLATAFORMAECOMMERCE, and Key marks
 * IDECOMMERCE as the primary key instead of relying on naming conventions.
 */
namespace TELTELIN.CapaDatos.Entities
{
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    [Table("TBAPLATAFORMAECOMMERCE")]
    public class PlataformaEcommerce
    {
        [Key]
        public int IDECOMMERCE { get; set; }
        /// <summary>
        /// Each StringLength caps the text length. Validation rejects longer values, and model
        /// builders that read the attribute size the column to match.
        /// </summary>
        [StringLength(50)]
        public string CODIGOECOMMERCE { get; set; }
        [StringLength(50)]
        public string NOMBRE { get; set; }
        [StringLength(100)]
        public string DESCRIPCION { get; set; }
        public int? IDESTATUS { get; set; }
        [StringLength(300)]
        public string IMAGEN { get; set; }
        [StringLength(300)]
        public string APIURL { get; set; }
        [StringLength(80)]
        public string USUARIO { get; set; }
        [StringLength(80)]
        public string CONSUMERSECRET { get; set; }
        [StringLength(80)]
        public string CONSUMERKEY { get; set; }
        [StringLength(80)]
        public string REFRESHTOKEN { get; set; }
        /// <summary>
        /// TOKENEXPIRA allows at most 5 characters, so an expiry value must fit, e.g. 21600 fits
        /// but a full date and time does not.
        /// </summary>
        [StringLength(5)]
        public string TOKENEXPIRA { get; set; }
    }
}
