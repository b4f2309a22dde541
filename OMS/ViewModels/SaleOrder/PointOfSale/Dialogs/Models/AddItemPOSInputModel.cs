using System.Collections.Generic;
using System.Windows;
using OMS.Domain.Models.PointOfSale;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Settings;
using OMS.Shared.Common.Enums.Item;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Dialogs.Models
{
    /// <summary>
    /// What a point-of-sale line hands the add-item dialog (the rate and quantity dialog): the item,
    /// its prices and costs in the order's currency, its units of measure and its tax types.
    /// </summary>
    public class AddItemPOSInputModel : AddItemPOSDialogResult
    {
        public CompanySettingsDto CompanySettings { get; set; }

        public ItemType? ItemType { get; set; }

        public decimal? ProfitRate { get; set; }

        public decimal? AverageCost { get; set; }

        public Currency DealItemMinSalePriceCurrency { get; set; }

        public long? ItemId { get; set; }

        public decimal? CurrentItemSOPrice { get; set; }

        public long? CurrentItemSOUnitOfMeasureId { get; set; }

        public decimal? CurrentItemSOUnitPriceUod { get; set; }

        public decimal? CurrentCurrencyRateOriginalSO { get; set; }

        /// <summary>
        /// The units of measure the dialog offers: the item's default first.
        /// </summary>
        public List<long> UnitOfMeasureId { get; set; } = new List<long>();

        public long? ItemFactoryId { get; set; }

        public long? ItemManufacturerId { get; set; }

        public long? TaxTypeOfSysCode { get; set; }

        public long? AWHTaxTypeOfSysCode { get; set; }

        public decimal ItemSalesPrice { get; set; }

        public decimal ItemCordobaSalePrice { get; set; }

        public decimal ItemPoundSalePrice { get; set; }

        public string Barcode { get; set; }

        public SellingItemModel Model { get; set; }

        public Visibility VisibilityRatePanel { get; set; }
    }
}
