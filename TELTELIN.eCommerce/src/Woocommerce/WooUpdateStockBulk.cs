/*
 * Shapes a stock update for one product: id, name, whole-number stock count, stock status, manage
 * flag and its variations as WooProduct items.
 */
using System.Collections.Generic;

namespace TELTELIN.eCommerce.Woocommerce
{
    public class WooUpdateStockBulk
    {
        public int id { get; set; }
        public string name { get; set; }
        public int stock_quantity { get; set; }
        public string stock_status { get; set; }
        public List<WooProduct> variations { get; set; }
        public bool manage_stock { get; set; }
    }
}
