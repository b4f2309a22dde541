/*
 * Holds the per-column settings of an item receipt form. Initialize builds one item view model per
 * column through CreateViewModel, which resolves it from the dependency locator, sets this object
 * as its parent, initializes it and appends it to AllFields. GetModel copies each column's Model
 * into a new ItemReceiptFormBuilderSettingsModel. RaisePutCustomFieldAfter and
 * GetPutCustomFieldAfterColumnName both scan AllFields, so Initialize has to run before either of
 * them; until then AllFields is null.
 */
using OMS.Models.Shared.Settings.FormBuilder.Types;
using OMS.Shared.Common;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Settings.FormBuilder;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.Settings.FormBuilder.Types
{
    public class ItemReceiptFormBuilderSettingsViewModel : BaseFormBuilderSettingsViewModel<ItemReceiptFormBuilderSettingsModel>, IItemReceiptFormBuilderSettingsViewModel, IFormBuilderGroupParentViewModel
    {
        #region Private Fields

        private IFormBuilderSettingsItemViewModel _lineNumber;
        private IFormBuilderSettingsItemViewModel _area;
        private IFormBuilderSettingsItemViewModel _itemImage;
        private IFormBuilderSettingsItemViewModel _itemName;
        private IFormBuilderSettingsItemViewModel _manufacturePartNumber;
        private IFormBuilderSettingsItemViewModel _description;
        private IFormBuilderSettingsItemViewModel _location;
        private IFormBuilderSettingsItemViewModel _uom;
        private IFormBuilderSettingsItemViewModel _orderedQty;
        private IFormBuilderSettingsItemViewModel _receivedQty;
        private IFormBuilderSettingsItemViewModel _damagedQty;
        private IFormBuilderSettingsItemViewModel _lotNumber;
        private IFormBuilderSettingsItemViewModel _printBoxLabel;
        private List<IFormBuilderSettingsItemViewModel> _allFields;
        /// <summary>
        /// ParentViewModel reads this through WeakReferenceEx and returns null while the field has
        /// never been assigned.
        /// </summary>
        private WeakReferenceEx<IFormBuilderSettingsViewModel> _parentViewModel;
        #endregion

        #region Public Properties

        public IFormBuilderSettingsViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<IFormBuilderSettingsViewModel>(value);
        }

        public IFormBuilderSettingsItemViewModel LineNumber
        {
            get => _lineNumber;
            set => _lineNumber = value;
        }
        public IFormBuilderSettingsItemViewModel Area
        {
            get => _area;
            set => _area = value;
        }
        public IFormBuilderSettingsItemViewModel ItemImage
        {
            get => _itemImage;
            set => _itemImage = value;
        }
        public IFormBuilderSettingsItemViewModel ItemName
        {
            get => _itemName;
            set => _itemName = value;
        }
        public IFormBuilderSettingsItemViewModel ManufacturePartNumber
        {
            get => _manufacturePartNumber;
            set => _manufacturePartNumber = value;
        }
        public IFormBuilderSettingsItemViewModel Description
        {
            get => _description;
            set => _description = value;
        }
        public IFormBuilderSettingsItemViewModel Location
        {
            get => _location;
            set => _location = value;
        }
        public IFormBuilderSettingsItemViewModel UOM
        {
            get => _uom;
            set => _uom = value;
        }
        public IFormBuilderSettingsItemViewModel OrderedQty
        {
            get => _orderedQty;
            set => _orderedQty = value;
        }
        public IFormBuilderSettingsItemViewModel ReceivedQty
        {
            get => _receivedQty;
            set => _receivedQty = value;
        }
        public IFormBuilderSettingsItemViewModel DamagedQty
        {
            get => _damagedQty;
            set => _damagedQty = value;
        }
        public IFormBuilderSettingsItemViewModel LotNumber
        {
            get => _lotNumber;
            set => _lotNumber = value;
        }
        public IFormBuilderSettingsItemViewModel PrintBoxLabel
        {
            get => _printBoxLabel;
            set => _printBoxLabel = value;
        }
        public List<IFormBuilderSettingsItemViewModel> AllFields
        {
            get => _allFields;
            private set => _allFields = value;
        }

        #endregion

        #region Public Methods

        public override async Task Initialize()
        {
            // The list is created before the first CreateViewModel call because CreateViewModel
            // appends to _allFields. Calling Initialize again replaces the list and all thirteen
            // column view models.
            AllFields = new List<IFormBuilderSettingsItemViewModel>();
            // Each column is awaited one at a time, so AllFields keeps this order, from LineNumber
            // first to PrintBoxLabel last. GetPutCustomFieldAfterColumnName relies on this order
            // when more than one column is marked.
            LineNumber = await CreateViewModel();
            Area = await CreateViewModel();
            ItemImage = await CreateViewModel();
            ItemName = await CreateViewModel();
            ManufacturePartNumber = await CreateViewModel();
            Description = await CreateViewModel();
            Location = await CreateViewModel();
            UOM = await CreateViewModel();
            OrderedQty = await CreateViewModel();
            ReceivedQty = await CreateViewModel();
            DamagedQty = await CreateViewModel();
            LotNumber = await CreateViewModel();
            PrintBoxLabel = await CreateViewModel();
        }


        /// <summary>
        /// The null-conditional reads turn any unset column into a null entry. If GetModel is
        /// called before Initialize, the result has all thirteen columns null.
        /// </summary>
        public override ItemReceiptFormBuilderSettingsModel GetModel()
        {
            var model = new ItemReceiptFormBuilderSettingsModel
            {
                LineNumber = this.LineNumber?.Model,
                Area = this.Area?.Model,
                ItemImage = this.ItemImage?.Model,
                ItemName = this.ItemName?.Model,
                ManufacturePartNumber = this.ManufacturePartNumber?.Model,
                Description = this.Description?.Model,
                Location = this.Location?.Model,
                UOM = this.UOM?.Model,
                OrderedQty = this.OrderedQty?.Model,
                ReceivedQty = this.ReceivedQty?.Model,
                DamagedQty = this.DamagedQty?.Model,
                LotNumber = this.LotNumber?.Model,
                PrintBoxLabel = this.PrintBoxLabel?.Model,

            };
            return model;
        }

        /// <summary>
        /// Items are matched by reference. The chosen item gets its Model flag set directly, while
        /// every other item is cleared through UpdatePutCustomFieldAfter(false). For example, with
        /// AllFields holding A, B and C and B passed in, A and C are cleared and B's model is set.
        /// If the argument is not in AllFields, every item is cleared and none is set.
        /// </summary>
        public void RaisePutCustomFieldAfter(IFormBuilderSettingsItemViewModel model)
        {
            foreach (var item in AllFields)
            {
                if (item == model)
                {
                    item.Model.PutCustomFieldAfter = true;
                    continue;
                }

                item.UpdatePutCustomFieldAfter(false);
            }
        }

        public string GetPutCustomFieldAfterColumnName()
        {
            // Reads the item-level PutCustomFieldAfter, not the Model flag, and returns the
            // DisplayName of the first marked item in AllFields order. Returns null when no item
            // is marked or the list is empty.
            return AllFields.FirstOrDefault(x => x.PutCustomFieldAfter)?.DisplayName;
        }

        #endregion

        #region Overrides

        protected override async Task<FormBuilderSettingsItemViewModel> CreateViewModel()
        {
            // The concrete FormBuilderSettingsItemViewModel is resolved, which matches this
            // override's return type. ParentViewModel is assigned before the item's Initialize
            // runs. The item is added to AllFields only after its Initialize completes, so if that
            // call throws, the item is never added and the exception passes out of this class's
            // Initialize.
            var itemViewModel = DependencyLocatorBase.Resolve<FormBuilderSettingsItemViewModel>();
            itemViewModel.ParentViewModel = this;
            

            await itemViewModel.Initialize();
            _allFields.Add(itemViewModel);

            return itemViewModel;
        }

        #endregion
    }
}
