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
    /// <summary>
    /// Purchase order column settings. It keeps every item in AllFields so that at most one column
    /// can be marked as the one a custom field follows.
    /// </summary>
    public class PurchaseOrderFormBuilderSettingsViewModel : BaseFormBuilderSettingsViewModel<PurchaseOrderFormBuilderSettingsModel>, IPurchaseOrderFormBuilderSettingsViewModel, IFormBuilderGroupParentViewModel
    {
        #region Fields

        private IFormBuilderSettingsItemViewModel _cancelDate;
        private IFormBuilderSettingsItemViewModel _brands;
        private IFormBuilderSettingsItemViewModel _depositDue;
        private IFormBuilderSettingsItemViewModel _lineNumber;
        private IFormBuilderSettingsItemViewModel _area;
        private IFormBuilderSettingsItemViewModel _itemImage;
        private IFormBuilderSettingsItemViewModel _itemName;
        private IFormBuilderSettingsItemViewModel _itemTransactionInfo;
        private IFormBuilderSettingsItemViewModel _manufacturerPartNumber;
        private IFormBuilderSettingsItemViewModel _itemDescription;
        private IFormBuilderSettingsItemViewModel _itemBrand;
        private IFormBuilderSettingsItemViewModel _itemCategory;
        private IFormBuilderSettingsItemViewModel _itemOriginalQty;
        private IFormBuilderSettingsItemViewModel _itemActualQty;
        private IFormBuilderSettingsItemViewModel _itemOrderQty;
        private IFormBuilderSettingsItemViewModel _itemUnitOfMeasure;
        private IFormBuilderSettingsItemViewModel _itemInStock;
        private IFormBuilderSettingsItemViewModel _itemIncomingPo;
        private IFormBuilderSettingsItemViewModel _itemPrice;
        private IFormBuilderSettingsItemViewModel _itemLandedCost;
        private IFormBuilderSettingsItemViewModel _itemAmount;
        private IFormBuilderSettingsItemViewModel _itemReceivedQty;
        private IFormBuilderSettingsItemViewModel _itemReturnQty;
        private IFormBuilderSettingsItemViewModel _itemShippedQty;
        private IFormBuilderSettingsItemViewModel _itemEstimateTimeOfArrival;
        private IFormBuilderSettingsItemViewModel _itemStatus;
        private IFormBuilderSettingsItemViewModel _itemChannel;
        private IFormBuilderSettingsItemViewModel _itemTasks;
        private IFormBuilderSettingsItemViewModel _totalCBM;
        private IFormBuilderSettingsItemViewModel _itemCBM;
        private IFormBuilderSettingsItemViewModel _printBoxLabel;

        private List<IFormBuilderSettingsItemViewModel> _allFields;
        /// <summary>
        /// The parent is held weakly, so this child does not keep the parent screen alive.
        /// </summary>
        private WeakReferenceEx<IFormBuilderSettingsViewModel> _parentViewModel;

        #endregion

        #region Public properties

        /// <summary>
        /// Returns null if no parent was set or the parent has already been collected.
        /// </summary>
        public IFormBuilderSettingsViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<IFormBuilderSettingsViewModel>(value);
        }

        public IFormBuilderSettingsItemViewModel PrintBoxLabel => _printBoxLabel;
        public IFormBuilderSettingsItemViewModel CancelDate => _cancelDate;
        public IFormBuilderSettingsItemViewModel Brands => _brands;
        public IFormBuilderSettingsItemViewModel DepositDue => _depositDue;
        public IFormBuilderSettingsItemViewModel LineNumber => _lineNumber;
        public IFormBuilderSettingsItemViewModel Area => _area;
        public IFormBuilderSettingsItemViewModel ItemImage => _itemImage;
        public IFormBuilderSettingsItemViewModel ItemName => _itemName;
        public IFormBuilderSettingsItemViewModel ItemTransactionInfo => _itemTransactionInfo;
        public IFormBuilderSettingsItemViewModel ManufacturerPartNumber => _manufacturerPartNumber;
        public IFormBuilderSettingsItemViewModel ItemDescription => _itemDescription;
        public IFormBuilderSettingsItemViewModel ItemBrand => _itemBrand;
        public IFormBuilderSettingsItemViewModel ItemCategory => _itemCategory;
        public IFormBuilderSettingsItemViewModel ItemOriginalQty => _itemOriginalQty;
        public IFormBuilderSettingsItemViewModel ItemActualQty => _itemActualQty;
        public IFormBuilderSettingsItemViewModel ItemOrderQty => _itemOrderQty;
        public IFormBuilderSettingsItemViewModel ItemUnitOfMeasure => _itemUnitOfMeasure;
        public IFormBuilderSettingsItemViewModel ItemInStock => _itemInStock;
        public IFormBuilderSettingsItemViewModel ItemIncomingPo => _itemIncomingPo;
        public IFormBuilderSettingsItemViewModel ItemPrice => _itemPrice;
        public IFormBuilderSettingsItemViewModel ItemLandedCost => _itemLandedCost;
        public IFormBuilderSettingsItemViewModel ItemAmount => _itemAmount;
        public IFormBuilderSettingsItemViewModel ItemReceivedQty => _itemReceivedQty;
        public IFormBuilderSettingsItemViewModel ItemReturnQty => _itemReturnQty;
        public IFormBuilderSettingsItemViewModel ItemShippedQty => _itemShippedQty;
        public IFormBuilderSettingsItemViewModel ItemEstimateTimeOfArrival => _itemEstimateTimeOfArrival;
        public IFormBuilderSettingsItemViewModel ItemStatus => _itemStatus;
        public IFormBuilderSettingsItemViewModel ItemChannel => _itemChannel;
        public IFormBuilderSettingsItemViewModel ItemTasks => _itemTasks;
        public IFormBuilderSettingsItemViewModel TotalCBM => _totalCBM;
        public IFormBuilderSettingsItemViewModel ItemCBM => _itemCBM;
        public List<IFormBuilderSettingsItemViewModel> AllFields => _allFields;

        #endregion

        #region Protected methods

        public override async Task Initialize()
        {
            // The list must exist before the first CreateViewModel call, because each call adds to
            // it. Creating it here also means a repeated Initialize starts from an empty list.
            AllFields = new List<IFormBuilderSettingsItemViewModel>();

            // The order of these calls sets the order of AllFields.
            // GetPutCustomFieldAfterColumnName returns the first flagged item, so reordering these
            // lines changes which column wins if more than one item is flagged.
            CancelDate = await CreateViewModel();
            Brands = await CreateViewModel();
            DepositDue = await CreateViewModel();
            LineNumber = await CreateViewModel();
            Area = await CreateViewModel();
            ItemImage = await CreateViewModel();
            ItemName = await CreateViewModel();
            ItemTransactionInfo = await CreateViewModel();
            ManufacturerPartNumber = await CreateViewModel();
            ItemDescription = await CreateViewModel();
            ItemBrand = await CreateViewModel();
            ItemCategory = await CreateViewModel();
            ItemOriginalQty = await CreateViewModel();
            ItemActualQty = await CreateViewModel();
            ItemOrderQty = await CreateViewModel();
            ItemUnitOfMeasure = await CreateViewModel();
            ItemInStock = await CreateViewModel();
            ItemIncomingPo = await CreateViewModel();
            ItemPrice = await CreateViewModel();
            ItemLandedCost = await CreateViewModel();
            ItemAmount = await CreateViewModel();
            ItemReceivedQty = await CreateViewModel();
            ItemReturnQty = await CreateViewModel();
            ItemShippedQty = await CreateViewModel();
            ItemEstimateTimeOfArrival = await CreateViewModel();
            ItemStatus = await CreateViewModel();
            ItemChannel = await CreateViewModel();
            ItemTasks = await CreateViewModel();
            TotalCBM = await CreateViewModel();
            ItemCBM = await CreateViewModel();
            PrintBoxLabel = await CreateViewModel();
        }

        /// <summary>
        /// A new item is resolved from the container for each call. The parent is set before
        /// Initialize so the item can reach this view model while it initialises. The item is added
        /// to AllFields only after Initialize completes, so an item whose Initialize throws is
        /// never listed.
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
        /// Builds the saved model from each item's current Model. Entries read through ?. become
        /// null when that item was never created.
        /// </summary>
        public override PurchaseOrderFormBuilderSettingsModel GetModel() => new PurchaseOrderFormBuilderSettingsModel
        {
            CancelDate = CancelDate?.Model,
            Brands = Brands?.Model,
            DepositDue = DepositDue?.Model,
            LineNumber = LineNumber.Model,
            Area = Area?.Model,
            ItemImage = ItemImage.Model,
            ItemName = ItemName.Model,
            ItemTransactionInfo = ItemTransactionInfo.Model,
            ManufacturerPartNumber = ManufacturerPartNumber?.Model,
            ItemDescription = ItemDescription?.Model,
            ItemBrand = ItemBrand?.Model,
            ItemCategory = ItemCategory?.Model,
            ItemOriginalQty = ItemOriginalQty?.Model,
            ItemActualQty = ItemActualQty?.Model,
            ItemOrderQty = ItemOrderQty?.Model,
            ItemUnitOfMeasure = ItemUnitOfMeasure?.Model,
            ItemInStock = ItemInStock?.Model,
            ItemIncomingPo = ItemIncomingPo?.Model,
            ItemPrice = ItemPrice?.Model,
            ItemLandedCost = ItemLandedCost?.Model,
            ItemAmount = ItemAmount?.Model,
            ItemReceivedQty = ItemReceivedQty?.Model,
            ItemReturnQty = ItemReturnQty?.Model,
            ItemShippedQty = ItemShippedQty?.Model,
            ItemEstimateTimeOfArrival = ItemEstimateTimeOfArrival?.Model,
            ItemStatus = ItemStatus?.Model,
            ItemChannel = ItemChannel?.Model,
            ItemTasks = ItemTasks?.Model,
            TotalCBM = TotalCBM?.Model,
            ItemCBM = ItemCBM?.Model,
            PrintBoxLabel = PrintBoxLabel?.Model,
        };

        /// <summary>
        /// Marks only the given item and clears every other item, so one column at most is flagged.
        /// The chosen item's flag is set directly on its Model, while the others are cleared
        /// through UpdatePutCustomFieldAfter. If the given item is not in AllFields, every flag is
        /// cleared. This throws if it is called before Initialize has created AllFields.
        /// </summary>
        public void RaisePutCustomFieldAfter(IFormBuilderSettingsItemViewModel model)
        {
            foreach (var field in AllFields)
            {
                if (field == model)
                {
                    field.Model.PutCustomFieldAfter = true;
                }
                else
                {
                    field.UpdatePutCustomFieldAfter(false);
                }
            }
        }

        /// <summary>
        /// Returns the display name of the first flagged item in AllFields order. Returns null if
        /// nothing is flagged or if AllFields has not been created yet.
        /// </summary>
        public string GetPutCustomFieldAfterColumnName() => AllFields?.FirstOrDefault(x => x.PutCustomFieldAfter)?.DisplayName;

        #endregion
    }
}
