/*
 * Holds one sale order as a row in a selectable list. Plain auto-properties carry the order's
 * figures and statuses without change notification. Backed properties such as sync state, tag,
 * note, read flag, profit summary and attention flags call OnPropertyChanged whenever they are
 * set, so bound views see their updates. Selection can be set in two ways: the Selected setter
 * also calls the parent's ChildSelectionChanged, while SelectInternal and SetSelection only update
 * the row. The computed attention flags read the same fields that their source setters change, and
 * those setters notify for the computed names too.
 */
using OMS.Domain.Base;
using OMS.Domain.Base.Interfaces;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Managers.SaleOrder.Models;
using OMS.Shared.Common.Models;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.DocumentTag;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.SaleOrder.Restriction;
using System;
using System.Collections.Generic;
using System.Linq;
using OMS.Shared.Common.Models.Address;

namespace OMS.Domain.Models.SaleOrders
{
    public class SaleOrderListItemModel : SimpleNotifyModel, IBaseListItemModel, ISelectableChildViewModel<ISelectableParentViewModel>
    {
        #region Fields

        private int _userTasksCount;
        private bool _selected;
        private SaleOrderProfitAndLossSummary _profitAndLossSummary;
        private string _orderNote;
        private EntitySyncStatus _syncStatus;
        private DateTime? _lastSyncDate;
        private bool _isAvailableOrder;
        private long? _tagId;
        private string _tagName;
        private string _tagColor;
        private string _tagHighlightColor;
        private long? _attentionNeededReasonId;
        private string _attentionNeededReasonDescription;
        private bool _hasLineAttentionNeeded;
        /// <summary>
        /// Wrapped in WeakReferenceEx rather than holding the parent directly, and read back
        /// through its Target.
        /// </summary>
        private WeakReferenceEx<ISelectableParentViewModel> _parentViewModel;
        private bool _unRead;

        #endregion

        #region ISelectableChildViewModel

        //Weak reference
        public ISelectableParentViewModel ParentViewModel
        {
            get
            {
                // Yields null when no parent was ever assigned, so callers must handle a row with
                // no parent.
                return _parentViewModel?.Target;
            }
            set
            {
                // Each assignment builds a new wrapper, including when the value is null.
                _parentViewModel = new WeakReferenceEx<ISelectableParentViewModel>(value);
            }
        }

        public bool Selected
        {
            get
            {
                return _selected;
            }
            // There is no equality check, so assigning the same value still calls the parent and
            // raises a notification.
            set
            {
                _selected = value;

                //Set parent view model about child selection
                ParentViewModel?.ChildSelectionChanged();
                OnPropertyChanged(nameof(Selected));
            }
        }

        /// <summary>
        /// Use this method when child needs to set his selected value on parent instead of setting it himself.
        /// If you want to only set it on your self, then set property and it will automatically notify parent
        /// </summary>
        /// <param name="value">selected value</param>
        public void SelectInternal(bool value)
        {
            // Skips ChildSelectionChanged; a parent that updated each child through the Selected
            // setter would call back into its own ChildSelectionChanged once per child.
            _selected = value;
            OnPropertyChanged(nameof(Selected));
        }

        #endregion

        #region IListItemModel

        /// <summary>
        /// Nullable, so a row may exist before the order has an identifier.
        /// </summary>
        public long? Id { get; set; }

        /// <summary>
        /// Fixed for every instance; it is not stored and cannot be set.
        /// </summary>
        public BusinessObjectType BusinessObjectType => BusinessObjectType.SaleOrder;

        public EntitySyncStatus SyncStatus
        {
            get { return _syncStatus; }
            set
            {
                _syncStatus = value;
                OnPropertyChanged(nameof(SyncStatus));
            }
        }

