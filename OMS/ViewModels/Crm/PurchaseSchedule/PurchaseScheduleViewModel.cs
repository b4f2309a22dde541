/*
 * Runs the purchase schedule list, one row per brand. It holds the filter inputs: date ranges for
 * PO send, PO arrival and next cut-off, one vendor and several brands. ApplySearchParams copies
 * these into PurchaseScheduleFilterModel before each search, and the results are mapped to
 * PurchaseScheduleItemViewModel rows. It owns a BrandSettingsPanelViewModel: the constructor sets
 * itself as the panel's parent, Initialize starts the panel before the list, and DestroyInternal
 * tears the panel down. After the panel saves, it calls ApplyNextCutOfDate back on this list. The
 * vendor picker loads vendors page by page through SearchVendorsByNameCommand.
 */
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MoreLinq;
using OMS.Models.Shared.BrandSettings;
using OMS.Models.Shared.Crm.Brand.PurchaseSchedule;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Vendor;
using OMS.Remote.Services;
using OMS.Remote.Services.Crm;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Crm.PurchaseSchedule.DetailedPanels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.DateRange;

namespace OMS.ViewModels.Crm.PurchaseSchedule;

public partial class PurchaseScheduleViewModel : ListViewModel<PurchaseScheduleItemDto, PurchaseScheduleFilterModel, PurchaseScheduleItemViewModel>
{
	private readonly BrandService _brandService;
	private readonly VendorService _vendorService;

	public PurchaseScheduleViewModel(ViewParams viewParams,
		PurchaseScheduleService service,
		NavigationManager navigationManager,
		Messenger messenger,
		BrandSettingsPanelViewModel brandSettingsPanelViewModel,
		BrandService brandService,
		VendorService vendorService) : base(viewParams, service, navigationManager, messenger)
	{
		BrandSettingsPanelViewModel = brandSettingsPanelViewModel;
		_brandService = brandService;
		_vendorService = vendorService;

		// The panel needs this link so its Save can call ApplyNextCutOfDate on this list.
		BrandSettingsPanelViewModel.ParentViewModel = this;
	}

	/// <summary>
	/// The command parameter is the clicked row.
	/// </summary>
	public DelegateCommand OpenBrandSettingsCommand => GetCommand<PurchaseScheduleItemViewModel>(() => OpenBrandSettingsCommand, OpenBrandSettings);

	public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand => GetAsyncCommand<SearchFilterModel>(() => SearchVendorsByNameCommand, SearchVendorByName);

	public BrandSettingsPanelViewModel BrandSettingsPanelViewModel { get; set; }
	public ObservableCollection<BrandDto> Brands
	{
		get => _brands;
		set
		{
			_brands = value;
			RaisePropertyChanged(nameof(Brands));
		}
	}

	private ObservableCollection<BrandDto> _brands;
	/// <summary>
	/// There is no setter; ClearFilter replaces the backing field, and ApplySearchParams tolerates
	/// a null value through the null-conditional operator.
	/// </summary>
	public ObservableCollection<BrandDto> SelectedBrands => _selectedBrands;


	private ObservableCollection<BrandDto> _selectedBrands;
	public ObservableRangeCollection<VendorListDto> Vendors
	{
		get => _vendors;
		set
		{
			_vendors = value;
			RaisePropertyChanged(nameof(Vendors));
		}
	}

	private ObservableRangeCollection<VendorListDto> _vendors;
	public VendorListDto SelectedVendor { get => _selectedVendor; set { _selectedVendor = value; RaisePropertyChanged(nameof(SelectedVendor)); } }

	private VendorListDto _selectedVendor;

	/// <summary>
	/// The three date ranges are get-only and are replaced wholesale in ClearFilter.
	/// </summary>
	public DateRange PoSendDateRange => _poSendDateRange;
	private DateRange _poSendDateRange;

	public DateRange PoArrivalDateRange => _poArrivalDateRange;
	private DateRange _poArrivalDateRange;

	public DateRange NextCutOfDateRange => _nextCutOfDateRange;
	private DateRange _nextCutOfDateRange;

	/// <summary>
	/// Called by the settings panel after a save, so the grid shows the new date without running
	/// the search again. Every row whose Id equals the brand id is updated.
	/// </summary>
	/// <summary>
	/// Opens the cut-off settings panel for the brand of the row (a row's Id is its brand id).
	/// </summary>
	private void OpenBrandSettings(PurchaseScheduleItemViewModel item)
	{
		// The row's Id is passed as the panel's data, and the panel's InitData turns it into the
		// brand id with Convert.ToInt64.
		BrandSettingsPanelViewModel.Show(item.Id);
	}

