/*
 * Drives a screen that compares vendor quotes for the items of a quote request and then approves
 * or converts them. Navigation parameters set the mode flags (create PO, skip PO, rate quote,
 * available order). Initialization calls Refresh, which loads the approve-quote model and fetches
 * linked vendor items with unit-of-measure conversion. It then builds vendor view models before
 * the requested-item rows, because each row picks its vendors from Vendors. Each row's
 * SelectedVendors is filled by a selection mode or rebuilt from vendor-item checks in SetVendors;
 * SortVendors reorders vendors and recomputes all totals. Approve branches on Status and
 * SaleOrderId to a service call and a follow-up navigation. The header email template's subject
 * and text are mirrored into every vendor template that has the same Id.
 */
using OMS.Core.Base.Events;
using OMS.Core.Managers;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.VendorItems;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.EmailTemplate;
using OMS.Models.Shared.Item.Item;
using OMS.Quoting.Models;
using OMS.Quoting.Models.ApproveQuote;
using OMS.Quoting.Models.CustomerPrice;
using OMS.Quoting.Models.Enums;
using OMS.Quoting.Models.PreQuote;
using OMS.Quoting.Navigation;
using OMS.Quoting.Navigation.Models;
using OMS.Quoting.Resources;
using OMS.Quoting.Services;
using OMS.Quoting.UserControls.ComparePricing;
using OMS.Quoting.ViewModels.ApproveQuote;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ComparePrices;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Enums.Settings;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models.Emails;
using OMS.Shared.Common.Weak;
using OMS.Models.Shared;
using OMS.Shared.Common;
using OMS.UnitOfMeasure.Models.Item;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;

namespace OMS.Quoting.ViewModels.ApproveQuote;

/// <summary>
/// Parent of the vendor, requested-item and panel view models created here; each child gets
/// ParentViewModel set to this instance so it can call back into the selection and total methods
/// below.
/// </summary>
public class ApproveQuoteEditViewModel : EditViewModel
{
    /// <summary>
    /// Navigation input stored by SetNavigationParameters. InitRequestedItems reads it with a null
    /// check, but Fill, Approve, CreateAwaitingConfirmationPO and CalculateCustomerRateInternal
    /// dereference it directly, so it has to be set before those run.
    /// </summary>
    protected CreateQuoteRequestModel CreateQuoteRequestModel;
    protected readonly CompanySettingsProvider SettingsProvider;
    protected readonly QuotingNavigationExplorer QuotingNavigationExplorer;
    private readonly CustomerService _customerService;
    private readonly VendorItemsService _vendorItemsService;
    private readonly INavigationExplorer _navigationExplorer;
    private bool _selectAll;
    private bool _isRateQuote;
    private bool _isAvailableOrder;
    private bool _isSkipPo;
    /// <summary>
    /// Starts true, but SetNavigationParameters always assigns IsCreatePo, so this default only
    /// holds when no navigation model is given.
    /// </summary>
    private bool _isCreatePo = true;
    private ComparePriceActionType _comparePriceActionType;
    private CustomerPriceShowType _customerPriceShowType = CustomerPriceShowType.None;
    private bool _isManageVendorsPanelShowing;
    private bool _isSelectVendorPanelShowing;
    private string _sendButtonName = "SEND PO";
    /// <summary>
    /// Set through the field, so the setter's GetTotalForSelectModel does not run for the initial
    /// value. GetTotalForSelectModel has branches only for BestPrice and BestDeliveryDate, so while
    /// this mode is active the preview total stays 0 and the date falls back to the no-date text.
    /// </summary>
    private ApproveQuoteModeType _approveQuoteModeType = ApproveQuoteModeType.BestMyTotal;

    /// <summary>
    /// Vendor items are matched to these rows by position: SelectedMyTotal, SelectedCustomerTotal
    /// and CalculateCustomerRateInternal pair vendor.VendorItems[i] with RequestedItems[i].
    /// </summary>
    private ObservableRangeCollection<ApproveQuoteRequestItemViewModel> _requestedItems;
    private ObservableRangeCollection<ApproveVendorQuoteViewModel> _vendors;

    private ApproveQuoteRequestItemViewModel _selectedItem;
    private decimal _total;
    private decimal _selectedModeTotal;
    private string _confirmedDeliveryDateAndTime;
    private string _selectedModeDeliveryDateAndTime;
    private ObservableRangeCollection<EmailTemplateDto> _emailTemplates;
    private string _subject;
    private string _emailText;
    private EmailTemplateDto _selectedEmailTemplate;
    private ObservableRangeCollection<EmailShortcutDto> _emailShortcuts;
    private readonly EmailTemplateService _emailTemplateService;
    protected readonly MessageDialog _messageDialog;
    protected readonly QuotingService _quotingService;
    protected readonly UnitOfMeasureManager _unitOfMeasureManager;
    private bool _requireCustomerAcknowledgment;
    private bool _sendToVendorWithCost;
    private bool _skipEmailSending;
    private bool _approvedSendEmail;
    private bool _skipPOProcessing;
    private ObservableRangeCollection<ApproveVendorQuoteViewModel> _selectedVendors;

    /// <summary>
    /// Weak events, so subscribers are not kept alive by this view model; Saved and SaveAndSent
    /// fire only through OnSaved and OnSaveAndSent.
    /// </summary>
    public FastSmartWeakEvent<EventHandler<GenericEventArgs<CheckPriceCostModel>>> Saved { get; } = new();
    public FastSmartWeakEvent<EventHandler<GenericEventArgs<CheckPriceCostModel>>> SaveAndSent { get; } = new();
    /// <summary>
    /// Raised with true at the end of Approve, whichever branch ran.
    /// </summary>
    public FastSmartWeakEvent<EventHandler<GenericEventArgs<bool>>> ApproveQuoteRequest { get; } = new();

