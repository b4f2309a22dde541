/*
 * Backs a detail panel over a scan exception list: InitData copies the input model into the child
 * list view model, then loads a custom dictionary and refreshes the list. Save splits selected,
 * not yet completed rows by whether an item was chosen. Logs of rows with a chosen item go to
 * OutputItems, and those rows are marked completed. Logs of rows with nothing chosen go to
 * NotAddedItems. Closing checks OutputItems and the rows' HasChanges to decide whether to offer a
 * draft save first. RefreshOrder and DeleteLog only raise events for subscribers.
 */
using System.Windows;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Base.Events;
using OMS.Domain.Models;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.ScanLog;
using OMS.Models.Shared.ScanLogHistory;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ScanLog;
using OMS.Shared.Common.Weak;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Extensions;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Item.ScanLogHistory.DetailedPanels.Models;

namespace OMS.ViewModels.Item.ScanLogHistory.DetailedPanels
{
    public partial class ScanItemsDetailedPanelViewModel : DetailedPanelViewModel
    {
        private readonly MessageDialog _messageDialog;
        private readonly CustomDictionaryService _customDictionaryService;
        /// <summary>
        /// Set in InitData, and read through OrderType when deciding whether the custom dictionary
        /// applies.
        /// </summary>
        private BusinessObjectType _orderType;

        public ScanItemsDetailedPanelViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            MessageDialog messageDialog,
            CustomDictionaryService customDictionaryService,
            ScanExceptionListViewModel scanExceptionListViewModel) : base(validationManager, viewParams, navigationManager,
            messenger)
        {
            _messageDialog = messageDialog;
            _customDictionaryService = customDictionaryService;
            ScanExceptionListViewModel = scanExceptionListViewModel;

            OutputItems = new List<ScanExceptionDto>();
            NotAddedItems = new List<ScanExceptionDto>();
        }

        /// <summary>
        /// Raised by RefreshOrder with empty arguments; the panel reloads nothing itself.
        /// </summary>
        public FastSmartWeakEvent<EventHandler<EventArgs>> RefreshedOrder { get; } =
            new FastSmartWeakEvent<EventHandler<EventArgs>>();

        /// <summary>
        /// Carries the list given to DeleteLog, passed on as it is.
        /// </summary>
        public FastSmartWeakEvent<EventHandler<GenericEventArgs<IList<ScanExceptionDto>>>> Deleted { get; } =
            new FastSmartWeakEvent<EventHandler<GenericEventArgs<IList<ScanExceptionDto>>>>();

        public ScanExceptionListViewModel ScanExceptionListViewModel { get; private set; }

        /// <summary>
        /// A plain property that raises no change notification, which is why InitData raises it
        /// explicitly once the input is applied.
        /// </summary>
        public bool CanApply { get; set; }

        /// <summary>
        /// Filled by Save; ClosePanel takes an empty list to mean nothing has been applied yet.
        /// </summary>
        public IList<ScanExceptionDto> OutputItems { get; set; }

        public IList<ScanExceptionDto> NotAddedItems { get; set; }

        public long? WarehouseId { get; set; }

        public BusinessObjectType OrderType { get => _orderType; set => _orderType = value; }

        public void RefreshOrder()
        {
            RefreshedOrder?.Raise(this, EventArgs.Empty);
        }

        public void DeleteLog(IList<ScanExceptionDto> logs)
        {
            Deleted?.Raise(this, new GenericEventArgs<IList<ScanExceptionDto>>(logs));
        }

        /// <summary>
        /// Calls the base close directly, so it skips the unsaved-changes question in the
        /// ClosePanel override.
        /// </summary>
        public void Close()
        {
            base.ClosePanel();
        }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();
            // Set before Initialize so panel mode is already in effect while the child
            // initializes; the parent link is assigned only afterwards.
            ScanExceptionListViewModel.DetailedPanelMode = true;
            await ScanExceptionListViewModel.Initialize();
            ScanExceptionListViewModel.ParentViewModel = this;

