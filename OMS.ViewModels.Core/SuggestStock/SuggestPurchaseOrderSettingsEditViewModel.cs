/*
 * Edit-panel view model for the settings used to suggest purchase orders. Most properties read and
 * write straight through to Model via the model-aware SetProperty overload; the rest is panel
 * state such as the lookup lists and the visibility flag. Commands page through vendor and
 * warehouse searches, load destination warehouses without the preferred source, and create a
 * vendor through a dialog. Save hands the whole Model to a weakly held parent consumer via Apply,
 * and Cancel only hides the panel. Picking a preferred source location strips it from the
 * destination selection and the warehouse list, so source and destination stay distinct.
 */
using System;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Models.Shared.Enums;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.DateRange;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Shared.Common;
using System.Collections.Generic;
using System.Linq;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;

namespace OMS.ViewModels.Core.SuggestStock
{
    public class SuggestPurchaseOrderSettingsEditViewModel : DetailedPanelViewModel<SuggestPurchaseOrderSettingsModel>
    {
        #region [Rivate READ...]

        /// <summary>
        /// Services for vendor and warehouse lookups, plus the explorer that opens the vendor edit
        /// dialog in AddNewVendor.
        /// </summary>
        private readonly VendorService _vendorService;
        private readonly INavigationExplorer _navigationExplorer;
        private readonly WarehouseService _warehousesService;

        #endregion

        public SuggestPurchaseOrderSettingsEditViewModel(IValidationManager validationManager, ViewParams viewParams,
            NavigationManager navigationManager, Messenger messenger, VendorService vendorService,
            INavigationExplorer navigationExplorer, WarehouseService warehousesService)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _vendorService = vendorService;
            _navigationExplorer = navigationExplorer;
            _warehousesService = warehousesService;
            // Starts as an empty, non-null collection so the required-rule check and the Remove in
            // PrefferedLocationFrom have a list to work on; Model may not exist yet, which is why
            // the setter guards Model before copying.
            SelectedWarehousesTo = new ObservableRangeCollection<NameDto>();
        }

        #region [Public Commands...]

        /// <summary>
        /// Each command is built through GetAsyncCommand with its own property expression; the two
        /// search commands take a SearchFilterModel whose Skip value decides whether results
        /// replace or extend the list.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand =>
            GetAsyncCommand(() => SearchVendorsByNameCommand, SearchVendorsByName);

        public AsyncDelegateCommand<SearchFilterModel> SearchWarehousesByNameCommand =>
            GetAsyncCommand(() => SearchWarehousesByNameCommand, SearchWarehousesByName);

        public SimpleAsyncDelegateCommand LoadWarehousesToCommand =>
            GetAsyncCommand(() => LoadWarehousesToCommand, LoadWarehousesTo);

        public AsyncDelegateCommand<string> AddNewVendorCommand =>
            GetAsyncCommand(() => AddNewVendorCommand, AddNewVendor);

        #endregion

        #region [Public Properties...]

        private bool _isSuggestPurchaseOrderSettingsVisible;

        public bool IsSuggestPurchaseOrderSettingsVisible
        {
            get => _isSuggestPurchaseOrderSettingsVisible;
            set => SetProperty(() => IsSuggestPurchaseOrderSettingsVisible, ref _isSuggestPurchaseOrderSettingsVisible, value);
        }

        /// <summary>
        /// Held through WeakReferenceEx; the getter yields null when no parent was set, and Save
        /// then skips Apply.
        /// </summary>
        private WeakReferenceEx<ISuggestPurchaseOrderSettingsConsumer> _parentViewModel;
        
