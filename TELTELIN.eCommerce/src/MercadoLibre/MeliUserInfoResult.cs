/*
 * Pairs user info with an error slot and a DateTime timestamp.
 */
using System;

namespace TELTELIN.eCommerce.MercadoLibre
{
    public class MeliUserInfoResult
    {
        public MeliUserInfo UserInfo { get; set; }
        public MeliError Error { get; set; }
        public DateTime Timestamp { get; set; }
    }
}
