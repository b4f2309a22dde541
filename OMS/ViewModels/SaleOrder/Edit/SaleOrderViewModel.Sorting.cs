/*
 * Handles part of the sale order editor: sorting the item grid, opening related windows (customer
 * list, item selector, note editor, web tasks, schedule panel), merging resolved item
 * configurations into the rows, syncing edited notes, adding expense rows, filling in item areas,
 * and exposing contract lock state. Sorting works on OrderItemsView's SortDescriptions, with
 * IsEmptyItem as the first key so empty rows stay last, while ClearSorting physically reorders
 * OrderItems instead. Notes go to the note dialog as copies made by Map, and MapNotes merges the
 * dialog's result back by InternalId. Contract lock values all derive from _contractLockState and
 * its Rights flags, and RefreshContractLockDifference recomputes the balance and raises the
 * dependent text and change-list properties.
 */
using DevExpress.Xpf.Grid;
using MireDex.Client.Commands;
using Microsoft.VisualStudio.Threading;
using MoreLinq;
using OMS.Domain;
using OMS.Domain.Base;
using OMS.Domain.Models;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.SaleOrders.Save;
using OMS.Domain.Models.Schedule;
using OMS.Measurements.Models.Navigation;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.SaleOrder.ContractLock;
using OMS.Navigation;
using OMS.Resources;
using OMS.Server.ApiResponse.Shared;
using OMS.Shared.Common.Constants;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.View.Core;
using OMS.View.Core.Models;
using OMS.ViewModels.CashRegister;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.Groups;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Payments;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.PurchaseOrder.Edit.Commands;
using OMS.ViewModels.SaleOrder.Base;
using OMS.ViewModels.SaleOrder.ContractLock;
using OMS.ViewModels.SaleOrder.ContractLock.Helpers;
using OMS.ViewModels.SaleOrder.ContractLock.Models;
using OMS.ViewModels.SaleOrder.Edit;
using OMS.ViewModels.SaleOrder.Edit.Commands.Init;
using OMS.ViewModels.SaleOrder.Edit.Commands.Models;
using OMS.ViewModels.SaleOrder.List;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo.Expenses;
using OMS.ViewModels.UnitOfMeasure;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Schedule.Common.Interfaces;

namespace OMS.ViewModels.SaleOrder.Edit;

