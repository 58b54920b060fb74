/*
 * Holds the strings TITLE, MESSAGE, IMAGE, LAUNCHURL, three icon and picture fields, and options
 * such as PRIORIDAD and TIMETOLIVE, all stored as text. SENDINMEDIATLY is a bool? and STARTDATE a
 * DateTime?, so both may be null. CODIGOTIPONOTIFICACION gives a text code beside the int key.
 */
using System;

namespace TELTELIN.CapaDatos.Entities
{
    public class TipoNotificacion
    {
        public int IDTIPONOTIFICACION { get; set; }

        public string TITLE { get; set; }

        public string MESSAGE { get; set; }

        public string IMAGE { get; set; }

        public string LAUNCHURL { get; set; }

        public string LARGEICON { get; set; }

        public string BIGPICTURE { get; set; }

        public string SMALLICON { get; set; }

        public string LOCKSCREENVISIBILITY { get; set; }

        public string PRIORIDAD { get; set; }

        public string TIMETOLIVE { get; set; }

        public string ADDITIONALDATA { get; set; }

        public Nullable<bool> SENDINMEDIATLY { get; set; }

        public Nullable<DateTime> STARTDATE { get; set; }

        public string PERUSEROPTIMIZATION { get; set; }

        public string CODIGOTIPONOTIFICACION { get; set; }
    }
}