        public DateTime? LastSyncDate
        {
            get
            {
                return _lastSyncDate;
            }
            set
            {
                _lastSyncDate = value;
                OnPropertyChanged(nameof(LastSyncDate));
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// The auto-properties from here on raise no change notification, so a change made after
        /// the row is bound is not pushed to the view unless one of the notifying properties is
        /// also set.
        /// </summary>
        public string OrderNumber { get; set; }

        public DateTime CreateDate { get; set; }

        public DateTime? OrderDate { get; set; }

        public DateTime? DateOfProcessing { get; set; }

        public DateTime? ShippingDate { get; set; }

        public DateTime? CancelDate { get; set; }

        public string CustomerPONumber { get; set; }

        public string CustomerName { get; set; }

        public string CustomerDisplayName { get; set; }

        public string CustomerPhone { get; set; }

        public long CustomerId { get; set; }

        public string WarehouseName { get; set; }

        /// <summary>
        /// Starts as null, unlike the schedule buckets, purchase orders and open tasks collections,
        /// which start as empty lists.
        /// </summary>
        public IList<string> WarehouseNames { get; set; }

        public decimal Amount { get; set; }

        public decimal TotalQty { get; set; }

        public decimal TaxAmount { get; set; }

        public decimal TotalWithoutTax { get; set; }

        public SaleOrderBucket Bucket { get; set; }

        public SaleOrderStatus Status { get; set; }

        public SaleOrderStatus? PreHoldStatus { get; set; }

        public NegativeInventorySubStatus NegativeInventorySubStatus { get; set; }

        public SaleOrderInventoryStatus InventoryStatus { get; set; }

        public SaleOrderSubStatus SubStatus { get; set; }

        public SaleOrderECommerceSubStatus ECommerceSubStatus { get; set; }

        public SaleOrderQuotingStatus QuotingStatus { get; set; }

        public OrderHoldOnReason OriginalHoldOnReason { get; set; }

        public OrderHoldOnReason HoldOnReason { get; set; }

        public HoldOnStatus HoldOnStatus { get; set; }

        public HoldOrderStatus HoldOrderStatus { get; set; }

        public bool HasHoldOnShipOrders { get; set; }

        public OrderHoldOnReason? LinkedShipOrderHoldOnReason { get; set; }

        public string OriginalHoldOnReasonStr { get; set; }

        public string HoldOnReasonStr { get; set; }

        public string ManualHoldOnReasonText { get; set; }

        public decimal PrepaymentAmount { get; set; }

        public bool IsApprovedByCustomer { get; set; }

        public bool HoldOrder { get; set; }

        public decimal? OpenBalance { get; set; }

        public decimal? DepositDue { get; set; }

        public decimal? PaymentAmount { get; set; }

        /// <summary>
        /// Starts as an empty list, so enumerating it on a new row does not need a null check
        /// unless a caller assigns null.
        /// </summary>
        public IList<SaleOrderShipOrderBucketModel> ShipOrderSchedulingBuckets { get; set; } = new List<SaleOrderShipOrderBucketModel>();
        /// <summary>
        /// Associated Purchase orders with the SO
        /// </summary>
        public IList<NameModel> PurchaseOrders { get; set; } = new List<NameModel>();

        /// <summary>
        /// Brands, AltSalesReps, Categories, Labels, OrderAddresses and Notes start as null until
        /// assigned.
        /// </summary>
        public IList<BrandDto> Brands { get; set; }

        public List<SalesRepresentativeDto> AltSalesReps { get; set; }

        public IList<NameDescriptionDto> Categories { get; set; }

        public IList<LabelDto> Labels { get; set; }

        /// <summary>
        /// Separate from UserTasksCount below; changing this one raises no notification.
        /// </summary>
        public int OpenUserTasksCount { get; set; }

        public bool HaveCurrency { get; set; }

        public DateTime? LastExpectedDate { get; set; }

        public string UserName { get; set; }

        public string AssignedUser { get; set; }

        public string Barcode { get; set; }

        public string SalesRepresentative { get; set; }

        public string PaymentTerm { get; set; }

        public IList<OrderAddressDto> OrderAddresses { get; set; }

        public IList<OrderNoteDto> Notes { get; set; }

        public string ShippingZoneName { get; set; }

        public bool ContainsReturn { get; set; }

        public bool FullReturn { get; set; }

        public int Aging { get; set; }

        /// <summary>
        /// Starts empty, like PurchaseOrders, and is independent of both task count properties.
        /// </summary>
        public IList<NameModel> OpenUserTasks { get; set; } = new List<NameModel>();

        public decimal? BalanceToShip { get; set; }

        public decimal? QtyToShip { get; set; }

        public decimal? ShippedInvoicedQty { get; set; }

        public decimal? ShippedInvoicedAmount { get; set; }

        public decimal? NotShippedInvoicedAmount { get; set; }

        public bool HasDeliveryItems { get; set; }

        public bool HasPickUpItems { get; set; }

        public long RowsCount { get; set; }

        public DateTime? LastEmailDate { get; set; }

        public DateTime? EmailScheduleDate { get; set; }

        public bool IsFailedEmail { get; set; }

        public DateTime? LastSmsDate { get; set; }

        public bool CanCloseOrder { get; set; }

        /// <summary>
        /// Each assignment notifies, even when the value is unchanged.
        /// </summary>
        public bool IsAvailableOrder
        {
            get { return _isAvailableOrder; }
            set
            {
                _isAvailableOrder = value;
                OnPropertyChanged(nameof(IsAvailableOrder));
            }
        }

        public string OrderNote
        {
            get { return _orderNote; }
            set
            {
                _orderNote = value;
                OnPropertyChanged(nameof(OrderNote));
            }
        }

        /// <summary>
        /// Backed by a field and notifying, so a read state toggled in the list updates the row's
        /// display.
        /// </summary>
        public bool UnRead
        {
            get
            {
                return _unRead;
            }
            set
            {
                _unRead = value;
                OnPropertyChanged(nameof(UnRead));
            }
        }

        public SaleOrderRequestedSubStatus SaleOrderRequestedSubStatus { get; set; }

        /// <summary>
        /// Computed from Status on each read; because Status raises no notification, a view bound
        /// here is not refreshed when Status changes.
        /// </summary>
        public bool IsOnHold => Status == SaleOrderStatus.HoldOn;

        public OrderRestrictionInfoDto RestrictionInfo { get; set; }

        public SaleOrderType SaleOrderType { get; set; }

        public bool RecurringOrder { get; set; }

        public SaleOrderProfitAndLossSummary ProfitAndLossSummary
        {
            get { return _profitAndLossSummary; }
            set
            {
                _profitAndLossSummary = value;
                OnPropertyChanged(nameof(ProfitAndLossSummary));
            }
        }

        /// <summary>
        /// Combines three hold reasons with bitwise OR into one mask, so a single AND with
        /// HoldOnReason can test whether any of the three is present.
        /// </summary>
        private const OrderHoldOnReason ActiveCreditHoldReasons = OrderHoldOnReason.OverCreditLimit |
                                                                  OrderHoldOnReason.RequestMinCashOnFob |
                                                                  OrderHoldOnReason.RequestFullPayment;

        public int UserTasksCount
        {
            get
            {
                return _userTasksCount;
            }

            set
            {
                // Returning early on an equal value means setting the same count twice raises only
                // one notification, unlike the other setters in this class.
                if (_userTasksCount == value)
                {
                    return;
                }

                _userTasksCount = value;
                OnPropertyChanged(nameof(UserTasksCount));
            }
        }

               /// <summary>
        /// Tag applied to this sales order.
        /// </summary>                   
        public long? TagId
        {
            get
            {
                return _tagId;
            }
            set
            {
                // Each tag property notifies only its own name, so changing the tag means setting
                // each part that the view shows.
                _tagId = value;
                OnPropertyChanged(nameof(TagId));
            }
        }

        /// <summary>
        /// Display name of the tag attached to this order.
        /// </summary>
        public string TagName
        {
            get
            {
                return _tagName;
            }
            set
            {
                _tagName = value;
                OnPropertyChanged(nameof(TagName));
            }
        }                           

        /// <summary>
        /// Color of the tag attached to this order.
        /// </summary>                             
        public string TagColor
        {
            get
            {
                return _tagColor;
            }
            set
            {
                _tagColor = value;
                OnPropertyChanged(nameof(TagColor));
            }
        }

        public string TagHighlightColor
        {
            get
            {
                return _tagHighlightColor;
            }
            set
            {
                // A change notification is raised here, as for TagName and TagColor, so a new
                // highlight color shows in the bound view.
                _tagHighlightColor = value;
                OnPropertyChanged(nameof(TagHighlightColor));
            }
        }

        #region Attention Flags                 


        /// <summary>                       
        /// The ID of the attention-needed reason currently assigned to this order.    
        /// Null means no order-level attention needed.                                        
        /// </summary>                      
        public long? AttentionNeededReasonId
        {
            get
            {
                return _attentionNeededReasonId;
            }
            set
            {
                // The field is written before the three notifications, so listeners reading the
                // computed flags already see the new value.
                _attentionNeededReasonId = value;
                OnPropertyChanged(nameof(AttentionNeededReasonId));
                // HasAttentionNeeded and HasAnyAttentionNeeded have no setters, so they are
                // announced from here; without these calls, bound indicators would keep their old
                // state.
                OnPropertyChanged(nameof(HasAttentionNeeded));
                OnPropertyChanged(nameof(HasAnyAttentionNeeded));
            }
        }

        /// <summary>                       
        /// Human-readable description of the reason this order needs attention.       
        /// </summary>                      
        public string AttentionNeededReasonDescription
        {
            get
            {
                return _attentionNeededReasonDescription;
            }
            set
            {
                // Not tied to the ID; clearing AttentionNeededReasonId leaves this text as it was
                // until it is set separately.
                _attentionNeededReasonDescription = value;
                OnPropertyChanged(nameof(AttentionNeededReasonDescription));
            }
        }

        /// <summary>    
        /// The date and time this order was flagged for attention.   
        /// </summary>                      
        public DateTime? AttentionNeededCreatedDate { get; set; }

        /// <summary>       
        /// The name of the user who placed the order-level attention flag. 
        /// </summary>
        public string AttentionNeededUserName { get; set; }

        /// <summary>
        /// Whether one or more line items on this order need attention.               
        /// Does NOT imply the order itself is flagged — check                   
        /// AttentionNeededReasonId for that.                                   
        /// </summary>
        public bool HasLineAttentionNeeded
        {
            get
            {
                return _hasLineAttentionNeeded;
            }
            set
            {
                // Only HasAnyAttentionNeeded depends on this field; HasAttentionNeeded does not,
                // so it is not notified.
                _hasLineAttentionNeeded = value;
                OnPropertyChanged(nameof(HasLineAttentionNeeded));
                OnPropertyChanged(nameof(HasAnyAttentionNeeded));
            }
        }

        /// <summary>
        /// Details of the specific line items that are flagged for attention.         
        /// </summary>
        private IList<DocumentItemAttentionLineModel> _lineAttentionDetails = new List<DocumentItemAttentionLineModel>();

        public IList<DocumentItemAttentionLineModel> LineAttentionDetails
        {
            get
            {
                return _lineAttentionDetails;
            }
            // Accepts null, which replaces the empty starting list.
            set
            {
                // Replacing the list notifies, but adding to or removing from the existing list
                // raises no notification from this class.
                _lineAttentionDetails = value;
                OnPropertyChanged(                    nameof(LineAttentionDetails));
            }
        }

        /// <summary>                                                               
        /// True when an order-level attention reason is set.
        /// Derived from AttentionNeededReasonId — not stored separately,     
        /// ensuring it is always in sync with the underlying value.
        /// </summary>
        public bool HasAttentionNeeded
        {
            get
            {
                // Any value, including zero, counts as set; only null gives false.
                return _attentionNeededReasonId.HasValue;
            }
        }

        /// <summary> 
        /// True when either the order itself or at least one of its lines
        /// needs attention.
        /// </summary>
        public bool HasAnyAttentionNeeded
        {
            get
            {
                // For example, a null reason ID with a true line flag gives true here while
                // HasAttentionNeeded stays false; a reason ID of 7 with a false line flag gives
                // true for both.
                return _attentionNeededReasonId.HasValue || _hasLineAttentionNeeded;
            }
        }

        #endregion

        /// <summary>
        /// Gives the order number as the row's text, so a row whose OrderNumber is unset yields
        /// null.
        /// </summary>
        public override string ToString()
        {
            return OrderNumber;
        }


        /// <summary>
        /// Does the same as SelectInternal: it updates and announces Selected without calling
        /// ChildSelectionChanged on the parent.
        /// </summary>
        public void SetSelection(bool value)
        {
            _selected = value;
            OnPropertyChanged(nameof(Selected));
        }

        #endregion
    }
}
