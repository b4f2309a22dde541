/*
 * Keeps the ship order edit screen's tag and attention-reason selections and its filters in step
 * with the underlying model. PopulateInlineAssignmentSelections builds the selected tag and
 * selected reason from the model's stored id, name and display fields. Each selection is set while
 * its suppress flag is raised. The predicates below filter description text searches and split
 * item rows into booked and not-booked packing candidates. ApplyRemovedAttentionEntries clears the
 * bill-level or item-level reasons for removed entries, then notifies the view and a parent view.
 */
using System.ComponentModel;
using System.Linq.Expressions;
using OMS.Domain.Extensions;
using OMS.Domain.Models.Customer.ContactCards;
using OMS.Domain.Models.DocumentTags;
using OMS.Domain.Models.Invoice;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using OMS.Domain.Models.ShipOrders;
using OMS.Domain.Models.UserTask;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.Dictionaries.Pallet;
using OMS.Models.Shared.Invoice;
using OMS.Models.Shared.Packing;
using OMS.Models.Shared.Settings.FormBuilder.SimpleTypes;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.FreightPacking;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.CustomDictionary;
using OMS.View.Core.Helpers;
using OMS.ViewModels.ShipOrders.Edit.Dialogs;
using System.Windows.Threading;
using System.Windows;
using OMS.Core.Providers;
using OMS.Remote;
using OMS.ViewModels.Schedule;
using OMS.ViewModels.ShipOrders;
using OMS.Models.Shared.Pallet;
using OMS.Shared.Common.Extensions;
using OMS.Core.Base;
using Enum = System.Enum;
using DevExpress.Mvvm;

namespace OMS.ViewModels.ShipOrders.Edit
{
    public partial class ShipOrderViewModel : EditWithCustomDataViewModel<ShipOrderModel>, IOrderViewModel
    {
        public void PopulateInlineAssignmentSelections()
        {
            // The flag is raised only for this assignment; the finally block clears it even if the
            // property setter throws.
            _suppressTagAssign = true;
            try
            {
                // A DTO is rebuilt from the model's flat tag fields; with no TagId the selection
                // becomes null instead of an empty tag.
                SelectedTag = Model.TagId.HasValue
                    ? new DocumentTagDto
                    {
                        Id = Model.TagId,
                        Name = Model.TagName,
                        Color = Model.TagColor,
                        BusinessObjectType = BusinessObjectType.ShipOrder,
                    }
                    : null;
            }
            finally
            {
                _suppressTagAssign = false;
            }

            _suppressAttentionNeededReasonAssign = true;
            try
            {
                SelectedAttentionNeededReason = Model.AttentionNeededReasonId.HasValue
                    ? new AttentionNeededReasonListItemDto
                    {
                        Id = Model.AttentionNeededReasonId,
                        Name = Model.AttentionNeededReasonName,
                        Description = Model.AttentionNeededReasonDescription,
                        BusinessObjectType = BusinessObjectType.ShipOrder,
                    }
                    : null;
            }
            finally
            {
                _suppressAttentionNeededReasonAssign = false;
            }
        }
        /// <summary>
        /// Matching is case-insensitive by upper-casing both sides with invariant culture; null or
        /// empty description text never matches.
        /// </summary>
        private bool MatchesSearchQuery(OrderDescriptionModel x) => !string.IsNullOrEmpty(x.Text) && x.Text.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant());
        private bool MatchesSearchExpenseQuery(OrderDescriptionModel x) => !string.IsNullOrEmpty(x.Text) && x.Text.ToUpperInvariant().Contains(SearchExpenseQuery.ToUpperInvariant());

        /// <summary>
        /// An item qualifies only if it is not an empty row, not a group row, and has Book status.
        /// A non-header service item is also excluded unless
        /// ShowServiceItemOnPackingSlipPdfAndFreight is on. For example, a booked non-header
        /// service line counts only when that setting is true.
        /// </summary>
        private bool IsBookedPackingItem(ShipOrderItemViewModel x) =>
            !x.IsEmptyItem && (ShowServiceItemOnPackingSlipPdfAndFreight || !x.Model.ItemType.IsServiceType() || x.Model.IsHeader)
            && x.Model.Status == ShipOrderItemStatus.Book && x is not ShipOrderGroupItemViewModel;
        
        /// <summary>
        /// Uses the same rules as IsBookedPackingItem with the status test inverted, so together
        /// they split eligible rows by booking state.
        /// </summary>
        private bool IsNotBookedPackingItem(ShipOrderItemViewModel x) =>
            !x.IsEmptyItem && (ShowServiceItemOnPackingSlipPdfAndFreight || !x.Model.ItemType.IsServiceType() || x.Model.IsHeader)
            && x.Model.Status != ShipOrderItemStatus.Book && x is not ShipOrderGroupItemViewModel;

        /// <summary>
        /// Returns true when no packing item refers to this item's model id, including when
        /// PackingItems is empty.
        /// </summary>
        private bool IsNotInPackingItems(ShipOrderItemViewModel item) => PackingItems.All(x => x.OrderItemId != item.Model.Id);
        
        private void ApplyRemovedAttentionEntries(IList<AttentionNeededEntryModel> removed)
        {
            foreach (var entry in removed)
            {
                // A whole-bill entry clears the order-level reason fields, while any other entry
                // targets one item row.
                if (entry.IsWholeBill)
                {
                    Model.AttentionNeededReasonId = null;
                    Model.AttentionNeededReasonName = null;
                    Model.AttentionNeededReasonDescription = null;
                    Model.AttentionNeededCreatedDate = null;
                    Model.AttentionNeededUserName = null;
                    // The selection is cleared under suppression, and the dependent properties are
                    // then raised by hand so bindings refresh.
                    _suppressAttentionNeededReasonAssign = true;
                    try { SelectedAttentionNeededReason = null;}
                    finally {_suppressAttentionNeededReasonAssign = false;}
                    RaisePropertyChanged(() => AttentionNeededReasonId);
                    RaisePropertyChanged(() => AttentionNeededReasonName);
                    RaisePropertyChanged(() => AttentionNeededReasonDescription);
                    RaisePropertyChanged(() => HasAttentionNeededReason);
                }
                else
                {
                    // Rows are matched by model id against the entry's EntityId; if no row
                    // matches, the entry is skipped silently.
                    var viewModel = ShipOrderItems.FirstOrDefault(x => x.Model?.Id == entry.EntityId);
                    if (viewModel != null)
                        viewModel.AttentionNeededReason = null;
                }
            }

            // These run once after the loop, even for an empty list, so the count and the parent
            // view's tag dropdown refresh together.
            RaisePropertyChanged(() => AttentionEntriesCount);
            Messenger.Send(EventMessageTypes.RefreshDropDownTagsOnParentView, Model.Id);
        }
    }
}
