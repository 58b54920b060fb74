/*
 * Connection record for one e-commerce account, holding credentials, tokens and account profile
 * fields as plain strings or nullable values with no logic.
 */
namespace TELTELIN.CapaDatos.Entities
{
    using System;
    using System.ComponentModel.DataAnnotations.Schema;

    public class EcommerceConectado
    {
        #region parámetros Cargados one click
        public int IDECOMMERCECONECTADO { get; set; }
        public int? IDECOMMERCE { get; set; }
        public int? IDESTATUS { get; set; }
        public DateTime? FECHAULTIMOACCESO { get; set; }
       
        /// <summary>
        /// CLIENT_SECRET, ACCESS_TOKEN, CONSUMER_SECRET and REFRESHTOKEN are ordinary string
        /// properties, so any serialization of this object includes them.
        /// </summary>
        public string CLIENT_ID { get; set; }
        public string CLIENT_SECRET { get; set; }
        public string CODE { get; set; }
        public string ACCESS_TOKEN { get; set; }
        public string CONSUMER_SECRET { get; set; }
        public string CONSUMER_KEY { get; set; }
        public string USUARIO { get; set; }
        public string REFRESHTOKEN { get; set; }
        public string COUNTRY { get; set; }
        public string EMAIL { get; set; }
        /// <summary>
        /// EXPIRES is text, so comparing it with FECHAULTIMOACCESO needs a conversion first.
        /// </summary>
        public string EXPIRES { get; set; }
        public string NOMBRE { get; set; }
        public string APELLIDOS { get; set; }
        public string NICKNAME { get; set; }
        public DateTime? FECHADEREGISTROPLATAFORMA { get; set; }
        public string MERCADOLIBREAPPSCOPE { get; set; }
        public string TOKENTYPE { get; set; }
        public string DESCRIPCION { get; set; }
        #endregion
    }
}