	public void ApplyNextCutOfDate(long brandId, DateTime? nextCutOfDate)
	{
		// Every row whose Id equals brandId is updated, and no row changes when none match.
		// ForEach here comes from MoreLinq.
		Items.Where(x => x.Id == brandId).ForEach(x => x.NextCutOfDate = nextCutOfDate);
	}

	protected override async Task<bool> InitializeInternal()
	{
		await base.InitializeInternal();

		// The full brand list is loaded once at initialization to fill the brand filter.
		var brands = await _brandService.GetAll();
		Brands = new ObservableCollection<BrandDto>(brands);

		return true;
	}

	protected override void ApplySearchParams()
	{
		// The base parameters are applied first, then the fields below are set on the same Filter.
		base.ApplySearchParams();

		// A null range leaves both bounds null. A range cleared by ClearFilter gives the same
		// result through its null start and end.
		Filter.PoArrivalDateFrom = PoArrivalDateRange?.StartDate;
		Filter.PoArrivalDateTo = PoArrivalDateRange?.EndDate;

		Filter.PoSendDateFrom = PoSendDateRange?.StartDate;
		Filter.PoSendDateTo = PoSendDateRange?.EndDate;

		Filter.NextCutOfDateFrom = NextCutOfDateRange?.StartDate;
		Filter.NextCutOfDateTo = NextCutOfDateRange?.EndDate;

		Filter.VendorId = SelectedVendor?.Id;

		// Brands without an Id are skipped. A null selection gives a null BrandIds, while an empty
		// selection gives an empty list.
		Filter.BrandIds = SelectedBrands?.Where(x => x.Id.HasValue)
			.Select(x => x.Id!.Value)
			.ToList();
	}

	public override async Task Initialize()
	{
		// The panel is initialized before the list's own initialization, which loads brands.
		await BrandSettingsPanelViewModel.Initialize();
		await base.Initialize();
	}

	protected override async Task ClearFilter()
	{
		// The backing fields are replaced directly, with a change notice for each. A range of two
		// nulls clears both bounds.
		_poArrivalDateRange = new(null, null);
		RaisePropertyChanged(nameof(PoArrivalDateRange));

		_poSendDateRange = new(null, null);
		RaisePropertyChanged(nameof(PoSendDateRange));

		_nextCutOfDateRange = new(null, null);
		RaisePropertyChanged(nameof(NextCutOfDateRange));

		_selectedVendor = default;
		RaisePropertyChanged(nameof(SelectedVendor));

		_selectedBrands = new();
		RaisePropertyChanged(nameof(SelectedBrands));

		// After the inputs are reset, a new search runs with the emptied filter.
		await Search();
	}

	protected override IEnumerable<PurchaseScheduleItemViewModel> MapSearchResultToItems(IEnumerable<PurchaseScheduleItemDto> items)
	{
		// Select is lazy, so a new row view model is resolved for each DTO only when the result is
		// enumerated.
		return items.Select(x =>
		{
			var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<PurchaseScheduleItemViewModel>();
			viewModel.Model = x;

			return viewModel;
		});
	}

	private async Task<bool> SearchVendorByName(SearchFilterModel filter)
	{
		// The picker's Search text goes into VendorFilter.Name, paging and ordering pass through
		// unchanged, and ActiveState is set to NoMatter.
		var vendors = (await _vendorService.Search(new VendorFilter
		{
			OrderBy = filter.OrderBy,
			OrderDirection = filter.OrderDirection,
			Query = filter.Query,
			Skip = filter.Skip,
			Take = filter.Take,
			Name = filter.Search,
			ActiveState = ActiveState.NoMatter
		})).ToList();

		// Skip 0 means the first page, so the list is replaced. Later pages are appended; for
		// example, with Take 20, Skip 0 replaces and Skip 20 adds the next twenty.
		if (filter.Skip == 0)
		{
			Vendors = new ObservableRangeCollection<VendorListDto>(vendors);
		}
		else
		{
			Vendors.AddRange(vendors);
		}

		// The result is false when the page came back empty.
		return vendors.Any();
	}

	protected override void DestroyInternal()
	{
		base.DestroyInternal();

		// The panel is destroyed once and the property is set to null, so a second call skips this
		// block.
		if (BrandSettingsPanelViewModel is not null)
		{
			BrandSettingsPanelViewModel.Destroy();
			BrandSettingsPanelViewModel = null;
		}
	}
}
