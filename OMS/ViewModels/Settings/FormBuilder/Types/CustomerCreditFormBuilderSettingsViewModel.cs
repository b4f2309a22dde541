/*
 * Holds the customer credit form settings as twenty-three item view models and also acts as their
 * group parent. Its CreateViewModel override gives each new item a reference to this object and
 * records it in AllFields. AllFields therefore lists the items in the order Initialize creates
 * them. The put-custom-field-after choice is kept through that list: RaisePutCustomFieldAfter sets
 * the flag on one item and clears it on the rest. GetPutCustomFieldAfterColumnName reports the
 * first item carrying it, and GetModel copies every item's Model into a
 * CustomerCreditFormBuilderSettingsModel.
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
    public class CustomerCreditFormBuilderSettingsViewModel : BaseFormBuilderSettingsViewModel<CustomerCreditFormBuilderSettingsModel>, ICustomerCreditFormBuilderSettingsViewModel, IFormBuilderGroupParentViewModel
    {
        #region Members

        private IFormBuilderSettingsItemViewModel _store;
        private IFormBuilderSettingsItemViewModel _allocationStore;
        private IFormBuilderSettingsItemViewModel _lineNumber;
        private IFormBuilderSettingsItemViewModel _area;
        private IFormBuilderSettingsItemViewModel _itemImage;
        private IFormBuilderSettingsItemViewModel _item;
        private IFormBuilderSettingsItemViewModel _description;
        private IFormBuilderSettingsItemViewModel _brand;
        private IFormBuilderSettingsItemViewModel _category;
        private IFormBuilderSettingsItemViewModel _originalQty;
        private IFormBuilderSettingsItemViewModel _previouslyReturned;
        private IFormBuilderSettingsItemViewModel _returnQty;
        private IFormBuilderSettingsItemViewModel _damaged;
        private IFormBuilderSettingsItemViewModel _uom;
        private IFormBuilderSettingsItemViewModel _itemCost;
        private IFormBuilderSettingsItemViewModel _totalCost;
        private IFormBuilderSettingsItemViewModel _lotNumber;
        private IFormBuilderSettingsItemViewModel _location;
        private IFormBuilderSettingsItemViewModel _price;
        private IFormBuilderSettingsItemViewModel _tax;
        private IFormBuilderSettingsItemViewModel _amount;
        private IFormBuilderSettingsItemViewModel _discount;
        private IFormBuilderSettingsItemViewModel _restockingFee;
        /// <summary>
        /// Within this class, only CreateViewModel appends to this list. It is null until
        /// Initialize first runs, which swaps in an empty list, and it holds twenty-three entries
        /// once Initialize finishes.
        /// </summary>
        private List<IFormBuilderSettingsItemViewModel> _allFields;

        /// <summary>
        /// Stays null until ParentViewModel is first set; each set creates a new WeakReferenceEx
        /// rather than updating the old one.
        /// </summary>
        private WeakReferenceEx<IFormBuilderSettingsViewModel> _parentViewModel;
        #endregion

        #region Properties

        /// <summary>
        /// Returns the wrapper's Target, or null if no parent has been set. This is the parent of
        /// this view model. It is not what the items receive, because they are given this object
        /// itself.
        /// </summary>
        public IFormBuilderSettingsViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<IFormBuilderSettingsViewModel>(value);
        }

        public IFormBuilderSettingsItemViewModel Store
        {
            get => _store;
            set => _store = value;
        }

        public IFormBuilderSettingsItemViewModel AllocationStore
        {
            get => _allocationStore;
            set => _allocationStore = value;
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

        public IFormBuilderSettingsItemViewModel Item
        {
            get => _item;
            set => _item = value;
        }

        public IFormBuilderSettingsItemViewModel Description
        {
            get => _description;
            set => _description = value;
        }

        public IFormBuilderSettingsItemViewModel Brand
        {
            get => _brand;
            set => _brand = value;
        }

        public IFormBuilderSettingsItemViewModel Category
        {
            get => _category;
            set => _category = value;
        }

        public IFormBuilderSettingsItemViewModel OriginalQty
        {
            get => _originalQty;
            set => _originalQty = value;
        }

        public IFormBuilderSettingsItemViewModel PreviouslyReturned
        {
            get => _previouslyReturned;
            set => _previouslyReturned = value;
        }

        public IFormBuilderSettingsItemViewModel ReturnQty
        {
            get => _returnQty;
            set => _returnQty = value;
        }

        public IFormBuilderSettingsItemViewModel Damaged
        {
            get => _damaged;
            set => _damaged = value;
        }

        public IFormBuilderSettingsItemViewModel UOM
        {
            get => _uom;
            set => _uom = value;
        }

        public IFormBuilderSettingsItemViewModel ItemCost
        {
            get => _itemCost;
            set => _itemCost = value;
        }

        public IFormBuilderSettingsItemViewModel TotalCost
        {
            get => _totalCost;
            set => _totalCost = value;
        }

        public IFormBuilderSettingsItemViewModel LotNumber
        {
            get => _lotNumber;
            set => _lotNumber = value;
        }

        public IFormBuilderSettingsItemViewModel Location
        {
            get => _location;
            set => _location = value;
        }

        public IFormBuilderSettingsItemViewModel Price
        {
            get => _price;
            set => _price = value;
        }

        public IFormBuilderSettingsItemViewModel Tax
        {
            get => _tax;
            set => _tax = value;
        }

        public IFormBuilderSettingsItemViewModel Amount
        {
            get => _amount;
            set => _amount = value;
        }

        public IFormBuilderSettingsItemViewModel Discount
        {
            get => _discount;
            set => _discount = value;
        }

        public IFormBuilderSettingsItemViewModel RestockingFee
        {
            get => _restockingFee;
            set => _restockingFee = value;
        }

        /// <summary>
        /// The setter is public, so an assigned list is used as is by CreateViewModel,
        /// RaisePutCustomFieldAfter and GetPutCustomFieldAfterColumnName until the next Initialize
        /// replaces it.
        /// </summary>
        public List<IFormBuilderSettingsItemViewModel> AllFields
        {
            get => _allFields;
            set => _allFields = value;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Creates the items one after another; each finishes its own Initialize and joins
        /// AllFields before the next one starts. Running this again drops the old list, so
        /// AllFields never mixes items from two runs.
        /// </summary>
        public override async Task Initialize()
        {
            // Must come before the first CreateViewModel call, because the override adds to
            // AllFields and would throw on a null list.
            AllFields = new List<IFormBuilderSettingsItemViewModel>();

            Store = await CreateViewModel();
            AllocationStore = await CreateViewModel();
            LineNumber = await CreateViewModel();
            Area = await CreateViewModel();
            ItemImage = await CreateViewModel();
            Item = await CreateViewModel();
            Description = await CreateViewModel();
            Brand = await CreateViewModel();
            Category = await CreateViewModel();
            OriginalQty = await CreateViewModel();
            PreviouslyReturned = await CreateViewModel();
            ReturnQty = await CreateViewModel();
            Damaged = await CreateViewModel();
            UOM = await CreateViewModel();
            ItemCost = await CreateViewModel();
            TotalCost = await CreateViewModel();
            LotNumber = await CreateViewModel();
            Location = await CreateViewModel();
            Price = await CreateViewModel();
            Tax = await CreateViewModel();
            Amount = await CreateViewModel();
            Discount = await CreateViewModel();
            RestockingFee = await CreateViewModel();
        }

        /// <summary>
        /// Store and AllocationStore are read without a null check, so both must be set and calling
        /// this before Initialize throws NullReferenceException. Every other field maps a null item
        /// to a null entry.
        /// </summary>
        public override CustomerCreditFormBuilderSettingsModel GetModel()
        {
            return new CustomerCreditFormBuilderSettingsModel()
            {
                Store = Store.Model,
                AllocationStore = AllocationStore.Model,
                LineNumber = LineNumber?.Model,
                Area = Area?.Model,
                ItemImage = ItemImage?.Model,
                Item = Item?.Model,
                Description = Description?.Model,
                Brand = Brand?.Model,
                Category = Category?.Model,
                OriginalQty = OriginalQty?.Model,
                PreviouslyReturned = PreviouslyReturned?.Model,
                ReturnQty = ReturnQty?.Model,
                Damaged = Damaged?.Model,
                UOM = UOM?.Model,
                ItemCost = ItemCost?.Model,
                TotalCost = TotalCost?.Model,
                LotNumber = LotNumber?.Model,
                Location = Location?.Model,
                Price = Price?.Model,
                Tax = Tax?.Model,
                Amount = Amount?.Model,
                Discount = Discount?.Model,
                RestockingFee = RestockingFee?.Model
            };
        }

        /// <summary>
        /// Matches by reference, so only the exact instance passed in is chosen. For example, with
        /// AllFields [Store, AllocationStore, LineNumber], passing LineNumber sets
        /// LineNumber.Model.PutCustomFieldAfter to true. It then calls
        /// UpdatePutCustomFieldAfter(false) on Store and AllocationStore. Passing null or an item
        /// not in the list clears every entry and sets none. AllFields must not be null.
        /// </summary>
        public void RaisePutCustomFieldAfter(IFormBuilderSettingsItemViewModel model)
        {
            foreach (var item in AllFields)
            {
                if (item == model)
                {
                    // The chosen item's flag is written directly onto its Model, while the others
                    // go through UpdatePutCustomFieldAfter, so this item's Model must not be null.
                    item.Model.PutCustomFieldAfter = true;
                }
                else
                {
                    item.UpdatePutCustomFieldAfter(false);
                }
            }
        }

        /// <summary>
        /// Scans AllFields in creation order and returns the DisplayName of the first item whose
        /// PutCustomFieldAfter is true. If several are flagged, the earliest wins, so Store beats
        /// Area. The result is null when AllFields is null, when no item is flagged, or when that
        /// item's DisplayName is null.
        /// </summary>
        public string GetPutCustomFieldAfterColumnName() => AllFields?.FirstOrDefault(x => x.PutCustomFieldAfter)?.DisplayName;

        /// <summary>
        /// Overrides the base version to tie each item to this group and record it.
        /// </summary>
        protected override async Task<FormBuilderSettingsItemViewModel> CreateViewModel()
        {
            var itemViewModel = DependencyLocatorBase.Resolve<FormBuilderSettingsItemViewModel>();
            // Set before the item's Initialize, so the parent is already in place while that
            // Initialize runs.
            itemViewModel.ParentViewModel = this;
            await itemViewModel.Initialize();
            // Added only after Initialize completes. An item whose Initialize throws never enters
            // AllFields, and the exception stops this class's Initialize partway through.
            AllFields.Add(itemViewModel);

            return itemViewModel;
        }
        #endregion
    }
}
