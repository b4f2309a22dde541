/*
 * Holds one form-builder settings item view model for each of 32 invoice fields, from Store
 * through ItemBarcode, and turns them into an InvoiceFormBuilderSettingsModel. Initialize must run
 * first: it creates the shared AllFields list, then builds every item through CreateViewModel,
 * which gives the item this instance as its parent, initializes it and appends it to the list.
 * GetModel reads each item's Model into a new settings model. AllFields also backs custom-field
 * placement: RaisePutCustomFieldAfter marks one item as the column after which custom fields go
 * and clears the rest, and GetPutCustomFieldAfterColumnName reports the marked item's display
 * name.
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
    /// <summary>
    /// Every field property starts null and is filled only by Initialize, so until then GetModel
    /// yields a model whose fields are all null.
    /// </summary>
    public class InvoiceFormBuilderSettingsViewModel
        : BaseFormBuilderSettingsViewModel<InvoiceFormBuilderSettingsModel>, IInvoiceFormBuilderSettingsViewModel, IFormBuilderGroupParentViewModel
    {
        private IFormBuilderSettingsItemViewModel _store;
        private IFormBuilderSettingsItemViewModel _allocationStore;
        private IFormBuilderSettingsItemViewModel _shippingZone;
        private IFormBuilderSettingsItemViewModel _depositDue;
        private IFormBuilderSettingsItemViewModel _lineNumber;
        private IFormBuilderSettingsItemViewModel _area;
        private IFormBuilderSettingsItemViewModel _itemImage;
        private IFormBuilderSettingsItemViewModel _item;
        private IFormBuilderSettingsItemViewModel _sku;
        private IFormBuilderSettingsItemViewModel _saleOrderItemStatus;
        private IFormBuilderSettingsItemViewModel _manufacturePartNumber;
        private IFormBuilderSettingsItemViewModel _description;
        private IFormBuilderSettingsItemViewModel _brand;
        private IFormBuilderSettingsItemViewModel _category;
        private IFormBuilderSettingsItemViewModel _qty;
        private IFormBuilderSettingsItemViewModel _returnedQty;
        private IFormBuilderSettingsItemViewModel _ordered;
        private IFormBuilderSettingsItemViewModel _shipped;
        private IFormBuilderSettingsItemViewModel _uom;
        private IFormBuilderSettingsItemViewModel _itemCost;
        private IFormBuilderSettingsItemViewModel _totalCost;
        private IFormBuilderSettingsItemViewModel _price;
        private IFormBuilderSettingsItemViewModel _discount;
        private IFormBuilderSettingsItemViewModel _amount;
        private IFormBuilderSettingsItemViewModel _boxes;
        private IFormBuilderSettingsItemViewModel _pallets;
        private IFormBuilderSettingsItemViewModel _tax;
        private IFormBuilderSettingsItemViewModel _taxAmount;
        private IFormBuilderSettingsItemViewModel _saleOrderNumber;
        private IFormBuilderSettingsItemViewModel _consignment;
        private IFormBuilderSettingsItemViewModel _userTasks;
        private IFormBuilderSettingsItemViewModel _itemBarcode;
        /// <summary>
        /// Shared list of every item built by CreateViewModel, kept in creation order; it stays
        /// null until Initialize runs, and its order decides which item
        /// GetPutCustomFieldAfterColumnName finds first.
        /// </summary>
        private List<IFormBuilderSettingsItemViewModel> _allFields;
        /// <summary>
        /// The parent is held through a WeakReferenceEx wrapper instead of a direct reference; the
        /// getter returns null when no parent was ever assigned, otherwise whatever the wrapper's
        /// Target gives.
        /// </summary>
        private WeakReferenceEx<IFormBuilderSettingsViewModel> _parentViewModel;

        public IFormBuilderSettingsViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            // Each assignment, null included, builds a fresh wrapper rather than updating the old
            // one, so the getter always reads from the wrapper made by the latest set.
            set => _parentViewModel = new WeakReferenceEx<IFormBuilderSettingsViewModel>(value);
        }

        /// <summary>
        /// These setters only store the value: AllFields is not touched, so an item assigned from
        /// outside takes no part in RaisePutCustomFieldAfter, and the item it replaces stays in the
        /// list.
        /// </summary>
        public IFormBuilderSettingsItemViewModel Store { get => _store; set => _store = value; }
        public IFormBuilderSettingsItemViewModel AllocationStore { get => _allocationStore; set => _allocationStore = value; }
        public IFormBuilderSettingsItemViewModel ShippingZone { get => _shippingZone; set => _shippingZone = value; }
        public IFormBuilderSettingsItemViewModel DepositDue { get => _depositDue; set => _depositDue = value; }
        public IFormBuilderSettingsItemViewModel LineNumber { get => _lineNumber; set => _lineNumber = value; }
        public IFormBuilderSettingsItemViewModel Area { get => _area; set => _area = value; }
        public IFormBuilderSettingsItemViewModel ItemImage { get => _itemImage; set => _itemImage = value; }
        public IFormBuilderSettingsItemViewModel Item { get => _item; set => _item = value; }
        public IFormBuilderSettingsItemViewModel Sku { get => _sku; set => _sku = value; }
        public IFormBuilderSettingsItemViewModel SaleOrderItemStatus { get => _saleOrderItemStatus; set => _saleOrderItemStatus = value; }
        public IFormBuilderSettingsItemViewModel ManufacturePartNumber { get => _manufacturePartNumber; set => _manufacturePartNumber = value; }
        public IFormBuilderSettingsItemViewModel Description { get => _description; set => _description = value; }
        public IFormBuilderSettingsItemViewModel Brand { get => _brand; set => _brand = value; }
        public IFormBuilderSettingsItemViewModel Category { get => _category; set => _category = value; }
        public IFormBuilderSettingsItemViewModel Qty { get => _qty; set => _qty = value; }
        public IFormBuilderSettingsItemViewModel ReturnedQty { get => _returnedQty; set => _returnedQty = value; }
        public IFormBuilderSettingsItemViewModel Ordered { get => _ordered; set => _ordered = value; }
        public IFormBuilderSettingsItemViewModel Shipped { get => _shipped; set => _shipped = value; }
        public IFormBuilderSettingsItemViewModel UOM { get => _uom; set => _uom = value; }
        public IFormBuilderSettingsItemViewModel ItemCost { get => _itemCost; set => _itemCost = value; }
        public IFormBuilderSettingsItemViewModel TotalCost { get => _totalCost; set => _totalCost = value; }
        public IFormBuilderSettingsItemViewModel Price { get => _price; set => _price = value; }
        public IFormBuilderSettingsItemViewModel Discount { get => _discount; set => _discount = value; }
        public IFormBuilderSettingsItemViewModel Amount { get => _amount; set => _amount = value; }
        public IFormBuilderSettingsItemViewModel Boxes { get => _boxes; set => _boxes = value; }
        public IFormBuilderSettingsItemViewModel Pallets { get => _pallets; set => _pallets = value; }
        public IFormBuilderSettingsItemViewModel Tax { get => _tax; set => _tax = value; }
        public IFormBuilderSettingsItemViewModel TaxAmount { get => _taxAmount; set => _taxAmount = value; }
        public IFormBuilderSettingsItemViewModel SaleOrderNumber { get => _saleOrderNumber; set => _saleOrderNumber = value; }
        public IFormBuilderSettingsItemViewModel Consignment { get => _consignment; set => _consignment = value; }
        public IFormBuilderSettingsItemViewModel UserTasks { get => _userTasks; set => _userTasks = value; }
        public IFormBuilderSettingsItemViewModel ItemBarcode { get => _itemBarcode; set => _itemBarcode = value; }
        public List<IFormBuilderSettingsItemViewModel> AllFields { get => _allFields; private set => _allFields = value; }

        /// <summary>
        /// AllFields must be allocated before the first CreateViewModel call, because that method
        /// appends to it. Items are awaited one at a time, so AllFields ends in the same order as
        /// these assignments, with Store at index 0 and ItemBarcode at index 31. A second call
        /// replaces the list, so only items from the latest run take part in custom-field
        /// placement.
        /// </summary>
        public override async Task Initialize()
        {
            AllFields = new List<IFormBuilderSettingsItemViewModel>();
            Store = await CreateViewModel();
            AllocationStore = await CreateViewModel();
            ShippingZone = await CreateViewModel();
            DepositDue = await CreateViewModel();
            LineNumber = await CreateViewModel();
            Area = await CreateViewModel();
            ItemImage = await CreateViewModel();
            Item = await CreateViewModel();
            Sku = await CreateViewModel();
            SaleOrderItemStatus = await CreateViewModel();
            ManufacturePartNumber = await CreateViewModel();
            Description = await CreateViewModel();
            Brand = await CreateViewModel();
            Category = await CreateViewModel();
            Qty = await CreateViewModel();
            ReturnedQty = await CreateViewModel();
            Ordered = await CreateViewModel();
            Shipped = await CreateViewModel();
            UOM = await CreateViewModel();
            ItemCost = await CreateViewModel();
            TotalCost = await CreateViewModel();
            Price = await CreateViewModel();
            Discount = await CreateViewModel();
            Amount = await CreateViewModel();
            Boxes = await CreateViewModel();
            Pallets = await CreateViewModel();
            Tax = await CreateViewModel();
            TaxAmount = await CreateViewModel();
            SaleOrderNumber = await CreateViewModel();
            Consignment = await CreateViewModel();
            UserTasks = await CreateViewModel();
            ItemBarcode = await CreateViewModel();
        }

        /// <summary>
        /// Sets each property of a new invoice settings model from the matching item's Model; the
        /// null-conditional reads make a field whose item is still null, as before Initialize, come
        /// out null instead of throwing.
        /// </summary>
        public override InvoiceFormBuilderSettingsModel GetModel()
            => new InvoiceFormBuilderSettingsModel
            {
                Store = Store?.Model,
                AllocationStore = AllocationStore?.Model,
                ShippingZone = ShippingZone?.Model,
                DepositDue = DepositDue?.Model,
                LineNumber = LineNumber?.Model,
                Area = Area?.Model,
                ItemImage = ItemImage?.Model,
                Item = Item?.Model,
                Sku = Sku?.Model,
                SaleOrderItemStatus = SaleOrderItemStatus?.Model,
                ManufacturePartNumber = ManufacturePartNumber?.Model,
                Description = Description?.Model,
                Brand = Brand?.Model,
                Category = Category?.Model,
                Qty = Qty?.Model,
                ReturnedQty = ReturnedQty?.Model,
                Ordered = Ordered?.Model,
                Shipped = Shipped?.Model,
                UOM = UOM?.Model,
                ItemCost = ItemCost?.Model,
                TotalCost = TotalCost?.Model,
                Price = Price?.Model,
                Discount = Discount?.Model,
                Amount = Amount?.Model,
                Boxes = Boxes?.Model,
                Pallets = Pallets?.Model,
                Tax = Tax?.Model,
                TaxAmount = TaxAmount?.Model,
                SaleOrderNumber = SaleOrderNumber?.Model,
                Consignment = Consignment?.Model,
                UserTasks = UserTasks?.Model,
                ItemBarcode = ItemBarcode?.Model,
            };

        /// <summary>
        /// Marks the given item and clears every other one. The match is by reference, so passing
        /// an item that is not in AllFields clears all of them. AllFields must already exist,
        /// because a foreach over a null list throws before any flag changes.
        /// </summary>
        public void RaisePutCustomFieldAfter(IFormBuilderSettingsItemViewModel model)
        {
            foreach (var itemViewModel in _allFields)
            {
                // The chosen item is set directly on its Model, while UpdatePutCustomFieldAfter is
                // used here only to clear the flag on the rest.
                if (itemViewModel == model) itemViewModel.Model.PutCustomFieldAfter = true;
                else itemViewModel.UpdatePutCustomFieldAfter(false);
            }
        }

        /// <summary>
        /// Returns the DisplayName of the first item in AllFields whose PutCustomFieldAfter is
        /// true, or null both when the list is still null and when no item is flagged. For example,
        /// if Sku and Price were both flagged, Sku wins because it was created earlier.
        /// </summary>
        public string GetPutCustomFieldAfterColumnName()
        {
            return _allFields
                ?.FirstOrDefault(x => x.PutCustomFieldAfter)
                ?.DisplayName;
        }

        /// <summary>
        /// Resolves an item through the dependency locator and sets this instance as its parent
        /// before awaiting the item's own Initialize, so the item already has its parent while it
        /// initializes.
        /// </summary>
        protected override async Task<FormBuilderSettingsItemViewModel> CreateViewModel()
        {
            var itemViewModel = DependencyLocatorBase.Resolve<FormBuilderSettingsItemViewModel>();

            itemViewModel.ParentViewModel = this;
            await itemViewModel.Initialize();

            // The item is added only after its Initialize completes, so one whose Initialize
            // throws never reaches AllFields and its property is left unassigned.
            _allFields.Add(itemViewModel);

            return itemViewModel;
        }
    }
}
