/*
 * Builds the settings screen for the invoice-cost form by holding twenty-one column-settings
 * items, one per column, in plain backing fields. Initialize fills them one at a time through the
 * inherited CreateViewModel, which this class does not override. GetModel later reads each item's
 * Model into a new settings model. GetModel reads whatever the properties hold when it is called,
 * so Initialize should finish first; before that, every column comes out null. The public setters
 * let outside code swap an item, and GetModel saves the swapped item.
 */
using System.Threading.Tasks;
using OMS.Models.Shared.Settings.FormBuilder.Types;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Settings.FormBuilder;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;

namespace OMS.ViewModels.Settings.FormBuilder.Types
{
    /// <summary>
    /// Settings screen for the invoice-cost form: one column-settings item per column, created in
    /// Initialize and copied into a saved model by GetModel.
    /// </summary>
    public class InvoiceCostFormBuilderSettingsViewModel : BaseFormBuilderSettingsViewModel<InvoiceCostFormBuilderSettingsModel>, IInvoiceCostFormBuilderSettingsViewModel
    {
        /// <summary>
        /// Each field starts null and is written only by Initialize or by its property's setter;
        /// nothing else in this class assigns them.
        /// </summary>
        private IFormBuilderSettingsItemViewModel _upc;
        private IFormBuilderSettingsItemViewModel _item;
        private IFormBuilderSettingsItemViewModel _description;
        private IFormBuilderSettingsItemViewModel _available;
        private IFormBuilderSettingsItemViewModel _qty;
        private IFormBuilderSettingsItemViewModel _uom;
        /// <summary>
        /// EstCost, CostDiff and ActualCost are three separate items, each with its own settings,
        /// and nothing in this class links their values.
        /// </summary>
        private IFormBuilderSettingsItemViewModel _estCost;
        private IFormBuilderSettingsItemViewModel _costDiff;
        private IFormBuilderSettingsItemViewModel _actualCost;
        private IFormBuilderSettingsItemViewModel _itemCost;
        private IFormBuilderSettingsItemViewModel _otherExpense;
        private IFormBuilderSettingsItemViewModel _commission;
        private IFormBuilderSettingsItemViewModel _costPerUnit;
        private IFormBuilderSettingsItemViewModel _totalCost;
        private IFormBuilderSettingsItemViewModel _salePrice;
        private IFormBuilderSettingsItemViewModel _discountPercent;
        private IFormBuilderSettingsItemViewModel _totalSalePrice;
        private IFormBuilderSettingsItemViewModel _netPercent;
        private IFormBuilderSettingsItemViewModel _netDollar;
        private IFormBuilderSettingsItemViewModel _totalNetDollar;
        /// <summary>
        /// _channel is the last column field. A new column needs a field, a property, a line in
        /// Initialize and a line in GetModel; without the Initialize line it stays null, and
        /// without the GetModel line it is never saved.
        /// </summary>
        private IFormBuilderSettingsItemViewModel _channel;

