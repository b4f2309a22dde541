using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;

namespace OMS.Models.Shared
{
    /// <summary>
    /// A document linked to an order; OrderItemIdsStr is a raw form that Map turns into
    /// OrderItemIds.
    /// </summary>
    public class ConnectedObjectDto : NameDto, IStatusDocument
    {
        public ConnectedObjectDto()
        {
            // Starts with an empty list so callers can add to it without a null check.
            OrderItemIds = new List<long>();
        }

        public long SourceId { get; set; }

        /// <summary>
        /// The ship order line the object is connected to, when it is connected to one.
        /// </summary>
        public long? ShipOrderItemId { get; set; }

        /// <summary>
        /// The pallet build line of the object, when it is one.
        /// </summary>
        public long? PalletBuildLineId { get; set; }
        public BusinessObjectType Type { get; set; }
        public int? ObjectStatus { get; set; }
        public int? ObjectSubStatus { get; set; }
        public bool IsDraft { get; set; }
        public bool HasError { get; set; }
        public string ErrorMessage { get; set; }
        public DateTime? Date { get; set; }
        public string StatusValue { get; set; }
        public string StatusColor { get; set; }

        /// <summary>
        /// Built from the type's display name plus Name, for example a type name followed by a
        /// space and the document name.
        /// </summary>
        public string DisplayName { get { return $"{AttributeHelper.GetName<BusinessObjectType>(Type)} {Name}"; } }

        public bool ForceNotBlocking { get; set; }

        public bool LinkedByInventories { get; set; }

        /// <summary>
        /// Not serialized; it holds only the raw semicolon list before Map runs.
        /// </summary>
        [JsonIgnore] public string OrderItemIdsStr { get; set; }

        public IList<long> OrderItemIds { get; set; }
        public long? TransferOrderItemId { get; set; }
        public string CustomerName { get; set; }
        public bool IsDropShip { get; set; }

        /// <summary>
        /// How the linked purchase order line is tied to this order, and the quantity linked.
        /// </summary>
        public IList<OMS.Shared.Common.Enums.PurchaseOrder.ConnectedObjectLabel> ConnectedObjectLabels { get; set; }
        public decimal? LinkToOrderQty { get; set; }
        public OMS.Shared.Common.Enums.PurchaseOrder.ConnectedObjectType? ConnectedObjectType { get; set; }

        /// <summary>
        /// Splits OrderItemIdsStr on semicolons, drops empty parts and duplicates: "5;;7;5" gives
        /// [5, 7]. A null string gives an empty list. A part that is not a number throws
        /// FormatException.
        /// </summary>
        public void Map()
        {
            OrderItemIds = OrderItemIdsStr?.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries).Distinct()
                               .Select(long.Parse).ToList() ?? new List<long>();
        }
    }
}
