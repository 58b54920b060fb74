/*
 * Per-machine settings for ticket and label printers, a serial device, invoicing file paths, cloud
 * options and pin-pad parameters, stored as values with no logic. Flags are short? in the first
 * part of the class and bool? further down.
 */
namespace TELTELIN.CapaDatos.Entities
{
   public class Equipo
    {
       public int IDEQUIPO{get;set;}
        public string IMPRESORA{get;set;}
        public short? IMPRIMIRTICKET{get;set;}
        public short? PAPEL58MM{get;set;}
        /// <summary>
        /// PUERTOSERIAL, BPS, DATABITS, PARITYBIT and STOPBITS are plain strings and ints, not
        /// System.IO.Ports enum values, so they must be converted before they can configure a
        /// SerialPort.
        /// </summary>
        public string PUERTOSERIAL{get;set;}
        public int? BPS{get;set;}
        public int? DATABITS{get;set;}
        public int? PARITYBIT{get;set;}
        public int? STOPBITS{get;set;}
        public string ENVIARBASCULA{get;set;}
        public string NOMBREEQUIPO{get;set;}
        public string SERIE{get;set;}
        public string IMPRESORAETIQUETAS{get;set;}
        public string EMPRESAETIQUETAS{get;set;}
        public string CODENCABEZADOETI{get;set;}
        public string CODPRODUCTOETI{get;set;}
        public string CODCBETI{get;set;}
        public string CODPRECIOETI{get;set;}
        public short? OTRAMINIPRINTER{get;set;}
        public short? FACTREMOTA{get;set;}
        /// <summary>
        /// RUTACERTIFICADO, RUTALLAVE, RUTACFDI and IMAGENLOGOFAC are path strings, and nothing
        /// here checks that the files exist.
        /// </summary>
        public string RUTACERTIFICADO{get;set;}
        public string RUTALLAVE{get;set;}
        public string RUTACFDI{get;set;}
        public string IMAGENLOGOFAC{get;set;}
        public short? NOCOPIASTICKET{get;set;}
        public short? ENVIARBASCULACONFIG{get;set;}
        public short? RALVETIA{get;set;}
        public short? TIPOCLOUD{get;set;}
        public int? INTERVALOEXP{get;set;}
        public int? IDPOSTE { get; set; }
        public short? ANCHOTICKET { get; set; }
        public short? ORIENTACIONCAJA { get; set; }
        public bool? CORTARTICKET { get; set; }
        public bool? PINPADACTIVO { get; set; }
        public string COMERCIOMAC { get; set; }
        public string COMERCIOTERMINAL { get; set; }
        public string PATHPINPAD { get; set; }
        public string PINPADCARGALLAVES { get; set; }
        public string PINPADCONEXION { get; set; }
        public bool? PINPADCONTACTLESS { get; set; }
        public string PINPADPUERTO { get; set; }
        public string PINPADTELECARGA { get; set; }
        /// <summary>
        /// PINPADTIMEOUT is a string, so using it as a numeric timeout needs parsing first.
        /// </summary>
        public string PINPADTIMEOUT { get; set; }
        public bool? TECLADOLIBERADO { get; set; }
        public string PINPADOPERADOR { get; set; }

    }
}
