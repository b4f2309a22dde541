/*
 * Lets the user print labels for a set of requested selling items, with a choice of label type,
 * warehouse and per-item label counts. Initialization reads the item ids from the view parameters
 * and loads the first one as Item, failing when there is none. It then fills the label types
 * allowed by the user's roles, the warehouse list, and one row view model per item, all selected.
 * Changing the warehouse reloads each row's rate by barcode, and changing the screen-wide count
 * copies it into the selected rows. Save picks one of three printing paths by label type, and each
 * path repeats rows by their label count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using DevExpress.Xpf.Printing;
using DevExpress.XtraReports.UI;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.ECommerce.Models;
using OMS.ECommerce.Models.Enums;
using OMS.Helpers.Report;
using OMS.Reports.Client.Services;
using OMS.Utils;
using OMS.Models.Shared.Enums.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Shared.Common.Constants;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.View.Core.UserControls.Base;
using OMS.Utils.Helpers.Messenger;
using OMS.Utils.Settings;
using OMS.Reports.DataSources.Label.ProductionAssemblyLabel;
using OMS.Reports.DataSources.Label.ItemLabel;
using OMS.Reports.Label.ItemLabel;
using OMS.Reports.DataSources;
using OMS.Reports;
using OMS.Reports.Label.OutlineLabel;
using OMS.Reports.Label.PrinerexLabel;
using OMS.Schedule.Helpers.Report;

namespace OMS.ViewModels.Item.Labels
{
    public class PrintItemLabelWithBarcodeSelectionListViewModel : EditViewModel
    {
        readonly SecurityManager _securityManager;
        readonly ItemService _itemService;
        readonly WarehouseService _warehouseService;
        readonly CompanySettingsProvider _companySettingsProvider;
        readonly LabelPrintProvider _labelPrintProvider;
        readonly PrinterSettingManager _printerSettingManager;
        readonly ItemPrintService _itemPrintService;
        readonly ProductionDoorStickerLabelService _productionDoorStickerLabelService;
        readonly ReportDataSourceService _reportDataSourceService;

        /// <summary>
        /// Label types offered to the user, filled once in InitializeInternal according to the
        /// current user's roles and exposed through a getter with no change notification of its
        /// own.
        /// </summary>
        List<PrintItemLabelType> _printItemLabelTypeList;
        PrintItemLabelType? _selectedPrintItemLabelType;
        ObservableRangeCollection<WarehouseDto> _warehouses;
        WarehouseDto? _selectedWarehouse;
        List<PrintItemLabelWithBarcodeSelectionListItemViewModel> _itemsList;

        /// <summary>
        /// Screen-wide label count, 1 by default; any row whose own count is null falls back to it
        /// when printing, and new rows copy it at initialization.
        /// </summary>
        int? _labelsCount = 1;
        /// <summary>
        /// Cached result of SelectionChanged: true when every row is selected.
        /// </summary>
        bool _selectAll;

        public PrintItemLabelWithBarcodeSelectionListViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger,
            SecurityManager securityManager, ItemService itemService, WarehouseService warehouseService, ItemQuickViewDetailedPanelViewModel itemQuickViewDetailedPanelViewModel,
            CompanySettingsProvider companySettingsProvider, LabelPrintProvider labelPrintProvider, PrinterSettingManager printerSettingManager, ItemPrintService itemPrintService,
            ProductionDoorStickerLabelService productionDoorStickerLabelService, ReportDataSourceService reportDataSourceService)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _securityManager = securityManager;
            _itemService = itemService;
            _warehouseService = warehouseService;
            _companySettingsProvider = companySettingsProvider;
            _labelPrintProvider = labelPrintProvider;
            _printerSettingManager = printerSettingManager;
            _itemPrintService = itemPrintService;
            _productionDoorStickerLabelService = productionDoorStickerLabelService;
            _reportDataSourceService = reportDataSourceService;
            ItemQuickViewDetailedPanel = itemQuickViewDetailedPanelViewModel;
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchWarehouseByNameCommand, SearchWarehouses);
        public DelegateCommand OpenItemQuickViewCommand => GetCommand<DelegateCommand, long?>(() => OpenItemQuickViewCommand, OpenItemQuickView);

        public ItemQuickViewDetailedPanelViewModel ItemQuickViewDetailedPanel { get; set; }

        public List<long> RequestedItemIds { get; set; }

        public List<PrintItemLabelType> PrintItemLabelTypeList => _printItemLabelTypeList;
        public PrintItemLabelType? SelectedPrintItemLabelType { get => _selectedPrintItemLabelType; set { if (SetProperty(() => SelectedPrintItemLabelType, ref _selectedPrintItemLabelType, value)) RaisePropertyChanged(() => ShowNoteColumn); } }
        public ObservableRangeCollection<WarehouseDto> Warehouses { get => _warehouses; set => SetProperty(() => Warehouses, ref _warehouses, value); }
        /// <summary>
        /// The rate reload is started without being awaited, so the setter returns at once and rows
        /// update when the lookup completes.
        /// </summary>
        public WarehouseDto? SelectedWarehouse { get => _selectedWarehouse; set { if (SetProperty(() => SelectedWarehouse, ref _selectedWarehouse, value)) UpdateItemsRates().Forget(); } }

        /// <summary>
        /// Only a real change pushes the new count into the selected rows.
        /// </summary>
        public int? LabelsCount { get => _labelsCount; set { if (SetProperty(() => LabelsCount, ref _labelsCount, value)) UpdateLabelsCount(); } }
        public bool AllowAddingNoteForItemBarcodeLabel { get; set; }
        /// <summary>
        /// The note column shows only when company settings allow notes and one of the two barcode
        /// label types is chosen; for example, PrintItemDiscountLabel hides it even when notes are
        /// allowed.
        /// </summary>
        public bool ShowNoteColumn => AllowAddingNoteForItemBarcodeLabel && (SelectedPrintItemLabelType == PrintItemLabelType.PrintBarcodeLabelWithAmount || SelectedPrintItemLabelType == PrintItemLabelType.PrintBarcodeLabel);

        public List<PrintItemLabelWithBarcodeSelectionListItemViewModel> ItemsList => _itemsList;
        public bool SelectAll => _selectAll;

        /// <summary>
        /// Recomputes SelectAll from every row and asks the commands to re-evaluate whether they
        /// can run; on an empty list All returns true, so SelectAll reads true when there are no
        /// rows.
        /// </summary>
        public void SelectionChanged()
        {
            _selectAll = ItemsList.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);
            this.RaiseCanExecuteChanged();
        }

        protected override void InitViewParamsInternal()
        {
            // Without an "Ids" parameter RequestedItemIds stays null, which makes
            // InitializeInternal return false.
            if (ViewParams.HasValue<IList<long>>("Ids"))
            {
                RequestedItemIds = [.. ViewParams.Get<IList<long>>("Ids")];
            }
        }

        protected override async Task<bool> InitializeInternal()
        {
            // With no current user the role list is empty, so the full set of label types is
            // offered.
            var roles = _securityManager.CurrentUser?.Roles ?? new List<UserRoles>();

            ViewMode = OMS.ViewModels.Core.Base.Enums.ViewMode.Readonly;
            // Item must load first: a null Item ends initialization with false before any list is
            // built, which also keeps the later spread of RequestedItemIds from running on null.
            await InitMainEntity();
            if (Item is null)
            {
                return false;
            }

            // Users with this role get only the two barcode label types.
            if (roles.Contains(UserRoles.ItemAddOnlyWithPrinerexTag))
            {
                _printItemLabelTypeList = [PrintItemLabelType.PrintBarcodeLabel, PrintItemLabelType.PrintBarcodeLabelWithAmount];
            }
            else
            {
                _printItemLabelTypeList = [.. Enum.GetValues<PrintItemLabelType>()];
            }
            // The default must be in both lists, so PrintBarcodeLabel is valid for either role.
            _selectedPrintItemLabelType = PrintItemLabelType.PrintBarcodeLabel;

            // Only the first 100 warehouses are loaded up front; more come through the search
            // command.
            _warehouses = new ObservableRangeCollection<WarehouseDto>((await _warehouseService.GetAll()).Take(100));
            // Assigning the field bypasses the SelectedWarehouse setter, so no rate reload runs
            // here and rows keep the rate they start with until the user picks a warehouse.
            _selectedWarehouse = Warehouses.FirstOrDefault();
            RaisePropertyChanged(() => Warehouses);

            var companySettings = await _companySettingsProvider.Get();
            AllowAddingNoteForItemBarcodeLabel = companySettings.AllowAddingNoteForItemBarcodeLabel;

            // Loads every requested item, including the first one already held in Item.
            var items = await _itemService.LoadSellingItemsByIds(new LoadSellingItemsByIdsModel { Ids = [.. RequestedItemIds] });
            // Each row starts selected, with the screen-wide count (1 at this point) and the note
            // stored on the item.
            _itemsList = [.. items.Select(x => new PrintItemLabelWithBarcodeSelectionListItemViewModel(x) { LabelsCount = LabelsCount, Note = x.Note, Selected = true })];
            RaisePropertyChanged(nameof(ItemsList));

            return true;
        }

        /// <summary>
        /// The item the screen is opened for: the first of the requested items; null when none was
        /// requested.
        /// </summary>
        public SellingItemModel Item { get; private set; }

        /// <summary>
        /// Loads the item the screen is opened for (Item).
        /// </summary>
        private async Task InitMainEntity()
        {
            // A null or empty id list gives null without calling the service.
            Item = RequestedItemIds is { Count: > 0 }
                ? await _itemService.LoadSingleSellingItemById(new LoadSellingItemsByIdsModel { Ids = [RequestedItemIds[0]] })
                : null;
        }

        /// <summary>
        /// The barcode and rate of each item found by barcode.
        /// </summary>
        private static IList<BarcodeRateModel> ToModel(IList<SellingItemModel> items)
        {
            // A null list gives an empty result, so UpdateItemsRates then sets every row's rate to
            // null.
            return (items ?? new List<SellingItemModel>()).Select(x => new BarcodeRateModel { Barcode = x.Barcode, Rate = x.Rate }).ToList();
        }

        /// <summary>
        /// An item's barcode and its rate at the selected warehouse.
        /// </summary>
        private sealed class BarcodeRateModel
        {
            public string Barcode { get; init; }

            public decimal? Rate { get; init; }
        }

        protected override void DestroyInternal()
        {
            // The quick-view panel is destroyed and its reference cleared before the base teardown
            // runs.
            if (ItemQuickViewDetailedPanel is not null)
            {
                ItemQuickViewDetailedPanel.Destroy();
                ItemQuickViewDetailedPanel = null;
            }

            base.DestroyInternal();
        }

        protected override async Task<bool> Save(BaseChildControl window)
        {
            try
            {
                // The finally block turns the busy state off even when loading settings or
                // printing throws.
                Wait(true);

                var companySettings = await _companySettingsProvider.Get();

                // The selected type matches at most one of these checks, so at most one path runs;
                // a null type prints nothing and Save still returns true.
                if (SelectedPrintItemLabelType == PrintItemLabelType.PrintBarcodeLabel)
                {
                    PrintBarcodeLabel(hidePrice: true, companySettings.CompanyName);
                }

                if (SelectedPrintItemLabelType == PrintItemLabelType.PrintBarcodeLabelWithAmount)
                {
                    PrintBarcodeLabel(hidePrice: false, companySettings.CompanyName);
                }

                if (SelectedPrintItemLabelType == PrintItemLabelType.PrintItemDiscountLabel)
                {
                    await PrintItemDiscountLabel();
                }

                if (SelectedPrintItemLabelType == PrintItemLabelType.PrintMarkerLabelWithoutPrice)
                {
                    await PrintMarkerLabel(needsPrice: true);
                }

                if (SelectedPrintItemLabelType == PrintItemLabelType.PrintMarkerLabelWithPrice)
                {
                    await PrintMarkerLabel(needsPrice: false);
                }
            }
            finally
            {
                Wait(false);
            }

            // Save reports success whether or not anything was printed.
            return true;
        }

        /// <summary>
        /// Selected rows take priority: if any row is selected, only selected rows with an id are
        /// printed; if none is, every row with an id is. For example, with rows A and B both
        /// unselected both print, while with only A selected just A prints.
        /// </summary>
        List<PrintItemLabelWithBarcodeSelectionListItemViewModel> GetPrintItems()
        {
            return ItemsList.Any(x => x.Selected)
                ? [.. ItemsList.Where(x => x.Selected && x.Id.HasValue)]
                : [.. ItemsList.Where(x => x.Id.HasValue)];
        }

        void PrintBarcodeLabel(bool hidePrice, string companyName)
        {
            var printItems = GetPrintItems();

            List<ItemLabelDataSource> dataSources = [];
            foreach (var item in printItems)
            {
                // A row's own count wins over the screen-wide one, and the row is skipped when
                // both are null. For example, a row count of null with LabelsCount 3 yields three
                // copies, and a count of 0 yields none.
                if ((item.LabelsCount ?? LabelsCount) is int labelsCount)
                {
                    // A row without a rate gets an amount of 0.
                    var model = new ItemLabelDataSource
                    {
                        Id = item.Model.Id,
                        Barcode = item.Barcode,
                        Name = item.Name,
                        Description = item.Description,
                        Amount = item.Rate ?? 0,
                        HidePrice = hidePrice,
                        Date = DateTime.Now,
                        CompanyName = companyName,
                        ManufacturerPartNumber = item.Model.ManufacturerPartNumber,
                        Note = item.Note
                    };

                    if (item.Model?.AdditionalInfo?.Brands is not null)
                    {
                        // Brand names are joined with a comma and a space, so two brands become
                        // "A, B".
                        model.Brand = string.Join(", ", item.Model.AdditionalInfo?.Brands.Select(x => x.Name));
                    }

                    // The same model instance is repeated once per label copy.
                    dataSources.AddRange(Enumerable.Repeat(model, labelsCount));
                }
            }

            // Nothing is sent to the printer when no row produced a copy.
            if (dataSources.Count == 0)
            {
                return;
            }

            var settings = _printerSettingManager.Settings;
            var printer = settings.ItemBarCodeLabelPrinter;

            // Label size and printer come from the printer settings; the print task is not
            // awaited, so Save clears its busy state without waiting for the job.
            _labelPrintProvider.PrintItemLabel(settings.ItemBarCodeLabelSize, dataSources, printer, 1).Forget();
        }

        async Task PrintItemDiscountLabel()
        {
            var printItems = GetPrintItems();

            // GetPrintItems has already dropped rows without an id, so this only unwraps the ids.
            var printItemIds = printItems
                .Where(x => x.Id.HasValue)
                .Select(x => x.Id.Value)
                .ToList();

            // Rows are built for the selected warehouse's id, or for null when no warehouse is
            // selected; a null result stops printing.
            var dataSources = await _itemPrintService.CreateItemDiscountLabelDataSources(printItemIds, _selectedWarehouse?.Id);

            if (dataSources is null)
            {
                return;
            }

            List<ItemDiscountLabelDataSourceRow> labelDataSources = [];
            foreach (var item in printItems)
            {
                if ((item.LabelsCount ?? LabelsCount) is int labelsCount)
                {
                    // The service row is matched by item id; rows the service did not return, and
                    // counts of zero or less, add nothing.
                    var dataSource = dataSources.FirstOrDefault(x => x.Id == item.Id);

                    if (dataSource is not null && labelsCount > 0)
                    {
                        labelDataSources.AddRange(Enumerable.Repeat(dataSource, labelsCount));
                    }
                }
            }

            if (labelDataSources.Count == 0)
            {
                return;
            }

            // Discount labels always go to a preview rather than straight to a printer.
            var destination = OMS.Reports.Printing.PrintDestination.Preview;

            _itemPrintService.PrintItemsDiscountLabel(destination, labelDataSources, _printerSettingManager.Settings);
        }

        async Task PrintMarkerLabel(bool needsPrice)
        {
            // Same selection rule as GetPrintItems, limited to FittingService items. If the only
            // selected row is not a fitting service, the list is empty and nothing prints, even
            // though unselected rows may qualify.
            var printItems = ItemsList.Any(x => x.Selected)
                ? ItemsList.Where(x => x.Selected && x.Id.HasValue && x.Model.Type == ItemType.FittingService).ToList()
                : ItemsList.Where(x => x.Id.HasValue && x.Model.Type == ItemType.FittingService).ToList();

            var printItemIds = printItems
                .Where(x => x.Id.HasValue)
                .Select(x => x.Id.Value)
                .ToList();

            if (printItemIds.Count == 0)
            {
                return;
            }

            // Two paths: with full sheets, item, barcode and quantity entries go to the service;
            // otherwise assembly label rows are built and previewed here.
            if (await _productionDoorStickerLabelService.UseFullMarkerLabelSheets())
            {
                // Rows whose count resolves to null are left out; the quantity is the row's own
                // count or, failing that, the screen-wide one.
                var markerLabelBarcodeVariants = printItems
                    .Where(x => x.Id.HasValue && (x.LabelsCount ?? LabelsCount).HasValue)
                    .Select(x => new ProductionMarkerLabelBarcodeVariantModel()
                    {
                        ItemId = x.Id!.Value,
                        Barcode = x.Barcode!,
                        Qty = (x.LabelsCount ?? LabelsCount)!.Value
                    })
                    .ToList();

                if (markerLabelBarcodeVariants.Count == 0)
                {
                    return;
                }

                await _productionDoorStickerLabelService.PrintMarkerLabelByBarcodeVariants(markerLabelBarcodeVariants, needsPrice);
            }
            else
            {
                var dataSources = await _reportDataSourceService.CreateProductionAssemblyLabelsDataSources([.. printItemIds]);

                List<ProductionAssemblyLabelDataSourceRow> outlineLabelDataSources = [];
                foreach (var item in printItems)
                {
                    // A matching row gets the screen row's barcode written onto it before being
                    // repeated; rows with no resolvable count are skipped.
                    var dataSource = dataSources.FirstOrDefault(x => x.Id == item.Id);

                    if (dataSource is not null)
                    {
                        var labelsCount = item.LabelsCount ?? LabelsCount;

                        if (labelsCount.HasValue)
                        {
                            dataSource.Barcode = item.Barcode;
                            outlineLabelDataSources.AddRange(Enumerable.Repeat(dataSource, labelsCount.Value));
                        }
                    }
                }

                if (outlineLabelDataSources.Count == 0)
                {
                    return;
                }

                // needsPrice chooses the report, OutlineLabelReport when true and
                // PrinerexLabelReport when false; both get the same rows.
                if (needsPrice)
                {
                    var outlineLabelReportModel = new OutlineLabelReport
                    {
                        DataSource = outlineLabelDataSources
                    };
                    PrintHelper.ShowPrintPreview(null, outlineLabelReportModel);
                }
                else
                {
                    var prinerexLabelReportModel = new PrinerexLabelReport
                    {
                        DataSource = outlineLabelDataSources
                    };

                    PrintHelper.ShowPrintPreview(null, prinerexLabelReportModel);
                }
            }
        }

        async Task<bool> SearchWarehouses(SearchFilterModel filter)
        {
            var items = await _warehouseService.Search(filter.GetNameFilter());
            // A Skip of 0 starts a new search and replaces the list, while a later page is
            // appended; the return value says whether this page brought any warehouses.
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

        async Task UpdateItemsRates()
        {
            // With no warehouse selected there is no lookup, and rows keep their current rates.
            if (_selectedWarehouse is null)
            {
                return;
            }

            // Rates are looked up by barcode at the selected warehouse. A row whose barcode has no
            // match gets a null rate, and when barcodes are duplicated the first match wins.
            var barcodes = ToModel(await _itemService.GetPartsByBarcodes([.. ItemsList.Select(x => x.Barcode)], _selectedWarehouse.Id));
            foreach (var item in ItemsList)
            {
                item.Rate = barcodes.FirstOrDefault(x => x.Barcode == item.Barcode)?.Rate;
            }
            // Rows are updated in place, so the list change is raised to refresh the bound view.
            RaisePropertyChanged(nameof(ItemsList));
        }

        void UpdateLabelsCount()
        {
            // Only selected rows take the new count; unselected rows keep their own.
            var selectedPrintItems = ItemsList.Where(x => x.Selected).ToList();
            foreach (var item in selectedPrintItems)
            {
                item.LabelsCount = LabelsCount;
                RaisePropertyChanged(nameof(LabelsCount));
            }
        }

        void OpenItemQuickView(long? itemId)
        {
            // A null id is ignored and the panel is not opened.
            if (!itemId.HasValue)
            {
                return;
            }

            ItemQuickViewDetailedPanel.Show(itemId);
        }
    }
}
