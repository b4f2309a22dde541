/*
 * Edits the syncer settings for one screen. InitializeInternal runs the base setup, then loads a
 * SyncerSettingsDto from SyncerSettingsService into Model. Every property getter reads straight
 * from Model, so the values make sense only after Load has assigned it. The properties with
 * setters write back into that same Model, and SaveModelAsync sends the whole Model to Save. A
 * paged chart-of-accounts search fills ChartOfAccounts. A transaction-log panel is set up in the
 * constructor and opened by ShowLogsCommand.
 */
using System.Linq.Expressions;
using DevExpress.Data.Filtering;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Flurl.Util;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Settings;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using OMS.Utils.Extensions;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Validation;
using OMS.Remote.Services.ChartOfAccount;
using OMS.Remote.Services;
using OMS.ViewModels.TransactionPanel.DetailedPanels;
using BusinessObject = OMS.Shared.Common.Enums.BusinessObjectType;

namespace OMS.ViewModels.Settings
{
    /// <summary>
    /// Settings screen for the syncer. Almost every property is a read-only projection of the
    /// loaded SyncerSettingsDto, so the values shown change only when Model is replaced.
    /// </summary>
    public class SyncerSettingsEditViewModel : EditViewModel<SyncerSettingsDto>
    {
        /// <summary>
        /// Loads the settings in InitializeInternal and saves them in SaveModelAsync; it is the
        /// only source of Model shown here.
        /// </summary>
        private readonly SyncerSettingsService _service;
        /// <summary>
        /// Used only by SearchChartOfAccounts to fetch pages of accounts by name.
        /// </summary>
        private readonly ChartOfAccountService _chartOfAccountService;

        /// <summary>
        /// Backing list for ChartOfAccounts. A search with Skip 0 replaces it, and a later page
        /// adds rows to it in place.
        /// </summary>
        private ObservableRangeCollection<ChartOfAccountShortInfoDto> _chartOfAccounts;
        
        private ChartOfAccountShortInfoDto _paymentDebitJournalChartOfAccount;
        private ChartOfAccountShortInfoDto _paymentCreditJournalChartOfAccount;

        #region Constructor

        /// <summary>
        /// The validation, view, navigation and messenger dependencies go to the base class. The
        /// settings service, log panel and account service are kept here for loading, saving,
        /// showing logs and searching.
        /// </summary>
        public SyncerSettingsEditViewModel(IValidationManager validationManager, ViewParams viewParams,
            NavigationManager navigationManager, Messenger messenger, SyncerSettingsService service, 
            TransactionLogsDetailedPanelViewModel transactionLogsDetailedPanel, ChartOfAccountService chartOfAccountService)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            // Kept for use by InitializeInternal and SaveModelAsync.
            _service = service;
            TransactionLogsDetailedPanel = transactionLogsDetailedPanel;
            // The panel is initialized here so ShowLogsCommand can call Show on it without any
            // further setup.
            TransactionLogsDetailedPanel.Initialize();
            // Assigned after the panel setup; the two steps do not depend on each other.
            _chartOfAccountService = chartOfAccountService;
        }

        #endregion

        #region Methods

        /// <summary>
        /// The base initialization runs before the settings load. The method returns the base
        /// result, so the outcome of Load does not change the return value.
        /// </summary>
        protected override async Task<bool> InitializeInternal ()
        {
            // Awaited before Load, so the base setup has finished before Model is replaced.
            var result = await base.InitializeInternal();

            // Model is replaced as a whole, and every projected property below reads from this new
            // instance.
            Model = await _service.Load();

            // Whatever Load returns, this value comes from the base call alone.
            return result;
        }

        /// <summary>
        /// Stores the settings; the window closes only when the server reports them saved.
        /// </summary>
        protected override Task<bool> SaveModelAsync(BaseChildControl window)
        {
            // Model still holds every edit made through the property setters, so Save receives the
            // edited DTO and not the copy first loaded.
            return _service.Save(Model);
        }

        #endregion
       
        #region Properties

        #region Common

        /// <summary>
        /// RequiredRule is applied for the validation manager. A bool always has a value, so on
        /// these properties the rule only marks them as required.
        /// </summary>
        [RequiredRule]
        public string AppName
        {
            // Reads the DTO directly, so it shows the value of whichever Model is current.
            get => Model.AppName;
            // SetProperty receives the view-model property, the Model member and the Model
            // instance itself. The new value is therefore stored in the DTO, and there is no
            // separate field on this class.
            set => SetProperty(() => AppName, () => Model.AppName, Model, value);
        }

