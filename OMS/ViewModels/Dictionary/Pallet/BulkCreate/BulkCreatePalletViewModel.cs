/*
 * Creates a batch of new pallets in one dialog. Qty sets how many row view models Pallets holds,
 * each row carries its own warehouse and location, and setting the dialog-level Warehouse pushes
 * that warehouse to every row. Initialization reads company settings and the outbound handling
 * unit flag, applies an optional preset warehouse and location, falls back to the user's default
 * warehouse, and sets Qty last, which creates the rows. GenerateNumbersAsync fills row names from
 * a number service or from the warehouse's external list. Save stamps package and type on each
 * row, bulk-saves them, broadcasts the first saved pallet and closes the window with the saved
 * list.
 */
using System.Linq.Expressions;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MoreLinq;
using OMS.Attributes;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Pallet;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.Pallet;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Warehouse;
using OMS.Reports.Client.Services;
using OMS.Shared.Common.Enums.FreightPacking;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Managers;
using OMS.Shared.Common.Managers.OutboundHandlingUnit;
using OMS.Shared.Common.Providers;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.View.Core.UserControls.Base;

namespace OMS.ViewModels.Dictionary.Pallet.BulkCreate
{
    public class BulkCreatePalletViewModel : EditViewModel
    {
        private readonly Remote.Services.Dictionaries.PalletService _palletService;
        private readonly LabelPrintProvider _labelPrintProvider;
        private readonly Remote.Services.Dictionaries.WarehouseService _warehouseService;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly Remote.Services.InventoryLocationService _inventoryLocationService;
        /// <summary>
        /// Subtype passed to the outbound handling unit numberer. It is null outside that context,
        /// and GenerateNumbersAsync then falls back to 15.
        /// </summary>
        private int? _numberSubType;
        /// <summary>
        /// Read from the view parameters on both initialize and refresh, and it decides which
        /// number service GenerateNumbersAsync uses.
        /// </summary>
        private bool _isOutboundHandlingUnitContext;
        private int _qty;
        private ObservableRangeCollection<BulkCreatePalletItemViewModel> _pallets;
        private ObservableRangeCollection<WarehouseDto> _warehouses;
        private WarehouseDto _warehouse;
        private bool _selectedAll;

        public BulkCreatePalletViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            Remote.Services.Dictionaries.PalletService palletService,
            Remote.Services.Dictionaries.WarehouseService warehouseService,
            CompanySettingsProvider companySettingsProvider,
            Remote.Services.InventoryLocationService inventoryLocationService,
            LabelPrintProvider labelPrintProvider)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _palletService = palletService;
            _warehouseService = warehouseService;
            _companySettingsProvider = companySettingsProvider;
            _inventoryLocationService = inventoryLocationService;
            _labelPrintProvider = labelPrintProvider;

