/*
 * Hosts the dictionary screen. On initialization it reads company settings, takes one list view
 * model per dictionary from DependencyLocator, subscribes to each through weak property-change
 * events, and refreshes only the list for the current tab. While loaded, a change to any list's
 * IsDataLoading is copied onto this view model, so one busy flag follows whichever list changed
 * last. The unit-of-measure list is obtained only when the company setting enables units of
 * measure. On teardown each list that was assigned is unsubscribed and destroyed before the base
 * cleanup runs.
 */
using OMS.Core.Providers;
using OMS.Domain.Enums;
using OMS.Locators;
using OMS.Models.Shared.Settings;
using OMS.Quoting.ViewModels.QuoteRejectReason.List;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Dictionary.ChartOfAccount;
using OMS.ViewModels.Dictionary.Currency;
using OMS.ViewModels.Dictionary.Department;
using OMS.ViewModels.Dictionary.ManualTask;
using OMS.ViewModels.Dictionary.PaymentTerm;
using OMS.ViewModels.Dictionary.Performer;
using OMS.ViewModels.Dictionary.SalesRepresentative;
using OMS.ViewModels.Dictionary.ShippingMethod;
using OMS.ViewModels.Dictionary.Tag;
using OMS.ViewModels.Dictionary.TruckType;
using OMS.ViewModels.Dictionary.UnitOfMeasure;
using OMS.ViewModels.Dictionary.VendorItemGroup;
using OMS.ViewModels.Dictionary.WorkOrderTemplate;
using OMS.ViewModels.Dictionary.Zone;
using System.ComponentModel;
using MireDex.Client.Utils;

namespace OMS.ViewModels.Dictionary;
using Dictionary = OMS.Resources.Dictionary;

/// <summary>
/// Receives the settings provider through the primary constructor and keeps it in a field for use
/// during initialization; the other parameters go straight to the base view model.
/// </summary>
public class MainDictionaryViewModel(NavigationManager navigationManager, Messenger messenger, CompanySettingsProvider companySettingsProvider, ViewParams viewParams) : BaseViewModel(navigationManager, messenger, viewParams)
{
	/// <summary>
	/// Tab position that InitTabViewModels casts to DictionaryType; nothing in this class assigns
	/// it, so it holds its default of 0.
	/// </summary>
	private int _selectedTabIndex;

	/// <summary>
	/// Backing fields for the per-dictionary list view models; each stays null until
	/// InitializeInternal assigns it, and the unit-of-measure one stays null for the whole lifetime
	/// when the company setting is off.
	/// </summary>
	private DepartmentListViewModel _departmentList;

	private TagListViewModel _tagList;

	private ManualTaskListViewModel _manualTaskList;

	private SalesRepresentativeListViewModel _repList;

	private ShippingInstructionsListViewModel _shippingInstructionsList;

	private UnitOfMeasureListViewModel _unitOfMeasureList;

	private PaymentTermListViewModel _paymentTermList;

	private ChartOfAccountListViewModel _chartOfAccountList;

	private WorkOrderTemplateListViewModel _workOrderListDictionary;

	private VendorItemGroupListViewModel _vendorItemGroupListViewModel;

	private TruckTypeListViewModel _truckTypeListViewModel;

	private QuoteRejectReasonListViewModel _quoteRejectReasonList;

	private ZoneListViewModel _zoneList;

	private PerformerListViewModel _performerList;

	private CurrencyListViewModel _currencyList;

	private readonly CompanySettingsProvider _companySettingsProvider = companySettingsProvider;

	/// <summary>
	/// Exposed read-only, so the tab chosen here can only come from the field's own value.
	/// </summary>
	public int SelectedTabIndex => _selectedTabIndex;

	/// <summary>
	/// These setters only store the reference and raise no change notification of their own.
	/// </summary>
	public DepartmentListViewModel DepartmentList { get => _departmentList; set => _departmentList = value; }

