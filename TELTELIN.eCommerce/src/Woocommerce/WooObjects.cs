/*
 * Shared data shapes for the WooCommerce side: meta entries, bulk discount rules and tax lines. It
 * also holds empty types for refunds, coupons and fees, and result wrappers that pair a payload
 * with a WooError.
 */
using System.Collections.Generic;

namespace TELTELIN.eCommerce.Woocommerce
{
    #region REFUND

    public class WooRefund
    {

    }

    #endregion

    #region COUPON

    public class WooCouponLine
    {

    }

    #endregion

    #region METADA

    public class WooMeta
    {
        public int id { get; set; }
        public string key { get; set; }
        /// <summary>
        /// value is a string, so any other kind of meta value needs conversion by the caller.
        /// </summary>
        public string value { get; set; }
    }

    /// <summary>
    /// Bounds and discount are decimals, which keeps them free of binary floating point rounding.
    /// </summary>
    public class WooProductBulkDiscountRule
    {
        public decimal min { get; set; }
        public decimal max { get; set; }
        public decimal discount { get; set; }
    }

    #endregion

    #region TAX

    public class WooTax
    {
        public int id { get; set; }
        /// <summary>
        /// total and subtotal are strings, so any arithmetic needs parsing first.
        /// </summary>
        public string total { get; set; }
        public string subtotal { get; set; }
    }

    #endregion

    #region FEES

    public class WooFeeLine
    {

    }

    #endregion

    #region RESULTS

    /// <summary>
    /// Each wrapper carries a payload and an Error, and nothing here enforces that only one of them
    /// is set.
    /// </summary>
    public class WooProductBatchResult
    {
        public List<WooProduct> WooProducts { get; set; }
        public WooError Error { get; set; }
    }

    public class WooProductResult
    {
        public WooProduct WooProduct { get; set; }
        public WooError Error { get; set; }
    }

    public class WooCategoryBatchResult
    {
        public List<WooCategory> WooCategories { get; set; }
        public WooError Error { get; set; }
    }

    public class WooOrdersBatchResult
    {
        public List<WooOrder> WooOrders { get; set; }
        public WooError Error { get; set; }
    }

    #endregion
}
