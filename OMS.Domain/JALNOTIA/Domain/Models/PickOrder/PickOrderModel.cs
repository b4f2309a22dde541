/*
 * Describes a pick order header: its dates, warehouse, statuses, Items lines, the customers, zones
 * and orders it covers, its weight, pallet, case and CBM totals, its pick and check users with
 * start and end times, and its shipping details. Several properties carry an EmailShortcut
 * attribute naming an EmailShortcutType, and ReportPaths is keyed by that same enum. The text
 * properties built from the lists join names with "; ". Apart from these computed getters it holds
 * no logic.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using OMS.Domain.Models.Note;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.PickOrder.Enums;
using OMS.Models.Shared.ShipOrder;
using OMS.Models.Shared.User;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Enums.PickOrder;
using OMS.Shared.Common.Enums.ShipOrders;

namespace OMS.Domain.Models.PickOrder
{
    public class PickOrderModel : NumberDto, IParentOrderItemCustomData
    {
        /// <summary>
        /// Each EmailShortcut attribute ties its property to one EmailShortcutType value. The
        /// computed properties further down carry the same attribute, so they are tagged the same
        /// way as the stored ones.
        /// </summary>
        [EmailShortcut(EmailShortcutType.POOrderComplete_PickOrder_Date)]
        public DateTime? Date { get; set; }

        [EmailShortcut(EmailShortcutType.EditEmailBodyForm_ShipDate_ShipDate)]
        public DateTime? ShipDate { get; set; }
        
        [EmailShortcut(EmailShortcutType.SalesOrderComplete_RequestedDeliveryDate)]
        public DateTime? RequestedShipDate { get; set; }

        public NameDto Warehouse { get; set; }
        
        [EmailShortcut(EmailShortcutType.EditEmailBodyForm_CreatedBy_CreatedBy)]
        public string CreatedBy { get; set; }
    
        public string Memo { get; set; }
    
        public PickOrderStatus Status { get; set; }
    
        public PickOrderSubStatus SubStatus { get; set; }
    
        public PickOrderVerificationStatus VerificationStatus { get; set; }
    
        /// <summary>
        /// Items and Zones have no initializer and are null until set, while Customers, ShipOrders,
        /// SaleOrders, TransferOrders and ShipOrderTypes start as empty lists.
        /// </summary>
        public IList<PickOrderItemModel> Items { get; set; }
    
        public IList<NameDto> Customers { get; set; } = new List<NameDto>();
    
        public IList<NameDto> Zones { get; set; }
    
        public IList<ShipOrderRouteDto> ShipOrders { get; set; } = new List<ShipOrderRouteDto>();

        public IList<NameDto> SaleOrders { get; set; } = new List<NameDto>();

        public IList<NameDto> TransferOrders { get; set; } = new List<NameDto>();

        public IList<ShipOrderType> ShipOrderTypes { get; set; } = new List<ShipOrderType>();

        public string Barcode { get; set; }
    
        public PickOrderCaseLooseType CaseLooseType { get; set; }
    
        public string ScacCodes { get; set; }
        
        public ObservableCollection<OrderNoteModel> Notes { get; set; }
        
        public bool IsFullyScanned { get; set; }

        public decimal TotalWeight { get; set; }

        public decimal TotalPallets { get; set; }

        public decimal TotalCases { get; set; }

        public decimal TotalCBM { get; set; }
        
        /// <summary>
        /// PickUsers starts empty, which PickUserNames relies on. CheckUsers is read by no getter
        /// here and stays null until set.
        /// </summary>
        public ObservableCollection<UserListItemDto> PickUsers { get; set; } = new ObservableCollection<UserListItemDto>();
        
        public OrderCustomDataInfoModel CustomDataInfoModel { get; set; }

        public decimal ShoSummaryTotalQty { get; set; }

        public decimal ShoSummaryPickedQty { get; set; }

        public decimal ShoSummaryTotalPallets { get; set; }

        public decimal ShoSummaryTotalWeight { get; set; }
        
        public ObservableCollection<UserListItemDto> CheckUsers { get; set; }
        
        public bool IsQcRequired { get; set; }

        public bool AttentionNeeded { get; set; }

        public string AttentionNeededMemo { get; set; }

        public string AttentionNeededByUserName { get; set; }

        public DateTime? AttentionNeededDate { get; set; }

        public DateTime? PickerStartTime { get; set; }

        public DateTime? PickerEndTime { get; set; }

        public DateTime? CheckerStartTime { get; set; }

        public DateTime? CheckerEndTime { get; set; }

        /// <summary>
        /// Null unless both times are set; otherwise it is end minus start. For example, 09:00 to
        /// 10:30 gives 1:30, and an end before the start gives a negative span.
        /// </summary>
        public TimeSpan? TotalPickerTime => PickerStartTime.HasValue && PickerEndTime.HasValue ? PickerEndTime.Value - PickerStartTime.Value : null;

        /// <summary>
        /// Follows the same rule as TotalPickerTime, applied to the checker start and end times.
        /// </summary>
        public TimeSpan? TotalCheckerTime => CheckerStartTime.HasValue && CheckerEndTime.HasValue ? CheckerEndTime.Value - CheckerStartTime.Value : null;
        
        [EmailShortcut(EmailShortcutType.RequestAcceptedSendEmailForm_CustomerNames_Customer)]
        public string CustomerNames => string.Join("; ", Customers.Select(x => x.Name));
        
        [EmailShortcut(EmailShortcutType.RequestAcceptedSendEmailForm_SaleOrderNumbers_SaleOrder)]
        public string SaleOrderNumbers => string.Join("; ", SaleOrders.Select(x => x.Name));

        [EmailShortcut(EmailShortcutType.EditEmailBodyForm_ShipOrders_ShipOrders)]
        public string ShipOrderNumbers => string.Join("; ", ShipOrders.Select(x => x.Name));

        [EmailShortcut(EmailShortcutType.PickOrder)]
        public string PcNumber => base.Number;

        [EmailShortcut(EmailShortcutType.POOrderComplete_PickOrder_PickUsers)]
        public string PickUserNames => string.Join("; ", PickUsers.Select(x => x.Name));

        /// <summary>
        /// Starts as an empty dictionary keyed by EmailShortcutType, the same enum the attributes
        /// above use, so each shortcut type can hold at most one path.
        /// </summary>
        public IDictionary<EmailShortcutType, string> ReportPaths { get; set; } = new Dictionary<EmailShortcutType, string>();

        /// <summary>
        /// The kind of document this is, for the screens that handle several order types.
        /// </summary>
        public BusinessObjectType Type => BusinessObjectType.PickOrder;

        /// <summary>
        /// The customer's own reference number for the order.
        /// </summary>
        public string InCustomerReferenceNumber { get; set; }

        public string ShippingName { get; set; }

        public string ShippingAddress { get; set; }

        public string ShippingAddress2 { get; set; }

        public string ShippingCity { get; set; }

        public string ShippingState { get; set; }

        /// <summary>
        /// The company settings the order's save checks read; null when the order was loaded
        /// without them.
        /// </summary>
        public OMS.Models.Shared.Settings.CompanySettingsDto Company { get; set; }

        /// <summary>
        /// The validation rules sent with the order when it is processed.
        /// </summary>
        public OMS.Models.Shared.PickOrder.OrderValidationRulesViewModel OrderValidationRules { get; set; }
    }
}
