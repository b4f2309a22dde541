/*
 * Presents one pick-order line in a quick-view detail panel by exposing fields of the wrapped
 * PickOrderItemModel and deriving display values from them. Quantities are formatted with the unit
 * abbreviation. A line status is computed from the attention, not-found and quantity fields, and
 * the flag state is derived from that status. Attention reason flags, memo, user and date are
 * combined into badge and tooltip text. The owning panel is held only weakly, so the item does not
 * keep its parent alive.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using OMS.Domain.Models.OrderDescription;
using OMS.Domain.Models.PickOrder;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.PickOrder.Params;
using OMS.Models.Shared.ShipOrder;
using OMS.Models.Shared.User;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.PickOrder;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Utils.Helpers.Messenger;
using MireDex.Client.Utils;
using L = OMS.Resources.Dictionary;

namespace OMS.ViewModels.PickOrder.DetailPanels
{
    public class PickOrderQuickViewDetailedPanelItemViewModel : EditViewModel<PickOrderItemModel>
    {
        #region Private properties

        /// <summary>
        /// Weak wrapper around the owning panel; ParentViewModel reads its Target, so the getter
        /// returns null when no parent was set.
        /// </summary>
        private WeakReferenceEx<PickOrderQuickViewDetailedPanelViewModel> _parentViewModel;
        private int _lineNumber;

        #endregion

        #region Public properties

        public bool Selected
        {
            get;
            set;
        }

        public PickOrderQuickViewDetailedPanelViewModel ParentViewModel
        {
            get
            {
                return _parentViewModel?.Target;
            }
            set
            {
                _parentViewModel = new WeakReferenceEx<PickOrderQuickViewDetailedPanelViewModel>(value);
            }
        }

        public bool IsHeader => Model.SellingItem?.IsHeader ?? false;

        /// <summary>
        /// Falls back to an empty string rather than null when the area or its name does not
        /// resolve.
        /// </summary>
        public string Area => ((NameDto)Model.DynamicDictionaryArea)?.Name ?? string.Empty;

        public IList<NameDto> CustomerNames => Model.CustomerNames;

        /// <summary>
        /// Builds a new list on every read, keeping only the NameDto elements; null when the model
        /// has no ship orders.
        /// </summary>
        public IList<NameDto> ShipOrders => Model.ShipOrders?.OfType<NameDto>().ToList();

        /// <summary>
        /// Returns a fresh copy on each read, so changes to the returned list do not reach the
        /// model's collection; null when the source is null.
        /// </summary>
        public IList<ShipOrderRouteDto> Routes => Model.ShipOrdersWithRoute != null ? new List<ShipOrderRouteDto>(Model.ShipOrdersWithRoute) : null;
        
        public string ItemName => ((NameDto)Model.SellingItem)?.Name;

        public string ManufacturerPartNumber => Model.SellingItem?.ManufacturerPartNumber;

        /// <summary>
        /// Uses the first description of the Manual type, or null when there is none.
        /// </summary>
        public string Description => Model.Descriptions?.FirstOrDefault(x => x.DescriptionType == DefaultItemDescriptionType.Manual)?.Text;

        public string QtyFormatedString
        {
            get
            {
                // The "#,0.#####" format groups thousands and shows up to five decimals with
                // trailing zeros dropped, e.g. Qty 1234.5 with abbreviation EA gives "1,234.5
                // (EA)" and Qty 3 gives "3" (separators follow the current culture).
                return (string.IsNullOrEmpty(Model.UnitOfMeasure?.Abbreviation)) ? $"{Model.Qty:#,0.#####}" : $"{Model.Qty:#,0.#####} ({Model.UnitOfMeasure?.Abbreviation})";
            }
        }

        public string PickedQtyFormatedString
        {
            get
            {
                // Same format as QtyFormatedString; a null PickedQty formats as empty text,
                // leaving only " (EA)" when an abbreviation exists.
                return (string.IsNullOrEmpty(Model.UnitOfMeasure?.Abbreviation)) ? $"{Model.PickedQty:#,0.#####}" : $"{Model.PickedQty:#,0.#####} ({Model.UnitOfMeasure?.Abbreviation})";
            }
        }

        public decimal? QtyCasePack => Model.QtyCasePack;

        public decimal? CasePack => Model.CasePack;

        public IList<PickOrderItemPallet> Pallets => Model.Pallets;

        public ObservableCollection<UserListItemDto> Pickers => Model.Pickers;

        public IList<NameQtyDto> Lots => Model.Lots;

        public int LineNumber { get => _lineNumber; set => SetProperty(() => LineNumber, ref _lineNumber, value); }

        /// <summary>
        /// Prefers the selling item's own description and falls back to the manual line
        /// description.
        /// </summary>
        public string ItemDescription => Model?.SellingItem?.Description ?? Description;

        public bool NotFound => Model.NotFound;

        public bool AttentionNeeded => Model.AttentionNeeded;

        public bool FinishedPicking => Model.FinishedPicking;

        public bool Verified => Model.Verified;

        public decimal SuggestedToPickQty => Model.SuggestedToPickQty;

        public decimal AvailableQtyInStock => Model.AvailableQtyInStock;

        public decimal AllocatedQty => Model.AllocatedQty;

        /// <summary>
        /// Clamped at zero: stock 5 with 8 allocated gives 0, not -3.
        /// </summary>
        public decimal AvailableToAllocate => Math.Max(0, Model.AvailableQtyInStock - Model.AllocatedQty);

        #region Derived

        public string ShoStatusValue => Model.StatusValue;

        public string ShoStatusColor => Model.StatusColor;

        public decimal EffectiveProcessedQty => Model.PickedQty ?? 0m;

        /// <summary>
        /// Counts a line as done after any positive pick, even one below the suggested quantity.
        /// </summary>
        public bool IsPickerDone => Model.NotFound || Model.PickedQty.GetValueOrDefault() > 0m;

        /// <summary>
        /// The checks run in order of priority: attention first, then not found, then quantities. A
        /// line that is both not found and needs attention reports LineAttention.
        /// </summary>
        public PickOrderQuickViewLineStatus LineStatus
        {
            get
            {
                if (Model.AttentionNeeded)
                {
                    return PickOrderQuickViewLineStatus.LineAttention;
                }

                if (Model.NotFound)
                {
                    return PickOrderQuickViewLineStatus.NotAvailable;
                }

                // A null picked quantity is treated as nothing picked.
                decimal pickedQty = Model.PickedQty ?? 0;
                decimal suggestedQty = Model.SuggestedToPickQty;

                if (pickedQty <= 0m)
                {
                    return PickOrderQuickViewLineStatus.Pending;
                }

                // With no positive suggestion this check is skipped, so any positive pick
                // completes; suggested 10 and picked 4 gives IncompletePick, while picked 10 or 12
                // gives PickCompleted.
                if (suggestedQty > 0m && pickedQty < suggestedQty)
                {
                    return PickOrderQuickViewLineStatus.IncompletePick;
                }

                return PickOrderQuickViewLineStatus.PickCompleted;
            }
        }

        public bool IsFlagged
        {
            get
            {
                // Every status except Pending and PickCompleted counts as flagged.
                PickOrderQuickViewLineStatus status = LineStatus;

                return status == PickOrderQuickViewLineStatus.LineAttention
                       || status == PickOrderQuickViewLineStatus.NotAvailable
                       || status == PickOrderQuickViewLineStatus.IncompletePick;
            }
        }

        public string AttentionNeededReasonText
        {
            get
            {
                // The stored value is read as a flags enum, so several reasons can be set at once.
                var reason = (PickOrderItemAttentionNeededReason)Model.AttentionNeededReason;

                if (reason == PickOrderItemAttentionNeededReason.None)
                {
                    return string.Empty;
                }

                List<string> reasonParts = new List<string>();

                if (reason.HasFlag(PickOrderItemAttentionNeededReason.Damaged))
                {
                    reasonParts.Add(L.l_Damaged);
                }

                if (reason.HasFlag(PickOrderItemAttentionNeededReason.Substitute))
                {
                    reasonParts.Add(L.l_SubstituteReason);
                }

                if (reason.HasFlag(PickOrderItemAttentionNeededReason.Other))
                {
                    reasonParts.Add(L.l_OtherReason);
                }

                // E.g. Damaged plus Other joins the two localized labels with ", " and upper-cases
                // them with invariant rules; bits outside the three checked flags add no text.
                return string.Join(", ", reasonParts).ToUpperInvariant();
            }
        }

        public string AttentionTooltipText
        {
            get
            {
                if (!Model.AttentionNeeded)
                {
                    // Null rather than empty, so no tooltip text is produced for lines without
                    // attention.
                    return null;
                }

                StringBuilder sb = new StringBuilder();
                string reasonText = AttentionNeededReasonText;

                if (!string.IsNullOrEmpty(reasonText))
                {
                    sb.AppendLine(reasonText);
                }

                if (!string.IsNullOrEmpty(Model.AttentionNeededMemo))
                {
                    sb.AppendLine(Model.AttentionNeededMemo);
                }

                if (!string.IsNullOrEmpty(Model.AttentionNeededByUserName))
                {
                    // The "g" format gives a short date and time in the current culture.
                    string datePart = Model.AttentionNeededDate.HasValue
                                          ? $" — {Model.AttentionNeededDate.Value:g}"
                                          : string.Empty;
                    sb.Append(Model.AttentionNeededByUserName).Append(datePart);
                }

                // TrimEnd drops the trailing line break that AppendLine leaves when no user line
                // follows.
                return sb.ToString().TrimEnd();
            }
        }

        #endregion

        #endregion

        #region Constructors

        public PickOrderQuickViewDetailedPanelItemViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        #endregion
    }
}
