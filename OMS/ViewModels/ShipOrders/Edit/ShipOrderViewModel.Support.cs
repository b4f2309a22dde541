using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.DocumentTags;
using OMS.Domain.Models.Pallet;
using OMS.Domain.Models.ShipOrders;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Core.Base;

namespace OMS.ViewModels.ShipOrders.Edit
{
    public partial class ShipOrderViewModel : EditWithCustomDataViewModel<ShipOrderModel>
    {
        private readonly Dispatcher _dispatcher = Application.Current?.Dispatcher ?? Dispatcher.CurrentDispatcher;

        #region Tag and attention

        /// <summary>
        /// Acts only when the value changes. While _suppressTagAssign is set the tag goes straight
        /// into Model; otherwise the choice is confirmed through ConfirmTagSelectionViaDialog, which
        /// gets the previous tag to put back.
        /// </summary>
        public DocumentTagDto SelectedTag
        {
            get => _selectedTag;
            set
            {
                var previous = _selectedTag;
                if (Equals(previous, value))
                {
                    return;
                }

                _selectedTag = value;
                OnPropertyChanged(nameof(SelectedTag));

                if (_suppressTagAssign)
                {
                    Model.TagId = value?.Id;
                    Model.TagName = value?.Name;
                    Model.TagColor = value?.Color;
                }
                else
                {
                    ConfirmTagSelectionViaDialog(value, previous).Forget();
                }
            }
        }

