/*
 * Holds the bindable state behind the purchase order edit screen: item and expense counts and
 * totals, labels, select-all toggles, search text, cartons, and the order's tag and
 * attention-needed reason. Some properties keep their value in a private field, while others read
 * and write straight through to Model, and both kinds raise change notification through
 * SetProperty. A pick in the tag or attention-reason picker goes to the shared tag/attention
 * controller's dialog. When a suppress flag is set, the pick is instead written directly into
 * Model, which is how a cancelled dialog puts the picker back without opening another dialog.
 * Several setters start async work without awaiting it, through Forget.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.VisualStudio.Threading;
using MoreLinq.Extensions;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Currency;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Utils;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.LandedCost.DetailedPanels;
using OMS.ViewModels.Core.Modules;
using OMS.ViewModels.Core.OrderAllocation;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.ViewModels.Item.Warehouses.DetailedPanel;
using OMS.ViewModels.Orders.Currency;
using OMS.ViewModels.PurchaseOrder.Edit.Panels.LinkToClt;
using OMS.ViewModels.PurchaseOrder.Edit.RequestsList;
using OMS.ViewModels.PurchaseOrder.Edit.WarehousesList;
using OMS.ViewModels.SaleOrder.Edit.MarkerWizard;
using OMS.ViewModels.Vendor.DetailedPanels;
using OMS.ViewModels.Vendor.DetailedPanels.Interfaces;

namespace OMS.ViewModels.PurchaseOrder.Edit
{
    public partial class PurchaseOrderViewModel : BaseOrderWithCustomDataViewModel<PurchaseOrderModel, PurchaseOrderItemShortModel, PurchaseOrderItemViewModel>, IAddVendorItemsViewModel
    {

        public ObservableCollection<PurchaseOrderExpenseViewModel> Expenses
        {
            get => _expenses;
            set => SetProperty(ref _expenses, value);
        }

        public bool ItemsRadioButtonIsChecked
        {
            get => _itemsRadioButtonIsChecked;
            set => SetProperty(ref _itemsRadioButtonIsChecked, value);
        }

        public bool ExpensesRadioButtonIsChecked
        {
            get => _expensesRadioButtonIsChecked;
            set => SetProperty(ref _expensesRadioButtonIsChecked, value);
        }

        public long ItemsCount
        {
            get => _itemsCount;
            set => SetProperty(ref _itemsCount, value);
        }

        public long ExpensesCount
        {
            get => _expensesCount;
            set => SetProperty(ref _expensesCount, value);
        }

        public decimal ItemsTotal
        {
            get => Model.ItemsTotal;
            // The total lives on Model rather than in a field. This setter goes through Model and
            // raises notification under the ItemsTotal name, so the binding and the order stay in
            // step.
            set => SetProperty(() => ItemsTotal, () => Model.ItemsTotal, Model,
                value);
        }

        public decimal ExpensesTotal
        {
            get => Model.ExpensesTotal;
            set => SetProperty(() => ExpensesTotal, () => Model.ExpensesTotal, Model,
                value);
        }

        public ObservableCollection<LabelDto> Labels
        {
            get => _labels;
            set => SetProperty(ref _labels, value);
        }

        public List<LabelDto> SelectedLabels
        {
            // The getter hands out Model.Labels itself, so the view and the order share one list
            // instance.
            get => Model.Labels;
            set
            {
                // Only a real change, when SetProperty returns true, marks the order as changed
                // and reloads the labels. RefreshLabels is not awaited, so the setter returns
                // before the refresh finishes.
                if (SetProperty(() => SelectedLabels, () => Model.Labels, Model,
                        value))
                {
                    IsChanged = true;
                    RefreshLabels().Forget();
                }
            }
        }

        public bool AskAboutAutoSaveBeforeEmailAndPrintPurchaseOrder
        {
            get => _askAboutAutoSaveBeforeEmailAndPrintPurchaseOrder;
            set => SetProperty(ref _askAboutAutoSaveBeforeEmailAndPrintPurchaseOrder, value);
        }

        public bool CanViewItemAmountColumn
        {
            get => _canViewItemAmountColumn;
            set => SetProperty(ref _canViewItemAmountColumn, value);
        }

        public bool SelectAll
        {
            get => _selectAll;
            set
            {
                // The toggle reaches only rows whose IsEmptyItem is false. With 5 rows of which
                // one is empty, 4 get Selected set to the new value.
                if (SetProperty(ref _selectAll, value))
                    OrderItems.Where(x => !x.IsEmptyItem).ForEach(x => x.Selected = value);
            }
        }

        public bool SelectAllExpenses
        {
            get => _selectAllExpenses;
            set
            {
                // Expense rows are switched through SetSelection rather than a Selected property,
                // and rows marked IsEmptyItem are skipped here as well.
                if (SetProperty(ref _selectAllExpenses, value))
                    Expenses.Where(x => !x.IsEmptyItem).ForEach(x => x.SetSelection(value));
            }
        }

        public int AttentionEntriesCount
        {
            get
            {
                // The count is worked out on each read and never stored, so it has to be raised by
                // hand when its inputs change. With a header reason and 3 flagged lines it returns
                // 1 + 3 = 4; if OrderItems is null the lines add 0.
                var headerHasAttention = HasAttentionNeededReason ? 1 : 0;
                var lineItemsWithFlag = OrderItems?.Count(x => x.HasAttentionNeeded) ?? 0;
                return headerHasAttention + lineItemsWithFlag;
            }
        }

        public long? TagId
        {
            get => Model.TagId;
            set => SetProperty(() => TagId, () => Model.TagId, Model, value);
        }

        public string TagName
        {
            get => Model.TagName;
            set => SetProperty(() => TagName, () => Model.TagName, Model, value);
        }

        public string TagColor
        {
            get => Model.TagColor;
            set => SetProperty(() => TagColor, () => Model.TagColor, Model, value);
        }

        public string TagHighlightColor
        {
            get => Model.TagHighlightColor;
            set => SetProperty(() => TagHighlightColor, () => Model.TagHighlightColor, Model, value);
        }

        /// <summary>
        /// Both the id and a non-empty name are needed. When Model is null the &amp;&amp; stops
        /// before Model.TagName is read and the result is false.
        /// </summary>
        public bool HasTag => Model?.TagId != null && !string.IsNullOrEmpty(Model.TagName);

        public long? AttentionNeededReasonId
        {
            get => Model.AttentionNeededReasonId;
            set => SetProperty(() => AttentionNeededReasonId, () => Model.AttentionNeededReasonId, Model, value);
        }

        public string AttentionNeededReasonName
        {
            get => Model.AttentionNeededReasonName;
            set => SetProperty(() => AttentionNeededReasonName, () => Model.AttentionNeededReasonName, Model, value);
        }

        public string AttentionNeededReasonDescription
        {
            get => Model.AttentionNeededReasonDescription;
            set => SetProperty(() => AttentionNeededReasonDescription, () => Model.AttentionNeededReasonDescription, Model, value);
        }

        /// <summary>
        /// Follows the same rule as HasTag: a reason id with an empty name does not count as having
        /// a reason.
        /// </summary>
        public bool HasAttentionNeededReason => Model?.AttentionNeededReasonId != null && !string.IsNullOrEmpty(Model.AttentionNeededReasonName);

        public ObservableRangeCollection<DocumentTagDto> TagSuggestions
        {
            get => _tagSuggestions;
            set => SetProperty(ref _tagSuggestions, value);
        }

        public DocumentTagDto SelectedTag
        {
            get => _selectedTag;
            set
            {
                // The old pick is kept before SetProperty overwrites the field, so the dialog's
                // cancel path can restore it.
                var previous = _selectedTag;
                if (!SetProperty(ref _selectedTag, value)) return;
                // This branch runs while the value is being reverted from the dialog's cancel
                // callback. It copies the pick's id, name and color into Model with no dialog, so
                // the revert cannot open a second dialog.
                if (_suppressTagAssign)
                {
                    Model.TagId = value?.Id;
                    Model.TagName = value?.Name;
                    Model.TagColor = value?.Color;
                    RaisePropertyChanged(() => TagId);
                    RaisePropertyChanged(() => TagName);
                    RaisePropertyChanged(() => TagColor);
                    RaisePropertyChanged(() => HasTag);
                }
                else
                {
                    // The field already holds the new pick at this point, so the picker shows it
                    // while the dialog decides. The task is not awaited.
                    ConfirmTagSelectionViaDialog(value, previous).Forget();
                }
            }
        }

        public ObservableRangeCollection<AttentionNeededReasonListItemDto> AttentionNeededReasonSuggestions
        {
            get => _attentionNeededReasonSuggestions;
            set => SetProperty(ref _attentionNeededReasonSuggestions, value);
        }

        public AttentionNeededReasonListItemDto SelectedAttentionNeededReason
        {
            get => _selectedAttentionNeededReason;
            set
            {
                // The old pick is captured here for the same reason as in SelectedTag: the cancel
                // path uses it to put the picker back.
                var previous = _selectedAttentionNeededReason;
                if (!SetProperty(ref _selectedAttentionNeededReason, value)) return;
                // This branch writes the id, name and description straight into Model, but it does
                // not raise AttentionEntriesCount the way the dialog's apply callback does.
                if (_suppressAttentionNeededReasonAssign)
                {
                    Model.AttentionNeededReasonId = value?.Id;
                    Model.AttentionNeededReasonName = value?.Name;
                    Model.AttentionNeededReasonDescription = value?.Description;
                    RaisePropertyChanged(() => AttentionNeededReasonId);
                    RaisePropertyChanged(() => AttentionNeededReasonName);
                    RaisePropertyChanged(() => AttentionNeededReasonDescription);
                    RaisePropertyChanged(() => HasAttentionNeededReason);
                }
                else
                {
                    ConfirmAttentionNeededSelectionViaDialog(value, previous).Forget();
                }
            }
        }

        public string SearchQuery
        {
            get => _searchQuery;
            set
            {
                // Each change of the search text starts an unawaited RefreshView, so several
                // refreshes can be running at once while the user types.
                if (SetProperty(ref _searchQuery, value))
                {
                    RefreshView().Forget();
                }
            }
        }

        public bool UseCartons
        {
            get => _useCartons;
            set => SetProperty(ref _useCartons, value);
        }

        /// <summary>
        /// A tag picked in the header is saved for the order through the tag dialog; cancelling
        /// puts the previous tag back. On an order not yet saved nothing is done: the picker shows
        /// the pick, but the order's tag is not set and its save does not store it.
        /// </summary>
        private async System.Threading.Tasks.Task ConfirmTagSelectionViaDialog(DocumentTagDto picked, DocumentTagDto previous)
        {
            // An order without an Id is left as it is; no dialog opens and none of the callbacks
            // below run.
            if (Model?.Id == null) return;

            // The controller receives the object type, the order id, Number and the pick, then
            // three callbacks in this order: revert the picker, apply the chosen values to Model,
            // and broadcast the change. Wait is passed last.
            await _tagAttentionController.ConfirmTagSelectionViaDialog(
                OMS.Shared.Common.Enums.BusinessObjectType.PurchaseOrder,
                Model.Id.Value,
                Number,
                picked,
                () =>
                {
                    // The flag is raised first so that reassigning SelectedTag takes the
                    // direct-write branch and not this dialog again. The finally clears the flag
                    // even if the setter throws, so later picks still reach the dialog.
                    _suppressTagAssign = true;
                    try
                    {
                        // If previous equals the current pick, SetProperty reports no change and
                        // nothing is written.
                        SelectedTag = previous;
                    }
                    finally
                    {
                        _suppressTagAssign = false;
                    }

                    return System.Threading.Tasks.Task.CompletedTask;
                },
                (id, name, color) =>
                {
                    // The values written here come from the controller, not from picked.
                    // TagHighlightColor is not touched, and the notifications, HasTag among them,
                    // refresh the header bindings.
                    Model.TagId = id;
                    Model.TagName = name;
                    Model.TagColor = color;
                    RaisePropertyChanged(() => TagId);
                    RaisePropertyChanged(() => TagName);
                    RaisePropertyChanged(() => TagColor);
                    RaisePropertyChanged(() => HasTag);
                },
                () => Messenger.Send<long?>(OMS.Utils.Helpers.Messenger.EventMessageTypes.PurchaseOrderChanged, Model.Id),
                Wait);
        }

        /// <summary>
        /// Works like ConfirmTagSelectionViaDialog for the order-level attention reason.
        /// </summary>
        private async System.Threading.Tasks.Task ConfirmAttentionNeededSelectionViaDialog(
            AttentionNeededReasonListItemDto picked,
            AttentionNeededReasonListItemDto previous)
        {
            // As with tags, an order with no Id is skipped before any dialog or callback runs.
            if (Model?.Id == null) return;

            // Unlike the tag call, no order Number is passed to the controller here.
            await _tagAttentionController.ConfirmAttentionNeededSelectionViaDialog(
                OMS.Shared.Common.Enums.BusinessObjectType.PurchaseOrder,
                Model.Id.Value,
                picked,
                () =>
                {
                    // The suppress flag makes the reassignment below write straight into Model
                    // instead of opening the dialog again. The finally resets the flag on every
                    // path.
                    _suppressAttentionNeededReasonAssign = true;
                    try
                    {
                        SelectedAttentionNeededReason = previous;
                    }
                    finally
                    {
                        _suppressAttentionNeededReasonAssign = false;
                    }

                    return System.Threading.Tasks.Task.CompletedTask;
                },
                (id, name, description) =>
                {
                    // The reason's id, name and description are copied from the controller's
                    // arguments into Model.
                    Model.AttentionNeededReasonId = id;
                    Model.AttentionNeededReasonName = name;
                    Model.AttentionNeededReasonDescription = description;
                    RaisePropertyChanged(() => AttentionNeededReasonId);
                    RaisePropertyChanged(() => AttentionNeededReasonName);
                    RaisePropertyChanged(() => AttentionNeededReasonDescription);
                    RaisePropertyChanged(() => HasAttentionNeededReason);
                    // The header reason adds 0 or 1 to AttentionEntriesCount, so the count is
                    // raised explicitly after the reason changes.
                    RaisePropertyChanged(() => AttentionEntriesCount);
                },
                () => Messenger.Send<long?>(OMS.Utils.Helpers.Messenger.EventMessageTypes.PurchaseOrderChanged, Model.Id),
                Wait);
        }
    }
}
