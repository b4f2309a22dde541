/*
 * Presents one sale order as a row in the sale orders list by wrapping a SaleOrderListItemModel.
 * Most properties read straight from Model on every get, and the writable ones store into Model
 * through SetProperty. On top of those it computes display values: the status shown in place of a
 * system hold, membership in the credit-hold queue, and the primary restriction badge's label,
 * style key, tooltip and lock flags, all derived from RestrictionInfo and the hold fields.
 * Selection is kept in a local field. The Selected setter reports each change to the parent list,
 * while SelectInternal changes it silently.
 */
using OMS.Models.Schedule;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.SaleOrder.Restriction;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions.SaleOrder;
using OMS.ViewModels.Core.Base;
using OMS.Domain.Base;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.SaleOrders;
using OMS.Shared.Common.Models;
using OMS.Models;
using OMS.Models.Shared.SalesRepresentative;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Managers;
using OMS.Shared.Common.Managers.SaleOrder.Models;
using OMS.Shared.Common.Models.Address;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Payments;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using MireDex.Client.Utils;
using OMS.Shared.Common;
using OMS.Client.Data;
using OMS.Models.Shared.SaleOrder.Restriction;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;
using OMS.Client.Data;
using OMS.Core;
using OMS.Domain.Extensions;
using OMS.ViewModels.Core;

namespace OMS.ViewModels.SaleOrder.List;

public partial class SaleOrderListItemViewModel : EditViewModel<SaleOrderListItemModel>, IBaseListItemModel, IIdModel, ISyncEntityViewModel, ISelectableChildViewModel<SaleOrdersListViewModel>, ISelectableItemViewModel
{
    /// <summary>
    /// Kept in the view model rather than in Model, so it is not carried by the underlying order
    /// data. SetProperty raises the change for bindings.
    /// </summary>
    public string RelatedOrderTooltip { get => _relatedOrderTooltip; set => SetProperty(() => RelatedOrderTooltip, ref _relatedOrderTooltip, value); }

