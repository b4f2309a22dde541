/*
 * Carries a pick order's fields, its related collections and a set of read-only properties derived
 * from them. The derived properties join names from the collections or parse the stored id string,
 * so they always reflect the current list contents. Properties tagged with EmailShortcut are bound
 * to EmailShortcutType values, and ReportPaths holds report paths keyed by the same enum. Each
 * collection starts out empty, so the joins and the parser work on a new instance without any
 * setup.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.PickOrder.Enums;
using OMS.Models.Shared.ShipOrder;
using OMS.Models.Shared.User;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Enums.PickOrder;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models.Address;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OMS.Models.Shared.PickOrder
{
    public class PickOrderDto : NumberDto, IContainsWarehouse, ITargetNotes, IParentOrderItemCustomData
    {
        [EmailShortcut(EmailShortcutType.CurrentDate)]
        public DateTime Date { get; set; }

        [EmailShortcut(EmailShortcutType.ShipDate1)]
        public DateTime? ShipDate { get; set; }

        [EmailShortcut(EmailShortcutType.RequestedShipDate)]
        public DateTime? RequestedShipDate { get; set; }

        /// <summary>
        /// Left out of JSON output, so serialized data carries the warehouse only through the
        /// Warehouse name object.
        /// </summary>
        [JsonIgnore]
        public long? WarehouseId { get; set; }
        public NameDto Warehouse { get; set; }
        [EmailShortcut(EmailShortcutType.CreatedBy)]
        public string CreatedBy { get; set; }
        public string Memo { get; set; }
        public PickOrderStatus Status { get; set; }
        public PickOrderSubStatus SubStatus { get; set; }

        public PickOrderVerificationStatus VerificationStatus { get; set; }
        public DateTime? AwaitingVerificationDateTime { get; set; }

        public long? VerifiedById { get; set; }
        public string VerifiedByName { get; set; }
        public DateTime? VerifiedDateTime { get; set; }

        public string Barcode { get; set; }

        public PickOrderCaseLooseType CaseLooseType { get; set; }
        public bool IsSplitted { get; set; }
        public bool IsQcRequired { get; set; }

        public string ScacCodes { get; set; }

        public string ShipOrderIdsStr { get; set; }
        /// <summary>
        /// The id list is rebuilt from ShipOrderIdsStr on every read, so changes made to the
        /// returned list are not kept; set ShipOrderIdsStr to change it. For example, "3;7;3"
        /// splits into "3", "7", "3", the duplicate text is dropped, and the result is [3, 7].
        /// Because Distinct runs on the text before conversion, "5;05" yields [5, 5]. A null string
        /// gives an empty list. Every segment must parse as a long: an empty string or a trailing
        /// ';' produces an empty segment, and Convert.ToInt64 then throws.
        /// </summary>
        public IList<long> ShipOrderIds
        {
            get => ShipOrderIdsStr?.Split(';')
                .Distinct()
                .Select(x => Convert.ToInt64(x))
                .ToList() ?? new List<long>();
        }

        public bool IsFullyScanned { get; set; }
        public bool IsDeleted { get; set; }

        public PickOrderPackingTotalsDto PackingTotals { get; set; }

        public bool AttentionNeeded { get; set; }
        public string AttentionNeededMemo { get; set; }
        public string AttentionNeededByUserName { get; set; }
        public DateTime? AttentionNeededDate { get; set; }
        public DateTime? PickerStartTime { get; set; }
        public DateTime? PickerEndTime { get; set; }
        public DateTime? CheckerStartTime { get; set; }
        public DateTime? CheckerEndTime { get; set; }

        public OrderCustomDataInfoModel CustomDataInfoModel { get; set; }

        public IList<UserListItemDto> CheckUsers { get; set; } = new List<UserListItemDto>();
        public IList<NameDto> Zones { get; set; } = new List<NameDto>();
        public IList<OrderNoteDto> Notes { get; set; } = new List<OrderNoteDto>();
        public IList<UserListItemDto> PickUsers { get; set; } = new List<UserListItemDto>();

        public decimal ShoSummaryTotalQty { get; set; }
        public decimal ShoSummaryPickedQty { get; set; }
        public decimal ShoSummaryTotalPallets { get; set; }
        public decimal ShoSummaryTotalWeight { get; set; }
        public decimal ShoSummaryPrintedPalletsCount { get; set; }

        public IList<OrderAddressDto> OrderAddresses { get; set; } = new List<OrderAddressDto>();

        public IList<PickOrderItemDto> Items { get; set; } = new List<PickOrderItemDto>();
        public IList<NameDto> Customers { get; set; } = new List<NameDto>();
        public IList<ShipOrderRouteDto> ShipOrders { get; set; } = new List<ShipOrderRouteDto>();
        public IList<ShipOrderType> ShipOrdersTypes { get; set; } = new List<ShipOrderType>();
        public IList<NameDto> SaleOrders { get; set; } = new List<NameDto>();
        public IList<NameDto> TransferOrders { get; set; } = new List<NameDto>();

        public PickOrderLtlInfoModel LtlInfo { get; set; }

        /// <summary>
        /// Joins customer names with "; ", so customers A and B give "A; B" and an empty list gives
        /// an empty string; the same holds for the sale order, ship order and picker joins below.
        /// </summary>
        [EmailShortcut(EmailShortcutType.CustomerNames)]
        public string CustomerDisplayNames => string.Join("; ", Customers.Select(x => x.Name));
        
        [EmailShortcut(EmailShortcutType.SONumber)]
        public string SaleOrderNumbers => string.Join("; ", SaleOrders.Select(x => x.Name));
        [EmailShortcut(EmailShortcutType.SoArrayNumber)]
        public string ShipOrderNumbers => string.Join("; ", ShipOrders.Select(x => x.Name));
        /// <summary>
        /// Returns the inherited Number unchanged, so that one value can be tagged under a separate
        /// shortcut type.
        /// </summary>
        [EmailShortcut(EmailShortcutType.PCNumber)] public string PcNumber => Number;
        [EmailShortcut(EmailShortcutType.PickerName)]
        public string PickUserNames => string.Join("; ", PickUsers.Select(x => x.Name));
        /// <summary>
        /// Only the first note's text is used and any later notes are ignored. An empty Notes list
        /// gives string.Empty, and a null first entry gives null. The property is excluded from
        /// JSON.
        /// </summary>
        [JsonIgnore]
        [EmailShortcut(EmailShortcutType.Note)]
        public string FormattedNotes => Notes.IsEmpty() ? string.Empty : Notes.FirstOrDefault()?.Text;
        
        /// <summary>
        /// Holds report paths keyed by shortcut type; it starts empty, and each key can hold only
        /// one path.
        /// </summary>
        public IDictionary<EmailShortcutType, string> ReportPaths { get; set; } = new Dictionary<EmailShortcutType, string>();

        /// <summary>
        /// Returns Number, so string formatting and debugger views show the order number.
        /// </summary>
        public override string ToString()
        {
            return Number;
        }
    }
}
