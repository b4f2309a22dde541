/*
 * Loads, edits and saves the journal-entry posting settings: debit/credit chart-of-account pairs
 * for each journal section, the journal-based inventory switch, replace-on-sync items and an
 * inventory-tracking floor date. InitializeInternal fetches the settings DTO into Model, copies
 * each account into its own view-model field, resolves stored item ids and the per-item-type grids
 * through the item service, and finally starts the floor-date lookup without waiting for it.
 * Switches and start dates are read from Model, while account selections stay in the separate
 * fields until BuildJournalEntrySettingsDto copies everything into a fresh DTO. Save runs the
 * attribute rules, then writes the grids back into Model, then runs the compliance driver and the
 * pair checks, and only then sends the DTO. The search commands fill the pick lists one page at a
 * time.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Enums.ChartOfAccounts;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.ChartOfAccount;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Reports.DailyTransactionReport;
using OMS.Models.Shared.Settings;
using OMS.Remote.Services.ChartOfAccount;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Reports;
using OMS.Resources;
using OMS.Shared.Common.Enums.ChartOfAccounts;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.Reports;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WindowsModalWindowsProvider = OMS.View.Core.Provider.WindowsModalWindowsProvider;

namespace OMS.ViewModels.Settings
{
    using Dictionary = OMS.Resources.Dictionary;
    /// <summary>
    /// Edit screen for journal-entry posting settings. Saving goes through three checks in turn:
    /// attribute rules, the compliance driver, and the per-section debit/credit pair checks.
    /// </summary>
    public class JournalBasedSyncSettingsEditViewModel : EditViewModel<JournalEntrySettingsDto>
    {
        #region Services
        /// <summary>
        /// Loads the settings at start, stores them on save, and supplies the inventory floor date
        /// through a cancellable call.
        /// </summary>
        private readonly ISettingsService _settingsService;
        /// <summary>
        /// Used for three lookups: name searches, name searches limited to account types, and the
        /// default-type lookup that fills the liability debit account.
        /// </summary>
        private readonly ChartOfAccountService _chartOfAccountService;
        /// <summary>
        /// Resolves stored replacement item ids, both one at a time and in batches, and runs the
        /// paged item search for the replacement pickers.
        /// </summary>
        private readonly ItemService _itemService;
        /// <summary>
        /// Called once during initialization, only to decide whether the Bill Total conflict flag
        /// must be set.
        /// </summary>
        private readonly DailyTransactionTypeSettingService _transactionTypeSettingService;
        private readonly CompanySettingsProvider _companySettingsProvider;
        /// <summary>
        /// Checks a DTO copy of the form and returns one message per failure. An empty list counts
        /// as compliant and lets the save go on.
        /// </summary>
        private readonly JournalBasedInventorySettingsDriver _journalBasedInventorySettingsDriver;

        #endregion

        #region Fields

        /// <summary>
        /// Backs the account pickers. Both account search commands write into this one list, so a
        /// new search from either command replaces whatever the other one loaded.
        /// </summary>
        private ObservableRangeCollection<ChartOfAccountShortInfoDto> _chartOfAccounts;

        // Sales COGS fields
        private ChartOfAccountShortInfoDto _debitJournalChartOfAccount;
        private ChartOfAccountShortInfoDto _creditJournalChartOfAccount;

        // Invoice Journal fields
        private ChartOfAccountShortInfoDto _debitInvoiceLandedCostJournalChartOfAccountId;
        private ChartOfAccountShortInfoDto _creditInvoiceLandedCostJournalChartOfAccountId;
        private ChartOfAccountShortInfoDto _debitInvoiceLaborJournalChartOfAccount;
        private ChartOfAccountShortInfoDto _creditInvoiceLaborJournalChartOfAccount;
        private ChartOfAccountShortInfoDto _debitInvoiceLinkExpenseJournalChartOfAccount;
        private ChartOfAccountShortInfoDto _creditInvoiceLinkExpenseJournalChartOfAccount;

        // Bill Journal fields
        private ChartOfAccountShortInfoDto _debitBillLandedCostJournalChartOfAccount;
        private ChartOfAccountShortInfoDto _creditBillLandedCostJournalChartOfAccount;

        // Vendor Credit Journal fields
        private ChartOfAccountShortInfoDto _debitVendorCreditLandedCostJournalChartOfAccount;
        private ChartOfAccountShortInfoDto _creditVendorCreditLandedCostJournalChartOfAccount;

        // Landed Cost Asset Journal fields
        private ChartOfAccountShortInfoDto _landedCostAssetChartOfAccount;
        /// <summary>
        /// The non-trackable asset account has no validation rule in this class. It is only loaded
        /// from Model and copied into the DTO.
        /// </summary>
        private ChartOfAccountShortInfoDto _landedCostNonTrackableAssetChartOfAccount;

        // Customer Credit Journal (COGS) fields
        private ChartOfAccountShortInfoDto _debitCustomerCreditCOGSJournalChartOfAccount;
        private ChartOfAccountShortInfoDto _creditCustomerCreditCOGSJournalChartOfAccount;

        // Customer Credit Journal (Landed Cost) fields
        private ChartOfAccountShortInfoDto _debitCustomerCreditLandedCostJournalChartOfAccount;
        private ChartOfAccountShortInfoDto _creditCustomerCreditLandedCostJournalChartOfAccount;

        // Customer Credit Journal (Labor) fields
        private ChartOfAccountShortInfoDto _debitCustomerCreditLaborJournalChartOfAccount;
        private ChartOfAccountShortInfoDto _creditCustomerCreditLaborJournalChartOfAccount;

        // Customer Credit Journal (Link Expense) fields
        private ChartOfAccountShortInfoDto _debitCustomerCreditLinkExpenseJournalChartOfAccount;
        private ChartOfAccountShortInfoDto _creditCustomerCreditLinkExpenseJournalChartOfAccount;

        // Adjustment Journal fields
        private ChartOfAccountShortInfoDto _debitAdjustmentCOGSJournalChartOfAccount;
        private ChartOfAccountShortInfoDto _creditAdjustmentCOGSJournalChartOfAccount;

        // Journal Clearing fields
        private ChartOfAccountShortInfoDto _journalClearingChartOfAccount;

        // Liabilities fields
        private ChartOfAccountShortInfoDto _debitLiabilityCOGSJournalChartOfAccount;
        /// <summary>
        /// Only the credit side comes from the stored settings. The debit side is looked up by
        /// default account type during initialization.
        /// </summary>
        private ChartOfAccountShortInfoDto _creditLiabilityCOGSJournalChartOfAccount;

        // Replace on Sync Items fields
        private ObservableRangeCollection<SellingItemModel> _replaceOnSyncItems;
        /// <summary>
        /// The three selected default replacement items are held as full item models for display,
        /// but only their ids are written to the DTO.
        /// </summary>
        private SellingItemModel _selectedCustomerReplaceOnSyncItem;
        private SellingItemModel _selectedVendorReplaceOnSyncItem;
        private SellingItemModel _selectedVendorNonTrackableReplaceOnSyncItem;
        /// <summary>
        /// One row per stored item-type setting. Edits stay in the rows until
        /// ApplyReplaceOnSyncGridToModel copies them into Model during save.
        /// </summary>
        private ObservableRangeCollection<ReplaceOnSyncItemTypeRowViewModel> _customerReplaceOnSyncGrid;
        private ObservableRangeCollection<ReplaceOnSyncItemTypeRowViewModel> _vendorReplaceOnSyncGrid;

        // Transaction type settings conflict flag (Bill Total has an item configured)
        private bool transactionTypeSettingsBillTotalItemConflict;

        // Floor capture for go-live validation
        private CancellationTokenSource _floorCheckCts;
        /// <summary>
        /// Stays null until a floor lookup completes without being cancelled. While it is null,
        /// RefreshGoLiveDateBelowFloorWarning produces no warning.
        /// </summary>
        private DateTime? _inventoryTrackingFloorDate;
        /// <summary>
        /// Holds the warning text, or null when no warning applies. Only
        /// RefreshGoLiveDateBelowFloorWarning sets it.
        /// </summary>
        private string _goLiveDateBelowFloorWarning;

        #endregion

        #region Constructors

        /// <summary>
        /// Only stores the services. Nothing is loaded here, so Model and every account field stay
        /// unset until InitializeInternal runs.
        /// </summary>
        public JournalBasedSyncSettingsEditViewModel(IValidationManager validationManager,
                                                      ViewParams viewParams,
                                                      NavigationManager navigationManager,
                                                      Messenger messenger,
                                                      ISettingsService settingsService,
                                                      ChartOfAccountService chartOfAccountService,
                                                      ItemService itemService,
                                                      CompanySettingsProvider companySettingsProvider,
                                                      DailyTransactionTypeSettingService transactionTypeSettingService,
                                                      JournalBasedInventorySettingsDriver journalBasedInventorySettingsDriver) :
            base(validationManager, viewParams, navigationManager, messenger)
        {
            _settingsService = settingsService;
            _chartOfAccountService = chartOfAccountService;
            _itemService = itemService;
            _companySettingsProvider = companySettingsProvider;
            _transactionTypeSettingService = transactionTypeSettingService;
            _journalBasedInventorySettingsDriver = journalBasedInventorySettingsDriver;
        }

        #endregion

        #region Properties

        /// <summary>
        /// A search with Skip zero replaces the whole list and any other Skip appends to it, so a
        /// later page expects an earlier first page to have filled the list.
        /// </summary>
        public ObservableRangeCollection<ChartOfAccountShortInfoDto> ChartOfAccounts { get => _chartOfAccounts; set => SetProperty(() => ChartOfAccounts, ref _chartOfAccounts, value); }

        /// <summary>
        /// Master switch for the compliance driver. Many editability and required-account rules
        /// depend on it.
        /// </summary>
        public bool UseJournalBasedInventorySync => Model.UseJournalBasedInventorySync;

        // Per-section switches are shown only while the compliance driver is off.
        public bool ShowDrivenPerSectionControls => !UseJournalBasedInventorySync;

        // Each section's COA accounts are editable when the compliance driver is in force
        // or that section is enabled.
        public bool CanEditInvoiceAccounts => UseJournalBasedInventorySync || UseInvoiceJournalEntry;
        public bool CanEditReturnAccounts => UseJournalBasedInventorySync || UseCustomerCreditJournalEntry;
        public bool CanEditAdjustmentAccounts => UseJournalBasedInventorySync || UseAdjustmentJournalEntry;
        public bool CanEditLandedCostAssetInputs => UseJournalBasedInventorySync || UseLandedCostAssetJournal;
        /// <summary>
        /// Customer and vendor replacement pickers unlock separately, each by its own restriction
        /// switch, and the journal-based switch unlocks both.
        /// </summary>
        public bool CanEditCustomerReplacementItems => UseJournalBasedInventorySync || RestrictCustomerInventoryItemsSync;
        public bool CanEditVendorReplacementItems => UseJournalBasedInventorySync || RestrictVendorInventoryItemsSync;

        /// <summary>
        /// Raises every property that reads UseJournalBasedInventorySync. Call this whenever the
        /// driver toggle or a section toggle changes, or the bound controls keep stale enabled
        /// states.
        /// </summary>
        private void RaiseDriverDependentProperties()
        {
            RaisePropertyChanged(() => ShowDrivenPerSectionControls);
            RaisePropertyChanged(() => CanEditInvoiceAccounts);
            RaisePropertyChanged(() => CanEditReturnAccounts);
            RaisePropertyChanged(() => CanEditAdjustmentAccounts);
            RaisePropertyChanged(() => CanEditLandedCostAssetInputs);
            RaisePropertyChanged(() => CanEditCustomerReplacementItems);
            RaisePropertyChanged(() => CanEditVendorReplacementItems);
        }

        /// <summary>
        /// Read-only for bindings. Only LoadInventoryTrackingFloorDateAsync sets the backing field,
        /// and it raises the change itself.
        /// </summary>
        public DateTime? InventoryTrackingFloorDate => _inventoryTrackingFloorDate;

        public string GoLiveDateBelowFloorWarning => _goLiveDateBelowFloorWarning;

        /// <summary>
        /// True for any non-empty warning text, so clearing the field to null hides the warning.
        /// </summary>
        public bool ShowGoLiveDateBelowFloorWarning => !string.IsNullOrEmpty(GoLiveDateBelowFloorWarning);

        /// <summary>
        /// Read straight from Model. This switch gates the Sales pair rules through
        /// IsEnableValidationProperty and the Sales block in ValidateJournalSettings.
        /// </summary>
        public bool UseInvoiceJournalEntry => Model.UseInvoiceJournalEntry;

        /// <summary>
        /// Each Action string names one of the private validation methods further down, so renaming
        /// either side breaks the link. The debit account carries two rules: the pair rule while
        /// invoice journals are on, and a required rule while the journal-based switch is on.
        /// </summary>
        [ActionRule(Action = "ValidateSalesCogsPair",
                    ValidateNullValue = true,
                    IsEnableValidationProperty = "UseInvoiceJournalEntry",
                    ErrorMessage = "Sales Journals - COGS: Both Debit and Credit accounts must be configured, and cannot be the same.")]
        [ActionRule(Action = "ValidateSalesCogsDebitRequired",
                    ValidateNullValue = true,
                    IsEnableValidationProperty = "UseJournalBasedInventorySync",
                    ErrorMessage = "Sales COGS Debit account must be configured.")]
        public ChartOfAccountShortInfoDto DebitJournalChartOfAccount { get => _debitJournalChartOfAccount; set => SetProperty(() => DebitJournalChartOfAccount, ref _debitJournalChartOfAccount, value); }

        /// <summary>
        /// The credit side has only the pair rule. The pair rule still fails when the debit is set
        /// and this account is empty, because IsValidCoaPair rejects half-filled pairs.
        /// </summary>
        [ActionRule(Action = "ValidateSalesCogsPair",
                    ValidateNullValue = true,
                    IsEnableValidationProperty = "UseInvoiceJournalEntry",
                    ErrorMessage = "Sales Journals - COGS: Both Debit and Credit accounts must be configured, and cannot be the same.")]
        public ChartOfAccountShortInfoDto CreditJournalChartOfAccount { get => _creditJournalChartOfAccount; set => SetProperty(() => CreditJournalChartOfAccount, ref _creditJournalChartOfAccount, value); }

        /// <summary>
        /// Has no setter here. The value read from Model is copied unchanged into the DTO on save.
        /// </summary>
        public DateTime? InvoiceJournalStartDate => Model.InvoiceJournalStartDate;

        /// <summary>
        /// Same pattern as Sales COGS: a pair rule tied to the invoice switch, plus a
        /// debit-required rule that applies only while the journal-based switch is on.
        /// </summary>
        [ActionRule(Action = "ValidateSalesLandedCostPair",
                    ValidateNullValue = true,
                    IsEnableValidationProperty = "UseInvoiceJournalEntry",
                    ErrorMessage = "Sales Journals - Landed Cost: Both Debit and Credit accounts must be configured, and cannot be the same.")]
        [ActionRule(Action = "ValidateSalesLandedCostDebitRequired",
                    ValidateNullValue = true,
                    IsEnableValidationProperty = "UseJournalBasedInventorySync",
                    ErrorMessage = "Sales Landed Cost Debit account must be configured.")]
        public ChartOfAccountShortInfoDto DebitInvoiceLandedCostJournalChartOfAccount { get => _debitInvoiceLandedCostJournalChartOfAccountId; set => SetProperty(() => DebitInvoiceLandedCostJournalChartOfAccount, ref _debitInvoiceLandedCostJournalChartOfAccountId, value); }

        /// <summary>
        /// Credit side of the Sales landed-cost pair. Its only rule is the shared pair check.
        /// </summary>
        [ActionRule(Action = "ValidateSalesLandedCostPair",
                    ValidateNullValue = true,
                    IsEnableValidationProperty = "UseInvoiceJournalEntry",
                    ErrorMessage = "Sales Journals - Landed Cost: Both Debit and Credit accounts must be configured, and cannot be the same.")]
        public ChartOfAccountShortInfoDto CreditInvoiceLandedCostJournalChartOfAccount { get => _creditInvoiceLandedCostJournalChartOfAccountId; set => SetProperty(() => CreditInvoiceLandedCostJournalChartOfAccount, ref _creditInvoiceLandedCostJournalChartOfAccountId, value); }

        /// <summary>
        /// The labor pair has no required rule. With invoice journals on, leaving both sides empty
        /// passes and filling only one side fails.
        /// </summary>
        [ActionRule(Action = "ValidateSalesLaborPair",
                    ValidateNullValue = true,
                    IsEnableValidationProperty = "UseInvoiceJournalEntry",
                    ErrorMessage = "Sales Journals - Labor: Both Debit and Credit accounts must be configured, and cannot be the same.")]
        public ChartOfAccountShortInfoDto DebitInvoiceLaborJournalChartOfAccount { get => _debitInvoiceLaborJournalChartOfAccount; set => SetProperty(() => DebitInvoiceLaborJournalChartOfAccount, ref _debitInvoiceLaborJournalChartOfAccount, value); }

        /// <summary>
        /// Credit side of the labor pair. It is also compared against the return labor accounts by
        /// ValidateReturnLaborReversesSale.
        /// </summary>
        [ActionRule(Action = "ValidateSalesLaborPair",
                    ValidateNullValue = true,
                    IsEnableValidationProperty = "UseInvoiceJournalEntry",
                    ErrorMessage = "Sales Journals - Labor: Both Debit and Credit accounts must be configured, and cannot be the same.")]
        public ChartOfAccountShortInfoDto CreditInvoiceLaborJournalChartOfAccount { get => _creditInvoiceLaborJournalChartOfAccount; set => SetProperty(() => CreditInvoiceLaborJournalChartOfAccount, ref _creditInvoiceLaborJournalChartOfAccount, value); }

        /// <summary>
        /// Link-expense pair: like labor, it has only the pair rule and no required rule.
        /// </summary>
        [ActionRule(Action = "ValidateSalesLinkExpensePair",
                    ValidateNullValue = true,
                    IsEnableValidationProperty = "UseInvoiceJournalEntry",
                    ErrorMessage = "Sales Journals - Link Expense: Both Debit and Credit accounts must be configured, and cannot be the same.")]
        public ChartOfAccountShortInfoDto DebitInvoiceLinkExpenseJournalChartOfAccount { get => _debitInvoiceLinkExpenseJournalChartOfAccount; set => SetProperty(() => DebitInvoiceLinkExpenseJournalChartOfAccount, ref _debitInvoiceLinkExpenseJournalChartOfAccount, value); }

        /// <summary>
        /// Credit side of the link-expense pair. It takes part in the pair check and in the return
        /// reversal check.
        /// </summary>
        [ActionRule(Action = "ValidateSalesLinkExpensePair",
                    ValidateNullValue = true,
                    IsEnableValidationProperty = "UseInvoiceJournalEntry",
                    ErrorMessage = "Sales Journals - Link Expense: Both Debit and Credit accounts must be configured, and cannot be the same.")]
        public ChartOfAccountShortInfoDto CreditInvoiceLinkExpenseJournalChartOfAccount { get => _creditInvoiceLinkExpenseJournalChartOfAccount; set => SetProperty(() => CreditInvoiceLinkExpenseJournalChartOfAccount, ref _creditInvoiceLinkExpenseJournalChartOfAccount, value); }

        // Bill Journal Properties
        public bool UseBillLandedCostJournalEntry => Model.UseBillLandedCostJournalEntry;

        /// <summary>
        /// Bill start date, read from Model and passed through to the DTO without checks.
        /// </summary>
        public DateTime? BillJournalStartDate => Model.BillJournalStartDate;

        // When Landed Cost Asset is enabled, bill journals use that account instead of self-balancing accounts
        public bool CanEditBillSelfBalancingAccounts => UseBillLandedCostJournalEntry && !UseLandedCostAssetJournal;

        /// <summary>
        /// No attribute rule or pair check in this class covers the bill accounts. They go into the
        /// DTO as chosen, and the compliance driver sees them only in its own copy.
        /// </summary>
        public ChartOfAccountShortInfoDto DebitBillLandedCostJournalChartOfAccount { get => _debitBillLandedCostJournalChartOfAccount; set => SetProperty(() => DebitBillLandedCostJournalChartOfAccount, ref _debitBillLandedCostJournalChartOfAccount, value); }

        /// <summary>
        /// Credit side of the bill landed-cost pair. It is stored through its backing field and
        /// copied to the DTO as it stands.
        /// </summary>
        public ChartOfAccountShortInfoDto CreditBillLandedCostJournalChartOfAccount { get => _creditBillLandedCostJournalChartOfAccount; set => SetProperty(() => CreditBillLandedCostJournalChartOfAccount, ref _creditBillLandedCostJournalChartOfAccount, value); }

        // Landed Cost Asset Journal Properties
        public bool UseLandedCostAssetJournal => Model.UseLandedCostAssetJournal;

        /// <summary>
        /// Unlike most dates here, the setter writes straight into Model, so the DTO reads the new
        /// value back through the getter. The value is required only while the journal-based switch
        /// is on.
        /// </summary>
        [ActionRule(Action = "ValidateLandedCostAssetJournalStartDateRequired",
                    ValidateNullValue = true,
                    IsEnableValidationProperty = "UseJournalBasedInventorySync",
                    ErrorMessage = "Asset Journals From Date must be set.")]
        public DateTime? LandedCostAssetJournalStartDate { get => Model.LandedCostAssetJournalStartDate; set => SetProperty(() => LandedCostAssetJournalStartDate, () => Model.LandedCostAssetJournalStartDate, Model, value); }

        /// <summary>
        /// Required only while the journal-based switch is on. With the switch off, an empty asset
        /// account passes the attribute rules.
        /// </summary>
        [ActionRule(Action = "ValidateLandedCostAssetAccountRequired",
                    ValidateNullValue = true,
                    IsEnableValidationProperty = "UseJournalBasedInventorySync",
                    ErrorMessage = "Inventory Asset COA must be configured.")]
        public ChartOfAccountShortInfoDto LandedCostAssetChartOfAccount { get => _landedCostAssetChartOfAccount; set => SetProperty(() => LandedCostAssetChartOfAccount, ref _landedCostAssetChartOfAccount, value); }

        /// <summary>
        /// No rule applies. The value is only carried between Model and the DTO.
        /// </summary>
        public ChartOfAccountShortInfoDto LandedCostNonTrackableAssetChartOfAccount { get => _landedCostNonTrackableAssetChartOfAccount; set => SetProperty(() => LandedCostNonTrackableAssetChartOfAccount, ref _landedCostNonTrackableAssetChartOfAccount, value); }

        // Vendor Credit Journal Properties
        public bool UseVendorCreditLandedCostJournalEntry => Model.UseVendorCreditLandedCostJournalEntry;

        /// <summary>
        /// Vendor credit start date: read from Model, no setter, copied to the DTO unchanged.
        /// </summary>
        public DateTime? VendorCreditJournalStartDate => Model.VendorCreditJournalStartDate;

        // When Landed Cost Asset is enabled, vendor credit journals use that account instead of self-balancing accounts
        public bool CanEditVendorCreditSelfBalancingAccounts => UseVendorCreditLandedCostJournalEntry && !UseLandedCostAssetJournal;

        /// <summary>
        /// As with the bill accounts, this class runs no pair or required check on the vendor
        /// credit accounts.
        /// </summary>
        public ChartOfAccountShortInfoDto DebitVendorCreditLandedCostJournalChartOfAccount { get => _debitVendorCreditLandedCostJournalChartOfAccount; set => SetProperty(() => DebitVendorCreditLandedCostJournalChartOfAccount, ref _debitVendorCreditLandedCostJournalChartOfAccount, value); }

        /// <summary>
        /// Credit side of the vendor credit landed-cost pair. It goes to the DTO without a local
        /// check.
        /// </summary>
        public ChartOfAccountShortInfoDto CreditVendorCreditLandedCostJournalChartOfAccount { get => _creditVendorCreditLandedCostJournalChartOfAccount; set => SetProperty(() => CreditVendorCreditLandedCostJournalChartOfAccount, ref _creditVendorCreditLandedCostJournalChartOfAccount, value); }

        // Replace on Sync Properties
        public bool RestrictInventoryItemsSync => Model.RestrictInventoryItemsSync;

        // Customer Credit Journal Properties
        public bool UseCustomerCreditJournalEntry => Model.UseCustomerCreditJournalEntry;

        /// <summary>
        /// Customer credit start date, read from Model and copied to the DTO as it stands.
        /// </summary>
        public DateTime? CustomerCreditJournalStartDate => Model.CustomerCreditJournalStartDate;

        /// <summary>
        /// Three rules apply. The pair rule follows the customer credit switch and the required
        /// rule follows the journal-based switch. The reversal rule is gated on
        /// CanEditReturnAccounts, so it runs when either of those switches is on.
        /// </summary>
        [ActionRule(Action = "ValidateReturnCogsPair",
                    ValidateNullValue = true,
                    IsEnableValidationProperty = "UseCustomerCreditJournalEntry",
                    ErrorMessage = "Return Journals - COGS: Both Debit and Credit accounts must be configured, and cannot be the same.")]
        [ActionRule(Action = "ValidateReturnCogsCreditRequired",
                    ValidateNullValue = true,
                    IsEnableValidationProperty = "UseJournalBasedInventorySync",
                    ErrorMessage = "Return COGS Credit account must be configured.")]
        [ActionRule(Action = "ValidateReturnCogsReversesSale",
                    ValidateNullValue = true,
                    IsEnableValidationProperty = "CanEditReturnAccounts",
                    ErrorMessage = "Return Journals - COGS: a return must reverse the sale. These are the Sales Journals accounts the same way round, so every return would post as another sale.")]
        public ChartOfAccountShortInfoDto DebitCustomerCreditCOGSJournalChartOfAccount { get => _debitCustomerCreditCOGSJournalChartOfAccount; set => SetProperty(() => DebitCustomerCreditCOGSJournalChartOfAccount, ref _debitCustomerCreditCOGSJournalChartOfAccount, value); }

        /// <summary>
        /// Credit side of the return COGS pair: the pair rule and the reversal rule, with no
        /// required rule of its own.
        /// </summary>
        [ActionRule(Action = "ValidateReturnCogsPair",
                    ValidateNullValue = true,
                    IsEnableValidationProperty = "UseCustomerCreditJournalEntry",
                    ErrorMessage = "Return Journals - COGS: Both Debit and Credit accounts must be configured, and cannot be the same.")]
        [ActionRule(Action = "ValidateReturnCogsReversesSale",
                    ValidateNullValue = true,
                    IsEnableValidationProperty = "CanEditReturnAccounts",
                    ErrorMessage = "Return Journals - COGS: a return must reverse the sale. These are the Sales Journals accounts the same way round, so every return would post as another sale.")]
        public ChartOfAccountShortInfoDto CreditCustomerCreditCOGSJournalChartOfAccount { get => _creditCustomerCreditCOGSJournalChartOfAccount; set => SetProperty(() => CreditCustomerCreditCOGSJournalChartOfAccount, ref _creditCustomerCreditCOGSJournalChartOfAccount, value); }

        /// <summary>
        /// Same three-rule arrangement as return COGS, here applied to the landed-cost accounts.
        /// </summary>
        [ActionRule(Action = "ValidateReturnLandedCostPair",
                    ValidateNullValue = true,
                    IsEnableValidationProperty = "UseCustomerCreditJournalEntry",
                    ErrorMessage = "Return Journals - Landed Cost: Both Debit and Credit accounts must be configured, and cannot be the same.")]
        [ActionRule(Action = "ValidateReturnLandedCostCreditRequired",
                    ValidateNullValue = true,
                    IsEnableValidationProperty = "UseJournalBasedInventorySync",
                    ErrorMessage = "Return Landed Cost Credit account must be configured.")]
        [ActionRule(Action = "ValidateReturnLandedCostReversesSale",
                    ValidateNullValue = true,
                    IsEnableValidationProperty = "CanEditReturnAccounts",
                    ErrorMessage = "Return Journals - Landed Cost: a return must reverse the sale. These are the Sales Journals accounts the same way round, so every return would post as another sale.")]
        public ChartOfAccountShortInfoDto DebitCustomerCreditLandedCostJournalChartOfAccount { get => _debitCustomerCreditLandedCostJournalChartOfAccount; set => SetProperty(() => DebitCustomerCreditLandedCostJournalChartOfAccount, ref _debitCustomerCreditLandedCostJournalChartOfAccount, value); }

        /// <summary>
        /// Credit side of the return landed-cost pair, with the pair rule and the reversal rule.
        /// </summary>
        [ActionRule(Action = "ValidateReturnLandedCostPair",
                    ValidateNullValue = true,
                    IsEnableValidationProperty = "UseCustomerCreditJournalEntry",
                    ErrorMessage = "Return Journals - Landed Cost: Both Debit and Credit accounts must be configured, and cannot be the same.")]
        [ActionRule(Action = "ValidateReturnLandedCostReversesSale",
                    ValidateNullValue = true,
                    IsEnableValidationProperty = "CanEditReturnAccounts",
                    ErrorMessage = "Return Journals - Landed Cost: a return must reverse the sale. These are the Sales Journals accounts the same way round, so every return would post as another sale.")]
        public ChartOfAccountShortInfoDto CreditCustomerCreditLandedCostJournalChartOfAccount { get => _creditCustomerCreditLandedCostJournalChartOfAccount; set => SetProperty(() => CreditCustomerCreditLandedCostJournalChartOfAccount, ref _creditCustomerCreditLandedCostJournalChartOfAccount, value); }

        /// <summary>
        /// Return labor has a pair rule and a reversal rule but no required rule, so with the
        /// driver on, an empty labor pair still passes the attribute rules.
        /// </summary>
        [ActionRule(Action = "ValidateReturnLaborPair",
                    ValidateNullValue = true,
                    IsEnableValidationProperty = "UseCustomerCreditJournalEntry",
                    ErrorMessage = "Return Journals - Labor: Both Debit and Credit accounts must be configured, and cannot be the same.")]
        [ActionRule(Action = "ValidateReturnLaborReversesSale",
                    ValidateNullValue = true,
                    IsEnableValidationProperty = "CanEditReturnAccounts",
                    ErrorMessage = "Return Journals - Labor: a return must reverse the sale. These are the Sales Journals accounts the same way round, so every return would post as another sale.")]
        public ChartOfAccountShortInfoDto DebitCustomerCreditLaborJournalChartOfAccount { get => _debitCustomerCreditLaborJournalChartOfAccount; set => SetProperty(() => DebitCustomerCreditLaborJournalChartOfAccount, ref _debitCustomerCreditLaborJournalChartOfAccount, value); }

        /// <summary>
        /// Credit side of the return labor pair. It is checked with the same two rules as the debit
        /// side.
        /// </summary>
        [ActionRule(Action = "ValidateReturnLaborPair",
                    ValidateNullValue = true,
                    IsEnableValidationProperty = "UseCustomerCreditJournalEntry",
                    ErrorMessage = "Return Journals - Labor: Both Debit and Credit accounts must be configured, and cannot be the same.")]
        [ActionRule(Action = "ValidateReturnLaborReversesSale",
                    ValidateNullValue = true,
                    IsEnableValidationProperty = "CanEditReturnAccounts",
                    ErrorMessage = "Return Journals - Labor: a return must reverse the sale. These are the Sales Journals accounts the same way round, so every return would post as another sale.")]
        public ChartOfAccountShortInfoDto CreditCustomerCreditLaborJournalChartOfAccount { get => _creditCustomerCreditLaborJournalChartOfAccount; set => SetProperty(() => CreditCustomerCreditLaborJournalChartOfAccount, ref _creditCustomerCreditLaborJournalChartOfAccount, value); }

        /// <summary>
        /// Return link-expense accounts follow the same two-rule pattern as return labor.
        /// </summary>
        [ActionRule(Action = "ValidateReturnLinkExpensePair",
                    ValidateNullValue = true,
                    IsEnableValidationProperty = "UseCustomerCreditJournalEntry",
                    ErrorMessage = "Return Journals - Link Expense: Both Debit and Credit accounts must be configured, and cannot be the same.")]
        [ActionRule(Action = "ValidateReturnLinkExpenseReversesSale",
                    ValidateNullValue = true,
                    IsEnableValidationProperty = "CanEditReturnAccounts",
                    ErrorMessage = "Return Journals - Link Expense: a return must reverse the sale. These are the Sales Journals accounts the same way round, so every return would post as another sale.")]
        public ChartOfAccountShortInfoDto DebitCustomerCreditLinkExpenseJournalChartOfAccount { get => _debitCustomerCreditLinkExpenseJournalChartOfAccount; set => SetProperty(() => DebitCustomerCreditLinkExpenseJournalChartOfAccount, ref _debitCustomerCreditLinkExpenseJournalChartOfAccount, value); }

        /// <summary>
        /// Credit side of the return link-expense pair.
        /// </summary>
        [ActionRule(Action = "ValidateReturnLinkExpensePair",
                    ValidateNullValue = true,
                    IsEnableValidationProperty = "UseCustomerCreditJournalEntry",
                    ErrorMessage = "Return Journals - Link Expense: Both Debit and Credit accounts must be configured, and cannot be the same.")]
        [ActionRule(Action = "ValidateReturnLinkExpenseReversesSale",
                    ValidateNullValue = true,
                    IsEnableValidationProperty = "CanEditReturnAccounts",
                    ErrorMessage = "Return Journals - Link Expense: a return must reverse the sale. These are the Sales Journals accounts the same way round, so every return would post as another sale.")]
        public ChartOfAccountShortInfoDto CreditCustomerCreditLinkExpenseJournalChartOfAccount { get => _creditCustomerCreditLinkExpenseJournalChartOfAccount; set => SetProperty(() => CreditCustomerCreditLinkExpenseJournalChartOfAccount, ref _creditCustomerCreditLinkExpenseJournalChartOfAccount, value); }

        // Adjustment Journal Properties
        public bool UseAdjustmentJournalEntry => Model.UseAdjustmentJournalEntry;

        /// <summary>
        /// Adjustment start date: read from Model, with no setter or rule here.
        /// </summary>
        public DateTime? AdjustmentJournalStartDate => Model.AdjustmentJournalStartDate;

        /// <summary>
        /// Adjustment COGS debit: a pair rule under the adjustment switch and a required rule under
        /// the journal-based switch.
        /// </summary>
        [ActionRule(Action = "ValidateAdjustmentCogsPair",
                    ValidateNullValue = true,
                    IsEnableValidationProperty = "UseAdjustmentJournalEntry",
                    ErrorMessage = "Adjustment Journals - COGS: Both Debit and Credit accounts must be configured, and cannot be the same.")]
        [ActionRule(Action = "ValidateAdjustmentCogsDebitRequired",
                    ValidateNullValue = true,
                    IsEnableValidationProperty = "UseJournalBasedInventorySync",
                    ErrorMessage = "Adjustment COGS Debit account must be configured.")]
        public ChartOfAccountShortInfoDto DebitAdjustmentCOGSJournalChartOfAccount { get => _debitAdjustmentCOGSJournalChartOfAccount; set => SetProperty(() => DebitAdjustmentCOGSJournalChartOfAccount, ref _debitAdjustmentCOGSJournalChartOfAccount, value); }

        /// <summary>
        /// Credit side of the adjustment pair. Only the pair rule applies.
        /// </summary>
        [ActionRule(Action = "ValidateAdjustmentCogsPair",
                    ValidateNullValue = true,
                    IsEnableValidationProperty = "UseAdjustmentJournalEntry",
                    ErrorMessage = "Adjustment Journals - COGS: Both Debit and Credit accounts must be configured, and cannot be the same.")]
        public ChartOfAccountShortInfoDto CreditAdjustmentCOGSJournalChartOfAccount { get => _creditAdjustmentCOGSJournalChartOfAccount; set => SetProperty(() => CreditAdjustmentCOGSJournalChartOfAccount, ref _creditAdjustmentCOGSJournalChartOfAccount, value); }

        // Journal Clearing Property
        public ChartOfAccountShortInfoDto JournalClearingChartOfAccount { get => _journalClearingChartOfAccount; set => SetProperty(() => JournalClearingChartOfAccount, ref _journalClearingChartOfAccount, value); }

        // Liabilities Properties
        public bool UseLiabilityJournalEntry => Model.UseLiabilityJournalEntry;

        /// <summary>
        /// This value is not taken from the stored settings on load but from the default-type
        /// lookup. Whatever the user picks is saved, yet the next load replaces it with the lookup
        /// result again.
        /// </summary>
        public ChartOfAccountShortInfoDto DebitLiabilityCOGSJournalChartOfAccount { get => _debitLiabilityCOGSJournalChartOfAccount; set => SetProperty(() => DebitLiabilityCOGSJournalChartOfAccount, ref _debitLiabilityCOGSJournalChartOfAccount, value); }

        /// <summary>
        /// Credit liability account, loaded from Model and saved with both Id and object. No rule
        /// checks it.
        /// </summary>
        public ChartOfAccountShortInfoDto CreditLiabilityCOGSJournalChartOfAccount { get => _creditLiabilityCOGSJournalChartOfAccount; set => SetProperty(() => CreditLiabilityCOGSJournalChartOfAccount, ref _creditLiabilityCOGSJournalChartOfAccount, value); }

        // Replace on Sync Properties
        public bool RestrictCustomerInventoryItemsSync => Model.RestrictCustomerInventoryItemsSync;
        /// <summary>
        /// Customer restriction start date, read from Model and passed through on save.
        /// </summary>
        public DateTime? RestrictCustomerInventoryItemsSyncStartDate => Model.RestrictCustomerInventoryItemsSyncStartDate;

        /// <summary>
        /// Pick list for every replacement item selector. It is filled and paged by
        /// SearchItemsByNameAsync.
        /// </summary>
        public ObservableRangeCollection<SellingItemModel> ReplaceOnSyncItems { get => _replaceOnSyncItems; set => SetProperty(() => ReplaceOnSyncItems, ref _replaceOnSyncItems, value); }
        /// <summary>
        /// Default customer replacement item. Only its Id reaches the DTO, and a null selection
        /// saves a null id.
        /// </summary>
        public SellingItemModel SelectedCustomerReplaceOnSyncItem { get => _selectedCustomerReplaceOnSyncItem; set => SetProperty(() => SelectedCustomerReplaceOnSyncItem, ref _selectedCustomerReplaceOnSyncItem, value); }

        /// <summary>
        /// The setter writes through to Model. ValidateVendorInventorySync rejects true only while
        /// the Bill Total conflict flag is set, so with that flag on, this switch can only be saved
        /// off.
        /// </summary>
        [ActionRule(Action = "ValidateVendorInventorySync",
                    ErrorMessage = "Cannot enable vendor inventory sync when Bill Total transaction type has an item configured")]
        public bool RestrictVendorInventoryItemsSync { get => Model.RestrictVendorInventoryItemsSync; set => SetProperty(() => RestrictVendorInventoryItemsSync, () => Model.RestrictVendorInventoryItemsSync, Model, value); }
        public DateTime? RestrictVendorInventoryItemsSyncStartDate => Model.RestrictVendorInventoryItemsSyncStartDate;
        public SellingItemModel SelectedVendorReplaceOnSyncItem { get => _selectedVendorReplaceOnSyncItem; set => SetProperty(() => SelectedVendorReplaceOnSyncItem, ref _selectedVendorReplaceOnSyncItem, value); }
        /// <summary>
        /// Default for non-trackable vendor items. Like the other two defaults, it is resolved from
        /// its stored id at load and saved back as an id.
        /// </summary>
        public SellingItemModel SelectedVendorNonTrackableReplaceOnSyncItem { get => _selectedVendorNonTrackableReplaceOnSyncItem; set => SetProperty(() => SelectedVendorNonTrackableReplaceOnSyncItem, ref _selectedVendorNonTrackableReplaceOnSyncItem, value); }

        /// <summary>
        /// Replaced once at load with the rows from BuildReplaceOnSyncGrid. The rows are edited in
        /// place after that.
        /// </summary>
        public ObservableRangeCollection<ReplaceOnSyncItemTypeRowViewModel> CustomerReplaceOnSyncGrid { get => _customerReplaceOnSyncGrid; set => SetProperty(() => CustomerReplaceOnSyncGrid, ref _customerReplaceOnSyncGrid, value); }

        /// <summary>
        /// Vendor counterpart of the customer grid. It is written to Model's vendor settings on
        /// save.
        /// </summary>
        public ObservableRangeCollection<ReplaceOnSyncItemTypeRowViewModel> VendorReplaceOnSyncGrid { get => _vendorReplaceOnSyncGrid; set => SetProperty(() => VendorReplaceOnSyncGrid, ref _vendorReplaceOnSyncGrid, value); }

        #endregion

        #region Validation Methods

        /// <summary>
        /// Fails only when a Bill Total transaction type has an item and vendor inventory
        /// restriction is on. With no conflict, any value passes.
        /// </summary>
        private bool ValidateVendorInventorySync()
        {
            // Check transaction type settings conflict (Bill Total item)
            if (transactionTypeSettingsBillTotalItemConflict)
            {
                // With the conflict flag set, the result is the negation of the switch:
                // restriction on fails and restriction off passes.
                return !RestrictVendorInventoryItemsSync;
            }

            // With no Bill Total item configured, the switch may take either value.
            return true;
        }

        #endregion

        #region Initialize

        /// <summary>
        /// Runs the loads one after another. If any awaited call throws, the later steps are
        /// skipped and their fields keep their previous values. Only the finally block still runs.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            try
            {
                await base.InitializeInternal();
                // The busy state starts after the base initialization, so it covers only the loads
                // done here.
                Wait(true);

                // Load Journal Entry Settings
                Model = await _settingsService.GetJournalEntrySettings();

                // Initialize all Chart of Account properties
                DebitJournalChartOfAccount = Model.DebitJournalChartOfAccount;
                // From this point, edits change these fields and not Model.
                // BuildJournalEntrySettingsDto is what brings the two back together on save.
                CreditJournalChartOfAccount = Model.CreditJournalChartOfAccount;

                // Invoice Journal
                DebitInvoiceLandedCostJournalChartOfAccount = Model.DebitInvoiceLandedCostJournalChartOfAccount;
                CreditInvoiceLandedCostJournalChartOfAccount = Model.CreditInvoiceLandedCostJournalChartOfAccount;
                DebitInvoiceLaborJournalChartOfAccount = Model.DebitInvoiceLaborJournalChartOfAccount;
                CreditInvoiceLaborJournalChartOfAccount = Model.CreditInvoiceLaborJournalChartOfAccount;
                DebitInvoiceLinkExpenseJournalChartOfAccount = Model.DebitInvoiceLinkExpenseJournalChartOfAccount;
                CreditInvoiceLinkExpenseJournalChartOfAccount = Model.CreditInvoiceLinkExpenseJournalChartOfAccount;

                // Bill Journal
                DebitBillLandedCostJournalChartOfAccount = Model.DebitBillLandedCostJournalChartOfAccount;
                CreditBillLandedCostJournalChartOfAccount = Model.CreditBillLandedCostJournalChartOfAccount;

                // Vendor Credit Journal
                DebitVendorCreditLandedCostJournalChartOfAccount = Model.DebitVendorCreditLandedCostJournalChartOfAccount;
                CreditVendorCreditLandedCostJournalChartOfAccount = Model.CreditVendorCreditLandedCostJournalChartOfAccount;

                // Landed Cost Asset Journal
                LandedCostAssetChartOfAccount = Model.LandedCostAssetChartOfAccount;
                LandedCostNonTrackableAssetChartOfAccount = Model.LandedCostNonTrackableAssetChartOfAccount;

                // Customer Credit Journal
                DebitCustomerCreditCOGSJournalChartOfAccount = Model.DebitCustomerCreditCOGSJournalChartOfAccount;
                CreditCustomerCreditCOGSJournalChartOfAccount = Model.CreditCustomerCreditCOGSJournalChartOfAccount;
                DebitCustomerCreditLandedCostJournalChartOfAccount = Model.DebitCustomerCreditLandedCostJournalChartOfAccount;
                CreditCustomerCreditLandedCostJournalChartOfAccount = Model.CreditCustomerCreditLandedCostJournalChartOfAccount;
                DebitCustomerCreditLaborJournalChartOfAccount = Model.DebitCustomerCreditLaborJournalChartOfAccount;
                CreditCustomerCreditLaborJournalChartOfAccount = Model.CreditCustomerCreditLaborJournalChartOfAccount;
                DebitCustomerCreditLinkExpenseJournalChartOfAccount = Model.DebitCustomerCreditLinkExpenseJournalChartOfAccount;
                CreditCustomerCreditLinkExpenseJournalChartOfAccount = Model.CreditCustomerCreditLinkExpenseJournalChartOfAccount;

                // Adjustment Journal
                DebitAdjustmentCOGSJournalChartOfAccount = Model.DebitAdjustmentCOGSJournalChartOfAccount;
                CreditAdjustmentCOGSJournalChartOfAccount = Model.CreditAdjustmentCOGSJournalChartOfAccount;

                // Journal Clearing
                JournalClearingChartOfAccount = Model.JournalClearingChartOfAccount;

                // Liabilities: the debit account is resolved by its default account type
                var debitLiabilityFixed = await _chartOfAccountService.SearchByDefaultTypes(new List<DefaultChartOfAccountTypes> { DefaultChartOfAccountTypes.ShareholdersLoanPayable });
                // If the lookup returns null or an empty list, the debit liability account ends up
                // null. A saved debit liability account does not take its place.
                DebitLiabilityCOGSJournalChartOfAccount = debitLiabilityFixed?.FirstOrDefault();
                // The credit side, unlike the debit side, keeps the stored account.
                CreditLiabilityCOGSJournalChartOfAccount = Model.CreditLiabilityCOGSJournalChartOfAccount;

                // Replace on Sync Items - resolve selected item by id
                if (Model.DefaultCustomerReplaceOnSyncItemId.HasValue)
                {
                    // Each stored default id gets its own lookup. When no id is stored, the call
                    // is skipped and the selection stays at its previous value, which is null on
                    // first open.
                    var items = await _itemService.LoadSingleSellingItemById(new LoadSellingItemsByIdsModel()
                    {
                        Ids = new List<long> { Model.DefaultCustomerReplaceOnSyncItemId.Value }
                    });
                    SelectedCustomerReplaceOnSyncItem = items;
                }

                if (Model.DefaultVendorReplaceOnSyncItemId.HasValue)
                {
                    // The vendor default is resolved the same way, with its own single-item
                    // lookup.
                    var items = await _itemService.LoadSingleSellingItemById(new LoadSellingItemsByIdsModel()
                    {
                        Ids = new List<long> { Model.DefaultVendorReplaceOnSyncItemId.Value }
                    });
                    SelectedVendorReplaceOnSyncItem = items;
                }

                if (Model.DefaultVendorNonTrackableReplaceOnSyncItemId.HasValue)
                {
                    // The non-trackable vendor default is resolved the same way.
                    var items = await _itemService.LoadSingleSellingItemById(new LoadSellingItemsByIdsModel()
                    {
                        Ids = new List<long> { Model.DefaultVendorNonTrackableReplaceOnSyncItemId.Value }
                    });
                    SelectedVendorNonTrackableReplaceOnSyncItem = items;
                }

                // Per-type replacement settings grid
                var customerRows = await BuildReplaceOnSyncGrid(Model.CustomerReplaceOnSyncItemTypeSettings);
                // The stored setting lists go in as they are. BuildReplaceOnSyncGrid filters them
                // with LINQ, which throws if a list is null.
                CustomerReplaceOnSyncGrid = new ObservableRangeCollection<ReplaceOnSyncItemTypeRowViewModel>(customerRows);

                // The vendor grid is built second. It needs its own item lookup, because the two
                // setting lists may name different replacement items.
                var vendorRows = await BuildReplaceOnSyncGrid(Model.VendorReplaceOnSyncItemTypeSettings);
                VendorReplaceOnSyncGrid = new ObservableRangeCollection<ReplaceOnSyncItemTypeRowViewModel>(vendorRows);

                // Transaction Type Settings - check if Bill Total has an item configured
                var transactionSettings = await _transactionTypeSettingService.LoadByType(DailyTransactionType.Total);
                // The flag is only ever set to true here. When it is set,
                // ValidateVendorInventorySync rejects turning vendor inventory restriction on.
                var billTotal = transactionSettings.FirstOrDefault(x => x.TransactionType == DailyTransactionType.Total && x.Item != null);
                if (billTotal != null)
                {
                    transactionTypeSettingsBillTotalItemConflict = true;
                }

                // Notify all properties for refresh
                RaisePropertyChanged(() => UseJournalBasedInventorySync);
                // The floor lookup for this load has not started yet, so bindings see the field's
                // current value here, which is null on first open.
                RaisePropertyChanged(() => InventoryTrackingFloorDate);
                // The account setters have already raised their own changes. This batch mainly
                // reaches values read straight from Model, such as the switches and start dates,
                // which have no setter to raise them.
                RaisePropertyChanged(() => DebitJournalChartOfAccount);
                RaisePropertyChanged(() => CreditJournalChartOfAccount);
                RaisePropertyChanged(() => DebitInvoiceLandedCostJournalChartOfAccount);
                RaisePropertyChanged(() => CreditInvoiceLandedCostJournalChartOfAccount);
                RaisePropertyChanged(() => DebitBillLandedCostJournalChartOfAccount);
                RaisePropertyChanged(() => CreditBillLandedCostJournalChartOfAccount);
                RaisePropertyChanged(() => UseBillLandedCostJournalEntry);
                RaisePropertyChanged(() => BillJournalStartDate);
                RaisePropertyChanged(() => CanEditBillSelfBalancingAccounts);
                RaisePropertyChanged(() => DebitVendorCreditLandedCostJournalChartOfAccount);
                RaisePropertyChanged(() => CreditVendorCreditLandedCostJournalChartOfAccount);
                RaisePropertyChanged(() => UseVendorCreditLandedCostJournalEntry);
                RaisePropertyChanged(() => VendorCreditJournalStartDate);
                RaisePropertyChanged(() => CanEditVendorCreditSelfBalancingAccounts);
                RaisePropertyChanged(() => LandedCostAssetChartOfAccount);
                RaisePropertyChanged(() => UseLandedCostAssetJournal);
                RaisePropertyChanged(() => LandedCostAssetJournalStartDate);
                RaisePropertyChanged(() => DebitCustomerCreditCOGSJournalChartOfAccount);
                RaisePropertyChanged(() => CreditCustomerCreditCOGSJournalChartOfAccount);
                RaisePropertyChanged(() => DebitCustomerCreditLandedCostJournalChartOfAccount);
                RaisePropertyChanged(() => CreditCustomerCreditLandedCostJournalChartOfAccount);
                RaisePropertyChanged(() => DebitAdjustmentCOGSJournalChartOfAccount);
                RaisePropertyChanged(() => CreditAdjustmentCOGSJournalChartOfAccount);
                RaisePropertyChanged(() => SelectedCustomerReplaceOnSyncItem);
                RaisePropertyChanged(() => SelectedVendorReplaceOnSyncItem);
                RaisePropertyChanged(() => SelectedVendorNonTrackableReplaceOnSyncItem);
                RaisePropertyChanged(() => JournalClearingChartOfAccount);
                RaisePropertyChanged(() => DebitLiabilityCOGSJournalChartOfAccount);
                RaisePropertyChanged(() => CreditLiabilityCOGSJournalChartOfAccount);

                // Derived editability flags depend on the driver toggle and the section toggles.
                // They are raised together once Model is in place.
                RaiseDriverDependentProperties();
                // The compliance-required fields are validated right after loading. Missing
                // accounts are therefore flagged as soon as the screen opens with the driver on.
                RevalidateJournalBasedInventoryComplianceProperties();
                // This starts the floor-date lookup last, once all settings are loaded. Its result
                // fills the go-live warning when it arrives.
                LoadInventoryTrackingFloorDateAsync();
            }
            catch (Exception)
            {
                // Exceptions are passed on to the caller. The finally block still clears the busy
                // state.
                throw;
            }
            finally
            {
                // Runs on success, on an early failure and on a rethrow, so the busy indicator
                // never stays on.
                Wait(false);
            }

            // Success is reported as true. Failures reach the caller as exceptions rather than a
            // false result.
            return true;
        }

        #endregion

        #region Save

        /// <summary>
        /// Wraps SaveInternal with the busy indicator and closes the window only on success. The
        /// window argument is not used here.
        /// </summary>
        protected override async Task<bool> Save(BaseChildControl window)
        {
            try
            {
                Wait(true);

                // Any failed gate returns false. The finally block still clears the busy state,
                // and the window stays open with the edits intact.
                var saveResult = await SaveInternal();
                if (!saveResult)
                    return false;

                // The window is closed only after a successful save, so a rejected save leaves the
                // user's edits in place.
                await NavigationManager.CloseActiveWindow();

                return true;
            }
            finally
            {
                // Cleared on every path, including an exception thrown by SaveInternal or by the
                // window close.
                Wait(false);
            }
        }

        /// <summary>
        /// Runs four steps in a fixed order: attribute rules, grid sync, compliance driver, pair
        /// checks. Then it sends the save. Each failing step returns before the later ones, so the
        /// user sees only the first kind of failure.
        /// </summary>
        protected async Task<bool> SaveInternal()
        {
            // The attribute-based rules run first. When they fail, the invoice and return account
            // properties are validated again so their field errors show on screen before the save
            // is abandoned.
            if (Validate() != ValidationResult.Successful)
            {
                RevalidateInvoiceJournalProperties();
                RevalidateCustomerCreditJournalProperties();
                return false;
            }

            // This must run before BuildJournalEntrySettingsDto. The DTO takes the per-item-type
            // settings straight from Model, so skipping this step would save the grid contents as
            // they were when loaded.
            ApplyReplaceOnSyncGridToModel();
            // The DTO is built once here and sent only if every later check passes. The compliance
            // check builds its own separate copy.
            var model = BuildJournalEntrySettingsDto();

            // Enforce the Journal-Based Inventory Syncing requirements before saving: an
            // incompliant enabled setting can not be persisted.
            var complianceFailures = ValidateJournalBasedInventoryCompliance();
            // Compliance is checked before the pair checks. When both would fail, the user sees
            // only the compliance list on this attempt.
            if (complianceFailures.Count > 0)
            {
                // All driver failures are shown together in one alert rather than one at a time.
                ShowComplianceAlert(complianceFailures);
                return false;
            }

            // Second gate: any validation failure stops the save with an alert.
            var validationError = ValidateJournalSettings();
            if (validationError != null)
            {
                // Only the first failing pair message is shown, so fixing one pair can reveal the
                // next one on the following save.
                WindowsModalWindowsProvider.ShowValidationWarningMessageBox(validationError);
                return false;
            }

            // The save is sent only after all three gates pass. A null result, or one without
            // Success, counts as a failed save and keeps the window open.
            var result = await _settingsService.SetJournalEntrySettings(model);

            // The service result is returned as it is. The caller uses it to decide whether to
            // close the window.
            return result;
        }

        /// <summary>
        /// Builds a new DTO from the view-model state. Switches and start dates come from Model
        /// through the read-only properties, and the per-item-type grids come from Model
        /// collections. Model itself is not modified here.
        /// </summary>
        private JournalEntrySettingsDto BuildJournalEntrySettingsDto()
        {
            var model = new JournalEntrySettingsDto();

            // This is null if the floor lookup has not completed by the time of the save, or if it
            // was cancelled.
            model.InventoryTrackingFloorDate = InventoryTrackingFloorDate;

            // Global toggle
            model.UseJournalBasedInventorySync = UseJournalBasedInventorySync;

            // Invoice Journal
            model.UseInvoiceJournalEntry = UseInvoiceJournalEntry;
            // Both the Id and the account object are written, so whatever reads either form of the
            // setting gets the same account.
            model.DebitJournalChartOfAccountId = DebitJournalChartOfAccount?.Id;
            model.DebitJournalChartOfAccount = DebitJournalChartOfAccount;
            model.CreditJournalChartOfAccountId = CreditJournalChartOfAccount?.Id;
            model.CreditJournalChartOfAccount = CreditJournalChartOfAccount;
            model.InvoiceJournalStartDate = InvoiceJournalStartDate;

            // Sales Journals - Landed Cost
            model.DebitInvoiceLandedCostJournalChartOfAccountId = DebitInvoiceLandedCostJournalChartOfAccount?.Id;
            model.DebitInvoiceLandedCostJournalChartOfAccount = DebitInvoiceLandedCostJournalChartOfAccount;
            model.CreditInvoiceLandedCostJournalChartOfAccountId = CreditInvoiceLandedCostJournalChartOfAccount?.Id;
            model.CreditInvoiceLandedCostJournalChartOfAccount = CreditInvoiceLandedCostJournalChartOfAccount;

            // Sales Journals - Labor
            model.DebitInvoiceLaborJournalChartOfAccountId = DebitInvoiceLaborJournalChartOfAccount?.Id;
            model.DebitInvoiceLaborJournalChartOfAccount = DebitInvoiceLaborJournalChartOfAccount;
            model.CreditInvoiceLaborJournalChartOfAccountId = CreditInvoiceLaborJournalChartOfAccount?.Id;
            model.CreditInvoiceLaborJournalChartOfAccount = CreditInvoiceLaborJournalChartOfAccount;

            // Sales Journals - Link Expense
            model.DebitInvoiceLinkExpenseJournalChartOfAccountId = DebitInvoiceLinkExpenseJournalChartOfAccount?.Id;
            model.DebitInvoiceLinkExpenseJournalChartOfAccount = DebitInvoiceLinkExpenseJournalChartOfAccount;
            model.CreditInvoiceLinkExpenseJournalChartOfAccountId = CreditInvoiceLinkExpenseJournalChartOfAccount?.Id;
            model.CreditInvoiceLinkExpenseJournalChartOfAccount = CreditInvoiceLinkExpenseJournalChartOfAccount;

            // Bill Journal
            model.UseBillLandedCostJournalEntry = UseBillLandedCostJournalEntry;
            model.BillJournalStartDate = BillJournalStartDate;
            model.DebitBillLandedCostJournalChartOfAccountId = DebitBillLandedCostJournalChartOfAccount?.Id;
            model.DebitBillLandedCostJournalChartOfAccount = DebitBillLandedCostJournalChartOfAccount;
            model.CreditBillLandedCostJournalChartOfAccountId = CreditBillLandedCostJournalChartOfAccount?.Id;
            model.CreditBillLandedCostJournalChartOfAccount = CreditBillLandedCostJournalChartOfAccount;

            // Vendor Credit Journal
            model.UseVendorCreditLandedCostJournalEntry = UseVendorCreditLandedCostJournalEntry;
            model.VendorCreditJournalStartDate = VendorCreditJournalStartDate;
            model.DebitVendorCreditLandedCostJournalChartOfAccountId = DebitVendorCreditLandedCostJournalChartOfAccount?.Id;
            model.DebitVendorCreditLandedCostJournalChartOfAccount = DebitVendorCreditLandedCostJournalChartOfAccount;
            model.CreditVendorCreditLandedCostJournalChartOfAccountId = CreditVendorCreditLandedCostJournalChartOfAccount?.Id;
            model.CreditVendorCreditLandedCostJournalChartOfAccount = CreditVendorCreditLandedCostJournalChartOfAccount;

            // Landed Cost Asset Journal
            model.UseLandedCostAssetJournal = UseLandedCostAssetJournal;
            model.LandedCostAssetJournalStartDate = LandedCostAssetJournalStartDate;
            model.LandedCostAssetChartOfAccountId = LandedCostAssetChartOfAccount?.Id;
            model.LandedCostAssetChartOfAccount = LandedCostAssetChartOfAccount;
            model.LandedCostNonTrackableAssetChartOfAccountId = LandedCostNonTrackableAssetChartOfAccount?.Id;
            model.LandedCostNonTrackableAssetChartOfAccount = LandedCostNonTrackableAssetChartOfAccount;

            // Customer Credit Journal
            model.UseCustomerCreditJournalEntry = UseCustomerCreditJournalEntry;
            model.CustomerCreditJournalStartDate = CustomerCreditJournalStartDate;
            model.DebitCustomerCreditCOGSJournalChartOfAccountId = DebitCustomerCreditCOGSJournalChartOfAccount?.Id;
            model.DebitCustomerCreditCOGSJournalChartOfAccount = DebitCustomerCreditCOGSJournalChartOfAccount;
            model.CreditCustomerCreditCOGSJournalChartOfAccountId = CreditCustomerCreditCOGSJournalChartOfAccount?.Id;
            model.CreditCustomerCreditCOGSJournalChartOfAccount = CreditCustomerCreditCOGSJournalChartOfAccount;
            model.DebitCustomerCreditLandedCostJournalChartOfAccountId = DebitCustomerCreditLandedCostJournalChartOfAccount?.Id;
            model.DebitCustomerCreditLandedCostJournalChartOfAccount = DebitCustomerCreditLandedCostJournalChartOfAccount;
            model.CreditCustomerCreditLandedCostJournalChartOfAccountId = CreditCustomerCreditLandedCostJournalChartOfAccount?.Id;
            model.CreditCustomerCreditLandedCostJournalChartOfAccount = CreditCustomerCreditLandedCostJournalChartOfAccount;
            model.DebitCustomerCreditLaborJournalChartOfAccountId = DebitCustomerCreditLaborJournalChartOfAccount?.Id;
            model.DebitCustomerCreditLaborJournalChartOfAccount = DebitCustomerCreditLaborJournalChartOfAccount;
            model.CreditCustomerCreditLaborJournalChartOfAccountId = CreditCustomerCreditLaborJournalChartOfAccount?.Id;
            model.CreditCustomerCreditLaborJournalChartOfAccount = CreditCustomerCreditLaborJournalChartOfAccount;
            model.DebitCustomerCreditLinkExpenseJournalChartOfAccountId = DebitCustomerCreditLinkExpenseJournalChartOfAccount?.Id;
            model.DebitCustomerCreditLinkExpenseJournalChartOfAccount = DebitCustomerCreditLinkExpenseJournalChartOfAccount;
            model.CreditCustomerCreditLinkExpenseJournalChartOfAccountId = CreditCustomerCreditLinkExpenseJournalChartOfAccount?.Id;
            model.CreditCustomerCreditLinkExpenseJournalChartOfAccount = CreditCustomerCreditLinkExpenseJournalChartOfAccount;

            // Adjustment Journal
            model.UseAdjustmentJournalEntry = UseAdjustmentJournalEntry;
            model.AdjustmentJournalStartDate = AdjustmentJournalStartDate;
            model.DebitAdjustmentCOGSJournalChartOfAccountId = DebitAdjustmentCOGSJournalChartOfAccount?.Id;
            model.DebitAdjustmentCOGSJournalChartOfAccount = DebitAdjustmentCOGSJournalChartOfAccount;
            model.CreditAdjustmentCOGSJournalChartOfAccountId = CreditAdjustmentCOGSJournalChartOfAccount?.Id;
            model.CreditAdjustmentCOGSJournalChartOfAccount = CreditAdjustmentCOGSJournalChartOfAccount;

            // Replace on Sync Items
            model.RestrictInventoryItemsSync = RestrictInventoryItemsSync;
            model.RestrictCustomerInventoryItemsSync = RestrictCustomerInventoryItemsSync;
            model.RestrictCustomerInventoryItemsSyncStartDate = RestrictCustomerInventoryItemsSyncStartDate;
            // Only the selected item's Id is saved. Clearing the selection saves null.
            model.DefaultCustomerReplaceOnSyncItemId = SelectedCustomerReplaceOnSyncItem?.Id;
            model.RestrictVendorInventoryItemsSync = RestrictVendorInventoryItemsSync;
            model.RestrictVendorInventoryItemsSyncStartDate = RestrictVendorInventoryItemsSyncStartDate;
            model.DefaultVendorReplaceOnSyncItemId = SelectedVendorReplaceOnSyncItem?.Id;
            model.DefaultVendorNonTrackableReplaceOnSyncItemId = SelectedVendorNonTrackableReplaceOnSyncItem?.Id;

            // Per-item-type replacement settings are carried over from the Model collections.
            model.CustomerReplaceOnSyncItemTypeSettings = Model.CustomerReplaceOnSyncItemTypeSettings;
            model.VendorReplaceOnSyncItemTypeSettings = Model.VendorReplaceOnSyncItemTypeSettings;

            // Journal Clearing
            model.JournalClearingChartOfAccountId = JournalClearingChartOfAccount?.Id;
            model.JournalClearingChartOfAccount = JournalClearingChartOfAccount;

            // Liabilities
            model.UseLiabilityJournalEntry = UseLiabilityJournalEntry;
            model.DebitLiabilityCOGSJournalChartOfAccountId = DebitLiabilityCOGSJournalChartOfAccount?.Id;
            // The debit liability account saved here is the one found by the default-type lookup,
            // unless the user changed it.
            model.DebitLiabilityCOGSJournalChartOfAccount = DebitLiabilityCOGSJournalChartOfAccount;
            model.CreditLiabilityCOGSJournalChartOfAccountId = CreditLiabilityCOGSJournalChartOfAccount?.Id;
            model.CreditLiabilityCOGSJournalChartOfAccount = CreditLiabilityCOGSJournalChartOfAccount;

            return model;
        }

        /// <summary>
        /// Builds the per-item-type replacement settings grid and resolves any preserved
        /// replacement items via the SellingItem lookup.
        /// </summary>
        private async Task<IList<ReplaceOnSyncItemTypeRowViewModel>> BuildReplaceOnSyncGrid(
            IList<ReplaceOnSyncItemTypeSettingDto> settings)
        {
            // Replacement items are collected only from enabled rows. Distinct means one lookup
            // for all rows sharing an item, and an empty list skips the service call entirely.
            var replacementItemIds = settings
                .Where(s => s.Enabled && s.ReplacementItemId.HasValue)
                .Select(s => s.ReplacementItemId.Value)
                .Distinct()
                .ToList();

            // When no enabled row names an item, no service call is made and the lookup is an
            // empty list. Example: rows A enabled with item 5, B enabled with item 5, and C
            // disabled with item 7 give ids [5], so one call is made; rows A and B show item 5 and
            // row C shows none.
            var itemLookup = replacementItemIds.Any()
                ? await _itemService.LoadSellingItemsByIds(new LoadSellingItemsByIdsModel { Ids = replacementItemIds })
                : new List<SellingItemModel>();

            // Builds one row per setting, in input order, including disabled rows. The grid
            // therefore always has as many rows as the stored list.
            var rows = new List<ReplaceOnSyncItemTypeRowViewModel>();
            foreach (var setting in settings)
            {
                var row = new ReplaceOnSyncItemTypeRowViewModel
                {
                    ItemType = setting.ItemType,
                    Enabled = setting.Enabled
                };

                // A disabled row never shows a replacement item, even if one was stored. Saving it
                // again drops that id.
                if (setting.Enabled)
                {
                    // Only enabled rows inherit a replacement item.
                    if (setting.ReplacementItemId.HasValue)
                    {
                        // If the lookup did not return the item, the row keeps a null replacement.
                        // On save it is then written back with no replacement id.
                        row.SelectedReplacementItem = itemLookup.FirstOrDefault(i => i.Id == setting.ReplacementItemId.Value);
                    }
                }

                // Every setting becomes a row, whether or not its replacement item was found.
                rows.Add(row);
            }

            // An empty settings list gives an empty grid and makes no service call.
            return rows;
        }

        /// <summary>
        /// Rebuilds both setting lists from the rows, keeping each row's selection Id whether or
        /// not the row is enabled. On the next load, BuildReplaceOnSyncGrid hides the selection
        /// again for disabled rows.
        /// </summary>
        private void ApplyReplaceOnSyncGridToModel()
        {
            // A null grid leaves the Model's collection as it was loaded, instead of clearing it.
            if (CustomerReplaceOnSyncGrid != null)
            {
                // The list is replaced rather than merged, so the saved settings are exactly the
                // rows now in the grid.
                Model.CustomerReplaceOnSyncItemTypeSettings = CustomerReplaceOnSyncGrid
                    .Select(row => new ReplaceOnSyncItemTypeSettingDto
                    {
                        ItemType = row.ItemType,
                        Enabled = row.Enabled,
                        ReplacementItemId = row.SelectedReplacementItem?.Id
                    })
                    .ToList();
            }

            if (VendorReplaceOnSyncGrid != null)
            {
                // The vendor list is replaced the same way. A row with no selected item is saved
                // with a null replacement id.
                Model.VendorReplaceOnSyncItemTypeSettings = VendorReplaceOnSyncGrid
                    .Select(row => new ReplaceOnSyncItemTypeSettingDto
                    {
                        ItemType = row.ItemType,
                        Enabled = row.Enabled,
                        ReplacementItemId = row.SelectedReplacementItem?.Id
                    })
                    .ToList();
            }
        }

        /// <summary>
        /// Returns the message of the first failing pair, or null. Sections are checked in the
        /// order sales, return, adjustment, and inside each in the order COGS, landed cost, labor,
        /// link expense. A section whose switch is off is skipped, even when the journal-based
        /// switch is on. The messages repeat the ActionRule texts word for word.
        /// </summary>
        private string ValidateJournalSettings()
        {
            if (UseInvoiceJournalEntry)
            {
                if (!ValidateSalesCogsPair())
                    return "Sales Journals - COGS: Both Debit and Credit accounts must be configured, and cannot be the same.";
                if (!ValidateSalesLandedCostPair())
                    return "Sales Journals - Landed Cost: Both Debit and Credit accounts must be configured, and cannot be the same.";
                if (!ValidateSalesLaborPair())
                    return "Sales Journals - Labor: Both Debit and Credit accounts must be configured, and cannot be the same.";
                if (!ValidateSalesLinkExpensePair())
                    return "Sales Journals - Link Expense: Both Debit and Credit accounts must be configured, and cannot be the same.";
            }

            if (UseCustomerCreditJournalEntry)
            {
                if (!ValidateReturnCogsPair())
                    return "Return Journals - COGS: Both Debit and Credit accounts must be configured, and cannot be the same.";
                if (!ValidateReturnLandedCostPair())
                    return "Return Journals - Landed Cost: Both Debit and Credit accounts must be configured, and cannot be the same.";
                if (!ValidateReturnLaborPair())
                    return "Return Journals - Labor: Both Debit and Credit accounts must be configured, and cannot be the same.";
                if (!ValidateReturnLinkExpensePair())
                    return "Return Journals - Link Expense: Both Debit and Credit accounts must be configured, and cannot be the same.";
            }

            if (UseAdjustmentJournalEntry)
            {
                if (!ValidateAdjustmentCogsPair())
                    return "Adjustment Journals - COGS: Both Debit and Credit accounts must be configured, and cannot be the same.";
            }

            // Null tells SaveInternal that every enabled pair is complete and uses two different
            // accounts.
            return null;
        }

        /// <summary>
        /// Evaluates the Journal-Based Inventory Syncing requirements against the current,
        /// unsaved form values. Does not save or mutate state.
        /// </summary>
        public IList<string> ValidateJournalBasedInventoryCompliance()
        {
            // Build a transient copy of the current state for validation.
            var model = BuildJournalEntrySettingsDto();
            // The copy is always checked as if journal-based syncing were on, whatever the
            // screen's toggle says. SaveInternal therefore refuses any save the driver reports
            // failures for, even with the toggle off.
            model.UseJournalBasedInventorySync = true;
            // Whatever list the driver returns is passed straight back. SaveInternal treats any
            // non-empty list as a failed save.
            return _journalBasedInventorySettingsDriver.Validate(model);
        }

        /// <summary>
        /// Lists every compliance failure, one per line, under a single heading in one warning box.
        /// </summary>
        private void ShowComplianceAlert(IList<string> failures)
        {
            // Example: failures "A" and "B" display the heading, a blank line, then "A" and "B" on
            // separate lines. The dialog is modal and uses the localized validation title.
            System.Windows.MessageBox.Show(
                "Journal-Based Inventory Syncing cannot be enabled until the following are resolved:" + Environment.NewLine + Environment.NewLine
                    + string.Join(Environment.NewLine, failures),
                Dictionary.t_Validation,
                System.Windows.MessageBoxButton.OK,
                System.Windows.MessageBoxImage.Warning);
        }

        /// <summary>
        /// Each pair wrapper hands one section's accounts to IsValidCoaPair. The wrappers are
        /// reached both by name from the ActionRule attributes and directly from
        /// ValidateJournalSettings.
        /// </summary>
        private bool ValidateSalesCogsPair()
        {
            return IsValidCoaPair(DebitJournalChartOfAccount, CreditJournalChartOfAccount);
        }

        /// <summary>
        /// Sales landed-cost pair. It fails only when exactly one side is set or both sides are the
        /// same account.
        /// </summary>
        private bool ValidateSalesLandedCostPair()
        {
            return IsValidCoaPair(DebitInvoiceLandedCostJournalChartOfAccount, CreditInvoiceLandedCostJournalChartOfAccount);
        }

        /// <summary>
        /// Sales labor pair, checked by the same shared rule.
        /// </summary>
        private bool ValidateSalesLaborPair()
        {
            return IsValidCoaPair(DebitInvoiceLaborJournalChartOfAccount, CreditInvoiceLaborJournalChartOfAccount);
        }

        /// <summary>
        /// Sales link-expense pair, checked by the same shared rule.
        /// </summary>
        private bool ValidateSalesLinkExpensePair()
        {
            return IsValidCoaPair(DebitInvoiceLinkExpenseJournalChartOfAccount, CreditInvoiceLinkExpenseJournalChartOfAccount);
        }

        /// <summary>
        /// Return COGS pair. It uses the same rule, independent of the sales accounts.
        /// </summary>
        private bool ValidateReturnCogsPair()
        {
            return IsValidCoaPair(DebitCustomerCreditCOGSJournalChartOfAccount, CreditCustomerCreditCOGSJournalChartOfAccount);
        }

        /// <summary>
        /// Return landed-cost pair.
        /// </summary>
        private bool ValidateReturnLandedCostPair()
        {
            return IsValidCoaPair(DebitCustomerCreditLandedCostJournalChartOfAccount, CreditCustomerCreditLandedCostJournalChartOfAccount);
        }

        /// <summary>
        /// Return labor pair.
        /// </summary>
        private bool ValidateReturnLaborPair()
        {
            return IsValidCoaPair(DebitCustomerCreditLaborJournalChartOfAccount, CreditCustomerCreditLaborJournalChartOfAccount);
        }

        /// <summary>
        /// Return link-expense pair.
        /// </summary>
        private bool ValidateReturnLinkExpensePair()
        {
            return IsValidCoaPair(DebitCustomerCreditLinkExpenseJournalChartOfAccount, CreditCustomerCreditLinkExpenseJournalChartOfAccount);
        }

        /// <summary>
        /// Adjustment COGS pair. Adjustments have no reversal rule, only this pair check.
        /// </summary>
        private bool ValidateAdjustmentCogsPair()
        {
            return IsValidCoaPair(DebitAdjustmentCOGSJournalChartOfAccount, CreditAdjustmentCOGSJournalChartOfAccount);
        }

        // A return (credit memo) must make the opposite movement to the sale it reverses:
        // sale Debit/Credit are the mirror image of the return Debit/Credit.
        // Treated as satisfied while any account is unset.
        private bool ValidateReturnCogsReversesSale()
        {
            return ReversesSale(DebitJournalChartOfAccount, CreditJournalChartOfAccount,
                                CreditCustomerCreditCOGSJournalChartOfAccount, DebitCustomerCreditCOGSJournalChartOfAccount);
        }

        private bool ValidateReturnLandedCostReversesSale()
        {
            return ReversesSale(DebitInvoiceLandedCostJournalChartOfAccount, CreditInvoiceLandedCostJournalChartOfAccount,
                                CreditCustomerCreditLandedCostJournalChartOfAccount, DebitCustomerCreditLandedCostJournalChartOfAccount);
        }

        private bool ValidateReturnLaborReversesSale()
        {
            return ReversesSale(DebitInvoiceLaborJournalChartOfAccount, CreditInvoiceLaborJournalChartOfAccount,
                                CreditCustomerCreditLaborJournalChartOfAccount, DebitCustomerCreditLaborJournalChartOfAccount);
        }

        private bool ValidateReturnLinkExpenseReversesSale()
        {
            return ReversesSale(DebitInvoiceLinkExpenseJournalChartOfAccount, CreditInvoiceLinkExpenseJournalChartOfAccount,
                                CreditCustomerCreditLinkExpenseJournalChartOfAccount, DebitCustomerCreditLinkExpenseJournalChartOfAccount);
        }

        /// <summary>
        /// Returns false only when both sale accounts match the two return accounts position for
        /// position by Id. If any of the four is null the check passes, so an unfinished section is
        /// left to the pair and required-account rules. Example: saleDebit 10, saleCredit 20,
        /// returnDebit 10, returnCredit 20 gives false. If returnCredit is 30 instead, the result
        /// is true, because only an exact match fails.
        /// </summary>
        private bool ReversesSale(ChartOfAccountShortInfoDto saleDebit, ChartOfAccountShortInfoDto saleCredit,
                                  ChartOfAccountShortInfoDto returnDebit, ChartOfAccountShortInfoDto returnCredit)
        {
            if (saleDebit == null || saleCredit == null || returnDebit == null || returnCredit == null)
            {
                return true;
            }

            // Accounts are compared by Id, not by reference. Two separately loaded instances of
            // the same account still count as the same.
            return returnDebit.Id != saleDebit.Id || returnCredit.Id != saleCredit.Id;
        }

        /// <summary>
        /// Passes on any non-null account. Its ActionRule makes it apply only while the
        /// journal-based switch is on.
        /// </summary>
        private bool ValidateLandedCostAssetAccountRequired()
        {
            return LandedCostAssetChartOfAccount != null;
        }

        /// <summary>
        /// Passes on any set date, whatever its relation to the floor date. A date before the floor
        /// only triggers the separate warning.
        /// </summary>
        private bool ValidateLandedCostAssetJournalStartDateRequired()
        {
            return LandedCostAssetJournalStartDate.HasValue;
        }

        /// <summary>
        /// Null check on the sales COGS debit. It applies only while the journal-based switch is
        /// on.
        /// </summary>
        private bool ValidateSalesCogsDebitRequired()
        {
            return DebitJournalChartOfAccount != null;
        }

        private bool ValidateReturnCogsCreditRequired()
        {
            return DebitCustomerCreditCOGSJournalChartOfAccount != null;
        }

        /// <summary>
        /// Null check on the adjustment COGS debit. It applies only while the journal-based switch
        /// is on.
        /// </summary>
        private bool ValidateAdjustmentCogsDebitRequired()
        {
            return DebitAdjustmentCOGSJournalChartOfAccount != null;
        }

        /// <summary>
        /// Null check on the sales landed-cost debit. It applies only while the journal-based
        /// switch is on.
        /// </summary>
        private bool ValidateSalesLandedCostDebitRequired()
        {
            return DebitInvoiceLandedCostJournalChartOfAccount != null;
        }

        private bool ValidateReturnLandedCostCreditRequired()
        {
            return DebitCustomerCreditLandedCostJournalChartOfAccount != null;
        }

        /// <summary>
        /// Shared rule for every debit/credit pair. If both sides are empty the pair passes,
        /// because the section may simply not be in use. If exactly one side is set the pair fails.
        /// If both are set they must be different accounts, so debit 10 with credit 10 fails.
        /// </summary>
        private static bool IsValidCoaPair(ChartOfAccountShortInfoDto debit, ChartOfAccountShortInfoDto credit)
        {
            // An empty pair passes here. Whether an account is required at all is decided by the
            // separate *Required rules, which apply only while the compliance driver is on.
            if (debit == null && credit == null)
            {
                return true;
            }

            // Exactly one side set: a half-filled pair would post one side of the entry without
            // the other, so it fails. For example, debit 10 with no credit fails.
            if (debit == null || credit == null)
            {
                return false;
            }

            // Ids are compared, not references. Example: debit 10 with credit 20 passes, and debit
            // 10 with credit 10 fails.
            return debit.Id != credit.Id;
        }

        /// <summary>
        /// Runs the rules on each Sales account property one by one, so each field shows its own
        /// error state after a failed attribute check.
        /// </summary>
        private void RevalidateInvoiceJournalProperties()
        {
            Validate(() => DebitJournalChartOfAccount);
            Validate(() => CreditJournalChartOfAccount);
            Validate(() => DebitInvoiceLandedCostJournalChartOfAccount);
            Validate(() => CreditInvoiceLandedCostJournalChartOfAccount);
            Validate(() => DebitInvoiceLaborJournalChartOfAccount);
            Validate(() => CreditInvoiceLaborJournalChartOfAccount);
            Validate(() => DebitInvoiceLinkExpenseJournalChartOfAccount);
            Validate(() => CreditInvoiceLinkExpenseJournalChartOfAccount);
        }

        /// <summary>
        /// Does the same for the eight return account properties. This refreshes the pair and
        /// reversal errors on each field.
        /// </summary>
        private void RevalidateCustomerCreditJournalProperties()
        {
            Validate(() => DebitCustomerCreditCOGSJournalChartOfAccount);
            Validate(() => CreditCustomerCreditCOGSJournalChartOfAccount);
            Validate(() => DebitCustomerCreditLandedCostJournalChartOfAccount);
            Validate(() => CreditCustomerCreditLandedCostJournalChartOfAccount);
            Validate(() => DebitCustomerCreditLaborJournalChartOfAccount);
            Validate(() => CreditCustomerCreditLaborJournalChartOfAccount);
            Validate(() => DebitCustomerCreditLinkExpenseJournalChartOfAccount);
            Validate(() => CreditCustomerCreditLinkExpenseJournalChartOfAccount);
        }

        /// <summary>
        /// Lists the properties that carry a rule tied to the journal-based switch. Running their
        /// rules also runs any pair and reversal rules attached to the same properties.
        /// </summary>
        private void RevalidateJournalBasedInventoryComplianceProperties()
        {
            Validate(() => LandedCostAssetChartOfAccount);
            Validate(() => LandedCostAssetJournalStartDate);
            Validate(() => DebitJournalChartOfAccount);
            Validate(() => DebitCustomerCreditCOGSJournalChartOfAccount);
            Validate(() => DebitAdjustmentCOGSJournalChartOfAccount);
            Validate(() => DebitInvoiceLandedCostJournalChartOfAccount);
            Validate(() => DebitCustomerCreditLandedCostJournalChartOfAccount);
        }

        /// <summary>
        /// Called only after a floor date arrives. Changing the start date or the switch later does
        /// not call it from this class.
        /// </summary>
        private void RefreshGoLiveDateBelowFloorWarning()
        {
            // The warning is informational: the text says saving is still allowed. It is shown
            // only when the driver is on and both dates are known.
            if (UseJournalBasedInventorySync
                && LandedCostAssetJournalStartDate.HasValue
                && InventoryTrackingFloorDate.HasValue
                && LandedCostAssetJournalStartDate.Value.Date < InventoryTrackingFloorDate.Value.Date)
            {
                // The floor date is shown in the current culture's short date format. Only the
                // date parts are compared, so a start date on the same day as the floor gives no
                // warning, whatever the time of day.
                _goLiveDateBelowFloorWarning =
                    $"This date is before the inventory tracking start date ({InventoryTrackingFloorDate.Value.Date:d}). Save is still allowed, but journals before that date will not reflect all inventory activity.";
            }
            else
            {
                // Any of the four conditions failing clears the warning, including while the floor
                // date is still unknown.
                _goLiveDateBelowFloorWarning = null;
            }
        }

        private async Task LoadInventoryTrackingFloorDateAsync()
        {
            // Any earlier floor lookup still running is cancelled and its source disposed before a
            // new one starts. A slow earlier reply therefore cannot overwrite a newer one.
            _floorCheckCts?.Cancel();
            _floorCheckCts?.Dispose();
            // Each call gets a fresh source, and the field keeps the newest one so that
            // DestroyInternal can cancel it.
            _floorCheckCts = new CancellationTokenSource();
            var cancellationToken = _floorCheckCts.Token;

            try
            {
                // The token goes to the service, so cancelling can end the request early. An early
                // end arrives here as OperationCanceledException.
                var floorDate = await _settingsService.GetInventoryGoLiveFloor(cancellationToken);
                // The token is checked again after the await. A lookup cancelled just as it
                // finished is then dropped instead of being stored.
                if (cancellationToken.IsCancellationRequested)
                    return;

                // The floor date is stored only after a completed, uncancelled lookup. Until then
                // InventoryTrackingFloorDate is null and no warning is produced.
                _inventoryTrackingFloorDate = floorDate;
                // The floor date is raised before the warning is recomputed, so bindings see the
                // date the warning was computed from.
                RaisePropertyChanged(() => InventoryTrackingFloorDate);
                RefreshGoLiveDateBelowFloorWarning();
            }
            catch (OperationCanceledException)
            {
                // A newer load or teardown cancelled this one; drop the result.
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Binds to SearchChartOfAccounts. The filter supplies the search text and the paging
        /// values.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchChartOfAccountsCommand =>
            GetAsyncCommand(() => SearchChartOfAccountsCommand, SearchChartOfAccounts);

        private async Task<bool> SearchChartOfAccounts(SearchFilterModel filter)
        {
            // Searches the whole chart of accounts by name, with no account-type limit.
            var accounts = await _chartOfAccountService.SearchByName(filter, false);

            // Skip 0 means a new search, so the list is replaced. Any other Skip is a further page
            // and is appended. The return value tells the caller whether this page had results.
            if (filter.Skip == 0)
            {
                ChartOfAccounts = new ObservableRangeCollection<ChartOfAccountShortInfoDto>(accounts);
            }
            else
            {
                ChartOfAccounts.AddRange(accounts);
            }

            // False means the page came back empty, which tells the caller to stop asking for
            // further pages.
            return accounts.Any();
        }

        // COA search filtered by account type.
        public AsyncDelegateCommand<SearchFilterModel> SearchBankChartOfAccountsCommand =>
            GetAsyncCommand(() => SearchBankChartOfAccountsCommand, SearchBankChartOfAccounts);

        /// <summary>
        /// Limited to FixedAsset accounts, with the search text sent as the Name filter. Results
        /// land in the same ChartOfAccounts list as the unrestricted search.
        /// </summary>
        private async Task<bool> SearchBankChartOfAccounts(SearchFilterModel filter)
        {
            var accounts = await _chartOfAccountService.SearchByNameWithTypes(new ChartOfAccountFilter
            {
                Types = new List<OMS.Shared.Common.Enums.ChartOfAccounts.DefaultAccountTypes>
                {
                    OMS.Shared.Common.Enums.ChartOfAccounts.DefaultAccountTypes.FixedAsset,
                },
                Name = filter.Search,
                Skip = filter.Skip,
                Take = filter.Take,
            });

            // Same replace-or-append paging as SearchChartOfAccounts: Skip zero starts a new list.
            if (filter.Skip == 0)
            {
                ChartOfAccounts = new ObservableRangeCollection<ChartOfAccountShortInfoDto>(accounts);
            }
            else
            {
                ChartOfAccounts.AddRange(accounts);
            }

            // An empty page returns false, ending the paging for this search.
            return accounts.Any();
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchItemsByNameCommand =>
            GetAsyncCommand(() => SearchItemsByNameCommand, SearchItemsByNameAsync);

        /// <summary>
        /// Fills ReplaceOnSyncItems for every replacement picker on the screen, customer, vendor
        /// and grid rows alike.
        /// </summary>
        private async Task<bool> SearchItemsByNameAsync(SearchFilterModel filter)
        {
            var items = new List<SellingItemModel>();

            // Only Service and Inventory items flagged for replace-on-sync are offered as
            // replacement items.
            var filterList = new List<ItemType> { ItemType.Service, ItemType.InventoryItem };

            // The search text and paging values come from the filter. The type list and the
            // replace-on-sync flag narrow the results on the service side.
            items = (await _itemService.Search(new SellingItemFilter(filter.Search, filter.Skip, filter.Take)
            {
                Types = filterList,
                ReplaceOnSyncItemsOnly = true
            })).ToList();

            // Skip zero starts a new list and later pages append, as in the account searches.
            if (filter.Skip == 0)
            {
                ReplaceOnSyncItems = new ObservableRangeCollection<SellingItemModel>(items);
            }
            else
            {
                ReplaceOnSyncItems.AddRange(items);
            }

            // Returns whether this page had any items, so the caller knows whether to load more.
            return items.Any();
        }
        /// <summary>
        /// Overrides the base cancel so that closing the window is the only action taken.
        /// </summary>
        public override AsyncDelegateCommand<BaseChildControl> CancelCommand => GetAsyncCommand(() => CancelCommand, Cancel);

        /// <summary>
        /// Closes without building a DTO or calling the service, so nothing is saved. Values
        /// already written through to Model by a setter stay only in this view model's memory.
        /// </summary>
        protected async Task<bool> Cancel(BaseChildControl window)
        {
            await NavigationManager.CloseActiveWindow();

            return true;
        }

        /// <summary>
        /// The floor lookup is cancelled on teardown. A late reply then cannot update a destroyed
        /// view model, and the token source is released.
        /// </summary>
        protected override void DestroyInternal()
        {
            // Runs the base teardown first, then cancels any floor lookup still in progress.
            base.DestroyInternal();
            _floorCheckCts?.Cancel();
            _floorCheckCts?.Dispose();
            // Setting the source to null makes any later cancel or dispose call through the
            // null-conditional operator do nothing.
            _floorCheckCts = null;
        }

        #endregion
    }
}
