namespace TELTELIN.eCommerce.MercadoLibre
{
    /// <summary>
    /// One attribute that sets a variation apart, e.g. COLOR = Negro.
    /// </summary>
    public class MeliAttributeCombinations
    {
        public string value_name { get; set; }
    }
}