public partial class SaleOrderViewModel : BaseOrderWithCustomDataViewModel<SaleOrderModel,
                                              SaleOrderItemModel,
                                              SaleOrderItemViewModel>,
                                          ICustomerPaymentBasedViewModel,
                                          ICanAttachFileViewModel,
                                          ISaleOrderViewModel,
                                          ICustomerHoldOrder,
                                          IContainsMarkerDetailedPanel,
                                          ISyncEntityViewModel,
                                          IIdModel,
                                          ICalculateOrderTotal,
                                          IInvoiceDetailedPanelParent,
                                          IAddFreightParentViewModel,
                                          IHandleEscOrder,
                                          IAskAndQuickSaveViewModel<SaleOrderModel>
{
    private void OpenCustomerTransactions()
    {
        // The customer's name and main phone go through ViewParams before the list is shown.
        // SelectedCustomer is dereferenced directly, so it must be set before this runs.
        ViewParams["OpenCustomerListName"] = SelectedCustomer.Name;
        ViewParams["OpenCustomerLisPhone"] = SelectedCustomer.MainPhone;
        _navigationExplorer.ShowCustomerList();
    }

    private void ClearSorting()
    {
        // Once the view's sort keys are dropped, the collection itself is reordered. OrderBy on
        // IsEmptyItem puts false before true and is stable, so [A, empty, B] becomes [A, B,
        // empty].
        OrderItemsView.SortDescriptions.Clear();

        SelectedOrderItem = null;
        var items = OrderItems
            .OrderBy(x => x.IsEmptyItem)
            .ToList();
        OrderItems.ReplaceRange(items);
        OrderItemsView.Refresh();
        // The backing field is written directly and the IsSorted change is raised by hand.
        _isSorted = false;
        RaisePropertyChanged(nameof(IsSorted), false, true);
    }

    private void SortItems(SortModel model)
    {
        // A null sort model is ignored.
        if (model == null)
        {
            return;
        }

        // Sorting is refused with a message while any group header row is in the list, and nothing
        // changes in that case.
        if (OrderItems.Any(x => x is IGroupHeaderItem))
        {
            _messageDialog.Show(Resources.Dictionary.m_CantSortWithGroupItems);
            return;
        }

        IsSorted = true;

        // IsEmptyItem ascending is the primary key so empty placeholder rows stay after real rows
        // in either direction. The user's column is added after it as the secondary key.
        OrderItemsView.SortDescriptions.Clear();
        SelectedOrderItem = null;
        OrderItemsView.SortDescriptions.Add(new SortDescription("IsEmptyItem", ListSortDirection.Ascending));
        // Any direction other than Ascending becomes Descending.
        var sortDescription = model.OrderDirection == OrderDirection.Ascending
                                  ? ListSortDirection.Ascending
                                  : ListSortDirection.Descending;

        // At most one of these distinct keys matches. An unknown key leaves only the IsEmptyItem
        // sort, but IsSorted is still true.
        if (model.OrderBy.Equals("LineNumberSort"))
        {
            OrderItemsView.SortDescriptions.Add(new SortDescription("RowOrderNumber", sortDescription));
        }

        if (model.OrderBy.Equals("ItemNameSort"))
        {
            OrderItemsView.SortDescriptions.Add(new SortDescription("ItemNameString", sortDescription));
        }

        if (model.OrderBy.Equals("DescriptionSort"))
        {
            OrderItemsView.SortDescriptions.Add(new SortDescription("Description", sortDescription));
        }

        if (model.OrderBy.Equals("QtySort"))
        {
            OrderItemsView.SortDescriptions.Add(new SortDescription("Ordered", sortDescription));
        }

        if (model.OrderBy.Equals("RateSort"))
        {
            OrderItemsView.SortDescriptions.Add(new SortDescription("Rate", sortDescription));
        }
    }

    public virtual async Task Schedule()
    {
        // Without a customer, an error notification is shown and nothing is loaded.
        if (SelectedCustomer == null)
        {
            _sendNotificationManager.Error(Resources.Dictionary.msg_selectCustomerFirst);
            return;
        }

        // Shipping is planned on the order's ship orders, so only a saved order has something to
        // schedule.
        if (Model?.Id == null)
        {
            return;
        }

        // Ship orders are loaded for this single order id and handed to the schedule panel.
        var shipOrders = await _shippingScheduleService.LoadBySaleOrderIds(new List<long> { Model.Id.Value });

        ScheduleOrderDetailedPanel.Show(shipOrders);
    }

    private void AfterApplyShippingDate()
    {
        // Stops silently while a truck type is required but not yet chosen.
        if (TruckType == null && RequireTruckType)
        {
            return;
        }

        // The shipping address and ShipmentDate must both validate before the editor switches to
        // the Detail tab.
        if (!ValidateShippingAddress() || Validate(() => ShipmentDate) == ValidationResult.Fail)
        {
            return;
        }

        SelectMenu(OrderEditTabMenu.Detail);
    }

    public bool IsOpenTasksWebPopupOpen
    {
        get => _isOpenTasksWebPopupOpen;
        set
        {
            // Notification is raised on every set, even when the value is unchanged.
            _isOpenTasksWebPopupOpen = value;
            RaisePropertyChanged(nameof(IsOpenTasksWebPopupOpen), false, true);
        }
    }

    private void OpenTaskInWeb(INameModel task)
    {
        // A null task or task id does nothing. Otherwise the popup is closed before the task opens
        // in the web portal.
        if (task?.Id == null)
        {
            return;
        }

        IsOpenTasksWebPopupOpen = false;
        _webPortalNavigationHelper.OpenUserTaskInWeb(task.Id.Value);
    }

    private async Task OpenItemSelector()
    {
        // The selector gets this order's id, the customer id (null when no customer is chosen) and
        // an empty item set list, with requirements skipped.
        ViewParams["InputParameter"] = new ItemSelectorNavigationModel(Id, SelectedCustomer?.Id, new List<ItemSetShortDto>())
                                       {
                                           SkipRequirements = true
                                       };
        var dialogResult = _navigationExplorer.ShowItemSelectorWindow();

        // Only a resolved configuration output leads to resolution. Any other dialog outcome
        // leaves the order untouched.
        if (dialogResult.HasOutputResult<ResolvedRequirementConfigurationSaveModel>())
        {
            var output = dialogResult.GetOutputResult<ResolvedRequirementConfigurationSaveModel>();
            await ResolveItemConfiguration(output);
        }
    }

    private async Task ResolveItemConfiguration(ResolvedRequirementConfigurationSaveModel dialogResult)
    {
        // The resolved configuration is applied to the order, which is then saved.
        await ResolvedRequirementConfiguration(dialogResult);
    }

    /// <summary>
    /// Merges result items into OrderItems. Items whose Id matches an existing row update that row
    /// in place, and the rest become new rows inserted after the last non-empty row.
    /// </summary>
    private async Task PostResolveItemConfiguration(IList<SaleOrderItemModel> resultItems)
    {
        if (resultItems.Any())
        {
            var lastOrderItem = OrderItems.LastOrDefault(x => x.IsEmptyItem == false);
            // -1 when there is no real row, so the later ++startIndex inserts at 0. Example: [A,
            // B, empty] gives startIndex 1, so new rows go in at index 2, before the empty row.
            int startIndex = lastOrderItem != null
                                 ? OrderItems.IndexOf(lastOrderItem)
                                 : -1;

            //Update all existing items first, to the new state.
            var existingItemIds = OrderItems
                                  .Where(x => x.Model.Id != null)
                                  .Select(x => x.Model.Id)
                                  .ToList();

            var existingItems = resultItems
                                .Where(x => existingItemIds.Contains(x.Id))
                                .ToList();

            // Each matched row takes the new model, is remapped, has its average cost revalidated
            // and its status updated, then raises all property changes.
            foreach (var item in existingItems)
            {
                var existingItem = OrderItems
                                   .FirstOrDefault(i => i.Model.Id == item.Id);
                if (existingItem != null)
                {
                    existingItem.Model = item;
                    existingItem.Map(item);
                    await existingItem.ValidateAvgCost();
                    existingItem.UpdateStatus(false);

                    existingItem.RaisePropertiesChanged();
                }
            }

            //Add any new items.

            var newItems = await _createSaleOrderItemViewModelsCommand.ExecuteAsync(new InitSaleOrderItemsCommandModel
                {
                    SaleOrder = this,
                    SaleOrderItems = resultItems
                                     .Except(existingItems)
                                     .OrderBy(x => x.Index)
                                     .ToList()
                });

            // New rows are built from the result items not matched by Id, ordered by Index, and
            // inserted as one block at the position worked out above.
            if (newItems != null && newItems.Count > 0)
            {
                OrderItems.InsertRange(newItems, ++startIndex);
            }
        }
    }

    public bool EditNote()
    {
        // Only OrderItemInternal and NoteCategoryItem notes go to the dialog, and as copies made
        // by Map, so the order's own notes change only when MapNotes applies the dialog's output.
        ViewParams["InputParameter"] = new NoteOrderEditNavigationModel
        {
            NoteModel = Notes.Where(c =>
                    c.NoteReferenceType == NoteReferenceType.OrderItemInternal
                                                                  || c.NoteReferenceType ==
                                                                  NoteReferenceType.NoteCategoryItem)
                .Select(c => Map(c))
                .ToArray(),
            BusinessObjectType = BusinessObjectType.SaleOrder,
            TagModel = new List<TagModel>().ToArray(),
            ShowDescriptions = true
        };

        var dialogResult = _navigationExplorer.ShowNoteOrderEditDialog();

        // Returns true only when the dialog confirms and returns an EditNoteModel. In every other
        // case the notes are untouched and the result is false.
        if (dialogResult.Result != null && dialogResult.Result.Value)
        {
            if (dialogResult.HasOutputResult<EditNoteModel>())
            {
                var output = dialogResult.GetOutputResult<EditNoteModel>();
                MapNotes(Notes, output.Notes);
                return dialogResult.Result.Value;
            }
        }

        return false;
    }

    private void MapNotes(IList<OrderNoteModel> targetOrderNoteModels,
                          IList<OrderNoteModel> sourceOrderNoteModels)
    {
        // A null source leaves the target list unchanged. Target notes of the two edited types
        // whose InternalId is missing from the source are removed. ToList materializes them before
        // any removal, so the list is not changed while it is being enumerated.
        if (sourceOrderNoteModels != null)
        {
            foreach (var targetOrderNoteModel in targetOrderNoteModels
                                                 .Where(targetOrderNoteModel =>
                                                                targetOrderNoteModel.NoteReferenceType ==
                                                                NoteReferenceType.OrderItemInternal || targetOrderNoteModel.NoteReferenceType ==
                                                                NoteReferenceType.NoteCategoryItem)
                                                 .ExceptBy(sourceOrderNoteModels, c => c.InternalId)
                                                 .ToList())
            {
                targetOrderNoteModels.Remove(targetOrderNoteModel);
            }

            foreach (var sourceOrderNoteModel in sourceOrderNoteModels)
            {
                var targetOrderNoteModel =
                    targetOrderNoteModels.FirstOrDefault(c => c.InternalId == sourceOrderNoteModel.InternalId);

                // A note with a matching InternalId is updated in place through Map.
                if (targetOrderNoteModel != null)
                {
                    Map(sourceOrderNoteModel, targetOrderNoteModel);
                }
                else
                {
                    // A new note's ToAll flag is expanded into the three audience flags, the note
                    // is marked Changed, and it is added through AddNote.
                    if (sourceOrderNoteModel.ToAll)
                    {
                        sourceOrderNoteModel.ToCustomer = sourceOrderNoteModel.ToVendor =
                            sourceOrderNoteModel.Internal = true;
                    }

                    sourceOrderNoteModel.Changed = true;
                    targetOrderNoteModels.AddNote(sourceOrderNoteModel);
                }
            }
        }
    }

    private OrderNoteModel Map(OrderNoteModel source, OrderNoteModel target = null)
    {
        // Changed is set only for an existing target whose text differs, and it is never cleared
        // here. This check must come before a null target is replaced.
        if (target != null && target.Text != source.Text)
        {
            target.Changed = true;
        }

        if (target == null)
        {
            target = new OrderNoteModel();
        }

        target.Id = source.Id;
        target.Text = source.Text;
        target.Index = source.Index;
        target.EntityId = source.EntityId;
        target.NeedAddToVendor = source.NeedAddToVendor;
        target.NoteReferenceType = source.NoteReferenceType;
        target.EntityType = source.EntityType;
        target.InternalId = source.InternalId;

        // Reverses the expansion done in MapNotes: when Internal, ToCustomer and ToVendor are all
        // true, the target gets ToAll true and all three false. Otherwise the three flags are
        // copied and ToAll is false.
        if (source.ToVendor && source.ToCustomer && source.Internal)
        {
            target.ToAll = true;
            target.Internal = target.ToCustomer = target.ToVendor = false;
        }
        else
        {
            target.Internal = source.Internal;
            target.ToCustomer = source.ToCustomer;
            target.ToVendor = source.ToVendor;
            target.ToAll = false;
        }

        return target;
    }

    public SaleOrderItemExpenseItemViewModel AddNewEmptyExpense(bool needAdd = true)
    {
        // The new expense is marked as the empty placeholder row. Initialize is started without
        // awaiting, so the row can be returned before it finishes. With needAdd false, the caller
        // gets the row but Expenses is not changed.
        var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<SaleOrderItemExpenseItemViewModel>();
        viewModel.ParentViewModel = this;
        viewModel.IsEmptyItem = true;
        viewModel.Initialize().Forget();

        if (needAdd)
        {
            Expenses.Add(viewModel);
        }

        return viewModel;
    }
    
    public void RecalculateAreas()
    {
        // Empty rows, group sub-items and group footers are skipped. Each remaining row without an
        // area takes the last area seen above it. Example: [X, none, Y, none] becomes [X, X, Y,
        // Y]. Rows before the first area receive null.
        var orderItems = OrderItems
            .Where(x => !x.IsEmptyItem && !(x is SaleOrderGroupSubItemViewModel) &&
                        !(x is SaleOrderGroupItemFooterViewModel)).ToList();

        // When any row is selected, only selected rows are filled. Unselected rows with an area
        // still feed lastSelectedArea.
        var selected = orderItems.Any(x => x.Selected);
        NameDescriptionDto lastSelectedArea = null;

        foreach (var orderItem in orderItems)
        {
            if (orderItem.SelectedArea != null)
            {
                lastSelectedArea = orderItem.SelectedArea;
            }
            else if (!selected || orderItem.Selected)
            {
                orderItem.SelectedArea = lastSelectedArea;
            }
        }
    }

    /// <summary>
    /// Both commands are created through GetAsyncCommand. The permissions command can run only
    /// while the order is locked and the user holds the RemoveLock right.
    /// </summary>
    public SimpleAsyncDelegateCommand ContractLockCommand => GetAsyncCommand(() => ContractLockCommand,
                                                                              OpenContractLockSurface,
                                                                              CanOpenContractLockSurface);

    public SimpleAsyncDelegateCommand ContractLockPermissionsCommand => GetAsyncCommand(() => ContractLockPermissionsCommand,
                                                                                        EditContractLockPermissions,
                                                                                        () => IsContractLocked && CanRemoveContractLock);

    public bool IsContractLocked { get => _isContractLocked; set => SetProperty(() => IsContractLocked, ref _isContractLocked, value); }

    public bool IsContractLockOutOfBalance
    {
        get => _isContractLockOutOfBalance;
        private set
        {
            _isContractLockOutOfBalance = value;
            // These private setters raise notification on every set, unchanged values included.
            RaisePropertyChanged(nameof(IsContractLockOutOfBalance), false, true);
        }
    }

    public bool HasContractLockChangesWithoutView
    {
        get => _hasContractLockChangesWithoutView;
        private set
        {
            _hasContractLockChangesWithoutView = value;
            RaisePropertyChanged(nameof(HasContractLockChangesWithoutView), false, true);
        }
    }

    public decimal ContractLockDifference
    {
        get => _contractLockDifference;
        private set
        {
            _contractLockDifference = value;
            RaisePropertyChanged(nameof(ContractLockDifference), false, true);
        }
    }

    /// <summary>
    /// Reads as 0 when no lock state is loaded, and the lock details read as null.
    /// </summary>
    public decimal ContractLockedTotal => _contractLockState?.LockedTotal ?? 0m;

    public string ContractLockedByUserName => _contractLockState?.Lock?.AppliedByUserName;

    public DateTime? ContractLockedOn => _contractLockState?.Lock?.LockedOn;

    public string ContractLockReason => _contractLockState?.Lock?.Reason;

    /// <summary>
    /// The toggle shows when lock state exists and either a lock can be enabled, or the order is
    /// locked and the user has the View right.
    /// </summary>
    public bool ShowContractLockToggle => _contractLockState != null &&
                                         (_contractLockState.CanEnable ||
                                           (IsContractLocked && _contractLockState.Rights.HasFlag(ContractLockRights.View)));

    public bool ShowEnableContractLockChip => !IsContractLocked && _contractLockState?.CanEnable == true;

    /// <summary>
    /// Requires both a lock and the View right. The Edit check below likewise applies only while
    /// locked.
    /// </summary>
    public bool CanViewContractLockDetails => IsContractLocked &&
                                             _contractLockState.Rights.HasFlag(ContractLockRights.View);

    public bool IsContractLockedWithoutEditRight => IsContractLocked &&
                                                   !_contractLockState.Rights.HasFlag(ContractLockRights.Edit);

    public bool CanRemoveContractLock => _contractLockState != null &&
                                        _contractLockState.Rights.HasFlag(ContractLockRights.RemoveLock);

    /// <summary>
    /// Reads mirror IsContractLocked, and writes go through SetContractLockToggle.
    /// </summary>
    public bool ContractLockToggle
    {
        get => IsContractLocked;
        set => SetContractLockToggle(value);
    }

    public void RefreshContractLockDifference()
    {
        // When unlocked, the difference is zeroed and the method returns early, without updating
        // HasContractLockChangesWithoutView or raising the text and change-list notifications.
        if (!IsContractLocked)
        {
            ContractLockDifference = 0m;
            IsContractLockOutOfBalance = false;
            return;
        }

        if (!CanViewContractLockDetails)
        {
            ContractLockDifference = 0m;
            IsContractLockOutOfBalance = false;
        }
        else
        {
            // Users with the View right get the helper's difference of Total against
            // ContractLockedTotal, and any nonzero result marks the order out of balance. Users
            // without it see a zero difference.
            ContractLockDifference = _contractLockBalanceHelper.CalculateDifference(Total, ContractLockedTotal);
            IsContractLockOutOfBalance = ContractLockDifference != 0m;
        }

        // True when the user cannot view details but the baseline and the current lines still
        // differ. ContractLockChangesForUser rebuilds its list on each read.
        HasContractLockChangesWithoutView = !CanViewContractLockDetails && ContractLockChangesForUser.Count > 0;

        RaisePropertyChanged(nameof(ContractLockDifferenceText), false, true);
        RaisePropertyChanged(nameof(ContractLockTooltip), false, true);
        RaisePropertyChanged(nameof(ContractLockChanges), false, true);
        RaisePropertyChanged(nameof(HasContractLockChanges), false, true);
    }

    public string ContractLockDifferenceText => _contractLockBalanceHelper.FormatDifference(ContractLockDifference);

    /// <summary>
    /// Users without the View right get an empty list, while ContractLockChangesForUser still
    /// reports the real changes.
    /// </summary>
    public IList<ContractLockLineChange> ContractLockChanges =>
        CanViewContractLockDetails
            ? ContractLockChangesForUser
            : new List<ContractLockLineChange>();

    /// <summary>
    /// Compares the baseline lines with a fresh snapshot on every read, and returns an empty list
    /// while the order is not locked.
    /// </summary>
    public IList<ContractLockLineChange> ContractLockChangesForUser =>
        IsContractLocked
            ? _contractLockChangesHelper.BuildChanges(_contractLockBaselineLines,
                                                      SnapshotContractLockLines())
            : new List<ContractLockLineChange>();


    public bool HasContractLockChanges => ContractLockChanges.Count > 0;
}