    public SaleOrderListItemViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger)
        : base(validationManager, viewParams, navigationManager, messenger)
    { }

    #region Private fields

    private bool _selected;
    private string _relatedOrderTooltip;
    /// <summary>
    /// The parent list is held through a WeakReferenceEx wrapper, and ParentViewModel reads its
    /// Target. Callers therefore treat the parent as possibly null.
    /// </summary>
    private OMS.Shared.Common.WeakReferenceEx<SaleOrdersListViewModel> _parentViewModel;

    /// <summary>
    /// The credit reasons checked by IsCreditHold. A hold reason counts if it shares any bit with
    /// this set. For example, a reason of CreditLimit combined with an unrelated flag still gives a
    /// nonzero AND, so the row counts as a credit hold.
    /// </summary>
    private const OrderHoldOnReason ActiveCreditHoldReasons =
        OrderHoldOnReason.BCA | OrderHoldOnReason.CreditHold | OrderHoldOnReason.CreditLimit;

    #endregion

    #region Public properties (override of existing, serializable or visible at least)

    #region Properties from model

    /// <summary>
    /// These read-only values are read from Model on each get and are not cached here. The row
    /// therefore always shows whatever Model currently holds.
    /// </summary>
    public int Aging => this.Model.Aging;
    public List<OMS.Models.Shared.Dictionaries.SaleRep.SalesRepresentativeDto> AltSalesReps => this.Model.AltSalesReps;
    public decimal Amount => this.Model.Amount;
    public string AssignedUser => this.Model.AssignedUser;
    public DateTime? AttentionNeededCreatedDate => this.Model.AttentionNeededCreatedDate;
    public string AttentionNeededUserName => this.Model.AttentionNeededUserName;
    public decimal? BalanceToShip => this.Model.BalanceToShip;
    public string Barcode => this.Model.Barcode;
    public IList<OMS.Models.Shared.Dictionaries.Brand.BrandDto> Brands => this.Model.Brands;
    public SaleOrderBucket Bucket => this.Model.Bucket;
    public bool CanCloseOrder => this.Model.CanCloseOrder;
    public DateTime? CancelDate => this.Model.CancelDate;
    public IList<OMS.Models.Shared.Base.NameDescriptionDto> Categories => this.Model.Categories;
    public bool ContainsReturn => this.Model.ContainsReturn;
    public DateTime CreateDate => this.Model.CreateDate;
    public string CustomerDisplayName => this.Model.CustomerDisplayName;
    public long CustomerId => this.Model.CustomerId;
    public string CustomerName => this.Model.CustomerName;
    public string CustomerPONumber => this.Model.CustomerPONumber;
    public string CustomerPhone => this.Model.CustomerPhone;
    public DateTime? DateOfProcessing => this.Model.DateOfProcessing;
    public decimal? DepositDue => this.Model.DepositDue;
    public SaleOrderECommerceSubStatus ECommerceSubStatus => this.Model.ECommerceSubStatus;
    public DateTime? EmailScheduleDate => this.Model.EmailScheduleDate;
    public bool FullReturn => this.Model.FullReturn;
    public bool HasDeliveryItems => this.Model.HasDeliveryItems;
    public bool HasHoldOnShipOrders => this.Model.HasHoldOnShipOrders;
    public bool HasPickUpItems => this.Model.HasPickUpItems;
    public bool HaveCurrency => this.Model.HaveCurrency;
    public OrderHoldOnReason HoldOnReason => this.Model.HoldOnReason;
    public string HoldOnReasonStr => this.Model.HoldOnReasonStr;
    public HoldOnStatus HoldOnStatus => this.Model.HoldOnStatus;
    public bool HoldOrder => this.Model.HoldOrder;
    public HoldOrderStatus HoldOrderStatus => this.Model.HoldOrderStatus;
    /// <summary>
    /// Writable pass-through: SetProperty writes the value into Model.Id and raises the change for
    /// Id.
    /// </summary>
    public long? Id { get => this.Model.Id; set => SetProperty(() => Id, () => Model.Id, Model, value); }
    public SaleOrderInventoryStatus InventoryStatus => this.Model.InventoryStatus;
    public bool IsApprovedByCustomer => this.Model.IsApprovedByCustomer;
    public bool IsFailedEmail => this.Model.IsFailedEmail;
    public IList<OMS.Models.Shared.Dictionaries.Label.LabelDto> Labels => this.Model.Labels;
    public DateTime? LastEmailDate => this.Model.LastEmailDate;
    public DateTime? LastExpectedDate => this.Model.LastExpectedDate;
    public DateTime? LastSmsDate => this.Model.LastSmsDate;
    public OrderHoldOnReason? LinkedShipOrderHoldOnReason => this.Model.LinkedShipOrderHoldOnReason;
    public string ManualHoldOnReasonText => this.Model.ManualHoldOnReasonText;
    public NegativeInventorySubStatus NegativeInventorySubStatus => this.Model.NegativeInventorySubStatus;
    public decimal? NotShippedInvoicedAmount => this.Model.NotShippedInvoicedAmount;
    public IList<OMS.Models.Shared.Notes.OrderNoteDto> Notes { get => this.Model.Notes; set => SetProperty(() => Notes, () => Model.Notes, Model, value); }
    public decimal? OpenBalance => this.Model.OpenBalance;
    public IList<OMS.Domain.Base.NameModel> OpenUserTasks => this.Model.OpenUserTasks;
    public int OpenUserTasksCount => this.Model.OpenUserTasksCount;

    public IList<OrderAddressDto> OrderAddresses => base.Model.OrderAddresses;
    public DateTime? OrderDate => this.Model.OrderDate;
    public string OrderNumber => this.Model.OrderNumber;
    public OrderHoldOnReason OriginalHoldOnReason => this.Model.OriginalHoldOnReason;
    public string OriginalHoldOnReasonStr => this.Model.OriginalHoldOnReasonStr;
    public decimal? PaymentAmount => this.Model.PaymentAmount;
    public string PaymentTerm => this.Model.PaymentTerm;
    public SaleOrderStatus? PreHoldStatus => this.Model.PreHoldStatus;
    public decimal PrepaymentAmount => this.Model.PrepaymentAmount;
    public IList<OMS.Domain.Base.NameModel> PurchaseOrders => this.Model.PurchaseOrders;
    public decimal? QtyToShip => this.Model.QtyToShip;
    public SaleOrderQuotingStatus QuotingStatus => this.Model.QuotingStatus;
    public bool RecurringOrder => this.Model.RecurringOrder;
    /// <summary>
    /// The setter raises a change for RestrictionInfo itself. The badge, tooltip and approval
    /// properties below are computed from it without backing fields, so they raise nothing on their
    /// own. RaiseRestrictionDependentProperties re-announces them.
    /// </summary>
    public OrderRestrictionInfoDto RestrictionInfo { get => this.Model.RestrictionInfo; set => SetProperty(() => RestrictionInfo, () => Model.RestrictionInfo, Model, value); }
    /// <summary>
    /// Raises a change for each of the twelve properties computed from RestrictionInfo. If a new
    /// property derives from RestrictionInfo and is missing from this list, bound views keep
    /// showing its old value when this method runs.
    /// </summary>
    private void RaiseRestrictionDependentProperties()
    {
        RaisePropertyChanged(() => HasPrimaryRestriction);
        RaisePropertyChanged(() => PrimaryRestrictionType);
        RaisePropertyChanged(() => PrimaryRestrictionIsFullyOverridden);
        RaisePropertyChanged(() => PrimaryRestrictionLabel);
        RaisePropertyChanged(() => PrimaryRestrictionIsLock);
        RaisePropertyChanged(() => PrimaryRestrictionBadgeKey);
        RaisePropertyChanged(() => RefreshedPastDueTooltip);
        RaisePropertyChanged(() => PrimaryRestrictionTooltip);
        RaisePropertyChanged(() => IsOrderLockedRow);
        RaisePropertyChanged(() => IsWaitingForAdminApproval);
        RaisePropertyChanged(() => IsAdminApproved);
        RaisePropertyChanged(() => IsAdminRejected);
    }
    public long RowsCount => this.Model.RowsCount;
    public SaleOrderRequestedSubStatus SaleOrderRequestedSubStatus => this.Model.SaleOrderRequestedSubStatus;
    public SaleOrderType SaleOrderType => this.Model.SaleOrderType;
    public string SalesRepresentative => this.Model.SalesRepresentative;
    public IList<SaleOrderShipOrderBucketModel> ShipOrderSchedulingBuckets => this.Model.ShipOrderSchedulingBuckets;
    public decimal? ShippedInvoicedAmount => this.Model.ShippedInvoicedAmount;
    public decimal? ShippedInvoicedQty => this.Model.ShippedInvoicedQty;
    public DateTime? ShippingDate => this.Model.ShippingDate;
    public string ShippingZoneName => this.Model.ShippingZoneName;
    public SaleOrderStatus Status => this.Model.Status;
    public SaleOrderSubStatus SubStatus => this.Model.SubStatus;
    public decimal TaxAmount => this.Model.TaxAmount;
    public decimal TotalQty => this.Model.TotalQty;
    public decimal TotalWithoutTax => this.Model.TotalWithoutTax;
    public string UserName => this.Model.UserName;
    public string WarehouseName => this.Model.WarehouseName;
    public IList<string> WarehouseNames => this.Model.WarehouseNames;
    #endregion

    #region Properties from model base

    public BusinessObjectType BusinessObjectType => this.Model.BusinessObjectType;
    public bool HasAnyAttentionNeeded => this.Model.HasAnyAttentionNeeded;
    public bool HasAttentionNeeded => this.Model.HasAttentionNeeded;
    public bool IsOnHold => this.Model.IsOnHold;
    public string AttentionNeededReasonDescription => this.Model.AttentionNeededReasonDescription;
    public long? AttentionNeededReasonId => this.Model.AttentionNeededReasonId;
    public bool HasLineAttentionNeeded => this.Model.HasLineAttentionNeeded;
    public bool IsAvailableOrder => this.Model.IsAvailableOrder;
    /// <summary>
    /// Like the other writable members in this region, the value is stored into Model rather than
    /// in a field of the view model.
    /// </summary>
    public DateTime? LastSyncDate { get => this.Model.LastSyncDate; set => SetProperty(() => LastSyncDate, () => Model.LastSyncDate, Model, value); }
    public IList<OMS.Models.Shared.DocumentTag.DocumentItemAttentionLineModel> LineAttentionDetails => this.Model.LineAttentionDetails;
    public string OrderNote { get => this.Model.OrderNote; set => SetProperty(() => OrderNote, () => Model.OrderNote, Model, value); }
    public SaleOrderProfitAndLossSummary ProfitAndLossSummary { get => this.Model.ProfitAndLossSummary; set => SetProperty(() => ProfitAndLossSummary, () => Model.ProfitAndLossSummary, Model, value); }
    public EntitySyncStatus SyncStatus { get => this.Model.SyncStatus; set => SetProperty(() => SyncStatus, () => Model.SyncStatus, Model, value); }
    public string TagColor => this.Model.TagColor;
    public string TagHighlightColor => this.Model.TagHighlightColor;
    public long? TagId => this.Model.TagId;
    public string TagName => this.Model.TagName;
    public bool UnRead => this.Model.UnRead;
    public int UserTasksCount { get => this.Model.UserTasksCount; set => SetProperty(() => UserTasksCount, () => Model.UserTasksCount, Model, value); }
    #endregion

    /// <summary>
    /// Returns null when no parent was assigned or the wrapper's Target is null. Each assignment,
    /// null included, replaces the wrapper with a new one.
    /// </summary>
    public SaleOrdersListViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new(value);
    }

    /// <summary>
    /// Manual selection by user
    /// </summary>
    public bool Selected
    {
        get => _selected;
        set
        {
            // The field is written before the parent is notified, so ChildSelectionChanged already
            // reads the new value. No equality check is made, so assigning the current value still
            // calls the parent and raises the change.
            _selected = value;
            ParentViewModel?.ChildSelectionChanged();
            RaisePropertyChanged(() => Selected);
        }
    }

    /// <summary>
    /// Set the select state without calling ParentViewModel.ChildSelectionChanged()
    /// </summary>
    /// <param name="value"></param>
    public void SelectInternal(bool value)
    {
        // Updates the field and the binding but skips ChildSelectionChanged. The parent can use it
        // to change many rows without each row calling back into it.
        _selected = value;
        RaisePropertyChanged(() => Selected);
    }

    #region OrderList additional methods

    /// <summary>
    /// A system-held order shows the status it had before the hold. If PreHoldStatus is null,
    /// SysHeld itself is shown. Any other status is shown as is.
    /// </summary>
    public SaleOrderStatus DisplayStatus => Status == SaleOrderStatus.SysHeld && PreHoldStatus != null ? PreHoldStatus.Value : Status;

    /// <summary>
    /// Whether this row belongs in the credit-hold review queue.
    /// </summary>
    public bool IsCreditHold =>
        HoldOnStatus == HoldOnStatus.OnHold &&
        ((HoldOnReason & ActiveCreditHoldReasons) != 0
        || HasHoldOnShipOrders);

    /// <summary>
    /// Whether a primary restriction label can be shown for this row.
    /// </summary>
    public bool HasPrimaryRestriction => RestrictionInfo is { Primary: not OrderRestrictionType.None };

    /// <summary>
    /// The chosen primary restriction type, or <see cref="OrderRestrictionType.None"/>
    /// when the row has no restriction worth surfacing.
    /// </summary>
    public OrderRestrictionType PrimaryRestrictionType
        => RestrictionInfo?.Primary ?? OrderRestrictionType.None;

    /// <summary>
    /// True when the badge should read "Overridden" rather than the
    /// originating lock's own label. An item-backorder lock is never
    /// masked by this rule.
    /// </summary>
    public bool PrimaryRestrictionIsFullyOverridden
    {
        get
        {
            // With no account-lock details the row cannot be fully overridden, so the result is
            // false.
            var disablement = RestrictionInfo?.AccountLock;
            // Account-lock details only count when AccountLock is the primary type. The same
            // details on a row whose primary is another type give false.
            if (disablement is null || PrimaryRestrictionType != OrderRestrictionType.AccountLock)
                return false;

            // For example, an override for this order whose LockType includes ItemBackOrder gives
            // false. The badge then keeps the lock's own label instead of "Overridden".
            return disablement.IsOverriddenForThisOrder
                   && !disablement.LockType.HasFlag(AccountLockFlags.ItemBackOrder);
        }
    }

    /// <summary>
    /// Display text for the primary restriction badge — "Overridden" when
    /// the lock is fully overridden (see
    /// <see cref="PrimaryRestrictionIsFullyOverridden"/>), otherwise the
    /// originating lock's own reason label.
    /// </summary>
    public string PrimaryRestrictionLabel
    {
        get
        {
            // A row without restriction info gets an empty label, not the name of None.
            if (RestrictionInfo is null)
                return string.Empty;

            // The overridden label takes precedence over any PrimaryLabel supplied with the
            // restriction.
            if (PrimaryRestrictionIsFullyOverridden)
                return Resources.Dictionary.l_overridden;

            // When PrimaryLabel is null or empty, the enum name of the primary type is used. When
            // it is set, it is shown as given.
            return string.IsNullOrEmpty(RestrictionInfo.PrimaryLabel)
                ? PrimaryRestrictionType.GetEnumName()
                : RestrictionInfo.PrimaryLabel;
        }
    }

    /// <summary>
    /// Hover tooltip for the restriction badge. Stays empty for every
    /// primary type except <see cref="OrderRestrictionType.PastDue"/>.
    /// </summary>
    public string RefreshedPastDueTooltip => PrimaryRestrictionType == OrderRestrictionType.PastDue
        ? RestrictionInfo?.RefreshedPastDueTooltip ?? string.Empty
        : string.Empty;

    /// <summary>
    /// A PastDue row whose refreshed tooltip is empty, for instance because RestrictionInfo
    /// supplied null, falls back to the badge label. Every other type always uses the label,
    /// because RefreshedPastDueTooltip is empty for them.
    /// </summary>
    public string PrimaryRestrictionTooltip =>
        PrimaryRestrictionType == OrderRestrictionType.PastDue && !string.IsNullOrEmpty(RefreshedPastDueTooltip)
            ? RefreshedPastDueTooltip
            : PrimaryRestrictionLabel;

    /// <summary>
    /// True when the primary restriction is a lock rather than cosmetic info.
    /// </summary>
    public bool PrimaryRestrictionIsLock =>
        PrimaryRestrictionType is OrderRestrictionType.AccountLock
            or OrderRestrictionType.OrderLockedForCbd;

    /// <summary>
    /// Semantic key for the restriction badge's style. For a canceled row, and for
    /// <see cref="OrderRestrictionType.AccountLock"/> with a fully overridden
    /// disablement, returns the override key so the badge styling matches its
    /// visible "Overridden" label.
    /// </summary>
    public string PrimaryRestrictionBadgeKey
    {
        get
        {
            // An admin-approved override has its own key.
            var approvalKey = RestrictionInfo?.IsOverrideAdminApproved == true
                ? "approved-override"
                : "overridden";

            // Canceled always takes the override key. AccountLock takes it only when
            // PrimaryRestrictionIsFullyOverridden is true. Every other case, including an
            // AccountLock that is not overridden, takes the enum's additional description.
            return PrimaryRestrictionType switch
            {
                OrderRestrictionType.Canceled => approvalKey,
                OrderRestrictionType.AccountLock when PrimaryRestrictionIsFullyOverridden => approvalKey,
                _ => PrimaryRestrictionType.GetEnumAdditionalDescription(),
            };
        }
    }

    /// <summary>
    /// The text depends on Status alone, not on RestrictionInfo, so
    /// RaiseRestrictionDependentProperties does not refresh it. Unprocessed orders offer locking
    /// the order, and the rest offer locking shipping.
    /// </summary>
    public string OrderLockActionLabel =>
        Status.IsNotProcessed() ? Resources.Dictionary.l_lockOrder : Resources.Dictionary.l_lockShipping;

    /// <summary>
    /// True when this row's primary restriction is <c>OrderLockedForCbd</c>.
    /// </summary>
    public bool IsOrderLockedRow =>
        PrimaryRestrictionType == OrderRestrictionType.OrderLockedForCbd;

    /// <summary>
    /// True when given override request on this row is waiting for Admin verification.
    /// </summary>
    public bool IsWaitingForAdminApproval => RestrictionInfo?.WaitingForAdminApproval ?? false;

    /// <summary>
    /// True when the admin approved the override request on this row.
    /// </summary>
    public bool IsAdminApproved => RestrictionInfo?.AdminApprovalState == SaleOrderProcessingApprovalState.Approved;

    /// <summary>
    /// True when the admin rejected the override request on this row.
    /// </summary>
    public bool IsAdminRejected => RestrictionInfo?.AdminApprovalState == SaleOrderProcessingApprovalState.Rejected;

    #endregion

    #endregion

}