        /// <summary>
        /// Works like SelectedTag for the order's attention-needed reason.
        /// </summary>
        public AttentionNeededReasonListItemDto SelectedAttentionNeededReason
        {
            get => _selectedAttentionNeededReason;
            set
            {
                var previous = _selectedAttentionNeededReason;
                if (Equals(previous, value))
                {
                    return;
                }

                _selectedAttentionNeededReason = value;
                OnPropertyChanged(nameof(SelectedAttentionNeededReason));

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

        public long? AttentionNeededReasonId => Model?.AttentionNeededReasonId;

        public string AttentionNeededReasonName => Model?.AttentionNeededReasonName;

        public string AttentionNeededReasonDescription => Model?.AttentionNeededReasonDescription;

        /// <summary>
        /// An id alone, without a name, is not treated as a reason.
        /// </summary>
        public bool HasAttentionNeededReason => Model?.AttentionNeededReasonId != null && !string.IsNullOrEmpty(Model.AttentionNeededReasonName);

        /// <summary>
        /// The order's own reason counts once, plus each flagged line.
        /// </summary>
        public int AttentionEntriesCount => (HasAttentionNeededReason ? 1 : 0) + (ShipOrderItems?.Count(x => !x.IsEmptyItem && x.HasAttentionNeeded) ?? 0);

        /// <summary>
        /// Asks the user to confirm an attention or tag change; true when the confirm button is
        /// chosen.
        /// </summary>
        private async Task<bool> ShowAttentionConfirmDialog(string title, string message, string confirmText)
        {
            var result = await _messageDialog.ShowConfirmation(message, title, (int)MessageBoxButton.OKCancel, confirmText, OMS.Resources.Dictionary.m_Cancel);
            return result == MessageBoxResult.OK;
        }

        /// <summary>
        /// Assigns the catalog tag to the saved order through the tag dialog; a cancelled dialog puts
        /// the previous tag back in the picker.
        /// </summary>
        private async Task ApplyCatalogTagToShipOrder(DocumentTagDto tag)
        {
            if (Model.Id == null)
            {
                RevertTagSelection(tag);
                return;
            }

            var previous = Model.TagId.HasValue
                ? new DocumentTagDto { Id = Model.TagId, Name = Model.TagName, Color = Model.TagColor, BusinessObjectType = BusinessObjectType.ShipOrder }
                : null;

            await _tagAttentionController.ConfirmTagSelectionViaDialog(
                BusinessObjectType.ShipOrder,
                Model.Id.Value,
                Model.Number,
                tag,
                () =>
                {
                    RevertTagSelection(previous);
                    return Task.CompletedTask;
                },
                (id, name, color) =>
                {
                    Model.TagId = id;
                    Model.TagName = name;
                    Model.TagColor = color;
                },
                () => _tagAttentionController.NotifyModelChanged(OMS.Utils.Helpers.Messenger.EventMessageTypes.RefreshDropDownTagsOnParentView, Model.Id),
                Wait);
        }

        /// <summary>
        /// Sets the catalog reason on the saved order through the attention dialog; a cancelled
        /// dialog puts the previous reason back in the picker.
        /// </summary>
        private async Task ApplyCatalogAttentionNeededReasonToShipOrder(AttentionNeededReasonListItemDto reason)
        {
            if (Model.Id == null)
            {
                RevertAttentionNeededSelection(reason);
                return;
            }

            var previous = Model.AttentionNeededReasonId.HasValue
                ? new AttentionNeededReasonListItemDto { Id = Model.AttentionNeededReasonId, Name = Model.AttentionNeededReasonName, Description = Model.AttentionNeededReasonDescription, BusinessObjectType = BusinessObjectType.ShipOrder }
                : null;

            await _tagAttentionController.ConfirmAttentionNeededSelectionViaDialog(
                BusinessObjectType.ShipOrder,
                Model.Id.Value,
                reason,
                () =>
                {
                    RevertAttentionNeededSelection(previous);
                    return Task.CompletedTask;
                },
                (id, name, description) =>
                {
                    Model.AttentionNeededReasonId = id;
                    Model.AttentionNeededReasonName = name;
                    Model.AttentionNeededReasonDescription = description;
                    RaisePropertyChanged(() => AttentionNeededReasonId);
                    RaisePropertyChanged(() => AttentionNeededReasonName);
                    RaisePropertyChanged(() => AttentionNeededReasonDescription);
                    RaisePropertyChanged(() => HasAttentionNeededReason);
                    RaisePropertyChanged(() => AttentionEntriesCount);
                },
                () => _tagAttentionController.NotifyModelChanged(OMS.Utils.Helpers.Messenger.EventMessageTypes.RefreshDropDownTagsOnParentView, Model.Id),
                Wait);
        }

        /// <summary>
        /// Puts the tag back in the picker without assigning it again.
        /// </summary>
        private void RevertTagSelection(DocumentTagDto previous)
        {
            _suppressTagAssign = true;
            try
            {
                SelectedTag = previous;
            }
            finally
            {
                _suppressTagAssign = false;
            }
        }

        private void RevertAttentionNeededSelection(AttentionNeededReasonListItemDto previous)
        {
            _suppressAttentionNeededReasonAssign = true;
            try
            {
                SelectedAttentionNeededReason = previous;
            }
            finally
            {
                _suppressAttentionNeededReasonAssign = false;
            }
        }

        /// <summary>
        /// The order's attention entries for the attention dialog: the order's own reason first,
        /// then each flagged saved line, numbered by its place among the real lines.
        /// </summary>
        private List<AttentionNeededEntryModel> BuildAttentionEntries()
        {
            var lines = new List<AttentionNeededLineInput>();
            var lineNumber = 0;
            foreach (var item in (ShipOrderItems ?? new OMS.Utils.ObservableRangeCollection<ShipOrderItemViewModel>()).Where(x => !x.IsEmptyItem))
            {
                lineNumber++;
                if (!item.HasAttentionNeeded || item.Model?.Id == null)
                {
                    continue;
                }

                lines.Add(new AttentionNeededLineInput
                {
                    BillItemId = item.Model.Id.Value,
                    ReasonName = item.AttentionNeededReason?.Name,
                    ReasonDescription = item.AttentionNeededReason?.Description,
                    LineNumber = lineNumber,
                    ItemName = item.Item?.Name
                });
            }

            return AttentionNeededEntryBuilder.Build(
                HasAttentionNeededReason,
                Model.Id,
                Model.AttentionNeededReasonName,
                Model.AttentionNeededReasonDescription,
                Model.AttentionNeededCreatedDate,
                Model.AttentionNeededUserName,
                lines,
                BusinessObjectType.ShipOrder,
                BusinessObjectType.ShipOrderItem);
        }

        #endregion

        #region Lines

        /// <summary>
        /// The checked lines of the order.
        /// </summary>
        private IEnumerable<ShipOrderItemViewModel> SelectedShipOrderSafe => ShipOrderItems?.Where(x => x.Selected) ?? Enumerable.Empty<ShipOrderItemViewModel>();

        /// <summary>
        /// The order's id, 0 while it is not saved.
        /// </summary>
        private long ShipOrderIdSafe => Model?.Id ?? 0;

        /// <summary>
        /// Sets the line's ship quantity on each pallet given, in the order's pallet shipments.
        /// </summary>
        private void ApplyResolvingPallets(ShipOrderItemViewModel item, IList<ResolvePalletQtyModel> pallets)
        {
            if (item?.Model?.Id == null || pallets == null || PalletShipmentModel == null)
            {
                return;
            }

            var shipOrderItemId = item.Model.Id.Value;
            foreach (var pallet in pallets)
            {
                var current = PalletShipmentModel.GetPalletQty(shipOrderItemId, pallet.PalletId);
                if (pallet.ShipQty > current)
                {
                    PalletShipmentModel.Increase(shipOrderItemId, pallet.PalletId, pallet.ShipQty - current);
                }
                else if (pallet.ShipQty < current)
                {
                    PalletShipmentModel.Decrease(shipOrderItemId, pallet.PalletId, current - pallet.ShipQty);
                }
            }

            item.RaisePropertiesChanged();
        }

        #endregion
    }
}
