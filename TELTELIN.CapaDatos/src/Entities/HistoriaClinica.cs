/*
 * Gathers one record's many values into a single flat class of auto-properties with no logic. Only
 * IDHISTORIACLINICA is non-nullable; every other int and DateTime property is nullable, so a
 * missing value reads as null instead of 0 or DateTime.MinValue. Many free-text string properties
 * pair with an int? property of the same name plus the suffix ACT. References to other records
 * appear as int? ID properties.
 */
namespace TELTELIN.CapaDatos.Entities
{
    public class HistoriaClinica
    {
        /// <summary>
        /// Key property; as a plain int it reads 0 until assigned, unlike the nullable properties
        /// below.
        /// </summary>
        public int IDHISTORIACLINICA { get; set; }

        public int? IDCLIENTE { get; set; }

        /// <summary>
        /// Place references come as NAC and RES pairs of int? IDs for each level, with COLONIA only
        /// on the RES side, so each level can be set or left null on its own.
        /// </summary>
        public int? IDPOBLACIONNAC { get; set; }

        public int? IDPOBLACIONRES { get; set; }

        public int? IDMUNICIPIONAC { get; set; }

        public int? IDMUNICIPIORES { get; set; }

        public int? IDCOLONIARES { get; set; }

        public int? IDESTADONAC { get; set; }

        public int? IDESTADORES { get; set; }

        public int? IDOCUPACION { get; set; }

        public int? IDESCOLARIDAD { get; set; }

        /// <summary>
        /// Nullable dates; reading .Value on one that is null throws InvalidOperationException, so
        /// callers test HasValue first.
        /// </summary>
        public System.DateTime? FECHAREG { get; set; }

        public System.DateTime? FECHANAC { get; set; }

        public System.DateTime? FECHAULTACT { get; set; }

        public string NOMBREHC { get; set; }

        /// <summary>
        /// Held as int? codes rather than text; this class has no mapping from a code to its
        /// meaning.
        /// </summary>
        public int? GENERO { get; set; }

        public int? ESTADOCIVIL { get; set; }

        public string NOMBREPAPA { get; set; }

        public string NOMBREMAMA { get; set; }

        public string NOMBREPAREJA { get; set; }

        /// <summary>
        /// Country values are strings, unlike the int? IDs used for the other place levels above.
        /// </summary>
        public string PAISNAC { get; set; }

        public string PAISRES { get; set; }

        public string DOMICILIORES { get; set; }

        public string CPRES { get; set; }

        public string TELEFONOHC { get; set; }

        public string CELULARHC { get; set; }

        public string EMAILHC { get; set; }

        /// <summary>
        /// Each string here pairs with an int? of the same name plus ACT; the two are independent
        /// properties, so setting one leaves the other null until it is assigned too.
        /// </summary>
        public string CARDIOLOGICO { get; set; }

        public int? CARDIOLOGICOACT { get; set; }

        public string NEOPLASICO { get; set; }

        public int? NEOPLASICOACT { get; set; }

        public string ENDOCRINO { get; set; }

        public int? ENDOCRINOACT { get; set; }

        public string OTRO { get; set; }

        public int? OTROACT { get; set; }

        public string ALIMENTACION { get; set; }

        public string CASA { get; set; }

        public int? PROPIA { get; set; }

        public int? NOCUARTOS { get; set; }

        public int? NOHABITANTES { get; set; }

        public string SERVICIOS { get; set; }

        /// <summary>
        /// ZOONOSIS and COMBE are int? rather than bool?, so they can hold any integer, not just
        /// two states.
        /// </summary>
        public int? ZOONOSIS { get; set; }

        public int? COMBE { get; set; }

        public string TOXICOMANIAS { get; set; }

        public int? TOXICOMANIASACT { get; set; }

        public string ALCOHOLISMO { get; set; }

        public int? ALCOHOLISMOACT { get; set; }

        public string TABAQUISMO { get; set; }

        public int? TABAQUISMOACT { get; set; }

        public int? ESQUEMAVACUNACION { get; set; }

        public string ENFERINFANCIA { get; set; }

        public int? ENFERINFANCIAACT { get; set; }

        public string QUIRURGICOS { get; set; }

        public int? QUIRURGICOSACT { get; set; }

        public string CRONICODEGERA { get; set; }

        public int? CRONICODEGERAACT { get; set; }

        public string ALERGICO { get; set; }

        public int? ALERGICOACT { get; set; }

        public string TRAUMATICO { get; set; }

        public int? TRAUMATICOACT { get; set; }

        public string MENARCA { get; set; }

        public string MERITMO { get; set; }

        public string IVSA { get; set; }

        /// <summary>
        /// These counts are separate int? properties; none is computed from another, and each is
        /// set on its own.
        /// </summary>
        public int? NPS { get; set; }

        public int? GESTAS { get; set; }

        public int? PARTOS { get; set; }

        public int? CESAREAS { get; set; }

        public int? ABORTOS { get; set; }

        public int? HIJOSVIVOS { get; set; }

        public int? PARTOPRE { get; set; }

        public int? MUERTEPERI { get; set; }

        public int? EMBARAZOMULTIPLE { get; set; }

        /// <summary>
        /// Five independent nullable dates that stay null until set.
        /// </summary>
        public System.DateTime? FUR { get; set; }

        public System.DateTime? FPP { get; set; }

        public System.DateTime? FUP { get; set; }

        public System.DateTime? FUA { get; set; }

        public System.DateTime? FUDOC { get; set; }

        /// <summary>
        /// Same text-plus-ACT pairing as above, repeated for each name down to LINFO.
        /// </summary>
        public string DIGESTIVO { get; set; }

        public int? DIGESTIVOACT { get; set; }

        public string RESPIRATORIO { get; set; }

        public int? RESPIRATORIOACT { get; set; }

        public string CARDIO { get; set; }

        public int? CARDIOACT { get; set; }

        public string GENITOURINARIO { get; set; }

        public int? GENITOURINARIOACT { get; set; }

        public string NERVIOSO { get; set; }

        public int? NERVIOSOACT { get; set; }

        public string MUSCULO { get; set; }

        public int? MUSCULOACT { get; set; }

        public string LINFO { get; set; }

        public int? LINFOACT { get; set; }

        /// <summary>
        /// An int? code rather than text.
        /// </summary>
        public int? GRUPOSAN { get; set; }
    }
}
