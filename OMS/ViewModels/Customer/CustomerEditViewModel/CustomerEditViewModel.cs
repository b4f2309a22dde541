  /*
   * Builds and edits the contact-card grid of the customer edit screen and declares the services
   * and backing state the view model keeps. LoadContactCards wraps the customer's cards in item
   * view models, pads the grid to 35 slots, starts each item's initialization without awaiting it,
   * and re-links every shipping address to its card by CustomerContactCardId. OpenEditWindow sends
   * the selected card and the current groups to the edit-contact dialog through ViewParams. When
   * the dialog returns a result, it puts back the returned card, adds any groups created in the
   * dialog, rebuilds the email settings' card lists, replaces the card collection so bindings
   * refresh, and re-filters the shipping addresses.
   */
  using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Scheduling;
using MireDex.Client.Commands;
using Microsoft.VisualStudio.Threading;
using MoreLinq;
using Nest;
using OMS.Core.Base;
using OMS.Core.Base.Security;
using OMS.Core.Managers;
using OMS.Core.Providers;
using OMS.Domain;
using OMS.Domain.Base;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Extensions;
using OMS.Domain.Models;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Customer.ContactCards;
using OMS.Managers.Dictionaries;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Customer.Hold.AccountLock;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Dictionaries.EmailTemplate;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Taxes;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Dictionaries.Taxes;
using OMS.Remote.Services.ECommerce;
using OMS.Remote.Services.Payment;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.ViewModels.Core.Address;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.TransactionPanel.DetailedPanels;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Customer.AccountLock;
using OMS.ViewModels.Customer.CreditCardDetailPanel;
using OMS.ViewModels.Customer.CustomerEditViewModel.ItemPricing;
using OMS.ViewModels.Customer.HoldDetailPanel;
using OMS.ViewModels.Customer.Interfaces;
using OMS.ViewModels.Customer.Managers;
using OMS.ViewModels.Customer.PastDueOverrideDetailedPanel;
using OMS.ViewModels.Dictionary.Zone;

