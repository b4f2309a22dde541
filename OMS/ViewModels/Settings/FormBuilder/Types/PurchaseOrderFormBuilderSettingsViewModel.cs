/*
 * Builds and holds the purchase-order form-builder settings as thirty-one item view models. Each
 * item is resolved from the dependency locator, given this object as its parent, initialized and
 * appended to AllFields. Initialize must run first, because it creates AllFields and fills the
 * item properties in a fixed order that also becomes the order of AllFields. GetModel then copies
 * each item's Model into a new PurchaseOrderFormBuilderSettingsModel. RaisePutCustomFieldAfter
 * sets the custom-field placement flag on one item and tells every other item to clear it, and
 * GetPutCustomFieldAfterColumnName reads the flagged item back as a display name.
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
    public class PurchaseOrderFormBuilderSettingsViewModel : BaseFormBuilderSettingsViewModel<PurchaseOrderFormBuilderSettingsModel>, IPurchaseOrderFormBuilderSettingsViewModel, IFormBuilderGroupParentViewModel
    {
        #region Fields

        /// <summary>
        /// One item per purchase-order setting; each stays null until Initialize assigns it.
        /// </summary>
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

        /// <summary>
        /// Every item made by CreateViewModel, in creation order; null until Initialize runs.
        /// </summary>
        private List<IFormBuilderSettingsItemViewModel> _allFields;
        /// <summary>
        /// Parent settings view model, kept through a WeakReferenceEx wrapper rather than a direct
        /// field of the interface type.
        /// </summary>
        private WeakReferenceEx<IFormBuilderSettingsViewModel> _parentViewModel;

        #endregion

        #region Public properties

        public IFormBuilderSettingsViewModel ParentViewModel
        {
            // Gives null when no parent has been set, because the wrapper field itself is still
            // null then.
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<IFormBuilderSettingsViewModel>(value);
        }

        /// <summary>
        /// These properties only store and return their field. Setting one does not add it to
        /// AllFields, which only CreateViewModel does, so a replaced item keeps its old entry in
        /// the list.
        /// </summary>
        public IFormBuilderSettingsItemViewModel PrintBoxLabel { get => _printBoxLabel; set => _printBoxLabel = value; }
        public IFormBuilderSettingsItemViewModel CancelDate { get => _cancelDate; set => _cancelDate = value; }
        public IFormBuilderSettingsItemViewModel Brands { get => _brands; set => _brands = value; }
        public IFormBuilderSettingsItemViewModel DepositDue { get => _depositDue; set => _depositDue = value; }
        public IFormBuilderSettingsItemViewModel LineNumber { get => _lineNumber; set => _lineNumber = value; }
        public IFormBuilderSettingsItemViewModel Area { get => _area; set => _area = value; }
        public IFormBuilderSettingsItemViewModel ItemImage { get => _itemImage; set => _itemImage = value; }
        public IFormBuilderSettingsItemViewModel ItemName { get => _itemName; set => _itemName = value; }
        public IFormBuilderSettingsItemViewModel ItemTransactionInfo { get => _itemTransactionInfo; set => _itemTransactionInfo = value; }
        public IFormBuilderSettingsItemViewModel ManufacturerPartNumber { get => _manufacturerPartNumber; set => _manufacturerPartNumber = value; }
        public IFormBuilderSettingsItemViewModel ItemDescription { get => _itemDescription; set => _itemDescription = value; }
        public IFormBuilderSettingsItemViewModel ItemBrand { get => _itemBrand; set => _itemBrand = value; }
        public IFormBuilderSettingsItemViewModel ItemCategory { get => _itemCategory; set => _itemCategory = value; }
        public IFormBuilderSettingsItemViewModel ItemOriginalQty { get => _itemOriginalQty; set => _itemOriginalQty = value; }
        public IFormBuilderSettingsItemViewModel ItemActualQty { get => _itemActualQty; set => _itemActualQty = value; }
        public IFormBuilderSettingsItemViewModel ItemOrderQty { get => _itemOrderQty; set => _itemOrderQty = value; }
        public IFormBuilderSettingsItemViewModel ItemUnitOfMeasure { get => _itemUnitOfMeasure; set => _itemUnitOfMeasure = value; }
        public IFormBuilderSettingsItemViewModel ItemInStock { get => _itemInStock; set => _itemInStock = value; }
        public IFormBuilderSettingsItemViewModel ItemIncomingPo { get => _itemIncomingPo; set => _itemIncomingPo = value; }
        public IFormBuilderSettingsItemViewModel ItemPrice { get => _itemPrice; set => _itemPrice = value; }
        public IFormBuilderSettingsItemViewModel ItemLandedCost { get => _itemLandedCost; set => _itemLandedCost = value; }
        public IFormBuilderSettingsItemViewModel ItemAmount { get => _itemAmount; set => _itemAmount = value; }
        public IFormBuilderSettingsItemViewModel ItemReceivedQty { get => _itemReceivedQty; set => _itemReceivedQty = value; }
        public IFormBuilderSettingsItemViewModel ItemReturnQty { get => _itemReturnQty; set => _itemReturnQty = value; }
        public IFormBuilderSettingsItemViewModel ItemShippedQty { get => _itemShippedQty; set => _itemShippedQty = value; }
        public IFormBuilderSettingsItemViewModel ItemEstimateTimeOfArrival { get => _itemEstimateTimeOfArrival; set => _itemEstimateTimeOfArrival = value; }
        public IFormBuilderSettingsItemViewModel ItemStatus { get => _itemStatus; set => _itemStatus = value; }
        public IFormBuilderSettingsItemViewModel ItemChannel { get => _itemChannel; set => _itemChannel = value; }
        public IFormBuilderSettingsItemViewModel ItemTasks { get => _itemTasks; set => _itemTasks = value; }
        public IFormBuilderSettingsItemViewModel TotalCBM { get => _totalCBM; set => _totalCBM = value; }
        public IFormBuilderSettingsItemViewModel ItemCBM { get => _itemCBM; set => _itemCBM = value; }
        /// <summary>
        /// The setter is private and only Initialize assigns a new list, but outside code can still
        /// add or remove entries in it.
        /// </summary>
        public List<IFormBuilderSettingsItemViewModel> AllFields { get => _allFields; private set => _allFields = value; }

        #endregion

        #region Protected methods

        public override async Task Initialize()
        {
            // The list has to exist before the first CreateViewModel call below, because each call
            // appends to it. Calling Initialize again starts a fresh list filled with new items.
            AllFields = new List<IFormBuilderSettingsItemViewModel>();

            // The order of these awaits fixes the order of AllFields: CancelDate is entry 0,
            // Brands entry 1, and PrintBoxLabel, created last, is entry 30 of 31. Each item is
            // fully initialized before the next one is started.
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
        /// Overrides the base factory so that each new item is tracked in AllFields; callers get
        /// the concrete FormBuilderSettingsItemViewModel.
        /// </summary>
        protected override async Task<FormBuilderSettingsItemViewModel> CreateViewModel()
        {
            var itemViewModel = DependencyLocatorBase.Resolve<FormBuilderSettingsItemViewModel>();
            // The parent is set before the item's own Initialize runs, so that step can already
            // reach this object.
            itemViewModel.ParentViewModel = this;
            await itemViewModel.Initialize();
            // The item is added only after its Initialize completes. If that call throws, the item
            // is not listed and this object's Initialize stops with only the fields created so
            // far.
            AllFields.Add(itemViewModel);

            return itemViewModel;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Each model property takes the Model of the item property with the same name. GetModel
        /// expects Initialize to have run: LineNumber, ItemImage, ItemName and ItemTransactionInfo
        /// are read directly, while the other items fall back to null.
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
        /// Marks the given item as the one after which custom fields are placed. Its Model flag is
        /// set directly, and every other item in AllFields gets UpdatePutCustomFieldAfter(false).
        /// Matching is by reference, so an item that is not in AllFields is never flagged, and all
        /// listed items still get the false update. Initialize must run first, because AllFields is
        /// iterated without a null check.
        /// </summary>
        public void RaisePutCustomFieldAfter(IFormBuilderSettingsItemViewModel model)
        {
            foreach (var field in AllFields)
            {
                if (field == model)
                {
                    // The chosen item's flag is written on its Model, not through
                    // UpdatePutCustomFieldAfter as for the other items.
                    field.Model.PutCustomFieldAfter = true;
                }
                else
                {
                    field.UpdatePutCustomFieldAfter(false);
                }
            }
        }

        /// <summary>
        /// Returns the DisplayName of the first item, in AllFields order, whose PutCustomFieldAfter
        /// is true. For example, if both CancelDate and Brands were flagged, CancelDate's name is
        /// returned. Gives null when AllFields is null, when no item is flagged, or when that
        /// item's DisplayName is null.
        /// </summary>
        public string GetPutCustomFieldAfterColumnName() => AllFields?.FirstOrDefault(x => x.PutCustomFieldAfter)?.DisplayName;

        #endregion
    }
}
