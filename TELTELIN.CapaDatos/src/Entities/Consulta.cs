/*
 * Consultation record made of free-text clinical fields plus an optics section for each eye, with
 * no logic. IDCLIENTE and IDVENTA link it to other records only by nullable id.
 */
namespace TELTELIN.CapaDatos.Entities
{
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    public class Consulta
    {
        public int IDCONSULTA { get; set; }
        public int? IDCLIENTE { get; set; }
        public int? IDVENTA { get; set; }
        public string PADECIMIENTOACT { get; set; }
        public string DIGESTIVO { get; set; }
        public string RESPIRATORIO { get; set; }
        public string CARDIO { get; set; }
        public string GENITOURINARIO { get; set; }
        public string NERVIOSO { get; set; }
        public string MUSCULO { get; set; }
        public string LINFO { get; set; }
        /// <summary>
        /// Measurements such as PESOACT, TALLA, FC and FR are strings. No numeric range is enforced
        /// on them, and any arithmetic needs them parsed first.
        /// </summary>
        public string PESOACT { get; set; }
        public string PESOSHAB { get; set; }
        public string TALLA { get; set; }
        public string FC { get; set; }
        public string FR { get; set; }
        public string TASIS { get; set; }
        public string TADIAS { get; set; }
        public string TEMPERATURA { get; set; }
        public string HABITUSEXT { get; set; }
        public string CABEZA { get; set; }
        public string CUELLO { get; set; }
        public string TORAX { get; set; }
        public string ABDOMEN { get; set; }
        public string EXTREMIDADES { get; set; }
        public string NEUROLOGICO { get; set; }
        public string PIEL { get; set; }
        public string GENITO { get; set; }
        public string EXAMENLAB { get; set; }
        public string EXAMENGAB { get; set; }
        public string DIAGNOSTICO { get; set; }
        /// <summary>
        /// IMC is stored text. This class does not derive it from PESOACT and TALLA, so the values
        /// can disagree.
        /// </summary>
        public string IMC { get; set; }
        public string RC { get; set; }
        public string PCEFALICO { get; set; }
        public string PABDOMINAL { get; set; }
        public string IMG { get; set; }       
        // óptica
        public decimal? ESFERAOJODERECHO { get; set; }
        /// <summary>
        /// ESFERA, CILINDRO and ADD are decimal?, while EJE, ALT and DIP are strings, so only the
        /// first three hold numbers checked by type.
        /// </summary>
        public decimal? CILINDROOJODERECHO { get; set; }
        public decimal? ADDOJODERECHO { get; set; }
        public string EJEOJODERECHO { get; set; }
        public string ALTOJODERECHO { get; set; }
        public string DIPOJODERECHO { get; set; }
        public string OBSERVACIONESOJODERECHO { get; set; }

      
        /// <summary>
        /// The left-eye fields mirror the right-eye fields one for one. They differ only in the
        /// name suffix.
        /// </summary>
        public decimal? ESFERAOJOIZQUIERDO { get; set; }
        public decimal? CILINDROOJOIZQUIERDO { get; set; }
        public decimal? ADDOJOIZQUIERDO { get; set; }
        public string EJEOJOIZQUIERDO { get; set; }
        public string ALTOJOIZQUIERDO { get; set; }
        public string DIPOJOIZQUIERDO { get; set; }
        public string OBSERVACIONESOJOIZQUIERDO { get; set; }
        /// <summary>
        /// These four nullable ids hold references only, and nothing here checks that the
        /// referenced rows exist.
        /// </summary>
        public int? IDTIPOMICA { get; set; }
        public int? IDMATERIAL { get; set; }
        public int? IDTRATAMIENTO { get; set; }
        public int? IDARMAZON { get; set; }
    }
}