        /// <summary>
        /// Same pattern as AppName: a required string stored directly on Model.
        /// </summary>
        [RequiredRule]
        public string ServerTimeZone
        {
            get => Model.ServerTimeZone;
            set => SetProperty(() => ServerTimeZone, () => Model.ServerTimeZone, Model, value);
        }

        /// <summary>
        /// From here down to SyncByOrderDate, each flag follows the AppName pattern. Toggling any
        /// of them changes the DTO that Save later sends.
        /// </summary>
        [RequiredRule]
        public bool InitialSync
        {
            get => Model.InitialSync;
            set => SetProperty(() => InitialSync, () => Model.InitialSync, Model, value);
        }

        [RequiredRule]
        public bool QbAccessGranted
        {
            get => Model.QbAccessGranted;
            set => SetProperty(() => QbAccessGranted, () => Model.QbAccessGranted, Model, value);
        }

        [RequiredRule]
        public bool QbToRemoteOnly
        {
            get => Model.QbToRemoteOnly;
            set => SetProperty(() => QbToRemoteOnly, () => Model.QbToRemoteOnly, Model, value);
        }

        [RequiredRule]
        public bool SkipDatesCheck
        {
            get => Model.SkipDatesCheck;
            set => SetProperty(() => SkipDatesCheck, () => Model.SkipDatesCheck, Model, value);
        }

        [RequiredRule]
        public bool ForceQbToRemote
        {
            get => Model.ForceQbToRemote;
            set => SetProperty(() => ForceQbToRemote, () => Model.ForceQbToRemote, Model, value);
        }

        [RequiredRule]
        public bool ForceRemoteToQb
        {
            get => Model.ForceRemoteToQb;
            set => SetProperty(() => ForceRemoteToQb, () => Model.ForceRemoteToQb, Model, value);
        }

        [RequiredRule]
        public bool SupportMultiCustomerShipTo
        {
            get => Model.SupportMultiCustomerShipTo;
            set => SetProperty(() => SupportMultiCustomerShipTo, () => Model.SupportMultiCustomerShipTo, Model, value);
        }

        [RequiredRule]
        public bool CustomerForceQbToRemote
        {
            get => Model.CustomerForceQbToRemote;
            set => SetProperty(() => CustomerForceQbToRemote, () => Model.CustomerForceQbToRemote, Model, value);
        }

        [RequiredRule]
        public bool RemoteToQbOnly
        {
            get => Model.RemoteToQbOnly;
            set => SetProperty(() => RemoteToQbOnly, () => Model.RemoteToQbOnly, Model, value);
        }

        [RequiredRule]
        public bool MatchCustomerByName
        {
            get => Model.MatchCustomerByName;
            set => SetProperty(() => MatchCustomerByName, () => Model.MatchCustomerByName, Model, value);
        }

        [RequiredRule]
        public bool MatchVendorByName
        {
            get => Model.MatchVendorByName;
            set => SetProperty(() => MatchVendorByName, () => Model.MatchVendorByName, Model, value);
        }

        [RequiredRule]
        public bool MatchItemByName
        {
            get => Model.MatchItemByName;
            set => SetProperty(() => MatchItemByName, () => Model.MatchItemByName, Model, value);
        }

        [RequiredRule]
        public bool MatchOMSCustomerByName
        {
            get => Model.MatchOMSCustomerByName;
            set => SetProperty(() => MatchOMSCustomerByName, () => Model.MatchOMSCustomerByName, Model, value);
        }

        [RequiredRule]
        public bool MatchOMSVendorByName
        {
            get => Model.MatchOMSVendorByName;
            set => SetProperty(() => MatchOMSVendorByName, () => Model.MatchOMSVendorByName, Model, value);
        }

        [RequiredRule]
        public bool MatchOMSItemByName
        {
            get => Model.MatchOMSItemByName;
            set => SetProperty(() => MatchOMSItemByName, () => Model.MatchOMSItemByName, Model, value);
        }

        [RequiredRule]
        public bool SyncByReplaceSyncItemId
        {
            get => Model.SyncByReplaceSyncItemId;
            set => SetProperty(() => SyncByReplaceSyncItemId, () => Model.SyncByReplaceSyncItemId, Model, value);
        }

