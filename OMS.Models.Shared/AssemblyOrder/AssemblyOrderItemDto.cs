/*
 * One assembly order line as sent to clients: item, description, ordered quantity, unit of
 * measure, cost and amount, stock figures, group and production request links, status, allocation
 * type and picking state. Lines nest through ChildItems, and RequestsInfo lists the production
 * requests tied to the line. Notes and descriptions are exposed through ITargetNotes and
 * ITargetOrderDescription.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Notes;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.AssemblyOrder;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.UnitOfMeasure.Models;
using System.Collections.Generic;

namespace OMS.Models.Shared.AssemblyOrder
{
    public class AssemblyOrderItemDto : BaseDto, UnitOfMeasure.Models.IUnitOfMeasured, ITargetNotes, ITargetOrderDescription
    {
        /// <summary>
        /// ChildItems and RequestsInfo start as empty lists, so they can be appended to at once.
        /// Notes and Descriptions are not set here and start as null.
        /// </summary>
        public AssemblyOrderItemDto()
        {
            ChildItems = new List<AssemblyOrderItemDto>();
            RequestsInfo = new List<RelatedProductionRequestsInfo>();
        }

        public long? AssemblyOrderId { get; set; }

        public long? GroupId { get; set; }

        /// <summary>
        /// ItemId and UnitOfMeasureId below are not serialized, and JSON carries the nested Item
        /// and UnitOfMeasure objects instead.
        /// </summary>
        [JsonIgnore]
        public long? ItemId { get; set; }

        public SellingItemModel Item { get; set; }

        public string Description { get; set; }

        public decimal? Ordered { get; set; }

        [JsonIgnore]
        public long? UnitOfMeasureId { get; set; }

        public UnitOfMeasureDto UnitOfMeasure { get; set; }

        public decimal? ItemCost { get; set; }

        public decimal Amount { get; set; }

        public decimal? InStockQty { get; set; }

        public decimal? AvailableQty { get; set; }

        public decimal? ReceivedQty { get; set; }

        public long? ItemGroupItemId { get; set; }

        public decimal? OrderedInGroup { get; set; }

        public long? ProductionRequestId { get; set; }

        public AssemblyOrderItemStatus Status { get; set; }

        public AllocationType AllocationType { get; set; }

        /// <summary>
        /// Holds nested lines of this same type, so a line tree can reach any depth.
        /// </summary>
        public IList<AssemblyOrderItemDto> ChildItems { get; set; }

        public IList<RelatedProductionRequestsInfo> RequestsInfo { get; set; }

        public PickedStatus PickedStatus { get; set; }

        public IList<OrderNoteDto> Notes { get; set; }

        public IList<OrderDescriptionDto> Descriptions { get; set; }

        public string SourceNumber { get; set; }
    }
}
