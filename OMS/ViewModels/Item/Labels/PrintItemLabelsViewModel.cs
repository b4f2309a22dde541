/*
 * Builds a list of items to print labels for and sends it to the printing service that matches the
 * chosen label type. Items are found through search commands, and choosing one runs SetItem, which
 * loads price and brand info for the current warehouse and then either adds a row with one label
 * or adds one label to the row already there. Row selection is kept in step with SelectAll through
 * SelectionChanged, and every print path uses only the selected rows when any row is selected, or
 * else all rows. Save runs under a wait indicator and picks the print routine from
 * SelectedPrintItemLabelType. InitializeInternal must run before anything else because it creates
 * ItemsList and fills the label type list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using OMS.Core.Base.Security;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Utils.Helpers.Messenger;
using OMS.Utils.Settings;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Enums.Item;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Warehouse;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.Label.ItemLabel;
using OMS.Utils;
using OMS.View.Core.Models;
using OMS.ViewModels.Core.Base;
using OMS.Helpers.Report;
using System.ComponentModel;
using Microsoft.VisualStudio.Threading;
using OMS.Navigation;
using OMS.Core.Providers;
using OMS.ViewModels.Core.Locators;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Schedule.Helpers.Report;
using OMS.View.Core.UserControls.Base;

namespace OMS.ViewModels.Item.Labels
{
    /// <summary>
    /// Edit-screen view model whose Save prints labels instead of storing data; the rows are
    /// PrintItemLabelsListItemViewModel instances held in ItemsList.
    /// </summary>
    public class PrintItemLabelsViewModel : EditViewModel
    {
        private readonly NavigationExplorer _navigationExplorer;
        private readonly ItemService _itemService;
        private readonly WarehouseService _warehouseService;
        private readonly ItemPrintService _itemPrintService;
        private readonly LabelPrintProvider _labelPrintProvider;
        private readonly PrinterSettingManager _printerSettingManager;
        private readonly ProductionDoorStickerLabelService _productionDoorStickerLabelService;
        private readonly SecurityManager _securityManager;
        private readonly CompanySettingsProvider _companySettingsProvider;

        /// <summary>
        /// Label types offered to the user; three are always present, and two marker types are
        /// added for users with the marker printer role.
        /// </summary>
        private List<PrintItemLabelType> _printItemLabelTypeList;
        private PrintItemLabelType? _selectedPrintItemLabelType;
        private ObservableRangeCollection<SellingItemModel> _items;
        private SellingItemModel _selectedItem;
        private ObservableRangeCollection<WarehouseDto> _warehouses;
        private WarehouseDto _selectedWarehouse;
        private ObservableRangeCollection<PrintItemLabelsListItemViewModel> _itemsList;
        private string _searchQuery;
        private string _search;
        private SetFocusModel _searchFieldFocused;
        private bool _autoCompleteFieldFocused;
        private bool _selectAll;
        /// <summary>
        /// Set by PrintBarcodeLabel, which does not await the print itself, so that Save can await
        /// the same task.
        /// </summary>
        private Task _barcodePrintTask;

        public PrintItemLabelsViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            NavigationExplorer navigationExplorer,
            ItemService itemService,
            ItemPrintService itemPrintService,
            WarehouseService warehouseService,
            LabelPrintProvider labelPrintProvider,
            PrinterSettingManager printerSettingManager,
            ProductionDoorStickerLabelService productionDoorStickerLabelService,
            SecurityManager securityManager,
            CompanySettingsProvider companySettingsProvider)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _navigationExplorer = navigationExplorer;
            _itemService = itemService;
            _warehouseService = warehouseService;
            _itemPrintService = itemPrintService;
            _labelPrintProvider = labelPrintProvider;
            _printerSettingManager = printerSettingManager;
            _productionDoorStickerLabelService = productionDoorStickerLabelService;
            _securityManager = securityManager;
            _companySettingsProvider = companySettingsProvider;
        }

        #region Commands

        public AsyncDelegateCommand<SearchFilterModel> SearchItemsByNameCommand
        {
            get
            {
                // Backs the item autocomplete; the filter's Skip and Take page the results, and
                // each page is written into Items.
                return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchItemsByNameCommand, SearchItemsByNameAsync);
            }
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand
        {
            get
            {
                // Backs the warehouse picker; the warehouse chosen here scopes item searches and
                // price lookups through SelectedWarehouse.
                return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchWarehouseByNameCommand, SearchWarehouses);
            }
        }

        public DelegateCommand RemoveItemCommand
        {
            get
            {
                // Takes the row to remove as the command parameter.
                return GetCommand<DelegateCommand, PrintItemLabelsListItemViewModel>(() => RemoveItemCommand, RemoveItem);
            }
        }

        #endregion

        #region Properties

        public List<PrintItemLabelType> PrintItemLabelTypeList { get { return _printItemLabelTypeList; } set { _printItemLabelTypeList = value; RaisePropertyChanged(() => PrintItemLabelTypeList); } }
        /// <summary>
        /// Also raises ShowNoteColumn, because that value depends on the selected label type.
        /// </summary>
        public PrintItemLabelType? SelectedPrintItemLabelType { get { return _selectedPrintItemLabelType; } set { _selectedPrintItemLabelType = value; RaisePropertyChanged(() => SelectedPrintItemLabelType); RaisePropertyChanged(() => ShowNoteColumn); } }

        /// <summary>
        /// Filled once from company settings during initialization; it raises no change
        /// notification, so ShowNoteColumn only refreshes when the label type changes.
        /// </summary>
        public bool AllowAddingNoteForItemBarcodeLabel { get; set; }

        /// <summary>
        /// The note column shows only when company settings allow notes and the type is one of the
        /// two barcode label types; for example, allowed notes with PrintItemDiscountLabel still
        /// give false.
        /// </summary>
        public bool ShowNoteColumn
        {
            get
            {
                if (AllowAddingNoteForItemBarcodeLabel)
                {
                    switch (SelectedPrintItemLabelType)
                    {
                        case PrintItemLabelType.PrintBarcodeLabel:
                        case PrintItemLabelType.ItemBarcodeBigLeftIndent:
                            return true;
                    }
                }

                return false;
            }
        }

        public ObservableRangeCollection<SellingItemModel> Items { get { return _items; } set { _items = value; RaisePropertyChanged(() => Items); } }
        /// <summary>
        /// Choosing an item starts SetItem without awaiting it; SetItem later sets SelectedItem
        /// back to null, which comes back through this setter and ends at SetItem's null check.
        /// </summary>
        public SellingItemModel SelectedItem { get { return _selectedItem; } set { _selectedItem = value; RaisePropertyChanged(() => SelectedItem); SetItem(value).Forget(); } }
        public ObservableRangeCollection<WarehouseDto> Warehouses { get { return _warehouses; } set { _warehouses = value; RaisePropertyChanged(() => Warehouses); } }
        public WarehouseDto SelectedWarehouse { get { return _selectedWarehouse; } set { _selectedWarehouse = value; RaisePropertyChanged(() => SelectedWarehouse); } }
        public string SearchQuery { get { return _searchQuery; } set { _searchQuery = value; RaisePropertyChanged(() => SearchQuery); } }
        public string Search { get { return _search; } set { _search = value; RaisePropertyChanged(() => Search); } }
        public ObservableRangeCollection<PrintItemLabelsListItemViewModel> ItemsList { get { return _itemsList; } set { _itemsList = value; RaisePropertyChanged(() => ItemsList); } }
        public bool AutoCompleteFieldFocused { get { return _autoCompleteFieldFocused; } set { _autoCompleteFieldFocused = value; RaisePropertyChanged(() => AutoCompleteFieldFocused); } }
        public SetFocusModel SearchFieldFocused { get { return _searchFieldFocused; } set { _searchFieldFocused = value; RaisePropertyChanged(() => SearchFieldFocused); } }

        /// <summary>
        /// Pushes the new value to every row through SelectInternal, so ItemsList must already
        /// exist; SelectionChanged writes the backing field directly so that this loop does not run
        /// again.
        /// </summary>
        public bool SelectAll
        {
            get { return _selectAll; }
            set
            {
                _selectAll = value;
                foreach (var item in ItemsList)
                {
                    item.SelectInternal(value);
                }
                RaisePropertyChanged(() => SelectAll);
            }
        }

        #endregion

        /// <summary>
        /// Loads company settings and the user's roles, builds the label type list, chooses the
        /// user's default warehouse and creates the empty row list before focusing the search
        /// field.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            var roles = _securityManager.CurrentUser.Roles;
            var companySettings = await _companySettingsProvider.Get();

            AllowAddingNoteForItemBarcodeLabel = companySettings.AllowAddingNoteForItemBarcodeLabel;

            PrintItemLabelTypeList = new List<PrintItemLabelType>
            {
                PrintItemLabelType.PrintBarcodeLabel,
                PrintItemLabelType.ItemBarcodeBigLeftIndent,
                PrintItemLabelType.PrintItemDiscountLabel
            };
            // Marker label types print only assembly items and are offered only to users in the
            // ItemMarkerPrinter role.
            if (roles.Contains(UserRoles.ItemMarkerPrinter))
            {
                PrintItemLabelTypeList.Add(PrintItemLabelType.PrintMarkerLabelWithPrice);
                PrintItemLabelTypeList.Add(PrintItemLabelType.PrintMarkerLabelWithoutPrice);
            }

            // The default warehouse supplies the WarehouseId used by later item searches and price
            // lookups.
            SelectedWarehouse = await _warehouseService.GetDefaultByUser();
            ItemsList = new ObservableRangeCollection<PrintItemLabelsListItemViewModel>();

            SearchFieldFocused = new SetFocusModel { Focus = true };
            return true;
        }

        /// <summary>
        /// Only one branch can match because the type is a single value; with no type selected
        /// nothing is printed and true is still returned. The finally block clears the wait
        /// indicator even when printing throws.
        /// </summary>
        protected override async Task<bool> Save(BaseChildControl window)
        {
            try
            {
                Wait(true);

                var companySettings = await _companySettingsProvider.Get();
                if (SelectedPrintItemLabelType == PrintItemLabelType.PrintBarcodeLabel)
                {
                    // The first argument is hidePrice, so the plain barcode label hides the price
                    // and the big-left-indent label shows it.
                    PrintBarcodeLabel(true, companySettings.CompanyName);
                    await _barcodePrintTask;
                }

                if (SelectedPrintItemLabelType == PrintItemLabelType.ItemBarcodeBigLeftIndent)
                {
                    PrintBarcodeLabel(false, companySettings.CompanyName);
                    await _barcodePrintTask;
                }
                if (SelectedPrintItemLabelType == PrintItemLabelType.PrintItemDiscountLabel)
                {
                    await PrintItemDiscountLabel();
                }
                if (SelectedPrintItemLabelType == PrintItemLabelType.PrintMarkerLabelWithPrice)
                {
                    await PrintMarkerLabelWithPrice();
                }
                if (SelectedPrintItemLabelType == PrintItemLabelType.PrintMarkerLabelWithoutPrice)
                {
                    await PrintMarkerLabelWithoutPrice();
                }
            }
            finally
            {
                Wait(false);
            }

            return true;
        }

        #region Items

        /// <summary>
        /// A call with Skip 0 starts a fresh result list and later pages are appended; the return
        /// value tells whether this page held any items.
        /// </summary>
        private async Task<bool> SearchItemsByNameAsync(SearchFilterModel filter)
        {
            var items = await _itemService.Search(new SellingItemFilter(filter.Search, filter.Skip, filter.Take)
            {
                UomType = OMS.UnitOfMeasure.Models.Enums.UnitOfMeasureBusinessObjectType.Main,
                IncludeAssemblyItems = true,
                WarehouseId = SelectedWarehouse?.Id
            });

            // Appending needs Items to exist already, which the first page, with Skip 0, ensures.
            if (filter.Skip == 0)
            {
                Items = new ObservableRangeCollection<SellingItemModel>(items);
            }
            else
            {
                Items.AddRange(items);
            }

            return items.Any();
        }

        /// <summary>
        /// Wrapper that lets SearchItemAsync be started from a synchronous caller.
        /// </summary>
        private async void SearchItem(string name)
        {
            await SearchItemAsync(name);
        }

        /// <summary>
        /// Adds an item straight to the list only when the text matches exactly one item; zero or
        /// several matches add nothing, but the search text is still cleared and focus goes back to
        /// the field. Returns false only for empty input.
        /// </summary>
        private async Task<bool> SearchItemAsync(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }

            // Take is int.MaxValue so that every match is returned and the single-match check
            // counts them all, not just one page.
            var filter = new SearchFilterModel
            {
                Search = name,
                Skip = 0,
                Take = 2147483647
            };

            var items = await _itemService.Search(new SellingItemFilter(filter.Search, filter.Skip, filter.Take) {UomType = OMS.UnitOfMeasure.Models.Enums.UnitOfMeasureBusinessObjectType.Main, IncludeAssemblyItems = true, WarehouseId = SelectedWarehouse?.Id});
            if (items.Count == 1)
            {
                await SetItem(items.First());
            }

            Search = null;
            RaiseCanExecuteChanged();
            SearchFieldFocused = new SetFocusModel { Focus = true };

            return true;
        }

        /// <summary>
        /// Returns false for null, which is the case when SelectedItem is cleared.
        /// </summary>
        private async Task<bool> SetItem(SellingItemModel item)
        {
            if (item == null)
            {
                return false;
            }

            // The additional info supplies the price used as the row's Rate and the brands printed
            // on barcode labels, both for the selected warehouse; a missing Id is sent as 0.
            item.AdditionalInfo = await _itemService.LoadSingleSellingItemsAdditionalInfo(new LoadSellingItemsAdditionalInfoModel
            {
                Ids = new List<long>{item.Id ?? 0},
                UomType = OMS.UnitOfMeasure.Models.Enums.UnitOfMeasureBusinessObjectType.Main,
                WarehouseId = SelectedWarehouse?.Id
            });

            // Rows are matched by model Id, so choosing the same item three times gives one row
            // with LabelsCount 3 instead of three rows.
            var existItem = ItemsList.FirstOrDefault(x => x.Model?.Id == item.Id);
            if (existItem == null)
            {
                // The row is resolved from the dependency container and given a reference back to
                // this view model.
                var itemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<PrintItemLabelsListItemViewModel>();
                itemViewModel.ParentViewModel = this;
                itemViewModel.Model = item;
                itemViewModel.Id = item.Id;
                itemViewModel.LabelsCount = 1;
                // Rate begins as the warehouse sales price A and stays null when no additional
                // info came back.
                itemViewModel.Rate = item.AdditionalInfo?.SalesPriceA;

                // The row's initialization is not awaited, so the row is in the list before it
                // finishes.
                itemViewModel.Initialize().Forget();
                ItemsList.Add(itemViewModel);
            }
            else
            {
                existItem.LabelsCount++;
            }

            // Clearing the selection and search texts resets the autocomplete for the next entry.
            SelectedItem = null;
            SearchQuery = string.Empty;
            Search = string.Empty;

            SearchFieldFocused = new SetFocusModel { Focus = true };
            return true;
        }

        #endregion

        #region Label Operations

        /// <summary>
        /// Builds one data source entry per label. For example, row A with 3 labels and row B with
        /// 1, none selected, give four entries, with A's single object repeated three times. Rows
        /// without an Id are skipped, and a null Rate prints as 0.
        /// </summary>
        private void PrintBarcodeLabel(bool hidePrice, string companyName)
        {
            // With no row selected, every row that has an Id is printed.
            var items = ItemsList.Any(x => x.Selected)
                            ? ItemsList.Where(x => x.Selected && x.Id != null)
                            : ItemsList.Where(x => x.Id != null);
            var itemsList = new List<ItemLabelDataSource>();
            foreach (var item in items)
            {
                var itemsList1 = new ItemLabelDataSource
                {
                    Id = item.Model.Id,
                    Barcode = item.Model.GetBarcodeForPrint(),
                    Name = item.Name,
                    Description = item.Description,
                    Amount = item.Rate ?? 0,
                    HidePrice = hidePrice,
                    Date = DateTime.Now,
                    CompanyName = companyName,
                    ManufacturerPartNumber = item.Model.ManufacturerPartNumber,
                    Note = item.Note
                };

                // Brand names are joined with a comma and a space, for example "Alpha, Beta"; when
                // there is no brand list, Brand stays unset.
                if (item.Model?.AdditionalInfo?.Brands != null)
                {
                    itemsList1.Brand = string.Join(", ", item.Model.AdditionalInfo.Brands.Select(x=> x.Name));
                }

                //Duplicate record
                itemsList.AddRange(Enumerable.Repeat(itemsList1, item.LabelsCount));
            }

            // The label size and printer both come from the user's printer settings.
            var printerSettings = _printerSettingManager.Settings;
            var printer = printerSettings.ItemBarCodeLabelPrinter;
            // The print task is kept so that Save awaits it before clearing the wait indicator.
            // The last argument is 1.
            _barcodePrintTask = _labelPrintProvider.PrintItemLabel(printerSettings.ItemBarCodeLabelSize, itemsList, printer, 1);
        }

        /// <summary>
        /// Unlike barcode labels, the label count is passed as Count on one row instead of
        /// repeating the row, and only rows that pass IsValid are printed.
        /// </summary>
        private async Task PrintItemDiscountLabel()
        {
            var items = ItemsList.Any(x => x.Selected)
                            ? ItemsList.Where(x => x.IsValid() && x.Selected && x.Id != null).ToList()
                            : ItemsList.Where(x => x.IsValid() && x.Id != null).ToList();

            var itemsList = new List<ItemDiscountLabelDataSourceRow>();
            foreach (var item in items)
            {
                // Looks for a row already added with the same Id; when one exists, the new row is
                // marked as a proposal and replaces it.
                var addedRow = itemsList.FirstOrDefault(r => r.Id == item.Id);

                var itemsList1 = new ItemDiscountLabelDataSourceRow
                {
                    Id = item.Id,
                    Barcode = item.Model.GetBarcodeForPrint(),
                    Count = item.LabelsCount,
                    Name = item.Name,
                    Description = item.Description,
                    Amount = item.Rate ?? 0,
                    ProposeItem = addedRow != null,
                    Note = item.Note
                };

                if (addedRow != null)
                {
                    // The proposal details are read from Items, the latest search results, not
                    // from ItemsList.
                    var itemForPropose = Items.FirstOrDefault(x => x.Id == item.Id);

                    itemsList1.ProposeItemBarcode = itemForPropose.GetBarcodeForPrint();
                    itemsList1.ProposeItemDescription = itemForPropose.Description;
                    itemsList1.ProposeItemName = itemForPropose.Name;
                    // A missing price becomes 0 here, as it does for Amount.
                    itemsList1.ProposeItemAmount = itemForPropose.AdditionalInfo?.SalesPriceA ?? 0;

                    itemsList.Remove(addedRow);
                }

                itemsList.Add(itemsList1);
            }

            var printerSettings = _printerSettingManager.Settings;
            var printer = printerSettings.ItemDiscountLabelPrinter;
            await _labelPrintProvider.PrintItemDiscountLabel(itemsList);
        }

        /// <summary>
        /// After removal the SelectAll state is worked out again, and command availability is
        /// refreshed.
        /// </summary>
        private void RemoveItem(PrintItemLabelsListItemViewModel item)
        {
            ItemsList.Remove(item);
            SelectionChanged();
            RaiseCanExecuteChanged();
        }

        #endregion

        #region Warehouse

        /// <summary>
        /// Uses the same paging rule as item search: Skip 0 replaces the warehouse list and later
        /// pages are appended.
        /// </summary>
        private async Task<bool> SearchWarehouses(SearchFilterModel filter)
        {
            var items = (await _warehouseService.Search(filter.GetNameFilter())).ToArray();

            if (filter.Skip == 0)
            {
                Warehouses = new ObservableRangeCollection<WarehouseDto>(items);
            }
            else
            {
                Warehouses.AddRange(items);
            }

            return items.Any();
        }

        #endregion

        /// <summary>
        /// Called when row selection changes. With an empty list All returns true, so removing the
        /// last row leaves SelectAll true.
        /// </summary>
        public void SelectionChanged()
        {
            _selectAll = ItemsList.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);

            RaiseCanExecuteChanged();
        }
        #region Warehouse Selection Changed

        /// <summary>
        /// Reloads info for every item in Items for the current warehouse, copies it onto the
        /// matching models by Id, and then sets each row's Rate from its own Model's sales price A.
        /// Every item in Items must have an Id, because Id.Value is read.
        /// </summary>
        private async void UpdateItemsRates()
        {
            var loadedItems = await _itemService.LoadSellingItemsWithBarcodesInfo(new LoadSellingItemsAdditionalInfoModel
            {
                Ids = Items.Select(i => i.Id.Value).ToList(),
                UomType = OMS.UnitOfMeasure.Models.Enums.UnitOfMeasureBusinessObjectType.Main,
                WarehouseId = SelectedWarehouse?.Id
            });

            foreach (var item in loadedItems)
            {
                Items.FirstOrDefault(x => x.Id.Value == item.Id).AdditionalInfo = item.AdditionalInfo;
            }

            foreach (var item in ItemsList)
            {
                item.Rate = item.Model.AdditionalInfo?.SalesPriceA;
            }
        }

        #endregion

        #region Marker Label

        /// <summary>
        /// Marker labels cover only assembly items; when none qualify, nothing is sent to the
        /// service.
        /// </summary>
        private async Task PrintMarkerLabelWithPrice()
        {
            var items = ItemsList.Any(x => x.Selected)
                            ? ItemsList.Where(x => x.Selected && x.Id != null && x.Model.Type == ItemType.AssemblyItem).ToList()
                            : ItemsList.Where(x => x.Id != null && x.Model.Type == ItemType.AssemblyItem).ToList();

            if (items.Count == 0)
            {
                return;
            }

            // Each entry pairs an item Id with its label count, turned into a decimal, for example
            // (42, 3) for three labels.
            var uniqueItems = items.Select(x => new KeyValuePair<long, decimal>(x.Id.Value, x.LabelsCount)).ToList();
            await _productionDoorStickerLabelService.PrintLabelWithPrice(uniqueItems);
        }

        /// <summary>
        /// Same selection and assembly-item filter as PrintMarkerLabelWithPrice, but sent to the
        /// service's without-price routine.
        /// </summary>
        private async Task PrintMarkerLabelWithoutPrice()
        {
            var items = ItemsList.Any(x => x.Selected)
                            ? ItemsList.Where(x => x.Selected && x.Id != null && x.Model.Type == ItemType.AssemblyItem).ToList()
                            : ItemsList.Where(x => x.Id != null && x.Model.Type == ItemType.AssemblyItem).ToList();

            if (items.Count == 0)
            {
                return;
            }

            var uniqueItems = items.Select(x => new KeyValuePair<long, decimal>(x.Id.Value, x.LabelsCount)).ToList();
            await _productionDoorStickerLabelService.PrintLabelWithoutPrice(uniqueItems);
        }
        #endregion
    }
}