namespace OMS.ViewModels.Customer.CustomerEditViewModel
{
  public partial class CustomerEditViewModel : EditViewModel<CustomerFullInfo>
  , IContainsAddressesViewModel
  , IBaseViewModel
  , ISyncEntityViewModel
  , IIdModel
  , ICustomerPhoneNumberValidationViewModel
  , Contacts.IContactCardEditViewModel
  {
      private ObservableRangeCollection<Contacts.CustomerContactGroupViewModel> _contactGroups;

  /// <summary>
  /// Declared with new to hide the inherited command of the same name, so binding to it runs
  /// NewCommandWindow, which adds a contact card.
  /// </summary>
  public new DelegateCommand NewCommand
  {
    get => GetCommand(() => NewCommand, NewCommandWindow);
  }

  /// <summary>
  /// Has no can-execute check, so OpenEditWindow itself ignores a selected card that has no contact
  /// name.
  /// </summary>
  public new DelegateCommand OpenEditWindowCommand
  {
    get => GetCommand(() => OpenEditWindowCommand, OpenEditWindow);
  }

  /// <summary>
  /// The third argument to GetCommand is the can-execute check; like the other commands here, this
  /// hides the inherited member.
  /// </summary>
  public new DelegateCommand AssignGroupCommand
  {
    get => GetCommand(() => AssignGroupCommand, AssignGroup, CanAssignGroup);
  }

  public new DelegateCommand DeleteContactCommand
  {
    get => GetCommand(() => DeleteContactCommand, DeleteContact, CanDeleteContact);
  }

  #region Contact card

  /// <summary>
  /// The card that OpenEditWindow sends to the dialog and then updates from the dialog's result.
  /// </summary>
  private Contacts.ContactCardItemViewModel _selectedModel;

  public Contacts.ContactCardItemViewModel SelectedModel
  {
    get => _selectedModel;
    set => SetProperty(() => SelectedModel, ref _selectedModel, value);
  }

  /// <summary>
  /// Replaced with a new collection rather than changed in place, both in LoadContactCards and in
  /// RaiseCollectionAfterUpdate, so consumers see new cards through the change notification on this
  /// property.
  /// </summary>
  public virtual ObservableRangeCollection<Contacts.ContactCardItemViewModel> ContactCardModels
  {
    get => _contactCardModels;
    set => SetProperty(() => ContactCardModels, ref _contactCardModels, value);
  }

  /// <summary>
  /// Rebuilds ContactCardModels from Model.ContactCards and then restores each shipping address's
  /// selected card against the new item view models.
  /// </summary>
  private void LoadContactCards()
  {
    var list = new List<Contacts.ContactCardItemViewModel>();
    // Existing customers, and new ones linked to a parent with either association flag set, get
    // cards built from Model.ContactCards; any other case gets 35 item view models with no model
    // assigned.
    if (Model.Id != null || (Model.ParentCustomer != null && (AssociateParentCustomerWithChildInformation || AssociateChildCustomerWithParentInformation)))
    {
      // Flattens the group assignments of all cards, so a group used by several cards is handled
      // once per distinct Id.
      var groupInfo = Model.ContactCards.SelectMany(x => x.GroupInfos).ToList();
      foreach (var id in groupInfo.Select(x => x.Id.Value).Distinct().ToList())
      {
        // Every GroupInfo with the same Id gets the same fresh Guid in IdForSave, e.g. two cards
        // both in group 7 end up sharing one Guid and stay tied to the same group.
        var guid = Guid.NewGuid();
        groupInfo.Where(x => x.Id == id).ForEach(x => x.IdForSave = guid);
      }


      // Pads the list to 35 with empty card models, e.g. 3 existing cards give count 32 and 35 in
      // total; with 35 or more cards nothing is added, so the grid can hold more than 35.
      if (Model.ContactCards.Count < 35)
      {
        var count = 35 - Model.ContactCards.Count;
        for (var i = 0; i < count; i++)
        {
          Model.ContactCards.Add(new CustomerContactCardModel());
        }
      }

      foreach (var itemModel in Model.ContactCards)
      {
        // Each card gets an item view model from the container that points back to this parent;
        // Initialize is not awaited, so an item may still be initializing when it is added to the
        // list.
        var model = DependencyContainer.Resolve<Contacts.ContactCardItemViewModel>();
        model.ParentViewModel = this;
        model.Model = itemModel;
        // ReSharper disable once MethodSupportsCancellation
        model.Initialize().Forget();
        list.Add(model);
      }
    }
    else
    {
      for (var i = 0; i < 35; i++)
      {
        var model = DependencyContainer.Resolve<Contacts.ContactCardItemViewModel>();
        model.ParentViewModel = this;
        // ReSharper disable once MethodSupportsCancellation
        model.Initialize().Forget();
        list.Add(model);
      }
    }

    // Assigned once the list is complete, so a single property change carries all the cards.
    ContactCardModels = new ObservableRangeCollection<Contacts.ContactCardItemViewModel>(list);

    // Shipping addresses must be re-linked here because their SelectedContactCard has to refer to
    // these new instances; the c.Id != null check keeps blank padding slots from matching.
    foreach (var shippingAddress in ShippingAddresses)
    {
      shippingAddress.RefreshContactCards();
      shippingAddress.SelectedContactCard = list.FirstOrDefault(c => c.Id != null && c.Id == shippingAddress.Model.CustomerContactCardId);
    }

    FilterShippingAddressesContactCards();
  }

  /// <summary>
  /// Opens the edit-contact dialog for SelectedModel and merges its result back; a card with an
  /// empty contact name, such as a padding slot, is ignored.
  /// </summary>
  private void OpenEditWindow()
  {
    if (string.IsNullOrEmpty(SelectedModel?.Model?.ContactName))
      return;
    // The dialog receives the customer Id, the card and the current group models; OutputParameter
    // is cleared first so a result left by an earlier dialog is not read back.
    ViewParams["InputParameter"] = new UpdateContactCardModel
    {
      CustomerId = Id,
      ContactCard = SelectedModel.Model,
      Groups = ContactGroups.Select(x => x.Model).ToList()
    };
    ViewParams["OutputParameter"] = null;
    var res = _navigationExplorer.ShowEditContactDialog().GetOutputResult<CustomerContactCardEditResult>();
    // A null result is treated as a cancel and leaves the cards and groups unchanged.
    if (res == null)
      return;
    if (SelectedModel != null)
    {
      // The returned card replaces the model, and Initialize is called again without awaiting so
      // the item view model reloads from it.
      SelectedModel.Model = res.ContactCard;
      // ReSharper disable once MethodSupportsCancellation
      SelectedModel.Initialize();
      // Each group created in the dialog becomes a group view model; the card's GroupInfo with the
      // same Name gets that group's IdForSave, so the card and the new group stay linked.
      foreach (var groupModel in res.NewGroups)
      {
        var g = DependencyContainer.Resolve<Contacts.CustomerContactGroupViewModel>();
        g.Model = groupModel;
        g.ParentViewModel = this;
        g.Initialize();
        SelectedModel.Model.GroupInfos.First(x => x.Name == groupModel.Name).IdForSave = groupModel.IdForSave;
        ContactGroups.Add(g);
      }
      // The email settings rebuild their card lists because the edited card's data may have
      // changed.
      ContactCardEmailSettings.ForEach(x => x.RecreateContactCards());
      CheckContactCard(SelectedModel);
      RaiseCollectionAfterUpdate();
    }
    FilterShippingAddressesContactCards();
  }
  /// <summary>
  /// Wraps the same items in a new collection instance, so the ContactCardModels setter receives a
  /// different reference and bindings to the edited card refresh.
  /// </summary>
  private void RaiseCollectionAfterUpdate()
  {
    ContactCardModels = new ObservableRangeCollection<Contacts.ContactCardItemViewModel>(ContactCardModels);
  }

  private void NewCommandWindow()
  {
    TryAddNewContactCard();
  }
  #endregion Contact card
  
  private bool _isAccountLocked;
  private AccountLockRecordDto _accountLockPrimary;

    #region Editing properties
    /// <summary>
    /// Provider that holds all data needed to quickly add new sales representative.
    /// </summary>
    private readonly AddSalesRepresentativeProvider _addSalesRepresentativeProvider;

    /// <summary>
    /// Provider that holds all data needed to quickly add new payment term.
    /// </summary>
    private readonly AddPaymentTermProvider _addPaymentTermProvider;

    /// <summary>
    /// Injected dependencies are readonly, so they can only be assigned in a constructor or
    /// initializer and stay fixed for the view model's lifetime.
    /// </summary>
    private readonly CustomerTypeService _customerTypeService;
    private readonly SalesRepresentativeService _salesRepresentativeService;
    private readonly DynamicDictionaryService _dynamicDictionaryService;

    private readonly ECommerceChannelService  _eCommerceChannelService;

    private ObservableRangeCollection<CustomerTypeDto> _customerTypes;
    private ObservableRangeCollection<SalesRepresentativeDto> _salesRepresentatives;
    private ObservableRangeCollection<NameModel> _customerGroups;
    private ObservableRangeCollection<CustomerCreditCardListItemViewModel> _creditCards;
    private ObservableRangeCollection<NameDto> _ecommerceChannels;

    private List<SalesRepresentativeDto> _altSalesReps;

    private string _customerName;
    private string _firstName;
    private string _middleName;
    private string _lastName;
    private string _jobTitle;
    private string _companyName;
    private bool _returnCreditCard;
    private bool _returnAchAccount;
    private decimal _companyCreditLimit;

    private AddressItemViewModel _billingAddress;
    private AddressItemViewModel _selectedAddress;
    private ObservableRangeCollection<AddressItemViewModel> _shippingAddresses;
    private bool _isCustomerNameUnique;
    
    private ObservableCollection<CustomerInformationViewModel> _customerInfoList;

    private bool _defaultPosSkipSync;
    private bool _defaultWholesaleSkipSync;

    private string _useCustomerMainSettingsInPdfLabel;

    private AddressItemViewModel _thirdPartyShippingAddress;

    private ObservableRangeCollection<CustomerCarrierOverrideDto> _carrierOverrides;
    private ObservableRangeCollection<CarrierDto> _overrideCarriers;
    private CarrierDto _newOverrideFromCarrier;
    private CarrierDto _newOverrideToCarrier;

    private CarrierDto _forceAllCarrier;
    private CustomerCarrierOverrideDto _forceAllOverride;
    private bool _isLoadingOverrides;
    private bool _isSavingForceAll;

    private readonly NavigationExplorer _navigationExplorer;
    private readonly CustomerService _customerService;
    private readonly CustomerCarrierOverrideService _customerCarrierOverrideService;
    private readonly CarrierService _carrierService;
    private readonly AddressService _addressService;

    private ObservableRangeCollection<ParentCustomerModel> _parentCustomers;
    private ParentCustomerModel _selectedParentCustomer;

    private decimal _availableCredit;

    private readonly PaymentTermService _paymentTermService;
    private readonly MessageDialog _messageDialog;
    private readonly EmailTemplateService _emailTemplateService;

    private bool _isInactive;
    private bool _isShortEdit;

    private readonly CompanySettingsProvider _companySettingsProvider;

    private CustomerEditTabs _selectedTab;

    private CompanySettingsDto _settings;

    private readonly TaxCodeService _taxCodeService;
    private readonly TaxItemService _taxItemService;
    private readonly WarehouseService _warehouseService;

    private readonly SyncEntityManager _syncEntityManager;
    private readonly SecurityManager _securityManager;

    private bool _generalTabHasErrors;

    private bool _orderNumberSettingsTabHasErrors;
    
    private readonly MerchantSettingsService _merchantSettingsService;
    private readonly MerchantPaymentService _merchantPaymentService;
    private readonly CustomerCreditCardService _customerCreditCardService;
    private readonly ISendNotificationManager _sendNotificationManager;
    #endregion
    /// <summary>
    /// Readonly like the services above, so it is set once at construction.
    /// </summary>
    private readonly CustomerManager _customerManager;
    #region Collections

    private ObservableRangeCollection<WarehouseDto> _warehouses;
    private ObservableRangeCollection<CustomerCompanyInfoSettingItemModel> _mainSettings;
    private CustomerCompanyInfoSettingItemModel _selectedMainSetting;

    #endregion

    #region Sync entity

    /// <summary>
    /// Sync state for the ISyncEntityViewModel contract; _lastSyncDate is nullable, so it can also
    /// hold no date at all.
    /// </summary>
    private EntitySyncStatus _syncStatus;

    private DateTime? _lastSyncDate;

    #endregion

    private ShippingScheduleSettingsViewModel _shippingScheduleSettings;

    // Child view models

    private AssignPriceDetailedPanelViewModel<LinkedItems.CustomerLinkedItemViewModel, CustomerLinkedItemModel> _assignPriceDetailedPanel;
    private TransactionLogsDetailedPanelViewModel _transactionLogsDetailedPanel;
    private Contacts.AssignGroup.AssignContactGroupDetailedPanelViewModel _assignContactGroupDetailedPanelViewModel;
    private CreditCardDetailPanelViewModel _creditCardDetailPanelViewModel;
    private CustomerAchAccountEditPanelViewModel _customerAchAccountEditPanelViewModel;
    private PastDueOverrideDetailPanelViewModel _pastDueOverrideDetailPanelViewModel;
    private CustomerHoldHistoryDetailedPanelViewModel _customerHoldHistoryDetailedPanel;
    private AccountLockManagementDialogViewModel _accountLockManagementPanel;
    private AccountLockHistoryPanelViewModel _accountLockHistoryPanel;

    private readonly AccountLockService _accountLockService;
    private readonly CustomerIgnorePastDueService _customerIgnorePastDueService;
    private readonly CustomerIgnoreDepositTermsService _customerIgnoreDepositTermsService;

    private AttachFilesListViewModel _attachFilesList;

    private ObservableRangeCollection<EmailTemplateDto> _estimateEmailTemplates;
    private ObservableRangeCollection<EmailTemplateDto> _saleOrderEmailTemplates;
    private ObservableRangeCollection<EmailTemplateDto> _shipOrderEmailTemplates;
    private ObservableRangeCollection<EmailTemplateDto> _invoiceEmailTemplates;
    private ObservableRangeCollection<EmailTemplateDto> _customerCreditEmailTemplates;
    /// <summary>
    /// Each entry rebuilds its card list through RecreateContactCards whenever a card is edited in
    /// OpenEditWindow.
    /// </summary>
    private ObservableRangeCollection<Contacts.CustomerContactCardEmailSettingViewModel> _contactCardEmailSettings;

    private bool _ignoreCompanyDepositTerms;
    private bool _canManageIgnoreCompanyDepositTerms;

    private bool _ignorePastDue;
    private bool _canManageIgnorePastDue;

    private ObservableCollection<CustomerOrderPaymentTermRuleViewModel> _orderPaymentTermRules;

    private NameModel _initialPriceLevel;
    
    private bool _canSetConsignment;

    #region Search lists

    private ObservableRangeCollection<PaymentTermDto> _paymentTerms;
    private ObservableRangeCollection<NameModel> _preferredDeliveryMethods;
    private ObservableRangeCollection<NameModel> _preferredPaymentMethods;
    private ObservableRangeCollection<NameModel> _priceLevels;

    #endregion Search lists

    #region Credit card tab

    /// <summary> Needs for displaying new credit card.</summary>
    private CustomerCreditCardModel _newCreditCard;
    private CustomerAchAccountModel _newAchAccount;

    private string _detailedPanelTitle;
    private ObservableRangeCollection<DynamicDictionaryItemDto> _ltlPaymentTerms;

    #endregion Credit card

    #region Customer ACH Account

    /// <summary> Needs for displaying new customer ach account.</summary>
    private ObservableRangeCollection<CustomerAchAccountViewModel> _achAccounts;

    private bool _showThirdPartyShippingAddress;
    private bool _showAchAccounts;
    private bool _hasActiveMerchant;

    #endregion Customer ACH Account

    /// <summary>
    /// Each selection field is paired with the collection of tax codes or tax items it is chosen
    /// from.
    /// </summary>
    private TaxCodeDto _selectedTaxCode;
    private ObservableRangeCollection<TaxCodeDto> _taxCodes;

    private TaxItemDto _selectedTaxItem;
    private ObservableRangeCollection<TaxItemDto> _taxItems;

  }
}