        [RequiredRule]
        public bool SyncTypeAddOnly
        {
            get => Model.SyncTypeAddOnly;
            set => SetProperty(() => SyncTypeAddOnly, () => Model.SyncTypeAddOnly, Model, value);
        }

        [RequiredRule]
        public bool CustomerQbToRemoteOnly
        {
            get => Model.CustomerQbToRemoteOnly;
            set => SetProperty(() => CustomerQbToRemoteOnly, () => Model.CustomerQbToRemoteOnly, Model, value);
        }

        [RequiredRule]
        public bool VendorRemoteToQbOnly
        {
            get => Model.VendorRemoteToQbOnly;
            set => SetProperty(() => VendorRemoteToQbOnly, () => Model.VendorRemoteToQbOnly, Model, value);
        }

        [RequiredRule]
        public bool SyncByOrderDate
        {
            get => Model.SyncByOrderDate;
            set => SetProperty(() => SyncByOrderDate, () => Model.SyncByOrderDate, Model, value);
        }

        /// <summary>
        /// These dates have no RequiredRule, so null values are allowed to reach the view.
        /// </summary>
        public DateTime? SyncFrom => Model.SyncFrom;

        /// <summary>
        /// The date window and per-document start dates have no setters, so the view can only
        /// display them.
        /// </summary>
        public DateTime? SyncTo => Model.SyncTo;

        public DateTime? SalesOrderSyncFrom => Model.SalesOrderSyncFrom;

        public DateTime? SalesReceiptSyncFrom => Model.SalesReceiptSyncFrom;

        public DateTime? PurchaseOrderSyncFrom => Model.PurchaseOrderSyncFrom;

        /// <summary>
        /// The email and SMTP values are also getter-only projections of Model, so they reach Save
        /// exactly as they were loaded.
        /// </summary>
        public string ManagerEmail => Model.ManagerEmail;

        public string OutboundEmail => Model.OutboundEmail;

        public string SmtpServer => Model.SmtpServer;

        public string SmtpUsername => Model.SmtpUsername;

        public string SmtpPassword => Model.SmtpPassword;

        /// <summary>
        /// Returned as the raw integer from the DTO, with no range check here.
        /// </summary>
        public int SmtpPort => Model.SmtpPort;

        public bool SmtpUseSsl => Model.SmtpUseSsl;

        public string UomMissingEmailSubject => Model.UomMissingEmailSubject;

        public string FeatureNotEnabledEmailSubject => Model.FeatureNotEnabledEmailSubject;

        public string QbSyncFreezesEmailSubject => Model.QbSyncFreezesEmailSubject;

        public string MainExceptionEmailSubject => Model.MainExceptionEmailSubject;

        public string UomMissingEmailTemplate => Model.UomMissingEmailTemplate;

        public string FeatureNotEnabledEmailTemplate => Model.FeatureNotEnabledEmailTemplate;

        public string QbSyncFreezesEmailTemplate => Model.QbSyncFreezesEmailTemplate;
        
        public string MainExceptionEmailTemplate => Model.MainExceptionEmailTemplate;

        /// <summary>
        /// Returned as loaded, with no unit conversion. BalancerInterval and UpdateCheckInterval do
        /// convert their values.
        /// </summary>
        public int MinSyncIntervalInHours => Model.MinSyncIntervalInHours;

        public int MaxConsecutiveFailuresBeforeDown => Model.MaxConsecutiveFailuresBeforeDown;

        public int MaxSessionsBeforeRecycle => Model.MaxSessionsBeforeRecycle;

        public int MaxSessionMgrAgeMinutes => Model.MaxSessionMgrAgeMinutes;

        /// <summary>
        /// TimeSpan.TotalMinutes is the whole interval in minutes. A 90-minute interval
        /// reads as 90 here.
        /// </summary>
        public int BalancerInterval => (int)Model.BalancerInterval.TotalMinutes;

        /// <summary>
        /// Passed through unchanged from Model.
        /// </summary>
        public int PaymentConsistencyLimit => Model.PaymentConsistencyLimit;

        public int QBReportNeedResyncLatencyInMinutes => Model.QBReportNeedResyncLatencyInMinutes;

        public bool AllowCustomerShipAddressesSyncQbToRemote => Model.AllowCustomerShipAddressesSyncQbToRemote;

