using OMS.Domain.Enums;

namespace OMS.Domain.Models.PointOfSale
{
    /// <summary>
    /// Values returned from the point-of-sale add-item dialog; Rate and Qty stay null when they are
    /// not entered.
    /// </summary>
    public class AddItemPOSDialogResult
    {
        public string ItemName { get; set; }

        public decimal? Rate { get; set; }

        public decimal? Qty { get; set; }

        public string Description { get; set; }

        public string Tag { get; set; }

        public ControlMode Mode { get; set; }

        public bool ShowDescriptionAndTag { get; set; }

        /// <summary>
        /// The unit of measure chosen in the dialog.
        /// </summary>
        public long? CurrentUnitOfMeasureId { get; set; }

        /// <summary>
        /// The line is an import: it is bought for the order, at the future purchase rate below,
        /// and shipped on ShipmentExpectedDate.
        /// </summary>
        public bool Import { get; set; }

        public DateTime? ShipmentExpectedDate { get; set; }

        public bool GetFuturePurchaseRate { get; set; }

        public decimal? FuturePurchaseRateFactoryCurrency { get; set; }

        public long? FuturePurchaseRateFactoryCurrencyId { get; set; }

        public decimal? FuturePurchaseRateSupplierCurrency { get; set; }

        public long? FuturePurchaseRateSupplierCurrencyId { get; set; }

        public decimal? FuturePurchaseRate { get; set; }

        /// <summary>
        /// The markup, in percent, put on the purchase price of an imported line.
        /// </summary>
        public decimal? FuturePurchaseMarkup { get; set; }

        /// <summary>
        /// The price per unit, in the order's currency.
        /// </summary>
        public decimal? OriginalPrice { get; set; }

        public string NSNumber { get; set; }

        public string SSCC { get; set; }
    }
}
