/*
 * Drives a panel that lists item rows taken from an Excel sheet, lets the user filter, select and
 * delete them, and sends the selected rows to the item service to be created or updated. InitData
 * reads company, dictionary and form-builder settings, takes the parsed sheet and custom order
 * data from the view parameters, and builds Items and its filtered ItemsView from the rows passed
 * in. UploadItems can replace those rows from a newly chosen sheet, giving each row the brands,
 * categories, classes, custom fields and custom dictionary values found for its item name.
 * CreateItems splits the selected rows into updates and creations and runs them under the busy
 * indicator. It then opens the bulk save dialog with the collected status entries and writes the
 * resulting item ids back onto the parsed sheet rows.
 */
using System.Collections;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows.Data;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Providers;
using OMS.Domain.Models;
using OMS.Domain.Models.Item;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.ExcelModels;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.Item.Params;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Settings.FormBuilder.SimpleTypes;
using OMS.Navigation;
using OMS.Remote.Mappers;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models.ExcelModels;
using OMS.Utils;
using OMS.Utils.Helpers.Excel;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Extensions;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Settings.FormBuilder;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Item.ExcelUpload
{
    public class ItemsUploadQbPanelViewModel : DetailedPanelViewModel
    {
        /// <summary>
        /// Filtered view over Items built in InitItems; the filters, SelectAll and
        /// CheckAllSelection all read the rows through it.
        /// </summary>
        private ICollectionView _itemsView;

        private bool _unlinkedOnlyFilter;
        
        /// <summary>
        /// The parsed sheet, taken from the "InputModel" view parameter in InitData and replaced by
        /// each successful upload; CreateItems opens the bulk dialog only while it is set.
        /// </summary>
        private ParseExcelResultModel<ItemQbInfo> _excelResult { get; set; }
        /// <summary>
        /// Passed unchanged to the bulk dialog as its "CustomOrderDataModel" parameter.
        /// </summary>
        private ExcelCustomOrderDataModel _excelCustomOrderDataModel;

        private readonly ItemService _itemService;
        private readonly IExcelHelper _excelHelper;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly DynamicDictionaryService _dynamicDictionaryService;
        private readonly CustomFieldService _customFieldService;
        private readonly CustomDictionaryService _customDictionaryService;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly OrderBulkActionStatusService _orderBulkActionStatusService;
        private readonly ItemMapper _itemMapper;

        private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;

        public ItemsUploadQbPanelViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            ItemService itemService,
            IExcelHelper excelHelper,
            CompanySettingsProvider companySettingsProvider,
            NavigationExplorer navigationExplorer,
            OrderBulkActionStatusService orderBulkActionStatusService,
            ItemMapper itemMapper,
            DynamicDictionaryService dynamicDictionaryService,
            IFormBuilderSettingsManager formBuilderSettingsManager,
            CustomFieldService customFieldService,
            CustomDictionaryService customDictionaryService
        ) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _itemService = itemService;
            _excelHelper = excelHelper;
            _companySettingsProvider = companySettingsProvider;
            _navigationExplorer = navigationExplorer;
            _orderBulkActionStatusService = orderBulkActionStatusService;
            _itemMapper = itemMapper;
            _dynamicDictionaryService = dynamicDictionaryService;

            _formBuilderSettingsManager = formBuilderSettingsManager;
            _customFieldService = customFieldService;
            _customDictionaryService = customDictionaryService;
        }

        #region Commands

        /// <summary>
        /// Enabled only while Items exists (CanCreateItems); the handler returns false without
        /// doing anything if Items is null.
        /// </summary>
        public AsyncDelegateCommand<object> CreateItemsCommand
        {
            get
            {
                return GetAsyncCommand<AsyncDelegateCommand<object>, object>(() => CreateItemsCommand, CreateItems, CanCreateItems);
            }
        }

        public AsyncDelegateCommand<object> UploadItemsCommand
        {
            get
            {
                return GetAsyncCommand<AsyncDelegateCommand<object>, object>(() => UploadItemsCommand, UploadItems);
            }
        }
        
        public DelegateCommand DeleteItemsCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => DeleteItemsCommand, DeleteItem);
            }
        }

        public DelegateCommand OpenItemImageCommand
        {
            get
            {
                return GetCommand<DelegateCommand, string>(() => OpenItemImageCommand, OpenItemImage);
            }
        }

        /// <summary>
        /// Each setter refreshes the view, so clearing both filters refreshes twice;
        /// UnlinkedOnlyFilter is left as it is.
        /// </summary>
        public DelegateCommand ClearFilterCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ClearFilterCommand, () =>
                {
                    NameFilter = null;
                    DescriptionFilter = null;
                });
            }
        }

        #endregion

        #region Properties

        private bool _selectAll;

        /// <summary>
        /// Only rows that pass the current filter are enumerated by the view, so hidden rows keep
        /// their own Selected value; ToList takes a snapshot before the rows are changed.
        /// </summary>
        public bool SelectAll
        {
            get => _selectAll;
            set
            {
                _selectAll = value;
                ItemsView?.OfType<ItemQbInfoModel>().ToList().ForEach(x => x.Selected = _selectAll);
                RaisePropertyChanged(() => SelectAll);
            }
        }

        private string _nameFilter;

        public string NameFilter
        {
            get => _nameFilter;
            set
            {
                // The field is stored before RefreshFilter so FilterItems reads the new text.
                _nameFilter = value;
                RaisePropertyChanged(() => NameFilter);
                RefreshFilter();
            }
        }

        private string _descriptionFilter;

        public string DescriptionFilter
        {
            get => _descriptionFilter;
            set
            {
                _descriptionFilter = value;
                RaisePropertyChanged(() => DescriptionFilter);
                RefreshFilter();
            }
        }

        public bool UnlinkedOnlyFilter
        {
            get => _unlinkedOnlyFilter;
            set
            {
                // When true, FilterItems keeps only rows with no Id, that is rows not yet linked
                // to a stored item.
                _unlinkedOnlyFilter = value;
                RaisePropertyChanged(() => UnlinkedOnlyFilter);
                RefreshFilter();
            }
        }

        private ObservableRangeCollection<ItemQbInfoModel> _items;

        public ObservableRangeCollection<ItemQbInfoModel> Items
        {
            get => _items;
            set
            {
                _items = value;
                RaisePropertyChanged(() => Items);
            }
        }

        #region CompanySettings

        private bool _supportTax;

        public bool SupportTax
        {
            get => _supportTax;
            set
            {
                _supportTax = value;
                RaisePropertyChanged(() => SupportTax);
            }
        }

        private bool _usePacking;

        public bool UsePacking
        {
            get => _usePacking;
            set
            {
                _usePacking = value;
                RaisePropertyChanged(() => UsePacking);
            }
        }

        #endregion

        #region DynamicDictionaries

        private string _sizeName;

        public string SizeName
        {
            get => _sizeName;
            set
            {
                _sizeName = value;
                RaisePropertyChanged(() => SizeName);
            }
        }

        private bool _showSize;

        public bool ShowSize
        {
            get => _showSize;
            set
            {
                _showSize = value;
                RaisePropertyChanged(() => ShowSize);
            }
        }

        private string _colorName;

        public string ColorName
        {
            get => _colorName;
            set
            {
                _colorName = value;
                RaisePropertyChanged(() => ColorName);
            }
        }

        private bool _showColor;

        public bool ShowColor
        {
            get => _showColor;
            set
            {
                _showColor = value;
                RaisePropertyChanged(() => ShowColor);
            }
        }

        #endregion

        private ItemQbInfoModel _selectedItem;

        public ItemQbInfoModel SelectedItem
        {
            get => _selectedItem;
            set
            {
                _selectedItem = value;
                RaisePropertyChanged(() => SelectedItem);
            }
        }

        public ICollectionView ItemsView
        {
            get => _itemsView;
            set
            {
                _itemsView = value;
                RaisePropertyChanged(() => ItemsView);
            }
        }

        /// <summary>
        /// A new value is made on each CreateItems run; it is handed to the bulk dialog and used to
        /// read that run's statuses back from the status service.
        /// </summary>
        protected Guid ActionIdentifier { get; set; }

        /// <summary>
        /// Items were created or updated through this panel.
        /// </summary>
        protected bool IsModified { get; set; }

        private bool _showSqFtPerCase;

        /// <summary>
        /// Set once in InitData: true only when packaging is on and the form builder shows the
        /// field on the item form.
        /// </summary>
        public bool ShowSqFtPerCase
        {
            get => _showSqFtPerCase;
            set
            {
                _showSqFtPerCase = value;
                RaisePropertyChanged(() => ShowSqFtPerCase);
            }
        }

        private bool _showSqFtPerPallet;

        public bool ShowSqFtPerPallet
        {
            get => _showSqFtPerPallet;
            set
            {
                _showSqFtPerPallet = value;
                RaisePropertyChanged(() => ShowSqFtPerPallet);
            }
        }

        private bool _showWeightPerPallet;

        public bool ShowWeightPerPallet
        {
            get => _showWeightPerPallet;
            set
            {
                _showWeightPerPallet = value;
                RaisePropertyChanged(() => ShowWeightPerPallet);
            }
        }

        #endregion

        #region Methods

        #region Initialize

        /// <summary>
        /// Settings load first because the three Show flags below depend on UsePacking; param must
        /// be an IList of ItemQbInfoModel, and a null param fails when InitItems calls Where on it.
        /// </summary>
        protected override async Task InitData(object param)
        {
            var companySettings = await _companySettingsProvider.Get();
            SupportTax = companySettings.SupportTax;
            UsePacking = companySettings.UsePackaging;

            var size = await _dynamicDictionaryService.Get(DynamicDictionaryType.Size);
            // ShowSize is only switched on here; if the dictionary is missing it keeps its earlier
            // value.
            if (size is not null)
            {
                SizeName = size.Name;
                ShowSize = true;
            }

            var color = await _dynamicDictionaryService.Get(DynamicDictionaryType.Color);
            if (color is not null)
            {
                ColorName = color.Name;
                ShowColor = true;
            }
            
            // The == true turns a missing setting anywhere in the chain into false; with
            // UsePacking false all three flags are false whatever the form builder says.
            ShowSqFtPerCase = _formBuilderSettingsManager.FormBuilderSettingsViewModel?.Item?.SqFtPerCase?.DisplayOnUiSelectorSelectedOptions?.Any(x => x.Type == DisplaySelectorType.Item) == true && UsePacking;
            ShowSqFtPerPallet = _formBuilderSettingsManager.FormBuilderSettingsViewModel?.Item?.SqFtPerPallet?.DisplayOnUiSelectorSelectedOptions?.Any(x => x.Type == DisplaySelectorType.Item) == true && UsePacking;
            ShowWeightPerPallet = _formBuilderSettingsManager.FormBuilderSettingsViewModel?.Item?.WeightPerPallet?.DisplayOnUiSelectorSelectedOptions?.Any(x => x.Type == DisplaySelectorType.Item) == true && UsePacking;
            
            // The same view parameter key is later overwritten by OpenFormDocumentForResult with a
            // list of save models, which is a different type, so HasValue is checked before
            // reading.
            if (ViewParams.HasValue<ParseExcelResultModel<ItemQbInfo>>("InputModel"))
            {
                _excelResult = ViewParams.Get<ParseExcelResultModel<ItemQbInfo>>("InputModel");
            }

            if (ViewParams.HasValue<ExcelCustomOrderDataModel>("CustomOrderDataModel"))
            {
                _excelCustomOrderDataModel = ViewParams.Get<ExcelCustomOrderDataModel>("CustomOrderDataModel");
            }
            
            InitItems((IList<ItemQbInfoModel>)param);
        }
        
        /// <summary>
        /// Backing fields are cleared directly so no filter refresh runs against the ItemsView that
        /// is set to null here.
        /// </summary>
        protected override void ClearDataInternal()
        {
            Items = null;
            ItemsView = null;
            _nameFilter = null;
            _descriptionFilter = null;
            _unlinkedOnlyFilter = false;
        }

        protected override Task RefreshDataInternal(bool externalRefresh = false)
        {
            ItemsView?.Refresh();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Keeps the first row of each item name, compared case-sensitively, and appends every
        /// nameless row at the end. Example: names [A, null, A, B, ""] become [A, B, null, ""].
        /// </summary>
        private void InitItems(IList<ItemQbInfoModel> models)
        {
            var itemsWithoutName = models.Where(x => string.IsNullOrEmpty(x.ItemName));
            
            var uniqueItems = models
                .Where(x => !string.IsNullOrEmpty(x.ItemName))
                .GroupBy(x => x.ItemName)
                .Select(x => x.First()).ToList();
            
            uniqueItems.AddRange(itemsWithoutName);
            
            Items = new ObservableRangeCollection<ItemQbInfoModel>();
            Items.AddRange(uniqueItems);

            // The default view is shared by every binding to this collection, so FilterItems
            // applies wherever Items is shown.
            ItemsView = CollectionViewSource.GetDefaultView(Items);
            ItemsView.Filter = FilterItems;
        }
        
        #endregion

        #region Commands methods

        private bool CanCreateItems(object obj)
        {
            return Items is not null;
        }

        /// <summary>
        /// Builds the save model for one row. Rate comes from PriceLevelA and Barcode from UPC. The
        /// id lists drop brands, categories and classes without an Id (those created by name during
        /// upload), while AdditionalInfo carries the full lists and Department, including such
        /// entries.
        /// </summary>
        private BulkCreateItemsModel Map(ItemQbInfoModel model)
        {
            return new BulkCreateItemsModel
            {
                Id = model.Id,
                ItemName = model.ItemName,
                ItemImageLink = model.ItemImageLink,
                Description = model.Description,
                Keywords = model.Keywords,
                ItemCost = model.ItemCost,
                ListCost = model.ListCost,
                MSRP = model.MSRP,
                ManufacturingSKU = model.ManufacturingSku,
                TaxCode = model.TaxCode,
                DepartmentId = model.Department?.Id,
                AssetAccountId = model.AssetAccount?.Id,
                IncomeAccountId = model.IncomeAccount?.Id,
                SoldAccountId = model.SoldAccount?.Id,
                Length = model.Length,
                Weight = model.Weight,
                Width = model.Width,
                Height = model.Height,
                AdjustmentQty = model.Adjustment,
                UomSetId = model.UomSetId,
                LowestCaseUomId = model.LowestCaseUomId,
                LowestQtyInCase = model.LowestQtyInCase,
                PiecesPerUnit = model.PiecesPerUnit,
                UnitsPerCase = model.UnitsPerCase,
                CaseLength = model.CaseLength,
                CaseWidth = model.CaseWidth,
                CaseHeight = model.CaseHeight,
                CaseWeight = model.CaseWeight,
                CasePerPallet = model.CasePerPallet,
                SqFtPerCase = model.SqFtPerCase,
                SqFtPerPallet = model.SqFtPerPallet,
                WeightPerPallet = model.WeightPerPallet,
                IsDefaultCaseRule = model.IsDefaultCaseRule,
                RoundupCaseRule = model.RoundupCaseRule,
                Sku = model.SKU,
                Barcode = model.UPC,
                Orderable = model.Orderable,
                SafetyStock = model.SafetyStock,
                StockItem = model.StockItem,
                CreatePoRequest = model.CreatePoRequest,
                SyncItemAs = model.SyncItemAs,
                ReplaceOnSyncItemId = model.ReplaceOnSyncItem?.Id,
                IsDropShip = model.IsDropShip,
                Package = model.Package,
                RawMaterial = model.RawMaterial,
                Colors = model.Colors,
                Sizes = model.Sizes,
                DynamicItems = model.DynamicItems,
                Rate = model.PriceLevelA,
                PriceLevelB = model.PriceLevelB,
                PriceLevelC = model.PriceLevelC,
                VendorId = model.Vendor?.Id,
                MarkVendorAsPreferred = model.MarkVendorAsPreferred,
                ItemType = model.ItemType,
                BrandIds = model.Brands?.Where(b => b.Id.HasValue).Select(b => b.Id!.Value).ToList(),
                CategoryIds = model.Categories?.Where(c => c.Id.HasValue).Select(c => c.Id!.Value).ToList(),
                ItemClassIds = model.ItemClasses?.Where(c => c.Id.HasValue).Select(c => c.Id!.Value).ToList(),
                ParentItemName = model.ParentItem?.Name,
                ParentItemId = model.ParentItem?.Id,
                CustomDictionaries = model.CustomDictionaries,
                CustomFields = model.CustomFields,
                Trackable = model.Trackable,
                LotNumbered = model.LotNumbered,
                AdditionalInfo = new CreateQbItemAdditionalInfoModel
                {
                    Brands = model.Brands,
                    Categories = model.Categories,
                    ItemClasses = model.ItemClasses,
                    Department = model.Department
                }
            };
        }
        
        /// <summary>
        /// Validation errors stop the run before any service call. Error rows are ignored
        /// throughout. Selected rows with an Id are updated, and selected rows without one are
        /// created or, if a linked row has the same name, updated. Returns true whenever validation
        /// passes, even if nothing was selected.
        /// </summary>
        private async Task<bool> CreateItems(object obj)
        {
            if (Items is null) return false;

            Validate();
            if (HasErrors) return false;

            // Selected, error-free rows not yet linked to a stored item.
            var itemsCreate = Items.Where(x => !x.Error && x.Selected && !x.Id.HasValue).ToList();

            // Names of every error-free linked row, selected or not; used below to route unlinked
            // rows with a known name to an update.
            var createdItems = Items.Where(x => !x.Error && x.Id.HasValue).Select(x => x.ItemName).ToList();
            
            var updateItems = Items
                .Where(x => !x.Error && x.Id.HasValue && x.Selected)
                .ToList();

            if (updateItems.Count != 0 || itemsCreate.Count != 0)
            {
                var updateBulkAction = new List<BulkActionProgressModel>();
                var itemsId = new List<long>();
                
                if (updateItems.Any())
                {
                    // Only result entries tagged "MainForm" feed the bulk dialog, while every
                    // entry with a ModelId adds its id to the reload list.
                    var result = await View.RunBusyAction(async () => await _itemService.UpdateItemsInfo(updateItems));

                    if (result.Any())
                    {
                        updateBulkAction.AddRange(result.Where(x => CommandButtonIdentifiers.CommandIdentifierMainForm == x.Identifier));
                        itemsId.AddRange(result.Where(x => x.ModelId.HasValue).Select(x => x.ModelId.Value));
                    }
                }

                // Example: rows X(Id 7), Y, Y, X, all selected. X#7 was updated above; the
                // distinct creations are Y and X; the first Y is flagged as a duplicate; Y goes to
                // BulkCreateItems and the unlinked X goes to UpdateItemsInfo because a linked X
                // exists.
                if (itemsCreate.Count > 1)
                {
                    var distinctItemsCreate = itemsCreate.GroupBy(x => x.ItemName).Select(x => x.First()).ToList();
                    var duplicates = itemsCreate.GroupBy(x => x.ItemName)
                        .Where(x => x.Count() > 1)
                        .Select(x => x.First())
                        .ToList();
                    
                    // The flag is set after distinctItemsCreate was built, so the flagged rows
                    // remain in the batch sent below; the next CreateItems run skips them as Error
                    // rows.
                    duplicates.ForEach(x => x.Error = true);
                    
                    var iCreateFiltered = distinctItemsCreate.Where(x => createdItems.All(y => x.ItemName != y)).ToList();
                    var uCreateFiltered = distinctItemsCreate.Where(x => createdItems.Any(y => x.ItemName == y)).ToList();
                    
                    if (iCreateFiltered.Any())
                    {
                        var result = await View.RunBusyAction(async () => await _itemService.BulkCreateItems(iCreateFiltered.Select(Map).ToList()));

                        if (result.Any())
                        {
                            updateBulkAction.AddRange(result.Where(x => CommandButtonIdentifiers.CommandIdentifierMainForm == x.Identifier));
                            itemsId.AddRange(result.Where(x => x.ModelId.HasValue).Select(x => x.ModelId.Value));
                        }
                    }
                    
                    if (uCreateFiltered.Any())
                    {
                        var result = await View.RunBusyAction(async () => await _itemService.UpdateItemsInfo(uCreateFiltered));

                        if (result.Any())
                        {
                            updateBulkAction.AddRange(result.Where(x => CommandButtonIdentifiers.CommandIdentifierMainForm == x.Identifier));
                            itemsId.AddRange(result.Where(x => x.ModelId.HasValue).Select(x => x.ModelId.Value));
                        }
                    }
                }

                // A single new row is created directly, without the duplicate check or the
                // same-name routing used for larger batches.
                if (itemsCreate.Count == 1)
                {
                    var result = await View.RunBusyAction(async () => await _itemService.BulkCreateItems(new List<BulkCreateItemsModel>() {Map(itemsCreate.First())}));

                    if (result.Any())
                    {
                        updateBulkAction.AddRange(result.Where(x => CommandButtonIdentifiers.CommandIdentifierMainForm == x.Identifier));
                        itemsId.AddRange(result.Where(x => x.ModelId.HasValue).Select(x => x.ModelId.Value));
                    }
                }
                
                ActionIdentifier = Guid.NewGuid();
                // The |= keeps IsModified true once any run has produced an id.
                IsModified |= itemsId.Any();

                // Both lookups run only when ids came back; otherwise empty lists make the name
                // lookups below find nothing.
                var sellingItems = itemsId.Any() ? await _itemService.LoadSellingItemsByIds(new LoadSellingItemsByIdsModel { Ids = itemsId }) : new List<SellingItemModel>();
                var items = itemsId.Any() ? await _itemService.GetItems(itemsId) : new List<ItemDto>();

                // The dialog opens only when a sheet was parsed and at least one "MainForm" entry
                // came back.
                if (_excelResult is not null && updateBulkAction.Any())
                {
                    // Statuses are registered before the dialog opens so the dialog can track them
                    // under ActionIdentifier.
                    _orderBulkActionStatusService.AddOrderBulkActionStatuses(updateBulkAction);

                    // View is this panel, so this calls the local OpenFormDocumentForResult; model
                    // is null, so the dialog's rows are built from _excelResult.
                    await View.OpenFormDocumentForResult(FormIdentifiers.BulkActionIdentifier, CommandButtonIdentifiers.CommandIdentifierMainForm, null,
                        ("OrderBulkActionIdentifier", ActionIdentifier),
                        ("ParseExcelResultModel", _excelResult),
                        ("CustomOrderDataModel", _excelCustomOrderDataModel)
                    );
                
                    var orderStatuses = _orderBulkActionStatusService.GetOrderBulkActionStatuses(ActionIdentifier);

                    // Only error-free sheet rows get an id written back; rows without a name are
                    // skipped below.
                    var itemInfoModels = _excelResult.ParsedModels.Where(x => !x.Error).ToList();
                
                    foreach (var itemInfoModel in itemInfoModels)
                    {
                        if (itemInfoModel.ItemName is null) continue;

                        // Id lookup order, all by case-insensitive name: the dialog's status
                        // entries, then the reloaded selling items, then the reloaded items.
                        var id = orderStatuses.FirstOrDefault(x => x.Name is not null && x.Name.Equals(itemInfoModel.ItemName, StringComparison.InvariantCultureIgnoreCase))?.ModelId
                            ?? sellingItems.FirstOrDefault(x => x.Name.Equals(itemInfoModel.ItemName, StringComparison.InvariantCultureIgnoreCase))?.Id
                            ?? items.FirstOrDefault(x => x.Name.Equals(itemInfoModel.ItemName, StringComparison.InvariantCultureIgnoreCase))?.Id;

                        if (id.HasValue)
                        {
                            var si = sellingItems.FirstOrDefault(y => y.Id.Equals(id.Value));
                            var ii = items.FirstOrDefault(y => y.Id.Equals(id.Value));
                
                            // The name is taken from the selling item, then the item, and is empty
                            // if neither list holds the id.
                            itemInfoModel.ItemInfoModel = new SellingItemAdvancedInfoModel
                            {
                                Id = id.Value,
                                Name = si?.Name ?? ii?.Name ?? string.Empty
                            };
                        }
                    }
                }
            }

            // Each run adds another closing handler; at close each one publishes ViewModelModified
            // if IsModified is set, so several runs can publish more than once.
            WindowClosing.Add((_, _) =>
            {
                if (IsModified)
                {
                    Messenger.Publish(new ViewModelModified(this, GetType()));
                }
            });
            
            return true;
        }
        
        /// <summary>
        /// Active conditions are ANDed and non-row objects always pass. A row with a null ItemName
        /// fails an active name filter because null &gt;= 0 is false. Example: NameFilter "bolt"
        /// matches "Hex Bolt" at index 4, so the row is shown.
        /// </summary>
        private bool FilterItems(object obj)
        {
            var result = true;
            
            if (obj is ItemQbInfoModel model)
            {
                if (!string.IsNullOrWhiteSpace(NameFilter))
                {
                    result = model.ItemName?.IndexOf(NameFilter, StringComparison.OrdinalIgnoreCase) >= 0;
                }
                
                if (!string.IsNullOrWhiteSpace(DescriptionFilter))
                {
                    result &= model.Description?.IndexOf(DescriptionFilter, StringComparison.OrdinalIgnoreCase) >= 0;
                }
                
                if (UnlinkedOnlyFilter)
                {
                    result &= model.Id is null;
                }
            }

            return result;
        }
        
        /// <summary>
        /// Requires ItemsView, which InitItems creates; the select-all box is recomputed after each
        /// refresh because the visible rows may have changed.
        /// </summary>
        private void RefreshFilter()
        {
            ItemsView.Refresh();

            CheckAllSelection();
        }
        
        /// <summary>
        /// Writes the backing field rather than SelectAll so the setter does not push the value
        /// onto rows; All over no visible rows gives true.
        /// </summary>
        private void CheckAllSelection()
        {
            var items = ItemsView.OfType<ItemQbInfoModel>();
            _selectAll = items.All(x => x.Selected);

            RaisePropertyChanged(() => SelectAll);
        }

        /// <summary>
        /// Removes every selected row, or the highlighted row when none is selected; the command
        /// state is raised again because CanCreateItems depends on Items.
        /// </summary>
        private void DeleteItem()
        {
            if (Items is null || Items.Count == 0) return;
            
            var items = Items.Where(x => x.Selected).ToList();

            if (items.Count == 0 && SelectedItem is not null) items.Add(SelectedItem);
            
            foreach (var item in items)
            {
                Items.Remove(item);
            }

            ItemsView.Refresh();
            
            RaiseCanExecuteChanged();
        }
        
        private void OpenItemImage(string link)
        {
            // The link comes in as the command parameter.
            BrowserHelper.OpenLink(link);
        }

        /// <summary>
        /// Uploads a sheet. The rows are rebuilt only when the upload succeeded and _excelResult
        /// holds parsed models; otherwise the view is just refreshed.
        /// </summary>
        private async Task<bool> UploadItems(object obj)
        {
            var parsed = await _excelHelper.UploadFile<ItemQbInfo>(ExcelUploadObjectType.ItemFromQb);
            if (parsed is not null)
            {
                _excelResult = parsed;
            }

            // A cancelled or failed upload keeps the rows already shown.
            var result = parsed is not null;
            // Rows are rebuilt only for a successful upload whose sheet has at least one parsed
            // row.
            if (result && _excelResult is not null && _excelResult.ParsedModels.Count != 0)
            {
                // Unlike InitItems, rows are not merged by name here: each error-free sheet line
                // becomes one model, and several models with the same name each collect all values
                // found for that name.
                var itemQbInfoModels = _excelResult.ParsedModels
                    .Where(x => !x.Error)
                    .Select(x => _itemMapper.Map(x)).ToList();

                var companySettings = await _companySettingsProvider.Get();

                var customFieldsDB = await _customFieldService.GetCustomFields();
                var customDictionariesDB = await _customDictionaryService.GetCustomDictionaries();
                // One entry per configured throughput id, holding the name of the custom
                // dictionary with that id or null when none has it.
                var troughPutDictionaryDBNames = companySettings.TroughPutDictionaryIds.Select(id => customDictionariesDB.Where(x => x.Id == id).Select(x => x.Name).FirstOrDefault()).ToList();
                
                var brandType = await _dynamicDictionaryService.GetDynamicInfos(DynamicDictionaryType.Brand);
                var categoryType = await _dynamicDictionaryService.GetDynamicInfos(DynamicDictionaryType.Category);
                var classType = await _dynamicDictionaryService.GetDynamicInfos(DynamicDictionaryType.ItemClass);
                
                // These lists are local and grow below, so a name created for one row is reused as
                // the same object by later rows in this upload.
                var brandModels = brandType.Select(x => new BrandDto(){ Id = x.Id, Name = x.Name }).ToList();
                var categoryModels = categoryType.Select(x => new CategoryDto(){ Id = x.Id, CategoryRelationshipType = x.CategoryRelationshipType, Name = x.Name}).ToList();
                var classModels = classType.Select(x => new NameDescriptionDto() { Id = x.Id, Name = x.Name, Description = x.Description}).ToList();

                itemQbInfoModels.ForEach(model =>
                {
                    // Every sheet line with the same item name (case-insensitive), error lines
                    // included, adds its BrandNames as one brand. Example: lines "Widget"/"Acme"
                    // and "widget"/"Zeta" give each Widget model both Acme and Zeta.
                    model.Brands.AddRange(
                        _excelResult.ParsedModels
                            .Where(p => p.ItemName is not null && p.ItemName.Equals(model.ItemName, StringComparison.InvariantCultureIgnoreCase)
                                        && p.BrandNames is not null && p.BrandNames != string.Empty).Select(x =>
                        {
                            var result = brandModels.FirstOrDefault(brand => brand.Name.Equals(x.BrandNames, StringComparison.InvariantCultureIgnoreCase));
                            
                            // Add new
                            if (result == null)
                            {
                                // A brand with no match gets no Id, so Map leaves it out of
                                // BrandIds and only AdditionalInfo carries it.
                                result = new BrandDto()
                                {
                                    Name = x.BrandNames!
                                };
                                brandModels.Add(result);
                            }

                            return result;
                        }));
                    
                    model.Categories.AddRange(
                        _excelResult.ParsedModels
                            .Where(p => p.ItemName is not null && p.ItemName.Equals(model.ItemName, StringComparison.InvariantCultureIgnoreCase)
                                        && p.CategoryNames is not null && p.CategoryNames != string.Empty).Select(x =>
                            {
                                var result = categoryModels.FirstOrDefault(category => category.Name.Equals(x.CategoryNames, StringComparison.InvariantCultureIgnoreCase));
                                
                                //Add new
                                if (result == null)
                                {
                                    // A new category takes its relationship type from the sheet
                                    // line that first names it.
                                    result = new CategoryDto()
                                    {
                                        Name = x.CategoryNames!,
                                        CategoryRelationshipType = x.CategoryRelationshipType
                                    };
                                    categoryModels.Add(result);
                                }

                                return result;
                            }));
                    
                    model.ItemClasses.AddRange(
                        _excelResult.ParsedModels
                            .Where(p => p.ItemName is not null && p.ItemName.Equals(model.ItemName, StringComparison.InvariantCultureIgnoreCase)
                                        && p.ItemClassNames is not null && p.ItemClassNames != string.Empty).Select(x =>
                            {
                                var result = classModels.FirstOrDefault(c => c.Name.Equals(x.ItemClassNames, StringComparison.InvariantCultureIgnoreCase));
                                
                                // Add new
                                if (result == null)
                                {
                                    result = new NameDescriptionDto()
                                    {
                                        Name = x.ItemClassNames!
                                    };
                                    classModels.Add(result);
                                }

                                return result;
                            }));
                    
                    // Only fields that already exist, matched case-insensitively by name, are
                    // attached; unknown names go to the debug output.
                    model.CustomFields.AddRange(
                        _excelResult.ParsedModels
                            .Where(p => p.ItemName is not null && p.ItemName.Equals(model.ItemName, StringComparison.InvariantCultureIgnoreCase) &&
                                        p.CustomFields is not null).SelectMany(x =>
                            {
                                var results = new List<CustomFieldValueDto>();
                                foreach (var customFieldValueModel in x.CustomFields!)
                                {
                                    var result = customFieldsDB.FirstOrDefault(y => y.Name.Equals(customFieldValueModel.Name, StringComparison.InvariantCultureIgnoreCase));
                                    if (result is not null)
                                    {
                                        // A field that takes a value gets an empty option list and
                                        // the sheet value; a field without one keeps the stored
                                        // option list.
                                        var customFieldValueDto = new CustomFieldValueDto()
                                        {
                                            Id = result.Id,
                                            Name = result.Name,
                                            HasValue = result.HasValue,
                                            AvailableValues = result.HasValue ? new List<CustomFieldValueItemDto>() : result.AvailableValues,
                                        };
                                        
                                        if (result.HasValue) customFieldValueDto.Value = customFieldValueModel.Value;
                                        
                                        results.Add(customFieldValueDto);
                                    }
                                    else System.Diagnostics.Debug.WriteLine($"{nameof(ItemsUploadQbPanelViewModel)}\t{nameof(model.CustomFields)} -\tCustom Field Not Exist: {customFieldValueModel.Name}");
                                }
                                return results;
                            }));

                    // Collects, from every sheet line with this name, the dictionary values that
                    // pass the throughput check and match a stored dictionary.
                    var t = _excelResult.ParsedModels
                        .Where(p => p.ItemName is not null && p.ItemName.Equals(model.ItemName, StringComparison.InvariantCultureIgnoreCase) &&
                                    p.CustomDictionaries is not null).SelectMany(x =>
                        {
                            var results = new List<CustomDictionaryValueDto>();
                            foreach (var customDictionaryValueModel in x.CustomDictionaries!)
                            {
                                // A value is skipped when throughput dictionaries are named and
                                // none of them has its name. With none configured, every value
                                // passes.
                                if (troughPutDictionaryDBNames.Any(name => name is not null) && !troughPutDictionaryDBNames.Any(name => name?.Equals(customDictionaryValueModel.Name, StringComparison.InvariantCultureIgnoreCase) == true))
                                {
                                    System.Diagnostics.Debug.WriteLine($"{nameof(ItemsUploadQbPanelViewModel)}\t{nameof(customDictionaryValueModel)} -\tName: {customDictionaryValueModel.Name}; Value: {customDictionaryValueModel.Value}");
                                    continue;
                                }

                                var result = customDictionariesDB.FirstOrDefault(y => y.Name.Equals(customDictionaryValueModel.Name, StringComparison.InvariantCultureIgnoreCase));
                                if (result is not null)
                                {
                                    // The sheet value must match exactly one stored option,
                                    // compared case-insensitively; no match or several matches log
                                    // a debug line and attach nothing.
                                    var values = result.AvailableValues.Where(value =>
                                        value.Value.Equals(customDictionaryValueModel.Value, StringComparison.InvariantCultureIgnoreCase)).ToList();
                                    
                                    var value = values.Count == 1 ? values.First() : null;
                                    
                                    if (value != null)
                                    {
                                        // Only the matched option is attached, not the
                                        // dictionary's full option list.
                                        var customDictionaryValueDto = new CustomDictionaryValueDto()
                                        {
                                            Id = result.Id,
                                            Name = result.Name,
                                            AvailableValues = new List<CustomDictionaryValueItemDto>(){ value },
                                        };
                                        results.Add(customDictionaryValueDto);
                                    }
                                    else System.Diagnostics.Debug.WriteLine(
                                        $"{nameof(ItemsUploadQbPanelViewModel)}\tCustomDictionaryValueItem -\tName: {customDictionaryValueModel.Name}; Value: {customDictionaryValueModel.Value}");
                                }
                                else System.Diagnostics.Debug.WriteLine($"{nameof(ItemsUploadQbPanelViewModel)}\t{nameof(model.CustomDictionaries)} -\tCustom Field Not Exist: {customDictionaryValueModel.Name}");
                            }
                            return results;
                        }).ToList();
                    model.CustomDictionaries.AddRange(t);
                });
                
                // Replaces Items whole, dropping rows loaded earlier and any deletions made to
                // them.
                Items = new ObservableRangeCollection<ItemQbInfoModel>();
                Items.AddRange(itemQbInfoModels);
                
                return true;
            }
            
            // Reached on a cancelled or failed upload and on a sheet with no parsed rows; the
            // method then returns false.
            ItemsView.Refresh();
            return false;
        }

        #region Form

        /// <summary>
        /// The forms this panel opens.
        /// </summary>
        private static class FormIdentifiers
        {
            /// <summary>
            /// The only form OpenFormDocumentForResult accepts; any other identifier throws there.
            /// </summary>
            public const string BulkActionIdentifier = "BulkAction";
        }

        /// <summary>
        /// The command (form) a result entry belongs to.
        /// </summary>
        private static class CommandButtonIdentifiers
        {
            /// <summary>
            /// Result entries whose Identifier equals this are the ones passed to the bulk dialog.
            /// </summary>
            public const string CommandIdentifierMainForm = "MainForm";
        }

        /// <summary>
        /// The panel's own view: its busy indicator and the forms it opens.
        /// </summary>
        private ItemsUploadQbPanelViewModel View => this;

        /// <summary>
        /// Runs the server call under the program's busy indicator.
        /// </summary>
        private async Task<T> RunBusyAction<T>(Func<Task<T>> action)
        {
            try
            {
                // The finally block turns the indicator off even when the call throws.
                Wait(true);
                return await action();
            }
            finally
            {
                Wait(false);
            }
        }

        /// <summary>
        /// Hands the parameters to the form through the view parameters and opens it. The bulk
        /// action form is the bulk item save dialog: it reads the action identifier as
        /// "InputParameter" and the rows to save as "InputModel"; with no model handed in, these
        /// are the error-free rows of the parsed sheet.
        /// </summary>
        private Task<OMS.View.Core.Models.DialogResult> OpenFormDocumentForResult(string formIdentifier, string commandIdentifier, object model,
            params (string Key, object Value)[] parameters)
        {
            // Parameters are written to ViewParams before the identifier check, so they stay there
            // even when the check throws.
            foreach (var (key, value) in parameters)
            {
                ViewParams[key] = value;
            }

            if (formIdentifier != FormIdentifiers.BulkActionIdentifier)
            {
                throw new ArgumentOutOfRangeException(nameof(formIdentifier), formIdentifier, null);
            }

            // The first parsed sheet among the parameter values, or null if none was passed.
            var parsed = parameters.Select(x => x.Value).OfType<ParseExcelResultModel<ItemQbInfo>>().FirstOrDefault();
            // Null when no "OrderBulkActionIdentifier" parameter is given.
            ViewParams["InputParameter"] = parameters.Where(x => x.Key == "OrderBulkActionIdentifier").Select(x => x.Value).FirstOrDefault();
            // With CreateItems passing a null model, the dialog gets the error-free sheet lines
            // mapped twice, through the item mapper and then Map; with neither model nor sheet it
            // gets an empty list.
            ViewParams["InputModel"] = model as IList<BulkCreateItemsModel>
                                       ?? parsed?.ParsedModels.Where(x => !x.Error).Select(x => Map(_itemMapper.Map(x))).ToList()
                                       ?? new List<BulkCreateItemsModel>();

            // The dialog call itself is synchronous; its result is wrapped in an already completed
            // task.
            return Task.FromResult(_navigationExplorer.ShowBulkSaveItemsDialog());
        }

        #endregion

        /// <summary>
        /// Does nothing when itemsCreate already holds rows. Otherwise it fills the list with
        /// unlinked rows, one per name and only for names with no linked row, followed by linked
        /// rows, one per Id. Example: A(Id 3), A, B, B gives [B, A#3].
        /// </summary>
        private void SetAllIfEmpty(List<ItemQbInfoModel> itemsCreate)
        {
            if (itemsCreate.Any()) return;
    
            // Создаем список всех элементов, у которых еще не создалась записть в базе
            var uniqueItems = Items!
                .Where(x => !x.Id.HasValue && !x.Error)
                .GroupBy(x => x.ItemName)
                .Select(x => x.First()).ToList();
    
            // Ищем созданные элементы
            var allCreatedItems = Items
                .Where(x => x.Id.HasValue && !x.Error)
                .Select(x => x.ItemName).ToList();
    
            // Фильтруем элементы
            uniqueItems = uniqueItems.Where(x => !allCreatedItems.Contains(x.ItemName)).ToList();
    
            // Пытаемся обновить записи по Id
            var updateItemsWithId = Items
                .Where(x => x.Id.HasValue && !x.Error)
                .GroupBy(x => x.Id!.Value)
                .Select(x => x.First()).ToList();
    
            // Unlinked rows come first and linked rows after them, in the list the caller passed
            // in.
            itemsCreate.AddRange(uniqueItems);
            itemsCreate.AddRange(updateItemsWithId);
        }

        #endregion
        
        #endregion
    }
}