        /// <summary>
        /// The cast to int truncates any fractional minutes. An interval of 2.5 hours gives 150,
        /// and 90.5 minutes gives 90.
        /// </summary>
        public int UpdateCheckInterval => (int)Model.UpdateCheckInterval.TotalMinutes;

        /// <summary>
        /// Exposes Model.PriorityType under a different name, and it can only be read.
        /// </summary>
        public SyncerPriorityType PriorityTypeSelected => Model.PriorityType;
        
        /// <summary>
        /// Uses the same write-through setter as the flags above, though it sits after the
        /// read-only block.
        /// </summary>
        [RequiredRule]
        public bool QBSyncBlockAfterReconcile
        {
            get => Model.QBSyncBlockAfterReconcile;
            set => SetProperty(() => QBSyncBlockAfterReconcile, () => Model.QBSyncBlockAfterReconcile, Model, value);
        }

        #endregion

        #region Banking

        /// <summary>
        /// The setter raises a change notification, so swapping in a new collection after a fresh
        /// search rebinds the list.
        /// </summary>
        public ObservableRangeCollection<ChartOfAccountShortInfoDto> ChartOfAccounts { get => _chartOfAccounts; set => SetProperty(() => ChartOfAccounts, ref _chartOfAccounts, value); }

        #endregion
        #endregion

        #region Commands

        /// <summary>
        /// Closes the active window without saving and always reports success.
        /// </summary>
        public override AsyncDelegateCommand<BaseChildControl> CancelCommand => GetAsyncCommand(() => CancelCommand, Cancel);

        /// <summary>
        /// Bound through CancelCommand. It never calls SaveModelAsync, so any edits already written
        /// into Model are not sent to the service.
        /// </summary>
        protected async Task<bool> Cancel(BaseChildControl window)
        {
            // The window has finished closing before the command reports its result.
            await NavigationManager.CloseActiveWindow();
            
            return true;
        }
        
        /// <summary>
        /// Synchronous command: Show is called with a fixed identifier and business object type
        /// each time it runs.
        /// </summary>
        public DelegateCommand ShowLogsCommand => GetCommand(() => ShowLogsCommand, () =>
        {
            // The Id and BusinessObjectType passed here select which log set the panel opens.
            TransactionLogsDetailedPanel.Show(new NameDto { Id = 118, BusinessObjectType = BusinessObject.SyncLogs});
        });
        
        /// <summary>
        /// Set in the constructor, which also initializes it, before ShowLogsCommand can use it.
        /// </summary>
        public TransactionLogsDetailedPanelViewModel TransactionLogsDetailedPanel { get; set; }

        /// <summary>
        /// GetAsyncCommand ties this command to SearchChartOfAccounts, so the view runs the search
        /// by passing a SearchFilterModel.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchChartOfAccountsCommand => GetAsyncCommand(
            () => SearchChartOfAccountsCommand, SearchChartOfAccounts);
        
        /// <summary>
        /// Paged search that excludes inactive accounts. Skip == 0 starts a fresh list and drops
        /// earlier results, and any later page appends to it. The return value is true only when
        /// this page returned rows, so an empty page tells the caller to stop paging.
        /// </summary>
        private async Task<bool> SearchChartOfAccounts(SearchFilterModel filter)
        {
            // The filter, with its Skip value, goes to the service unchanged, and paging is left
            // to the server.
            var result = await _chartOfAccountService.SearchByName(filter: filter);
            
            // With a page size of 20, Skip 0 and 20 rows builds a new list of 20. Skip 20 and 5
            // rows grows it to 25. Skip 25 and 0 rows adds nothing and returns false.
            if (filter.Skip == 0)
                ChartOfAccounts =
                    new ObservableRangeCollection<ChartOfAccountShortInfoDto>(result);
            else
                ChartOfAccounts.AddRange(result);

            // Any counts only this page's rows, not the rows already in the list.
            return result.Any();
        }

        #endregion
    }
    
    /// <summary>
    /// Value and display-name pair for a price-level choice.
    /// </summary>
    public class SyncPriceLevelOption(SyncBetweenSystemsPriceLevelType value, string name)
    {
        /// <summary>
        /// Get-only, so the value is fixed by the constructor argument.
        /// </summary>
        public SyncBetweenSystemsPriceLevelType Value { get; } = value;

        /// <summary>
        /// The display text, also set once from the constructor argument.
        /// </summary>
        public string Name { get; } = name;
    }
}
