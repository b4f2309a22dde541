/*
 * Lists one vendor's transactions (purchase orders, bills, receipts, credits, payments, journal
 * entries) and lets the user open them or start new documents for that vendor. The search is
 * scoped by the vendor selected in the parent vendor list, read through ParentViewModel in
 * ApplySearchParams. Each search fills Filter, maps the returned models to item view models, loads
 * sync statuses for the page just fetched and refreshes the counters with the same Filter.
 * Creation commands write their inputs into the shared ViewParams and then ask a
 * NavigationExplorer to show the target screen, so the write must come before the Show call. A
 * messenger registration made during initialization triggers a data refresh whenever vendor
 * transactions change elsewhere.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Base.Security;
using OMS.Core.Managers;
using OMS.Core.Providers;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Bill;
using OMS.Domain.Models.ItemReceipt;
using OMS.Domain.Models.Vendor;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Vendor;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.JournalEntry;
using OMS.Shared.Common.Enums.Vendor;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.Vendor.List
{
    using Dictionary = OMS.Resources.Dictionary;
  public partial class VendorTransactionsListViewModel : ListViewModel<VendorTransactionModel, VendorTransactionFilter, VendorTransactionItemViewModel>
  {
    #region Fields

    private readonly VendorService _service;
    private readonly MessageDialog _messageDialog;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly NavigationExplorer _explorer;
    private readonly SyncEntityManager _syncEntityManager;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private readonly SecurityManager _securityManager;
    
    private VendorTransactionTabs _selectedTab;
    private string _number;
    private VendorTransactionCounters _counters;
    private ObservableRangeCollection<VendorTransactionType> _availabletypes;
    private ObservableRangeCollection<VendorTransactionType> _allTabTypes;
    private List<VendorTransactionType> _selectedTypes;
    /// <summary>
    /// The parent is kept behind WeakReferenceEx rather than a plain field; until ParentViewModel
    /// is assigned this stays null.
    /// </summary>
    private WeakReferenceEx<VendorListViewModel> _parentViewModel;
    private DateRange _dateRange;
    private decimal? _amountFrom;
    private decimal? _amountTo;
    private bool _includeOpenPo;
    private bool _includeInReviewBills;

    #endregion

    #region Constructors

    public VendorTransactionsListViewModel(ViewParams viewParams, VendorService service, MessageDialog messageDialog,
      NavigationManager navigationManager, Messenger messenger, NavigationExplorer navigationExplorer, CompanySettingsProvider companySettingsProvider,
      NavigationExplorer explorer, SyncEntityManager syncEntityManager, ITransactionNavigationHelper transactionNavigationHelper, SecurityManager securityManager)
      : base(viewParams, service, navigationManager, messenger)
    {
      _service = service;
      _messageDialog = messageDialog;
      _navigationExplorer = navigationExplorer;
      _companySettingsProvider = companySettingsProvider;
      _explorer = explorer;
      _transactionNavigationHelper = transactionNavigationHelper;
      _syncEntityManager = syncEntityManager;
      _securityManager = securityManager;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Before any assignment the getter returns null, which is why some callers use ?. on it.
    /// </summary>
    public VendorListViewModel ParentViewModel
    {
      get { return _parentViewModel?.Target; }
      set { _parentViewModel = new WeakReferenceEx<VendorListViewModel>(value); }
    }

    #endregion

    #region Commands

    /// <summary>
    /// The edit and quick-view commands share OpenOrderEdit and differ only in its flag.
    /// </summary>
    public SimpleAsyncDelegateCommand OpenOrderEditCommand
      => GetAsyncCommand(() => OpenOrderEditCommand, () => OpenOrderEdit(false));

    public SimpleAsyncDelegateCommand OpenOrderQuickViewCommand
      => GetAsyncCommand(() => OpenOrderQuickViewCommand, () => OpenOrderEdit(true));

    public SimpleAsyncDelegateCommand CreatePurchaseOrderCommand
      => GetAsyncCommand(() => CreatePurchaseOrderCommand, CreatePurchaseOrder);

    public SimpleAsyncDelegateCommand CreateCreditCommand
      => GetAsyncCommand(() => CreateCreditCommand, CreateCredit);

    public SimpleAsyncDelegateCommand CreateJournalEntryCommand
      => GetAsyncCommand(() => CreateJournalEntryCommand, CreateJournal);

    public SimpleAsyncDelegateCommand CreateBillCommand
      => GetAsyncCommand(() => CreateBillCommand, CreateBill);

    public SimpleAsyncDelegateCommand CreateItemReceiptCommand
      => GetAsyncCommand(() => CreateItemReceiptCommand, CreateItemReceipt);

    public DelegateCommand PayBillCommand
      => GetCommand(() => PayBillCommand, PayBill);

    /// <summary>
    /// CanRefund gates this command on a vendor being selected in the parent list.
    /// </summary>
    public DelegateCommand RefundCommand
      => GetCommand(() => RefundCommand, Refund, CanRefund);

    public DelegateCommand ShowMemoPopupCommand
      => GetCommand(() => ShowMemoPopupCommand, ShowMemoPopup);

    public DelegateCommand AttachFilesCommand
      => GetCommand(() => AttachFilesCommand, AttachFiles);

    public DelegateCommand OpenRelatedOrderCommand
      => GetCommand(() => OpenRelatedOrderCommand, OpenRelatedOrder);
    
    #endregion

    #region Public properties
    
    public override string NoItemsMessage => Dictionary.l_nothingFound;

    /// <summary>
    /// Starts as the empty placeholder from InitCounters and is replaced after each RefreshCounters
    /// call; the setter raises change notification so bindings update.
    /// </summary>
    public VendorTransactionCounters Counters
    {
      get { return _counters; }
      private set
      {
        _counters = value;
        RaisePropertyChanged(() => Counters);
      }
    }

    public VendorTransactionTabs SelectedTab => _selectedTab;

    public ObservableRangeCollection<VendorTransactionType> AllTabTypes
    {
      get { return _allTabTypes; }
      private set
      {
        _allTabTypes = value;
        RaisePropertyChanged(() => AllTabTypes);
      }
    }

    /// <summary>
    /// These filter values have no setters: the backing fields are written directly and change
    /// notification is raised by hand, as ClearFilterInternal does.
    /// </summary>
    public List<VendorTransactionType> SelectedTypes => _selectedTypes;
    public string Number => _number;
    public DateRange DateRange => _dateRange;
    public decimal? AmountFrom => _amountFrom;
    public decimal? AmountTo => _amountTo;
    public bool IncludeOpenPo => _includeOpenPo;
    public bool IncludeInReviewBills => _includeInReviewBills;

    #endregion
    
    #region Actions

    /// <summary>
    /// Resets every filter value to its default and notifies each property separately. The type
    /// selection goes back to the six types from GetAllSelectedTypes, which leaves out
    /// PurchaseOrders. It does not search; ClearFilter calls it and then runs the search.
    /// </summary>
    public void ClearFilterInternal()
    {
      _selectedTypes = GetAllSelectedTypes();
      RaisePropertyChanged(() => SelectedTypes);

      _number = null;
      RaisePropertyChanged(() => Number);
      
      _includeOpenPo = false;
      RaisePropertyChanged(() => IncludeOpenPo);
      
      _includeInReviewBills = false;
      RaisePropertyChanged(() => IncludeInReviewBills);

      _dateRange = null;
      RaisePropertyChanged(() => DateRange);

      _amountFrom = null;
      RaisePropertyChanged(() => AmountFrom);

      _amountTo = null;
      RaisePropertyChanged(() => AmountTo);
    }

    /// <summary>
    /// Does nothing when no row is selected or the row has no Id. Each type either shows the
    /// parent's quick view or opens the full transaction through the navigation helper, depending
    /// on isQuickView.
    /// </summary>
    private async Task OpenOrderEdit(bool isQuickView)
    {
      if (SelectedModel?.Id != null)
      {
        switch (SelectedModel.BusinessObjectType)
        {
          case BusinessObjectType.PurchaseOrder:
            if (isQuickView)
              ParentViewModel.ShowQuickView(BusinessObjectType.PurchaseOrder, SelectedModel.Id.Value);
            else
              await _transactionNavigationHelper.OpenTransaction(BusinessObjectType.PurchaseOrder, SelectedModel.Id.Value);
            break;
          case BusinessObjectType.Bill:
            if (isQuickView)
              ParentViewModel.ShowQuickView(BusinessObjectType.Bill, SelectedModel.Id.Value);
            else
              await _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Bill, SelectedModel.Id.Value);
            break;
          case BusinessObjectType.CreditCardCredit:
            if (isQuickView)
              ParentViewModel.ShowQuickView(BusinessObjectType.CreditCardCredit, SelectedModel.Id.Value);
            else
              await _transactionNavigationHelper.OpenTransaction(BusinessObjectType.CreditCardCredit, SelectedModel.Id.Value);
            break;
          case BusinessObjectType.VendorCredit:
            if (isQuickView)
              ParentViewModel.ShowQuickView(BusinessObjectType.VendorCredit, SelectedModel.Id.Value);
            else
              await _transactionNavigationHelper.OpenTransaction(BusinessObjectType.VendorCredit, SelectedModel.Id.Value);
            break;
          case BusinessObjectType.ItemReceipt:
            if (isQuickView)
              ParentViewModel.ShowQuickView(BusinessObjectType.ItemReceipt, SelectedModel.Id.Value);
            else
              await _transactionNavigationHelper.OpenTransaction(BusinessObjectType.ItemReceipt, SelectedModel.Id.Value);
            break;
          // Journal entries always open in full, even when a quick view was requested.
          case BusinessObjectType.JournalEntry:
            await _transactionNavigationHelper.OpenTransaction(BusinessObjectType.JournalEntry, SelectedModel.Id.Value);
            break;
          // Both payment kinds open as VendorPayment, and always in full.
          case BusinessObjectType.VendorPayment:
          case BusinessObjectType.BillPaymentCreditCard:
            await _transactionNavigationHelper.OpenTransaction(BusinessObjectType.VendorPayment, SelectedModel.Id.Value);
            break;
          // A check is only shown as a quick view; with isQuickView false nothing happens.
          case BusinessObjectType.Check:
            if (isQuickView)
              ParentViewModel.ShowQuickView(BusinessObjectType.Check, SelectedModel.Id.Value);
            break;
        }
      }
    }
    
    /// <summary>
    /// Builds one item view model per model, resolving each from the dependency locator and copying
    /// fields one by one. The model's Type becomes the item's BusinessObjectType. An empty input
    /// gives an empty list. A new field on the model shows up in the list only if it is copied
    /// here.
    /// </summary>
    protected override IEnumerable<VendorTransactionItemViewModel> MapSearchResultToItems(IEnumerable<VendorTransactionModel> items)
    {
      var result = new List<VendorTransactionItemViewModel>();

      foreach (var entity in items)
      {
        var item = DependencyLocatorBase.Resolve<VendorTransactionItemViewModel>();
        item.Id = entity.Id;
        item.Name = entity.Name;
        item.Status = entity.Status;
        item.BusinessObjectType = entity.Type;
        item.Memo = entity.Memo;
        item.Total = entity.Total;
        item.OpenBalance = entity.OpenBalance;
        item.DepositDue = entity.DepositDue;
        item.LinkedSlt = entity.LinkedSlt;
        item.LinkedPurchaseOrders = entity.LinkedPurchaseOrders;
        item.Date = entity.Date;
        item.LastEmailDate = entity.LastEmailDate;
        item.EmailScheduleDate = entity.EmailScheduleDate;
        item.IsFailedEmail = entity.IsFailedEmail;
        item.ReferenceNumber = entity.ReferenceNumber;
        result.Add(item);
      }

      return result;
    }

    /// <summary>
    /// Gives Counters an empty Balances object before the first load, so it is never null.
    /// </summary>
    protected override void InitCounters()
    {
      Counters = new VendorTransactionCounters { Balances = new VendorTransactionBalancesModel() };
    }

    /// <summary>
    /// Uses the same Filter as the search, so the counters follow the current vendor and filter
    /// values.
    /// </summary>
    protected override async Task RefreshCounters()
    {
      Counters = await _service.LoadTransactionCounters(Filter);
    }

    protected override async Task<bool> InitializeInternal()
    {
      // Kept as a separate list from AllTabTypes; unlike it, this one also includes
      // PurchaseOrders.
      _availabletypes = new ObservableRangeCollection<VendorTransactionType>
      {
        VendorTransactionType.PurchaseOrders,
        VendorTransactionType.Bills,
        VendorTransactionType.ItemReceipt,
        VendorTransactionType.JournalEntry,
        VendorTransactionType.BillPayment,
        VendorTransactionType.CreditCardCredit,
        VendorTransactionType.Credits
      };

      AllTabTypes = new ObservableRangeCollection<VendorTransactionType>
      {
        VendorTransactionType.Bills,
        VendorTransactionType.ItemReceipt,
        VendorTransactionType.JournalEntry,
        VendorTransactionType.BillPayment,
        VendorTransactionType.CreditCardCredit,
        VendorTransactionType.Credits
      };

      // The selection starts as all six tab types, the same state ClearFilterInternal restores.
      _selectedTypes = GetAllSelectedTypes();
      RaisePropertyChanged(() => SelectedTypes);

      await base.InitializeInternal();

      // Registered only after the base initialization finishes, so change messages sent before
      // that point do not trigger a refresh here.
      Messenger.Register<bool>(EventMessageTypes.VendorTransactionsChanged, VendorTransactionsChanged, this);

      return true;
    }

    protected override async Task ActionAfterLoad(bool concat)
    {
      // Takes only the Filter.Skip/Filter.Take window of Items, not the whole list. For example,
      // Skip 50 and Take 25 select items 50 to 74. Only items that implement ISyncEntityViewModel
      // get their sync status loaded.
      var viewModelsForSyncStatus = Items.Skip((int)Filter.Skip).Take((int)Filter.Take).OfType<ISyncEntityViewModel>().ToList();
      await _syncEntityManager.LoadStatuses(viewModelsForSyncStatus);
    }

    /// <summary>
    /// The list shows the documents of the vendor picked in the vendor list.
    /// </summary>
    protected override void ApplySearchParams()
    {
      // Becomes null when there is no parent or no vendor is selected.
      Filter.VendorId = ParentViewModel?.SelectedModel?.Id;
    }

    protected override async Task ClearFilter()
    {
      ClearFilterInternal();

      await Search(true);
    }

    /// <summary>
    /// Loads the full vendor first and passes it under the "Vendor" key, unlike the credit and bill
    /// flows, which use "InputParameter" and clear "Id".
    /// </summary>
    private async Task CreatePurchaseOrder()
    {
      var vendor = await _service.LoadById(ParentViewModel.SelectedModel.Id.Value);
      ViewParams["Vendor"] = vendor;

      _navigationExplorer.ShowPurchaseOrder();
    }

    /// <summary>
    /// ViewParams is set before ShowVendorCredit so the screen it opens can read the cleared Id and
    /// the loaded vendor.
    /// </summary>
    private async Task CreateCredit()
    {
      var vendor = await _service.LoadById(ParentViewModel.SelectedModel.Id.Value);
      ViewParams["Id"] = null;
      ViewParams["InputParameter"] = vendor;

      _navigationExplorer.ShowVendorCredit();
    }

    /// <summary>
    /// The journal type is always VendorToCustomer. The vendor's id and name are passed only when a
    /// vendor is selected. The list refresh starts right after the editor is shown and is not
    /// awaited.
    /// </summary>
    private async Task CreateJournal()
    {
      ViewParams["AdditionalData"] = JournalTransactionType.VendorToCustomer;

      if (ParentViewModel?.SelectedModel != null)
      {
        ViewParams["InputParameter"] = new NameDto(ParentViewModel.SelectedModel.Id, ParentViewModel.SelectedModel.Name, BusinessObjectType.Vendor);
      }

      _explorer.ShowCreateOrUpdateJournalEntry();
      RefreshData().Forget();
    }

    private async Task CreateBill()
    {
      var vendor = await _service.LoadById(ParentViewModel.SelectedModel.Id.Value);
      ViewParams["Id"] = null;
      ViewParams["InputParameter"] = vendor;

      _navigationExplorer.ShowBill();
    }

    /// <summary>
    /// Asks whether to create a bill only when the company setting AutoApproveBillAfterReceipt is
    /// off. With the setting on, needCreateBill stays false without a prompt; with it off, only a
    /// Yes answer sets it to true. VendorId is null when no vendor is selected.
    /// </summary>
    private async Task CreateItemReceipt()
    {
      ViewParams["Id"] = null;

      var settings = await _companySettingsProvider.Get();

      var needCreateBill = false;

      if (!settings.AutoApproveBillAfterReceipt)
      {
        needCreateBill = _messageDialog.Show(Dictionary.m_createBillQuestion, MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes;
      }

      var itemReceiptParams = new ItemReceiptParamModel()
      {
        ItemReceiptNeedCreateBill = needCreateBill,
        VendorId = ParentViewModel?.SelectedModel?.Id
      };

      ViewParams["InputParameter"] = itemReceiptParams;

      _navigationExplorer.ShowItemReceipt();
    }

    /// <summary>
    /// Passes only the selected vendor's id to the bulk payment screen.
    /// </summary>
    private void PayBill()
    {
      ViewParams["InputParameter"] = new BillBulkPaymentInputModel { VendorId = ParentViewModel.SelectedModel.Id.Value };

      _navigationExplorer.ShowBillBulkPayments();
    }

    /// <summary>
    /// The refund type does not affect the result; only the presence of a selected vendor counts.
    /// </summary>
    private bool CanRefund(RefundType type)
    {
      return ParentViewModel?.SelectedModel != null;
    }

    /// <summary>
    /// Opens the refund (check) dialog for the selected vendor with the chosen refund type.
    /// </summary>
    private void Refund(RefundType type)
    {
      // Builds a check model carrying the vendor id, the vendor name as owner and the refund type,
      // then starts a list refresh without awaiting it.
      ViewParams["Id"] = null;
      ViewParams["InputParameter"] = new OMS.Domain.Models.Payment.CheckModel
      {
        VendorId = ParentViewModel.SelectedModel.Id,
        OwnerName = ParentViewModel.SelectedModel.Name,
        Type = type
      };

      _navigationExplorer.ShowAddCheckDialog();
      RefreshData().Forget();
    }

    /// <summary>
    /// Delegates to the parent's attachment list; nothing is passed to Show.
    /// </summary>
    private void AttachFiles()
    {
      ParentViewModel.AttachFilesList.Show(null);
    }

    /// <summary>
    /// The message's bool payload is ignored; any VendorTransactionsChanged message starts a
    /// refresh without awaiting it.
    /// </summary>
    private void VendorTransactionsChanged(bool value)
    {
      RefreshData().Forget();
    }

    /// <summary>
    /// The memo text arrives as the command parameter and is shown as-is in an OK-only window.
    /// </summary>
    private void ShowMemoPopup(string memo)
    {
      _messageDialog.ShowMessageWindow(memo, "Memo", MessageBoxButton.OK);
    }

    /// <summary>
    /// Returns a new list on each call, so callers can change the result without affecting the next
    /// default selection. It holds the same six types as AllTabTypes.
    /// </summary>
    private List<VendorTransactionType> GetAllSelectedTypes()
    {
      return
        new List<VendorTransactionType>
        {
          VendorTransactionType.Bills,
          VendorTransactionType.ItemReceipt,
          VendorTransactionType.JournalEntry,
          VendorTransactionType.BillPayment,
          VendorTransactionType.CreditCardCredit,
          VendorTransactionType.Credits
        };
    }

    /// <summary>
    /// Opens a quick view using the dto's own business object type, so any linked document type is
    /// passed through. Returns early when the dto or its Id is null.
    /// </summary>
    private void OpenRelatedOrder(NameDto dto)
    {
      if (dto?.Id == null)
        return;

      ParentViewModel.ShowQuickView(dto.BusinessObjectType, dto.Id.Value);
    }

    #endregion
  }
}
