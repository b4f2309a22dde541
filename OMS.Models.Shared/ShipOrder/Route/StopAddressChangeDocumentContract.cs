using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.ShipOrder.Route
{
    /// <summary>
    /// Documents that already exist on the route and may need their snapshot address on the
    /// route stop synced to a new source entity. The frontend reports only docs whose parent
    /// Sales Order was newly changed by the user; stops not in this list are left untouched, so
    /// their snapshot keeps pointing at whatever entity it was originally created from.
    /// </summary>
    public class StopAddressChangeDocumentContract
    {
        public long? ShipOrderId { get; set; }
        public long? AdditionalOrderId { get; set; }
        public BusinessObjectType AdditionalOrderType { get; set; }

        /// <summary>
        /// True for docs the user just moved/added in this save. Used by the address-change sync
        /// to recognize cross-route pickups whose AdditionalOrderId is already on this route — the
        /// route's date-scope filter would otherwise drop them from the used set and the doc would
        /// be silently treated as a fresh add.
        /// </summary>
        public bool IsEdited { get; set; }
    }
}
