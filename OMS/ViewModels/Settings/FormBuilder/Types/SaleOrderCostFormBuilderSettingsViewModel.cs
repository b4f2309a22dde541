/*
 * Builds and holds the sale-order cost form-builder settings as twenty-four item view models. Each
 * item is resolved from the dependency locator, linked to this object as its parent, initialized
 * and appended to AllFields in the order Initialize creates them. GetModel copies each item's
 * Model into a SaleOrderCostFormBuilderSettingsModel, with every read guarded so that unset items
 * become null. RaisePutCustomFieldAfter sets the custom-field placement flag on one item and tells
 * all others to clear theirs, and GetPutCustomFieldAfterColumnName returns the display name of the
 * first flagged item.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Models.Shared.Settings.FormBuilder.Types;
using OMS.Shared.Common;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Settings.FormBuilder;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;

namespace OMS.ViewModels.Settings.FormBuilder.Types
{
    public class SaleOrderCostFormBuilderSettingsViewModel : BaseFormBuilderSettingsViewModel<SaleOrderCostFormBuilderSettingsModel>, ISaleOrderCostFormBuilderSettingsViewModel, IFormBuilderGroupParentViewModel
    {
        #region Fields

        /// <summary>
        /// One item per sale-order cost setting; each stays null until Initialize assigns it.
        /// </summary>
        private IFormBuilderSettingsItemViewModel _upc;
        private IFormBuilderSettingsItemViewModel _brand;
        private IFormBuilderSettingsItemViewModel _item;
        private IFormBuilderSettingsItemViewModel _description;
        private IFormBuilderSettingsItemViewModel _available;
        private IFormBuilderSettingsItemViewModel _qty;
        private IFormBuilderSettingsItemViewModel _uom;
        private IFormBuilderSettingsItemViewModel _settings;
        private IFormBuilderSettingsItemViewModel _status;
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
        private IFormBuilderSettingsItemViewModel _channel;

        /// <summary>
        /// All items built by CreateViewModel, in creation order; null before Initialize.
        /// </summary>
        private List<IFormBuilderSettingsItemViewModel> _allFields;

        #endregion

        #region Public properties

        /// <summary>
        /// Setters only store the field. Replacing an item here leaves the old one in AllFields,
        /// since only CreateViewModel adds to that list.
        /// </summary>
        public IFormBuilderSettingsItemViewModel UPC { get => _upc; set => _upc = value; }
        public IFormBuilderSettingsItemViewModel Brand { get => _brand; set => _brand = value; }
        public IFormBuilderSettingsItemViewModel Item { get => _item; set => _item = value; }
        public IFormBuilderSettingsItemViewModel Description { get => _description; set => _description = value; }
        public IFormBuilderSettingsItemViewModel Available { get => _available; set => _available = value; }
        public IFormBuilderSettingsItemViewModel Qty { get => _qty; set => _qty = value; }
        public IFormBuilderSettingsItemViewModel Uom { get => _uom; set => _uom = value; }
        public IFormBuilderSettingsItemViewModel Settings { get => _settings; set => _settings = value; }
        public IFormBuilderSettingsItemViewModel Status { get => _status; set => _status = value; }
        public IFormBuilderSettingsItemViewModel EstCost { get => _estCost; set => _estCost = value; }
        public IFormBuilderSettingsItemViewModel CostDiff { get => _costDiff; set => _costDiff = value; }
        public IFormBuilderSettingsItemViewModel ActualCost { get => _actualCost; set => _actualCost = value; }
        public IFormBuilderSettingsItemViewModel ItemCost { get => _itemCost; set => _itemCost = value; }
        public IFormBuilderSettingsItemViewModel OtherExpense { get => _otherExpense; set => _otherExpense = value; }
        public IFormBuilderSettingsItemViewModel Commission { get => _commission; set => _commission = value; }
        public IFormBuilderSettingsItemViewModel CostPerUnit { get => _costPerUnit; set => _costPerUnit = value; }
        public IFormBuilderSettingsItemViewModel TotalCost { get => _totalCost; set => _totalCost = value; }
        public IFormBuilderSettingsItemViewModel SalePrice { get => _salePrice; set => _salePrice = value; }
        public IFormBuilderSettingsItemViewModel DiscountPercent { get => _discountPercent; set => _discountPercent = value; }
        public IFormBuilderSettingsItemViewModel TotalSalePrice { get => _totalSalePrice; set => _totalSalePrice = value; }
        public IFormBuilderSettingsItemViewModel NetPercent { get => _netPercent; set => _netPercent = value; }
        public IFormBuilderSettingsItemViewModel NetDollar { get => _netDollar; set => _netDollar = value; }
        public IFormBuilderSettingsItemViewModel TotalNetDollar { get => _totalNetDollar; set => _totalNetDollar = value; }
        public IFormBuilderSettingsItemViewModel Channel { get => _channel; set => _channel = value; }
        /// <summary>
        /// Only Initialize assigns a new list.
        /// </summary>
        public List<IFormBuilderSettingsItemViewModel> AllFields { get => _allFields; private set => _allFields = value; }

        #endregion

        #region Protected methods

        public override async Task Initialize()
        {
            // Created first because every CreateViewModel call below appends to it. A second
            // Initialize call starts a new list with new items.
            AllFields = new List<IFormBuilderSettingsItemViewModel>();
            // Creation order sets the order of AllFields: UPC is entry 0, Brand entry 1, and
            // Channel, created last, is entry 23. Each item finishes initializing before the next
            // one starts.
            UPC = await CreateViewModel();
            Brand = await CreateViewModel();
            Item = await CreateViewModel();
            Description = await CreateViewModel();
            Available = await CreateViewModel();
            Qty = await CreateViewModel();
            Uom = await CreateViewModel();
            Settings = await CreateViewModel();
            Status = await CreateViewModel();
            EstCost = await CreateViewModel();
            CostDiff = await CreateViewModel();
            ActualCost = await CreateViewModel();
            ItemCost = await CreateViewModel();
            OtherExpense = await CreateViewModel();
            Commission = await CreateViewModel();
            CostPerUnit = await CreateViewModel();
            TotalCost = await CreateViewModel();
            SalePrice = await CreateViewModel();
            DiscountPercent = await CreateViewModel();
            TotalSalePrice = await CreateViewModel();
            NetPercent = await CreateViewModel();
            NetDollar = await CreateViewModel();
            TotalNetDollar = await CreateViewModel();
            Channel = await CreateViewModel();
        }

        /// <summary>
        /// Resolves a new item and sets this object as its parent before the item's Initialize
        /// runs, so that step can reach the parent. The item is listed in AllFields only once its
        /// Initialize has completed.
        /// </summary>
        protected override async Task<FormBuilderSettingsItemViewModel> CreateViewModel()
        {
            var itemViewModel = DependencyLocatorBase.Resolve<FormBuilderSettingsItemViewModel>();
            itemViewModel.ParentViewModel = this;
            await itemViewModel.Initialize();
            AllFields.Add(itemViewModel);
            return itemViewModel;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Each item maps to the model property of the same name, except CostPerUnit, whose Model
        /// goes to TotalCostPerUnit.
        /// </summary>
        public override SaleOrderCostFormBuilderSettingsModel GetModel() => new SaleOrderCostFormBuilderSettingsModel
        {
            UPC = UPC?.Model,
            Brand = Brand?.Model,
            Item = Item?.Model,
            Description = Description?.Model,
            Available = Available?.Model,
            Qty = Qty?.Model,
            Uom = Uom?.Model,
            Settings = Settings?.Model,
            Status = Status?.Model,
            EstCost = EstCost?.Model,
            CostDiff = CostDiff?.Model,
            ActualCost = ActualCost?.Model,
            ItemCost = ItemCost?.Model,
            OtherExpense = OtherExpense?.Model,
            Commission = Commission?.Model,
            TotalCostPerUnit = CostPerUnit?.Model,
            TotalCost = TotalCost?.Model,
            SalePrice = SalePrice?.Model,
            DiscountPercent = DiscountPercent?.Model,
            TotalSalePrice = TotalSalePrice?.Model,
            NetPercent = NetPercent?.Model,
            NetDollar = NetDollar?.Model,
            TotalNetDollar = TotalNetDollar?.Model,
            Channel = Channel?.Model,
        };

        /// <summary>
        /// Matches by reference: the given item gets its Model flag set directly, and every other
        /// listed item is updated to false through UpdatePutCustomFieldAfter. An item that is not
        /// in AllFields is never flagged, and all listed items still get the false update.
        /// AllFields must already exist, so Initialize has to run first.
        /// </summary>
        public void RaisePutCustomFieldAfter(IFormBuilderSettingsItemViewModel model)
        {
            foreach (var field in AllFields)
            {
                if (field == model)
                {
                    // Set on the Model rather than through UpdatePutCustomFieldAfter, unlike the
                    // other items.
                    field.Model.PutCustomFieldAfter = true;
                }
                else
                {
                    field.UpdatePutCustomFieldAfter(false);
                }
            }
        }

        /// <summary>
        /// The first flagged item in creation order wins; for example, if both Qty and Status are
        /// flagged, Qty's name is returned. Gives null when AllFields is null, when no item is
        /// flagged, or when that item's DisplayName is null.
        /// </summary>
        public string GetPutCustomFieldAfterColumnName() => AllFields?.FirstOrDefault(x => x.PutCustomFieldAfter)?.DisplayName;

        #endregion
    }
}
