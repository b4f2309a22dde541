/*
 * Holds the sale-order form builder's per-column settings, one item view model for each of 47
 * columns. Initialize creates every item through CreateViewModel, which gives it this object as
 * parent and appends it to AllFields. SetModel then binds each item to the matching member of a
 * SaleOrderFormBuilderSettingsModel, and GetModel reads the items back into a new model. AllFields
 * lets RaisePutCustomFieldAfter and GetPutCustomFieldAfterColumnName treat all columns as one
 * group. Initialize must complete before SetModel, and SetModel before RaisePutCustomFieldAfter,
 * because both later steps use the items and their Models directly.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using OMS.Models.Shared.Settings.FormBuilder.Types;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Settings.FormBuilder;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;
using OMS.Shared.Common;

namespace OMS.ViewModels.Settings.FormBuilder.Types
{
    /// <summary>
    /// Acts as the group parent for its column items: CreateViewModel sets each item's
    /// ParentViewModel to this instance, so an item can reach its siblings through this object. One
    /// example is marking itself as the single column that custom fields follow.
    /// </summary>
    public class SaleOrderFormBuilderSettingsViewModel : BaseFormBuilderSettingsViewModel<SaleOrderFormBuilderSettingsModel>, ISaleOrderFormBuilderSettingsViewModel, IFormBuilderGroupParentViewModel
    {
        /// <summary>
        /// Holds the parent only through a WeakReferenceEx wrapper rather than a direct reference.
        /// Stays null until the setter first runs.
        /// </summary>
        private WeakReferenceEx<IFormBuilderSettingsViewModel> _parentViewModel;

        /// <summary>
        /// The setter accepts null. It still wraps the null in a new wrapper rather than clearing
        /// the field, so afterwards the getter returns whatever that wrapper's Target reports.
        /// </summary>
        [AllowNull]
        public IFormBuilderSettingsViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            // Each assignment replaces the wrapper with a new one; the previous wrapper is
            // dropped.
            set => _parentViewModel = new WeakReferenceEx<IFormBuilderSettingsViewModel>(value);
        }

        /// <summary>
        /// One item per form column. Each stays null until Initialize assigns it, and SetModel and
        /// RaisePutCustomFieldAfter need them to be set.
        /// </summary>
        private IFormBuilderSettingsItemViewModel _lineNumber;
        private IFormBuilderSettingsItemViewModel _area;
        private IFormBuilderSettingsItemViewModel _originalQty;
        private IFormBuilderSettingsItemViewModel _qty;
        private IFormBuilderSettingsItemViewModel _item;
        private IFormBuilderSettingsItemViewModel _sku;
        private IFormBuilderSettingsItemViewModel _description;
        private IFormBuilderSettingsItemViewModel _manufacturePartNumber;
        private IFormBuilderSettingsItemViewModel _brand;
        private IFormBuilderSettingsItemViewModel _category;
        private IFormBuilderSettingsItemViewModel _rate;
        private IFormBuilderSettingsItemViewModel _amount;
        private IFormBuilderSettingsItemViewModel _tax;
        private IFormBuilderSettingsItemViewModel _taxAmount;
        private IFormBuilderSettingsItemViewModel _remainingToShip;
        private IFormBuilderSettingsItemViewModel _splitShipQty;
        private IFormBuilderSettingsItemViewModel _splitShipQTYByCase;
        private IFormBuilderSettingsItemViewModel _settings;
        private IFormBuilderSettingsItemViewModel _avail;
        private IFormBuilderSettingsItemViewModel _status;
        private IFormBuilderSettingsItemViewModel _lotNumber;
        private IFormBuilderSettingsItemViewModel _purchaseDate;
        private IFormBuilderSettingsItemViewModel _channel;
        private IFormBuilderSettingsItemViewModel _uom;
        private IFormBuilderSettingsItemViewModel _invoiced;
        private IFormBuilderSettingsItemViewModel _scheduleToShip;
        private IFormBuilderSettingsItemViewModel _shipped;
        private IFormBuilderSettingsItemViewModel _workOrder;
        private IFormBuilderSettingsItemViewModel _document;
        private IFormBuilderSettingsItemViewModel _image;
        private IFormBuilderSettingsItemViewModel _cost;
        private IFormBuilderSettingsItemViewModel _discount;
        private IFormBuilderSettingsItemViewModel _unitsPerCase;
        private IFormBuilderSettingsItemViewModel _numOfCases;
        private IFormBuilderSettingsItemViewModel _casePerPallet;
        private IFormBuilderSettingsItemViewModel _numOfPallets;
        private IFormBuilderSettingsItemViewModel _piecesQty;
        private IFormBuilderSettingsItemViewModel _ratePerPiece;
        private IFormBuilderSettingsItemViewModel _splitShipping;
        private IFormBuilderSettingsItemViewModel _loadSplitShipQty;
        private IFormBuilderSettingsItemViewModel _store;
        private IFormBuilderSettingsItemViewModel _allocationStore;
        private IFormBuilderSettingsItemViewModel _cancelDate;
        private IFormBuilderSettingsItemViewModel _useForPo;
        private IFormBuilderSettingsItemViewModel _carrier;
        private IFormBuilderSettingsItemViewModel _depositDue;
        private IFormBuilderSettingsItemViewModel _requestedShipDate;

        /// <summary>
        /// Plain pass-through accessors. A setter replaces only the backing field and leaves
        /// AllFields untouched. An item assigned here is then missing from AllFields, while the
        /// item it replaced stays listed. RaisePutCustomFieldAfter and
        /// GetPutCustomFieldAfterColumnName see only the listed items.
        /// </summary>
        public IFormBuilderSettingsItemViewModel LineNumber { get => _lineNumber; set => _lineNumber = value; }
        public IFormBuilderSettingsItemViewModel Area { get => _area; set => _area = value; }
        public IFormBuilderSettingsItemViewModel OriginalQty { get => _originalQty; set => _originalQty = value; }
        public IFormBuilderSettingsItemViewModel Qty { get => _qty; set => _qty = value; }
        public IFormBuilderSettingsItemViewModel Item { get => _item; set => _item = value; }
        public IFormBuilderSettingsItemViewModel Sku { get => _sku; set => _sku = value; }
        public IFormBuilderSettingsItemViewModel Description { get => _description; set => _description = value; }
        public IFormBuilderSettingsItemViewModel ManufacturePartNumber { get => _manufacturePartNumber; set => _manufacturePartNumber = value; }
        public IFormBuilderSettingsItemViewModel Brand { get => _brand; set => _brand = value; }
        public IFormBuilderSettingsItemViewModel Category { get => _category; set => _category = value; }
        public IFormBuilderSettingsItemViewModel Rate { get => _rate; set => _rate = value; }
        public IFormBuilderSettingsItemViewModel Amount { get => _amount; set => _amount = value; }
        public IFormBuilderSettingsItemViewModel Tax { get => _tax; set => _tax = value; }
        public IFormBuilderSettingsItemViewModel TaxAmount { get => _taxAmount; set => _taxAmount = value; }
        public IFormBuilderSettingsItemViewModel RemainingToShip { get => _remainingToShip; set => _remainingToShip = value; }
        public IFormBuilderSettingsItemViewModel SplitShipQTY { get => _splitShipQty; set => _splitShipQty = value; }
        public IFormBuilderSettingsItemViewModel SplitShipQTYByCase { get => _splitShipQTYByCase; set => _splitShipQTYByCase = value; }
        public IFormBuilderSettingsItemViewModel Settings { get => _settings; set => _settings = value; }
        public IFormBuilderSettingsItemViewModel Avail { get => _avail; set => _avail = value; }
        public IFormBuilderSettingsItemViewModel Status { get => _status; set => _status = value; }
        public IFormBuilderSettingsItemViewModel LotNumber { get => _lotNumber; set => _lotNumber = value; }
        public IFormBuilderSettingsItemViewModel PurchaseDate { get => _purchaseDate; set => _purchaseDate = value; }
        public IFormBuilderSettingsItemViewModel Channel { get => _channel; set => _channel = value; }
        public IFormBuilderSettingsItemViewModel UOM { get => _uom; set => _uom = value; }
        public IFormBuilderSettingsItemViewModel Invoiced { get => _invoiced; set => _invoiced = value; }
        public IFormBuilderSettingsItemViewModel ScheduleToShip { get => _scheduleToShip; set => _scheduleToShip = value; }
        public IFormBuilderSettingsItemViewModel Shipped { get => _shipped; set => _shipped = value; }
        public IFormBuilderSettingsItemViewModel WorkOrder { get => _workOrder; set => _workOrder = value; }
        public IFormBuilderSettingsItemViewModel Document { get => _document; set => _document = value; }
        public IFormBuilderSettingsItemViewModel Image { get => _image; set => _image = value; }
        public IFormBuilderSettingsItemViewModel Cost { get => _cost; set => _cost = value; }
        public IFormBuilderSettingsItemViewModel Discount { get => _discount; set => _discount = value; }
        public IFormBuilderSettingsItemViewModel UnitsPerCase { get => _unitsPerCase; set => _unitsPerCase = value; }
        public IFormBuilderSettingsItemViewModel NumOfCases { get => _numOfCases; set => _numOfCases = value; }
        public IFormBuilderSettingsItemViewModel CasePerPallet { get => _casePerPallet; set => _casePerPallet = value; }
        public IFormBuilderSettingsItemViewModel NumOfPallets { get => _numOfPallets; set => _numOfPallets = value; }
        public IFormBuilderSettingsItemViewModel PiecesQty { get => _piecesQty; set => _piecesQty = value; }
        public IFormBuilderSettingsItemViewModel RatePerPiece { get => _ratePerPiece; set => _ratePerPiece = value; }
        public IFormBuilderSettingsItemViewModel SplitShipping { get => _splitShipping; set => _splitShipping = value; }
        public IFormBuilderSettingsItemViewModel LoadSplitShipQty { get => _loadSplitShipQty; set => _loadSplitShipQty = value; }
        public IFormBuilderSettingsItemViewModel Store { get => _store; set => _store = value; }
        public IFormBuilderSettingsItemViewModel AllocationStore { get => _allocationStore; set => _allocationStore = value; }
        public IFormBuilderSettingsItemViewModel CancelDate { get => _cancelDate; set => _cancelDate = value; }
        public IFormBuilderSettingsItemViewModel UseForPo { get => _useForPo; set => _useForPo = value; }
        public IFormBuilderSettingsItemViewModel Carrier { get => _carrier; set => _carrier = value; }
        public IFormBuilderSettingsItemViewModel DepositDue { get => _depositDue; set => _depositDue = value; }
        public IFormBuilderSettingsItemViewModel RequestedShipDate { get => _requestedShipDate; set => _requestedShipDate = value; }

        /// <summary>
        /// Every item made by CreateViewModel, in creation order. The field is null before
        /// Initialize. Each Initialize call starts a fresh list, so items from an earlier call are
        /// no longer listed.
        /// </summary>
        private List<IFormBuilderSettingsItemViewModel> _allFields;

        /// <summary>
        /// Returns the same list instance, not a copy, so changes a caller makes to it change this
        /// object's group.
        /// </summary>
        public List<IFormBuilderSettingsItemViewModel> AllFields => _allFields;

        /// <summary>
        /// Each creation is awaited before the next begins, so AllFields receives the 47 items in
        /// exactly this order. The first seven are store, allocation store, cancel date,
        /// use-for-PO, carrier, deposit due and requested ship date. After those come the line-item
        /// columns starting at the line number.
        /// </summary>
        public override async Task Initialize()
        {
            // Must come before the first CreateViewModel call, which appends to this list and
            // would throw on a null list.
            _allFields = new List<IFormBuilderSettingsItemViewModel>();

            _store = await CreateViewModel();
            _allocationStore = await CreateViewModel();
            _cancelDate = await CreateViewModel();
            _useForPo = await CreateViewModel();
            _carrier = await CreateViewModel();
            _depositDue = await CreateViewModel();
            _requestedShipDate = await CreateViewModel();
            _lineNumber = await CreateViewModel();
            _area = await CreateViewModel();
            _originalQty = await CreateViewModel();
            _qty = await CreateViewModel();
            _item = await CreateViewModel();
            _sku = await CreateViewModel();
            _description = await CreateViewModel();
            _manufacturePartNumber = await CreateViewModel();
            _brand = await CreateViewModel();
            _category = await CreateViewModel();
            _rate = await CreateViewModel();
            _amount = await CreateViewModel();
            _tax = await CreateViewModel();
            _taxAmount = await CreateViewModel();
            _remainingToShip = await CreateViewModel();
            _splitShipQty = await CreateViewModel();
            _splitShipQTYByCase = await CreateViewModel();
            _settings = await CreateViewModel();
            _avail = await CreateViewModel();
            _status = await CreateViewModel();
            _lotNumber = await CreateViewModel();
            _purchaseDate = await CreateViewModel();
            _channel = await CreateViewModel();
            _uom = await CreateViewModel();
            _invoiced = await CreateViewModel();
            _scheduleToShip = await CreateViewModel();
            _shipped = await CreateViewModel();
            _workOrder = await CreateViewModel();
            _document = await CreateViewModel();
            _image = await CreateViewModel();
            _cost = await CreateViewModel();
            _discount = await CreateViewModel();
            _unitsPerCase = await CreateViewModel();
            _numOfCases = await CreateViewModel();
            _casePerPallet = await CreateViewModel();
            _numOfPallets = await CreateViewModel();
            _piecesQty = await CreateViewModel();
            _ratePerPiece = await CreateViewModel();
            _splitShipping = await CreateViewModel();
            _loadSplitShipQty = await CreateViewModel();
        }

        /// <summary>
        /// Requires a completed Initialize and a non-null model. Each item field and each model
        /// member is dereferenced without a null check. The base class handles its share first,
        /// then each item receives the matching member of the model.
        /// </summary>
        public override void SetModel(SaleOrderFormBuilderSettingsModel model)
        {
            base.SetModel(model);

            _store.Model = model.Store;
            _allocationStore.Model = model.AllocationStore;
            _cancelDate.Model = model.CancelDate;
            _useForPo.Model = model.UseForPo;
            _carrier.Model = model.Carrier;
            _depositDue.Model = model.DepositDue;
            _requestedShipDate.Model = model.RequestedShipDate;
            _lineNumber.Model = model.LineNumber;
            _area.Model = model.Area;
            _originalQty.Model = model.OriginalQty;
            _qty.Model = model.Qty;
            _item.Model = model.Item;
            _sku.Model = model.Sku;
            _description.Model = model.Description;
            _manufacturePartNumber.Model = model.ManufacturePartNumber;
            _brand.Model = model.Brand;
            _category.Model = model.Category;
            _rate.Model = model.Rate;
            _amount.Model = model.Amount;
            _tax.Model = model.Tax;
            _taxAmount.Model = model.TaxAmount;
            _remainingToShip.Model = model.RemainingToShip;
            _splitShipQty.Model = model.SplitShipQTY;
            _splitShipQTYByCase.Model = model.SplitShipQTYByCase;
            _settings.Model = model.Settings;
            _avail.Model = model.Avail;
            _status.Model = model.Status;
            _lotNumber.Model = model.LotNumber;
            _purchaseDate.Model = model.PurchaseDate;
            _channel.Model = model.Channel;
            _uom.Model = model.UOM;
            _invoiced.Model = model.Invoiced;
            _scheduleToShip.Model = model.ScheduleToShip;
            _shipped.Model = model.Shipped;
            _workOrder.Model = model.WorkOrder;
            _document.Model = model.Document;
            _image.Model = model.Image;
            _cost.Model = model.Cost;
            _discount.Model = model.Discount;
            _unitsPerCase.Model = model.UnitsPerCase;
            _numOfCases.Model = model.NumOfCases;
            _casePerPallet.Model = model.CasePerPallet;
            _numOfPallets.Model = model.NumOfPallets;
            _piecesQty.Model = model.PiecesQty;
            _ratePerPiece.Model = model.RatePerPiece;
            _splitShipping.Model = model.SplitShipping;
            _loadSplitShipQty.Model = model.LoadSplitShipQty;
        }

        /// <summary>
        /// Builds a new model from whatever Models the items hold now. The null-conditional reads
        /// mean an item that was never created gives a null member instead of throwing. Reading
        /// goes through the properties, so an item assigned via a setter is included here even
        /// though AllFields does not list it.
        /// </summary>
        public override SaleOrderFormBuilderSettingsModel GetModel()
        {
            return new SaleOrderFormBuilderSettingsModel
            {
                Store = Store?.Model,
                AllocationStore = AllocationStore?.Model,
                CancelDate = CancelDate?.Model,
                UseForPo = UseForPo?.Model,
                Carrier = Carrier?.Model,
                DepositDue = DepositDue?.Model,
                RequestedShipDate = RequestedShipDate?.Model,
                LineNumber = LineNumber?.Model,
                Area = Area?.Model,
                OriginalQty = OriginalQty?.Model,
                Qty = Qty?.Model,
                Item = Item?.Model,
                Sku = Sku?.Model,
                Description = Description?.Model,
                ManufacturePartNumber = ManufacturePartNumber?.Model,
                Brand = Brand?.Model,
                Category = Category?.Model,
                Rate = Rate?.Model,
                Amount = Amount?.Model,
                Tax = Tax?.Model,
                TaxAmount = TaxAmount?.Model,
                RemainingToShip = RemainingToShip?.Model,
                SplitShipQTY = SplitShipQTY?.Model,
                SplitShipQTYByCase = SplitShipQTYByCase?.Model,
                Settings = Settings?.Model,
                Avail = Avail?.Model,
                Status = Status?.Model,
                LotNumber = LotNumber?.Model,
                PurchaseDate = PurchaseDate?.Model,
                Channel = Channel?.Model,
                UOM = UOM?.Model,
                Invoiced = Invoiced?.Model,
                ScheduleToShip = ScheduleToShip?.Model,
                Shipped = Shipped?.Model,
                WorkOrder = WorkOrder?.Model,
                Document = Document?.Model,
                Image = Image?.Model,
                Cost = Cost?.Model,
                Discount = Discount?.Model,
                UnitsPerCase = UnitsPerCase?.Model,
                NumOfCases = NumOfCases?.Model,
                CasePerPallet = CasePerPallet?.Model,
                NumOfPallets = NumOfPallets?.Model,
                PiecesQty = PiecesQty?.Model,
                RatePerPiece = RatePerPiece?.Model,
                SplitShipping = SplitShipping?.Model,
                LoadSplitShipQty = LoadSplitShipQty?.Model
            };
        }

        /// <summary>
        /// Makes the given item the one column that custom fields are placed after. The match uses
        /// == on the interface type, which is reference equality, so only that exact instance
        /// counts. The matched item gets its Model flag set directly, while every other item is
        /// cleared through UpdatePutCustomFieldAfter(false). Example: passing Sku sets
        /// Sku.Model.PutCustomFieldAfter to true and clears the other 46. Passing an item that is
        /// not in AllFields clears all of them and sets none.
        /// </summary>
        public void RaisePutCustomFieldAfter(IFormBuilderSettingsItemViewModel model)
        {
            foreach (var item in AllFields)
            {
                if (item == model)
                {
                    // Writes the flag on the item's Model, so the item must already have a Model
                    // from SetModel.
                    item.Model.PutCustomFieldAfter = true;
                }
                else
                {
                    item.UpdatePutCustomFieldAfter(false);
                }
            }
        }

        /// <summary>
        /// Returns the DisplayName of the first item in AllFields whose PutCustomFieldAfter is
        /// true, or null when none is. Because the search follows creation order, if both Store and
        /// Qty were flagged, Store's name would be returned. Store is created first in Initialize.
        /// </summary>
        public string GetPutCustomFieldAfterColumnName()
        {
            return AllFields.FirstOrDefault(x => x.PutCustomFieldAfter)?.DisplayName;
        }

        /// <summary>
        /// Produces each column item for Initialize. The item is resolved from the dependency
        /// locator, linked to this object, initialized and then listed in AllFields.
        /// </summary>
        protected override async Task<FormBuilderSettingsItemViewModel> CreateViewModel()
        {
            var itemViewModel = DependencyLocatorBase.Resolve<FormBuilderSettingsItemViewModel>();

            // The parent is set before the item's Initialize runs, so that initialization can
            // already reach this object.
            itemViewModel.ParentViewModel = this;

            await itemViewModel.Initialize();

            // Adding only after the awaited Initialize means an item whose initialization throws
            // is never listed.
            _allFields.Add(itemViewModel);

            return itemViewModel;
        }
    }
}
