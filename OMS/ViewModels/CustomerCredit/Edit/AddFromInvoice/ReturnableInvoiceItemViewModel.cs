/*
 * Wraps a returnable invoice item in a bindable row for picking what to return on a customer
 * credit. It exposes the item's fields with empty or zero defaults when there is no model. It
 * tracks whether the row is selected and the quantity entered, and checks that quantity against
 * the available amount. It also builds a cached text summary of a group header's children. The
 * parent panel is held weakly and supplies the quantity asked for in link mode.
 */
using MireDex.Client.Commands;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.CustomerCredit.InvoiceReturn;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.ViewModels.Core.Helpers;

namespace OMS.ViewModels.CustomerCredit.Edit.AddFromInvoice
{
    public class ReturnableInvoiceItemViewModel : NotificationObject<ReturnableInvoiceItemDto>, ISelectableItemViewModel
    {
        private string? _groupContentsSummary;

        private bool _selected;
        private decimal? _returnQty;
        private bool _isFocusRequested;

        /// <summary>
        /// Weak reference, so a row does not keep its parent panel alive; ParentViewModel returns
        /// null once the panel is gone.
        /// </summary>
        private WeakReferenceEx<AddFromInvoiceDetailedPanelViewModel> _parentViewModel;

        public AddFromInvoiceDetailedPanelViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<AddFromInvoiceDetailedPanelViewModel>(value);
        }

        public bool NotSelected => !Selected;

        public bool Selected
        {
            get => _selected;
            set => SetProperty(() => Selected, ref _selected, value);
        }

        public decimal? ReturnQty
        {
            get => _returnQty;
            set
            {
                // Raises IsValidQty only when the stored value actually changed, since validity
                // depends on the quantity.
                if (SetProperty(() => ReturnQty, ref _returnQty, value))
                {
                    RaisePropertyChanged(() => IsValidQty);
                }
            }
        }

        /// <summary>
        /// The quantity asked for in link mode: the quantity of the credit line being linked.
        /// </summary>
        public decimal? RequestedReturnQty => ParentViewModel?.LinkTargetQty;

        public bool IsValidQty
        {
            get
            {
                // Unselected rows are always valid; a selected row needs 0 < quantity ≤
                // AvailableQty, so with 3 available, 3 is valid while 0, 3.5 or an empty value is
                // not.
                if (Selected is false)
                {
                    return true;
                }
                return ReturnQty.HasValue
                    && ReturnQty.Value > decimal.Zero
                    && ReturnQty.Value <= Model.AvailableQty;
            }
        }

        public string GroupContentsSummary
        {
            get
            {
                // Built on first read and cached; a null result is stored as null, so it is
                // rebuilt on each read.
                return _groupContentsSummary ?? (_groupContentsSummary = BuildGroupContentsSummary());
            }
        }

        private string? BuildGroupContentsSummary()
        {
            if (IsGroupHeader && Model.ChildItems is not null && Model.ChildItems.Count > 0)
            {
                // For children A1 with OrderedInGroup 2 and B2 with none, the text is "2 item(s):
                // A1 (x2), B2 (x1)".
                return $"{Model.ChildItems.Count} item(s): {string.Join(", ", Model.ChildItems.Select(x => $"{x.ItemNumber} (x{x.OrderedInGroup ?? 1})"))}";
            }
            return null;
        }

        /// <summary>
        /// Without a model, numeric fields read as 0 and text fields as null.
        /// </summary>
        public long InvoiceItemId => Model?.InvoiceItemId ?? 0;
        public long? ItemId => Model?.ItemId;
        public string? ItemNumber => Model?.ItemNumber;
        public string? Description => Model?.Description;
        public decimal Rate => Model?.Rate ?? 0;
        public string? UnitOfMeasureName => Model?.UnitOfMeasureName;
        public decimal ShippedQty => Model?.ShippedQty ?? 0;
        public decimal PreviouslyReturnedQty => Model?.PreviouslyReturnedQty ?? 0;
        public decimal ApprovedReturnedQty => Model?.ApprovedReturnedQty ?? 0;
        public decimal PendingReturnQty => Model?.PendingReturnQty ?? 0;
        public decimal CurrentCreditQty => Model?.CurrentCreditQty ?? 0;
        public decimal AvailableQty => Model?.AvailableQty ?? 0;

        public bool IsSelectable
        {
            get
            {
                // False when there is no model or when Selectable is null or false.
                return Model?.Selectable == true;
            }
        }

        public string? DisabledReason
        {
            get
            {
                return Model?.NotSelectableReason;
            }
        }

        public bool IsGroupHeader => Model?.IsGroupHeader == true;
        public bool IsGroupChild => Model?.IsGroupChild == true;
        public bool IsFocusRequested => _isFocusRequested;
    }
}
