/*
 * Carries one balance movement as nullable properties: the starting balance, the amount and the
 * ending balance, plus the user, branch and recorder involved.
 */
using System;

namespace TELTELIN.CapaDatos.Entities
{
    /// <summary>
    /// A movement of a user's balance (TBASALDOMOV), with the balance before and after it.
    /// </summary>
    public class SaldoMov
    {
        public int IDSALDOMOV { get; set; }
        public int? IDVENTA { get; set; }
        public int? IDTIPOMOV { get; set; }
        public int? IDUSUARIO { get; set; }
        public int? IDSUCURSAL { get; set; }
        /// <summary>
        /// Each user appears both as an int id and as a Guid, once for the account owner and once
        /// for whoever recorded the movement.
        /// </summary>
        public Guid? USUARIOIDAPP { get; set; }
        public Guid? IDAPLICACION { get; set; }
        public decimal? SALDOINICIAL { get; set; }
        public decimal? IMPORTE { get; set; }
        public decimal? SALDOFINAL { get; set; }
        public DateTime? FECHA { get; set; }
        public int? IDUSUARIOELABORO { get; set; }
        public Guid? USUARIOIDAPPELABORO { get; set; }
        public string TIPOMOV { get; set; }
        public string SUCURSAL { get; set; }
        public string USUARIOELABORO { get; set; }
    }
}
