/*
 * Holds up to sixty free-text entries, OBS1 through OBS60, attached to a record through the
 * nullable IDVENTA and IDVENTAART references. The entries are separate string properties, not a
 * collection, so code that fills or reads them must name each one or go through reflection, and a
 * sixty-first entry would need a new property. Every entry starts as null.
 */
namespace TELTELIN.CapaDatos.Entities
{
    public class Observacion
    {
        public int IDOBSERVACION { get; set; }

        /// <summary>
        /// Both references are int? and independent of each other; either, both or neither may be
        /// set.
        /// </summary>
        public int? IDVENTAART { get; set; }

        public int? IDVENTA { get; set; }

        /// <summary>
        /// OBS1 is the first of sixty numbered string slots that run without gaps to OBS60; nothing
        /// in this class orders them or limits their length.
        /// </summary>
        public string OBS1 { get; set; }

        public string OBS2 { get; set; }

        public string OBS3 { get; set; }

        public string OBS4 { get; set; }

        public string OBS5 { get; set; }

        public string OBS6 { get; set; }

        public string OBS7 { get; set; }

        public string OBS8 { get; set; }

        public string OBS9 { get; set; }

        public string OBS10 { get; set; }

        public string OBS11 { get; set; }

        public string OBS12 { get; set; }

        public string OBS13 { get; set; }

        public string OBS14 { get; set; }

        public string OBS15 { get; set; }

        public string OBS16 { get; set; }

        public string OBS17 { get; set; }

        public string OBS18 { get; set; }

        public string OBS19 { get; set; }

        public string OBS20 { get; set; }

        public string OBS21 { get; set; }

        public string OBS22 { get; set; }

        public string OBS23 { get; set; }

        public string OBS24 { get; set; }

        public string OBS25 { get; set; }

        public string OBS26 { get; set; }

        public string OBS27 { get; set; }

        public string OBS28 { get; set; }

        public string OBS29 { get; set; }

        /// <summary>
        /// The slots keep the same type and default throughout: each is a plain string that reads
        /// null until set.
        /// </summary>
        public string OBS30 { get; set; }

        public string OBS31 { get; set; }

        public string OBS32 { get; set; }

        public string OBS33 { get; set; }

        public string OBS34 { get; set; }

        public string OBS35 { get; set; }

        public string OBS36 { get; set; }

        public string OBS37 { get; set; }

        public string OBS38 { get; set; }

        public string OBS39 { get; set; }

        public string OBS40 { get; set; }

        public string OBS41 { get; set; }

        public string OBS42 { get; set; }

        public string OBS43 { get; set; }

        public string OBS44 { get; set; }

        public string OBS45 { get; set; }

        public string OBS46 { get; set; }

        public string OBS47 { get; set; }

        public string OBS48 { get; set; }

        public string OBS49 { get; set; }

        public string OBS50 { get; set; }

        public string OBS51 { get; set; }

        public string OBS52 { get; set; }

        public string OBS53 { get; set; }

        public string OBS54 { get; set; }

        public string OBS55 { get; set; }

        public string OBS56 { get; set; }

        public string OBS57 { get; set; }

        public string OBS58 { get; set; }

        public string OBS59 { get; set; }

        /// <summary>
        /// OBS60 is the last slot; an index past it has no property to hold it.
        /// </summary>
        public string OBS60 { get; set; }
    }
}
