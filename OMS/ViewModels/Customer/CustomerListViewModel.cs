/*
 * Runs the customer list screen. The filter fields bound to the view are copied into a
 * CustomerFilter by ApplySearchParams, the base list searches the customer service with it, and
 * each returned CustomerDto is wrapped in a CustomerTransactionTabItemViewModel row.
 * InitializeInternal has to run first: it initializes the child panels, reads company settings and
 * the current user's roles to seed the balance, channel and sales rep defaults, applies values
 * passed in through ViewParams, loads the first page and then subscribes to customer and account
 * lock messages. A change of selected row runs UpdateTransactionInfo, which loads that customer's
 * extra info, transaction list, attached files and account lock banner. Most actions pass their
 * input to the next screen through shared ViewParams keys such as "InputParameter", "Id" and
 * "InputModel", so each value has to be written before the navigation call that opens the screen.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using Microsoft.Win32;
using OMS.Attributes;
using OMS.Core.Base.Security;
using OMS.Core.Managers;
using OMS.Core.Managers.Interfaces;
using OMS.Core.Providers;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Payment;
using OMS.Helpers.Security;
using OMS.Models.Shared;
using OMS.Models.Shared.Customer;
using OMS.Domain.Models.Customer;
using OMS.Models.Shared.Customer.Hold.AccountLock;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Enums.Customer;
using OMS.Models.Shared.ExcelModels;
using OMS.Models.Shared.Filter.Customer;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.Filter.Reports;
using OMS.Models.Shared.Invoice;
using OMS.Models.Shared.Payment.Params;
using OMS.Navigation;
using OMS.Remote.Mappers;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders;
using OMS.Remote.Services.Payment;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.JournalEntry;
using OMS.Shared.Common.Enums.Storage;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models.ExcelModels;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Excel;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Customer.AccountLock;
using OMS.ViewModels.Customer.AccountLock.Helpers;
using OMS.ViewModels.Customer.CustomerEditViewModel;
using OMS.ViewModels.Customer.CustomerTransaction;
using OMS.ViewModels.Customer.DetailedPanels;
using OMS.ViewModels.Customer.Models;
using OMS.ViewModels.SaleOrder.Edit.CustomerLastSold;
using OMS.View.Email.Models;
using SimpleInjector;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace OMS.ViewModels.Customer;

public partial class CustomerListViewModel : ListViewModel<CustomerDto, CustomerFilter, CustomerTransactionTabItemViewModel>
{
    private string _name;
    private string _location;
    private string _email;
    private string _customerPhone;
    /// <summary>
    /// Set from the "OrderItemIds" view parameter in InitFilterParams. CreateSaleOrder passes it on
    /// and then sets it to null, so a second order started from the same list gets no lines.
    /// </summary>
    private IList<OMS.Models.Shared.SaleOrder.InitSaleOrderItemParamModel> _orderItemIds;
    /// <summary>
    /// Starts as the first ActiveStates entry (All), as set in the constructor, and is overwritten
    /// when a saved filter is passed in.
    /// </summary>
    private KeyValuePair<string, ActiveState> _selectedActiveState;
    private CustomerTransactionListViewModel _customerTransactionList;
    /// <summary>
    /// Opens the edit, sale order, customer credit, journal entry and delete log report screens.
    /// The invoice, merge, bulk-save, check and customer type dialogs go through
    /// _navigationExplorer, which is injected as a separate parameter.
    /// </summary>
    private readonly NavigationExplorer _explorer;
    private readonly CustomerTypeService _customerTypeService;
    private readonly SalesRepresentativeService _salesRepService;
    private readonly OrderBulkActionStatusService _orderBulkActionStatusService;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly CustomerService _customerService;
    private readonly PaymentService _paymentService;
    private readonly IExcelHelper _excelHelper;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly SyncEntityManager _syncEntityManager;
    private readonly SecurityManager _securityManager;
    private readonly ISalesRepFilterRestrictionHelper _salesRepFilterRestrictionHelper;
    private readonly DialogHelper _dialogHelper;
    private readonly PaymentMapper _paymentMapper;
    private readonly ISendEmailManager _sendEmailManager;
    private readonly MessageDialog _messageDialog;

    private ObservableRangeCollection<CustomerTypeDto> _customerTypes;
    private CustomerTypeDto _customerType;
    private ObservableRangeCollection<SalesRepresentativeDto> _salesReps;
    private SalesRepresentativeDto _selectedSalesRep;
    private ObservableRangeCollection<SalesRepresentativeDto> _altSalesReps;
    private ObservableRangeCollection<SalesRepresentativeDto> _selectedAltSalesReps;
    private bool _onlyOpenBalance;
    /// <summary>
    /// Not sent to the server under its own name: ApplySearchParams copies it into
    /// Filter.ExcludeInReviewInvoicesFromPaymentTransactions.
    /// </summary>
    private bool _qbBalance;
    private bool _showQbBalanceWarning;
    /// <summary>
    /// Set from company settings only for users in the Accountant role and false for everyone else.
    /// A customer name passed under "OpenCustomerListName" turns it on regardless of role.
    /// </summary>
    private bool _calculateCustomerBalance;
    /// <summary>
    /// Stays true until ApplySalesRepRestrictions replaces it with the value the restriction helper
    /// returns for the current user.
    /// </summary>
    private bool _canChangeAltSalesRepFilter = true;
    private bool _excludeChannels;
    private bool _showCustomerBalanceColumn;
    private AmountPastDueDto _totalAmountPastDue;
    /// <summary>
    /// Written only by UpdateTransactionInfo, which raises the change for HasInfoList by hand
    /// because that property has no setter.
    /// </summary>
    private bool _hasInfoList;
    private List<CustomerInfoDto> _infoList;
    private string _billingAddress;
    private bool _includeProformaInvoices;
    private bool _includeInReviewInvoices;

    /// <summary>
    /// Created once and reused. LoadAccountLockBannerAsync fills it for the selected customer, and
    /// UpdateTransactionInfo resets it when no customer with an id is selected.
    /// </summary>
    public AccountLockBannerViewModel AccountLockBanner { get; } = new();
    private readonly AccountLockService _accountLockService;
    private readonly IDispatchInvoker _dispatchInvoker;

    /// <summary>
    /// Only stores the injected services and child view models; nothing is loaded until
    /// InitializeInternal runs. The constructor also builds the active state choices and links the
    /// last-sold panel back to this list.
    /// </summary>
    public CustomerListViewModel(ViewParams viewParams, CustomerService customerService, NavigationExplorer explorer,
        NavigationManager navigationManager, Messenger messenger, CustomerPaymentPanel paymentPanel,
        CustomerTypeService customerTypeService, NavigationExplorer navigationExplorer,
        AttachFilesListViewModel attachFilesListViewModel,
        BulkCreateCustomerStatementDetailedPanelViewModel bulkCreateStatementsPanel,
        BulkInviteCustomerToMarketplaceDetailedPanelViewModel bulkInviteCustomerToMarketplacePanel,
        AddCustomerTypeViewModel addCustomerTypePopup,
        IExcelHelper excelHelper,
        ImportCustomersDetailedPanelViewModel importCustomersDetailedPanelViewModel,
        CustomerLastSoldDetailedPanelViewModel customerLastSoldDetailedPanelViewModel,
        CompanySettingsProvider companySettingsProvider, SalesRepresentativeService salesRepService,
        ISalesRepFilterRestrictionHelper salesRepFilterRestrictionHelper, SecurityManager securityManager, SyncEntityManager syncEntityManager, DialogHelper dialogHelper,
        OrderBulkActionStatusService orderBulkActionStatusService, PaymentMapper paymentMapper, PaymentService paymentService, CustomerQuickViewDetailedPanelViewModel customerQuickViewDetailedPanelViewModel, ISendEmailManager sendEmailManager, AccountLockService accountLockService, IDispatchInvoker dispatchInvoker, MessageDialog messageDialog) : base(viewParams, customerService, navigationManager,
        messenger)
    {
        _accountLockService = accountLockService;
        _dispatchInvoker = dispatchInvoker;
        _explorer = explorer;
        _customerTypeService = customerTypeService;
        _navigationExplorer = navigationExplorer;
        _excelHelper = excelHelper;
        _dialogHelper = dialogHelper;
        _orderBulkActionStatusService = orderBulkActionStatusService;
        _paymentMapper = paymentMapper;
        _paymentService = paymentService;
        _sendEmailManager = sendEmailManager;
        _messageDialog = messageDialog;
        PaymentPanel = paymentPanel;
        _customerService = customerService;
        // The choices follow the order All, Active, Inactive, and each label comes from the
        // display name attribute on the enum value.
        ActiveStates = new List<KeyValuePair<string, ActiveState>>
        {
            new(AttributeHelper.GetDisplayName<ActiveState>(ActiveState.All), ActiveState.All),
            new(AttributeHelper.GetDisplayName<ActiveState>(ActiveState.Active), ActiveState.Active),
            new(AttributeHelper.GetDisplayName<ActiveState>(ActiveState.Inactive), ActiveState.Inactive),
        };
        _selectedActiveState = ActiveStates.First();
        AttachFilesList = attachFilesListViewModel;
        BulkCreateStatementsPanel = bulkCreateStatementsPanel;
        BulkInviteCustomerToMarketplacePanel = bulkInviteCustomerToMarketplacePanel;
        AddCustomerTypePopup = addCustomerTypePopup;
        ImportCustomersDetailedPanel = importCustomersDetailedPanelViewModel;
        CustomerQuickViewDetailedPanel = customerQuickViewDetailedPanelViewModel;
        CustomerLastSoldDetailedPanelViewModel = customerLastSoldDetailedPanelViewModel;
        _companySettingsProvider = companySettingsProvider;
        _salesRepService = salesRepService;
        _securityManager = securityManager;
        _salesRepFilterRestrictionHelper = salesRepFilterRestrictionHelper;
        _syncEntityManager = syncEntityManager;
        // The last-sold panel gets this list as its parent here, before any of the panels are
        // initialized.
        CustomerLastSoldDetailedPanelViewModel.ParentViewModel = this;
    }

    /// <summary>
    /// Given a fresh Guid for each upload by UploadToBulkSave and passed to the bulk-save dialog as
    /// "InputParameter".
    /// </summary>
    protected Guid ActionIdentifier { get; set; }

    public DelegateCommand ShowLastCustomerSoldCommand => GetCommand(() => ShowLastCustomerSoldCommand, ShowLastCustomerSold);

    /// <summary>
    /// Enabled only while at least one row is checked. SelectionChanged calls
    /// RaiseCanExecuteChanged so that the view asks again after each check or uncheck.
    /// </summary>
    public DelegateCommand CreateBulkStatementsCommand
        => GetCommand(() => CreateBulkStatementsCommand, CreateBulkStatements, IsAnyCustomersSelected);

    public DelegateCommand BulkSendPaymentLinkCommand
        => GetCommand(() => BulkSendPaymentLinkCommand, BulkSendPaymentLink, IsAnyCustomersSelected);

    public DelegateCommand AddCustomerTypeCommand
       => GetCommand(() => AddCustomerTypeCommand, AddCustomerType, CanAddCustomerType);

    public DelegateCommand InviteCustomerToMarketplaceCommand
    => GetCommand(() => InviteCustomerToMarketplaceCommand, InviteCustomerToMarketplace, CanInviteCustomerToMarketplace);

    /// <summary>
    /// The can-execute check needs only one checked row. MergeCustomersAsync itself rejects a
    /// selection of fewer than two with a warning.
    /// </summary>
    public SimpleAsyncDelegateCommand MergeCustomersCommand
    => GetAsyncCommand(() => MergeCustomersCommand, MergeCustomersAsync, CanMergeCustomers);

    /// <summary>
    /// Takes a RefundType command parameter, which is passed through to the check dialog. It is
    /// enabled whenever any row is selected, whatever the type.
    /// </summary>
    public DelegateCommand RefundCommand => GetCommand<DelegateCommand, RefundType>(() => RefundCommand, Refund, CanRefund);
    /// <summary>
    /// These four commands have no can-execute check. Their handlers write customer parameters only
    /// when a row is selected and open their screen either way.
    /// </summary>
    public DelegateCommand PayForInvoicesCommand => GetCommand(() => PayForInvoicesCommand, PayForInvoice);
    public DelegateCommand CreateSaleOrderCommand => GetCommand(() => CreateSaleOrderCommand, CreateSaleOrder);
    public DelegateCommand CreateCustomerCreditCommand => GetCommand(() => CreateCustomerCreditCommand, CreateCustomerCredit);
    public DelegateCommand CreateJournalEntryCommand => GetCommand(() => CreateJournalEntryCommand, CreateJournalEntry);
    public DelegateCommand ShowOrderDeleteLogsReportCommand
     => GetCommand(() => ShowOrderDeleteLogsReportCommand, ShowOrderDeleteLogsReport);

    /// <summary>
    /// Backs a paged sales rep lookup. It returns false once a page comes back empty, which tells
    /// the caller there are no more rows.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchSalesRepByNameCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchSalesRepByNameCommand, SearchSalesRepByName);

    public AsyncDelegateCommand<SearchFilterModel> SearchCustomerTypesByNameCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchCustomerTypesByNameCommand, SearchCustomerTypesByName);

    /// <summary>
    /// The selected customer's id is handed to the invoices screen under "OpenInvoiceCustomerId" in
    /// the shared view parameters.
    /// </summary>
    public DelegateCommand SendEmailCommand => GetCommand(() => SendEmailCommand, () =>
    {
        ViewParams["OpenInvoiceCustomerId"] = SelectedModel.Id;

        _navigationExplorer.ShowInvoices();
    });

    public DelegateCommand ShowCustomerQuickViewCommand => GetCommand(() => ShowCustomerQuickViewCommand, ShowCustomerQuickView);

    public SimpleAsyncDelegateCommand UploadFileCommand
        => GetAsyncCommand(() => UploadFileCommand, UploadFileAsync);

    public SimpleAsyncDelegateCommand UploadPaymentsFileCommand
    => GetAsyncCommand(() => UploadPaymentsFileCommand, UploadPaymentsFileAsync);

    public SimpleAsyncDelegateCommand UploadCustomerItemsFileCommand
        => GetAsyncCommand(() => UploadCustomerItemsFileCommand, UploadCustomerItemsFileAsync);

    public SimpleAsyncDelegateCommand UploadCustomerContactsCommand
    => GetAsyncCommand(() => UploadCustomerContactsCommand, UploadCustomerContactsAsync);

    public SimpleAsyncDelegateCommand ExportExcelCommand
        => GetAsyncCommand(() => ExportExcelCommand, ExportExcel);

    public SimpleAsyncDelegateCommand ExportCustomerItemsExcelCommand
        => GetAsyncCommand(() => ExportCustomerItemsExcelCommand, ExportCustomerItemsExcel);

    /// <summary>
    /// Set to null in DestroyInternal after the panel is destroyed, so it must not be used once the
    /// list is destroyed.
    /// </summary>
    public CustomerPaymentPanel PaymentPanel { get; private set; }

    public BulkCreateCustomerStatementDetailedPanelViewModel BulkCreateStatementsPanel { get; set; }

    public BulkInviteCustomerToMarketplaceDetailedPanelViewModel BulkInviteCustomerToMarketplacePanel { get; set; }

    public AddCustomerTypeViewModel AddCustomerTypePopup { get; set; }

    public ImportCustomersDetailedPanelViewModel ImportCustomersDetailedPanel { get; set; }
    public CustomerLastSoldDetailedPanelViewModel CustomerLastSoldDetailedPanelViewModel { get; private set; }
    public CustomerQuickViewDetailedPanelViewModel CustomerQuickViewDetailedPanel { get; set; }

    public AttachFilesListViewModel AttachFilesList { get; set; }

    public List<KeyValuePair<string, ActiveState>> ActiveStates { get; set; }

    /// <summary>
    /// Recomputed in SelectionChanged and reset to false in ClearFilter. The view reads it through
    /// the read-only SelectAll property.
    /// </summary>
    private bool _selectAll;

    public bool SelectAll => _selectAll;

    public KeyValuePair<string, ActiveState> SelectedActiveState
    {
        get => _selectedActiveState;
        set
        {
            _selectedActiveState = value;
            RaisePropertyChanged(() => SelectedActiveState);
        }
    }

    public CustomerTransactionListViewModel CustomerTransactionList
    {
        get => _customerTransactionList;
        set
        {
            _customerTransactionList = value;
            RaisePropertyChanged(() => CustomerTransactionList);
        }
    }

    public ObservableRangeCollection<SalesRepresentativeDto> SalesReps
    {
        get => _salesReps;
        set
        {
            _salesReps = value;
            RaisePropertyChanged(() => SalesReps);
        }
    }

    public SalesRepresentativeDto SelectedSalesRep
    {
        get => _selectedSalesRep;
        set
        {
            _selectedSalesRep = value;
            RaisePropertyChanged(() => SelectedSalesRep);
        }
    }

    public ObservableRangeCollection<SalesRepresentativeDto> AltSalesReps
    {
        get => _altSalesReps;
        set
        {
            _altSalesReps = value;
            RaisePropertyChanged(() => AltSalesReps);
        }
    }

    public ObservableRangeCollection<SalesRepresentativeDto> SelectedAltSalesReps
    {
        get => _selectedAltSalesReps;
        set
        {
            _selectedAltSalesReps = value;
            RaisePropertyChanged(() => SelectedAltSalesReps);
        }
    }

    public bool CanChangeAltSalesRepFilter
    {
        get => _canChangeAltSalesRepFilter;
        set
        {
            _canChangeAltSalesRepFilter = value;
            RaisePropertyChanged(() => CanChangeAltSalesRepFilter);
        }
    }

    public ObservableRangeCollection<CustomerTypeDto> CustomerTypes
    {
        get => _customerTypes;
        set
        {
            _customerTypes = value;
            RaisePropertyChanged(() => CustomerTypes);
        }
    }

    public bool OnlyOpenBalance
    {
        get => _onlyOpenBalance;
        set
        {
            _onlyOpenBalance = value;
            RaisePropertyChanged(() => OnlyOpenBalance);
        }
    }

    public bool QbBalance
    {
        get => _qbBalance;
        set
        {
            _qbBalance = value;
            RaisePropertyChanged(() => QbBalance);
        }
    }

    /// <summary>
    /// Set from QbBalance after each load, so it reflects the value used by the last search and not
    /// the checkbox as it stands now.
    /// </summary>
    public bool ShowQbBalanceWarning
    {
        get => _showQbBalanceWarning;
        set
        {
            _showQbBalanceWarning = value;
            RaisePropertyChanged(() => ShowQbBalanceWarning);
        }
    }

    /// <summary>
    /// The company setting captured at initialization. ClearFilter restores IncludeProformaInvoices
    /// to this value instead of to false.
    /// </summary>
    public bool IncludeProformaInvoicesInCustomerBalanceDefault { get; set; }

    public bool IncludeProformaInvoices
    {
        get => _includeProformaInvoices;
        set
        {
            _includeProformaInvoices = value;
            RaisePropertyChanged(() => IncludeProformaInvoices);
        }
    }

    /// <summary>
    /// The company setting captured at initialization. ClearFilter restores IncludeInReviewInvoices
    /// from it.
    /// </summary>
    public bool IncludeInReviewInvoicesInCustomerBalanceDefault { get; set; }
    public bool IncludeInReviewInvoices
    {
        get => _includeInReviewInvoices;
        set
        {
            _includeInReviewInvoices = value;
            RaisePropertyChanged(() => IncludeInReviewInvoices);
        }
    }

    public bool CalculateCustomerBalance
    {
        get => _calculateCustomerBalance;
        set
        {
            _calculateCustomerBalance = value;
            RaisePropertyChanged(() => CalculateCustomerBalance);
        }
    }

    public string Name
    {
        get => _name;
        set
        {
            _name = value;
            RaisePropertyChanged(() => Name);
        }
    }

    private bool _showOnlyInternal;

    public bool ShowOnlyInternal
    {
        get => _showOnlyInternal;
        set
        {
            _showOnlyInternal = value;
            RaisePropertyChanged(() => ShowOnlyInternal);
        }
    }

    public bool ExcludeChannels
    {
        get => _excludeChannels;
        set
        {
            _excludeChannels = value;
            RaisePropertyChanged(() => ExcludeChannels);
        }
    }

    public string Location
    {
        get => _location;
        set
        {
            _location = value;
            RaisePropertyChanged(() => Location);
        }
    }

    public string Email
    {
        get => _email;
        set
        {
            _email = value;
            RaisePropertyChanged(() => Email);
        }
    }

    private bool _onlyExcluded;

    public bool OnlyExcluded
    {
        get => _onlyExcluded;
        set
        {
            _onlyExcluded = value;
            RaisePropertyChanged(() => OnlyExcluded);
        }
    }

    [PhoneNumber]
    public string CustomerPhone
    {
        get => _customerPhone;
        set
        {
            _customerPhone = value;
            RaisePropertyChanged(() => CustomerPhone);
        }
    }

    public CustomerTypeDto CustomerType
    {
        get => _customerType;
        set
        {
            _customerType = value;
            RaisePropertyChanged(() => CustomerType);
        }
    }

    /// <summary>
    /// Updated in ApplySearchParams, so turning on the balance calculation shows the column only
    /// after the next search runs.
    /// </summary>
    public bool ShowCustomerBalanceColumn
    {
        get => _showCustomerBalanceColumn;
        set
        {
            _showCustomerBalanceColumn = value;
            RaisePropertyChanged(() => ShowCustomerBalanceColumn);
        }
    }

    /// <summary>
    /// Read from company settings once, in InitializeInternal.
    /// </summary>
    public bool ShowCustomerDisplayName { get; set; }

    /// <summary>
    /// Set to the current sales rep for users in the Salesperson role and null for everyone else.
    /// ClearFilter puts the sales rep filter back to this value.
    /// </summary>
    public SalesRepresentativeDto DefaultSalesRep { get; set; }

    public override string NoItemsMessage => Resources.Dictionary.l_customersNotFound;
    /// <summary>
    /// When set, it is given to the transaction list as its opening tab on creation. The
    /// "OpenCustomerListName" parameter sets it to Payments.
    /// </summary>
    public CustomerTransactionTabs? SelectedTab { get; set; }

    public AmountPastDueDto TotalAmountPastDue
    {
        get => _totalAmountPastDue;
        set
        {
            _totalAmountPastDue = value;
            RaisePropertyChanged(() => TotalAmountPastDue);
        }
    }

    public bool HasInfoList => _hasInfoList;

    public List<CustomerInfoDto> InfoList
    {
        get => _infoList;
        set
        {
            _infoList = value;
            RaisePropertyChanged(() => InfoList);
        }
    }

    public string BillingAddress
    {
        get => _billingAddress;
        set
        {
            _billingAddress = value;
            RaisePropertyChanged(() => BillingAddress);
        }
    }

    /// <summary>
    /// Raised by each EnrichAccountLockIconsAsync call. A call whose number is no longer current
    /// after its await throws its results away.
    /// </summary>
    private int _accountLockIconsGeneration;

    /// <summary>
    /// SelectAll becomes true only when every row is checked. On an empty list it is also true,
    /// because All over no items is true. The commands that depend on the selection are then asked
    /// to re-check whether they can run.
    /// </summary>
    public void SelectionChanged()
    {
        _selectAll = Items.All(x => x.Selected);
        RaisePropertyChanged(() => SelectAll);
        RaiseCanExecuteChanged();
    }

    protected override async Task<bool> InitializeInternal()
    {
        // Hooks the selection change handler before anything loads, so the first selection made by
        // the initial load already runs UpdateTransactionInfo.
        AttachEvents();

        await PaymentPanel.Initialize();
        await BulkCreateStatementsPanel.Initialize();
        await BulkInviteCustomerToMarketplacePanel.Initialize();
        await ImportCustomersDetailedPanel.Initialize();
        await AddCustomerTypePopup.Initialize();

        await CustomerQuickViewDetailedPanel.Initialize();

        // Set before the filter is created so that the load at the end of this method is allowed
        // to run.
        CanLoad = true;

        Filter = new CustomerFilter();

        var companySettings = await _companySettingsProvider.Get();
        ShowCustomerDisplayName = companySettings.ShowCustomerDisplayNameOnCustomerList;
        // The backing fields are written directly, and only the changes that are needed are raised
        // below. The company value is also kept as the default that ClearFilter restores.
        _includeProformaInvoices = companySettings.IncludeProformaInvoicesInCustomerBalance;
        IncludeProformaInvoicesInCustomerBalanceDefault = companySettings.IncludeProformaInvoicesInCustomerBalance;

        _includeInReviewInvoices = companySettings.IncludeInReviewInvoicesInCustomerBalance;
        IncludeInReviewInvoicesInCustomerBalanceDefault = companySettings.IncludeInReviewInvoicesInCustomerBalance;

        if (_securityManager.CurrentUser.Roles.Contains(UserRoles.Accountant))
        {
            _calculateCustomerBalance = companySettings.CalculateBalanceOnCustomersList;
        }
        else
        {
            _calculateCustomerBalance = false;
        }

        RaisePropertyChanged(() => CalculateCustomerBalance);
        RaisePropertyChanged(() => IncludeProformaInvoices);

        // Users without the InsidersClub role start with channels excluded. ClearFilter applies
        // the same rule again.
        if (!_securityManager.CurrentUser.Roles.Contains(UserRoles.InsidersClub))
        {
            _excludeChannels = true;
            RaisePropertyChanged(() => ExcludeChannels);
        }

        // A salesperson starts with the list narrowed to their own sales rep. The field is written
        // directly, and its change is raised later, in InitFilterParams, if a name parameter is
        // present.
        if (_securityManager.CurrentUser.Roles.Contains(UserRoles.Salesperson))
        {
            DefaultSalesRep = _securityManager.CurrentSalesRep;
            _selectedSalesRep = DefaultSalesRep;
        }

        var altSalesReps = await _salesRepService.GetAllDtoWithNoRep(true);
        AltSalesReps = new ObservableRangeCollection<SalesRepresentativeDto>(altSalesReps);

        // Must run after AltSalesReps is loaded, because the enforced alternate sales rep
        // selection is picked from that list.
        ApplySalesRepRestrictions();

        _customerType = await _customerTypeService.GetDefaultFilterCustomerType();
        RaisePropertyChanged(() => CustomerType);
        RaisePropertyChanged(() => ShowCustomerDisplayName);

        // Runs after the settings and role defaults so that values passed in by another screen
        // override them. For example, "OpenCustomerListName" clears the sales rep that was just
        // set for a salesperson.
        InitFilterParams();
        InitCounters();

        // The first load comes before the message subscriptions, so a customer change message
        // cannot trigger a refresh while the first page is still loading.
        await LoadInternalAsync();

        AfterInitAction();

        // A modified customer reloads every row already shown. An account lock change carries a
        // customer id, but all visible rows have their lock icons reloaded.
        Messenger.Register<CustomerDto>(EventMessageTypes.CustomerModified, RefreshListAfterNewModel, this);
        Messenger.Register<long>(EventMessageTypes.AccountLockChanged, RefreshAccountLockIcons, this);

        return true;
    }

    /// <summary>
    /// Applies values that another screen put in ViewParams. "InputFilterParams" restores a whole
    /// saved filter and is left in place. "OpenCustomerListName" and "OpenCustomerLisPhone" are
    /// removed once read, so they apply only on this opening, while "Email" and "ShowOnlyExcluded"
    /// stay. Later blocks win: a name passed in separately replaces the saved filter's name.
    /// </summary>
    protected override void InitFilterParams()
    {
        if (ViewParams.HasValue<CustomerFilter>("InputFilterParams"))
        {
            var filter = ViewParams.Get<CustomerFilter>("InputFilterParams");

            _name = filter.Name;
            RaisePropertyChanged(nameof(Name));

            _location = filter.Location;
            RaisePropertyChanged(nameof(Location));

            _email = filter.Email;
            RaisePropertyChanged(nameof(Email));

            _customerPhone = filter.CustomerPhone;
            RaisePropertyChanged(nameof(CustomerPhone));

            // If no choice matches the saved state, FirstOrDefault gives the default pair, whose
            // key is null.
            _selectedActiveState = ActiveStates.FirstOrDefault(x => x.Value == filter.ActiveState);
            RaisePropertyChanged(nameof(SelectedActiveState));

            _onlyOpenBalance = filter.OnlyOpenBalance;
            RaisePropertyChanged(nameof(OnlyOpenBalance));

            _calculateCustomerBalance = filter.CalculateCustomerBalance;
            RaisePropertyChanged(nameof(CalculateCustomerBalance));
        }

        if (ViewParams.HasValue<string>("OpenCustomerListName"))
        {
            var name = ViewParams.Get<string>("OpenCustomerListName");
            ViewParams.RemoveParams("OpenCustomerListName");

            // The sales rep is cleared so that a salesperson's default rep does not narrow the
            // search for the named customer.
            _selectedSalesRep = null;
            RaisePropertyChanged(nameof(SelectedSalesRep));
            _name = name;
            RaisePropertyChanged(nameof(Name));

            // Opening the list by name also turns on the balance calculation and makes Payments
            // the tab for the transaction list.
            _calculateCustomerBalance = true;
            RaisePropertyChanged(nameof(CalculateCustomerBalance));

            SelectedTab = CustomerTransactionTabs.Payments;
        }

        if (ViewParams.HasValue<string>("OpenCustomerLisPhone"))
        {
            var customerPhone = ViewParams.Get<string>("OpenCustomerLisPhone");
            ViewParams.RemoveParams("OpenCustomerLisPhone");

            _customerPhone = customerPhone;
            RaisePropertyChanged(nameof(CustomerPhone));
        }

        if (ViewParams.HasValue<string>("Email"))
        {
            var email = ViewParams.Get<string>("Email");

            _email = email;
            RaisePropertyChanged(nameof(Email));
        }

        if (ViewParams.HasValue<bool>("ShowOnlyExcluded"))
        {
            _onlyExcluded = ViewParams.Get<bool>("ShowOnlyExcluded");
            RaisePropertyChanged(nameof(OnlyExcluded));
        }

        // An offer's lines (its Create SO, "No" path) go to the order this list creates, not to a later one.
        _orderItemIds = ViewParams.Get<IList<OMS.Models.Shared.SaleOrder.InitSaleOrderItemParamModel>>("OrderItemIds");
        // Removed once read so that the lines are claimed by this list only.
        ViewParams.RemoveParams("OrderItemIds");
    }

    /// <summary>
    /// Selects the first row whose customer name or company name equals Filter.Name exactly. With
    /// Name "Acme", a row "Acme" is selected but "Acme Ltd" is not, and with no match SelectedModel
    /// becomes null. Sync statuses and lock icons are then loaded for the rows.
    /// </summary>
    protected override async Task ActionAfterLoad(bool concat)
    {
        SelectedModel = Items.FirstOrDefault(x => x.CustomerName == Filter.Name || x.CompanyName == Filter.Name);

        if (SelectedModel != null && _customerTransactionList != null)
        {
            // The tab is applied to a transaction list that already exists. A new one gets
            // SelectedTab when UpdateTransactionInfo creates it.
            _customerTransactionList.SelectedTab = SelectedTab ?? CustomerTransactionTabs.Payments;
        }

        // Only the page window of the filter is checked. With Skip 50 and Take 50 on a list of 80
        // rows, statuses are loaded for rows 51 to 80, the page that was just appended.
        await _syncEntityManager.LoadStatuses(Items.Skip((int)Filter.Skip).Take((int)Filter.Take).OfType<ISyncEntityViewModel>().ToList());

        await EnrichAccountLockIconsAsync();
    }

    protected override void AttachEvents()
    {
        base.AttachEvents();

        // Removed again in DestroyInternal. Without that removal the handler would keep running
        // for a destroyed list.
        SelectedModelChanged.Add(UpdateTransactionInfo);
    }

    /// <summary>
    /// Synchronous messenger target. The reload runs fire-and-forget.
    /// </summary>
    protected void RefreshListAfterNewModel(CustomerDto value)
    {
        RefreshListAfterNewModelAsync(value).Forget();
    }

    protected async Task RefreshListAfterNewModelAsync(CustomerDto value)
    {
        Wait();

        var selectedCustomerId = SelectedModel?.Id;

        // Skip 0 and Take of the current row count reload every row already shown in one call.
        // After scrolling to 150 rows, all 150 are fetched again with the current filter.
        var searchCustomerModels = await _customerService.Search(Filter, 0, Items.Count);

        Items.ReplaceRange(MapSearchResultToItems(searchCustomerModels));

        // Selection is restored by id. If the customer no longer matches the filter, nothing is
        // selected.
        SelectedModel = Items.FirstOrDefault(x => x.Id == selectedCustomerId);

        await EnrichAccountLockIconsAsync();

        Wait(false);
    }

    /// <summary>
    /// Copies every filter field bound to the view into Filter just before a search. Values typed
    /// since the last search are not used until this runs.
    /// </summary>
    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();

        Filter.Name = Name;
        Filter.Location = Location;
        Filter.Email = Email;
        Filter.CustomerPhone = CustomerPhone;
        Filter.ActiveState = SelectedActiveState.Value;
        Filter.CustomerTypeId = CustomerType?.Id;
        Filter.OnlyOpenBalance = OnlyOpenBalance;
        Filter.ShowOnlyInternal = ShowOnlyInternal;
        Filter.CalculateCustomerBalance = CalculateCustomerBalance;
        Filter.SalesRepresentativeId = SelectedSalesRep?.Id;
        // Alternate sales rep entries without an id are dropped, and a null selection leaves
        // AltSalesRepIds null.
        Filter.AltSalesRepIds = SelectedAltSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        Filter.ExcludeChannels = ExcludeChannels;
        Filter.ExcludeInReviewInvoicesFromPaymentTransactions = QbBalance;
        Filter.IncludeProformaInvoices = IncludeProformaInvoices;
        Filter.IncludeInReviewInvoices = IncludeInReviewInvoices;
        Filter.OnlyExcluded = OnlyExcluded;

        ShowCustomerBalanceColumn = CalculateCustomerBalance;
    }

    /// <summary>
    /// This overload also receives the items that were added. It records the warning flag and then
    /// defers to the base class.
    /// </summary>
    protected override Task ActionAfterLoad(bool concat, IEnumerable<CustomerTransactionTabItemViewModel> concatItems)
    {
        ShowQbBalanceWarning = QbBalance;

        return base.ActionAfterLoad(concat, concatItems);
    }

    /// <summary>
    /// Each row gets its own tab item from the dependency container. Initialize is started without
    /// being awaited and before ParentViewModel and Model are assigned, so its synchronous part
    /// runs without them.
    /// </summary>
    protected override IEnumerable<CustomerTransactionTabItemViewModel> MapSearchResultToItems(
        IEnumerable<CustomerDto> items)
    {
        var itemsList = new List<CustomerTransactionTabItemViewModel>();

        foreach (var item in items)
        {
            var customerTransactionsTabItem = DependencyLocatorBase.DependencyContainer.Resolve<CustomerTransactionTabItemViewModel>();

            customerTransactionsTabItem.Initialize().Forget();

            customerTransactionsTabItem.ParentViewModel = this;
            customerTransactionsTabItem.Model = item;

            itemsList.Add(customerTransactionsTabItem);
        }

        return itemsList;
    }

    protected override void ShowEditDialog()
    {
        _explorer.ShowManageCustomerEdit();
    }

    /// <summary>
    /// Resets the filter to its defaults rather than to empty values: the sales rep goes back to
    /// DefaultSalesRep, the proforma and in-review flags to the company settings, and
    /// ExcludeChannels to the role rule. CalculateCustomerBalance is left as it is. A fresh search
    /// follows.
    /// </summary>
    protected override async Task ClearFilter()
    {
        Name = null;
        Email = null;
        CustomerPhone = null;
        Location = null;
        CustomerType = null;
        _onlyOpenBalance = false;
        RaisePropertyChanged(() => OnlyOpenBalance);

        ShowOnlyInternal = false;

        SelectedSalesRep = DefaultSalesRep;
        SelectedAltSalesReps = [];
        // Run after the alternate selection is emptied, so that an enforced alternate sales rep
        // selection comes back.
        ApplySalesRepRestrictions();

        _qbBalance = false;
        RaisePropertyChanged(() => QbBalance);

        _includeProformaInvoices = IncludeProformaInvoicesInCustomerBalanceDefault;
        RaisePropertyChanged(() => IncludeProformaInvoices);

        _includeInReviewInvoices = IncludeInReviewInvoicesInCustomerBalanceDefault;
        RaisePropertyChanged(() => IncludeInReviewInvoices);

        ExcludeChannels = !_securityManager.CurrentUser.Roles.Contains(UserRoles.InsidersClub);
        OnlyExcluded = false;
        // Uses CalculateCustomerBalance, which ClearFilter does not change, so the column stays as
        // the user last set it.
        ShowCustomerBalanceColumn = CalculateCustomerBalance;

        BillingAddress = null;
        TotalAmountPastDue = null;

        _selectAll = false;

        RaisePropertyChanged(() => SelectAll);

        await Search(true);
    }

    protected override bool CanShowDetailedPanel(object arg) => SelectedModel != null;

    /// <summary>
    /// The payment panel is shown for the selected customer, and the base class then receives
    /// SelectedModel instead of the passed parameter.
    /// </summary>
    protected override void ShowDetailedPanel(object param = null)
    {
        PaymentPanel.Show(SelectedModel);

        base.ShowDetailedPanel(SelectedModel);
    }

    /// <summary>
    /// Unhooks the selection handler first, then destroys the child view models this list owns and
    /// sets their references to null.
    /// </summary>
    protected override void DestroyInternal()
    {
        SelectedModelChanged.Remove(UpdateTransactionInfo);

        if (PaymentPanel != null)
        {
            PaymentPanel.Destroy();
            PaymentPanel = null;
        }

        _customerTransactionList?.Destroy();
        CustomerTransactionList = null;

        if (AttachFilesList != null)
        {
            AttachFilesList?.Destroy();
            AttachFilesList = null;
        }

        if (CustomerQuickViewDetailedPanel != null)
        {
            CustomerQuickViewDetailedPanel.Destroy();
            CustomerQuickViewDetailedPanel = null;
        }

        base.DestroyInternal();
    }

    public override object GetHashId() => null;

    public override object GetHashId(ViewParams viewParams) => null;

    /// <summary>
    /// Asks for a merge of the checked rows. Fewer than two checked rows give a warning and no
    /// dialog. Rows without an id are left out of the dialog's input. Only a dialog result of true
    /// refreshes the list and reports success; false, a null dialog or a missing result all show
    /// the failure message.
    /// </summary>
    private async Task MergeCustomersAsync()
    {
        var companySettings = await _companySettingsProvider.Get();

        var selectedModels = Items?
            .Where(x => x.Selected)
            .ToList() ?? [];

        if (selectedModels.Count < 2)
        {
            _messageDialog.Show("At least two customers must be selected.", MessageType.Warning, MessageBoxButton.OK);
            return;
        }

        var showDisplayName = companySettings.ShowCustomerDisplayNameOnCustomerList;
        // The name shown in the dialog depends on the company setting: CompanyName when
        // ShowCustomerDisplayNameOnCustomerList is on, DisplayName otherwise.
        var parameter = selectedModels
            .Where(c => c.Id.HasValue)
            .Select(c => new MergeCustomersRowModel
            {
                Id = c.Id!.Value,
                Name = showDisplayName
                    ? c.CompanyName
                    : c.DisplayName,
            })
            .ToList();

        ViewParams["InputParameter"] = parameter;

        var result = _navigationExplorer.ShowMergeCustomerDialog()?.GetOutputResult<bool>();
        if (result is true)
        {
            await RefreshData();
            _messageDialog.Show("Customers have been merged successfully.", MessageBoxButton.OK);
        }
        else
        {
            _messageDialog.Show("Failed to merge customers. No changes were made.", MessageType.Error, MessageBoxButton.OK);
        }
    }

    /// <summary>
    /// The customers read from the file are saved through the bulk-save dialog, which shows the
    /// progress and the rows it could not save; the list is refreshed afterwards.
    /// </summary>
    private async Task UploadFileAsync()
    {
        if (await UploadToBulkSave<CustomerExcelInfo, CustomerExcelInfo>(ExcelUploadObjectType.Customer, x => x))
        {
            _navigationExplorer.ShowBulkSaveCustomersDialog();
            await RefreshData();
        }
    }

    /// <summary>
    /// Customer items read from the file go through their bulk-save dialog. This import does not
    /// refresh the list afterwards.
    /// </summary>
    private async Task UploadCustomerItemsFileAsync()
    {
        if (await UploadToBulkSave<CustomerItemsExcelInfo, CustomerItemsExcelInfo>(ExcelUploadObjectType.CustomerItems, x => x))
        {
            _navigationExplorer.ShowBulkSaveCustomerItemsDialog();
        }
    }

    /// <summary>
    /// Payments read from the file are created through the payments bulk-save dialog, each for
    /// the customer and amount of its row; the list is refreshed afterwards.
    /// </summary>
    private async Task UploadPaymentsFileAsync()
    {
        // A row without a payment date gets today's date. The other fields are copied as they are.
        if (await UploadToBulkSave<PaymentInfo, BulkCreatePaymentsModel>(ExcelUploadObjectType.Payment, x => new BulkCreatePaymentsModel
            {
                Id = x.Id,
                CustomerId = x.CustomerId,
                Customer = x.Customer,
                PaymentDate = x.PaymentDate ?? DateTime.Today,
                Payment = x.Payment,
                PaymentType = x.PaymentType,
                Memo = x.Memo,
                QBId = x.QBId,
                QBSyncToken = x.QBSyncToken
            }))
        {
            _navigationExplorer.ShowBulkSavePaymentsDialog();
            await RefreshData();
        }
    }

    /// <summary>
    /// Customer contacts read from the file go through their bulk-save dialog. The list is not
    /// refreshed afterwards.
    /// </summary>
    private async Task UploadCustomerContactsAsync()
    {
        if (await UploadToBulkSave<CustomerContactsExcelInfo, CustomerContactsExcelInfo>(ExcelUploadObjectType.CustomerContacts, x => x))
        {
            _navigationExplorer.ShowBulkSaveCustomerContactsDialog();
        }
    }

    /// <summary>
    /// Reads the rows of an uploaded file and hands them, under a new action id, to the bulk-save
    /// dialog opened next ("InputModel" and "InputParameter"). False when the file gave no rows.
    /// </summary>
    private async Task<bool> UploadToBulkSave<TRow, TModel>(ExcelUploadObjectType type, Func<TRow, TModel> map)
        where TRow : class, new()
    {
        var result = await _excelHelper.UploadFile<TRow>(type);
        // A null result, a null list or an empty list returns false and leaves ViewParams
        // untouched, so no dialog opens.
        if (result?.Result is null || result.Result.Count == 0)
        {
            return false;
        }

        ActionIdentifier = Guid.NewGuid();
        // The cast cannot fail, because a List of TModel is an IList of TModel.
        ViewParams["InputModel"] = result.Result.Select(map).ToList() as IList<TModel>;
        ViewParams["InputParameter"] = ActionIdentifier;
        return true;
    }

    /// <summary>
    /// The export is built from the current filter; the file name uses the current date, for
    /// example Customers_31_12_2024.
    /// </summary>
    private async Task ExportExcel()
    {
        SaveFileDialog saveFileDialog = new()
        {
            Filter = "Excel files (*.xlsx)|*.xlsx",
            FilterIndex = 0,
            FileName = $"{Resources.Dictionary.l_customers}_{DateTime.Now:dd_MM_yyyy}",
            AddExtension = true,
            Title = Resources.Dictionary.l_customersExcelExport,
        };

        var response = saveFileDialog.ShowDialog();

        // Only an explicit false result, such as a cancelled dialog, stops the export.
        if (response is false)
        {
            return;
        }

        // The report stream is built from the current Filter, so it uses the last applied search
        // and not fields edited since. FileMode.Create overwrites an existing file, and both
        // streams are disposed when the method ends.
        await using var report = await _customerService.BuildCustomersListExcelReport(Filter);
        await using var fileStream = new FileStream(saveFileDialog.FileName, FileMode.Create);
        await report.CopyToAsync(fileStream);
    }

    /// <summary>
    /// Works like ExportExcel but writes the customer items report. For example, the file name is
    /// the customer items label followed by _31_12_2024.
    /// </summary>
    private async Task ExportCustomerItemsExcel()
    {
        SaveFileDialog saveFileDialog = new()
        {
            Filter = "Excel files (*.xlsx)|*.xlsx",
            FilterIndex = 0,
            FileName = $"{Resources.Dictionary.l_customerItems}_{DateTime.Now:dd_MM_yyyy}",
            AddExtension = true,
            Title = Resources.Dictionary.l_customerItemsExcelExport,
        };

        var response = saveFileDialog.ShowDialog();

        if (response is false)
        {
            return;
        }

        await using var report = await _customerService.BuildCustomerItemsExcelReport(Filter);
        await using var fileStream = new FileStream(saveFileDialog.FileName, FileMode.Create);
        await report.CopyToAsync(fileStream);
    }

    /// <summary>
    /// The refund type does not affect whether the command is enabled.
    /// </summary>
    private bool CanRefund(RefundType type) => SelectedModel != null;

    /// <summary>
    /// Opens the refund (check) dialog for the selected customer with the chosen refund type.
    /// </summary>
    private void Refund(RefundType type)
    {
        // Clearing "Id" before the dialog opens means the check is created as a new one.
        ViewParams["Id"] = null;
        ViewParams["InputParameter"] = new CheckModel
        {
            CustomerId = SelectedModel.Id,
            OwnerName = SelectedModel.CustomerName,
            Type = type
        };

        _navigationExplorer.ShowAddCheckDialog();
        // The refresh starts after the dialog call returns and is not awaited.
        RefreshData().Forget();
    }

    /// <summary>
    /// Shows what was last sold to the selected customer.
    /// </summary>
    private void ShowLastCustomerSold()
    {
        // The panel receives only the customer's id and name.
        var inputQueryParams = new CustomerLastSoldDetailedPanelInputModel
        {
            Customer = new CustomerShortDto
            {
                Id = SelectedModel.Id,
                Name = SelectedModel.CustomerName,
            },
        };
        CustomerLastSoldDetailedPanelViewModel.Show(inputQueryParams);
    }

    private void ShowCustomerQuickView()
    {
        // This does nothing when no row has focus.
        if (SelectedModel?.Id == null)
        {
            return;
        }

        CustomerQuickViewDetailedPanel.Show(SelectedModel.Id.Value);
    }

    /// <summary>
    /// Builds one entry for each checked row that has an id. The proforma and in-review flags come
    /// from the current toggles, so the statements match the balance settings shown on the list.
    /// </summary>
    private void CreateBulkStatements()
    {
        var orders = Items
            .Where(x => x.Id != null && x.Selected == true).Select(x => new BulkSendEmailOrderModel()
            {
                OwnerId = (long)x.Id,
                OwnerName = x.CustomerName
            }).ToList();

        var createStatements = new BulkCreateStatementsInputModel()
        {
            ObjectType = BusinessObjectType.CustomerStatement,
            Orders = orders,
            IncludeProformaInvoices = IncludeProformaInvoices,
            IncludeInReviewInvoices = IncludeInReviewInvoices
        };

        BulkCreateStatementsPanel.Show(createStatements);
    }

    /// <summary>
    /// Uses the same bulk statements panel as statements; the CustomerPaymentLink object type, which
    /// the panel's own payment link send uses, is what makes its rows load the payment link contacts.
    /// </summary>
    private void BulkSendPaymentLink()
    {
        var orders = Items
            .Where(x => x.Id != null && x.Selected == true).Select(x => new BulkSendEmailOrderModel()
            {
                OwnerId = (long)x.Id,
                OwnerName = x.CustomerName
            }).ToList();

        var createStatements = new BulkCreateStatementsInputModel()
        {
            ObjectType = BusinessObjectType.CustomerPaymentLink,
            Orders = orders,
            IncludeProformaInvoices = IncludeProformaInvoices,
            IncludeInReviewInvoices = IncludeInReviewInvoices
        };

        BulkCreateStatementsPanel.Show(createStatements);
    }
   
    /// <summary>
    /// This check and the two after it all enable their command on the same condition: at least one
    /// checked row.
    /// </summary>
    private bool CanAddCustomerType()
    {
        return IsAnyCustomersSelected();
    }

    private bool CanInviteCustomerToMarketplace()
    {
        return IsAnyCustomersSelected();
    }

    private bool CanMergeCustomers()
    {
        return IsAnyCustomersSelected();
    }

    /// <summary>
    /// Reuses the statements input model, filling in only Orders. ObjectType and the invoice flags
    /// keep their defaults.
    /// </summary>
    private void InviteCustomerToMarketplace()
    {
        var orders = Items
            .Where(x => x.Id != null && x.Selected == true).Select(x => new BulkSendEmailOrderModel()
            {
                OwnerId = (long)x.Id,
                OwnerName = x.CustomerName
            }).ToList();

        var inviteCustomerToMarketplaceInputModel = new BulkCreateStatementsInputModel()
        {
            Orders = orders,
        };

        BulkInviteCustomerToMarketplacePanel.Show(inviteCustomerToMarketplaceInputModel);
    }

    /// <summary>
    /// Passes the ids of checked rows that have one; with none checked the list is empty. The
    /// refresh runs after the dialog call returns and is not awaited.
    /// </summary>
    private void AddCustomerType()
    {
        var customerIds = new List<long>();

        if (Items != null)
        {
            if (Items.Any(x => x.Selected))
            {
                customerIds = Items.Where(x => x.Selected && x.Id != null).Select(x => (long)x.Id).ToList();
            }
        }

        ViewParams["InputParameter"] = customerIds;

        _navigationExplorer.ShowAddCustomerTypeDialog();

        RefreshData().Forget();
    }

    /// <summary>
    /// Event handler for SelectedModelChanged. The update runs fire-and-forget.
    /// </summary>
    private void UpdateTransactionInfo(object sender, EventArgs e)
    {
        UpdateTransactionInfo().Forget();
    }

    private async Task LoadAccountLockBannerAsync(long customerId)
    {
        var lock_ = await _accountLockService.GetCustomerAccountLock(customerId);
        AccountLockBannerBuilder.PopulateCustomerLevel(AccountLockBanner, lock_, customerId);
    }

    /// <summary>
    /// The customer id from the message is not used; every visible row is rechecked.
    /// </summary>
    private void RefreshAccountLockIcons(long originCustomerId)
    {
        EnrichAccountLockIconsAsync().Forget();
    }

    /// <summary>
    /// Sets or clears the lock icon of each row from one batched summary request. Duplicate ids are
    /// removed before the request, and when a customer has several locked summaries the first one
    /// is kept. A requested row with no locked summary has its icon cleared.
    /// </summary>
    private async Task EnrichAccountLockIconsAsync()
    {
        // Call A takes number 1 and call B takes 2. When A's response comes back the counter reads
        // 2, so A returns without touching the rows.
        var generation = ++_accountLockIconsGeneration;

        var requestedIds = Items?
            .Where(r => r.Id.HasValue)
            .Select(r => r.Id!.Value)
            .Distinct()
            .ToList();
        // An empty list returns before any request. It has still raised the counter, so an older
        // request that is still pending is discarded too.
        if (requestedIds == null || requestedIds.Count == 0) return;

        var summaries = await _accountLockService.GetCustomerAccountLockSummaries(requestedIds);

        if (generation != _accountLockIconsGeneration) return;

        var byCustomer = (summaries ?? [])
            .Where(s => s.IsLocked)
            .GroupBy(s => s.CustomerId)
            .ToDictionary(g => g.Key, g => g.First());

        var requested = new HashSet<long>(requestedIds);

        // Row updates go through the dispatch invoker. Iterating over a snapshot of Items means a
        // row added after the request is skipped by the requested-id check rather than cleared.
        _dispatchInvoker.Invoke(() =>
        {
            foreach (var row in Items?.ToList() ?? [])
            {
                if (!row.Id.HasValue || !requested.Contains(row.Id.Value)) continue;

                if (byCustomer.TryGetValue(row.Id.Value, out var s))
                    row.SetAccountLock(s);
                else
                    row.ClearAccountLock();
            }
        });
    }

    /// <summary>
    /// Loads everything shown for the selected customer. The transaction list is created on the
    /// first selection change, even when nothing is selected; later changes clear its filter, swap
    /// the customer id and search again. Attached files and the lock banner follow. With no
    /// selection, the banner is reset, but the billing address, past due amount and info list keep
    /// their last values.
    /// </summary>
    private async Task UpdateTransactionInfo()
    {
        if (SelectedModel?.Id != null)
        {
            var additionalCustomerInfo = await _customerService.LoadCustomerInfo(SelectedModel.Id.Value);
            BillingAddress = additionalCustomerInfo.BillingAddress;
            TotalAmountPastDue = additionalCustomerInfo.TotalAmountPastDue;

            // Info entries with an empty or null value are dropped before display. HasInfoList is
            // true only when at least one entry remains.
            InfoList = additionalCustomerInfo.InfoList.Where(x => !string.IsNullOrEmpty(x.Value)).ToList();
            _hasInfoList = InfoList?.Count > 0;

            RaisePropertyChanged(() => HasInfoList);
        }
        else
        {
            AccountLockBanner.Reset();
        }

        if (_customerTransactionList is null)
        {
            CustomerTransactionList = DependencyLocatorBase.DependencyContainer.Resolve<CustomerTransactionListViewModel>();
            _customerTransactionList.CustomerId = SelectedModel?.Id;
            _customerTransactionList.ParentViewModel = this;
            await _customerTransactionList.Initialize();

            // The in-review flag is passed first and the proforma flag second.
            _customerTransactionList.SetIncludeInReviewInvoiceAndOpenSaleOrders(_includeInReviewInvoices, _includeProformaInvoices);

            // SelectedTab is applied only when the list is created. Later selections keep
            // whichever tab the user has open.
            if (SelectedTab is not null)
            {
                _customerTransactionList.SelectedTab = SelectedTab.Value;
            }
            
            await _customerTransactionList.Search(true);
        }
        else
        {
            _customerTransactionList.ClearFilterInternal();
            _customerTransactionList.CustomerId = SelectedModel?.Id;
            _customerTransactionList.SetIncludeInReviewInvoiceAndOpenSaleOrders(_includeInReviewInvoices, _includeProformaInvoices);

            await _customerTransactionList.Search(true);

            AttachFilesList.SourceId = SelectedModel?.Id;
        }

        // The source type and id have to be set before Initialize, which loads the files for that
        // customer.
        AttachFilesList.StorageSourceType = StorageSourceType.Customer;
        AttachFilesList.SourceId = SelectedModel?.Id;

        await AttachFilesList.Initialize();

        if (SelectedModel?.Id is { } id)
        {
            await LoadAccountLockBannerAsync(id);
        }
    }

    /// <summary>
    /// With no selected row, the credit screen opens without this method writing any customer
    /// parameters.
    /// </summary>
    private void CreateCustomerCredit()
    {
        if (SelectedModel is not null)
        {
            ViewParams["Id"] = null;
            ViewParams["InputParameter"] = new CustomerShortDto
            {
                Id = SelectedModel.Id,
                Name = SelectedModel.CustomerName,
            };
        }

        _explorer.ShowCustomerCredit();
    }

    private void CreateJournalEntry()
    {
        // Always sent as a customer-to-customer entry. The selected customer, when there is one,
        // is marked as a Customer business object.
        ViewParams["AdditionalData"] = JournalTransactionType.CustomerToCustomer;

        if (SelectedModel is not null)
        {
            ViewParams["InputParameter"] = new CustomerShortDto
            {
                Id = SelectedModel.Id,
                Name = SelectedModel.CustomerName,
                BusinessObjectType = BusinessObjectType.Customer
            };
        }

        _explorer.ShowCreateOrUpdateJournalEntry();
        RefreshData().Forget();
    }

    private void ShowOrderDeleteLogsReport()
    {
        // With no selected row, the report filter carries a null CustomerId.
        ViewParams["InputFilterParams"] = new OrderDeleteLogsReportFilter
        {
            CustomerId = SelectedModel?.Id
        };

        _explorer.ShowOrderDeleteLogsReport();
    }
        
    /// <summary>
    /// async void, because this is the target of a synchronous command. Any exception thrown here
    /// is not observed by the command.
    /// </summary>
    private async void CreateSaleOrder()
    {
        if (SelectedModel is not null)
        {
            // The new order takes the customer's discount, tax exemption and addresses from the
            // customer record it loads for this customer.
            ViewParams["InputParameter"] = await _customerService.LoadById(SelectedModel.Id!.Value);
        }

        // "Id" is set to null before the sale order screen opens, and the pending offer lines go
        // with it.
        ViewParams["Id"] = null;
        ViewParams["OrderItemIds"] = _orderItemIds;
        _orderItemIds = null;
        _explorer.ShowSaleOrder();
    }

    /// <summary>
    /// Unlike the other actions, the customer is passed under "Id" rather than "InputParameter".
    /// </summary>
    private void PayForInvoice()
    {
        if (SelectedModel is not null)
        {
            ViewParams["Id"] = new CustomerShortDto
            {
                Id = SelectedModel.Id,
                Name = SelectedModel.CustomerName,
            };
        }

        _explorer.ShowInvoiceBulkPayments();
    }

    /// <summary>
    /// A request with Skip 0 replaces the collection, and any later page is appended to it. The
    /// result tells the lookup whether more pages may follow: Skip 20 with no results appends
    /// nothing and returns false.
    /// </summary>
    private async Task<bool> SearchCustomerTypesByName(SearchFilterModel filter)
    {
        var customerTypeModels = await _customerTypeService.Search(new CustomerTypeFilter(filter.GetNameFilter()));

        if (filter.Skip == 0)
        {
            CustomerTypes = new ObservableRangeCollection<CustomerTypeDto>(customerTypeModels);
        }
        else
        {
            _customerTypes.AddRange(customerTypeModels);
        }

        return customerTypeModels.Any();
    }

    /// <summary>
    /// The helper decides, from the current user, whether the alternate sales rep filter is forced.
    /// If it is, the selection is replaced by the helper's choice from AltSalesReps. Whether the
    /// user may change it is set in either case.
    /// </summary>
    private void ApplySalesRepRestrictions()
    {
        var restriction = _salesRepFilterRestrictionHelper.Resolve(_securityManager);

        if (restriction.RestrictAltSalesRep)
        {
            SelectedAltSalesReps = new ObservableRangeCollection<SalesRepresentativeDto>(
                restriction.EnforcedAltSelection(AltSalesReps));
        }

        CanChangeAltSalesRepFilter = restriction.CanChangeAltSalesRep;
    }

    /// <summary>
    /// Paged in the same way as SearchCustomerTypesByName: the first page replaces SalesReps, later
    /// pages are appended, and an empty page returns false.
    /// </summary>
    private async Task<bool> SearchSalesRepByName(SearchFilterModel filter)
    {
        var saleRepModels = await _salesRepService.Search(filter.GetNameFilter(), true);

        if (filter.Skip == 0)
        {
            SalesReps = new ObservableRangeCollection<SalesRepresentativeDto>(saleRepModels);
        }
        else
        {
            _salesReps.AddRange(saleRepModels);
        }

        return saleRepModels.Any();
    }

    /// <summary>
    /// Returns false when Items has not been created yet.
    /// </summary>
    private bool IsAnyCustomersSelected()
    {
        if (Items != null)
        {
            return Items.Any(x => x.Selected);
        }

        return false;
    }
}
