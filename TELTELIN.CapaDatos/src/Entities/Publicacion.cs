/*
 * Maps one row of TBAPUBLICACION as an Entity Framework 6 entity with no behaviour of its own.
 * Attributes set the key, the column lengths, the money columns and a concurrency token. Every
 * other column is a nullable value or a string, so a NULL in the table loads without error. EF
 * reads these attributes when it builds the model, checks the string lengths before saving, and
 * uses RowVersion to catch a row that someone else changed between load and save.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.Spatial;

namespace TELTELIN.CapaDatos.Entities
{
    [Table("TBAPUBLICACION")]
    public class Publicacion
    {
        /// <summary>
        /// EF6 treats a single int key as database-generated by default, so on insert any value set
        /// here is ignored and the generated one is read back into this property.
        /// </summary>
        [Key]
        public int IDPUBLICACION { get; set; }

        /// <summary>
        /// No navigation properties are declared, so these ids link to other rows only as plain
        /// numbers, and EF neither loads nor checks those rows through this class.
        /// </summary>
        public int? IDPRODUCTO { get; set; }

        public int? IDECOMMERCE { get; set; }

        /// <summary>
        /// With EF validation on, which is the DbContext default, SaveChanges throws a validation
        /// exception for any string longer than its limit, for example a 31-character IDREFERENCIA;
        /// nothing is trimmed.
        /// </summary>
        [StringLength(30)]
        public string IDREFERENCIA { get; set; }

        public int? IDPUBLICACIONPADRE { get; set; }

        [StringLength(250)]
        public string NOMBRE { get; set; }

        [StringLength(4000)]
        public string DESCRIPCION { get; set; }

        [StringLength(2000)]
        public string DESCRIPCIONCORTA { get; set; }

        [StringLength(4000)]
        public string ESPECIFICACIONESTECNICAS { get; set; }

        public bool? CONTROLAREXISTENCIA { get; set; }
        public bool? PERMITIRPEDIDOSINEXISTENCIA { get; set; }
        [StringLength(100)]
        public string SLUG { get; set; }
        [StringLength(10)]
        public string CONDICION { get; set; }
        [StringLength(10)]
        public string TIPOPUBLICACION { get; set; }
        [StringLength(10)]
        public string CATALOGOVISIBILIDAD { get; set; }
        public DateTime? FECHACREACION { get; set; }
        public DateTime? FECHACREACIONGMT { get; set; }
        public DateTime? FECHAMODIFICACION { get; set; }
        public DateTime? FECHAMODIFICACIONGMT { get; set; }

        [StringLength(10)]
        public string STOCKESTATUS { get; set; }

        public bool? DESTACADA { get; set; }

        [StringLength(50)]
        public string COLOR { get; set; }

        [StringLength(100)]
        public string VARIACION { get; set; }

        [StringLength(50)]
        public string MODELO { get; set; }

        public decimal? ALTO { get; set; }

        public decimal? ANCHO { get; set; }

        public decimal? PROFUNDIDAD { get; set; }

        public decimal? PESO { get; set; }

        public decimal? PESOVOLUMETRICO { get; set; }

        /// <summary>
        /// The SQL Server money type holds at most four decimal places.
        /// </summary>
        [Column(TypeName = "money")]
        public decimal? PRECIO { get; set; }

        [Column(TypeName = "money")]
        public decimal? PRECIOOFERTA { get; set; }

        public DateTime? FECHAINICIOOFERTA { get; set; }

        [StringLength(10)]
        public string FECHAINICIOOFERTAGMT { get; set; }

        public DateTime? FECHAFINOFERTA { get; set; }

        public DateTime? FECHAFINOFERTAGMT { get; set; }

        [StringLength(50)]
        public string SKU { get; set; }

        [StringLength(50)]
        public string SKUPADRE { get; set; }

        [StringLength(50)]
        public string SHOPSKU { get; set; }

        [StringLength(60)]
        public string CODIGOPRODUCTO { get; set; }

        [StringLength(10)]
        public string ESTATUS { get; set; }

        public short? DIASENVIOMINIMO { get; set; }

        public short? DIASENVIOMAXIMO { get; set; }

        [StringLength(60)]
        public string CATEGORIA { get; set; }

        [StringLength(60)]
        public string SUBCATEGORIAS { get; set; }

        [StringLength(45)]
        public string FILTROCATEGORIA { get; set; }

        [StringLength(45)]
        public string MARCA { get; set; }

        [StringLength(200)]
        public string TAGS { get; set; }

        [StringLength(50)]
        public string TAXCLASS { get; set; }

        [StringLength(50)]
        public string TIPOENVIO { get; set; }

        [StringLength(50)]
        public string TIPOPAQUETE { get; set; }

        [StringLength(20)]
        public string PAISPRODUCCION { get; set; }

        [StringLength(10)]
        public string GENERO { get; set; }

        public short? DIASGARANTIAVENDEDOR { get; set; }

        public short? DIASGARANTIAPROVEEDOR { get; set; }

        [StringLength(200)]
        public string CONTENIDODELPAQUETE { get; set; }

        public decimal? COMISION { get; set; }

        [StringLength(300)]
        public string PUBLICACIONURL { get; set; }

        [StringLength(300)]
        public string IMAGENPRINCIPAL { get; set; }

        [StringLength(500)]
        public string VIDEOS { get; set; }

        /// <summary>
        /// ConcurrencyCheck makes EF put the value loaded with the entity into the WHERE clause of
        /// its UPDATE and DELETE. If another writer changed it in the meantime, no row matches and
        /// SaveChanges throws DbUpdateConcurrencyException instead of overwriting.
        /// </summary>
        [ConcurrencyCheck]
        public byte[] RowVersion { get; set; }
    }
}
