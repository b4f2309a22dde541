/*
 * Shows the change log of one record in a detail panel. InitData takes the record as a NameDto,
 * keeps it as the model and hands it to LoadLogsAsync. LoadLogs picks the service from the
 * record's BusinessObjectType and returns its task, and LoadLogsAsync swaps the result into Logs.
 * Clearing the panel empties Logs along with the base data. The four create and update properties
 * are not touched by loading at all.
 */
using MireDex.Client.Utils;
using OMS.Domain.Models.ActionLog;
using OMS.Models.Shared.Base;
using OMS.Remote.Services;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.PickOrder;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.TransactionPanel.DetailedPanels
{
    /// <summary>
    /// Panel with the change log of one record. Its callers show it with the
    /// record's Id (or BusinessObjectUId) and BusinessObjectType, and some fill the create and
    /// update fields from the loaded record. The log is read from the service of that record type.
    /// </summary>
    public class TransactionLogsDetailedPanelViewModel : DetailedPanelViewModel<NameDto>
    {
        /// <summary>
        /// One service per record type that has a log; each one is used by exactly one case in
        /// LoadLogs.
        /// </summary>
        private readonly ItemService _itemService;
        private readonly CustomerService _customerService;
        private readonly PickOrderService _pickOrderService;
        private readonly LtlSettingsService _ltlSettingsService;
        private readonly SettingsService _settingsService;
        private readonly SyncerSettingsService _syncerSettingsService;
        private readonly RecurringOrderService _recurringOrderService;

        /// <summary>
        /// The field is readonly, so every load refills this same instance, and a view bound to
        /// Logs never has to rebind.
        /// </summary>
        private readonly ObservableRangeCollection<ActionLogModel> _logs = new();

        public TransactionLogsDetailedPanelViewModel(IValidationManager validationManager, ViewParams viewParams,
            NavigationManager navigationManager, Messenger messenger, ItemService itemService,
            CustomerService customerService, PickOrderService pickOrderService, LtlSettingsService ltlSettingsService,
            SettingsService settingsService, SyncerSettingsService syncerSettingsService,
            RecurringOrderService recurringOrderService)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _itemService = itemService;
            _customerService = customerService;
            _pickOrderService = pickOrderService;
            _ltlSettingsService = ltlSettingsService;
            _settingsService = settingsService;
            _syncerSettingsService = syncerSettingsService;
            _recurringOrderService = recurringOrderService;
        }

        public ObservableRangeCollection<ActionLogModel> Logs => _logs;

        // The opener writes these after the panel is bound, so each raises its change.
        private DateTime? _createDate;
        private DateTime? _updateDate;
        private string _createdBy;
        private string _lastModifiedBy;

        public DateTime? CreateDate { get => _createDate; set { _createDate = value; RaisePropertyChanged(() => CreateDate); } }

        public DateTime? UpdateDate { get => _updateDate; set { _updateDate = value; RaisePropertyChanged(() => UpdateDate); } }

        public string CreatedBy { get => _createdBy; set { _createdBy = value; RaisePropertyChanged(() => CreatedBy); } }

        public string LastModifiedBy { get => _lastModifiedBy; set { _lastModifiedBy = value; RaisePropertyChanged(() => LastModifiedBy); } }

        protected override Task InitData(object param)
        {
            // Any other parameter leaves both the model and Logs as they were and completes at
            // once.
            if (param is not NameDto record) return Task.CompletedTask;

            Model = record;

            // The load task is returned rather than awaited, so whoever awaits InitData also waits
            // for the log entries.
            return LoadLogsAsync(record);
        }

        protected override void ClearDataInternal()
        {
            base.ClearDataInternal();
            // The base data is cleared first, then the log entries, so a cleared panel shows no
            // entries from the earlier record.
            Logs.Clear();
        }

        private async Task LoadLogsAsync(NameDto record)
        {
            var logs = await LoadLogs(record);

            // Logs is cleared only after the await, so the earlier entries stay visible until the
            // new ones arrive. A null result leaves Logs empty.
            Logs.Clear();
            if (logs != null)
            {
                Logs.AddRange(logs);
            }
        }

        /// <summary>
        /// A record type without a log service loads nothing.
        /// </summary>
        private Task<IList<ActionLogModel>> LoadLogs(NameDto record)
        {
            // A record without an Id asks for the logs of id 0. CompanySettings ignores the id,
            // and RecurringOrder uses BusinessObjectUId instead.
            var id = record.Id ?? 0;

            switch (record.BusinessObjectType)
            {
                case BusinessObjectType.Item:
                    return _itemService.LoadItemLogs(id);
                case BusinessObjectType.Customer:
                    return _customerService.LoadCustomerLogs(id);
                case BusinessObjectType.PickOrder:
                    return _pickOrderService.LoadPickOrderLogs(id);
                case BusinessObjectType.Carrier:
                    return _ltlSettingsService.LoadLtlSettingsLogs(id);
                case BusinessObjectType.CompanySettings:
                    return _settingsService.LoadLogs();
                case BusinessObjectType.SyncLogs:
                    return _syncerSettingsService.GetLogs(id);
                // A RecurringOrder without a BusinessObjectUId fails this guard and falls through
                // to default, so it loads nothing.
                case BusinessObjectType.RecurringOrder when record.BusinessObjectUId.HasValue:
                    return _recurringOrderService.LoadLogs(record.BusinessObjectUId.Value);
                default:
                    // This is a completed task holding null, which LoadLogsAsync treats as no
                    // entries.
                    return Task.FromResult<IList<ActionLogModel>>(null);
            }
        }
    }
}
