/*
 * Shapes for reading a Linio brand list, where each item wraps one brand with its id, name and
 * global identifier.
 */
namespace TELTELIN.eCommerce
{
    public class LinioBrandList
    {
        public LinioBrand Brand { get; set; }
    }

    public class LinioBrand
    {
        public string BrandId { get; set; }
        public string Name { get; set; }
        public string GlobalIdentifier { get; set; }
    }
}