            _pallets = new ObservableRangeCollection<BulkCreatePalletItemViewModel>();
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() =>
            SearchWarehouseByNameCommand, SearchWarehousesAsync);

        public SimpleAsyncDelegateCommand GenerateNumbersCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() =>
            GenerateNumbersCommand, GenerateNumbersAsync);

        public DelegateCommand RemoveItemCommand => GetCommand<DelegateCommand, BulkCreatePalletItemViewModel>(() =>
            RemoveItemCommand, RemoveItem);

        public ObservableRangeCollection<WarehouseDto> Warehouses
        {
            get => _warehouses;
            set
            {
                _warehouses = value;
                RaisePropertyChanged(() => Warehouses, false, true);
            }
        }

        public int Qty
        {
            get => _qty;
            set
            {
                _qty = value;
                RaisePropertyChanged(() => Qty, false, true);
                // Row creation or removal starts here without being awaited, so the setter returns
                // before new rows exist.
                _ = QtyChangedAsync();
            }
        }

        public bool ShowPalletPrefixFromStore { get; set; }

        public WarehouseDto Warehouse
        {
            get => _warehouse;
            set
            {
                _warehouse = value;
                RaisePropertyChanged(() => Warehouse, false, true);
                // Overwrites the warehouse on every existing row, including rows whose warehouse
                // was changed individually.
                BulkSetWarehouseInternal(value);
            }
        }

        public InventoryLocationListDto InventoryLocation { get; set; }

        public ObservableRangeCollection<BulkCreatePalletItemViewModel> Pallets => _pallets;

        public bool SelectedAll
        {
            get => _selectedAll;
            set
            {
                _selectedAll = value;
                // Pushes the header check state down to each row.
                Pallets.ForEach(pallet => pallet.SetSelection(value));
                RaisePropertyChanged(() => SelectedAll, false, true);
            }
        }

        public void CheckSelection()
        {
            // Sets the field directly rather than the SelectedAll setter, which would push the
            // value back to every row. An empty Pallets list gives true.
            _selectedAll = Pallets.All(x => x.Selected);
            RaisePropertyChanged(() => SelectedAll, false, true);
        }

        public void BulkSetWarehouse(BulkCreatePalletItemViewModel current, WarehouseDto warehouse)
        {
            // Copies a change made on one selected row to the other selected rows. The current row
            // is skipped because it already holds the value, and unselected rows are untouched.
            Pallets.Where(pallet => pallet.Selected && !pallet.Equals(current)).ForEach(pallet =>
            {
                pallet.SetWarehouse(warehouse);
            });
        }

        /// <summary>
        /// Works the same way as BulkSetWarehouse, but for the inventory location.
        /// </summary>
        public void BulkSetLocation(BulkCreatePalletItemViewModel current, InventoryLocationListDto inventoryLocation)
        {
            Pallets.Where(pallet => pallet.Selected && !pallet.Equals(current)).ForEach(pallet =>
            {
                pallet.SetLocation(inventoryLocation);
            });
        }

        protected override void InitViewParamsInternal()
        {
            base.InitViewParamsInternal();
            _isOutboundHandlingUnitContext = ViewParams.Get<bool>("IsOutboundHandlingUnitContext");
        }

        protected override async Task RefreshViewParamsInternal()
        {
            await base.RefreshViewParamsInternal();

            // The flag is read again on refresh and the subtype is reapplied, because the flag can
            // differ between opens of the view.
            _isOutboundHandlingUnitContext = ViewParams.Get<bool>("IsOutboundHandlingUnitContext");
            await ApplyOutboundHandlingUnitContext();
        }

        private async Task ApplyOutboundHandlingUnitContext()
        {
            // Clearing the subtype here means a refresh that leaves the context does not keep a
            // stale value.
            if (!_isOutboundHandlingUnitContext)
            {
                _numberSubType = null;
                return;
            }

            var settings = await _companySettingsProvider.Get();
            // The company's outbound handling unit type selects the terms that supply the subtype.
            var terms = OutboundHandlingUnitTerms.For(settings.OutboundHandlingUnitType);
            _numberSubType = terms.NumberSubType;
        }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            var settings = await _companySettingsProvider.Get();
            ShowPalletPrefixFromStore = settings.ShowPalletPrefixFromStore;
            await ApplyOutboundHandlingUnitContext();

            // A preset warehouse is applied before Qty is set, so the rows created later pick it
            // up.
            if (ViewParams.HasValue<long>("WarehouseId"))
            {
                var warehouseId = ViewParams.Get<long>("WarehouseId");
                Warehouse = await _warehouseService.Get(warehouseId);
            }

            if (ViewParams.HasValue<long>("InventoryLocationId"))
            {
                var inventoryLocationId = ViewParams.Get<long>("InventoryLocationId");

                var inventoryLocation = await _inventoryLocationService.Get(inventoryLocationId);

                // Converts the fetched location into the list form held by InventoryLocation. Only
                // the fields shown are copied.
                var model = new InventoryLocationListDto
                {
                    Id = inventoryLocation.Id,
                    Name = inventoryLocation.Name,
                    WarehouseId = inventoryLocation.Warehouse.Id.Value,
                    LocationType = inventoryLocation.LocationType,
                    IsDefaultPickLocation = inventoryLocation.IsDefaultPickLocation,
                    IsDefaultReceiveLocation = inventoryLocation.IsDefaultReceiveLocation,
                    IsInactive = inventoryLocation.IsInactive
                };

                InventoryLocation = model;
            }

            // Falls back to the user's default warehouse only when no WarehouseId parameter was
            // given.
            if (Warehouse == null)
            {
                var warehouse = await _warehouseService.GetDefaultByUser();
                Warehouse = warehouse;
            }

            // Qty is set last so that QtyChangedAsync creates rows with the chosen warehouse. A
            // PalletsCount of 5 gives five rows, and without the parameter there is one.
            if (ViewParams.HasValue<int>("PalletsCount"))
            {
                Qty = ViewParams.Get<int>("PalletsCount");
            }
            else
            {
                Qty = 1;
            }

            return true;
        }

        protected override async Task<bool> Save(BaseChildControl window)
        {
            var savedPallets = await SaveInternalAsync();
            // Saved list models are mapped to PalletDto, with warehouse and location stubs that
            // hold only an id and a name.
            var savedIds = savedPallets.Select(x => new PalletDto
            {
                Id = x.Id,
                Name = x.Name,
                Barcode = x.Barcode,
                WarehouseId = x.WarehouseId,
                Warehouse = new WarehouseDto
                {
                    Id = x.WarehouseId,
                    Name = x.WarehouseName
                },
                InventoryLocationId = x.InventoryLocationId,
                InventoryLocation = new InventoryLocationListDto
                {
                    Id = x.InventoryLocationId,
                    Name = x.InventoryLocationName
                },
            }).ToList();

            // Only the first saved pallet is broadcast, and it is null if nothing was saved.
            Messenger.Send(EventMessageTypes.PalletAdded, savedIds.FirstOrDefault());
            // The window result carries the full saved list models, not the mapped DTOs.
            NavigationManager.CloseWindow(window, new OMS.View.Core.Models.CloseParameter { IsCancel = false, Result = savedPallets });

            return true;
        }

        protected override bool CanSave(BaseChildControl window)
        {
            // Saving is enabled only when the base allows it, at least one row exists and no row
            // has errors.
            if (base.CanSave(window) && Pallets.Count > 0)
                return Pallets.All(x => !x.HasErrors);
            return false;
        }

        /// <summary>
        /// Runs the same save, broadcast and close sequence as Save.
        /// </summary>
        private async Task<bool> SaveAndPrintAsync(BaseChildControl window)
        {
            var savedPallets = await SaveInternalAsync();
            var savedIds = savedPallets.Select(x => new PalletDto
            {
                Id = x.Id,
                Name = x.Name,
                Barcode = x.Barcode,
                WarehouseId = x.WarehouseId,
                Warehouse = new WarehouseDto
                {
                    Id = x.WarehouseId,
                    Name = x.WarehouseName
                },
                InventoryLocationId = x.InventoryLocationId,
                InventoryLocation = new InventoryLocationListDto
                {
                    Id = x.InventoryLocationId,
                    Name = x.InventoryLocationName
                },
            }).ToList();

            Messenger.Send(EventMessageTypes.PalletAdded, savedIds.FirstOrDefault());
            NavigationManager.CloseWindow(window, new OMS.View.Core.Models.CloseParameter { IsCancel = false, Result = savedPallets });

            return true;
        }

        private async Task<IList<PalletListModel>> SaveInternalAsync()
        {
            var settings = await _companySettingsProvider.Get();

            // Just before saving, every row model gets the company's default pallet package item
            // and the Pallet type, replacing what it held.
            Pallets.ForEach(x =>
            {
                x.Model.Package = settings.DefaultPalletPackageItem;
                x.Model.Type = FreightPackingType.Pallet;
            });

            var pallets = Pallets.Select(x => x.Model).ToList();
            return await _palletService.BulkSaveAsync(pallets);
        }

        private async Task<bool> SearchWarehousesAsync(SearchFilterModel filter)
        {
            // Results are requested page by page, and the filter supplies the name criterion.
            var items = (await _warehouseService.Search(filter.GetNameFilter())).ToArray();

            // Skip 0 starts a new search and replaces the list, while later pages are appended.
            // The method returns true when the page had any items.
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

        private async Task QtyChangedAsync()
        {
            // Rows are added or removed to match Qty. With three rows, Qty 5 creates two more and
            // Qty 1 removes the rows at indexes 1 and 2. When Qty equals the count,
            // RemovePallets(n, n) removes nothing.
            if (Qty > Pallets.Count)
            {
                var qty = Qty - Pallets.Count;
                await CreatePalletsAsync(qty);
            }
            else
            {
                RemovePallets(Qty, Pallets.Count);
            }
        }

        private async Task CreatePalletsAsync(int qty)
        {
            var palletVms = new List<BulkCreatePalletItemViewModel>();

            for (var i = 0; i < qty; i++)
            {
                // Each row takes its warehouse before it is initialized, so the initialization
                // loads the warehouse's default location. The rows are added in one range so the
                // grid refreshes once.
                var vm = DependencyLocatorBase.Resolve<BulkCreatePalletItemViewModel>();
                vm.ParentViewModel = this;
                vm.Model = new PalletDto();
                vm.SetWarehouse(Warehouse);
                await vm.Initialize();
                palletVms.Add(vm);
            }

            // Take trims the batch against the count at the time of adding, so rows added or a Qty
            // lowered while initialization was awaited cannot overshoot. For example, four rows
            // built when Qty is now 2 and one row exists adds just one row. A negative difference
            // adds none.
            Pallets.AddRange(palletVms.Take(Qty - Pallets.Count).ToList());
        }

        private void RemovePallets(int indexFrom, int indexTo)
        {
            // A negative Qty removes no rows.
            if (indexFrom < 0)
                return;

            // Rows are collected first and removed afterwards, so removing does not shift the
            // indexes still being read.
            var pallets = new List<BulkCreatePalletItemViewModel>();

            for (var i = indexFrom; i < indexTo; i++)
            {
                pallets.Add(Pallets[i]);
            }

            foreach (var pallet in pallets)
            {
                Pallets.Remove(pallet);
            }
        }

        private void BulkSetWarehouseInternal(WarehouseDto warehouse)
        {
            Pallets.ForEach(x => x.SetWarehouse(warehouse));
        }

        private async Task GenerateNumbersAsync()
        {
            // With System numbering, the service returns numbers that are assigned to rows in
            // order. Rows beyond the returned count keep their names.
            if (Warehouse.Settings.NumberingType == WarehouseSettingsType.System)
            {
                IList<string> result;

                if (_isOutboundHandlingUnitContext)
                {
                    // The shared numberer comes from the local singleton provider. If it is
                    // absent, an error is shown and every name stays unchanged.
                    var hasOutboundHandlingUnitNumberService = ObjectResolver.Resolve<LocalSingletonProvider>().Instance<IOutboundHandlingUnitNumberService>();
                    if (hasOutboundHandlingUnitNumberService == null)
                    {
                        DialogManager.ShowErrorMessageBox(this, "Outbound HU shared numberer is unavailable. No numbers were generated.");
                        return;
                    }

                    // When no subtype was applied, 15 is passed.
                    result = await hasOutboundHandlingUnitNumberService.Next(Pallets.Count, _numberSubType ?? 15);
                }
                else
                {
                    // Outside the handling unit context, the schedule number service supplies one
                    // number per row.
                    result = await ObjectResolver
                        .Resolve<IScheduleNumberService>()
                        .Next(Pallets.Count);
                }

                for (var i = 0; i < result.Count; i++)
                    Pallets[i].Model.Name = result[i];
            }
            else
            {
                // Any numbering type other than System or External, or an empty external list,
                // leaves names unchanged.
                if (Warehouse.Settings.NumberingType == WarehouseSettingsType.External &&
                    Warehouse.Settings.ExternalNumbersList.Count > 0)
                {
                    // Indexes into the external list by row position. Rows beyond the end of the
                    // list keep their current names.
                    for (int i = 0; i < Math.Min(Pallets.Count, Warehouse.Settings.ExternalNumbersList.Count); i++)
                        Pallets[i].Model.Name = Warehouse.Settings.ExternalNumbersList[i];
                }
            }
        }

        private void RemoveItem(BulkCreatePalletItemViewModel item)
        {
            // A null command parameter is ignored.
            if (item == null)
                return;

            Pallets.Remove(item);
        }
    }
}
