/*
 * Holds an ImagenPeriodo row linking IDIMAGEN and IDSUCURSAL to a FECHAINICIO to FECHAFIN range
 * and to seven numbered day slots, each with a nullable flag and its own start and end.
 */
using System;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.Entities
{
    public class ImagenPeriodo
    {
        public int IDPERIODO { get; set; }
        public int? IDIMAGEN { get; set; }
        public int? IDSUCURSAL { get; set; }
        public DateTime? FECHAINICIO { get; set; }
        public DateTime? FECHAFIN { get; set; }

        //DIAS
        public bool? DIA1 { get; set; }
        /// <summary>
        /// Start and end times are whole DateTime? values, so whatever date part they carry is kept
        /// as given; a null DIAn flag is a third state apart from true and false, and readers must
        /// decide how to treat it.
        /// </summary>
        public DateTime? DIA1HORAINICIO { get; set; }
        public DateTime? DIA1HORAFIN { get; set; }
        public bool? DIA2 { get; set; }
        public DateTime? DIA2HORAINICIO { get; set; }
        public DateTime? DIA2HORAFIN { get; set; }
        public bool? DIA3 { get; set; }
        public DateTime? DIA3HORAINICIO { get; set; }
        public DateTime? DIA3HORAFIN { get; set; }
        public bool? DIA4 { get; set; }
        public DateTime? DIA4HORAINICIO { get; set; }
        public DateTime? DIA4HORAFIN { get; set; }
        public bool? DIA5 { get; set; }
        public DateTime? DIA5HORAINICIO { get; set; }
        public DateTime? DIA5HORAFIN { get; set; }
        public bool? DIA6 { get; set; }
        public DateTime? DIA6HORAINICIO { get; set; }
        public DateTime? DIA6HORAFIN { get; set; }
        public bool? DIA7 { get; set; }
        public DateTime? DIA7HORAINICIO { get; set; }
        public DateTime? DIA7HORAFIN { get; set; }
    }
}
