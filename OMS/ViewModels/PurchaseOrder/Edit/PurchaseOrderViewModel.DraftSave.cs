/*
 * Loads the tasks linked to a purchase order and saves the order as a draft. LoadUserTasks fetches
 * tasks by the order's Id, wraps each in a UserTaskViewModel, replaces UserTasks and recounts open
 * and completed tasks. DraftSaveAsync maps its flags onto SaveDraftAsync. That method copies
 * custom data into Model, rebuilds and refilters the item collection, sends items and expenses to
 * the purchase order service, announces the save through Messenger, and can close the window. A
 * busy indicator turned on at the start is turned off in finally, so it clears even when saving
 * throws.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Data;
using DevExpress.Data;
using DevExpress.Mvvm.UI;
using Microsoft.Win32;
using OMS.Core.Base;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Navigation;
using OMS.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.CustomDictionary;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.PurchaseOrder.Edit.PaymentTerms;
using OMS.ViewModels.Vendor.DetailedPanels.Interfaces;
using OMS.View.Core;
using OMS.View.Core.Models;
using System.Threading.Tasks;
using System.Windows.Threading;
using OMS.Models.Shared.Dictionaries.Currency;
using OMS.Models.Shared.Vendor;
using OMS.Shared.Common.Models;
using OMS.Utils.Extensions;
using OMS.Resources;
using OMS.ViewModels.Managers;
using OMS.Models.Shared.Base;
using OMS.ViewModels.UnitOfMeasure;
using OMS.ViewModels.Reports;
using OMS.ViewModels.Vendor;
using OMS.Remote;
using OMS.Domain.Models.PurchaseOrders;
using System.Windows.Controls;
using Flurl.Http;
using Nest;
using OMS.Domain.Models.UserTask;
using OMS.Models.Shared.Enums.UserTask;
using Org.BouncyCastle.Bcpg;
using DevExpress.Mvvm;
using OMS.Models.Shared.Settings;
using OMS.ViewModels.Vendor.DetailedPanels;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using Org.BouncyCastle.Math.EC.Rfc8032;
using OMS.ViewModels.User;
using Exception = System.Exception;
using OMS.Core;
using Task = System.Threading.Tasks.Task;

namespace OMS.ViewModels.PurchaseOrder.Edit;

public partial class PurchaseOrderViewModel: BaseOrderWithCustomDataViewModel<
    PurchaseOrderModel, PurchaseOrderItemShortModel, PurchaseOrderItemViewModel>, IAddVendorItemsViewModel
{
    private async Task LoadUserTasks()
    {
        try
        {
            // Tasks are looked up by the order's Id under the PurchaseOrders entity type.
            var userTasksList = await _userTaskService.GetByItemId(Model.Id, UserTaskEntityType.PurchaseOrders);
            var userTasks = userTasksList.Select(utm => new UserTaskViewModel(utm)).ToList();
            // The whole collection is replaced through the property setter, so SetProperty raises
            // the change; the counts are then recomputed from the new list.
            UserTasks = new ObservableCollection<UserTaskViewModel>(userTasks);
            UpdateUserTasks();
        }
        catch (Exception e)
        {
            // Failures are shown in a dialog and swallowed, so UserTasks and both counts keep
            // their previous values.
            _messageDialog.Show(e);
        }
    }

    /// <summary>
    /// The tasks linked to this order, as LoadUserTasks last loaded them.
    /// </summary>
    public ObservableCollection<UserTaskViewModel> UserTasks
    {
        get => _userTasks;
        set => SetProperty(ref _userTasks, value);
    }

    /// <summary>
    /// Starts empty rather than null, so bindings see an empty list before the first load.
    /// </summary>
    private ObservableCollection<UserTaskViewModel> _userTasks = new();

    /// <summary>
    /// Brings the order's open and completed task counts in line with the loaded tasks.
    /// </summary>
    private void UpdateUserTasks()
    {
        // Any status other than Completed counts as open, so the two counts always add up to
        // UserTasks.Count; for example, three tasks with one Completed give 2 open and 1
        // completed.
        OpenUserTasksCount = UserTasks.Count(x => x.Status != UserTaskStatus.Completed);
        CompletedUserTasksCount = UserTasks.Count(x => x.Status == UserTaskStatus.Completed);
    }

    /// <summary>
    /// Entry point the callers use for the draft save: skipLoading and closeWindow go to
    /// SaveDraftAsync; isShowWaitPanel false also skips the busy indicator.
    /// </summary>
    private Task DraftSaveAsync(IBaseChildControl window = null, bool skipLoading = false, bool closeWindow = false, bool isShowWaitPanel = true)
        => SaveDraftAsync(skipLoading || !isShowWaitPanel, closeWindow, window);

    /// <summary>
    /// When skipLoading is true, neither Wait call runs; for example,
    /// DraftSaveAsync(isShowWaitPanel: false) arrives here with skipLoading true.
    /// </summary>
    private async Task SaveDraftAsync(bool skipLoading, bool closeWindow, IBaseChildControl window)
    {
        try
        {
            if (!skipLoading)
            {
                Wait(true);
            }

            // Settings are read first because they drive both the item filtering and
            // CheckAssignVendorItems.
            var companySettings = await _companySettingsProvider.Get();

            // If either source collection is null, the matching Model list becomes null.
            Model.CustomDictionaries = CustomDictionaries?.Select(x => x.Model).ToList();
            Model.CustomFields = CustomFields?.Select(x => x.Model).ToList();

            OrderItems = new ObservableRangeCollection<PurchaseOrderItemViewModel>(
                FilterOrderItems(OrderItems.ToList(), companySettings.MergePurchaseOrderRequestsToPurchaseOrder));
            // The default view is tied to the collection instance, so the new OrderItems needs its
            // view fetched and its filter set again before UpdateTotal runs.
            OrderItemsView = CollectionViewSource.GetDefaultView(OrderItems);
            OrderItemsView.Filter = FilterItems;
            ExpensesView = CollectionViewSource.GetDefaultView(Expenses);
            ExpensesView.Filter = FilterExpenses;
            UpdateTotal();

            var assignVendorItems = CheckAssignVendorItems(companySettings);
            var orderItems = GerOrderItems();
            var expenses = GetExpenses();

            // Items and expenses are gathered before this call but written into Model only after
            // it returns, so a throwing save leaves Model's lists unchanged and sends no messages.
            await _purchaseOrderService.SaveDraft(Model, orderItems, expenses, DraftPurchaseOrdersToMergeIds,
                HasProcessValidationErrors, assignVendorItems, Actions);

            IsView = true;
            Messenger.Send(EventMessageTypes.PurchaseOrderSaved, Model);
            Messenger.Send(EventMessageTypes.PurchaseOrderListRefresh, true);
            // The merge message is sent only when there are draft ids to merge; null or empty
            // arrays are skipped.
            if (DraftPurchaseOrdersToMergeIds != null && DraftPurchaseOrdersToMergeIds.Length != 0)
            {
                Messenger.Send(EventMessageTypes.DraftPurchaseOrdersMerged, DraftPurchaseOrdersToMergeIds);
            }

            Model.OrderItems = orderItems;
            Model.PurchaseOrderExpenses = expenses;

            if (closeWindow)
            {
                // A given window is closed directly; otherwise the owner of this view model is
                // closed. Both paths return Model as the result.
                if (window != null)
                {
                    _navigationExplorer.CloseWindow(window, new CloseParameter { Result = Model });
                }
                else
                {
                    _navigationExplorer.CloseOwnerByViewModel(this, new CloseParameter { Result = Model });
                }
            }
        }
        finally
        {
            // Mirrors the opening check, so Wait(false) only follows a Wait(true).
            if (!skipLoading)
            {
                Wait(false);
            }
        }
    }
}