        /// <summary>
        /// Each property reads and writes its field directly, with no check and no notification, so
        /// setting one to null makes GetModel save that column as null.
        /// </summary>
        public IFormBuilderSettingsItemViewModel UPC { get => _upc; set => _upc = value; }
        public IFormBuilderSettingsItemViewModel Item { get => _item; set => _item = value; }
        public IFormBuilderSettingsItemViewModel Description { get => _description; set => _description = value; }
        public IFormBuilderSettingsItemViewModel Available { get => _available; set => _available = value; }
        public IFormBuilderSettingsItemViewModel Qty { get => _qty; set => _qty = value; }
        public IFormBuilderSettingsItemViewModel Uom { get => _uom; set => _uom = value; }
        public IFormBuilderSettingsItemViewModel EstCost { get => _estCost; set => _estCost = value; }
        public IFormBuilderSettingsItemViewModel CostDiff { get => _costDiff; set => _costDiff = value; }
        public IFormBuilderSettingsItemViewModel ActualCost { get => _actualCost; set => _actualCost = value; }
        public IFormBuilderSettingsItemViewModel ItemCost { get => _itemCost; set => _itemCost = value; }
        public IFormBuilderSettingsItemViewModel OtherExpense { get => _otherExpense; set => _otherExpense = value; }
        public IFormBuilderSettingsItemViewModel Commission { get => _commission; set => _commission = value; }
        /// <summary>
        /// This property reads and writes the _costPerUnit field; the public name and the field
        /// name differ, so search by both when renaming.
        /// </summary>
        public IFormBuilderSettingsItemViewModel TotalCostPerItem { get => _costPerUnit; set => _costPerUnit = value; }
        public IFormBuilderSettingsItemViewModel TotalCost { get => _totalCost; set => _totalCost = value; }
        public IFormBuilderSettingsItemViewModel SalePrice { get => _salePrice; set => _salePrice = value; }
        public IFormBuilderSettingsItemViewModel DiscountPercent { get => _discountPercent; set => _discountPercent = value; }
        public IFormBuilderSettingsItemViewModel TotalSalePrice { get => _totalSalePrice; set => _totalSalePrice = value; }
        public IFormBuilderSettingsItemViewModel NetPercent { get => _netPercent; set => _netPercent = value; }
        public IFormBuilderSettingsItemViewModel NetDollar { get => _netDollar; set => _netDollar = value; }
        public IFormBuilderSettingsItemViewModel TotalNetDollar { get => _totalNetDollar; set => _totalNetDollar = value; }
        public IFormBuilderSettingsItemViewModel Channel { get => _channel; set => _channel = value; }
        /// <summary>
        /// Each item is created and initialized in turn, because every await finishes before the
        /// next column starts. Properties not yet reached stay null if a creation throws, and
        /// GetModel then saves null for them.
        /// </summary>
        public override async Task Initialize()
        {
            // If Initialize runs a second time, every property is replaced by a fresh item and
            // this class keeps no reference to the earlier ones.
            UPC = await CreateViewModel();
            Item = await CreateViewModel();
            Description = await CreateViewModel();
            Available = await CreateViewModel();
            Qty = await CreateViewModel();
            Uom = await CreateViewModel();
            EstCost = await CreateViewModel();
            CostDiff = await CreateViewModel();
            ActualCost = await CreateViewModel();
            ItemCost = await CreateViewModel();
            OtherExpense = await CreateViewModel();
            Commission = await CreateViewModel();
            // The new item is stored in _costPerUnit through this property, in the slot between
            // Commission and TotalCost.
            TotalCostPerItem = await CreateViewModel();
            TotalCost = await CreateViewModel();
            SalePrice = await CreateViewModel();
            DiscountPercent = await CreateViewModel();
            TotalSalePrice = await CreateViewModel();
            NetPercent = await CreateViewModel();
            NetDollar = await CreateViewModel();
            TotalNetDollar = await CreateViewModel();
            // Channel is created last, so it is the first property left null when any earlier
            // creation throws; for example, a failure at TotalCost leaves TotalCost through
            // Channel null, eight columns in all.
            Channel = await CreateViewModel();
        }

        /// <summary>
        /// Builds a new settings model from the current items. A column whose item is still null,
        /// as before Initialize or after a failed one, is saved as null rather than throwing.
        /// </summary>
        public override InvoiceCostFormBuilderSettingsModel GetModel()
            => new InvoiceCostFormBuilderSettingsModel
            {
                UPC = UPC?.Model,
                Item = Item?.Model,
                Description = Description?.Model,
                Available = Available?.Model,
                Qty = Qty?.Model,
                Uom = Uom?.Model,
                EstCost = EstCost?.Model,
                CostDiff = CostDiff?.Model,
                ActualCost = ActualCost?.Model,
                ItemCost = ItemCost?.Model,
                OtherExpense = OtherExpense?.Model,
                Commission = Commission?.Model,
                TotalCostPerItem = TotalCostPerItem?.Model,
                TotalCost = TotalCost?.Model,
                SalePrice = SalePrice?.Model,
                DiscountPercent = DiscountPercent?.Model,
                TotalSalePrice = TotalSalePrice?.Model,
                NetPercent = NetPercent?.Model,
                NetDollar = NetDollar?.Model,
                TotalNetDollar = TotalNetDollar?.Model,
                Channel = Channel?.Model,
            };
    }
}