            return true;
        }

        protected override async Task InitData(object param)
        {
            // Expects param to be a non-null ScanItemsInputModel, since its members are read
            // straight away.
            var inputParameter = param as ScanItemsInputModel;
            this.WarehouseId = inputParameter.WarehouseId;
            CanApply = inputParameter.CanApply;
            ScanExceptionListViewModel.ShowLooseQty = inputParameter.InventoryCountMode;

            // Items without an EntityId are dropped; for example, three items where one has no id
            // give two ids.
            ScanExceptionListViewModel.EntityIds = inputParameter.Items
                .Where(x => x.EntityId.HasValue)
                .Select(x => x.EntityId.Value)
                .ToArray();
            ScanExceptionListViewModel.EntityType = inputParameter.EntityType;
            ScanExceptionListViewModel.OrderId = inputParameter.OrderId;
            ScanExceptionListViewModel.OrderType = inputParameter.OrderType;
            // Must come before the check below, because OrderType reads this field.
            _orderType = inputParameter.OrderType;

            var customDictionary =
                await _customDictionaryService.LoadForEntityType(BusinessObjectType.ScanLogHistory);
            // True only when a dictionary was found and the order is a sale order; for any other
            // order type the flag stays false even if a dictionary exists.
            ScanExceptionListViewModel.HasCustomDictionary = customDictionary != null
                                                             && OrderType == BusinessObjectType.SaleOrder;
            ScanExceptionListViewModel.CustomDictionaryName = customDictionary?.Name;

            // Runs after every filter value above is set, so the load uses the new warehouse
            // input, ids, entity type and order.
            await ScanExceptionListViewModel.RefreshData();

            RaisePropertyChanged(() => CanApply);
            RaiseCanExecuteChanged();
        }

        protected override void ClearDataInternal()
        {
            // Emptying OutputItems makes a later ClosePanel treat the panel as not applied;
            // NotAddedItems is left as it is.
            OutputItems.Clear();
        }

        protected override async Task Save()
        {
            // Fresh lists replace those from any earlier save, so lists handed out before keep
            // their old contents.
            OutputItems = new List<ScanExceptionDto>();
            NotAddedItems = new List<ScanExceptionDto>();

            // Selected, not completed rows are split by whether an item was chosen; unselected and
            // completed rows appear in neither list.
            var result = ScanExceptionListViewModel.Items
                .Where(x => x.Selected && x.SelectedItem != null && x.Status != ScanLogExceptionStatus.Completed)
                .Select(x => x.Model)
                .ToList();

            var result2 = ScanExceptionListViewModel.Items
                .Where(x => x.Selected && x.SelectedItem == null && x.Status != ScanLogExceptionStatus.Completed)
                .Select(x => x.Model)
                .ToList();

            // Only models whose Item has an Id are marked completed; other models in result keep
            // their status and action type.
            foreach (var model in result.Where(x => x.Item?.Id != null))
            {
                model.Status = ScanLogExceptionStatus.Completed;
                model.ActionType = ScanLogActionType.AllSetSelectedItem;
            }

            // This filter is applied per log, so a log is output only if its own Item has an Id,
            // whatever its model's Item is.
            OutputItems.AddRange(result.SelectMany(x => x.Logs).Where(x => x.Item?.Id != null));
            // Every log of a selected row with no chosen item is taken, with no Id filter.
            NotAddedItems.AddRange(result2.SelectMany(x => x.Logs));

            await base.Save();
        }

        protected override bool CanSave()
        {
            // Uses the same condition as the first query in Save, so saving is enabled only when
            // at least one row would land there.
            return base.CanSave() && ScanExceptionListViewModel != null
                                  && ScanExceptionListViewModel.Items.Any(x => x.Selected && x.SelectedItem != null && x.Status != ScanLogExceptionStatus.Completed);
        }

        protected override void ClosePanel()
        {
            // Once something has been applied, the panel closes without asking.
            if (OutputItems.Count == 0)
            {
                if (ScanExceptionListViewModel != null)
                {
                    var hasChanges = ScanExceptionListViewModel.Items.Any(x => x.HasChanges);

                    if (hasChanges == false)
                    {
                        base.ClosePanel();

                        return;
                    }

                    // On Yes, SaveDraftBase is started and not awaited, so the panel closes while
                    // the draft save may still be running; on No, row changes are dropped.
                    var result = _messageDialog.Show(Resources.Dictionary.m_YouWantToSaveLogs, MessageType.Question,
                        MessageBoxButton.YesNo);
                    if (result == MessageBoxResult.Yes)
                    {
                        ScanExceptionListViewModel.SaveDraftBase().Forget();
                    }

                    base.ClosePanel();
                }
                else
                {
                    base.ClosePanel();
                }
            }
            else
            {
                base.ClosePanel();
            }
        }
    }
}