    /// <summary>
    /// Only wires dependencies. The select-vendor panel gets this instance as its parent here, but
    /// panel close handlers are hooked in AttachEvents and released in DestroyInternal.
    /// </summary>
    public ApproveQuoteEditViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager,
        Messenger messenger, SelectVendorPanelViewModel selectVendorPanelViewModel, ManageVendorsPanelViewModel manageVendorsPanelViewModel,
        QuotingService quotingService, QuotingNavigationExplorer quotingNavigationExplorer, INavigationExplorer navigationExplorer,
        EmailTemplateService emailTemplateService, MessageDialog messageDialog,
        VendorItemsService vendorItemsService, UnitOfMeasureManager unitOfMeasureManager,
        CompanySettingsProvider settingsProvider, CustomerService customerService)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        SelectVendorPanel = selectVendorPanelViewModel;
        SelectVendorPanel.ParentViewModel = this;
        ManageVendorsPanel = manageVendorsPanelViewModel;

        _quotingService = quotingService;
        QuotingNavigationExplorer = quotingNavigationExplorer;
        _navigationExplorer = navigationExplorer;
        _emailTemplateService = emailTemplateService;
        _messageDialog = messageDialog;
        _vendorItemsService = vendorItemsService;
        _unitOfMeasureManager = unitOfMeasureManager;
        SettingsProvider = settingsProvider;
        _customerService = customerService;
    }

    #region commands

    /// <summary>
    /// Commands are created through GetCommand keyed by the property expression. The third argument
    /// is the can-execute predicate, and no predicate is passed for this command.
    /// </summary>
    public DelegateCommand AddNewVendorCommand => GetCommand<DelegateCommand>(() => AddNewVendorCommand, AddNewVendor, null);

    public SimpleAsyncDelegateCommand ApplyEmailTemplateCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => ApplyEmailTemplateCommand, ApplyEmailTemplate, CanApplyEmailTemplate);

    /// <summary>
    /// Subject's setter calls RaiseCanExecuteChanged, so clearing the subject disables the apply
    /// command immediately.
    /// </summary>
    private bool CanApplyEmailTemplate()
    {
        return SelectedEmailTemplate != null && !string.IsNullOrWhiteSpace(Subject);
    }

    public DelegateCommand ApplyModeCommand => GetCommand<DelegateCommand>(() => ApplyModeCommand, ApplyMode, CanApplyMode);

    public DelegateCommand SelectVendorCommand => GetCommand<DelegateCommand>(() => SelectVendorCommand, SelectVendor, CanSelectVendor);

    public DelegateCommand ManageVendorsCommand => GetCommand<DelegateCommand>(() => ManageVendorsCommand, ManageVendors, null);

    public DelegateCommand ResetCommand => GetCommand<DelegateCommand>(() => ResetCommand, Reset, null);

    public DelegateCommand ClearAllCommand => GetCommand<DelegateCommand>(() => ClearAllCommand, ClearAll, null);

    /// <summary>
    /// The command parameter is the hosting window, which the approve paths close or pass to
    /// Cancel.
    /// </summary>
    public DelegateCommand ApproveCommand => GetCommand<DelegateCommand, BaseChildControl>(() => ApproveCommand, Approve, CanApprove);

    /// <summary>
    /// Shares CanApprove with ApproveCommand, so both need the same vendor and contact selection.
    /// </summary>
    public AsyncDelegateCommand<BaseChildControl> CreateAwaitingConfirmationPOCommand => GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(() => CreateAwaitingConfirmationPOCommand, CreateAwaitingConfirmationPO, CanApprove);

    /// <summary>
    /// The string parameter is the text typed into the template search, which is handed to the edit
    /// dialog as the new template's name.
    /// </summary>
    public DelegateCommand AddEmailTemplateCommand => GetCommand<DelegateCommand, string>(() => AddEmailTemplateCommand, AddEmailTemplate, null);

    /// <summary>
    /// The search delegate returns whether the page brought any templates back.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchEmailTemplatesByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchEmailTemplatesByNameCommand, SearchEmailTemplatesByNameAsync, null);

    public SimpleAsyncDelegateCommand CustomerRateCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => CustomerRateCommand, CustomerRateExecute, CanCustomerRateExecute);

    #endregion

    #region properties
    /// <summary>
    /// Held weakly; OnCheckCustomerCreditHold asks its target whether the customer is on hold and
    /// treats an unset reference as not on hold.
    /// </summary>
    public WeakReference<ICustomerHoldOrder> ParentOrder { get; set; }

    public ItemNameDisplayMode ItemNameDisplayMode { get; set; }

    /// <summary>
    /// Switching PO creation off also clears SkipPOProcessing, so that flag never stays set without
    /// PO creation. Switching it on leaves SkipPOProcessing as it was.
    /// </summary>
    public bool IsCreatePo
    {
        get => _isCreatePo;
        set
        {
            var valueChanged = SetProperty(() => IsCreatePo, ref _isCreatePo, value);
            // SetProperty returns false when the value does not change, so writing false again
            // does not raise a second SkipPOProcessing notification.
            if (valueChanged && value == false)
            {
                _skipPOProcessing = false;
                RaisePropertyChanged(() => SkipPOProcessing);
            }
        }
    }

    public bool IsSkipPo
    {
        get => _isSkipPo;
        set => SetProperty(() => IsSkipPo, ref _isSkipPo, value);
    }

    /// <summary>
    /// Sums DisplayListCost × Qty over every selected vendor item of every vendor, pairing items
    /// with rows by index. It returns 0 when IsWrongSelectedMyTotal is true, when either list is
    /// null, or when any vendor's item count differs from the row count. Example: row 0 qty 2
    /// selected at vendor A with cost 10, row 1 qty 5 selected at vendor B with cost 3, gives 20 +
    /// 15 = 35.
    /// </summary>
    public decimal? SelectedMyTotal
    {
        get
        {
            if (!IsWrongSelectedMyTotal)
            {
                if (Vendors != null && (RequestedItems != null) && Vendors.All(c => c.VendorItems.Count == RequestedItems.Count))
                {
                    decimal result = 0.0M;


                    foreach (var vendor in Vendors)
                    {
                        for (int vendorIdx = 0; vendorIdx < RequestedItems.Count; vendorIdx++)
                        {
                            var vendorItem = vendor.VendorItems[vendorIdx];

                            if (vendorItem.IsSelected)
                            {
                                // A missing cost counts as 0; a null Qty makes the product null,
                                // which GetValueOrDefault also turns into 0.
                                result += ((vendorItem.DisplayListCost ?? 0.0M) * RequestedItems[vendorIdx].Qty).GetValueOrDefault();
                            }
                        }
                    }

                    return result;
                }
            }

            return 0.0M;
        }
    }

    /// <summary>
    /// Same walk and guards as SelectedMyTotal, but summing the vendor item's CustomerRate × Qty,
    /// so both totals cover exactly the same selected cells.
    /// </summary>
    public decimal? SelectedCustomerTotal
    {
        get
        {
            if (!IsWrongSelectedMyTotal)
            {
                if (Vendors != null && (RequestedItems != null) && Vendors.All(c => c.VendorItems.Count == RequestedItems.Count))
                {
                    decimal result = 0.0M;


                    foreach (var vendor in Vendors)
                    {
                        for (int vendorIdx = 0; vendorIdx < RequestedItems.Count; vendorIdx++)
                        {
                            var vendorItem = vendor.VendorItems[vendorIdx];

                            if (vendorItem.IsSelected)
                            {
                                result += ((vendorItem.CustomerRate ?? 0.0M) * RequestedItems[vendorIdx].Qty).GetValueOrDefault();
                            }
                        }
                    }

                    return result;
                }
            }

            return 0.0M;
        }
    }

    /// <summary>
    /// Text such as "(+x%)" comparing the customer total with the vendor-cost total. The sign comes
    /// from comparing the two totals, and the magnitude is |customer ÷ cost − 1| passed through
    /// RoundTotal. It is empty when IsWrongSelectedMyTotal is true or the cost total is 0; the
    /// second check also keeps the division from running on zero.
    /// </summary>
    public string SelectedCustomerTotalPercent
    {
        get
        {
            var decimalToRound = 1;

            if (!IsWrongSelectedMyTotal && SelectedMyTotal != 0)
            {
                var difference = new StringBuilder();

                difference.Append(SelectedCustomerTotal > SelectedMyTotal ? "(+" : "(-");

                // Both totals are recomputed here by their getters, so each read of this property
                // walks all vendors several times.
                var tempTotal = SelectedCustomerTotal / SelectedMyTotal - decimalToRound;

                var absoluteTotal = tempTotal.HasValue ? Math.Abs(tempTotal.Value) : 0;

                difference.Append($"{absoluteTotal.RoundTotal(MidpointRounding.AwayFromZero)}");

                difference.Append("%)");

                return difference.ToString();
            }

            return string.Empty;
        }
    }

    /// <summary>
    /// Looks at each row in turn and gathers vendor items of selected vendors that either belong to
    /// that row and are checked, or carry quote-request info in any state (&amp;&amp; binds before
    /// ||). It groups them by ItemId. On the first row with any group: in create-PO mode, two or
    /// more entries for one item id return false. Otherwise rate-quote or available-order mode
    /// returns true. In any other case it moves to the next row, and ends with false.
    /// </summary>
    public bool IsWrongSelectedMyTotal
    {
        get
        {
            if (RequestedItems != null)
            {
                foreach (var requestedItem in RequestedItems)
                {
                    var groupedVendors = Vendors
                        .Where(c => c.IsSelected)
                        .SelectMany(c => c.VendorItems)
                        .Where(c => c.SaleOrderItemId == requestedItem.SaleOrderItemId && c.IsSelected || c.HasQuoteRequestInfoModelItemsInAnyState)
                        .GroupBy(c => c.ItemId).ToList();

                    if (groupedVendors.Any())
                    {
                        var maxSelectedVendorItems = groupedVendors.Max(c => c.Count());
                        // The max is at least 1 here because only non-empty groups exist, so this
                        // branch fires only when one item id has two or more entries.
                        if (IsCreatePo && maxSelectedVendorItems != 0 && maxSelectedVendorItems != 1)
                            return false;

                        if (IsRateQuote || IsAvailableOrder)
                            return true;
                    }
                }
            }

            return false;
        }
    }

    public ComparePriceActionType ComparePriceActionType
    {
        get => _comparePriceActionType;
        set => SetProperty(() => ComparePriceActionType, ref _comparePriceActionType, value);
    }

    /// <summary>
    /// On change, every available vendor item re-reads DisplayPrice and recolors. Vendors must be
    /// non-null whenever this value actually changes.
    /// </summary>
    public CustomerPriceShowType CustomerPriceShowType
    {
        get => _customerPriceShowType;
        set
        {
            if (SetProperty(() => CustomerPriceShowType, ref _customerPriceShowType, value))
            {
                foreach (var vendor in Vendors)
                {
                    foreach (var vendorItem in vendor.VendorItems)
                    {
                        if (vendorItem.IsItemAvail)
                        {
                            vendorItem.RaisePropertyChanged(nameof(ApproveVendorQuoteItemViewModel.DisplayPrice));
                            vendorItem.RaiseItemColors();
                        }
                    }
                }
            }
        }
    }

    public ObservableRangeCollection<EmailShortcutDto> EmailShortcuts
    {
        get => _emailShortcuts;
        set => SetProperty(() => EmailShortcuts, ref _emailShortcuts, value);
    }

    #region panels

    public bool IsRateQuote
    {
        get => _isRateQuote;
        set => SetProperty(() => IsRateQuote, ref _isRateQuote, value);
    }

    public bool IsAvailableOrder
    {
        get => _isAvailableOrder;
        set => SetProperty(() => IsAvailableOrder, ref _isAvailableOrder, value);
    }

    /// <summary>
    /// Flags are checked in a fixed order, so create PO wins over skip PO, rate quote and available
    /// order. The mode setters do not raise this property; UpdateBusinessObjectTypeRefs raises it.
    /// </summary>
    public string Title
    {
        get
        {
            const string template = "Compare Price: {0}";

            if (IsCreatePo)
                return string.Format(template, "Create Purchase Order");

            if (IsSkipPo)
                return string.Format(template, "Skip Purchase Order");

            if (IsRateQuote)
                return string.Format(template, "Rate Quote");

            if (IsAvailableOrder)
                return string.Format(template, "Available Order");

            return "Compare Price";
        }
    }


    public SelectVendorPanelViewModel SelectVendorPanel { get; set; }

    public ManageVendorsPanelViewModel ManageVendorsPanel { get; set; }

    /// <summary>
    /// Pushes the new value to every row. RequestedItemsSelectionChanged writes the backing field
    /// directly, so a row-driven change does not echo back here.
    /// </summary>
    public bool SelectAll
    {
        get => _selectAll;
        set
        {
            if (SetProperty(() => SelectAll, ref _selectAll, value))
            {
                foreach (var requestedItem in RequestedItems)
                {
                    requestedItem.Selected = value;
                }
            }
        }
    }

    public bool IsManageVendorsPanelShowing
    {
        get => _isManageVendorsPanelShowing;
        set => SetProperty(() => IsManageVendorsPanelShowing, ref _isManageVendorsPanelShowing, value);
    }

    public bool IsSelectVendorPanelShowing
    {
        get => _isSelectVendorPanelShowing;
        set => SetProperty(() => IsSelectVendorPanelShowing, ref _isSelectVendorPanelShowing, value);
    }

    #endregion

    /// <summary>
    /// Changing the mode only recomputes the preview in SelectedModeTotal and
    /// SelectedModeDeliveryDateAndTime; vendor selections change only when ApplyMode runs.
    /// </summary>
    public ApproveQuoteModeType ApproveQuoteModeType
    {
        get => _approveQuoteModeType;
        set
        {
            if (SetProperty(() => ApproveQuoteModeType, ref _approveQuoteModeType, value))
            {
                GetTotalForSelectModel();
            }
        }
    }

    /// <summary>
    /// Assigning a template copies its subject and text through the Subject and EmailText setters.
    /// Those setters write the same values back into the template and into vendor templates with
    /// the matching Id. A null template clears both fields.
    /// </summary>
    public EmailTemplateDto SelectedEmailTemplate
    {
        get => _selectedEmailTemplate;
        set
        {
            if (SetProperty(() => SelectedEmailTemplate, ref _selectedEmailTemplate, value))
            {
                Subject = value?.Subject;
                EmailText = value?.EmailText;
            }
        }
    }

    public ObservableRangeCollection<EmailTemplateDto> EmailTemplates
    {
        get => _emailTemplates;
        set => SetProperty(() => EmailTemplates, ref _emailTemplates, value);
    }

    /// <summary>
    /// Validated as required and at most 256 characters. The setter edits the selected template
    /// object and every vendor's template with the same Id in place, so the next save or apply
    /// sends the edited text. Vendors must be non-null when the value changes.
    /// </summary>
    [RequiredRule(Order = 0)]
    [StringLengthRule(256, Order = 1)]
    public string Subject
    {
        get => _subject;
        set
        {
            if (SetProperty(() => Subject, ref _subject, value))
            {
                if (SelectedEmailTemplate != null)
                {
                    SelectedEmailTemplate.Subject = value;
                }

                foreach (var viewModel in Vendors)
                {
                    // Vendor templates are matched by Id, not by reference, so vendors holding
                    // their own copy of the same template are updated as well.
                    if (viewModel.SelectedEmailTemplate != null && viewModel.SelectedEmailTemplate.Id == SelectedEmailTemplate?.Id)
                    {
                        viewModel.SelectedEmailTemplate.Subject = value;
                    }
                }


                RaiseCanExecuteChanged();
            }
        }
    }

    /// <summary>
    /// Mirrors Subject: the edited body is written into the header template and every vendor
    /// template with the same Id, then command availability is re-evaluated.
    /// </summary>
    public string EmailText
    {
        get => _emailText;
        set
        {
            if (SetProperty(() => EmailText, ref _emailText, value))
            {
                if (SelectedEmailTemplate != null)
                {
                    SelectedEmailTemplate.EmailText = value;
                }

                foreach (var viewModel in Vendors)
                {
                    if (viewModel.SelectedEmailTemplate != null && viewModel.SelectedEmailTemplate.Id == SelectedEmailTemplate?.Id)
                    {
                        viewModel.SelectedEmailTemplate.EmailText = value;
                    }
                }

                RaiseCanExecuteChanged();
            }
        }
    }

    public long[] ExistingSaleOrderItems { get; set; }

    public ApproveQuoteRequestItemViewModel SelectedItem
    {
        get => _selectedItem;
        set
        {
            SetProperty(() => SelectedItem, ref _selectedItem, value);
        }
    }

    /// <summary>
    /// Replaced or refilled by InitRequestedItems; SortVendors raises a change for this property
    /// after recalculating so bound totals refresh.
    /// </summary>
    public ObservableRangeCollection<ApproveQuoteRequestItemViewModel> RequestedItems
    {
        get => _requestedItems;
        set => SetProperty(() => RequestedItems, ref _requestedItems, value);
    }

    /// <summary>
    /// SortVendors assigns a new collection here when it reorders. Code that holds the previous
    /// instance no longer sees the current order.
    /// </summary>
    public ObservableRangeCollection<ApproveVendorQuoteViewModel> Vendors
    {
        get => _vendors;
        set => SetProperty(() => Vendors, ref _vendors, value);
    }

    public ObservableRangeCollection<ApproveVendorQuoteViewModel> SelectedVendors
    {
        get => _selectedVendors;
        set => SetProperty(() => SelectedVendors, ref _selectedVendors, value);
    }

    /// <summary>
    /// Written only by CalculateTotal; GetTotalForSelectModel copies it in manual mode.
    /// </summary>
    public decimal Total
    {
        get => _total;
        set => SetProperty(() => Total, ref _total, value);
    }

    public string ConfirmedDeliveryDateAndTime
    {
        get => _confirmedDeliveryDateAndTime;
        set => SetProperty(() => ConfirmedDeliveryDateAndTime, ref _confirmedDeliveryDateAndTime, value);
    }

    /// <summary>
    /// total of selected items using selected mode
    /// </summary>
    public decimal SelectedModeTotal
    {
        get => _selectedModeTotal;
        set => SetProperty(() => SelectedModeTotal, ref _selectedModeTotal, value);
    }

    /// <summary>
    /// minimum time of items for which we will perform selection using selected mode
    /// </summary>
    public string SelectedModeDeliveryDateAndTime
    {
        get => _selectedModeDeliveryDateAndTime;
        set => SetProperty(() => SelectedModeDeliveryDateAndTime, ref _selectedModeDeliveryDateAndTime, value);
    }

    /// <summary>
    /// First taken from the navigation model, then replaced by SetModel with whether the loaded
    /// Status is Received.
    /// </summary>
    public bool JustComparison { get; private set; }

    public TenderOrderStatus Status { get; set; }

    public long? CustomerId { get; set; }

    /// <summary>
    /// Only a real change triggers SetSendButtonName, so InitializeInternal also calls it once for
    /// the initial flags.
    /// </summary>
    public bool RequireCustomerAcknowledgment
    {
        get => _requireCustomerAcknowledgment;
        set
        {
            if (SetProperty(() => RequireCustomerAcknowledgment, ref _requireCustomerAcknowledgment, value))
            {
                SetSendButtonName();
            }
        }
    }

    public bool SendToVendorWithCost
    {
        get => _sendToVendorWithCost;
        set => SetProperty(() => SendToVendorWithCost, ref _sendToVendorWithCost, value);
    }

    public bool SkipEmailSending
    {
        get => _skipEmailSending;
        set => SetProperty(() => SkipEmailSending, ref _skipEmailSending, value);
    }

    public bool ApprovedSendEmail
    {
        get => _approvedSendEmail;
        set => SetProperty(() => ApprovedSendEmail, ref _approvedSendEmail, value);
    }

    public bool OpenOutlook { get; set; }
    public bool CanSaveAndClose { get; set; }

    public bool SkipPOProcessing
    {
        get => _skipPOProcessing;
        set => SetProperty(() => SkipPOProcessing, ref _skipPOProcessing, value);
    }

    public long? SaleOrderId { get; set; }

    public SaleOrderType? SaleOrderType { get; set; }

    public SaleOrderStatus? SaleOrderStatus { get; set; }

    public string SendButtonName
    {
        get => _sendButtonName;
        set => SetProperty(() => SendButtonName, ref _sendButtonName, value);
    }

    #endregion

    #region events

    /// <summary>
    /// All() on an empty list is true, so with no rows SelectAll shows as checked. The field is set
    /// directly and the change raised by hand, to avoid the setter pushing the value back to every
    /// row.
    /// </summary>
    public virtual void RequestedItemsSelectionChanged()
    {
        _selectAll = RequestedItems.All(x => x.Selected);
        RaisePropertyChanged(() => SelectAll);
    }

    /// <summary>
    /// Only re-evaluates the select-vendor panel's commands; no selection or totals change here.
    /// </summary>
    public virtual void VendorSelectionForApplyChanged()
    {
        SelectVendorPanel.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// With no vendorId, every vendor re-applies its selection; with one, only that vendor does.
    /// SortVendors then rebuilds each row's SelectedVendors and all totals from the new state.
    /// </summary>
    public virtual void VendorSelectionChanged(long? vendorId = null)
    {
        ManageVendorsPanel.RaiseCanExecuteChanged();

        foreach (var viewModel in Vendors)
        {
            if (vendorId != null && viewModel.VendorId != vendorId)
                continue;

            viewModel.ApplySelected();
        }

        SortVendors();
    }


    #endregion
    #region override
    /// <summary>
    /// The navigation model is read from ViewParams under "InputParameter"; when it is absent, Id
    /// and the mode flags keep their current values.
    /// </summary>
    protected override void InitViewParamsInternal()
    {
        CreateQuoteRequestModel = ViewParams.Get<CreateQuoteRequestModel>("InputParameter");

        if (CreateQuoteRequestModel != null)
        {
            SetNavigationParameters(CreateQuoteRequestModel);
        }
    }
    /// <summary>
    /// Copies identifiers from the navigation model and sets the mode flags. A rate sale order
    /// always gives rate quote without PO. Otherwise both start off, and unless
    /// SkipSetupComparisonType is set, RateQuoteByDefault chooses rate quote, else create PO. With
    /// SkipSetupComparisonType set, neither flag is on, and GetBusinessObjectType falls back to
    /// PurchaseOrder unless IsSkipPo is set. IsAvailableOrder is always reset and IsSkipPo is left
    /// untouched.
    /// </summary>
    public void SetNavigationParameters(CreateQuoteRequestModel createQuoteRequestModel)
    {
        CreateQuoteRequestModel = createQuoteRequestModel;

        Id = createQuoteRequestModel.QuoteRequestId;
        JustComparison = createQuoteRequestModel.JustComparison;

        CustomerId = createQuoteRequestModel.CustomerId;
        SaleOrderId = createQuoteRequestModel.SaleOrderId;
        SaleOrderStatus = createQuoteRequestModel.SaleOrderStatus;
        SaleOrderType = createQuoteRequestModel.SaleOrderType;

        IsAvailableOrder = false;

        if (SaleOrderType == Shared.Common.Enums.SaleOrder.SaleOrderType.Rate)
        {
            IsRateQuote = true;
            // Going through the setter means a change from true to false also clears
            // SkipPOProcessing.
            IsCreatePo = false;
        }
        else
        {
            IsRateQuote = false;
            IsCreatePo = false;

            if (!createQuoteRequestModel.SkipSetupComparisonType)
            {
                if (createQuoteRequestModel.RateQuoteByDefault)
                {
                    IsRateQuote = true;
                }
                else
                {
                    IsCreatePo = true;
                }
            }
        }

        // Assigned after the mode flags so that, when this value changes, SetSendButtonName
        // already sees the new create-PO and rate-quote state.
        RequireCustomerAcknowledgment = createQuoteRequestModel.RequireCustomerAcknowledgment;
        SendToVendorWithCost = createQuoteRequestModel.SendToVendorWithCost;
    }

  
    /// <summary>
    /// Loading happens before base initialization so the base sees populated data. A false result
    /// from the base stops initialization before the send button text is set.
    /// </summary>
    protected override async Task<bool> InitializeInternal()
    {
        // Approve quote loads the request it was handed; compare pricing, built on it, loads in its own start.
        if (Id.HasValue && GetType() == typeof(ApproveQuoteEditViewModel))
            await Refresh();

        // Runs after Refresh; if the base reports failure, the loaded data stays but the caller
        // gets false.
        if (!await base.InitializeInternal())
            return false;

        SetSendButtonName();

        return true;
    }

    /// <summary>
    /// Builds cost records per requested item and vendor. It fetches the vendor items linked to the
    /// requested item ids for vendors that quoted at least one eligible row. Each record takes the
    /// vendor's quoted cost when there is one, else the linked list cost. Records for rows with a
    /// unit of measure go through UnitOfMeasureManager conversion; records without one pass
    /// straight through. Each result is then joined back to its fetched record. Example: row with
    /// item 7 and unit 3, vendor 11 quoted 4.50, produces a conversion request with ListCost 4.50
    /// for vendor 11.
    /// </summary>
    protected async Task<List<LinkedVendorItemModel>> GetLinkedVendorItems(ApproveQuoteModel model)
    {
        // Rows flagged DoNotAssignVendorWhenPurchasingOrComparison and rows without a sale order
        // item id take no part in choosing vendors.
        var saleOrderItemIds = model.RequestedItems.Where(x => !x.DoNotAssignVendorWhenPurchasingOrComparison).Select(x => x.SaleOrderItemId).Where(x => x.HasValue).Select(x => x.Value).Distinct().ToList();
        // A vendor is included only if at least one of its quote items belongs to one of those
        // sale order items.
        var vendorIds = model.Vendors.Where(x => x.Items.Count(x => saleOrderItemIds.Contains(x.SaleOrderItemId)) > 0).Select(x => x.VendorId).ToList();
        vendorIds = vendorIds.Distinct().ToList();
        var itemIds = model.RequestedItems.Where(x => !x.DoNotAssignVendorWhenPurchasingOrComparison).Select(c => c.ItemId).ToArray();
        var params_ = vendorIds.ToArray();
        var items = await _vendorItemsService.GetLinkedVendorItemsAsync(params_, itemIds);
        List<LinkedVendorItemModel> allItems = new();
        foreach (var vendorId in vendorIds)
        {
            // Fetched records are copied per vendor with VendorId stamped on them; records for
            // vendors outside vendorIds are not copied.
            List<LinkedVendorItemModel> vendorItems = 
                items.Where(c => c.VendorId == vendorId)
                .Select(f => new LinkedVendorItemModel(f) {VendorId = vendorId })
                .ToList();
            allItems.AddRange(vendorItems);
        }

        List<UomItemVendorModel> uomVendorItems = [];
        List<UomItemVendorModel> vendor_items = [];

        foreach (var requestedItem in model.RequestedItems)
        {
            var linkedVendorItems = allItems
                .Where(c => c.ItemId == requestedItem.ItemId)
                .ToList();
            // Rows with a unit of measure are collected separately because only their costs are
            // converted from the default measure.
            if (requestedItem.UnitOfMeasureId != null)
            {
                foreach (var linkedVendorItem in linkedVendorItems)
                {
                    var vendorQuoteModel = model.Vendors.FirstOrDefault(x => x.VendorId == linkedVendorItem.VendorId);
                    var vendorQuoteItemModel = vendorQuoteModel?.Items?.FirstOrDefault(x => x.SaleOrderItemId == requestedItem.SaleOrderItemId);
                    uomVendorItems.Add(new UomItemVendorModel()
                    {
                        ItemId = requestedItem.ItemId,
                        VendorId = linkedVendorItem.VendorId,
                        UnitOfMeasureId = requestedItem.UnitOfMeasureId.Value,
                        ListCost = vendorQuoteItemModel?.Cost ?? linkedVendorItem.ListCost,
                        LastCost = linkedVendorItem.LastCost,
                        VendorQuoteItemId = vendorQuoteItemModel?.Id
                    });
                }
            }
            else
            {
                foreach (var linkedVendorItem in linkedVendorItems)
                {
                    var vendorQuoteModel = model.Vendors.FirstOrDefault(x => x.VendorId == linkedVendorItem.VendorId);
                    var vendorQuoteItemModel = vendorQuoteModel?.Items?.FirstOrDefault(x => x.SaleOrderItemId == requestedItem.SaleOrderItemId);
                    vendor_items.Add(new UomItemVendorModel()
                    {
                        ItemId = requestedItem.ItemId,
                        VendorId = linkedVendorItem.VendorId,
                        ListCost = vendorQuoteItemModel?.Cost ?? linkedVendorItem.ListCost,
                        LastCost = linkedVendorItem.LastCost,
                        VendorQuoteItemId = vendorQuoteItemModel?.Id
                    });
                }
            }
        }

        // Converted records are appended after the unconverted ones, so the returned list is not
        // in row order.
        var convertedVendorItems = await _unitOfMeasureManager.ConvertVendorItemCostFromDefaultMeasures(uomVendorItems);
        vendor_items.AddRange(convertedVendorItems);

        List<LinkedVendorItemModel> res = [];
        foreach (var uomVendorItem in vendor_items)
        {
            // The first fetched record for the same item and vendor supplies the remaining fields.
            // A cost record without any such record is dropped from the result.
            var linkedVendorItem = items.FirstOrDefault(x => x.ItemId == uomVendorItem.ItemId && x.VendorId == uomVendorItem.VendorId);
            if(linkedVendorItem != null) {
                res.Add(new LinkedVendorItemModel(linkedVendorItem)
                {
                    ListCost = uomVendorItem.ListCost.GetValueOrDefault(),
                    LastCost = uomVendorItem.LastCost.GetValueOrDefault(),
                    UnitOfMeasureId = uomVendorItem.UnitOfMeasureId,
                    VendorQuoteItemId = uomVendorItem.VendorQuoteItemId
                });
            }
        }

        return res;
    }

    /// <summary>
    /// Without a business object type (skip-PO mode) the shortcut list is set to an empty
    /// collection rather than left null.
    /// </summary>
    protected async Task LoadEmailShortcuts(BusinessObjectType? orderType)
    {
        if (!orderType.HasValue)
        {
            EmailShortcuts = new ObservableRangeCollection<EmailShortcutDto>();
            return;
        }

        var shortcuts = await _emailTemplateService.LoadEmailShortcuts(orderType.Value, false);
        EmailShortcuts = new ObservableRangeCollection<EmailShortcutDto>(shortcuts);
    }

    /// <summary>
    /// Requires Id. The model is loaded and applied, linked items are fetched, and vendors are
    /// built before rows, since InitRequestedItems picks each row's vendors from Vendors. Totals
    /// are recalculated last, and the preview needs Total first because manual mode copies it.
    /// </summary>
    public virtual async Task Refresh()
    {
        var model = await _quotingService.GetApproveQuoteByQuoteRequestId(Id.Value);

        SetModel(model);

        var items = await GetLinkedVendorItems(model);

        InitVendors(model.Vendors, model.RequestedItems, items);
        // Approve quote builds its rows from the loaded request; compare pricing keeps the rows its restore built.
        if (GetType() == typeof(ApproveQuoteEditViewModel))
            InitRequestedItems(model.RequestedItems);

        CalculateTotal();
        GetTotalForSelectModel();
    }

    /// <summary>
    /// call this method after all vendors and all vendor items were filled
    /// </summary>
    protected virtual void CheckBestTotals()
    {
        foreach (var vendor in Vendors)
        {
            vendor.CheckIsBestVendorTotal(ComparePricingMode.Old);
            vendor.CheckIsBestCustomerTotal();
        }
    }

    /// <summary>
    /// Status and SaleOrderId from the server replace the navigation values, and JustComparison
    /// becomes true only for a received request.
    /// </summary>
    protected virtual void SetModel(ApproveQuoteModel model)
    {
        Status = model.Status;
        SaleOrderId = model.SaleOrderId;
        JustComparison = Status == TenderOrderStatus.Received;
    }

    /// <summary>
    /// Destroys the old vendor view models, then builds one per restored vendor that has linked
    /// items; vendors with none are left out. Each row takes the first unused linked record with
    /// the same item, vendor and unit of measure and a non-null Id. Using a record removes it from
    /// the pool, so a repeated item gets a different record. The existing collection is cleared and
    /// refilled rather than replaced.
    /// </summary>
    protected void InitVendors(IList<ApproveVendorQuoteModel> vendorsForRestore, IList<ApproveTenderOrderItemModel> requestedItems, IList<LinkedVendorItemModel> linkedItems)
    {
        if (Vendors != null && Vendors.Count > 0)
        {
            foreach (var vendor in Vendors)
            {
                vendor.Destroy();
            }
        }

        if (Vendors == null)
        {
            Vendors = new ObservableRangeCollection<ApproveVendorQuoteViewModel>();
        }

        var items = linkedItems.ToList();

        var vendorsList = new List<ApproveVendorQuoteViewModel>();

        // Default vendors are built first, which also decides which vendor takes a shared linked
        // record first.
        foreach (var vendor in vendorsForRestore.OrderByDescending(x => x.VendorIsDefault))
        {
            List<LinkedVendorItemModel> vendorItems = [];

            if (linkedItems.Count(x => x.VendorId == vendor.VendorId) != 0)
            {
                foreach (var requestedItem in requestedItems)
                {
                    var item = items.FirstOrDefault(c => c.ItemId == requestedItem.ItemId && c.VendorId == vendor.VendorId && c.UnitOfMeasureId == requestedItem.UnitOfMeasureId && c.Id != null);

                    if (item != null)
                    {
                        vendorItems.Add(item);
                        items.Remove(item);
                    }
                }

                vendorsList.Add(InitVendorQuoteViewModel(vendor, requestedItems, vendorItems));
            }
        }

        // LINQ ordering is stable and the second OrderBy starts a new sort, so VendorType becomes
        // the primary key and the default-first order survives only among vendors of the same
        // type.
        var orderedVendors = vendorsList
            .OrderByDescending(v => v.VendorIsDefault)
            .OrderBy(c => c.VendorType)
            .ToList();

        foreach (var vendor in orderedVendors)
        {
            // Vendors without a saved selection are shown and selected; vendors with one keep the
            // visibility and selection restored by Map.
            if (!vendor.Model.UseSaveModelSelection)
                vendor.IsVisible = vendor.IsSelected = true;
        }

        Vendors.Clear();
        Vendors.AddRange(orderedVendors);

        //raise validation messages
        foreach (var viewModel in Vendors)
        {
            viewModel.ValidateRequired();
        }

    }

    /// <summary>
    /// The child gets its parent before Map and FillItems so both can reach this view model.
    /// Initialize is not awaited, so the returned view model may still be loading when it is added
    /// to Vendors.
    /// </summary>
    protected virtual ApproveVendorQuoteViewModel InitVendorQuoteViewModel(ApproveVendorQuoteModel approveVendorQuoteModel, IList<ApproveTenderOrderItemModel> requestedItems, IList<LinkedVendorItemModel> linkedItems)
    {
        var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<ApproveVendorQuoteViewModel>();
        viewModel.ParentViewModel = this;
        viewModel.Map(approveVendorQuoteModel);
        viewModel.FillItems(requestedItems, linkedItems, ComparePricingMode.Old);
        viewModel.Initialize().Forget();
        return viewModel;
    }

    /// <summary>
    /// Always true here; overriding classes can limit when a mode may be applied.
    /// </summary>
    protected virtual bool CanApplyMode()
    {
        return true;
    }

    /// <summary>
    /// In case when vendors don't have something then add this something to be able to compare other items in the future.
    /// </summary>
    /// <param name="requestItemModels"></param>
    protected void Fill(IList<ApproveTenderOrderItemModel> requestItemModels)
    {
        foreach (var item in CreateQuoteRequestModel.QuoteRequestItemVendorsSave
            .Where(x => !x.DoNotShowOnComparisonScreen)
            .ToList())
        {
            ApproveTenderOrderItemModel? requestItemModel = null;

            if (requestItemModels.All(c => c.SaleOrderItemId != item.SaleOrderItemId))
            {
                requestItemModel = new ApproveTenderOrderItemModel()
                {
                    CustomerRate = item.CustomerRate,
                    OriginalQty = item.Qty,
                    UnitOfMeasureId = item.UnitOfMeasureId,
                    UnitOfMeasureAbbreviation = item.UnitOfMeasureAbbreviation,
                    SaleOrderItemId = item.SaleOrderItemId,
                    Description = item.Description,
                    DiscountAmount = item.DiscountAmount,
                    DiscountRate = item.DiscountRate,
                    ItemId = item.ItemId,
                    ItemName = item.ItemName,
                    PriceLevelRates = item.PriceLevelRates,
                    PriceLevelType = item.PriceLevelType,
                    SKUNumber = item.SKUNumber,
                    IsParentLockedItem = item.IsParentLockedItem,
                    IsHeader = item.IsHeader,
                    IsAssemblyChild = item.IsAssemblyChild,
                    Index = item.Index,
                };
                requestItemModels.Add(requestItemModel);
            }
            else
            {
                foreach (var existingItem in requestItemModels
                    .Where(x => x.SaleOrderItemId == item.SaleOrderItemId))
                {
                    // Each model sharing this sale order item id takes the saved Index, which
                    // later decides row order in InitRequestedItems.
                    existingItem.Index = item.Index;
                }
            }

        }


        // ToList copies the matches before ForEach removes them, so the list is not changed while
        // it is being enumerated.
        requestItemModels
            .Where(c => CreateQuoteRequestModel.QuoteRequestItemVendorsSave.All(f => f.SaleOrderItemId != c.SaleOrderItemId))
            .ToList()
            .ForEach(c => requestItemModels.Remove(c));

    }


    /// <summary>
    /// Creates a vendor with an empty model and no linked items against the current rows and marks
    /// it as added by hand. SortVendors then places it and recalculates selections and totals.
    /// </summary>
    protected void AddNewVendor()
    {
        var requestedItemModels = RequestedItems.Select(c => c.Model).ToArray();

        var modelVendor = new ApproveVendorQuoteModel()
        {
            Items = new List<ApproveVendorQuoteItemModel>()
        };

        var vendor = InitVendorQuoteViewModel(modelVendor, requestedItemModels, new List<LinkedVendorItemModel>());
        vendor.IsCustomAdd = true;

        Vendors.Add(vendor);
        SortVendors();
    }

    /// <summary>
    /// Destroys the previous row view models and reuses the collection. Rows flagged
    /// DoNotAssignVendorWhenPurchasingOrComparison are skipped. Each row's candidate vendors are
    /// those in Vendors that have the item in that unit of measure, so InitVendors must run first.
    /// Rows are ordered by Index.
    /// </summary>
    protected virtual void InitRequestedItems(IEnumerable<Models.ApproveQuote.ApproveTenderOrderItemModel> requestedItems)
    {
        if (RequestedItems != null && RequestedItems.Count > 0)
        {
            foreach (var requestedItem in RequestedItems)
            {
                requestedItem.Destroy();
            }
        }

        if (RequestedItems == null)
        {
            RequestedItems = new ObservableRangeCollection<ApproveQuoteRequestItemViewModel>();
        }

        var requestedItemViewModels = new List<ApproveQuoteRequestItemViewModel>();

        foreach (var approveQuoteRequestItemModel in requestedItems.Where(x => !x.DoNotAssignVendorWhenPurchasingOrComparison).ToList())
        {
            var requestedItemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<ApproveQuoteRequestItemViewModel>();

            requestedItemViewModel.ParentViewModel = this;

            var itemVendors = Vendors.Where(c => c.IsItemAvail(approveQuoteRequestItemModel.ItemId, approveQuoteRequestItemModel.UnitOfMeasureId)).ToList();

            // CreateQuoteRequestModel may be null here; the saved entry then contributes no price
            // level data.
            var requestItemSave = CreateQuoteRequestModel?.QuoteRequestItemVendorsSave.FirstOrDefault(c => c.SaleOrderItemId == approveQuoteRequestItemModel.SaleOrderItemId);

            // Price level rates prefer the loaded row's value over the saved one, while the price
            // level type prefers the saved value over the loaded one.
            requestedItemViewModel.Map(approveQuoteRequestItemModel, itemVendors, approveQuoteRequestItemModel.PriceLevelRates ?? requestItemSave?.PriceLevelRates, requestItemSave?.PriceLevelType ?? approveQuoteRequestItemModel.PriceLevelType);
            // Row initialization is started without waiting; the row is added to the list
            // immediately.
            requestedItemViewModel.Initialize().Forget();

            requestedItemViewModels.Add(requestedItemViewModel);
        }

        var orderedItems = requestedItemViewModels
            .OrderBy(c => c.Index)
            .ToList();

        RequestedItems.Clear();
        RequestedItems.AddRange(orderedItems);
    }

  
    #endregion
    #region events
    /// <summary>
    /// The panel close handlers are added after the base attaches its own events and are removed
    /// again in DestroyInternal.
    /// </summary>
    protected override void AttachEvents()
    {
        base.AttachEvents();

        SelectVendorPanel.ClosePopup.Add(OnPanelClose);
        ManageVendorsPanel.ClosePopup.Add(OnManageVendorsPanelClose);
    }

    /// <summary>
    /// Handlers are removed before the panels are destroyed, so this view model holds no
    /// subscriptions on panels that are being torn down.
    /// </summary>
    protected override void DestroyInternal()
    {
        base.DestroyInternal();

        SelectVendorPanel.ClosePopup.Remove(OnPanelClose);
        ManageVendorsPanel.ClosePopup.Remove(OnManageVendorsPanelClose);

        SelectVendorPanel.Destroy();
        ManageVendorsPanel.Destroy();
    }

    /// <summary>
    /// Adds the vendor to every checked row that has no purchase order, offers this vendor, and
    /// does not already select it. The focused row also gets it if it has no purchase order,
    /// without checking whether the row offers the vendor.
    /// </summary>
    public void ApplyVendorToSelectedItems(ApproveVendorQuoteViewModel viewModel)
    {
        foreach (var requestedItem in RequestedItems.Where(c => c.Selected))
        {
            if (!requestedItem.HasPurchaseOrder && requestedItem.Vendors.Contains(viewModel) && !requestedItem.SelectedVendors.Contains(viewModel))
                requestedItem.SelectedVendors.Add(viewModel);
        }
        if (SelectedItem != null && !SelectedItem.HasPurchaseOrder && !SelectedItem.SelectedVendors.Contains(viewModel))
            SelectedItem.SelectedVendors.Add(viewModel);
    }

    /// <summary>
    /// Adds cost × qty for every selected vendor on every row, so a row with two selected vendors
    /// counts twice. Example: qty 3 with vendors at 2 and 2.5 adds 6 + 7.5 = 13.5. Missing items or
    /// costs count as 0.
    /// </summary>
    public virtual void CalculateTotal()
    {
        decimal total = default;      

        foreach (var item in RequestedItems)
        {
            if (item.SelectedVendors.Any())
            {
                foreach (var itemSelectedVendor in item.SelectedVendors)
                {
                    var cost = itemSelectedVendor.GetAvailItemWithVendor(item.ItemId, item.UnitOfMeasureId).Item?.Cost ?? 0;
                    total += (cost * item.Qty).GetValueOrDefault();
                }
            }
        }

        Total = total;

        // Only rows whose selected vendors all have a confirmed date take part; among their
        // vendors the latest date is shown. Rows with no selected vendor pass the check but add no
        // vendor.
        var selectedVendor = RequestedItems.Where(c => c.SelectedVendors.All(set => set.Model.ConfirmedDeliveryDate?.Date != null))
            .SelectMany(c => c.SelectedVendors).MaxBy(c => c.Model.ConfirmedDeliveryDate.Date);

        if (selectedVendor != null)
        {
            var model = selectedVendor.Model;
            // A date that cannot be formatted falls back to the no-date text, as does having no
            // qualifying vendor.
            ConfirmedDeliveryDateAndTime = DateFromToHelper.GetShortDateAndTime(model.ConfirmedDeliveryDate) ?? Dictionary.NoDate;
        }
        else
        {
            ConfirmedDeliveryDateAndTime = Dictionary.NoDate;
        } 
    }

    /// <summary>
    /// Closing the select-vendor panel unchecks every row and clears each vendor's apply-to-item
    /// flag, so the next opening starts clean.
    /// </summary>
    private void OnPanelClose(object sender, System.EventArgs e)
    {
        foreach (var requestedItem in RequestedItems)
        {
            requestedItem.Selected = false;
        }

        foreach (var viewModel in Vendors)
        {
            viewModel.IsSelectedForApplyToItem = false;
        }
    }

    /// <summary>
    /// Previews a mode's result without changing any selection, looking only at visible vendors.
    /// BestPrice takes the lowest-cost vendor per row and adds cost × qty. BestDeliveryDate takes
    /// the vendor with the earliest ConfirmedDateAndTime and adds its cost × qty. Example: qty 4
    /// with costs 5 and 3 adds 12 under BestPrice. Manual copies Total and
    /// ConfirmedDeliveryDateAndTime, so CalculateTotal must run before this.
    /// </summary>
    public virtual void GetTotalForSelectModel()
    {
        if (ApproveQuoteModeType != ApproveQuoteModeType.Manual)
        {
            decimal total = default;
            List<ApproveVendorQuoteViewModel> vendorsList = new();
            foreach (var item in RequestedItems)
            {
                var itemVendors = item.Vendors.Where(c => c.IsVisible).ToArray();

                var itemId = item.ItemId;
                var uomItemId = item.UnitOfMeasureId;

                if (itemVendors.Any())
                {
                    if (ApproveQuoteModeType == ApproveQuoteModeType.BestPrice)
                    {
                        var cheapestVendor = itemVendors
                            .Select(c => c.GetAvailItemWithVendor(itemId, uomItemId))
                            .Where(c => c.Item != null)
                            .ToArray();

                        if (cheapestVendor.Any())
                        {
                            // MinBy keeps the first vendor among equal costs, so ties go to the
                            // vendor listed first in the row's Vendors.
                            var cheapestItem = cheapestVendor.MinBy(c => c.Item.Cost);
                            total += (cheapestItem.Item.Cost * item.Qty).GetValueOrDefault();
                            vendorsList.Add(cheapestItem.Vendor);
                        }
                    }
                    else if (ApproveQuoteModeType == ApproveQuoteModeType.BestDeliveryDate)
                    {
                        var cheapestVendor = itemVendors
                            .Select(c => c.GetAvailItemWithVendor(itemId, uomItemId))
                            .Where(c => c.Item != null)
                            .MinBy(c => c.Vendor.ConfirmedDateAndTime);

                        if (cheapestVendor != null)
                        {
                            total += (cheapestVendor.Item.Cost * item.Qty).GetValueOrDefault();
                            vendorsList.Add(cheapestVendor.Vendor);
                        }
                    }
                }
            }

            // The preview date is the earliest confirmed date among the vendors chosen above.
            var selectedVendor = vendorsList.Where(x => x.Model.ConfirmedDeliveryDate?.Date != null).MinBy(c => c.Model.ConfirmedDeliveryDate.Date);

            if (selectedVendor != null)
            {
                SelectedModeDeliveryDateAndTime = DateFromToHelper.GetShortDateAndTime(selectedVendor.Model.ConfirmedDeliveryDate) ?? Dictionary.NoDate;
            }
            else
            {
                SelectedModeDeliveryDateAndTime = Dictionary.NoDate;
            }

            SelectedModeTotal = total;
        }
        else
        {
            SelectedModeDeliveryDateAndTime = ConfirmedDeliveryDateAndTime;
            SelectedModeTotal = Total;
        }
    }


    /// <summary>
    /// Replaces the selection of every row that has no purchase order with its cheapest visible
    /// vendor and highlights the best price across that row's vendors. The old mode compares Cost;
    /// any other mode compares ListCost. Rows with no visible vendor that has the item end with an
    /// empty selection.
    /// </summary>
    protected virtual void FillSelectedVendorsByBestPrice(ComparePricingMode mode)
    {
        foreach (var item in RequestedItems)
        {
            if (!item.HasPurchaseOrder)
            {
                // Clearing before the check means a row loses its old selection even when no
                // vendor qualifies.
                item.SelectedVendors.Clear();

                var itemVendors = item.Vendors.Where(c => c.IsVisible).ToArray();

                if (itemVendors.Any())
                {
                    var itemId = item.ItemId;
                    var uomItemId = item.UnitOfMeasureId;

                    var itemVendorsModel = itemVendors
                        .Select(c => c.GetAvailItemWithVendor(itemId, uomItemId))
                        .Where(c => c.Item != null)
                        .ToList();

                    if (itemVendorsModel.Any())
                    {
                        if (mode == ComparePricingMode.Old)
                        {
                            // Ties keep the first vendor in the row's vendor order.
                            var bestItem = itemVendorsModel.MinBy(c => c.Item.Cost);

                            item.SelectedVendors.Add(bestItem.Vendor);

                            foreach (var vendor in itemVendors)
                            {
                                vendor.HighlightBestPriceVendorItems(itemId, uomItemId, bestItem.Item.Cost, mode);
                                vendor.CheckIsBestCustomerTotal();
                            }
                        }
                        else
                        {
                            var cheapestItem = itemVendorsModel.MinBy(x => x.Item.ListCost);

                            item.SelectedVendors.Add(cheapestItem.Vendor);

                            foreach (var vendor in itemVendors)
                            {
                                vendor.HighlightBestPriceVendorItems(itemId, uomItemId, cheapestItem.Item?.ListCost ?? 0m, mode);
                                vendor.CheckIsBestCustomerTotal();
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Like the best-price fill, but chooses the vendor with the earliest confirmed delivery date
    /// and refreshes each vendor's best-delivery marking. Rows with a purchase order keep their
    /// selection.
    /// </summary>
    protected void FillSelectedVendorsByBestDeliveryDate()
    {
        foreach (var item in RequestedItems)
        {
            if (!item.HasPurchaseOrder)
            {
                item.SelectedVendors.Clear();

                var itemVendors = item.Vendors.Where(c => c.IsVisible).ToArray();

                if (itemVendors.Any())
                {
                    var itemId = item.ItemId;
                    var uomItemId = item.UnitOfMeasureId;

                    var itemVendorsModel = itemVendors
                        .Select(c => c.GetAvailItemWithVendor(itemId, uomItemId))
                        .Where(c => c.Item != null)
                        .ToArray();

                    if (itemVendorsModel.Any())
                    {
                        var bestItem = itemVendorsModel.MinBy(c => c.Vendor.Model.ConfirmedDeliveryDate.Date);

                        item.SelectedVendors.Add(bestItem.Vendor);

                        foreach (var vendor in itemVendors)
                        {
                            vendor.CheckIsBestGeneralDelivery();
                        }
                    }
                }
            }
        }
    }


    /// <summary>
    /// Manual clears every row's selection, including rows with a purchase order, while the fill
    /// methods leave those rows alone. Modes other than the three named leave selections untouched.
    /// Totals are not recalculated here.
    /// </summary>
    protected virtual void ApplyMode()
    {
        if (ApproveQuoteModeType == ApproveQuoteModeType.Manual)
        {
            foreach (var itemViewModel in RequestedItems)
            {
                itemViewModel.SelectedVendors.Clear();
            }
            return;
        }

        if (ApproveQuoteModeType == ApproveQuoteModeType.BestPrice)
        {
            FillSelectedVendorsByBestPrice(ComparePricingMode.Old);
        }
        else if (ApproveQuoteModeType == ApproveQuoteModeType.BestDeliveryDate)
        {
            FillSelectedVendorsByBestDeliveryDate();
        }
    }

    /// <summary>
    /// The panel receives the live Vendors collection, so visibility changes made there act on the
    /// same objects; closing it refreshes each row's visible-vendor view.
    /// </summary>
    private void ManageVendors()
    {
        IsManageVendorsPanelShowing = true;
        ManageVendorsPanel.Show(Vendors);
    }

    /// <summary>
    /// Enabled when at least one row is checked. Otherwise a focused row and at least one visible
    /// vendor are required.
    /// </summary>
    private bool CanSelectVendor()
    {
        if (RequestedItems == null || !RequestedItems.Any(c => c.Selected))
        {
            if (SelectedItem != null && Vendors != null)
                return Vendors.Any(c => c.IsVisible);

            return false;
        }

        return true;
    }

    private void SelectVendor()
    {
        IsSelectVendorPanelShowing = true;
        SelectVendorPanel.Show(Vendors);
    }

    /// <summary>
    /// If the mode is already BestPrice the setter does nothing, but ApplyMode still runs, so Reset
    /// always reselects the cheapest vendors.
    /// </summary>
    protected virtual void Reset()
    {
        ApproveQuoteModeType = ApproveQuoteModeType.BestPrice;
        ApplyMode();
    }

    private void OnManageVendorsPanelClose(object sender, System.EventArgs e)
    {
        foreach (var requestedItem in RequestedItems)
        {
            requestedItem.VisibleQuoteRequestItemVendors.Refresh();
        }
    }

    /// <summary>
    /// Every row without a purchase order needs at least one selected vendor, and each selected
    /// vendor needs at least one chosen contact. Rows with a purchase order are ignored, so if all
    /// rows have one the command is enabled; with no rows list it is disabled.
    /// </summary>
    protected virtual bool CanApprove(BaseChildControl window)
    {
        if (RequestedItems != null)
        {
            return RequestedItems
                .Where(c => !c.HasPurchaseOrder)
                .All(c =>
                    c.SelectedVendors.Any() && c.SelectedVendors.All(selectedVendor =>
                        selectedVendor.SelectedVendorContacts.Any()));
        }

        return false;
    }

    /// <summary>
    /// Picks the approval path from Status and whether a sale order is attached. Not received with
    /// a sale order approves from the sale order. Received comparison on a sale order creates a PO.
    /// No sale order uses one of the purchase order paths. A received request with a sale order
    /// that is not a comparison matches no branch. The approve event still fires afterwards.
    /// </summary>
    protected virtual async void Approve(BaseChildControl window)
    {
        if (Status != TenderOrderStatus.Received && SaleOrderId.HasValue)
        {
            await ApproveQuoteFromSaleOrder(window);
        }
        else if (Status == TenderOrderStatus.Received && CreateQuoteRequestModel.JustComparison && CreateQuoteRequestModel.SaleOrderId is not null)
        {
            await CreatePurchaseOrderFromSaleOrder(window, ApproveTenderOrderResultType.ApprovedByComparison);
        }
        else if (Status != TenderOrderStatus.Received && !SaleOrderId.HasValue)
        {
            await ApproveQuoteRequestCreatedFromPurchaseOrder(window);
        }
        else if (Status == TenderOrderStatus.Received && !SaleOrderId.HasValue)
        {
            await ApproveQuoteRequestFromPurchaseOrder(window);
        }

       // Raised with true even when the user cancelled a dialog or no branch ran.
       OnApproveQuoteRequest(true);
    }

    /// <summary>
    /// Acts only for a received comparison tied to a sale order; in every other case it does
    /// nothing and still reports true.
    /// </summary>
    private async Task<bool> CreateAwaitingConfirmationPO(BaseChildControl window)
    {
        if (Status == TenderOrderStatus.Received && CreateQuoteRequestModel.JustComparison)
        {
            if (CreateQuoteRequestModel.SaleOrderId is not null)
            {
                await CreatePurchaseOrderFromSaleOrder(window, ApproveTenderOrderResultType.CreateAwaitingConfirmationPO);
            }
        }

        return true;
    }

    /// <summary>
    /// When other non-cancelled vendor quotes exist, a dialog asks what to do with them, without
    /// offering a result type. It proceeds when there are no other quotes or the dialog confirmed.
    /// It then saves with the default result type, closes through Cancel (which sets
    /// SkipEmailSending) and opens the customer price screen. That screen's navigation model is
    /// placed in ViewParams under "Id" before it is shown.
    /// </summary>
    protected virtual async Task ApproveQuoteFromSaleOrder(BaseChildControl window)
    {
        var hasOtherQuotes = HasOtherQuotes();

        DialogResult result = null;
        if (hasOtherQuotes)
        {
            var quoteApprovementNavigationModel = new QuoteApprovementNavigationModel
            {
                CanShowOtherQuotesStatus = true,
                CanShowApproveQuoteResultType = false
            };

            // The dialog's input goes through ViewParams under "InputParameter", so it is written
            // just before the dialog opens.
            ViewParams["InputParameter"] = quoteApprovementNavigationModel;

            result = QuotingNavigationExplorer.ShowQuoteApprovementDialogWindow();
		}

        if (!hasOtherQuotes || (result?.Result != null && result.Result.Value))
        {
            // Null when no dialog was shown; GetSaveModel then uses Complete as the status for
            // related quotes and no reason.
            var quoteApprovementModel = result?.GetOutputResult<QuoteApprovementModel>();
            var approveModel = GetSaveModel(default, quoteApprovementModel);

            var model = await _quotingService.ApproveQuoteRequest(approveModel);

            Cancel(window);

            var navigationModel = new CustomerPriceNavigationModel
            {
                From = BusinessObjectType.TenderOrder,
                TenderOrderId = model.TenderOrderId,
            };

            ViewParams["Id"] = navigationModel;

            QuotingNavigationExplorer.ShowCustomerPrice();
        }
    }

    /// <summary>
    /// Saves with the given result type and closes the window with the new tender order id as the
    /// close result, so the caller can read it.
    /// </summary>
    [Obsolete]
    private async Task CreatePurchaseOrderFromSaleOrder(BaseChildControl window, ApproveTenderOrderResultType type)
    {
        var approveModel = GetSaveModel(type, null);

        var model = await _quotingService.ApproveQuoteRequest(approveModel);

        NavigationManager.CloseWindow(window,
            new CloseParameter()
            {
                Result = model.TenderOrderId
            });
    }

    /// <summary>
    /// Always shows the approval dialog, offering a result type and, when other quotes exist, their
    /// status. A null dialog result or false does nothing. On confirm it saves with the chosen
    /// result type and closes through Cancel. When the choice was approval by sale order, it opens
    /// that sale order by id.
    /// </summary>
    [Obsolete]
    private async Task ApproveQuoteRequestCreatedFromPurchaseOrder(BaseChildControl window)
    {
        var hasOtherQuotes = HasOtherQuotes();
        var quoteApprovementNavigationModel = new QuoteApprovementNavigationModel()
        {
            CanShowOtherQuotesStatus = hasOtherQuotes,
            CanShowApproveQuoteResultType = true
        };

        ViewParams["InputParameter"] = quoteApprovementNavigationModel;
        var result = QuotingNavigationExplorer.ShowQuoteApprovementDialogWindow();

        if (result.Result != null)
        {
            var output = result.Result.Value;

            if (output)
            {
                var resultModel = result.GetOutputResult<QuoteApprovementModel>();

                var model = GetSaveModel(resultModel.ApproveQuoteRequestResult, resultModel);

                var response = await _quotingService.ApproveQuoteRequest(model);

                Cancel(window);

                if (resultModel.ApproveQuoteRequestResult == ApproveTenderOrderResultType.ApprovedBySaleOrder)
                {
                    // The sale order id from the response is handed over through ViewParams before
                    // the sale order screen opens.
                    ViewParams["Id"] = response.SaleOrderId;

                    _navigationExplorer.ShowSaleOrder();
                }
            }
        }
    }

    /// <summary>
    /// Same dialog flow without the other-quotes option. Unlike the previous path, the window is
    /// closed through CloseWindow with the tender order id, not Cancel, so SkipEmailSending is not
    /// set here.
    /// </summary>
    [Obsolete]
    private async Task ApproveQuoteRequestFromPurchaseOrder(BaseChildControl window)
    {
        var quoteApprovementNavigationModel = new QuoteApprovementNavigationModel()
        {
            CanShowOtherQuotesStatus = false,
            CanShowApproveQuoteResultType = true
        };

        ViewParams["InputParameter"] = quoteApprovementNavigationModel;
        var result = QuotingNavigationExplorer.ShowQuoteApprovementDialogWindow();

        if (result.Result != null)
        {
            var output = result.Result.Value;

            if (output)
            {
                var resultModel = result.GetOutputResult<QuoteApprovementModel>();

                var model = GetSaveModel(resultModel.ApproveQuoteRequestResult, resultModel);

                var response = await _quotingService.ApproveQuoteRequest(model);

                NavigationManager.CloseWindow(window, new CloseParameter()
                {
                    Result = response.TenderOrderId
                });

                if (resultModel.ApproveQuoteRequestResult == ApproveTenderOrderResultType.ApprovedBySaleOrder)
                {
                    ViewParams["Id"] = response.SaleOrderId;

                    _navigationExplorer.ShowSaleOrder();
                }

            }
        }
    }

    /// <summary>
    /// Gathers the vendor quote ids of non-cancelled selected vendors on rows without a purchase
    /// order, then counts vendors whose non-cancelled quote is not among them. Example: vendor A
    /// with quote 1, B with quote 2 and C with none; rows select only A, so B counts and the result
    /// is true.
    /// </summary>
    protected bool HasOtherQuotes()
    {
        var requestedVendorQuoteIds = RequestedItems.Where(c => !c.HasPurchaseOrder && c.SelectedVendors.Any(selectedVendor => selectedVendor.VendorQuoteId != null && selectedVendor.Status != VendorQuoteStatus.Canceled))
                    .SelectMany(c => c.SelectedVendors)
                    .Where(selectedVendor => selectedVendor.VendorQuoteId != null && selectedVendor.Status != VendorQuoteStatus.Canceled)
                    .Select(f => f.VendorQuoteId!.Value)
                    .ToArray();

        var otherVendorQuotes = Vendors.Count(c =>
           c.VendorQuoteId != null &&
           c.Status != VendorQuoteStatus.Canceled &&
           !requestedVendorQuoteIds.Contains(c.VendorQuoteId.Value));

        return otherVendorQuotes > 0;
    }

    /// <summary>
    /// Requires Id. Without a dialog result, related vendor quotes get Complete and no reason. Each
    /// row without a purchase order contributes all its selected vendor ids and contacts. The quote
    /// id of its first selected vendor whose model has an Id is sent with it.
    /// </summary>
    protected virtual ApproveTenderOrderModel GetSaveModel(ApproveTenderOrderResultType approveQuoteRequestResult, QuoteApprovementModel result)
    {
        var model = new ApproveTenderOrderModel()
        {
            ApproveQuoteRequestResult = approveQuoteRequestResult,
            TenderOrderId = Id.Value,
            RelatedVendorQuotesStatus = result?.Status ?? VendorQuoteStatus.Complete,
            ChangingStatusReason = result?.Reason
        };

        foreach (var item in RequestedItems)
        {
            if (!item.HasPurchaseOrder)
            {
                var itemModel = new ApproveTenderOrderItemSaveModel()
                {
                    Id = item.Id,
                    VendorIds = item.SelectedVendors.Select(c => c.VendorId).ToArray(),
                    VendorQuoteId = item.SelectedVendors.FirstOrDefault(c => c.Model.Id != null)?.Id,
                    VendorQuoteItemId = item.VendorQuoteItem?.Id,
                    Emails = item.SelectedVendors.SelectMany(c => c.SelectedVendorContacts).ToList() // send it to all vendors
                };

                model.AddItem(itemModel);
            }
        }

        return model;
    }

    /// <summary>
    /// Opens the template editor for a new template named by the search text. The result is used
    /// only when its order type matches the current business object type. It is added once by Id,
    /// creating the list if needed, and then selected, which loads its subject and text.
    /// </summary>
    private void AddEmailTemplate(string name)
    {
        // A null "Id" together with "AddNewSearch" is what is handed to the editor for this call;
        // both are set before the dialog opens.
        ViewParams["Id"] = null;
        ViewParams["AddNewSearch"] = name;

        var dialogModel = _navigationExplorer.ShowEmailTemplateEditDialog();

        if (dialogModel.HasOutputResult<EmailTemplateDto>())
        {
            var model = dialogModel.GetOutputResult<EmailTemplateDto>();

            if (model.OrderType == GetBusinessObjectType())
            {
                var existingModel = EmailTemplates?.FirstOrDefault(x => x.Id == model.Id);

                if (existingModel == null)
                {
                    if (EmailTemplates == null)
                    {
                        var collection = new ObservableRangeCollection<EmailTemplateDto>();
                        collection.Add(model);
                        EmailTemplates = collection;
                    }
                    else
                    {
                        EmailTemplates.Add(model);
                    }
                }

                SelectedEmailTemplate = model;
            }
        }
    }

    /// <summary>
    /// Without a business object type nothing is searched and true is returned. A Skip of 0
    /// replaces the list; later pages append to it. The return value tells whether this page had
    /// any results.
    /// </summary>
    private async Task<bool> SearchEmailTemplatesByNameAsync(SearchFilterModel filter)
    {
        var orderType = GetBusinessObjectType();

        if (!orderType.HasValue)
            return true;

        var items = await _emailTemplateService.Search(filter, orderType.Value);

        if (filter.Skip == 0)
        {
            EmailTemplates = new ObservableRangeCollection<EmailTemplateDto>(items);
        }
        else
        {
            EmailTemplates.AddRange(items);
        }

        return items.Any();
    }

    /// <summary>
    /// Saves the header template, which already holds the edited subject and text from the setters.
    /// Then every vendor is given that same instance, and each raises a change for all of its
    /// properties (null name).
    /// </summary>
    private async Task ApplyEmailTemplate()
    {
        await _emailTemplateService.Save(SelectedEmailTemplate);

        foreach (var approveVendorQuoteViewModel in Vendors)
        {
            approveVendorQuoteViewModel.SelectedEmailTemplate = SelectedEmailTemplate;
            approveVendorQuoteViewModel.RaisePropertyChanged((string)null);
        }
    }

    /// <summary>
    /// Unchecks vendor items that have no quote-request info or whose info has neither purchase
    /// orders nor vendor quotes, so items already ordered or quoted stay checked. Every item still
    /// raises its deselect notification.
    /// </summary>
    private void ClearAll()
    {
        foreach (var viewModel in Vendors)
        {
            foreach (var vendorItem in viewModel.VendorItems)
            {
                if (vendorItem.QuoteRequestInfoModel is null || (!vendorItem.QuoteRequestInfoModel.PurchaseOrderInfos.Any() &&
                    !vendorItem.QuoteRequestInfoModel.VendorQuoteInfos.Any()))
                {
                    vendorItem.Deselect();
                }

                vendorItem.RaiseDeselect();
            }
        }
    }

    /// <summary>
    /// Opens the apply-customer-price dialog; a cancelled dialog or a result of another type leaves
    /// rates unchanged.
    /// </summary>
    private async Task CustomerRateExecute()
    {
        var dialog = new DialogControl<object>(typeof(ApplyCustomerPriceControl));

        var itemResult = await dialog.ShowDialog() as ApplyCustomerPriceModel;

        if (itemResult != null)
        {
            CalculateCustomerRateInternal(itemResult);
        }
    }
    /// <summary>
    /// For each row index, collects the i-th item of every selected vendor that is checked. Two or
    /// more checked items are only flagged for the user to pick one. Exactly one sets the row's
    /// customer rate and vendor name. None leaves the row alone. Example: three rows, vendor A
    /// checked at rows 0 and 2, vendor B at row 2: row 0 is priced from A, row 2 is flagged and row
    /// 1 is skipped.
    /// </summary>
    protected async void CalculateCustomerRateInternal(ApplyCustomerPriceModel model)
    {
        var selectedVendors = Vendors.Where(x => x.IsSelected).ToArray();
        var settings = await SettingsProvider.Get();

        var twoDigitsRound = settings.ComparisonRoundUpToTwoDigits;

        IList<ItemCostDto>? lastCustomerPrices = null;

        // Last customer prices are loaded once for all rows, and CustomerId must be set for this
        // option.
        if (model.PriceType == UseCustomerPriceType.LastCustomerPrice)
        {
            lastCustomerPrices = await _customerService.LoadLastItemPrices(new CustomerLastPricesParam()
            {
                SaleOrderId = CreateQuoteRequestModel.SaleOrderId,
                CustomerId = CreateQuoteRequestModel.CustomerId!.Value,
                ItemInfos = RequestedItems.Select(x => new ItemUomParamDto()
                {
                    ItemId = x.ItemId,
                    UnitOfMeasureId = x.UnitOfMeasureId,
                }).ToList()
            });
        }

        for (int i = 0; i < RequestedItems.Count; i++)
        {
            var vendorItems = new List<ApproveVendorQuoteItemViewModel>();

            foreach (var vendor in selectedVendors)
            {
                // Vendors with fewer items than rows are skipped for the missing indexes, unlike
                // the totals, which require equal counts.
                if (vendor.VendorItems.Count > i)
                {
                    var vendorItem = vendor.VendorItems[i];

                    if (vendorItem.IsSelected)
                    {
                        vendorItems.Add(vendorItem);
                    }
                    else
                    {
                        // Unchecked cells lose the pick-one flag so only cells still in conflict
                        // stay marked.
                        vendorItem.OneVendorCostMustBeChecked = false;
                    }
                }
            }

            if (vendorItems.Count > 1) //If more then one vendor  has been selected
            {
                foreach (var vendorItem in vendorItems)
                {
                    vendorItem.OneVendorCostMustBeChecked = true;
                }
            }
            else
            {
                var firstVendorItem = vendorItems.FirstOrDefault();

                if (firstVendorItem is not null)
                {
                    var requestedItemViewModel = RequestedItems[i];

                    // Rows priced by price level are skipped for the price-level markup option,
                    // but still get the vendor name below.
                    if ((model.PriceType != UseCustomerPriceType.ApplyMarkupByPriceLevel || requestedItemViewModel.PriceLevelType != PriceLevelType.PriceLevel))
                    {
                        decimal customerRates;
                        // The list cost is preferred and the vendor item's Cost is used only when
                        // the list cost is null.
                        var vendorItemCost = firstVendorItem.ListCost ?? firstVendorItem.Cost;
                        var expenseMargins = firstVendorItem.ExpenseMargins ?? [];

                        switch (model.PriceType)
                        {
                            case UseCustomerPriceType.ApplyMargin:
                                customerRates = CustomerPriceHelper.CalculateRateByMargin(vendorItemCost, model.Margin);
                                foreach (var expenseMarginInfo in expenseMargins)
                                {
                                    // Each expense uses its own margin when present, else the
                                    // margin chosen in the dialog, and its result is added on top
                                    // of the item rate.
                                    var expenseMargin = expenseMarginInfo.Margin ?? model.Margin;
                                    var itemExpenseCost = expenseMarginInfo.ExpenseAmount.CalculateRateByMargin(expenseMargin);
                                    customerRates += itemExpenseCost;
                                }

                                // Remembering the margin and clearing the markup shows which
                                // method produced the current rate.
                                requestedItemViewModel.LastMarginPercent = model.Margin;
                                requestedItemViewModel.LastMarkupPercent = null;
                                break;
                            case UseCustomerPriceType.ApplyMarkup:
                                customerRates = CustomerPriceHelper.CalculateRateByMarkup(vendorItemCost, model.Markup);
                                foreach (var expenseMarginInfo in expenseMargins)
                                {
                                    var expenseMargin = expenseMarginInfo.Margin ?? model.Markup;
                                    var itemExpenseCost = expenseMarginInfo.ExpenseAmount.CalculateRateByMarkup(expenseMargin);
                                    customerRates += itemExpenseCost;
                                }

                                requestedItemViewModel.LastMarkupPercent = model.Markup;
                                requestedItemViewModel.LastMarginPercent = null;
                                break;
                            case UseCustomerPriceType.LastCustomerPrice:
                                var customerPrice = lastCustomerPrices?.FirstOrDefault(x => x.Id == firstVendorItem.ItemId && x.UnitOfMeasureId == firstVendorItem.UnitOfMeasureId);

                                // Inside the switch, continue moves to the next row, so a row
                                // without a last price keeps its old rate and vendor name, and its
                                // pick-one flag is not cleared.
                                if (customerPrice is null)
                                    continue;

                                customerRates = customerPrice.ItemCost ?? 0.0M;

                                requestedItemViewModel.LastMarginPercent = null;
                                requestedItemViewModel.LastMarkupPercent = null;
                                break;
                            // Any other price type starts from the vendor item's own customer rate
                            // and adds expenses by markup, falling back to the dialog markup.
                            default:
                                customerRates = (firstVendorItem.CustomerRate ?? 0.0M);

                                foreach (var expenseMarginInfo in expenseMargins)
                                {
                                    var expenseMargin = expenseMarginInfo.Margin ?? model.Markup;
                                    customerRates +=
                                        expenseMarginInfo.ExpenseAmount.CalculateRateByMarkup(expenseMargin);
                                }
                               
                                break;
                        }

                        // Rounding is applied only when the company setting asks for it, after
                        // expenses are added.
                        if (twoDigitsRound)
                        {
                            customerRates = customerRates.RoundTotal(MidpointRounding.AwayFromZero);
                        }

                        requestedItemViewModel.CustomerRate = customerRates;
                    }

                    // The short name is the first letter of each word of the vendor name; the full
                    // name is kept alongside it and both are raised for the UI.
                    requestedItemViewModel.Model.VendorName = GetGirstLetters(firstVendorItem.ParentViewModel.VendorName);
                    requestedItemViewModel.Model.FullVendorName = firstVendorItem.ParentViewModel.VendorName;
                    requestedItemViewModel.RaisePropertyChanged(nameof(ApproveQuoteRequestItemViewModel.VendorName));
                    requestedItemViewModel.RaisePropertyChanged(nameof(ApproveQuoteRequestItemViewModel.FullVendorName));
                    firstVendorItem.OneVendorCostMustBeChecked = false;
                }
            }
        }
    }

    /// <summary>
    /// Disabled when either list is null or no visible vendor with items has a checked item; with
    /// no visible vendors at all, All() is true and the command is disabled.
    /// </summary>
    protected bool CanCustomerRateExecute()
    {
        if (Vendors == null || RequestedItems == null || Vendors.Where(c => c.IsVisible && c.VendorItems != null)
                .All(vendor => vendor.VendorItems.All(c => !c.IsSelected)))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Looking for the first letter of each word in the input string
    /// </summary>
    /// <param name="text">Input string</param>
    /// <returns>string containing the first letters for each word</returns>
    private string GetGirstLetters(string text)
    {
        var s = string.Empty;

        foreach (Match match in Regex.Matches(text, @"\b[a-zA-Z]"))
        {
            s += match;
        }

        return s;
    }

    /// <summary>
    /// Create PO wins over available order and rate quote. Skip PO alone gives null, which turns
    /// off template and shortcut loading. With no flag set, PurchaseOrder is the fallback.
    /// </summary>
    public BusinessObjectType? GetBusinessObjectType()
    {
        if (IsCreatePo)
            return BusinessObjectType.PurchaseOrder;

        if (IsAvailableOrder)
            return BusinessObjectType.AvailableOrder;

        if (IsRateQuote)
            return BusinessObjectType.RateQuote;

        if (IsSkipPo)
            return null;

        return BusinessObjectType.PurchaseOrder;
    }

    /// <summary>
    /// Reloads everything that depends on the business object type after a mode change. Vendor
    /// contact cards and default templates are reloaded only when Vendors exists, shortcuts always.
    /// Title and command states are raised at the end because the mode setters do not raise them.
    /// </summary>
    public async Task UpdateBusinessObjectTypeRefs(bool force)
    {
        var objectType = GetBusinessObjectType();

        if (Vendors != null)
        {
            foreach (var vendor in Vendors)
            {
                // force is passed inverted, so a forced refresh passes false to each vendor's
                // contact card load.
                vendor.LoadVendorContactCards(!force);
            }

            await LoadDefaultTemplate(objectType, force);
        }

        await LoadEmailShortcuts(objectType);

        RaisePropertyChanged(() => Title);
        RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Loads the templates linked to the current vendors for this type. The header takes the
    /// default template when it has none or when forced. Subject and text are written to the fields
    /// directly, so the setters do not push them into vendor templates. If no default exists, the
    /// previous subject and text remain.
    /// </summary>
    private async Task LoadDefaultTemplate(BusinessObjectType? objectType, bool force)
    {
        if (!objectType.HasValue)
            return;

        var vendorIds = Vendors.Select(x => x.VendorId).Distinct().ToList();

        if (!vendorIds.Any())
            return;

        IList<EmailTemplateDto> items = await _emailTemplateService.LoadVendorsTemplate(vendorIds, objectType.Value, EmailTemplateActionType.VendorQuote);

        if (SelectedEmailTemplate == null || force)
        {
            _selectedEmailTemplate = items.FirstOrDefault(x => x.IsDefault);
            RaisePropertyChanged(() => SelectedEmailTemplate);

            if (_selectedEmailTemplate != null)
            {
                _subject = _selectedEmailTemplate.Subject;
                _emailText = _selectedEmailTemplate.EmailText;

                RaisePropertyChanged(() => Subject);
                RaisePropertyChanged(() => EmailText);
            }
        }

        // A vendor keeps its template unless forced and that template's order type differs;
        // otherwise it gets the first template linked to its id, which may be null.
        foreach (var vendor in Vendors)
        {
            if (vendor.SelectedEmailTemplate != null)
            {
                if (!force)
                    continue;

                if (vendor.SelectedEmailTemplate.OrderType == objectType)
                    continue;
            }

            vendor.SelectedEmailTemplate = items.FirstOrDefault(x => x.LinkedTo.Contains(vendor.VendorId));
        }
    }

    protected void OnSaved(CheckPriceCostModel model)
    {
        Saved?.Raise(this, new GenericEventArgs<CheckPriceCostModel>(model));
    }

    protected void OnSaveAndSent(CheckPriceCostModel model)
    {
        SaveAndSent?.Raise(this, new GenericEventArgs<CheckPriceCostModel>(model));
    }

    protected void OnApproveQuoteRequest(bool actionResult)
    {
        ApproveQuoteRequest?.Raise(this, new GenericEventArgs<bool>(actionResult));
    }

    /// <summary>
    /// Without a parent order the hold check passes; otherwise the parent's check decides.
    /// </summary>
    protected virtual Task<bool> OnCheckCustomerCreditHold()
    {
        if (ParentOrder == null)
            return Task.FromResult(true);

        return ParentOrder.GetTarget().CheckCustomerOnHold();
    }

    /// <summary>
    /// Orders vendors by most purchase orders, then default vendors, then all items available,
    /// fewest unassigned items and lowest total. With lockReordering the order is kept, but
    /// everything below still runs. SetVendors must rebuild row selections before CalculateTotal
    /// and GetTotalForSelectModel, because both read SelectedVendors.
    /// </summary>
    public void SortVendors(bool lockReordering = false)
    {
        if (!lockReordering)
        {
            var orderedVendors = _vendors
                .OrderByDescending(x => x.PurchaseOrdersCount)
                .ThenByDescending(x => x.VendorIsDefault)
                .ThenByDescending(x => x.AllAvail)
                .ThenBy(x => x.UnassignedItemsCount)
                .ThenBy(c => c.VendorTotalAmount)
                .ToList();

            // A new collection replaces Vendors, so bindings see a property change instead of item
            // moves.
            Vendors = new ObservableRangeCollection<ApproveVendorQuoteViewModel>(orderedVendors);
        }

        //Refresh the list of available vendors so that the item is available only to available vendors. 
        SetVendors();

        RaisePropertyChanged(() => SelectedMyTotal);
        RaisePropertyChanged(() => SelectedCustomerTotal);
        RaisePropertyChanged(() => SelectedCustomerTotalPercent);

        foreach (var vendor in Vendors)
        {
            vendor.RaiseDifferencePrevious();
            vendor.RaiseAmounts();
            vendor.RaiseIsAll();

            foreach (var vendorItem in vendor.VendorItems)
            {
                vendorItem.RaiseItemColors();
                var parentItem = vendorItem.GetRequestedItem();
                // Items under a locked parent or on a header row are locked for editing on every
                // sort.
                vendorItem.IsItemLocked = parentItem.IsParentLockedItem || parentItem.IsHeader;
            }

            vendor.ValidateRequired();
            vendor.IsAllSelectedVisible = true;
        }

        //raise total validation messages
        CheckBestTotals();

        CalculateTotal();
        GetTotalForSelectModel();

        RaisePropertyChanged(nameof(RequestedItems));

        // Raising Qty on each row makes bound row totals re-read their values after vendor
        // selections changed.
        foreach (var item in RequestedItems)
        {
            item.RaisePropertyChanged(nameof(item.Qty));
        }

        RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Sets SkipEmailSending before the base closes the window, so anything reading the flag during
    /// or after closing sees it set.
    /// </summary>
    protected override void Cancel(BaseChildControl window)
    {
        SkipEmailSending = true;
        base.Cancel(window);
    }

    /// <summary>
    /// Rebuilds every row's SelectedVendors from the checked vendor items of vendors that are
    /// selected or visible, grouped by item id. In create-PO or skip-PO mode a row gets a vendor
    /// only when exactly one is checked; two or more leave it empty, which disables approval. In
    /// rate-quote or available-order mode all vendors of the first group are taken.
    /// </summary>
    public void SetVendors()
    {
        if (RequestedItems != null)
        {
            foreach (var requestedItem in RequestedItems)
            {
                //erase the previous list and fill the list again
                requestedItem.SelectedVendors = new ObservableRangeCollection<ApproveVendorQuoteViewModel>();

                var vendorsInfo = Vendors
                    .Where(c => c.IsSelected || c.IsVisible)
                    .SelectMany(c => c.VendorItems)
                    .Where(c => c.SaleOrderItemId == requestedItem.SaleOrderItemId && c.IsSelected).ToList();

                var groupedVendors = vendorsInfo.GroupBy(c => c.ItemId).ToList();

                if (groupedVendors.Any())
                {
                    var maxSelectedVendorItems = groupedVendors.Max(c => c.Count());

                    //only for purchase order one vendor must be set for requested item
                    if (IsCreatePo || IsSkipPo)
                    {
                        if (maxSelectedVendorItems == 1)
                        {
                            var firstItem = groupedVendors.First().First();

                            if (!requestedItem.SelectedVendors.Contains(firstItem.ParentViewModel))
                                requestedItem.SelectedVendors.Add(firstItem.ParentViewModel);
                        }
                        else
                            requestedItem.SelectedVendors = new ObservableRangeCollection<ApproveVendorQuoteViewModel>();
                    }
                    else if (IsAvailableOrder || IsRateQuote)
                    {
                        if (maxSelectedVendorItems > 0)
                        {
                            foreach (var vendor in groupedVendors.First().Select(c => c.ParentViewModel).ToList())
                            {
                                if (!requestedItem.SelectedVendors.Contains(vendor))
                                    requestedItem.SelectedVendors.Add(vendor);
                            }
                        }
                    }
                }

            }
        }

    }

    /// <summary>
    /// Acknowledgment wins over the quote modes; the PO text is the fallback.
    /// </summary>
    protected void SetSendButtonName()
    {
        if (IsSendAcknowledgment())
        {
            SendButtonName = "SEND ESTIMATE";
        }
        else if (IsRateQuote || IsAvailableOrder)
        {
            SendButtonName = "SEND FOR QUOTE";
        }
        else
        {
            SendButtonName = "SEND PO";
        }
    }

    /// <summary>
    /// True only when acknowledgment is required, PO creation is on, and the sale order status is
    /// neither ReadyToConvert nor CancelledAwaitingConfirmation.
    /// </summary>
    protected bool IsSendAcknowledgment() =>
        RequireCustomerAcknowledgment &&
        IsCreatePo &&
        SaleOrderStatus.NotIn(Shared.Common.Enums.SaleOrder.SaleOrderStatus.ReadyToConvert, Shared.Common.Enums.SaleOrder.SaleOrderStatus.CancelledAwaitingConfirmation);
    #endregion
}
