namespace TELTELIN.eCommerce
{
    /// <summary>
    /// Numbering starts at 1, so the default value 0 matches no channel. Values may be stored
    /// elsewhere, so existing numbers must not change.
    /// </summary>
    public enum Plataformas
    {
        MercadoLibre = 1,
        WooCommerce = 2,
        Linio = 3,
        ClaroShop = 4
    }
}
