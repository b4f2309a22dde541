/*
 * Holds the state of one vendor's column on the approve-quote comparison screen: the chosen
 * vendor, its contact emails, email template, reject reason, and one
 * ApproveVendorQuoteItemViewModel row per requested item. The owning ApproveQuoteEditViewModel
 * assigns ParentViewModel, then Map applies the vendor quote model and FillItems builds the rows
 * in requested-item order, after which margins and costs load in the background. Totals,
 * best-price flags and differences are computed against the parent's other vendors each time they
 * are read, so the parent triggers refreshes through RaiseAmounts, RaiseDifferencePrevious and the
 * Check* methods. When the column is a custom add, picking a vendor reloads its linked items and
 * rebuilds the rows.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Managers;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Vendor.ContactCard;
using OMS.Domain.Models.VendorItems;
using OMS.Models.Shared.Dictionaries.EmailTemplate;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Vendor;
using OMS.Quoting.Models.ApproveQuote;
using OMS.Quoting.Models.Enums;
using OMS.Quoting.Models.QuoteRejectReason;
using OMS.Quoting.Navigation;
using OMS.Quoting.Services;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.Quoting.ViewModels.ApproveQuote;

public partial class ApproveVendorQuoteViewModel : QuoteViewModelBase<ApproveVendorQuoteModel>
{
    #region Services

    private readonly ViewParams _viewParams;
    private readonly INavigationExplorer _navigationExplorer;
    private readonly UnitOfMeasureManager _unitOfMeasureManager;
    private readonly QuotingService _quotingService;
    private readonly QuotingNavigationExplorer _quotingNavigationExplorer;
    private readonly VendorService _vendorService;
    private readonly EmailTemplateService _emailTemplateService;
    private readonly VendorItemsService _vendorItemsService;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;

    #endregion

    #region Fields

    private bool _isSelectedForApplyToItem;
    private bool _isBestVendorTotalPrice;
    private bool _isBestCustomerTotalPrice;
    private bool _isBestGeneralDelivery;
    private ObservableCollection<ApproveVendorQuoteItemViewModel> _vendorItems;
    private ApproveVendorQuoteItemViewModel _selectedItem;
    private bool _anyItemHasZeroValues;
    private ObservableCollection<string> _vendorContacts;
    private ObservableCollection<string> _selectedVendorContacts;
    private ObservableRangeCollection<QuoteRejectReasonDto> _quoteRejectReasons;
    private ObservableRangeCollection<EmailTemplateDto> _emailTemplates;
    /// <summary>
    /// Starts as null! and is first filled by SearchVendorsByName. A search with Skip 0 replaces
    /// the collection, and later pages are appended to it.
    /// </summary>
    private ObservableRangeCollection<VendorListDto> _vendors = null!;
    private VendorListDto? _selectedVendor;
    /// <summary>
    /// Assigned only in FillItems. BulkUpdateListCost and BulkUpdateCustomerRate read it, so they
    /// expect FillItems to have run first.
    /// </summary>
    private CompanySettingsDto? _settings;
    /// <summary>
    /// The parent is held through WeakReferenceEx rather than as a plain field. ParentViewModel
    /// reads it back through Target.
    /// </summary>
    private WeakReferenceEx<ApproveQuoteEditViewModel>? _parentViewModel;
    private bool _isAllSelectedVisible;
    private string? _cc;

    #endregion

    #region Constructors

    /// <summary>
    /// Stores the services this column uses for searches, dialogs, margins, unit conversion and
    /// navigation. The validation, messaging, settings and truck type dependencies are passed to
    /// QuoteViewModelBase.
    /// </summary>
    public ApproveVendorQuoteViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        INavigationExplorer navigationExplorer,
        UnitOfMeasureManager unitOfMeasureManager,
        QuotingService quotingService,
        QuotingNavigationExplorer quotingNavigationExplorer,
        VendorService vendorService,
        EmailTemplateService emailTemplateService,
        VendorItemsService vendorItemsService,
        CompanySettingsProvider companySettingsProvider,
        TruckTypeService truckTypeService,
        ITransactionNavigationHelper transactionNavigationHelper)
        : base(validationManager, viewParams, navigationManager, messenger, companySettingsProvider, truckTypeService)
    {
        _viewParams = viewParams;
        _navigationExplorer = navigationExplorer;
        _unitOfMeasureManager = unitOfMeasureManager;
        _quotingService = quotingService;
        _quotingNavigationExplorer = quotingNavigationExplorer;
        _vendorService = vendorService;
        _emailTemplateService = emailTemplateService;
        _vendorItemsService = vendorItemsService;
        _companySettingsProvider = companySettingsProvider;
        _transactionNavigationHelper = transactionNavigationHelper;
    }

    #endregion

    #region Async commands

    /// <summary>
    /// Search vendors by name
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchVendorsByNameCommand, SearchVendorsByName);

    /// <summary>
    /// Loads vendors email
    /// </summary>
    public DelegateCommand LoadVendorEmailsCommand => GetCommand(() => LoadVendorEmailsCommand, LoadVendorEmails);

    /// <summary>
    /// Assign vendor to items
    /// </summary>
    public DelegateCommand AssignVendorToAllCommand => GetCommand(() => AssignVendorToAllCommand, AssignVendorToAll);

    /// <summary>
    /// Add new custom email
    /// </summary>
    public SimpleAsyncDelegateCommand AddNewContactCommand => GetAsyncCommand(() => AddNewContactCommand, AddNewContact, () => SelectedVendor != null);

    /// <summary>
    /// Add new quote reject reason
    /// </summary>
    public DelegateCommand AddNewQuoteRejectReasonCommand => GetCommand<string>(() => AddNewQuoteRejectReasonCommand, reason => { ViewParams["Id"] = null; AddNewQuoteRejectReason(reason); });

    /// <summary>
    /// Edit quote reject reason
    /// </summary>
    public DelegateCommand EditNewQuoteRejectReasonCommand => GetCommand<string>(() => EditNewQuoteRejectReasonCommand, EditNewQuoteRejectReason);

    /// <summary>
    /// Search quote reject reasons by name
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchQuoteRejectReasonByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchQuoteRejectReasonByNameCommand, SearchQuoteRejectReasonByName);

    /// <summary>
    /// Command for Add new <see cref="EmailTemplateDto"/> command.
    /// </summary>
    public DelegateCommand AddEmailTemplateCommand => GetCommand<string>(() => AddEmailTemplateCommand, name => { _viewParams["Id"] = null; AddEmailTemplate(name); });

    /// <summary>
    /// Command for Edit new <see cref="EmailTemplateDto"/> command.
    /// </summary>
    public DelegateCommand EditEmailTemplateCommand => GetCommand<string>(() => EditEmailTemplateCommand, EditEmailTemplate);

    /// <summary>
    /// Command for <see cref="EmailTemplateDto"/> search in View.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchEmailTemplatesByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchEmailTemplatesByNameCommand, SearchEmailTemplatesByNameAsync);

    #endregion

    #region Public properties

    /// <summary>
    /// Fill by min Item.ItemVendorCostUpdateDate
    /// </summary>
    public string UpdatedDate
    {
        get
        {
            var result = string.Empty;

            // Takes the earliest ItemVendorCostUpdateDate among the rows that have one. Min over
            // nullable values returns null on an empty set, so when no row carries a date the
            // property returns an empty string.
            var updatedDates = VendorItems
                                .Where(c => c.Model?.ItemVendorCostUpdateDate != null)
                                .Min(c => c.Model?.ItemVendorCostUpdateDate);

            if (updatedDates.HasValue)
            {
                result = updatedDates.Value.GetPrettyDate();
            }

            return result;
        }
    }

    public bool IsAnyUnassignedItems
    {
        get
        {
            var vendorItems = VendorItems;
            if (vendorItems == null)
            {
                return false;
            }

            // A row counts as unassigned when it is not locked and is either unavailable, has no
            // ListCost, or has a ListCost of zero. UnassignedItemsCount and
            // UpdateUnassignedItemsNames use the same test.
            return vendorItems.Any(c => !c.IsItemLocked && (!c.IsItemAvail || !c.ListCost.HasValue || c.ListCost.Value == decimal.Zero));
        }
    }

    public string UnassignedItemsCount
    {
        get
        {
            // Uses the same unassigned-row test as IsAnyUnassignedItems. For example, three
            // unlocked rows with no cost give "(-3 items)", and none gives an empty string.
            var result = VendorItems.Count(c => !c.IsItemLocked && (!c.IsItemAvail || !c.ListCost.HasValue || c.ListCost.Value == decimal.Zero));

            if (result != 0)
            {
                return $"(-{result} items)";
            }

            return string.Empty;
        }
    }

    /// <summary>
    /// Only UpdateUnassignedItemsNames sets this, and it is reached through RaiseAmounts. The value
    /// is stored rather than computed, so it stays null until the first RaiseAmounts call.
    /// </summary>
    public IList<string> UnassignedItemsNames { get; private set; }

    public ObservableRangeCollection<VendorListDto> Vendors
    {
        get => _vendors;
        set => SetProperty(() => Vendors, ref _vendors, value);
    }

    /// <summary>
    /// Selected vendor
    /// </summary>
    [ActionRule(Action = "ValidateSelectedVendor", Order = 0, ErrorMessageCode = "v_vendorIsAlreadyUsed")]
    public VendorListDto? SelectedVendor
    {
        get => _selectedVendor;
        set
        {
            // SetVendor runs only when the value actually changes. It copies the vendor into
            // Model, reloads the contact cards and may load a default email template. The
            // ActionRule attribute checks the new vendor through ValidateSelectedVendor.
            if (SetProperty(() => SelectedVendor, ref _selectedVendor, value))
            {
                SetVendor(value);
            }
        }
    }

    /// <summary>
    /// Is any vendor available to select
    /// </summary>
    public bool IsEmpty => SelectedVendor == null;

    /// <summary>
    /// Like IsVisible below, this reads and writes a flag on Model, so the value is carried in the
    /// vendor quote model. When it is set, SetVendor rebuilds the rows from the vendor's linked
    /// items through LoadItems.
    /// </summary>
    public bool IsCustomAdd
    {
        get => Model.IsCustomAdd;
        set => SetProperty(() => IsCustomAdd, () => Model.IsCustomAdd, Model, value);
    }

    public bool IsVisible
    {
        get => Model.IsVisible;
        set => SetProperty(() => IsVisible, () => Model.IsVisible, Model, value);
    }

    public bool IsSelected
    {
        get => Model.IsSelected;
        set
        {
            // Captured before SetProperty changes Model.IsSelected. It is true only on a
            // true-to-false change, and then every row is deselected. The parent is told of any
            // change through VendorSelectionChanged.
            var selectedReverted = Model.IsSelected && !value;
            if (SetProperty(() => IsSelected, () => Model.IsSelected, Model, value))
            {
                if (selectedReverted)
                {
                    foreach (var vendorItem in VendorItems)
                    {
                        vendorItem.IsSelected = false;
                    }
                }

                ParentViewModel.VendorSelectionChanged(VendorId);
            }
        }
    }

    /// <summary>
    /// Looks only at rows that are available and not locked. For example, with rows A and B both
    /// available and selected, plus an unavailable row C, the result is true. AssignVendorToAll
    /// uses it to decide which way to toggle.
    /// </summary>
    private bool IsVendorAssignedToAll => VendorItems.Where(c => c.IsItemAvail && !c.IsItemLocked).All(c => c.IsSelected);

    /// <summary>
    /// Vendor is selected for apply to item quote (cost, availability) to vendor
    /// </summary>
    public bool IsSelectedForApplyToItem
    {
        get => _isSelectedForApplyToItem;
        set
        {
            // Notifies the parent only when the value changes, so the parent can react to which
            // vendors are marked for applying costs and availability to items.
            if (SetProperty(() => IsSelectedForApplyToItem, ref _isSelectedForApplyToItem, value))
            {
                ParentViewModel.VendorSelectionForApplyChanged();
            }
        }
    }

    public ApproveVendorQuoteItemViewModel SelectedItem
    {
        get => _selectedItem;
        set
        {
            // Only a non-null selection clears SelectedItem on the parent's other vendors, so at
            // most one column keeps a selected row. Those columns receive null, which does not
            // clear anything further, so there is no back-and-forth.
            if (SetProperty(() => SelectedItem, ref _selectedItem, value) && value != null)
            {
                UnselectOtherSelectedItems();
            }
        }
    }

    public ObservableCollection<ApproveVendorQuoteItemViewModel> VendorItems
    {
        get => _vendorItems;
        set => SetProperty(() => VendorItems, ref _vendorItems, value);
    }

    /// <summary>
    /// Sums PurchaseOrdersCount over the rows. It returns 0 when VendorItems is still null, which
    /// is the case before FillItems runs.
    /// </summary>
    public int PurchaseOrdersCount => VendorItems?.Sum(x => x.PurchaseOrdersCount) ?? 0;

    /// <summary>
    /// True when every row is available with a non-zero ListCost. The comparison with true turns a
    /// null VendorItems into false.
    /// </summary>
    public bool AllAvail => VendorItems?.All(f => f.IsItemAvail && f.ListCost.HasValue && f.ListCost.Value != decimal.Zero) == true;

    public bool IsBestVendorTotalPrice
    {
        get => _isBestVendorTotalPrice;
        set => SetProperty(() => IsBestVendorTotalPrice, ref _isBestVendorTotalPrice, value);
    }

    public bool IsBestCustomerTotalPrice
    {
        get => _isBestCustomerTotalPrice;
        set => SetProperty(() => IsBestCustomerTotalPrice, ref _isBestCustomerTotalPrice, value);
    }

    public bool AnyItemHasZeroValues
    {
        get => _anyItemHasZeroValues;
        set => SetProperty(() => AnyItemHasZeroValues, ref _anyItemHasZeroValues, value);
    }

    public bool IsBestGeneralDelivery
    {
        get => _isBestGeneralDelivery;
        set => SetProperty(() => IsBestGeneralDelivery, ref _isBestGeneralDelivery, value);
    }

    public bool Unquoted
    {
        get => Model.Unquoted;
        set => SetProperty(() => Unquoted, () => Model.Unquoted, Model, value);
    }

    public bool PreReject
    {
        get => Model.PreReject;
        set
        {
            if (SetProperty(() => PreReject, () => Model.PreReject, Model, value))
            {
                // Turning PreReject off also clears the reject reason. SelectedQuoteRejectReason
                // is validated again because RequiredSelectedQuoteRejectReason depends on
                // PreReject, and the parent re-checks its commands.
                if (value == false)
                {
                    SelectedQuoteRejectReason = null;
                }

                Validate(() => SelectedQuoteRejectReason);
                ParentViewModel.RaiseCanExecuteChanged();
            }
        }
    }

    /// <summary>
    /// Shows All Selected Vendors aoOrRoSelected.Text property as "AO" "RO" "AO, RO" "" values
    /// </summary>
    public string AllSelectedText
    {
        get
        {
            var result = string.Empty;
            // AO is tested before RO, so the result is "AO", "RO" or empty. A combined value is
            // never produced here.
            if (IsAllAoSelected)
            {
                result = "AO";
            }
            else if (IsAllRoSelected)
            {
                result = "RO";
            }

            return result;
        }
    }

    public bool IsAllSelectedVisible
    {
        get => _isAllSelectedVisible;
        set => SetProperty(() => IsAllSelectedVisible, ref _isAllSelectedVisible, value);
    }

    public bool IsAllAoOrRoSelected => IsAllAoSelected || IsAllRoSelected;

    protected bool IsAllAoSelected
    {
        // True when every row has a saved vendor quote (draft or non-draft) with quote infos that
        // are all unsaved (Id null or -1) and of type AvailableOrder. Unlike IsAllRoSelected, this
        // does not require VendorQuoteInfos to be non-empty, so an empty list passes the inner All
        // check.
        get =>
            VendorItems.All(vendorItem
                => (vendorItem.HasQuoteRequestVendorQuoteInfosAtDraft || vendorItem.HasQuoteRequestVendorQuoteInfosAtNonDraft) //any Vendor Quote was saved
                   && vendorItem.QuoteRequestInfoModel != null //and it is data exists
                   && vendorItem.QuoteRequestInfoModel.VendorQuoteInfos.All(f => (f.Id is null or -1) && f.QuoteType == VendorQuoteType.AvailableOrder)); //the data is temporary and the QuoteType == Order (AO)
    }

    protected bool IsAllRoSelected
    {
        // Same shape as IsAllAoSelected, but it also requires at least one VendorQuoteInfos entry
        // and checks for the RateQuote type.
        get =>
            VendorItems.All(vendorItem
                => (vendorItem.HasQuoteRequestVendorQuoteInfosAtDraft || vendorItem.HasQuoteRequestVendorQuoteInfosAtNonDraft) //any Vendor Quote was saved
                   && vendorItem.QuoteRequestInfoModel != null && vendorItem.QuoteRequestInfoModel.VendorQuoteInfos.Any() //and it is data exists
                   && vendorItem.QuoteRequestInfoModel.VendorQuoteInfos.All(f => (f.Id is null or -1) && f.QuoteType == VendorQuoteType.RateQuote)); //the data is temporary and the QuoteType == Quote (RO)
    }

    public bool IsAllPoSelected
    {
        // True when every row has a saved purchase order (draft or non-draft) and at least one
        // PurchaseOrderInfos entry, and every one of those entries is still unsaved, with Id null
        // or -1.
        get =>
            VendorItems.All(vendorItem
                => (vendorItem.HasQuoteRequestPurchaseOrderInfosAtDraft || vendorItem.HasQuoteRequestPurchaseOrderInfosAtNonDraft) //any PO was saved
                   && vendorItem.QuoteRequestInfoModel != null && vendorItem.QuoteRequestInfoModel.PurchaseOrderInfos.Any() //and it is data exists
                   && vendorItem.QuoteRequestInfoModel.PurchaseOrderInfos.All(f => f.Id is null or -1)); //the data is temporary
    }

    public PurchaseOrderStatus PurchaseOrderStatus
    {
        get
        {
            // Gathers the status of every purchase order info across all rows and returns the
            // lowest enum value. When no row has purchase order infos, it falls back to Open.
            var items = VendorItems
                        .Where(c => c.QuoteRequestInfoModel?.PurchaseOrderInfos is not null)
                        .SelectMany(c => c.QuoteRequestInfoModel.PurchaseOrderInfos)
                        .Select(c => c.Status).ToList();

            if (items.Any())
            {
                return items.Min();
            }

            return PurchaseOrderStatus.Open;
        }
    }

    public VendorQuoteStatus VendorQuoteStatus
    {
        get
        {
            // Same as PurchaseOrderStatus, but for the vendor quote infos. With no infos at all,
            // it falls back to Quoted.
            var items = VendorItems
                        .Where(c => c.QuoteRequestInfoModel?.VendorQuoteInfos is not null)
                        .SelectMany(c => c.QuoteRequestInfoModel.VendorQuoteInfos)
                        .Select(c => c.Status).ToList();

            if (items.Any())
            {
                return items.Min();
            }

            return VendorQuoteStatus.Quoted;
        }
    }

    public VendorQuoteStatus Status => Model.Status;

    public bool VendorIsDefault => Model.VendorIsDefault;

    public VendorType VendorType { get; set; }

    /// <summary>
    /// The getter returns null once DestroyInternal clears the reference, or when no parent was
    /// ever set. ValidateSelectedVendor is the only member here that checks for null before using
    /// it.
    /// </summary>
    public ApproveQuoteEditViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<ApproveQuoteEditViewModel>(value);
    }

    public bool IsDifferencePreviousVendorTotalAmountAvailable => DifferencePreviousVendorTotalAmount != decimal.Zero;

    public decimal DifferencePreviousVendorTotalAmount
    {
        get
        {
            // The comparison set is the parent's visible vendors that have no unassigned rows and
            // only available rows, and the baseline is the one with the lowest VendorTotalAmount.
            // For example, a baseline of 80 and this vendor at 100 gives 20. The result is 0 when
            // this vendor is the baseline or the set is empty.
            var anotherVendorTotal = ParentViewModel.Vendors
                .Where(c => !c.IsAnyUnassignedItems && c.IsVisible && c.VendorItems.All(vendorItem => vendorItem.IsItemAvail))
                .ToList()
                .MinBy(c => c.VendorTotalAmount); //Possible Comparison for all, but base current

            if (anotherVendorTotal != null)
            {
                var different = VendorTotalAmount - anotherVendorTotal.VendorTotalAmount;
                if (different != decimal.Zero)
                {
                    return different;
                }
            }

            return decimal.Zero;
        }
    }

    public decimal DifferencePreviousVendorTotalAmountPercentage
    {
        get
        {
            var anotherVendorTotal = ParentViewModel.Vendors
                .Where(c => !c.IsAnyUnassignedItems && c.IsVisible && c.VendorItems.All(vendorItem => vendorItem.IsItemAvail))
                .ToList()
                .MinBy(c => c.VendorTotalAmount); //Possible Comparison for all, but base current

            if (anotherVendorTotal != null)
            {
                var anotherVendorTotalAmount = anotherVendorTotal.VendorTotalAmount;
                var different = VendorTotalAmount - anotherVendorTotalAmount;
                // Only runs when the baseline is positive and this vendor's total is non-zero,
                // which avoids dividing by zero. For example, 100 against a baseline of 80 gives
                // 20 / 80 * 100 = 25.
                if (anotherVendorTotalAmount > decimal.Zero && VendorTotalAmount != decimal.Zero)
                {
                    var result = different / anotherVendorTotalAmount * 100;
                    if (result != decimal.Zero)
                    {
                        return result;
                    }
                }
            }

            return decimal.Zero;
        }
    }

    public bool IsDifferencePreviousCustomerTotalAmountLess => DifferencePreviousCustomerTotalAmount < decimal.Zero;
    public bool IsDifferencePreviousCustomerTotalAmountAvailable => DifferencePreviousCustomerTotalAmount != decimal.Zero;

    public decimal DifferencePreviousCustomerTotalAmount
    {
        get
        {
            var anotherVendorTotal = ParentViewModel.Vendors
                .Where(c => !c.IsAnyUnassignedItems && c.IsVisible && c.VendorItems.All(vendorItem => vendorItem.IsItemAvail))
                .ToList()
                .MinBy(c => c.CustomerTotalAmount); //Possible Comparison for all, but base current

            if (anotherVendorTotal != null)
            {
                var different = CustomerTotalAmount - anotherVendorTotal.CustomerTotalAmount;
                // CustomerTotalAmount is nullable, so the difference can be null, and null is
                // reported as 0. A negative value, which is what
                // IsDifferencePreviousCustomerTotalAmountLess reports, can only happen when this
                // vendor is outside the comparison set, since the baseline is the lowest total
                // inside that set.
                return different ?? decimal.Zero;
            }

            return decimal.Zero;
        }
    }

    public string DifferencePreviousCustomerTotalAmountSufix
    {
        get
        {
            return DifferencePreviousCustomerTotalAmount > decimal.Zero ? "+" : string.Empty;
        }
    }

    public string DifferencePreviousVendorTotalAmountSufix
    {
        get
        {
            return DifferencePreviousVendorTotalAmount > decimal.Zero ? "+" : string.Empty;
        }
    }

    public decimal DifferencePreviousCustomerTotalAmountPercentage
    {
        get
        {
            var anotherVendorTotal = ParentViewModel.Vendors
                .Where(c => !c.IsAnyUnassignedItems && c.IsVisible && c.VendorItems.All(vendorItem => vendorItem.IsItemAvail))
                .ToList()
                .MinBy(c => c.CustomerTotalAmount); //Possible Comparison for all, but base current

            if (anotherVendorTotal != null)
            {
                var anotherVendorTotalAmount = anotherVendorTotal.CustomerTotalAmount;
                var different = CustomerTotalAmount - anotherVendorTotalAmount;
                // Requires a non-null, non-zero baseline and a non-null, non-zero difference. For
                // example, 150 against a baseline of 120 gives 30 / 120 * 100 = 25.
                if (anotherVendorTotalAmount != null && anotherVendorTotalAmount != decimal.Zero
                    && different != null
                    && different != decimal.Zero)
                {
                    var result = different.Value / anotherVendorTotalAmount.Value * 100;
                    if (result != decimal.Zero)
                    {
                        return result;
                    }
                }
            }

            return decimal.Zero;
        }
    }

    public decimal VendorTotalAmount
    {
        get
        {
            var totalPrice = decimal.Zero;

            // Locked rows are skipped. Each remaining row adds its price times the requested
            // quantity, and a row with no requested item adds 0.
            foreach (var item in VendorItems.Where(x => !x.IsItemLocked))
            {
                var itemTotalQty = item.GetRequestedItem()?.Qty ?? decimal.Zero;

                if (item.IsItemAvail)
                {
                    totalPrice += item.DisplayListCost.GetValueOrDefault() * itemTotalQty;
                }
                else
                {
                    // When this vendor cannot supply the row, the highest DisplayListCost any
                    // vendor has for the same item and unit of measure is used instead. This
                    // vendor's own unavailable row is included in that search. For example, with
                    // quantity 10 and other vendors at 5 and 7, the row adds 70.
                    var itemAvail = ParentViewModel.Vendors
                        .SelectMany(x => x.VendorItems)
                        .Where(i => i.ItemId == item.ItemId && i.UnitOfMeasureId == item.UnitOfMeasureId)
                        .ToArray();

                    if (itemAvail.Any())
                    {
                        totalPrice += itemAvail.Max(c => c.DisplayListCost).GetValueOrDefault() * itemTotalQty;
                    }
                }
            }

            return totalPrice;
        }
    }

    public bool IsShowVendorTotalAmount
    {
        get
        {
            // The set here is visible vendors with no unassigned rows, without the
            // every-row-available filter the difference properties use. The result is true only
            // when this instance, compared by Equals, has the lowest total and no unavailable row
            // that still carries a positive ListCost.
            var anotherVendorTotal = ParentViewModel.Vendors
                .Where(c => !c.IsAnyUnassignedItems && c.IsVisible)
                .MinBy(c => c.VendorTotalAmount); //Possible Comparison for all, but base current

            if (anotherVendorTotal != null && anotherVendorTotal.Equals(this))
            {
                if (anotherVendorTotal.VendorItems.Count(c => !c.IsItemAvail && c.ListCost.HasValue && c.ListCost.Value > decimal.Zero) == 0)
                {
                    return true;
                }
            }

            return false;
        }
    }

    public bool IsShowCustomerTotalAmount
    {
        get
        {
            // Same rule as IsShowVendorTotalAmount, but the lowest CustomerTotalAmount picks the
            // vendor.
            var anotherVendorTotal = ParentViewModel.Vendors
                .Where(c => !c.IsAnyUnassignedItems && c.IsVisible)
                .MinBy(c => c.CustomerTotalAmount); //Possible Comparison for all, but base current

            if (anotherVendorTotal != null && anotherVendorTotal.Equals(this))
            {
                if (anotherVendorTotal.VendorItems.Count(c => !c.IsItemAvail && c.ListCost.HasValue && c.ListCost.Value > decimal.Zero) == 0)
                {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Adds up each row's Amount, with null amounts left out of the sum. The Old comparison mode in
    /// CheckIsBestVendorTotal ranks vendors by this value.
    /// </summary>
    public decimal? VendorTotal => VendorItems.Sum(x => x.Amount);

    public decimal? CustomerTotalAmount
    {
        get
        {
            // Built the same way as VendorTotalAmount, but with CustomerRate instead of
            // DisplayListCost. Unavailable rows take the highest CustomerRate any vendor has for
            // the same item and unit of measure. The running total starts at 0 and only non-null
            // products are added, so it stays non-null.
            var totalPrice = (decimal?) decimal.Zero;

            foreach (var item in VendorItems.Where(x => !x.IsItemLocked))
            {
                var itemTotalQty = item.GetRequestedItem()?.Qty ?? decimal.Zero;

                if (item.IsItemAvail)
                {
                    totalPrice += item.CustomerRate.GetValueOrDefault() * itemTotalQty;
                }
                else
                {
                    var itemAvail = ParentViewModel.Vendors
                        .SelectMany(x => x.VendorItems)
                        .Where(i => i.ItemId == item.ItemId && i.UnitOfMeasureId == item.UnitOfMeasureId)
                        .ToArray();

                    if (itemAvail.Any())
                    {
                        totalPrice += itemAvail.Max(c => c.CustomerRate).GetValueOrDefault() * itemTotalQty;
                    }
                }
            }

            return totalPrice;
        }
    }

    public decimal? SelectedMyTotal
    {
        get
        {
            // Rows are paired with the parent's requested items by index, which relies on both
            // lists being in the same order, as FillItems builds them. If the counts differ, for
            // example after RemoveItem, the result is 0. Only selected rows add DisplayListCost
            // times the requested quantity.
            if (VendorItems.Count == ParentViewModel.RequestedItems.Count)
            {
                var total = 0.0m;
                //количество загруженных в таблицу итемов
                var count = VendorItems.Count;

                for (var i = 0; i < count; i++)
                {
                    var item = VendorItems[i];

                    if (item.IsSelected)
                    {
                        total += (item.DisplayListCost.GetValueOrDefault() * ParentViewModel.RequestedItems[i].Qty).GetValueOrDefault();
                    }
                }

                return total;
            }

            return decimal.Zero;
        }
    }

    public decimal? SelectedCustomerTotal
    {
        get
        {
            // Uses the same index pairing and count check as SelectedMyTotal, but with
            // CustomerRate.
            if (VendorItems.Count == ParentViewModel.RequestedItems.Count)
            {
                var total = 0.0m;
                //количество загруженных в таблицу итемов
                var count = VendorItems.Count;

                for (var i = 0; i < count; i++)
                {
                    var item = VendorItems[i];
                    if (item.IsSelected)
                    {
                        total += (item.CustomerRate.GetValueOrDefault() * ParentViewModel.RequestedItems[i].Qty).GetValueOrDefault();
                    }
                }

                return total;
            }

            return decimal.Zero;
        }
    }

    public long VendorId => Model.VendorId;

    public long? VendorQuoteId => Model.Id;

    public string VendorName => Model.VendorName;

    /// <summary>
    /// Emails of vendor contacts
    /// </summary>
    public ObservableCollection<string> VendorContacts
    {
        get => _vendorContacts;
        set => SetProperty(() => VendorContacts, ref _vendorContacts, value);
    }

    /// <summary>
    /// Selected emails of vendor contacts
    /// </summary>
    [ActionRule(Action = "ValidateVendorContacts", Order = 1, ErrorMessageCode = "v_RequiredMessage", ValidateNullValue = true)]
    public ObservableCollection<string> SelectedVendorContacts
    {
        get => _selectedVendorContacts;
        set => SetProperty(() => SelectedVendorContacts, ref _selectedVendorContacts, value);
    }

    public bool CanAssignVendor
    {
        // True when at least one selected requested item does not already list this vendor among
        // its vendors.
        get => ParentViewModel.RequestedItems
            .Where(x => x.Selected)
            .Any(x => x.Vendors.All(c => VendorId != c.VendorId));
    }

    public ObservableRangeCollection<QuoteRejectReasonDto> QuoteRejectReasons
    {
        get => _quoteRejectReasons;
        set => SetProperty(() => QuoteRejectReasons, ref _quoteRejectReasons, value);
    }

    /// <summary>
    /// This is passed as IsDisableValidationProperty to the RequiredRule on
    /// SelectedQuoteRejectReason. It is true when PreReject is off, when the parent's IsCreatePo is
    /// set, or when no row of this vendor is selected.
    /// </summary>
    public bool RequiredSelectedQuoteRejectReason => !PreReject || ParentViewModel.IsCreatePo || VendorItems.All(c => !c.IsSelected);

    [RequiredRule(IsDisableValidationProperty = nameof(RequiredSelectedQuoteRejectReason))]
    public QuoteRejectReasonDto? SelectedQuoteRejectReason
    {
        get => Model.QuoteRejectReason;
        set
        {
            // The reason is stored on Model. Any change makes the parent re-check its commands.
            if (SetProperty(() => SelectedQuoteRejectReason, () => Model.QuoteRejectReason, Model, value))
            {
                ParentViewModel.RaiseCanExecuteChanged();
            }
        }
    }

    /// <summary>
    /// This is passed as IsDisableValidationProperty to the RequiredRule on SelectedEmailTemplate.
    /// It is true while no row of this vendor is selected.
    /// </summary>
    public bool IsSelectedEmailTemplateRequired => VendorItems.All(c => !c.IsSelected);

    [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(IsSelectedEmailTemplateRequired))]
    public EmailTemplateDto? SelectedEmailTemplate
    {
        get => Model.EmailTemplate;
        set
        {
            if (SetProperty(() => SelectedEmailTemplate, () => Model.EmailTemplate, Model, value))
            {
                ParentViewModel.RaiseCanExecuteChanged();
            }
        }
    }

    public ObservableRangeCollection<EmailTemplateDto> EmailTemplates
    {
        get => _emailTemplates;
        set => SetProperty(() => EmailTemplates, ref _emailTemplates, value);
    }

    /// <summary>
    /// EmailListRule validates the CC text. The value lives only in this view model and is not
    /// copied into Model.
    /// </summary>
    [EmailListRule]
    public string? CC
    {
        get => _cc;
        set => SetProperty(() => CC, ref _cc, value);
    }
    #endregion

    #region Public methods

    /// <summary>
    /// This is async void, so callers continue before the template lookup finishes.
    /// ValidateRequired and the parent refresh at the end run only after that await, when a lookup
    /// is started.
    /// </summary>
    public async void SetVendor(VendorListDto? model, bool skipContactCardsLoad = false)
    {
        // The backing field is written directly, so when Map calls this method the SelectedVendor
        // setter, its change notification and its ActionRule do not run.
        _selectedVendor = model;
        Model.VendorId = model?.Id ?? default;
        Model.VendorName = model?.Name;

        RaisePropertyChanged(nameof(VendorName));

        if (!skipContactCardsLoad)
        {
            LoadVendorContactCards(false);
        }

        // For a custom-added column, LoadItems replaces Model.Items with the new vendor's linked
        // items and rebuilds the rows.
        if (IsCustomAdd)
        {
            LoadItems();
        }

        // A default template is looked up only when none is selected and the vendor id is
        // non-zero. The lookup uses the parent's business object type and the VendorQuote action.
        // If the parent has no type, the template stays null.
        if (SelectedEmailTemplate == null && Model.VendorId != default)
        {
            var businessObjectType = ParentViewModel.GetBusinessObjectType();
            if (businessObjectType != null)
            {
                SelectedEmailTemplate = await _emailTemplateService.LoadVendorTemplate(Model.VendorId, businessObjectType.Value, EmailTemplateActionType.VendorQuote);
            }
            else
            {
                SelectedEmailTemplate = null;
            }
        }

        ValidateRequired();
        ParentViewModel.RaiseCanExecuteChanged();
    }

    public override void Map(ApproveVendorQuoteModel model)
    {
        // The confirmed delivery date comes from the row with the latest DeliveryDateTimeTo, or
        // DeliveryDateTime when To is missing, among rows that have a DeliveryDateTime. It is set
        // before base.Map so the mapped model already carries it.
        var lastItem = model.Items.Where(c => c.DeliveryDateTime.HasValue).MaxBy(c => c.DeliveryDateTimeTo ?? c.DeliveryDateTime);
        if (lastItem != null)
        {
            model.ConfirmedDeliveryDate = new OrderDateModel
                                          {
                                              Date = lastItem.DeliveryDateTime,
                                              DateFrom = lastItem.DeliveryDateTimeFrom,
                                              DateTo = lastItem.DeliveryDateTimeTo
                                          };
        }

        base.Map(model);

        // When the parent order is Quoted, a vendor counts as Quoted if its quote has an Id and
        // Quoted status. Otherwise it needs Submitted status. Either way, UseSaveModelSelection
        // keeps the saved IsSelected and IsVisible values.
        if (ParentViewModel.Status == TenderOrderStatus.Quoted)
        {
            VendorType = model.Id.HasValue && model.Status == VendorQuoteStatus.Quoted
                ? VendorType.Quoted
                : VendorType.NotQuoted;

            if (VendorType == VendorType.Quoted && !model.UseSaveModelSelection)
            {
                model.IsSelected = model.IsVisible = true;
            }
        }
        else
        {
            VendorType = model.Id.HasValue && model.Status == VendorQuoteStatus.Submitted
                ? VendorType.Quoted
                : VendorType.NotQuoted;

            // Outside the Quoted state, selection and visibility follow VendorType exactly, so a
            // NotQuoted vendor is hidden and deselected. In the Quoted branch above, NotQuoted
            // vendors keep whatever the model had.
            if (!model.UseSaveModelSelection)
            {
                model.IsSelected = model.IsVisible = VendorType == VendorType.Quoted;
            }
        }

        // Rebuilds the selected vendor from the mapped id and name only, and skips loading contact
        // cards. Because SetVendor is async void, the template lookup can still be running when
        // Map returns.
        SetVendor(new VendorListDto { Id = Model.VendorId, Name = Model.VendorName }, true);
        ParentViewModel.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Returns false while the rows are not built yet. Otherwise it matches the item id and unit of
    /// measure, where a null unit only matches a null unit.
    /// </summary>
    public bool IsItemAvail(long itemId, long? unitOfMeasureId)
    {
        if (_vendorItems == null)
        {
            return false;
        }

        return _vendorItems.Any(c => c.ItemId == itemId && c.UnitOfMeasureId == unitOfMeasureId && c.IsItemAvail);
    }

    /// <summary>
    /// Removes the first row matching the item and unit of measure, and does nothing when there is
    /// no match.
    /// </summary>
    public void RemoveItem(long itemId, long? unitOfMeasureId)
    {
        var item = VendorItems.FirstOrDefault(c => c.ItemId == itemId && c.UnitOfMeasureId == unitOfMeasureId);

        if (item != null)
        {
            VendorItems.Remove(item);
        }
    }

    /// <summary>
    /// This is async void, so VendorItems is replaced only after the settings and every row's
    /// Initialize have been awaited. Callers regain control before that.
    /// </summary>
    public async void FillItems(IList<ApproveTenderOrderItemModel> requestedItems, IList<LinkedVendorItemModel> linkedItems, ComparePricingMode mode = ComparePricingMode.Old)
    {
        var vendorItems = new ObservableCollection<ApproveVendorQuoteItemViewModel>();

        // The settings are cached in _settings for the bulk update methods and passed to each
        // row's Map.
        _settings = await _companySettingsProvider.Get();

        //вставляем все запрошенные итемы
        foreach (var requestedItem in requestedItems)
        {
            var vm = DependencyLocatorBase.DependencyContainer.Resolve<ApproveVendorQuoteItemViewModel>();

            // A row model is first matched by SaleOrderItemId. The row works on the DeepClone
            // result rather than on the entry in Model.Items.
            var existItemModel = Model.Items.FirstOrDefault(x => x.SaleOrderItemId == requestedItem.SaleOrderItemId);
            var newVendorQuoteItemModel = existItemModel.DeepClone();

            if (existItemModel is null)
            {
                // Fallback when no SaleOrderItemId matches: the entry with the same item and unit
                // of measure and the highest Id is taken, and its Id is cleared so the row is
                // treated as a new quote item. If nothing matches either, Map receives null.
                newVendorQuoteItemModel = Model.Items
                                               .Where(x => x.ItemId == requestedItem.ItemId &&
                                                           x.UnitOfMeasureId == requestedItem.UnitOfMeasureId)
                                               .OrderByDescending(x => x.Id).FirstOrDefault().DeepClone();

                if (newVendorQuoteItemModel is not null)
                {
                    newVendorQuoteItemModel.Id = null;
                }
            }

            // Property suppression is on while the row is mapped and initialized, and turned off
            // afterwards.
            vm.ChangeSuppressProperty(true);
            vm.ParentViewModel = this;
            vm.Map(newVendorQuoteItemModel, requestedItem, linkedItems, _settings.UseMarginForSellingPrice, _settings.ComparisonRoundUpToTwoDigits);
            await vm.Initialize();
            vm.ChangeSuppressProperty(false);

            vendorItems.Add(vm);
        }

        VendorItems = vendorItems;

        // In Old mode, a row with zero Cost or zero AvailableQty raises the flag. In New mode,
        // only a null Amount does.
        if (mode == ComparePricingMode.Old)
        {
            AnyItemHasZeroValues = _vendorItems.Any(c => c.Cost == decimal.Zero || c.AvailableQty == decimal.Zero);
        }
        else
        {
            AnyItemHasZeroValues = _vendorItems.Any(x => x.Amount == null);
        }

        // Not awaited, so margins and costs fill in after FillItems has published VendorItems.
        InitVendorItemsRates();
    }

    internal async void InitVendorItemsRates()
    {
        if (VendorItems == null)
        {
            return;
        }

        // Margins for all distinct SaleOrderItemId values come from a single LoadMargins call.
        // Each row then receives its own subset, and the rows are loaded one after another.
        var itemIds = VendorItems.Select(x => x.SaleOrderItemId).Distinct().ToList();

        var margins = await _vendorService.LoadMargins(VendorId, itemIds);

        foreach (var vendorItem in VendorItems)
        {
            var itemMargins = margins.Where(x => x.SaleOrderItemId == vendorItem.SaleOrderItemId).ToList();
            await vendorItem.LoadCostAndMargins(itemMargins);
        }
    }

    /// <summary>
    /// Every difference and suffix property is computed on read and has no backing field, so
    /// bindings see new values only when a call like this one raises them.
    /// </summary>
    internal void RaiseDifferencePrevious()
    {
        RaisePropertyChanged(nameof(DifferencePreviousVendorTotalAmount));
        RaisePropertyChanged(nameof(DifferencePreviousVendorTotalAmountPercentage));

        RaisePropertyChanged(nameof(DifferencePreviousCustomerTotalAmount));
        RaisePropertyChanged(nameof(DifferencePreviousCustomerTotalAmountSufix));
        RaisePropertyChanged(nameof(DifferencePreviousCustomerTotalAmountPercentage));

        RaisePropertyChanged(nameof(IsDifferencePreviousVendorTotalAmountAvailable));
        RaisePropertyChanged(nameof(IsDifferencePreviousCustomerTotalAmountLess));
        RaisePropertyChanged(nameof(IsDifferencePreviousCustomerTotalAmountAvailable));
        RaisePropertyChanged(nameof(DifferencePreviousVendorTotalAmountSufix));
    }

    public async void RaiseIsAll()
    {
        // Waits 400 ms before reading the flags. The status properties are raised only when every
        // row has the matching saved infos, and the text, the all-selected flags and the reject
        // reason validation are refreshed every time.
        await Task.Delay(400);
        if (IsAllPoSelected && VendorItems.All(vendorItem => vendorItem.HasQuoteRequestPurchaseOrderInfosAtNonDraft || vendorItem.HasQuoteRequestPurchaseOrderInfosAtDraft))
        {
            RaisePropertyChanged(nameof(PurchaseOrderStatus));
        }

        if (IsAllAoOrRoSelected && VendorItems.All(vendorItem => vendorItem.HasQuoteRequestVendorQuoteInfosAtNonDraft || vendorItem.HasQuoteRequestVendorQuoteInfosAtDraft))
        {
            RaisePropertyChanged(nameof(VendorQuoteStatus));
        }

        RaisePropertyChanged(nameof(AllSelectedText));
        RaisePropertyChanged(nameof(IsAllAoOrRoSelected));
        RaisePropertyChanged(nameof(IsAllPoSelected));

        Validate(() => SelectedQuoteRejectReason);
    }

    /// <summary>
    /// Visibility is made to follow the current selection, and the vendor, contacts and template
    /// are validated again.
    /// </summary>
    public void ApplySelected()
    {
        IsVisible = IsSelected;

        ValidateRequired();
    }

    /// <summary>
    /// Uses First, so it throws InvalidOperationException when no row matches the item and unit of
    /// measure.
    /// </summary>
    public ApproveVendorQuoteItemViewModel GetItem(long itemId, long? unitOfMeasureId)
    {
        return VendorItems.First(c => c.ItemId == itemId && c.UnitOfMeasureId == unitOfMeasureId);
    }

    public ItemVendorModel GetAvailItemWithVendor(long itemId, long? unitOfMeasureId)
    {
        // Looks for an available row with a positive ListCost. A model is returned in every case,
        // with Item left null when there is no such row and Vendor set to this column.
        var item = VendorItems.FirstOrDefault(c => c.ItemId == itemId && c.IsItemAvail && c.UnitOfMeasureId == unitOfMeasureId && c.ListCost.HasValue && c.ListCost.Value > decimal.Zero);

        return new ItemVendorModel {Vendor = this, Item = item};
    }

    /// <summary>
    /// Does nothing when the company setting DoNotUpdateItemsInBulkOnComparison is on. Otherwise
    /// the edited row's ListCost is copied to every other row of this vendor with the same ItemId.
    /// </summary>
    public async void BulkUpdateListCost(ApproveVendorQuoteItemViewModel approveVendorQuoteItemViewModel)
    {
        if (_settings.DoNotUpdateItemsInBulkOnComparison)
        {
            return;
        }

        var tempCost = approveVendorQuoteItemViewModel.TempListCost;
        var itemRelatedPorao = VendorItems.Where(x => x.ItemId == approveVendorQuoteItemViewModel.ItemId && x != approveVendorQuoteItemViewModel);

        foreach (var vendorQuoteItemViewModel in itemRelatedPorao)
        {
            // If the other row has its own non-null unit that differs, the cost is converted. For
            // example, a price per box is converted into that row's unit by RecalculateItemCost. A
            // row with a null unit receives the raw cost through the else branch.
            if (vendorQuoteItemViewModel.Model.UnitOfMeasureId != null && vendorQuoteItemViewModel.Model.UnitOfMeasureId != approveVendorQuoteItemViewModel.Model.UnitOfMeasureId)
            {
                var fromCost = approveVendorQuoteItemViewModel.ListCost;
                var recalculatedCost = await _unitOfMeasureManager.RecalculateItemCost(fromCost, approveVendorQuoteItemViewModel.Model.UnitOfMeasureId, vendorQuoteItemViewModel.Model.UnitOfMeasureId);

                vendorQuoteItemViewModel.SafeUpdateListCost(recalculatedCost); //updates item list cost
                // Converted rows get the edited row's TempListCost back after SafeUpdateListCost,
                // so the temporary value is kept as it was.
                vendorQuoteItemViewModel.TempListCost = tempCost; //keep max price tmp value
            }
            else
            {
                vendorQuoteItemViewModel.SafeUpdateListCost(approveVendorQuoteItemViewModel.ListCost);
            }
        }

        // Customer rates of the related rows are recalculated next, and then the parent re-sorts
        // its vendors.
        BulkUpdateCustomerRate(approveVendorQuoteItemViewModel);
        ParentViewModel.SortVendors(true);
    }

    /// <summary>
    /// Asks every other row of this vendor with the same ItemId to recalculate its customer rate.
    /// It stops early under the same company setting as BulkUpdateListCost.
    /// </summary>
    public void BulkUpdateCustomerRate(ApproveVendorQuoteItemViewModel approveVendorQuoteItemViewModel)
    {
        if (_settings.DoNotUpdateItemsInBulkOnComparison)
        {
            return;
        }

        var itemRelatedPorao = VendorItems.Where(x => x.ItemId == approveVendorQuoteItemViewModel.ItemId && x != approveVendorQuoteItemViewModel);

        foreach (var vendorQuoteItemViewModel in itemRelatedPorao)
        {
            vendorQuoteItemViewModel.RecalculateCustomerRate(true);
        }
    }

    /// <summary>
    /// Raises the computed totals and unassigned indicators so bindings read them again, and
    /// rebuilds the stored UnassignedItemsNames.
    /// </summary>
    public void RaiseAmounts()
    {
        RaisePropertyChanged(() => SelectedCustomerTotal);
        RaisePropertyChanged(() => SelectedMyTotal);
        RaisePropertyChanged(() => CustomerTotalAmount);
        RaisePropertyChanged(() => VendorTotalAmount);

        RaisePropertyChanged(() => UnassignedItemsCount);
        RaisePropertyChanged(() => IsAnyUnassignedItems);
        RaisePropertyChanged(() => IsBestVendorTotalPrice);
        RaisePropertyChanged(() => IsShowVendorTotalAmount);
        RaisePropertyChanged(() => IsShowCustomerTotalAmount);

        UpdateUnassignedItemsNames();
    }

    /// <summary>
    /// Only available rows with a positive ListCost for the item and unit are changed. Old mode
    /// compares Cost with bestCost and New mode compares ListCost, so rows outside that filter keep
    /// their previous IsBestPrice.
    /// </summary>
    public void HighlightBestPriceVendorItems(long itemId, long? unitOfMeasureId, decimal bestCost, ComparePricingMode mode)
    {
        foreach (var vendorItem in VendorItems.Where(c => c.ItemId == itemId && c.UnitOfMeasureId == unitOfMeasureId && c.IsItemAvail && c.ListCost > decimal.Zero).ToArray())
        {
            if (mode == ComparePricingMode.Old)
            {
                vendorItem.IsBestPrice = vendorItem.Cost == bestCost;
            }
            else
            {
                vendorItem.IsBestPrice = vendorItem.ListCost == bestCost;
            }
        }
    }

    /// <summary>
    /// Vendors qualify when they are visible and every row is available with a positive ListCost.
    /// Ties mark more than one vendor as best, and if no vendor qualifies, IsBestVendorTotalPrice
    /// is left as it was.
    /// </summary>
    public void CheckIsBestVendorTotal(ComparePricingMode mode)
    {
        var validVendors = ParentViewModel.Vendors
                                          .Where(c => c.IsVisible && c.VendorItems.All(d => d.IsItemAvail && d.ListCost > decimal.Zero))
                                          .ToList();

        if (validVendors.Any())
        {
            if (mode == ComparePricingMode.Old)
            {
                var minTotal = validVendors.Min(c => c.VendorTotal);
                IsBestVendorTotalPrice = VendorTotal == minTotal;
            }
            else
            {
                var minTotal = validVendors.Min(x => x.VendorTotalAmount);
                IsBestVendorTotalPrice = VendorTotalAmount == minTotal;
            }
        }

        // Clearing the delivery flag here, and the price flags in CheckIsBestGeneralDelivery,
        // means the last Check* method called decides which highlight is shown.
        IsBestGeneralDelivery = false;
    }

    /// <summary>
    /// Uses the same qualifying vendors as CheckIsBestVendorTotal and compares CustomerTotalAmount
    /// in every mode. It clears the delivery flag but leaves IsBestVendorTotalPrice alone.
    /// </summary>
    public void CheckIsBestCustomerTotal()
    {
        var validVendors = ParentViewModel.Vendors
                                          .Where(c => c.IsVisible && c.VendorItems.All(d => d.IsItemAvail && d.ListCost > decimal.Zero))
                                          .ToList();

        if (validVendors.Any())
        {
            var minTotal = validVendors.Min(x => x.CustomerTotalAmount);
            IsBestCustomerTotalPrice = CustomerTotalAmount == minTotal;
        }

        IsBestGeneralDelivery = false;
    }

    public void CheckIsBestGeneralDelivery()
    {
        var validVendors = ParentViewModel.Vendors
                                          .Where(c => c.IsVisible && c.VendorItems.All(d => d.IsItemAvail && d.ListCost > decimal.Zero));

        if (validVendors.Any())
        {
            // A vendor with no ConfirmedDeliveryDate yields a null date. Min over
            // nullable dates skips nulls.
            var minTotal = validVendors.Min(c => c.Model.ConfirmedDeliveryDate?.Date);
            IsBestGeneralDelivery = this.Model?.ConfirmedDeliveryDate?.Date is not null
                                        && base.Model.ConfirmedDeliveryDate.Date == minTotal;
        }

        // Both price highlights are switched off whenever the delivery highlight is computed.
        IsBestVendorTotalPrice = false;
        IsBestCustomerTotalPrice = false;
    }

    /// <summary>
    /// Runs the rules on the vendor, its contacts and its email template. SetVendor, ApplySelected
    /// and InitializeInternal call it.
    /// </summary>
    public void ValidateRequired()
    {
        Validate(() => SelectedVendor);
        Validate(() => SelectedVendorContacts);
        Validate(() => SelectedEmailTemplate);
    }

    public void OpenRelatedOrder(long? id, BusinessObjectType businessObjectType)
    {
        _transactionNavigationHelper.OpenTransaction(businessObjectType, id);
    }

    #endregion

    #region Private methods

    protected override async Task<bool> InitializeInternal()
    {
        var result = await base.InitializeInternal();

        // Validates only after the base initialization has finished, so the rules see the
        // initialized state.
        ValidateRequired();

        return result;
    }

    /// <summary>
    /// Compares with Equals, so this column keeps its own selection while every other column in the
    /// parent is cleared.
    /// </summary>
    private void UnselectOtherSelectedItems()
    {
        var otherViewModels = ParentViewModel.Vendors.Where(c => !c.Equals(this));
        foreach (var otherViewModel in otherViewModels)
        {
            otherViewModel.SelectedItem = null;
        }
    }

    /// <summary>
    /// When a template is selected, its Id is placed in ViewParams before the dialog opens.
    /// Otherwise Id is cleared and the typed name is passed as AddNewSearch.
    /// </summary>
    private void EditEmailTemplate(string? name)
    {
        if (SelectedEmailTemplate != null)
        {
            _viewParams["Id"] = SelectedEmailTemplate.Id;
        }
        else
        {
            _viewParams["Id"] = null;
            _viewParams["AddNewSearch"] = name;
        }

        AddEmailTemplate(name);
    }

    /// <summary>
    /// Runs only when the dialog returns an EmailTemplateDto. The returned template becomes the
    /// selection either way.
    /// </summary>
    private void AddEmailTemplate(string? name)
    {
        var result = _navigationExplorer.ShowEmailTemplateEditDialog();
        if (result.HasOutputResult<EmailTemplateDto>())
        {
            var model = result.GetOutputResult<EmailTemplateDto>();

            // A template whose Id is already listed is not added again. A null collection is
            // created holding just the new template.
            if (EmailTemplates?.FirstOrDefault(x => x.Id == model.Id) == null)
            {
                if (EmailTemplates == null)
                {
                    EmailTemplates = new ObservableRangeCollection<EmailTemplateDto> { model };
                }
                else
                {
                    EmailTemplates.Add(model);
                }
            }

            SelectedEmailTemplate = model;
        }
    }

    /// <summary>
    /// Destroys every row before dropping the parent reference and running the base clean-up.
    /// </summary>
    protected override void DestroyInternal()
    {
        if (VendorItems != null)
        {
            foreach (var vendorItemViewModel in VendorItems)
            {
                vendorItemViewModel.Destroy();
            }
        }

        ParentViewModel = null;
        base.DestroyInternal();
    }

    /// <summary>
    /// Works like EditEmailTemplate, but fills the base ViewParams for the reject reason dialog.
    /// </summary>
    private void EditNewQuoteRejectReason(string? reason)
    {
        if (SelectedQuoteRejectReason != null)
        {
            ViewParams["Id"] = SelectedQuoteRejectReason.Id;
        }
        else
        {
            ViewParams["Id"] = null;
            ViewParams["AddNewSearch"] = reason;
        }

        AddNewQuoteRejectReason(reason);
    }

    /// <summary>
    /// Runs only when the dialog returns a QuoteRejectReasonDto. The reason is added when its Id is
    /// not yet listed, creating the collection if needed, and then selected.
    /// </summary>
    private void AddNewQuoteRejectReason(string? reason)
    {
        var result = _quotingNavigationExplorer.ShowQuoteRejectReasonDialog();
        if (result.HasOutputResult<QuoteRejectReasonDto>())
        {
            var model = result.GetOutputResult<QuoteRejectReasonDto>();

            if (QuoteRejectReasons?.FirstOrDefault(x => x.Id == model.Id) == null)
            {
                if (QuoteRejectReasons == null)
                {
                    QuoteRejectReasons = new ObservableRangeCollection<QuoteRejectReasonDto> { model };
                }
                else
                {
                    QuoteRejectReasons.Add(model);
                }
            }

            SelectedQuoteRejectReason = model;
        }
    }

    /// <summary>
    /// A filter with Skip 0 starts a new list, and later pages are appended. The return value
    /// reports whether this page had any results.
    /// </summary>
    private async Task<bool> SearchQuoteRejectReasonByName(SearchFilterModel filter)
    {
        var result = await _quotingService.Search(filter);
        if (filter.Skip == 0)
        {
            QuoteRejectReasons = new ObservableRangeCollection<QuoteRejectReasonDto>(result);
        }
        else
        {
            QuoteRejectReasons.AddRange(result);
        }

        return result.Any();
    }

    private async Task<bool> SearchEmailTemplatesByNameAsync(SearchFilterModel filter)
    {
        var businessObjectType = ParentViewModel.GetBusinessObjectType();
        // Without a business object type from the parent, no search runs and true is returned.
        if (businessObjectType is null)
        {
            return true;
        }

        var result = await _emailTemplateService.Search(filter, businessObjectType.Value, type: EmailTemplateType.User);
        if (filter.Skip == 0)
        {
            EmailTemplates = new ObservableRangeCollection<EmailTemplateDto>(result);
        }
        else
        {
            EmailTemplates.AddRange(result);
        }

        return result.Any();
    }

    /// <summary>
    /// The name filter is limited to active vendors. Paging works as in the other search methods.
    /// </summary>
    private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
    {
        var vendorFilter = VendorBaseFilter.FromNameFilter(filter.GetNameFilter(), ActiveState.Active);
        var result = await _vendorService.SearchVendors(vendorFilter);

        if (filter.Skip == 0)
        {
            Vendors = new ObservableRangeCollection<VendorListDto>(result);
        }
        else
        {
            Vendors.AddRange(result);
        }

        return result.Any();
    }

    /// <summary>
    /// Passes when no vendor is chosen. Otherwise it fails only if another column in the parent,
    /// compared by reference, already has the same vendor id. This is what produces the
    /// v_vendorIsAlreadyUsed error.
    /// </summary>
    private bool ValidateSelectedVendor()
    {
        if (IsEmpty)
        {
            return true;
        }

        return ParentViewModel == null || SelectedVendor == null || ParentViewModel.Vendors == null
            || !ParentViewModel.Vendors.Any(x => x.VendorId == SelectedVendor.Id && !ReferenceEquals(x, this));
    }

    /// <summary>
    /// Every call also makes the parent re-check its commands. Contacts are required only for a
    /// vendor that is chosen, visible and selected, and that has at least one selected row.
    /// </summary>
    private bool ValidateVendorContacts()
    {
        ParentViewModel.RaiseCanExecuteChanged();
        return IsEmpty
            || !IsVisible
            || !IsSelected
            || VendorItems.All(c => !c.IsSelected)
            || SelectedVendorContacts?.Any() == true;
    }

    /// <summary>
    /// Rebuilds VendorContacts from Model.VendorEmails. The selection always gets a new collection
    /// instance, so SetProperty sees a change.
    /// </summary>
    private void MapVendorContacts()
    {
        VendorContacts = Model.VendorEmails == null
            ? new ObservableCollection<string>()
            : new ObservableCollection<string>(Model.VendorEmails);

        // With contacts available and nothing selected, the first contact is selected.
        if (VendorContacts.Any() && (_selectedVendorContacts == null || !_selectedVendorContacts.Any()))
            {
                // By default, select the first element
                var vendorContact = VendorContacts.First();
                SelectedVendorContacts = new ObservableCollection<string> { vendorContact };
            }
        
        else if (_selectedVendorContacts != null && _selectedVendorContacts.Any())
        {
            // An existing selection is copied as it is, without checking that its entries still
            // appear in VendorContacts.
            var newSelectedVendorEmails = new ObservableCollection<string>();
            
            // Iterate through selected emails
            foreach (var email in _selectedVendorContacts)
            {
                newSelectedVendorEmails.Add(email);
            }

            SelectedVendorContacts = newSelectedVendorEmails;
        }
        else
        {
            SelectedVendorContacts = new ObservableCollection<string>();
        }
    }

    private void SelectedVendorContacts_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        Model.SelectedVendorEmails = SelectedVendorContacts.ToList();
    }

    private void LoadVendorEmails()
    {
        LoadVendorContactCards(true);
    }

    /// <summary>
    /// Loads the emails of the vendor's purchase order contact cards (each once, plus the vendor's
    /// own email when no card carries it) into VendorContacts. With selectDefault the selection is
    /// replaced by the cards checked by default; otherwise MapVendorContacts keeps it.
    /// </summary>
    public async Task LoadVendorContactCards(bool selectDefault = false)
    {
        var cards = new List<VendorContactCardShortModel>();
        if (SelectedVendor?.Id != null)
        {
            cards = await _vendorService.SearchShortContactCards(new VendorContactCardFilterModel
            {
                VendorIds = new List<long> { SelectedVendor.Id.Value },
                Name = string.Empty,
                PurchaseOrder = true,
            });
        }

        // Card emails are de-duplicated without regard to case. The vendor's own email is added
        // only when no card carries it in any casing. For example, cards with "a@x" and "b@x" plus
        // a vendor email "A@X" give ["a@x", "b@x"].
        var emails = cards.Where(x => !string.IsNullOrEmpty(x.Email)).Select(x => x.Email).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
        if (!string.IsNullOrWhiteSpace(SelectedVendor?.Email) && !emails.Contains(SelectedVendor.Email, StringComparer.OrdinalIgnoreCase))
        {
            emails.Add(SelectedVendor.Email);
        }

        Model.VendorEmails = emails;
        if (selectDefault)
        {
            // The backing field is set without notification, so MapVendorContacts below treats
            // these cards as the existing selection and publishes them. If no card is checked by
            // default, it falls back to the first contact.
            _selectedVendorContacts = new ObservableCollection<string>(cards.Where(x => x.CheckedByDefault && !string.IsNullOrEmpty(x.Email)).Select(x => x.Email).Distinct(StringComparer.OrdinalIgnoreCase));
        }

        MapVendorContacts();
    }

    /// <summary>
    /// Opens the contact card dialog for the selected vendor (the card is saved at once), then
    /// reloads the contacts and adds the new card's email to the selection.
    /// </summary>
    private async Task AddNewContact()
    {
        ViewParams["InputParameter"] = new VendorCreateContactCardModel
        {
            VendorId = SelectedVendor!.Id!.Value,
            SaveImmediately = true
        };

        var contactCardId = _navigationExplorer.ShowVendorContactCardEditDialog().GetOutputResult<long>();
        // A result of 0 means no card id came back from the dialog, and nothing is reloaded.
        if (contactCardId == default)
        {
            return;
        }

        await LoadVendorContactCards();
        var email = (await _vendorService.LoadShortContactCardsByIds(new List<long> { contactCardId })).FirstOrDefault()?.Email;
        // After the reload, the new card's email is appended unless the selection already contains
        // it, using the default case-sensitive match. The selection is replaced with a new
        // collection rather than changed in place.
        if (!string.IsNullOrEmpty(email) && SelectedVendorContacts?.Contains(email) != true)
        {
            SelectedVendorContacts = new ObservableCollection<string>((SelectedVendorContacts ?? new ObservableCollection<string>()).Append(email));
        }
    }

    private void AssignVendorToAll()
    {
        // Toggles the assignment: if every available unlocked row is selected, all of them are
        // deselected, and otherwise all of them are selected.
        var isVendorAssignedToAll = !IsVendorAssignedToAll;
        var vendorItems = VendorItems.Where(x => !x.IsItemLocked && x.IsItemAvail).ToList();

        for (var i = 0; i < vendorItems.Count; i++)
        {
            var item = vendorItems[i];
            if (!item.IsItemAvail)
            {
                continue;
            }

            item.IsSelected = isVendorAssignedToAll;
            // The flag is true only for the last row, which lets dependent updates run once after
            // the loop. Unavailable rows are left out of the list.
            item.RaiseIsSelectedDependentProperties(i == vendorItems.Count - 1);
        }
    }

    private async void LoadItems()
    {
        if (SelectedVendor != null && ParentViewModel.RequestedItems != null)
        {
            // Collects the requested items' ItemId values and fetches the links for this single
            // vendor.
            var saleOrderItemId = ParentViewModel.RequestedItems.Select(c => c.ItemId).ToArray();
            var linkedItems = await _vendorItemsService.GetLinkedVendorItemsAsync(new[] { SelectedVendor.Id!.Value }, saleOrderItemId);

            // Keeps only links that have an Id and belong to the selected vendor. Each new row
            // model takes its costs from the link and its customer rate and unit of measure from
            // the first requested item with the same ItemId.
            var newItems = linkedItems.Where(linkedVendorItem => linkedVendorItem.Id != null && linkedVendorItem.VendorId == SelectedVendor.Id)
                                      .Select(linkedVendorItem =>
                                      {
                                          var relatedRequestedItem = ParentViewModel.RequestedItems.First(c => c.ItemId == linkedVendorItem.ItemId);
                                          return new ApproveVendorQuoteItemModel
                                                 {
                                                     Discount = linkedVendorItem.Discount,
                                                     ListCost = linkedVendorItem.ListCost,
                                                     LastCost = linkedVendorItem.LastCost,
                                                     ItemId = linkedVendorItem.ItemId,
                                                     IsItemAvail = linkedVendorItem.Id != null,
                                                     ItemVendorCostUpdateDate = linkedVendorItem.ItemVendorCostUpdateDate,
                                                     RequestedToBeUnassigned = linkedVendorItem.RequestedToBeUnassigned,
                                                     CustomerRate = relatedRequestedItem.CustomerRate,
                                                     UnitOfMeasureAbbreviation = relatedRequestedItem.UnitOfMeasureAbbreviation,
                                                     UnitOfMeasureId = relatedRequestedItem.UnitOfMeasureId,
                                                 };
                                      })
                                      .ToList();

            // The model's items are replaced completely, so rows left from the previous vendor do
            // not survive.
            Model.Items.Clear();

            foreach (var item in newItems)
            {
                Model.Items.Add(item);
            }

            var requestedItems = ParentViewModel.RequestedItems.Select(c => c.Model).ToArray();

            // Rebuilds the rows in New pricing mode, so AnyItemHasZeroValues is based on null
            // Amount values.
            FillItems(requestedItems, linkedItems, ComparePricingMode.New);
        }
    }

    /// <summary>
    /// Stores the display names of the unassigned rows, using the same test as
    /// IsAnyUnassignedItems, and raises the property because it is not computed.
    /// </summary>
    private void UpdateUnassignedItemsNames()
    {
        UnassignedItemsNames = VendorItems
                               .Where(c => !c.IsItemLocked && (!c.IsItemAvail || !c.ListCost.HasValue || c.ListCost.Value == decimal.Zero))
                               .Select(x => x.GetRequestedItem().DisplayItemName)
                               .ToList();

        RaisePropertyChanged(() => UnassignedItemsNames);
    }
    #endregion
}