	public TagListViewModel TagList { get => _tagList; set => _tagList = value; }

	public ManualTaskListViewModel ManualTaskList { get => _manualTaskList; set => _manualTaskList = value; }

	public SalesRepresentativeListViewModel RepList { get => _repList; set => _repList = value; }

	public ShippingInstructionsListViewModel ShippingInstructionsList { get => _shippingInstructionsList; set => _shippingInstructionsList = value; }

	public UnitOfMeasureListViewModel UnitOfMeasureList { get => _unitOfMeasureList; set => _unitOfMeasureList = value; }

	public PaymentTermListViewModel PaymentTermList { get => _paymentTermList; set => _paymentTermList = value; }

	public ChartOfAccountListViewModel ChartOfAccountList { get => _chartOfAccountList; set => _chartOfAccountList = value; }

	public WorkOrderTemplateListViewModel WorkOrderList { get => _workOrderListDictionary; set => _workOrderListDictionary = value; }

	public VendorItemGroupListViewModel VendorItemGroupList { get => _vendorItemGroupListViewModel; set => _vendorItemGroupListViewModel = value; }

	public TruckTypeListViewModel TruckTypeList { get => _truckTypeListViewModel; set => _truckTypeListViewModel = value; }

	public QuoteRejectReasonListViewModel QuoteRejectReasonList { get => _quoteRejectReasonList; set => _quoteRejectReasonList = value; }

	public ZoneListViewModel ZoneList { get => _zoneList; set => _zoneList = value; }

	public PerformerListViewModel PerformerList { get => _performerList; set => _performerList = value; }

	public CurrencyListViewModel CurrencyList { get => _currencyList; set => _currencyList = value; }

	/// <summary>
	/// Copied from the company settings during initialization and false until then; it decides
	/// whether UnitOfMeasureList is created at all.
	/// </summary>
	public bool UseUnitOfMeasure { get; set; }

	/// <summary>
	/// Both overloads ignore their input and return the same empty string, so every instance
	/// reports an identical id to the base class.
	/// </summary>
	public override object GetHashId(ViewParams viewParams)
	{
		return string.Empty;
	}

	public override object GetHashId()
	{
		return string.Empty;
	}

