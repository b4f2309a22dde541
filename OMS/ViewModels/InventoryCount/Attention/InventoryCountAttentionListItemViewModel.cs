/*
 * Wraps one attention item for a list row, exposing its fields read-only and keeping a selection
 * flag. Every pass-through reads Model with null-propagation, so an empty row shows nulls and
 * Guid.Empty rather than failing. Setting Selected stores the flag, raises PropertyChanged, then
 * calls ChildSelectionChanged on the parent. SelectInternal does the first two steps without the
 * parent call. The parent is held through a WeakReferenceEx wrapper and read back via its Target.
 */
using MireDex.Client.Utils;

using OMS.Models.Shared.InventoryCount.Attention;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.InventoryCount.Attention {
    public class InventoryCountAttentionListItemViewModel : EditViewModel<InventoryCountAttentionItemDto>, ISelectableChildViewModel<InventoryCountAttentionViewModel>, ISelectableItemViewModel {

        /// <summary>
        /// Null until ParentViewModel is first set, so the getter returns null and Selected skips
        /// the parent call.
        /// </summary>
        private WeakReferenceEx<InventoryCountAttentionViewModel> _parentViewModel;
        private bool _selected;

        public InventoryCountAttentionListItemViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger) {
        }

        public InventoryCountAttentionViewModel ParentViewModel {
            get => _parentViewModel?.Target;
            // Each set replaces the wrapper, including when the value is null.
            set => _parentViewModel = new WeakReferenceEx<InventoryCountAttentionViewModel>(value);
        }

        public bool Selected {
            get => _selected;
            // Local state comes first, so Selected already returns the new value when
            // ChildSelectionChanged runs.
            set { SelectInternal(value); ParentViewModel?.ChildSelectionChanged(); }
        }

        /// <summary>
        /// Unlike the Selected setter, this never calls the parent, so code changing many rows at
        /// once avoids one ChildSelectionChanged per row.
        /// </summary>
        public void SelectInternal(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);
        }

        /// <summary>
        /// Guid.Empty while no model is loaded.
        /// </summary>
        public Guid Id { get => Model?.Id ?? Guid.Empty; }
        /// <summary>
        /// Still in the queue: needing attention or resolved, not yet counted or dismissed.
        /// </summary>
        public bool IsOutstanding => Model?.State is OMS.Shared.Common.Enums.InventoryCount.InventoryCountAttentionState.NeedsAttention
            or OMS.Shared.Common.Enums.InventoryCount.InventoryCountAttentionState.Resolved;
        /// <summary>
        /// These four text pass-throughs return null while Model is null.
        /// </summary>
        public string ItemNumber { get => Model?.ItemNumber; }
        public string ItemName { get => Model?.ItemName; }
        public string ResolvedLocationName { get => Model?.ResolvedLocationName; }
        public string DismissReasonText { get => Model?.DismissReasonText; }
        public DateTime? FirstSeenAt { get => Model?.FirstSeenAt; }
        public DateTime? LastSeenAt { get => Model?.LastSeenAt; }
    }
}