        public ISuggestPurchaseOrderSettingsConsumer ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<ISuggestPurchaseOrderSettingsConsumer>(value);
        }

        public bool SelectedLocationToNotRequired { get; set; } = true;

        public VendorListDto SelectedVendor
        {
            get => Model.Vendor;
            set => SetProperty(() => SelectedVendor, () => Model.Vendor, Model, value);
        }

        private ObservableRangeCollection<VendorListDto> _vendors;

        public ObservableRangeCollection<VendorListDto> Vendors
        {
            get => _vendors;
            set => SetProperty(() => Vendors, ref _vendors, value);
        }

        private ObservableRangeCollection<NameDto> _warehouses;

        public ObservableRangeCollection<NameDto> Warehouses
        {
            get => _warehouses;
            set => SetProperty(() => Warehouses, ref _warehouses, value);
        }

        private ObservableRangeCollection<NameDto> _warehousesTo;

        public ObservableRangeCollection<NameDto> WarehousesTo
        {
            get => _warehousesTo;
            set => SetProperty(() => WarehousesTo, ref _warehousesTo, value);
        }

        private ObservableRangeCollection<NameDto> _selectedWarehousesTo;

        /// <summary>
        /// The rule runs ValidateSelectedWarehousesTo, which fails on a null or empty collection;
        /// ValidateNullValue makes the null case count too.
        /// </summary>
        [ActionRule(Action = "ValidateSelectedWarehousesTo", ErrorMessageCode = "v_RequiredMessage", ValidateNullValue = true)]
        public ObservableRangeCollection<NameDto> SelectedWarehousesTo
        {
            get => _selectedWarehousesTo;
            set
            {
                // Only a changed, non-null value is copied into Model.SelectedLocationsTo, as an
                // array snapshot; later in-place edits to the collection are not seen by Model
                // unless copied again, which PrefferedLocationFrom does.
                if (SetProperty(() => SelectedWarehousesTo, ref _selectedWarehousesTo, value) && value != null)
                {
                    if (Model != null)
                        Model.SelectedLocationsTo = _selectedWarehousesTo?.ToArray();

                    ValidateSelectedWarehousesTo();
                }
            }
        }

        public NameDto PrefferedLocationFrom
        {
            get => Model.PreferredLocationFrom;
            set
            {
                // Example: choosing warehouse Id 5 as source removes Id 5 from
                // SelectedWarehousesTo, re-copies the array to Model, and removes Id 5 from the
                // Warehouses search list. WarehousesTo is not filtered here; it is filtered only
                // when it is loaded.
                if (SetProperty(() => PrefferedLocationFrom, () => Model.PreferredLocationFrom, Model, value)
                    && value != null)
                {
                    var sel = SelectedWarehousesTo
                        ?.FirstOrDefault(c => c.Id == value.Id);
                    if (sel != null)
                    {
                        SelectedWarehousesTo.Remove(sel);
                        Model.SelectedLocationsTo = SelectedWarehousesTo.ToArray();
                    }

                    var wtoSel = Warehouses
                        ?.FirstOrDefault(c => c.Id == value.Id);
                    if (wtoSel != null)
                        Warehouses.Remove(wtoSel);
                }
            }
        }

        /// <summary>
        /// Each preset spans from today to the same date n months ahead, rounded to whole days; on
        /// 31 January, AddMonths(1) lands on the last day of February, giving 28 or 29 days. The
        /// values are fixed when the view model is built.
        /// </summary>
        private IList<CustomDateRangePreset> _forecastDateRangePresets = new List<CustomDateRangePreset>
        {
            new CustomDateRangePreset(0, (int)Math.Round((DateTime.Now.AddMonths(1) - DateTime.Now).TotalDays), "Next month"),
            new CustomDateRangePreset(0, (int)Math.Round((DateTime.Now.AddMonths(2) - DateTime.Now).TotalDays), "Next 2 month"),
            new CustomDateRangePreset(0, (int)Math.Round((DateTime.Now.AddMonths(3) - DateTime.Now).TotalDays), "Next 3 month")
        };

        public IList<CustomDateRangePreset> ForecastDateRangePresets
        {
            get => _forecastDateRangePresets;
            set => SetProperty(() => ForecastDateRangePresets, ref _forecastDateRangePresets, value);
        }

        [RequiredDateRangeRule(FullRequired = true)]
        public DateRange ForecastDateRange
        {
            get => Model.ForecastDateRange;
            set => SetProperty(() => ForecastDateRange, () => Model.ForecastDateRange, Model, value);
        }

        public SuggestPurchaseOrderSplitDateRanges SplitDateRange
        {
            get => Model.SplitDateRange;
            set => SetProperty(() => SplitDateRange, () => Model.SplitDateRange, Model, value);
        }

        public int? LeadDays
        {
            get => Model.LeadTime;
            set => SetProperty(() => LeadDays, () => Model.LeadTime, Model, value);
        }

        private bool _isSalesBasedUponDays = true;

        public bool IsSalesBasedUponDays
        {
            get => _isSalesBasedUponDays;
            set
            {
                // Switching mode drops the chosen sales range and revalidates both sales ranges,
                // so errors shown match the new mode.
                if (SetProperty(() => IsSalesBasedUponDays, ref _isSalesBasedUponDays, value))
                {
                    SalesDateRange = null;
                    Validate(() => SalesDateRange);
                    Validate(() => SalesDate2Range);
                }
            }
        }

        /// <summary>
        /// Offsets are negative, so every preset lies in the past; for example -60 to -30 is
        /// labelled "30 - 60".
        /// </summary>
        private IList<CustomDateRangePreset> _salesDateRangePresets = new List<CustomDateRangePreset>
        {
            new CustomDateRangePreset(-7, -1, "1 - 7"),
            new CustomDateRangePreset(-30, -1, "1 - 30"),
            new CustomDateRangePreset(-60, -30, "30 - 60"),
            new CustomDateRangePreset(-90, -60, "60 - 90"),
            new CustomDateRangePreset(-120, -1, "1 - 120"),
            new CustomDateRangePreset(-180, -1, "1 - 180")
        };

        public IList<CustomDateRangePreset> SalesDateRangePresets
        {
            get => _salesDateRangePresets;
            set => SetProperty(() => SalesDateRangePresets, ref _salesDateRangePresets, value);
        }

        [RequiredDateRangeRule(FullRequired = true)]
        public DateRange SalesDateRange
        {
            get => Model.SalesDateRange;
            set => SetProperty(() => SalesDateRange, () => Model.SalesDateRange, Model, value);
        }

        public DateRange SalesDate2Range
        {
            get => Model.SalesDate2Range;
            set => SetProperty(() => SalesDate2Range, () => Model.SalesDate2Range, Model, value);
        }

        public bool CalculateIncludeProcessSaleOrder
        {
            get => Model.CalculateProcessSaleOrder;
            set => SetProperty(() => CalculateIncludeProcessSaleOrder, () => Model.CalculateProcessSaleOrder, Model, value);
        }

        [NumericRangeRule(Order = 0, MinValue = 0, MaxValue = 100, ErrorMessageCode = "m_PercentRange")]
        public decimal? AdditionalPercent
        {
            get => Model.AdditionalPercent;
            set => SetProperty(() => AdditionalPercent, () => Model.AdditionalPercent, Model, value);
        }

        public bool CalculateIncludingSafetyStock
        {
            get => Model.CalculateIncludingSafetyStock;
            set
            {
                // Revalidates the three date ranges after the flag changes, so their rule results
                // are recomputed under the new setting.
                if (SetProperty(() => CalculateIncludingSafetyStock, () => Model.CalculateIncludingSafetyStock, Model, value))
                {
                    Validate(() => ForecastDateRange);
                    Validate(() => SalesDateRange);
                    Validate(() => SalesDate2Range);
                }
            }
        }
        
        public bool ExcludeRequests
        {
            get => Model.ExcludeRequests;
            set => SetProperty(() => ExcludeRequests, () => Model.ExcludeRequests, Model, value);
        }

        /// <summary>
        /// Returns true on every path. A null argument or one without an Id changes nothing.
        /// Otherwise the destination list is loaded on demand if empty, excluding the preferred
        /// source, and the selection becomes just the matching item. Example: if Id 7 is also the
        /// preferred source, it was filtered out, nothing matches, and the old selection stays but
        /// is revalidated.
        /// </summary>
        public async Task<bool> SetWarehouseTo(NameDto nameDto)
        {
            if (nameDto == null || !nameDto.Id.HasValue)
                return true;

            if (WarehousesTo == null || WarehousesTo.Count == 0)
            {
                var warehouses = await _warehousesService.GetAll(true);
                
                //Remove warehouse with the same ID
                var warehousesLine = warehouses.Where(c => c.Id != PrefferedLocationFrom?.Id).ToList();
                WarehousesTo = new ObservableRangeCollection<NameDto>(warehousesLine);
            }

            var selectedWarehouseTo = WarehousesTo.FirstOrDefault(x => x.Id == nameDto.Id);

            if (selectedWarehouseTo != null)
                SelectedWarehousesTo = new ObservableRangeCollection<NameDto>(new List<NameDto> { selectedWarehouseTo });

            Validate(() => SelectedWarehousesTo);

            return true;
        }

        #endregion

        #region [Public Methods...]

        /// <summary>
        /// Nothing is loaded when the panel opens; lists fill through the commands.
        /// </summary>
        protected override Task InitData(object param)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Passes the live Model, not a copy made here, to the parent's Apply.
        /// </summary>
        protected override async Task Save()
        {
            var parent = ParentViewModel;
            if (parent != null)
                await parent.Apply(Model);
        }

        /// <summary>
        /// Only hides the panel; values already written into Model are left as they are.
        /// </summary>
        protected override void Cancel(BaseChildControl window)
        {
            IsSuggestPurchaseOrderSettingsVisible = false;
        }

        #endregion

        #region [Private Method...]

        /// <summary>
        /// Resets to defaults: weekly split, in-process sale orders included, 0 percent extra,
        /// safety stock off. ExcludeRequests, IsSalesBasedUponDays and the destination selection
        /// are not touched here.
        /// </summary>
        protected override void ClearDataInternal()
        {
            SelectedVendor = null;
            LeadDays = null;
            ForecastDateRange = null;
            SplitDateRange = SuggestPurchaseOrderSplitDateRanges.Week;
            SalesDateRange = null;
            SalesDate2Range = null;
            CalculateIncludeProcessSaleOrder = true;
            AdditionalPercent = 0;
            CalculateIncludingSafetyStock = false;
        }

        /// <summary>
        /// Same load as in SetWarehouseTo, but unconditional, so it refreshes the list even when it
        /// already has items.
        /// </summary>
        private async Task LoadWarehousesTo()
        {
            var warehouses = await _warehousesService.GetAll(true);

            //Remove warehouse with the same ID
            var warehousesLine = warehouses.Where(c => c.Id != PrefferedLocationFrom?.Id).ToList();
            WarehousesTo = new ObservableRangeCollection<NameDto>(warehousesLine);
        }

        /// <summary>
        /// Backs the ActionRule on SelectedWarehousesTo: true only when at least one destination is
        /// selected.
        /// </summary>
        private bool ValidateSelectedWarehousesTo()
        {
            if (SelectedWarehousesTo == null || SelectedWarehousesTo.Count == 0)
                return false;

            return true;
        }

        /// <summary>
        /// A first page (Skip 0) replaces Vendors; later pages append to it. The result tells
        /// whether this page returned any rows.
        /// </summary>
        private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
        {
            var vendorsLine = await _vendorService.SearchVendors(VendorBaseFilter.FromNameFilter(filter.GetNameFilter()));

            if (filter.Skip == 0)
                Vendors = new ObservableRangeCollection<VendorListDto>(vendorsLine);
            else
                Vendors.AddRange(vendorsLine);
            return vendorsLine.Any();
        }

        /// <summary>
        /// Same paging rule as the vendor search: Skip 0 replaces Warehouses, later pages append,
        /// and the result reports whether rows came back.
        /// </summary>
        private async Task<bool> SearchWarehousesByName(SearchFilterModel filter)
        {
            var warehouseLine = await _warehousesService.SearchByName(filter.GetNameFilter());

            if (filter.Skip == 0)
                Warehouses = new ObservableRangeCollection<NameDto>(warehouseLine);
            else
                Warehouses.AddRange(warehouseLine);
            return warehouseLine.Any();

        }

        /// <summary>
        /// ViewParams are set before the dialog opens: no Id, the typed name as search text, and
        /// the input flag. The result is read once ShowVendorEditDialog returns, and true is
        /// returned whether or not a vendor was created.
        /// </summary>
        private async Task<bool> AddNewVendor(string vendorName)
        {
            ViewParams["Id"] = null;
            ViewParams["AddNewSearch"] = vendorName;
            ViewParams["InputParameter"] = true;

            var selectedModel = _navigationExplorer.ShowVendorEditDialog().GetOutputResult<OMS.Domain.Models.Vendor.VendorModel>();

            if (selectedModel != null && selectedModel.Id.HasValue)
            {
                // Reloads the vendor by Id so the list holds a VendorListDto from the service
                // rather than the dialog's VendorModel.
                var vendor = await _vendorService.LoadById(selectedModel.Id.Value);
                vendor.PaymentTerm = vendor.PaymentTerm;
                // Vendors is null until a search has run, so it is created here before the new
                // vendor is inserted at the top and selected.
                if (Vendors == null)
                    Vendors = new ObservableRangeCollection<VendorListDto>();
                (Vendors).Insert(0, vendor);
                SelectedVendor = vendor;
            }

            return true;
        }
        #endregion    
    }
}