	/// <summary>
	/// Order matters here: settings are awaited before any list is fetched so the unit-of-measure
	/// decision is known, and every list is subscribed before InitTabViewModels triggers a refresh,
	/// so the IsDataLoading change raised by that refresh reaches List_PropertyChanged.
	/// </summary>
	protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();
        CompanySettingsDto companySettingsDto = await _companySettingsProvider.Get();
        UseUnitOfMeasure = companySettingsDto.UseUnitsOfMeasure;
        DepartmentList = DependencyLocator.DepartmentList;
        // PropertyChangedEventManager holds the subscription weakly, so the list does not keep
        // this view model alive; the empty property name subscribes to every property change,
        // which List_PropertyChanged then filters.
        PropertyChangedEventManager.AddHandler(DepartmentList, List_PropertyChanged, string.Empty);
        TagList = DependencyLocator.TagList;
        PropertyChangedEventManager.AddHandler(TagList, List_PropertyChanged, string.Empty);
        ManualTaskList = DependencyLocator.ManualTaskList;
        PropertyChangedEventManager.AddHandler(ManualTaskList, List_PropertyChanged, string.Empty);
        RepList = DependencyLocator.SalesRepresentativeList;
        PropertyChangedEventManager.AddHandler(RepList, List_PropertyChanged, string.Empty);
        ShippingInstructionsList = DependencyLocator.ShippingMethodList;
        PropertyChangedEventManager.AddHandler(ShippingInstructionsList, List_PropertyChanged, string.Empty);
        // When units of measure are off this block is skipped and UnitOfMeasureList remains null,
        // which the null checks in DestroyInternal account for.
        if (UseUnitOfMeasure)
        {
            UnitOfMeasureList = DependencyLocator.UnitOfMeasureList;
            PropertyChangedEventManager.AddHandler(UnitOfMeasureList, List_PropertyChanged, string.Empty);
        }
        PaymentTermList = DependencyLocator.PaymentTermList;
        PropertyChangedEventManager.AddHandler(PaymentTermList, List_PropertyChanged, string.Empty);
        ChartOfAccountList = DependencyLocator.ChartOfAccountList;
        PropertyChangedEventManager.AddHandler(ChartOfAccountList, List_PropertyChanged, string.Empty);
        WorkOrderList = DependencyLocator.WorkOrderListDictionary;
        PropertyChangedEventManager.AddHandler(WorkOrderList, List_PropertyChanged, string.Empty);
        VendorItemGroupList = DependencyLocator.VendorItemGroupList;
        PropertyChangedEventManager.AddHandler(VendorItemGroupList, List_PropertyChanged, string.Empty);
        TruckTypeList = DependencyLocator.TruckTypeList;
        PropertyChangedEventManager.AddHandler(TruckTypeList, List_PropertyChanged, string.Empty);
        QuoteRejectReasonList = DependencyLocator.QuoteRejectReasonList;
        PropertyChangedEventManager.AddHandler(QuoteRejectReasonList, List_PropertyChanged, string.Empty);
        ZoneList = DependencyLocator.Zones;
        PropertyChangedEventManager.AddHandler(ZoneList, List_PropertyChanged, string.Empty);
        PerformerList = DependencyLocator.Performers;
        PropertyChangedEventManager.AddHandler(PerformerList, List_PropertyChanged, string.Empty);
        CurrencyList = DependencyLocator.Currencies;
        PropertyChangedEventManager.AddHandler(CurrencyList, List_PropertyChanged, string.Empty);
        // Runs only after all subscriptions exist, so the loading flag raised by the first refresh
        // is observed.
        InitTabViewModels();
        return true;
    }

	/// <summary>
	/// Each RemoveHandler passes the same source, handler and empty property name used when
	/// subscribing, which the manager needs to find the registration; the null checks also let
	/// teardown run when initialization never assigned a list.
	/// </summary>
	protected override void DestroyInternal()
    {
        // Every assigned list is unhooked and destroyed here.
        if (DepartmentList != null)
        {
            PropertyChangedEventManager.RemoveHandler(DepartmentList, List_PropertyChanged, string.Empty);
            DepartmentList.Destroy();
        }
        if (TagList != null)
        {
            PropertyChangedEventManager.RemoveHandler(TagList, List_PropertyChanged, string.Empty);
            TagList.Destroy();
        }
        if (ManualTaskList != null)
        {
            PropertyChangedEventManager.RemoveHandler(ManualTaskList, List_PropertyChanged, string.Empty);
            ManualTaskList.Destroy();
        }
        if (RepList != null)
        {
            PropertyChangedEventManager.RemoveHandler(RepList, List_PropertyChanged, string.Empty);
            RepList.Destroy();
        }
        if (ShippingInstructionsList != null)
        {
            PropertyChangedEventManager.RemoveHandler(ShippingInstructionsList, List_PropertyChanged, string.Empty);
            ShippingInstructionsList.Destroy();
        }
        if (UnitOfMeasureList != null)
        {
            PropertyChangedEventManager.RemoveHandler(UnitOfMeasureList, List_PropertyChanged, string.Empty);
            UnitOfMeasureList.Destroy();
        }
        if (PaymentTermList != null)
        {
            PropertyChangedEventManager.RemoveHandler(PaymentTermList, List_PropertyChanged, string.Empty);
            PaymentTermList.Destroy();
        }
        if (ChartOfAccountList != null)
        {
            PropertyChangedEventManager.RemoveHandler(ChartOfAccountList, List_PropertyChanged, string.Empty);
            ChartOfAccountList.Destroy();
        }
        if (WorkOrderList != null)
        {
            PropertyChangedEventManager.RemoveHandler(WorkOrderList, List_PropertyChanged, string.Empty);
            WorkOrderList.Destroy();
        }
        if (VendorItemGroupList != null)
        {
            PropertyChangedEventManager.RemoveHandler(VendorItemGroupList, List_PropertyChanged, string.Empty);
            VendorItemGroupList.Destroy();
        }
        if (TruckTypeList != null)
        {
            PropertyChangedEventManager.RemoveHandler(TruckTypeList, List_PropertyChanged, string.Empty);
            TruckTypeList.Destroy();
        }
        if (QuoteRejectReasonList != null)
        {
            PropertyChangedEventManager.RemoveHandler(QuoteRejectReasonList, List_PropertyChanged, string.Empty);
            QuoteRejectReasonList.Destroy();
        }
        if (ZoneList != null)
        {
            PropertyChangedEventManager.RemoveHandler(ZoneList, List_PropertyChanged, string.Empty);
            ZoneList.Destroy();
        }
        if (PerformerList != null)
        {
            PropertyChangedEventManager.RemoveHandler(PerformerList, List_PropertyChanged, string.Empty);
            PerformerList.Destroy();
        }
        if (CurrencyList != null)
        {
            PropertyChangedEventManager.RemoveHandler(CurrencyList, List_PropertyChanged, string.Empty);
            CurrencyList.Destroy();
        }
        // Base cleanup runs last, after every child list has been released.
        base.DestroyInternal();
    }

	/// <summary>
	/// Refreshes only the list for the current tab; the others are fetched and subscribed but not
	/// loaded here. For example, an index whose DictionaryType is Tags calls only
	/// TagList.RefreshData, and a value matching no case falls back to the departments list.
	/// </summary>
	private void InitTabViewModels()
    {
        switch ((DictionaryType)_selectedTabIndex)
        {
            case DictionaryType.Departments:
                DepartmentList.RefreshData();
                break;
            case DictionaryType.Tags:
                TagList.RefreshData();
                break;
            case DictionaryType.ManualTask:
                ManualTaskList.RefreshData();
                break;
            case DictionaryType.SalesRepresentatives:
                RepList.RefreshData();
                break;
            case DictionaryType.ShippingInstructions:
                ShippingInstructionsList.RefreshData();
                break;
            case DictionaryType.UnitOfMeasureSets:
                UnitOfMeasureList.RefreshData();
                break;
            case DictionaryType.PaymentTerms:
                PaymentTermList.RefreshData();
                break;
            case DictionaryType.ChartOfAccount:
                ChartOfAccountList.RefreshData();
                break;
            case DictionaryType.WorkOrder:
                WorkOrderList.RefreshData();
                break;
            case DictionaryType.VendorItemGroup:
                VendorItemGroupList.RefreshData();
                break;
            case DictionaryType.TruckTypes:
                TruckTypeList.RefreshData();
                break;
            case DictionaryType.QuoteRejectReasons:
                QuoteRejectReasonList.RefreshData();
                break;
            case DictionaryType.Zones:
                ZoneList.RefreshData();
                break;
            case DictionaryType.Performers:
                PerformerList.RefreshData();
                break;
            case DictionaryType.Currencies:
                CurrencyList.RefreshData();
                break;
            default:
                DepartmentList.RefreshData();
                break;
        }
    }

	/// <summary>
	/// Mirrors a child list's loading state onto this view model. Only IsDataLoading changes pass
	/// the filter, and the value is read from the sender, so when two lists load at once the flag
	/// follows whichever changed last. The cast expects every subscribed source to derive from
	/// BaseViewModel.
	/// </summary>
	private void List_PropertyChanged(object? sender, PropertyChangedEventArgs e)
	{
		if (e.PropertyName == "IsDataLoading")
		{
			base.IsDataLoading = ((BaseViewModel)sender).IsDataLoading;
		}
	}
}
