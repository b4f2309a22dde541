/*
 * Runs a searchable, filterable list of archive items and lets the user act on the selected rows.
 * Selected rows can become new items, one row can go back to the caller as an item or as a misc
 * item, the list can be exported to Excel, and archive items can be bulk-uploaded from an Excel
 * file. Filter inputs live in their own properties and are copied into the shared Filter by
 * ApplySearchParams; ShowOnlySyncToQb is the exception and reads and writes Filter directly.
 * InitializeInternal fills the dropdown sources and lookups and, when an "InputParameter" is
 * passed, seeds the name and loads data at once. Results go back to the caller through
 * CloseOwnerByViewModel, with Result holding an ItemDto or the misc selling item.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using Microsoft.Win32;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Models.Shared.Dictionaries.Department;
using OMS.Models.Shared.Dictionaries.ItemClass;
using OMS.Models.Shared.ExcelModels;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Item.Filters;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Vendor;
using OMS.Navigation;
using OMS.Remote.Mappers;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders;
using OMS.Reports.Client.Services;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ArchiveItem;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Excel;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.Domain.Models.Filter;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace OMS.ViewModels.Dictionary.ArchiveItem
{
    /// <summary>
    /// The type arguments are the row DTO returned by the service, the filter type and the row view
    /// model built by MapSearchResultToItems.
    /// </summary>
    public class ArchiveItemListViewModel : ListViewModel<ArchiveItemDto, ArchiveItemFilter, ArchiveItemListItemViewModel>
    {
        private readonly NavigationExplorer _navigationExplorer;
        private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;

        /// <summary>
        /// The same instance handed to the base constructor, kept with its concrete type for the
        /// archive-specific calls Delete, ParseExcelFile and GetUploadArchiveItemStatus.
        /// </summary>
        private readonly ArchiveItemService _archiveItemService;
        private readonly DialogHelper _dialogHelper;
        private readonly ReportDataSourceService _reportDataSourceService;
        private readonly IExcelHelper _excelHelper;
        private readonly OrderBulkActionStatusService _orderBulkActionStatusService;
        private readonly MessageDialog _messageDialog;
        private readonly ItemService _itemService;
        private readonly DepartmentService _departmentService;
        private readonly ItemClassService _itemClassService;
        private readonly CategoryService _categoryService;
        private readonly BrandService _brandService;
        private readonly VendorService _vendorService;
        /// <summary>
        /// Builds the quick item editor's input model from an archive item DTO. CreateItemAsync
        /// passes true as a second argument, while AddToOrder uses the single-argument form.
        /// </summary>
        private readonly ArchiveItemToNewItemMapper _archiveItemToNewItemMapper;

        private ArchiveItemListItemViewModel _selectedModel;
        /// <summary>
        /// Backing value for SelectAll, which has no setter; only CheckSelectAll recomputes it.
        /// </summary>
        private bool _selectAll;
        /// <summary>
        /// Becomes true only when the view opens with an "InputParameter"; IsAddToOrderEnabled has
        /// no setter.
        /// </summary>
        private bool _isAddToOrderEnabled;
        private string _name;
        private string _description;
        private string _manufacturerPartNumber;
        private decimal? _priceAFrom;
        private decimal? _priceATo;
        private decimal? _priceBFrom;
        private decimal? _priceBTo;
        private decimal? _priceCFrom;
        private decimal? _priceCTo;
        private decimal? _costFrom;
        private decimal? _costTo;
        private decimal? _listCostFrom;
        private decimal? _listCostTo;
        /// <summary>
        /// Key is the enum value and value is the display text, the reverse of ItemTypes and
        /// SyncRules, which put the text first.
        /// </summary>
        private List<KeyValuePair<LinkedRegularItem?, string>> _linkedRegularItemTypes;
        private LinkedRegularItem? _selectedLinkedRegularItem;
        private ObservableCollection<BrandDto> _brands;
        private ObservableCollection<BrandDto> _selectedBrands;
        private ObservableCollection<NameDescriptionDto> _categories;
        private ObservableCollection<NameDescriptionDto> _selectedCategories;
        private ObservableCollection<NameDescriptionDto> _itemClasses;
        private ObservableCollection<NameDescriptionDto> _selectedItemClasses;
        private ObservableRangeCollection<NameDto> _departmentsFilter;
        private NameDto _selectedDepartmentFilter;
        /// <summary>
        /// An empty-string key with a null Value stands for "no type filter"; ApplySearchParams
        /// copies only the Value.
        /// </summary>
        private KeyValuePair<string, ItemType?> _selectedType;
        private List<KeyValuePair<string, ItemSyncRuleType?>> _syncRules;
        private ObservableRangeCollection<SellingItemModel> _replaceOnSyncItems;
        private SellingItemModel _selectedReplaceOnSyncItem;
        private VendorListDto _selectedVendor;
        private ObservableRangeCollection<VendorListDto> _vendors;
        private KeyValuePair<string, ItemSyncRuleType?> _selectedSyncRule;

        public ArchiveItemListViewModel(
            ViewParams viewParams,
            ArchiveItemService service,
            NavigationManager navigationManager,
            Messenger messenger,
            NavigationExplorer navigationExplorer,
            ColumnSelectorViewModel columnSelector,
            ICheckAdminVerificationManager checkAdminVerificationManager,
            DialogHelper dialogHelper,
            ReportDataSourceService reportDataSourceService,
            IExcelHelper excelHelper,
            OrderBulkActionStatusService orderBulkActionStatusService,
            MessageDialog messageDialog,
            ItemService itemService,
            DepartmentService departmentService,
            ItemClassService itemClassService,
            CategoryService categoryService,
            BrandService brandService,
            VendorService vendorService,
            ArchiveItemToNewItemMapper archiveItemToNewItemMapper) : base(viewParams, service, navigationManager,
            messenger)
        {
            ColumnSelector = columnSelector;
            _navigationExplorer = navigationExplorer;
            _checkAdminVerificationManager = checkAdminVerificationManager;
            _dialogHelper = dialogHelper;
            _reportDataSourceService = reportDataSourceService;
            _excelHelper = excelHelper;
            _orderBulkActionStatusService = orderBulkActionStatusService;
            _messageDialog = messageDialog;
            _itemService = itemService;
            _departmentService = departmentService;
            _itemClassService = itemClassService;
            _categoryService = categoryService;
            _brandService = brandService;
            _vendorService = vendorService;
            _archiveItemToNewItemMapper = archiveItemToNewItemMapper;
            _archiveItemService = service;
        }

        public DelegateCommand AddToOrderCommand
        {
            get
            {
                // Shares CanAddToOrder with AddAsMiscCommand, so both need a SelectedModel.
                return GetCommand<DelegateCommand>(() => AddToOrderCommand, AddToOrder, CanAddToOrder);
            }
        }

        public SimpleAsyncDelegateCommand AddAsMiscCommand
        {
            get
            {
                return GetAsyncCommand<SimpleAsyncDelegateCommand>(() => AddAsMiscCommand, AddAsMiscAsync, CanAddToOrder);
            }
        }

        public SimpleAsyncDelegateCommand CreateItemCommand
        {
            get
            {
                // Enabled when at least one row is ticked; CanDelete reuses the same predicate.
                return GetAsyncCommand<SimpleAsyncDelegateCommand>(() => CreateItemCommand, CreateItemAsync, CanCreateItem);
            }
        }

        public SimpleAsyncDelegateCommand SaveArchiveItemsExcelReportCommand
        {
            get
            {
                return GetAsyncCommand<SimpleAsyncDelegateCommand>(() => SaveArchiveItemsExcelReportCommand,
                    SaveArchiveItemsExcelReportAsync);
            }
        }

        public SimpleAsyncDelegateCommand UploadFileCommand
        {
            get
            {
                return GetAsyncCommand<SimpleAsyncDelegateCommand>(() => UploadFileCommand, UploadFileAsync);
            }
        }

        public SimpleAsyncDelegateCommand SearchCommand
        {
            get
            {
                return GetAsyncCommand<SimpleAsyncDelegateCommand>(() => SearchCommand, Search);
            }
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchDepartmentsFilterByNameCommand
        {
            get
            {
                // Paged lookup for the department filter dropdown, which supplies the search text,
                // Skip and Take.
                return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchDepartmentsFilterByNameCommand, SearchDepartmentsFilterByName);
            }
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchItemsByNameCommand
        {
            get
            {
                // Paged lookup for the replace-on-sync item dropdown; the item types it searches
                // depend on SelectedSyncRule.
                return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchItemsByNameCommand, SearchItemsByNameAsync);
            }
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand
        {
            get
            {
                return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchVendorsByNameCommand, SearchVendorsByName);
            }
        }

        /// <summary>
        /// Deleting is allowed under exactly the same condition as creating items: any row has
        /// Selected set.
        /// </summary>
        protected override bool CanDelete()
        {
            return CanCreateItem();
        }

        public override ArchiveItemListItemViewModel SelectedModel
        {
            get
            {
                return _selectedModel;
            }
            set => SetProperty(() => SelectedModel, ref _selectedModel, value);
        }

        protected Guid ActionIdentifier { get; set; }

        public bool SelectAll
        {
            get
            {
                return _selectAll;
            }
        }

        public bool IsAddToOrderEnabled
        {
            get
            {
                return _isAddToOrderEnabled;
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set => SetProperty(() => Name, ref _name, value);
        }

        public string Description
        {
            get
            {
                return _description;
            }
            set => SetProperty(() => Description, ref _description, value);
        }

        public string ManufacturerPartNumber
        {
            get
            {
                return _manufacturerPartNumber;
            }
            set => SetProperty(() => ManufacturerPartNumber, ref _manufacturerPartNumber, value);
        }

        public decimal? PriceAFrom
        {
            get
            {
                return _priceAFrom;
            }
            set => SetProperty(() => PriceAFrom, ref _priceAFrom, value);
        }

        public decimal? PriceATo
        {
            get
            {
                return _priceATo;
            }
            set => SetProperty(() => PriceATo, ref _priceATo, value);
        }

        public decimal? PriceBFrom
        {
            get
            {
                return _priceBFrom;
            }
            set => SetProperty(() => PriceBFrom, ref _priceBFrom, value);
        }

        public decimal? PriceBTo
        {
            get
            {
                return _priceBTo;
            }
            set => SetProperty(() => PriceBTo, ref _priceBTo, value);
        }

        public decimal? PriceCFrom
        {
            get
            {
                return _priceCFrom;
            }
            set => SetProperty(() => PriceCFrom, ref _priceCFrom, value);
        }

        public decimal? PriceCTo
        {
            get
            {
                return _priceCTo;
            }
            set => SetProperty(() => PriceCTo, ref _priceCTo, value);
        }

        public decimal? CostFrom
        {
            get
            {
                return _costFrom;
            }
            set => SetProperty(() => CostFrom, ref _costFrom, value);
        }

        public decimal? CostTo
        {
            get
            {
                return _costTo;
            }
            set => SetProperty(() => CostTo, ref _costTo, value);
        }

        public decimal? ListCostFrom
        {
            get
            {
                return _listCostFrom;
            }
            set => SetProperty(() => ListCostFrom, ref _listCostFrom, value);
        }

        public decimal? ListCostTo
        {
            get
            {
                return _listCostTo;
            }
            set => SetProperty(() => ListCostTo, ref _listCostTo, value);
        }

        public List<KeyValuePair<LinkedRegularItem?, string>> LinkedRegularItemTypes
        {
            get
            {
                return _linkedRegularItemTypes;
            }
            set => SetProperty(() => LinkedRegularItemTypes, ref _linkedRegularItemTypes, value);
        }

        public LinkedRegularItem? SelectedLinkedRegularItem
        {
            get
            {
                return _selectedLinkedRegularItem;
            }
            set => SetProperty(() => SelectedLinkedRegularItem, ref _selectedLinkedRegularItem, value);
        }

        public ObservableCollection<BrandDto> Brands
        {
            get
            {
                return _brands;
            }
            set => SetProperty(() => Brands, ref _brands, value);
        }

        public ObservableCollection<BrandDto> SelectedBrands
        {
            get
            {
                return _selectedBrands;
            }
            set => SetProperty(() => SelectedBrands, ref _selectedBrands, value);
        }

        public ObservableCollection<NameDescriptionDto> Categories
        {
            get
            {
                return _categories;
            }
            set => SetProperty(() => Categories, ref _categories, value);
        }

        public ObservableCollection<NameDescriptionDto> SelectedCategories
        {
            get
            {
                return _selectedCategories;
            }
            set => SetProperty(() => SelectedCategories, ref _selectedCategories, value);
        }

        public ObservableCollection<NameDescriptionDto> ItemClasses
        {
            get
            {
                return _itemClasses;
            }
            set => SetProperty(() => ItemClasses, ref _itemClasses, value);
        }

        public ObservableCollection<NameDescriptionDto> SelectedItemClasses
        {
            get
            {
                return _selectedItemClasses;
            }
            set => SetProperty(() => SelectedItemClasses, ref _selectedItemClasses, value);
        }

        public ObservableRangeCollection<NameDto> DepartmentsFilter
        {
            get
            {
                return _departmentsFilter;
            }
            set => SetProperty(() => DepartmentsFilter, ref _departmentsFilter, value);
        }

        public NameDto SelectedDepartmentFilter
        {
            get
            {
                return _selectedDepartmentFilter;
            }
            set => SetProperty(() => SelectedDepartmentFilter, ref _selectedDepartmentFilter, value);
        }

        public KeyValuePair<string, ItemType?> SelectedType
        {
            get
            {
                return _selectedType;
            }
            set => SetProperty(() => SelectedType, ref _selectedType, value);
        }

        /// <summary>
        /// The value lives in Filter itself rather than in a backing field, so it survives in the
        /// filter between searches. ApplySearchParams writes it back onto itself unchanged.
        /// </summary>
        public bool? ShowOnlySyncToQb
        {
            get
            {
                return Filter.ShowOnlySyncToQb;
            }

            set
            {
                SetProperty(() => ShowOnlySyncToQb, () => Filter.ShowOnlySyncToQb, Filter, value);
            }
        }

        /// <summary>
        /// Plain auto-property with no change notification; InitializeInternal fills it once.
        /// </summary>
        public List<KeyValuePair<string, ItemType?>> ItemTypes { get; set; }

        public List<KeyValuePair<string, ItemSyncRuleType?>> SyncRules
        {
            get
            {
                return _syncRules;
            }
            set => SetProperty(() => SyncRules, ref _syncRules, value);
        }

        public ObservableRangeCollection<SellingItemModel> ReplaceOnSyncItems
        {
            get
            {
                return _replaceOnSyncItems;
            }
            set => SetProperty(() => ReplaceOnSyncItems, ref _replaceOnSyncItems, value);
        }

        public SellingItemModel SelectedReplaceOnSyncItem
        {
            get
            {
                return _selectedReplaceOnSyncItem;
            }
            set => SetProperty(() => SelectedReplaceOnSyncItem, ref _selectedReplaceOnSyncItem, value);
        }

        public VendorListDto SelectedVendor
        {
            get
            {
                return _selectedVendor;
            }
            set => SetProperty(() => SelectedVendor, ref _selectedVendor, value);
        }

        public ObservableRangeCollection<VendorListDto> Vendors
        {
            get
            {
                return _vendors;
            }
            set => SetProperty(() => Vendors, ref _vendors, value);
        }

        public KeyValuePair<string, ItemSyncRuleType?> SelectedSyncRule
        {
            get
            {
                return _selectedSyncRule;
            }
            set => SetProperty(() => SelectedSyncRule, ref _selectedSyncRule, value);
        }

        /// <summary>
        /// Resets every filter input to blank without reloading; ClearFilter calls it and then
        /// refreshes. Selection collections are replaced with new empty collections, not null, so
        /// the next ApplySearchParams produces empty id lists. Both dropdown pairs are reset to an
        /// (empty string, null) pair equal to the blank first entry of SyncRules and ItemTypes.
        /// ShowOnlySyncToQb becomes false, not null.
        /// </summary>
        public void ExternalClearFilter()
        {
            Name = null;
            Description = null;
            ManufacturerPartNumber = null;
            PriceAFrom = null;
            PriceATo = null;
            PriceBFrom = null;
            PriceBTo = null;
            PriceCFrom = null;
            PriceCTo = null;
            CostFrom = null;
            CostTo = null;
            ListCostFrom = null;
            ListCostTo = null;
            SelectedLinkedRegularItem = null;
            SelectedCategories = new ObservableCollection<NameDescriptionDto>();
            SelectedBrands = new ObservableCollection<BrandDto>();
            SelectedDepartmentFilter = null;
            SelectedItemClasses = new ObservableCollection<NameDescriptionDto>();
            SelectedSyncRule = new KeyValuePair<string, ItemSyncRuleType?>(string.Empty, null);
            SelectedType = new KeyValuePair<string, ItemType?>(string.Empty, null);
            ShowOnlySyncToQb = false;
            SelectedReplaceOnSyncItem = null;
            SelectedVendor = null;
        }

        /// <summary>
        /// Items.All is true for an empty list, so SelectAll becomes true when there are no rows.
        /// The notification is raised by hand because SelectAll has no setter.
        /// </summary>
        public void CheckSelectAll()
        {
            _selectAll = Items.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);
        }

        protected override async Task<bool> InitColumnPicker()
        {
            // These keys double as column identifiers: the Excel export compares them with
            // ColumnKey to decide which columns to write.
            var columnKeys = new[]
                {
                    "Barcode",
                    "Image",
                    "Item Name",
                    "Description",
                    "Item Type",
                    "MP #",
                    "Item Class",
                    "Department",
                    "Category",
                    "Brand",
                    "Price Level A",
                    "Price Level B",
                    "Price Level C",
                    "Item Cost",
                    "List Cost",
                    "Sync Item As",
                    "Replace On Sync",
                    "Income Account",
                    "Expense Account",
                    "Asset Account",
                    "Sync to QB",
                    "Create PO Request",
                    "Preferred Vendor",
                    "Assign Vendor"
                };

            var columns = new List<ColumnSelectorItemViewModel>();

            // Every one of the 24 columns gets its own container-resolved instance, mapped with
            // true as its second argument.
            foreach (var columnKey in columnKeys)
            {
                var column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
                column.Map(columnKey, true);
                columns.Add(column);
            }

            // "ArchiveItemColumns" is the key this column set is registered under in
            // ColumnSelector.Init, whose result is returned.
            return await ColumnSelector.Init(columns, "ArchiveItemColumns");
        }

        /// <summary>
        /// Lazy iterator: row view models are created only as the caller enumerates. Each row gets
        /// this list as ParentViewModel plus its DTO.
        /// </summary>
        protected override IEnumerable<ArchiveItemListItemViewModel> MapSearchResultToItems(IEnumerable<ArchiveItemDto> items)
        {
            foreach (var model in items)
            {
                var item = DependencyLocatorBase.Resolve<ArchiveItemListItemViewModel>();
                item.ParentViewModel = this;
                item.Model = model;
                yield return item;
            }
        }

        protected override async Task ClearFilter()
        {
            ExternalClearFilter();
            await RefreshData();
        }

        /// <summary>
        /// Copies the filter inputs into Filter before a search. Selection lists drop entries
        /// without an Id, and a null selection collection leaves the matching id list null. The
        /// blank dropdown entries carry a null Value, so they clear ItemType and SyncRule.
        /// </summary>
        protected override void ApplySearchParams()
        {
            Filter.Name = Name;
            Filter.Description = Description;
            Filter.ManufactureNumber = ManufacturerPartNumber;
            Filter.PriceAFrom = PriceAFrom;
            Filter.PriceATo = PriceATo;
            Filter.PriceBFrom = PriceBFrom;
            Filter.PriceBTo = PriceBTo;
            Filter.PriceCFrom = PriceCFrom;
            Filter.PriceCTo = PriceCTo;
            Filter.CostFrom = CostFrom;
            Filter.CostTo = CostTo;
            Filter.ListCostFrom = ListCostFrom;
            Filter.ListCostTo = ListCostTo;
            Filter.LinkedRegularItem = SelectedLinkedRegularItem;
            // For example, selected brands with ids 3, null and 7 give BrandIds [3, 7].
            Filter.BrandIds = SelectedBrands?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();
            Filter.CategoryIds = SelectedCategories?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();
            Filter.ItemClassIds = SelectedItemClasses?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();
            Filter.ItemType = SelectedType.Value;
            Filter.DepartmentId = SelectedDepartmentFilter?.Id;
            Filter.SyncRule = SelectedSyncRule.Value;
            Filter.ShowOnlySyncToQb = ShowOnlySyncToQb;
            Filter.VendorId = SelectedVendor?.Id;
            Filter.ReplaceOnSyncItemId = SelectedReplaceOnSyncItem?.Id;
        }

        /// <summary>
        /// Only on a fresh load, not when a page is appended, a result of exactly one row is
        /// selected automatically. That gives the add commands a SelectedModel without a click.
        /// </summary>
        protected override Task ActionAfterLoad(bool concat, IEnumerable<ArchiveItemListItemViewModel> concatItems)
        {
            if (!concat)
            {
                if (Items?.Count == 1)
                {
                    SelectedModel = Items.FirstOrDefault();
                }
            }

            return base.ActionAfterLoad(concat, concatItems);
        }

        /// <summary>
        /// The base initialization runs first. Then the static option lists are built, and the
        /// brand, category and item-class lookups are awaited one after another.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();
            // The first entry, with empty text and a null value, is the "no rule" choice that
            // ExternalClearFilter resets to.
            SyncRules = new List<KeyValuePair<string, ItemSyncRuleType?>>
            {
                new KeyValuePair<string, ItemSyncRuleType?>(string.Empty, null),
                new KeyValuePair<string, ItemSyncRuleType?>(ItemSyncRuleType.HigherCostPrice.GetEnumDescription(), ItemSyncRuleType.HigherCostPrice),
                new KeyValuePair<string, ItemSyncRuleType?>(ItemSyncRuleType.HigherVendorsCostPrice.GetEnumDescription(), ItemSyncRuleType.HigherVendorsCostPrice),
                new KeyValuePair<string, ItemSyncRuleType?>(ItemSyncRuleType.HigherListCost.GetEnumDescription(), ItemSyncRuleType.HigherListCost),
                new KeyValuePair<string, ItemSyncRuleType?>(ItemSyncRuleType.MirrorVendorCost.GetEnumDescription(), ItemSyncRuleType.MirrorVendorCost),
            };
            // The default pair has a null key and null text and serves as the blank option.
            LinkedRegularItemTypes = new List<KeyValuePair<LinkedRegularItem?, string>>
            {
                new KeyValuePair<LinkedRegularItem?,string>(),
                new KeyValuePair<LinkedRegularItem?, string>(LinkedRegularItem.HasNoRegularItem, LinkedRegularItem.HasNoRegularItem.GetEnumDescription()),
                new KeyValuePair<LinkedRegularItem?, string>(LinkedRegularItem.HasRegularItem, LinkedRegularItem.HasRegularItem.GetEnumDescription()),
            };

            ItemTypes = new List<KeyValuePair<string, ItemType?>>
            {
                new KeyValuePair<string, ItemType?>(string.Empty, null),
                new KeyValuePair<string, ItemType?>(ItemType.NonInventoryItem.GetEnumDescription(), ItemType.NonInventoryItem),
                new KeyValuePair<string, ItemType?>(ItemType.InventoryItem.GetEnumDescription(), ItemType.InventoryItem),
                new KeyValuePair<string, ItemType?>(ItemType.Service.GetEnumDescription(), ItemType.Service),
                new KeyValuePair<string, ItemType?>(ItemType.OtherChargeItem.GetEnumDescription(), ItemType.OtherChargeItem),
                new KeyValuePair<string, ItemType?>(ItemType.Group.GetEnumDescription(), ItemType.Group)
            };
            var brands = await _brandService.GetAll();

            Brands = new ObservableCollection<BrandDto>(brands);

            var categories = await _categoryService.GetAll(false, false);

            Categories = new ObservableCollection<NameDescriptionDto>(categories);

            var itemClasses = await _itemClassService.GetAll();

            ItemClasses = new ObservableCollection<NameDescriptionDto>(itemClasses);

            // Writes the backing fields directly, so no change notification is raised.
            // ApplySearchParams still picks up the name because it reads Name before the immediate
            // RefreshData.
            if (ViewParams.HasValue<string>("InputParameter"))
            {
                var name = ViewParams.Get<string>("InputParameter");
                _name = name;
                _isAddToOrderEnabled = true;
                await RefreshData();
            }

            // Every ItemAdded message carrying an ArchiveItemDto triggers a reload through
            // AddedNewModel, with this view model registered as the recipient.
            Messenger.Register<ArchiveItemDto>(EventMessageTypes.ItemAdded, AddedNewModel, this);

            return true;
        }

        /// <summary>
        /// Deletes only ticked rows that have an Id, and only after a Yes answer. ToList never
        /// returns null, so the guard is really the empty case.
        /// </summary>
        protected override async Task Delete()
        {
            var models = Items.Where(x => x.Selected && x.Id.HasValue).ToList();

            if (models?.Count == 0)
            {
                return;
            }

            if (_messageDialog.Show(Resources.Dictionary.m_ShureWantToDelete, MessageType.Question, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
            {
                return;
            }

            // All ids go to the service in a single call; the base Delete runs only when the
            // service reports success.
            var result = await _archiveItemService.Delete(models.Select(x => x.Id!.Value).ToList());

            if (!result)
            {
                return;
            }

            await base.Delete();
        }

        protected override void ShowEditDialog()
        {
            _navigationExplorer.ShowArchiveItemEdit();
        }

        /// <summary>
        /// The window argument is not used; the owner is closed as a cancel with Result false.
        /// </summary>
        protected override void Cancel(View.Core.UserControls.Base.BaseChildControl window)
        {
            _navigationExplorer.CloseOwnerByViewModel(this, new CloseParameter { IsCancel = true, Result = false });
        }

        private void AddedNewModel(ArchiveItemDto value)
        {
            // Forget starts the reload without awaiting it, so the message handler returns
            // immediately.
            RefreshData().Forget();
        }

        private bool CanCreateItem()
        {
            return Items.Any(x => x.Selected);
        }

        /// <summary>
        /// Works on ticked rows that have an Id. Rows already linked to an item (ItemId set) are
        /// named in a single info message and skipped, and each remaining row opens its own quick
        /// item editor. ViewParams["ItemInputModel"] is overwritten on every pass, so each editor
        /// has to read it before the next pass replaces it; the 100 ms delay separates the
        /// openings.
        /// </summary>
        private async Task CreateItemAsync()
        {
            var listItems = Items.Where(x => x.Selected && x.Model.Id.HasValue).Select(x => x.Model).ToList();

            if (listItems.Any(x => x.ItemId.HasValue))
            {
                // For example, linked rows "Bolt" and "Nut" produce "Bolt, Nut" in the message.
                string itemLinkedArchiveItems = string.Join(", ", listItems.Where(x => x.ItemId.HasValue).Select(x => x.Name));
                string messageAlreadyHaveLinkedItem = string.Format(Resources.Dictionary.ArhiveItemAlreadyHaveLinkedItem, itemLinkedArchiveItems);
                _messageDialog.Show(messageAlreadyHaveLinkedItem, MessageType.Info, MessageBoxButton.OK);
            }

            foreach (var item in listItems.Where(x => !x.ItemId.HasValue))
            {
                ViewParams["ItemInputModel"] = _archiveItemToNewItemMapper.Map(item, true);
                _navigationExplorer.ShowQuickItemEditMdi(item.Name);
                await Task.Delay(100);
            }
        }

        /// <summary>
        /// Parses a chosen Excel file, asks the service for per-row upload results, reports the
        /// counts, then reloads. A null parse result is treated as "no file selected"; a failed
        /// parse shows its error; an empty file path stops silently. Cancel in any result dialog
        /// stops before the reload, and a result with no rows at all reloads without any dialog.
        /// </summary>
        private async Task UploadFileAsync()
        {
            const string loadResultKey = "UploadData";

            var parseResult = await _archiveItemService.ParseExcelFile<ArchiveItemInfo>();

            if (parseResult == null)
            {
                _messageDialog.Show(Resources.Dictionary.e_fileNotSelected, MessageType.Error, MessageBoxButton.OK);
                return;
            }

            if (!parseResult.IsSuccess)
            {
                _messageDialog.Show(parseResult.ErrorMessage, MessageType.Error, MessageBoxButton.OK);
                return;
            }

            if (string.IsNullOrWhiteSpace(parseResult.FilePath))
            {
                return;
            }

            // A null status result ends the method with no message and no reload.
            var completedResult = await _archiveItemService.GetUploadArchiveItemStatus(parseResult.FilePath, true);

            if (completedResult == null)
            {
                return;
            }

            // For example, 8 result rows with 2 flagged Error give 6 successes and 2 errors, which
            // shows the warning dialog with counts 6 and 2.
            var errored = completedResult.Where(x => x.Error).ToList();
            var success = completedResult.Where(x => !x.Error).ToList();

            if (errored.Any())
            {
                // Failed rows are stored under "UploadData" only when there are some, for the
                // dialog that offers i_DownloadNotProcessed.
                ViewParams[loadResultKey] = errored;
            }

            // The button's Key is the integer value of MessageBoxResult.OK; it is placed in
            // ViewParams["OkButton"] before each dialog.
            var okButton = new MessageBoxButtonViewModel { Caption = Resources.Dictionary.i_ok_button, Key = (int)MessageBoxResult.OK };

            if (errored.Any() && success.Any())
            {
                ViewParams["OkButton"] = okButton;

                var button = _messageDialog.Show(
                    string.Format(Resources.Item.m_xSuccessArchiveItemsUploaded, success.Count, errored.Count),
                    MessageType.Warning,
                    MessageBoxButton.OKCancel,
                    MessageBoxResult.OK,
                    MessageBoxResult.Yes,
                    Resources.Item.i_DownloadNotProcessed);

                if (button == MessageBoxResult.Cancel)
                {
                    return;
                }
            }

            if (errored.Any() && !success.Any())
            {
                ViewParams["OkButton"] = okButton;

                // The arguments here put the error count first, then the success count.
                var button = _messageDialog.Show(
                    string.Format(Resources.Item.m_xErroredArchiveItemsUploaded, errored.Count, success.Count),
                    MessageType.Error,
                    MessageBoxButton.OKCancel,
                    MessageBoxResult.OK,
                    MessageBoxResult.Yes,
                    Resources.Item.i_DownloadNotProcessed);

                if (button == MessageBoxResult.Cancel)
                {
                    return;
                }
            }

            if (!errored.Any() && success.Any())
            {
                ViewParams["OkButton"] = okButton;

                var button = _messageDialog.Show(
                    string.Format(Resources.Item.m_xSuccessArchiveItemsUploaded, success.Count,
                        errored.Count),
                    MessageType.Info,
                    MessageBoxButton.OKCancel,
                    MessageBoxResult.OK,
                    MessageBoxResult.Yes,
                    Resources.Item.i_DownloadNotProcessed);

                if (button == MessageBoxResult.Cancel)
                {
                    return;
                }
            }

            // Reached after OK in whichever dialog was shown, or directly when the result had no
            // rows.
            await RefreshData();
            CheckSelectAll();
        }

        /// <summary>
        /// The incoming filter's search text, Skip and Take are copied into a fresh model for the
        /// department service. Skip 0 replaces DepartmentsFilter, and later pages append to the
        /// collection created by that first page. Returns true when this page had any rows.
        /// </summary>
        private async Task<bool> SearchDepartmentsFilterByName(SearchFilterModel filter)
        {
            var searchFilter = new SearchFilterModel
            {
                Search = filter.Search,
                Skip = filter.Skip,
                Take = filter.Take
            };
            var data = await _departmentService.Search(searchFilter);
            // Reuses the sequence if it is already an array, so it is enumerated only once.
            var departmentDtos = data as DepartmentDto[] ?? data.ToArray();
            if (filter.Skip == 0)
            {
                DepartmentsFilter = new ObservableRangeCollection<NameDto>(departmentDtos);
            }
            else
            {
                DepartmentsFilter.AddRange(departmentDtos);
            }

            return departmentDtos.Any();
        }

        /// <summary>
        /// Searches selling items that can be used as replace-on-sync targets, restricted to the
        /// types allowed by the chosen sync rule. Paging follows the same rule as the other
        /// lookups: Skip 0 replaces the list, and later pages append.
        /// </summary>
        private async Task<bool> SearchItemsByNameAsync(SearchFilterModel filter)
        {
            var types = new List<ItemType>();

            // Which items may be picked as the replace-on-sync target depends on the chosen sync
            // rule. HigherVendorsCostPrice and HigherListCost allow only Service and
            // NonInventoryItem items. Every other rule, including no rule, also allows
            // InventoryItem.
            switch (SelectedSyncRule.Value)
            {
                case ItemSyncRuleType.HigherVendorsCostPrice:
                case ItemSyncRuleType.HigherListCost:
                    types = new List<ItemType> { ItemType.Service, ItemType.NonInventoryItem };
                    break;
                default:
                    types = new List<ItemType> { ItemType.Service, ItemType.NonInventoryItem, ItemType.InventoryItem };
                    break;
            }

            // Types and ReplaceOnSyncItemsOnly are set on top of the search text, Skip and Take
            // passed to the constructor.
            var response = await _itemService.Search(new SellingItemFilter(filter.Search, filter.Skip, filter.Take)
            {
                Types = types,
                ReplaceOnSyncItemsOnly = true
            });

            // Materialized once so that filling the collection and the Any check share one
            // enumeration.
            var items = response.ToList();

            if (filter.Skip == 0)
            {
                ReplaceOnSyncItems = new ObservableRangeCollection<SellingItemModel>(items);
            }
            else
            {
                ReplaceOnSyncItems.AddRange(items);
            }

            return items.Any();
        }

        private UseForReplaceOnSyncFilter BuildReplaceOnSyncFilter(SearchFilterModel filter)
        {
            return new UseForReplaceOnSyncFilter
            {
                Name = filter.Search,
                Skip = filter.Skip,
                Take = filter.Take
            };
        }

        /// <summary>
        /// The vendor filter is built from the incoming model's name filter. Skip 0 replaces
        /// Vendors, later pages append, and the result reports whether this page returned rows.
        /// </summary>
        private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
        {
            var response = await _vendorService.SearchVendors(VendorBaseFilter.FromNameFilter(filter.GetNameFilter()));

            if (filter.Skip == 0)
            {
                Vendors = new ObservableRangeCollection<VendorListDto>(response);
            }
            else
            {
                Vendors.AddRange(response);
            }

            return response.Any();
        }

        /// <summary>
        /// Exports the rows currently loaded in Items to a user-chosen .xlsx file; closing the
        /// dialog without saving ends the method. The invalid-column check only shows an info
        /// message, and the export still runs.
        /// </summary>
        private async Task SaveArchiveItemsExcelReportAsync()
        {
            var saveFileDialog = new SaveFileDialog
            {
                Filter = "Excel files (*.xlsx)|*.xlsx",
                DefaultExt = "xlsx",
                FileName = "ArchiveItems.xlsx",
                InitialDirectory = ConfigurationHelper.ExportPath
            };

            if (saveFileDialog.ShowDialog() != true)
            {
                return;
            }

            var invalidColumns = Items.GetInvalidColumns(ColumnSelector.Items.Where(x => x.ShowVisibility == Visibility.Visible).Select(x => x.ColumnKey));

            if (invalidColumns.Any())
            {
                _messageDialog.Show(Resources.Common.m_workWithArchiveItemsWithoutVisibleColumns, MessageType.Info, MessageBoxButton.OK);
            }

            // The stream is disposed asynchronously when the method exits, after Export completes.
            await using var stream = saveFileDialog.OpenFile();
            // The predicate limits the export to columns whose selector entry is Visible, matched
            // by ColumnKey.
            await _excelHelper.Export(Items, stream, x => ColumnSelector.Items.Any(y => y.ColumnKey == x && y.ShowVisibility == Visibility.Visible));
        }

        private bool CanAddToOrder()
        {
            // Shared by AddToOrderCommand and AddAsMiscCommand; a row only has to be selected, not
            // ticked.
            return SelectedModel is not null;
        }

        /// <summary>
        /// Runs synchronously between Wait(true) and Wait(false). It maps the selected row into
        /// ViewParams["ItemInputModel"], shows the quick item editor, then closes this view with
        /// the editor's ItemDto output as Result.
        /// </summary>
        private void AddToOrder()
        {
            Wait(true);
            var itemInputModel = _archiveItemToNewItemMapper.Map(SelectedModel.Model);
            ViewParams["ItemInputModel"] = itemInputModel;
            var dialogResult = _navigationExplorer.ShowQuickItemEdit();
            var item = dialogResult.GetOutputResult<ItemDto>();
            _navigationExplorer.CloseOwnerByViewModel(this, new CloseParameter { IsCancel = false, Result = item });
            Wait(false);
        }

        /// <summary>
        /// Sends back the shared misc selling item instead of a new item, carrying the selected
        /// row's details. If no misc item is found, it shows an error and returns without closing.
        /// </summary>
        private async Task AddAsMiscAsync()
        {
            var miscItem = await _itemService.GetMiscSellingItem();

            if (miscItem is null)
            {
                _messageDialog.Show(Resources.Dictionary.e_miscItemNotFound, MessageType.Error, MessageBoxButton.OK);
                return;
            }

            // Name comes first, and each non-blank Description, ManufacturerPartNumber and Barcode
            // is appended after ", ". For example, "Valve" with a blank description, part number
            // "V-12" and barcode "0042" gives "Valve, V-12, 0042".
            var description = SelectedModel.Name;

            if (!string.IsNullOrWhiteSpace(SelectedModel.Description))
            {
                description += $", {SelectedModel.Description}";
            }

            if (!string.IsNullOrWhiteSpace(SelectedModel.ManufacturerPartNumber))
            {
                description += $", {SelectedModel.ManufacturerPartNumber}";
            }

            if (!string.IsNullOrWhiteSpace(SelectedModel.Barcode))
            {
                description += $", {SelectedModel.Barcode}";
            }

            miscItem.Description = string.Format(Resources.Dictionary.m_NotFountByBarcode, description);

            // Cost and PriceLevelA override the misc item's ItemCost and Rate only when they have
            // values; otherwise the misc item keeps its own.
            if (SelectedModel.Cost.HasValue)
            {
                miscItem.ItemCost = SelectedModel.Cost.Value;
            }

            if (SelectedModel.PriceLevelA.HasValue)
            {
                miscItem.Rate = SelectedModel.PriceLevelA.Value;
            }

            _navigationExplorer.CloseOwnerByViewModel(this, new CloseParameter { IsCancel = false, Result = miscItem });
        }
    }
}
