/*
 * A Linio product with SKUs, brand, price, stock, images, categories, description, tax class,
 * commission and extra ProductData. Variations nest further LinioProduct entries. Sale pricing
 * uses SalePrice together with SaleStartDate and SaleEndDate. LinioProductStock pairs a SellerSku
 * with a quantity for stock-only updates.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;

namespace TELTELIN.eCommerce
{
    public class LinioProduct
    {
        public string SellerSku { get; set; }

        public string ShopSku { get; set; }

        public string ProductSin { get; set; }

        public string Name { get; set; }

        public string Brand { get; set; }

        public string Variation { get; set; }

        public string ParentSku { get; set; }

        /// <summary>
        /// Quantity is nullable and so can be left unset, unlike Available, which defaults to 0.
        /// </summary>
        public int? Quantity { get; set; }

        public int Available { get; set; }

        /// <summary>
        /// Precio regular del producto.
        /// </summary>
        public double Price { get; set; }

        public string Status { get; set; }

        /// <summary>
        /// Images reuses the string-array wrapper, while MainImage holds a single reference.
        /// </summary>
        public Images Images { get; set; }

        public string Categories { get; set; }

        public string Description { get; set; }

        public string TaxClass { get; set; }

        public int FulfillmentByNonSellable { get; set; }

        public string ProductId { get; set; }

        public double CommissionFeeSimple { get; set; }

        public string Url { get; set; }

        public string MainImage { get; set; }

        public LinioProductData ProductData { get; set; }

        /// <summary>
        /// Variations reuse the same type, so a variation can in turn carry ProductData and its own
        /// Variations.
        /// </summary>
        public List<LinioProduct> Variations { get; set; }

        public string PrimaryCategory { get; set; }

        /// <summary>
        /// Nullable, so a product with no sale price keeps null here and leaves SaleStartDate and
        /// SaleEndDate unset.
        /// </summary>
        public double? SalePrice { get; set; }

        /// <summary>
        /// Precio especial fecha de inicio.
        /// </summary>
        public DateTime? SaleStartDate { get; set; }

        /// <summary>
        /// Precio especial fecha fin.
        /// </summary>
        public DateTime? SaleEndDate { get; set; }

        public int? IDPRODUCTO { get; set; }
    }

    public class LinioProductStock
    {
        /// <summary>
        /// Stock del producto en la tienda.
        /// </summary>
        public int Quantity { get; set; }

        /// <summary>
        /// Pairs with Quantity to identify which product's stock is being set.
        /// </summary>
        public string SellerSku { get; set; }
    }
}
