/*
 * Wraps one pick order list row model for data binding. Most properties read from and write to the
 * underlying PickOrderListModel, while a few values are derived. The parent list is held in a
 * WeakReferenceEx; assigning it captures the parent's form builder settings and recomputes cached
 * display strings, the backorder flag and the checker status, which nothing else here refreshes.
 * Pick progress quantity and percentage are computed on every read and depend on which tab the
 * parent has selected. Selection changes, the attention-needed commands and the progress and
 * customer updates either call back into the parent or raise notifications for derived values by
 * hand.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.PickOrder;
using OMS.Models.Shared.PickOrder.Enums;
using OMS.Shared.Common;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;

#endregion

namespace OMS.ViewModels.PickOrder.List
{
    public partial class PickOrderListItemViewModel : NotificationObject<PickOrderListModel>, IBaseListItemModel, IIdModel, ISelectableItemViewModel
    {
        /// <summary>
        /// Read back through Target; every use of ParentViewModel in this class null-checks it
        /// before calling the parent.
        /// </summary>
        private WeakReferenceEx<PickOrderListViewModel> _parentViewModel;
        /// <summary>
        /// Captured from the parent when ParentViewModel is assigned and read only by
        /// InitComputedProperties for the checker captions, so later changes on the parent are not
        /// seen until the parent is assigned again.
        /// </summary>
        private IPickOrderFormBuilderSettingsViewModel _pickOrderFormBuilderSettings;
        /// <summary>
        /// These six fields hold the results of InitComputedProperties behind read-only properties
        /// and are recomputed only when ParentViewModel is set, not when the matching model fields
        /// change.
        /// </summary>
        private string _shipOrderTypes;
        private string _shipOrderStatuses;
        private bool _hasBackorderedShipOrder;
        private bool _selected;
        private int _checkerDisplayStatusType;
        private string _checkerDisplayStatusText;

        public PickOrderListViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            // Assign this only after Model is populated: the setter recomputes the cached fields
            // from Model, so an empty model yields null type and status text, no backorder flag
            // and the Not Verified status.
            set
            {
                _parentViewModel = new WeakReferenceEx<PickOrderListViewModel>(value);
                _pickOrderFormBuilderSettings = value?.PickOrderFormBuilderSettings;
                InitComputedProperties();
            }
        }

        /// <summary>
        /// Set through SelectInternal; a tick re-checks the list's commands.
        /// </summary>
        public bool Selected { get => _selected; set { SelectInternal(value); ParentViewModel?.RaiseCanExecuteChanged(); } }
        /// <summary>
        /// The explicit interface member forwards writes to the public Selected, so selecting
        /// through the interface also re-checks the parent's commands.
        /// </summary>
        bool ISelectableItemViewModel.Selected { get => _selected; set => Selected = value; }

        public long? Id
        {
            // Unlike the other settable fields, Id writes straight to the model without going
            // through SetProperty.
            get => Model.Id;
            set => Model.Id = value;
        }

        public string Number
        {
            get => Model.Number;
            set =>
                SetProperty(
                    () => Number,
                    () => Model.Number,
                    Model,
                    value);
        }

        public DateTime? Date
        {
            get => Model.Date;
            set =>
                SetProperty(
                    () => Date,
                    () => Model.Date,
                    Model,
                    value);
        }

        public DateTime? ShipDate
        {
            get => Model.ShipDate;
            set =>
                SetProperty(
                    () => ShipDate,
                    () => Model.ShipDate,
                    Model,
                    value);
        }

        public string Store
        {
            // Exposed as Store but backed by the model's Warehouse field, in both the getter and
            // the setter.
            get => Model.Warehouse;
            set =>
                SetProperty(
                    () => Store,
                    () => Model.Warehouse,
                    Model,
                    value);
        }

        public string CustomerDisplayNames
        {
            get => Model.CustomerDisplayNames;
            set =>
                SetProperty(
                    () => CustomerDisplayNames,
                    () => Model.CustomerDisplayNames,
                    Model,
                    value);
        }

        public IList<OMS.Models.Shared.Base.NameDto> CustomerNames
        {
            get => Model.CustomerNames;
            set =>
                SetProperty(
                    () => CustomerNames,
                    () => Model.CustomerNames,
                    Model,
                    value);
        }

        public IList<OMS.Models.Shared.Base.NameDto> Pickers
        {
            get => Model.Pickers;
            set =>
                SetProperty(
                    () => Pickers,
                    () => Model.Pickers,
                    Model,
                    value);
        }

        public IList<OMS.Models.Shared.Base.NameDto> Checkers
        {
            get => Model.Checkers;
            set =>
                SetProperty(
                    () => Checkers,
                    () => Model.Checkers,
                    Model,
                    value);
        }

        public string Memo
        {
            get => Model.Memo;
            set =>
                SetProperty(
                    () => Memo,
                    () => Model.Memo,
                    Model,
                    value);
        }

        public IList<OMS.Models.Shared.Base.NameDto> Zones
        {
            get => Model.Zones;
            set =>
                SetProperty(
                    () => Zones,
                    () => Model.Zones,
                    Model,
                    value);
        }

        public IList<OMS.Models.Shared.Base.NameDescriptionDto> Brands
        {
            get => Model.Brands;
            set =>
                SetProperty(
                    () => Brands,
                    () => Model.Brands,
                    Model,
                    value);
        }

        public IList<OMS.Models.Shared.Base.NameDescriptionDto> Categories
        {
            get => Model.Categories;
            set =>
                SetProperty(
                    () => Categories,
                    () => Model.Categories,
                    Model,
                    value);
        }

        public bool IsFullyScanned
        {
            get => Model.IsFullyScanned;
            set =>
                SetProperty(
                    () => IsFullyScanned,
                    () => Model.IsFullyScanned,
                    Model,
                    value);
        }

        public bool Printed
        {
            get => Model.Printed;
            set =>
                SetProperty(
                    () => Printed,
                    () => Model.Printed,
                    Model,
                    value);
        }

        public bool AttentionNeeded
        {
            get => Model.AttentionNeeded;
            set =>
                SetProperty(
                    () => AttentionNeeded,
                    () => Model.AttentionNeeded,
                    Model,
                    value);
        }

        /// <summary>
        /// Read-only pass-through that reports false when there is no model.
        /// </summary>
        public bool HasLineAttentionNeeded => Model?.HasLineAttentionNeeded ?? false;

        /// <summary>
        /// True when either the order itself or any of its lines is flagged.
        /// </summary>
        public bool HasAnyAttentionNeeded => AttentionNeeded || HasLineAttentionNeeded;

        public string AttentionNeededMemo => Model?.AttentionNeededMemo;

        public string AttentionNeededByUserName
        {
            get => Model.AttentionNeededByUserName;
            set =>
                SetProperty(
                    () => AttentionNeededByUserName,
                    () => Model.AttentionNeededByUserName,
                    Model,
                    value);
        }

        public DateTime? AttentionNeededDate
        {
            get => Model.AttentionNeededDate;
            set =>
                SetProperty(
                    () => AttentionNeededDate,
                    () => Model.AttentionNeededDate,
                    Model,
                    value);
        }

        public string LineAttentionSummary => Model?.LineAttentionSummary;

        public IList<PickOrderItemAttentionLineModel> LineAttentionDetails => Model?.LineAttentionDetails;

        /// <summary>
        /// Falls back to None when there is no model.
        /// </summary>
        public PickOrderSubStatus SubStatus => Model?.SubStatus ?? PickOrderSubStatus.None;

        public PickOrderVerificationStatus VerificationStatus
        {
            get => Model.VerificationStatus;
            set =>
                SetProperty(
                    () => VerificationStatus,
                    () => Model.VerificationStatus,
                    Model,
                    value);
        }

        public bool IsSplitted => Model?.IsSplitted ?? false;

        /// <summary>
        /// Unlike the other flags here, this defaults to true, not false, when the model is
        /// missing.
        /// </summary>
        public bool IsQcRequired => Model?.IsQcRequired ?? true;

        public DateTime? ActualPickDate => Model?.ActualPickDate;

        /// <summary>
        /// Served from the cached field set in InitComputedProperties rather than read from the
        /// model on each access.
        /// </summary>
        public bool HasBackorderedShipOrder => _hasBackorderedShipOrder;

        public int CheckerDisplayStatusType => _checkerDisplayStatusType;

        public string CheckerDisplayStatusText => _checkerDisplayStatusText;

        public IList<OMS.Models.Shared.ShipOrder.ShipOrderFulfillmentModel> FulfillmentInfos
        {
            get => Model.FulfillmentInfos;
            set =>
                SetProperty(
                    () => FulfillmentInfos,
                    () => Model.FulfillmentInfos,
                    Model,
                    value);
        }

        public string ShipOrderTypes => _shipOrderTypes;
        public string ShipOrderStatuses => _shipOrderStatuses;

        /// <summary>
        /// This is the raw list on the model; the joined ShipOrderStatuses text comes from the same
        /// model field but is rebuilt only when ParentViewModel is set, so writing here does not
        /// update it.
        /// </summary>
        public IList<OMS.Shared.Common.Enums.ShipOrders.ShipOrderStatus> ShipOrderStatusList
        {
            get => Model.ShipOrderStatuses;
            set =>
                SetProperty(
                    () => ShipOrderStatusList,
                    () => Model.ShipOrderStatuses,
                    Model,
                    value);
        }

        public string CarrierName => Model?.CarrierName;

        /// <summary>
        /// The four counters below read as zero with no model, but their setters write through
        /// Model and need it present.
        /// </summary>
        public int TotalLineCount
        {
            get => Model?.TotalLineCount ?? 0;
            set =>
                SetProperty(
                    () => TotalLineCount,
                    () => Model.TotalLineCount,
                    Model,
                    value);
        }

        public int PickerPickedLineCount
        {
            get => Model?.PickerPickedLineCount ?? 0;
            set =>
                SetProperty(
                    () => PickerPickedLineCount,
                    () => Model.PickerPickedLineCount,
                    Model,
                    value);
        }

        public int CheckerVerifiedLineCount
        {
            get => Model?.CheckerVerifiedLineCount ?? 0;
            set =>
                SetProperty(
                    () => CheckerVerifiedLineCount,
                    () => Model.CheckerVerifiedLineCount,
                    Model,
                    value);
        }

        public decimal TotalCases
        {
            get => Model?.TotalCases ?? 0;
            set =>
                SetProperty(
                    () => TotalCases,
                    () => Model.TotalCases,
                    Model,
                    value);
        }

        /// <summary>
        /// False when there is no parent or no tab is selected, since a null tab matches neither
        /// pattern.
        /// </summary>
        private bool IsPickedOrClosedTab
        {
            get
            {
                var tab = ParentViewModel?.SelectedTab;
                return tab is OMS.Models.Shared.PickOrder.Enums.PickOrderTabType.Picked
                    or OMS.Models.Shared.PickOrder.Enums.PickOrderTabType.Closed;
            }
        }

        /// <summary>
        /// On the Picked or Closed tab this shows the items quantity; on other tabs it shows what
        /// remains of the total. With PickOrderTotalQty 50 and PickOrderItemsQty 20 it reads 20 on
        /// those two tabs and 30 elsewhere.
        /// </summary>
        public decimal ShoQtyPickStatusQty
        {
            get
            {
                if (IsPickedOrClosedTab)
                    return Model?.PickOrderItemsQty ?? 0;
                return (Model?.PickOrderTotalQty ?? 0) - (Model?.PickOrderItemsQty ?? 0);
            }
        }

        /// <summary>
        /// This is ShoTotalQty, a different field from the PickOrderTotalQty used in the
        /// remaining-quantity calculation, and it is the divisor for the progress percentage.
        /// </summary>
        public decimal ShoQtyPickStatusTotal => Model?.ShoTotalQty ?? 0;

        /// <summary>
        /// Both branches divide by ShoTotalQty and return 0 when it is zero, which keeps the double
        /// division from giving infinity or NaN. The result is not clamped to the 0 to 100 range.
        /// </summary>
        public double ShoPickProgressPercent
        {
            get
            {
                if (IsPickedOrClosedTab)
                {
                    var total = Model?.ShoTotalQty ?? 0;
                    if (total == 0) return 0;
                    // Example: ShoTotalQty 40 and PickOrderItemsQty 20 give 20 / 40 * 100 = 50.
                    return (double)(Model?.PickOrderItemsQty ?? 0) / (double)total * 100.0;
                }
                else
                {
                    var total = Model?.ShoTotalQty ?? 0;
                    if (total == 0) return 0;
                    // Example: ShoTotalQty 40, PickOrderTotalQty 50 and PickOrderItemsQty 20 give
                    // remaining 30, then 100 - 30 / 40 * 100 = 25.
                    var remaining = (Model?.PickOrderTotalQty ?? 0) - (Model?.PickOrderItemsQty ?? 0);
                    return 100.0 - (double)remaining / (double)total * 100.0;
                }
            }
        }

        /// <summary>
        /// Both attention commands hand this row to the parent list, which performs the change.
        /// </summary>
        public SimpleAsyncDelegateCommand MarkAttentionNeededCommand =>
            GetAsyncCommand(
                () => MarkAttentionNeededCommand,
                MarkAttentionNeededAsync);

        public SimpleAsyncDelegateCommand RemoveAttentionNeededCommand =>
            GetAsyncCommand(
                () => RemoveAttentionNeededCommand,
                RemoveAttentionNeededAsync);

        private async Task MarkAttentionNeededAsync()
        {
            // Does nothing when the parent was never set or its reference no longer resolves.
            if (ParentViewModel == null) return;
            await ParentViewModel.MarkAttentionNeededForItem(this);
        }

        private async Task RemoveAttentionNeededAsync()
        {
            if (ParentViewModel == null) return;
            await ParentViewModel.RemoveAttentionNeededForItem(this);
        }

        /// <summary>
        /// Updates the flag and notifies Selected without calling the parent's
        /// RaiseCanExecuteChanged, unlike the public setter.
        /// </summary>
        public void SelectInternal(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);
        }

        /// <summary>
        /// Writes both values straight to the model, bypassing the property setters, then raises
        /// the two change notifications by hand.
        /// </summary>
        public void UpdateCustomerInfo(IList<OMS.Models.Shared.Base.NameDto> customers, string customerDisplayNames)
        {
            Model.CustomerNames = customers;
            Model.CustomerDisplayNames = customerDisplayNames;
            RaisePropertyChanged(() => CustomerNames);
            RaisePropertyChanged(() => CustomerDisplayNames);
        }

        /// <summary>
        /// Needs a non-null progress and model. The four quantity fields have no properties of
        /// their own here, so they go to the model directly; the line counts and cases go through
        /// their setters.
        /// </summary>
        public void UpdateProgressInfo(PickOrderProgressModel progress)
        {
            Model.PickOrderTotalQty = progress.PickOrderTotalQty;
            Model.PickOrderItemsQty = progress.PickOrderItemsQty;
            Model.ShoTotalQty = progress.ShoTotalQty;
            Model.ShoQtyPicked = progress.ShoQtyPicked;
            TotalLineCount = progress.TotalLineCount;
            PickerPickedLineCount = progress.PickerPickedLineCount;
            CheckerVerifiedLineCount = progress.CheckerVerifiedLineCount;
            TotalCases = progress.TotalCases;
            // Marks the model as having its progress filled in; nothing in this class reads the
            // flag.
            Model.IsProgressLoaded = true;
            // Raised after every field is written, so the recomputed percentage and quantities see
            // the final values together.
            RaisePropertyChanged(() => ShoPickProgressPercent);
            RaisePropertyChanged(() => ShoQtyPickStatusQty);
            RaisePropertyChanged(() => ShoQtyPickStatusTotal);
        }

        public IList<OMS.Models.Shared.ShipOrder.ShipOrderCarrierDto> ShipOrders => Model?.ShipOrders;

        /// <summary>
        /// Builds the row's joined ship order types and statuses, the backorder flag and the checker
        /// status (ids 0 Not Verified, 1 Awaiting Verification, 2 In Checking, 3 Verified, as the
        /// list's checker filter uses them; captions from the form builder settings).
        /// </summary>
        private void InitComputedProperties()
        {
            // Distinct drops repeated values before each one is turned into its description, so a
            // list holding the same type twice contributes one entry. A null list leaves the text
            // null rather than empty.
            _shipOrderTypes = Model?.ShipOrderTypes == null
                ? null
                : string.Join(", ", Model.ShipOrderTypes.Distinct().Select(x => x.GetEnumDescription()));
            _shipOrderStatuses = Model?.ShipOrderStatuses == null
                ? null
                : string.Join(", ", Model.ShipOrderStatuses.Distinct().Select(x => x.GetEnumDescription()));
            // True only if at least one ship order has AdditionalShip set; a null model or null
            // list gives false.
            _hasBackorderedShipOrder = Model?.ShipOrders?.Any(x => x.AdditionalShip) == true;

            // A null model, or any status other than the three listed, lands in the default
            // branch, whose caption is fixed and never taken from settings.
            switch (Model?.VerificationStatus)
            {
                case PickOrderVerificationStatus.Pending:
                    _checkerDisplayStatusType = 1;
                    // Each configured caption falls back to the built-in text when the settings,
                    // the status entry or its DisplayName is null.
                    _checkerDisplayStatusText = _pickOrderFormBuilderSettings?.AwaitingVerificationCheckerStatusName?.DisplayName ?? "Awaiting Verification";
                    break;
                case PickOrderVerificationStatus.Partial:
                    _checkerDisplayStatusType = 2;
                    _checkerDisplayStatusText = _pickOrderFormBuilderSettings?.InCheckingStatusName?.DisplayName ?? "In Checking";
                    break;
                case PickOrderVerificationStatus.Verified:
                    _checkerDisplayStatusType = 3;
                    _checkerDisplayStatusText = _pickOrderFormBuilderSettings?.VerifiedStatusName?.DisplayName ?? "Verified";
                    break;
                default:
                    _checkerDisplayStatusType = 0;
                    _checkerDisplayStatusText = "Not Verified";
                    break;
            }

            // A non-empty caption supplied on the model replaces whichever caption was chosen
            // above, but the numeric type from the switch is kept.
            if (!string.IsNullOrEmpty(Model?.CheckerDisplayStatusText))
            {
                _checkerDisplayStatusText = Model.CheckerDisplayStatusText;
            }

            // These properties have no setters, so bindings learn of the recomputed values only
            // through these notifications.
            RaisePropertyChanged(() => ShipOrderTypes);
            RaisePropertyChanged(() => ShipOrderStatuses);
            RaisePropertyChanged(() => HasBackorderedShipOrder);
            RaisePropertyChanged(() => CheckerDisplayStatusType);
            RaisePropertyChanged(() => CheckerDisplayStatusText);
        }
    }
}
