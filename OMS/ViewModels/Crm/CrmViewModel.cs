/*
 * Hosts the CRM screen. It loads the lookup lists for the filter panel and holds the filter state.
 * On each search it builds a CrmFilter, hands it to the brand list, then reloads the
 * brand-customers panel. The price sheets, email and brand-customers child view models are
 * initialized in the constructor, while the brand list is initialized in InitializeInternal and
 * then given this as parent. RecheckCutOfDateFilter keeps the cut-of-date toggles consistent and
 * starts a search on every toggle; DestroyInternal destroys each child and clears its reference.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.Locators;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Models.Shared.Dictionaries.Department;
using OMS.Models.Shared.Filter;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.DateRange;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Crm.DetailedPanels;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.Crm;

[OMS.Shared.Common.Attributes.RoleAccess(OMS.Shared.Common.Enums.UserRoles.CrmView)]
public class CrmViewModel : BaseViewModel
{
  /// <summary>
  /// Search acts only when this equals CrmTabMenu.BrandsOverview; for any other value it returns
  /// without loading.
  /// </summary>
  private CrmTabMenu _selectedTabMenu;
  private readonly BrandService _brandService;
  private readonly CategoryService _categoryService;
  private readonly DepartmentService _departmentService;
  private readonly SalesRepresentativeService _salesRepresentativeService;
  /// <summary>
  /// Backing field for BrandsList; Search can replace it from the locator when it is null, and
  /// DestroyInternal sets it to null.
  /// </summary>
  private CrmBrandsListViewModel _crmBrandsListViewModel;

  #region Filter properties

  private ObservableCollection<BrandDto> _brands;
  private ObservableCollection<NameDescriptionDto> _categories;
  private ObservableCollection<NameDto> _departments;
  private bool _onlyInStock;
  private bool _includingIncomingPo;
  private string _description;
  private ObservableCollection<BrandDto> _selectedBrands;
  private ObservableCollection<NameDescriptionDto> _selectedCategories;
  private NameDto _selectedDepartment;
  private ObservableCollection<NameDto> _salesReps;
  private ObservableCollection<NameDto> _selectedSalesReps;

  /// <summary>
  /// The "all dates" option; when true, the individual cut-of-date toggles are forced off. It
  /// starts true after InitializeInternal and after ClearFilter.
  /// </summary>
  private bool _showCutOfDateSelectedAll;
  private bool _showCutOfDateToday;
  private bool _showCutOfDateTomorrow;
  private bool _showCutOfDateWeek;
  private bool _showCutOfDateMonth;
  private bool _showCutOfDateRange;
  private DateRange _cutOfDateRange;

  #endregion


  /// <summary>
  /// Three children are initialized here, and BrandCustomers receives this as parent only after its
  /// Initialize call. The brand list is only stored here; it is initialized later in
  /// InitializeInternal.
  /// </summary>
  public CrmViewModel(
    NavigationManager navigationManager,
    Messenger messenger,
    ViewParams viewParams,
    BrandService brandService,
    CategoryService categoryService,
    DepartmentService departmentService,
    CrmBrandsListViewModel crmBrandsListViewModel,
    CrmViewPriceSheetsViewModel crmPriceSheetsViewModel,
    MultiRecipientEmailPanelViewModel multiRecipientEmailPanelViewModel,
    CrmBrandCustomersViewModel brandCustomers,
    SalesRepresentativeService salesRepresentativeService
  ) : base(navigationManager, messenger, viewParams)
  {
    _brandService = brandService;
    _categoryService = categoryService;
    _departmentService = departmentService;
    _crmBrandsListViewModel = crmBrandsListViewModel;
    CrmPriceSheetsViewModel = crmPriceSheetsViewModel;
    CrmPriceSheetsViewModel.Initialize();

    MultiRecipientEmailPanelViewModel = multiRecipientEmailPanelViewModel;
    MultiRecipientEmailPanelViewModel.Initialize();

    BrandCustomers = brandCustomers;
    _salesRepresentativeService = salesRepresentativeService;
    BrandCustomers.Initialize();
    BrandCustomers.ParentViewModel = this;
  }


  /// <summary>
  /// Resets the filter panel and reloads; see ClearFilter.
  /// </summary>
  public DelegateCommand ClearFilterCommand => GetCommand(() => ClearFilterCommand, ClearFilter);

  /// <summary>
  /// Feeds the department picker page by page; see SearchDepartmentsByName.
  /// </summary>
  public AsyncDelegateCommand<SearchFilterModel> SearchDepartmentsByNameCommand => GetAsyncCommand(() => SearchDepartmentsByNameCommand, SearchDepartmentsByName);


  /// <summary>
  /// Текущий таб
  /// </summary>
  public CrmTabMenu SelectedTabMenu => _selectedTabMenu;
  public CrmViewPriceSheetsViewModel CrmPriceSheetsViewModel { get; set; }
  public MultiRecipientEmailPanelViewModel MultiRecipientEmailPanelViewModel { get; set; }
  public ObservableCollection<NameDto> SalesReps => _salesReps;
  public ObservableCollection<NameDto> SelectedSalesReps { get => _selectedSalesReps; set => SetProperty(() => SelectedSalesReps, ref _selectedSalesReps, value); }

  #region Filter props

  /// <summary>
  ///   Коллекция брендов
  /// </summary>
  public ObservableCollection<BrandDto> Brands => _brands;

  /// <summary>
  ///   Коллекция категорий
  /// </summary>
  public ObservableCollection<NameDescriptionDto> Categories => _categories;

  /// <summary>
  ///   Коллекция департаментов
  /// </summary>
  public ObservableCollection<NameDto> Departments => _departments;

  public bool OnlyInStock { get => _onlyInStock; set => SetProperty(() => OnlyInStock, ref _onlyInStock, value); }

  public bool IncludingIncomingPo { get => _includingIncomingPo; set => SetProperty(() => IncludingIncomingPo, ref _includingIncomingPo, value); }


  /// <summary>
  /// Passes true so the value just set is kept instead of being recomputed from the other toggles;
  /// setting it true clears them all.
  /// </summary>
  public bool ShowCutOfDateSelectedAll { get => _showCutOfDateSelectedAll; set { SetProperty(() => ShowCutOfDateSelectedAll, ref _showCutOfDateSelectedAll, value); RecheckCutOfDateFilter(true); } }
  /// <summary>
  /// Each single toggle recomputes the "all" flag. Turning Today on makes it false; turning Today
  /// off with nothing else on makes it true again.
  /// </summary>
  public bool ShowCutOfDateToday { get => _showCutOfDateToday; set { SetProperty(() => ShowCutOfDateToday, ref _showCutOfDateToday, value); RecheckCutOfDateFilter(); } }
  public bool ShowCutOfDateTomorrow { get => _showCutOfDateTomorrow; set { SetProperty(() => ShowCutOfDateTomorrow, ref _showCutOfDateTomorrow, value); RecheckCutOfDateFilter(); } }
  public bool ShowCutOfDateWeek { get => _showCutOfDateWeek; set { SetProperty(() => ShowCutOfDateWeek, ref _showCutOfDateWeek, value); RecheckCutOfDateFilter(); } }
  public bool ShowCutOfDateMonth { get => _showCutOfDateMonth; set { SetProperty(() => ShowCutOfDateMonth, ref _showCutOfDateMonth, value); RecheckCutOfDateFilter(); } }
  public bool ShowCutOfDateRange { get => _showCutOfDateRange; set { SetProperty(() => ShowCutOfDateRange, ref _showCutOfDateRange, value); RecheckCutOfDateFilter(); } }
  /// <summary>
  /// True only for a range that is set and not empty.
  /// </summary>
  public bool CanShowCutOfDateRange => CutOfDateRange is not null && !CutOfDateRange.IsEmpty;
  /// <summary>
  /// Setting the range refreshes CanShowCutOfDateRange but does not start a search; the range only
  /// takes part once ShowCutOfDateRange is on.
  /// </summary>
  public DateRange CutOfDateRange { get => _cutOfDateRange; set { SetProperty(() => CutOfDateRange, ref _cutOfDateRange, value); RaisePropertyChanged(() => CanShowCutOfDateRange); } }

  public string Description { get => _description; set => SetProperty(() => Description, ref _description, value); }

  public ObservableCollection<BrandDto> SelectedBrands { get => _selectedBrands; set => SetProperty(() => SelectedBrands, ref _selectedBrands, value); }

  public ObservableCollection<NameDescriptionDto> SelectedCategories { get => _selectedCategories; set => SetProperty(() => SelectedCategories, ref _selectedCategories, value); }

  public NameDto SelectedDepartment { get => _selectedDepartment; set => SetProperty(() => SelectedDepartment, ref _selectedDepartment, value); }

  #endregion

  /// <summary>
  /// Reads the field, so it returns null after DestroyInternal until Search fetches a new list.
  /// </summary>
  public CrmBrandsListViewModel BrandsList => _crmBrandsListViewModel;
  public CrmBrandCustomersViewModel BrandCustomers { get; set; }

  private bool _operationInProgress;
  /// <summary>
  /// Busy flag set by the child panels while a request to the server runs.
  /// </summary>
  public bool OperationInProgress
  {
    get => _operationInProgress;
    set => SetProperty(() => OperationInProgress, ref _operationInProgress, value);
  }


  /// <summary>
  /// Both overloads return the same empty string whatever the params are, so every instance yields
  /// an equal id.
  /// </summary>
  public override object GetHashId(ViewParams viewParams) => string.Empty;

  public override object GetHashId() => string.Empty;


  /// <summary>
  /// Выполняет поиск элементов с учетом активного таба
  /// </summary>
  public async Task Search(bool forceLoader = false)
  {
    if (SelectedTabMenu == CrmTabMenu.BrandsOverview)
    {
      if (BrandsList == null)
      {
        _crmBrandsListViewModel = DependencyLocator.CrmBrandsList;
        BrandsList.ParentViewModel = this;
      }

      BrandsList.Search(BuildBrandsFilter());
      await BrandCustomers.Search(forceLoader);
    }
  }


  public CrmFilter BuildBrandsFilter()
  {
    // The date range is sent only while its toggle is on; otherwise both dates stay null even if a
    // range is stored.
    var cutOfDateRange = ShowCutOfDateRange ? CutOfDateRange : null;

    // Brand and category ids skip entries without an Id. A null selection gives a null list, while
    // an empty selection, as left by ClearFilter, gives an empty list.
    var filter = new CrmFilter
    {
      Description = Description,
      BrandIds = SelectedBrands?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),
      CategoryIds = SelectedCategories?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),
      DepartmentId = SelectedDepartment?.Id,
      OnlyInStock = OnlyInStock,
      IncludeIncomingPO = IncludingIncomingPo,
      CutOfDateToday = ShowCutOfDateToday,
      CutOfDateTomorrow = ShowCutOfDateTomorrow,
      CutOfDateWeek = ShowCutOfDateWeek,
      CutOfDateMonth = ShowCutOfDateMonth,
      CutOfDateRangeFrom = cutOfDateRange?.StartDate,
      CutOfDateRangeTo = cutOfDateRange?.EndDate,
      SalesRepIds = SelectedSalesReps?.Select(x => x.Id.Value).ToList()
    };

    return filter;
  }

  /// <summary>
  /// Переопределение обновления данных
  /// </summary>
  protected override async Task RefreshDataInternal(bool externalRefresh = false) => await Search(true);

  /// <summary>
  /// Lookup lists are loaded one after another in a fixed order. Departments start empty and are
  /// filled only through SearchDepartmentsByName.
  /// </summary>
  protected override async Task<bool> InitializeInternal()
  {
    await base.InitializeInternal();

    var brands = await _brandService.GetAll();
    _brands = new ObservableCollection<BrandDto>(brands);

    var categories = await _categoryService.GetAll(false, false);
    _categories = new ObservableCollection<NameDescriptionDto>(categories);

    var salesReps = await _salesRepresentativeService.GetAll();
    _salesReps = new ObservableCollection<NameDto>(salesReps);

    _departments = new ObservableRangeCollection<NameDto>();

    // Sets the backing field directly, so no RecheckCutOfDateFilter runs and no search is started
    // during initialization.
    _showCutOfDateSelectedAll = true;

    // The brand list is initialized before it receives this as parent, so it has no parent during
    // its own initialization.
    await BrandsList.Initialize();
    BrandsList.ParentViewModel = this;

    return true;
  }

  protected override void AttachEvents()
  {
    base.AttachEvents();

    // Paired with the removal in DestroyInternal.
    MultiRecipientEmailPanelViewModel.Saved += CrmSendPriceSheetsViewModel_Saved;
  }

  /// <summary>
  /// Each child is destroyed only if it is still set, then nulled, so a second call skips them.
  /// </summary>
  protected override void DestroyInternal()
  {
    base.DestroyInternal();

    if (BrandCustomers != null)
    {
      BrandCustomers.Destroy();
      BrandCustomers = null;
    }

    if (MultiRecipientEmailPanelViewModel != null)
    {
      // The handler is removed before Destroy, so a Saved raised during teardown does not reach
      // this view.
      MultiRecipientEmailPanelViewModel.Saved -= CrmSendPriceSheetsViewModel_Saved;
      MultiRecipientEmailPanelViewModel.Destroy();
      MultiRecipientEmailPanelViewModel = null;
    }

    if (BrandsList != null)
    {
      BrandsList.Destroy();
      _crmBrandsListViewModel = null;
    }

    if (CrmPriceSheetsViewModel != null)
    {
      CrmPriceSheetsViewModel.Destroy();
      CrmPriceSheetsViewModel = null;
    }
  }

  /// <summary>
  /// Keeps the "all" flag and the single toggles consistent, then starts Search(true) without
  /// awaiting it, so the setter returns before the load finishes.
  /// </summary>
  private void RecheckCutOfDateFilter(bool skipCalcSelectAll = false)
  {
    if (!skipCalcSelectAll)
    {
      // "All" is true only when no single date toggle is on and the range does not count. The
      // range counts only when it is set, not empty, and its toggle is on.
      _showCutOfDateSelectedAll = !ShowCutOfDateToday
        && !ShowCutOfDateTomorrow
        && !ShowCutOfDateWeek
        && !ShowCutOfDateMonth
        && (CutOfDateRange is null || CutOfDateRange.IsEmpty || !ShowCutOfDateRange);
      RaisePropertyChanged(() => ShowCutOfDateSelectedAll);
    }

    // When "all" holds, the single toggles are cleared through their fields, so their setters, and
    // this method, do not run again.
    if (ShowCutOfDateSelectedAll)
    {
      _showCutOfDateToday = false;
      _showCutOfDateTomorrow = false;
      _showCutOfDateWeek = false;
      _showCutOfDateMonth = false;
      _showCutOfDateRange = false;
      RaisePropertyChanged(() => ShowCutOfDateToday);
      RaisePropertyChanged(() => ShowCutOfDateTomorrow);
      RaisePropertyChanged(() => ShowCutOfDateWeek);
      RaisePropertyChanged(() => ShowCutOfDateMonth);
      RaisePropertyChanged(() => ShowCutOfDateRange);
    }

    Search(true);
  }

  /// <summary>
  /// Writes backing fields directly so the setters' side effects, such as the search started on
  /// each cut-of-date toggle, do not fire once per field. One RaisePropertiesChanged and one
  /// RefreshData follow. Selections become empty collections rather than null.
  /// </summary>
  private void ClearFilter()
  {
    _onlyInStock = false;
    _includingIncomingPo = false;
    _description = null;
    _selectedBrands = new ObservableCollection<BrandDto>();
    _selectedCategories = new ObservableCollection<NameDescriptionDto>();
    _selectedDepartment = null;
    _showCutOfDateToday = false;
    _showCutOfDateTomorrow = false;
    _showCutOfDateWeek = false;
    _showCutOfDateMonth = false;
    _showCutOfDateSelectedAll = true;
    _cutOfDateRange = null;
    _showCutOfDateRange = false;
    _selectedSalesReps = new ObservableCollection<NameDto>();

    // The customers panel resets its own filters before the shared reload.
    BrandCustomers.ClearFilters();

    this.RaisePropertiesChanged();

    RefreshData();
  }

  /// <summary>
  /// Only a first-page request (Skip 0) queries the service; any later page returns false without a
  /// call. The result replaces Departments entirely, so only the first page's items are shown.
  /// </summary>
  private async Task<bool> SearchDepartmentsByName(SearchFilterModel filter)
  {
    if (filter.Skip != 0)
    {
      return false;
    }

    var request = new SearchFilterModel
    {
      Search = filter.Search,

      Skip = filter.Skip,
      Take = filter.Take
    };
    var collection = await _departmentService.Search(request);
    // Replaces the collection rather than filling it, then notifies Departments.
    _departments = new ObservableRangeCollection<NameDto>(collection);
    RaisePropertyChanged(() => Departments);

    return true;
  }

  /// <summary>
  /// After the email panel saves, the screen reloads and the customers panel is searched again as
  /// well.
  /// </summary>
  private void CrmSendPriceSheetsViewModel_Saved(object sender, System.EventArgs e)
  {
    RefreshData();
    BrandCustomers.Search();
  }
}
