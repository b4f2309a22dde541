namespace OMS.Models.Shared.EcommerceShippingSchedule
{
    /// <summary>
    /// LTL tracking/label state for a shipment. Used by SIE to decide whether to show the Print LTL Label action.
    /// </summary>
    public class ShipOrderLtlInfoModel
    {
        /// <summary>
        /// The shipment that this LTL label state describes.
        /// </summary>
        public long ShipOrderId { get; set; }

        /// <summary>True if the user may create an LTL label (has unassigned BOL tracking). Label may already exist.</summary>
        public bool CanCreateLabel { get; set; }

        /// <summary>True if at least one LTL label PDF has been created for this shipment.</summary>
        public bool HasLabel { get; set; }

        /// <summary>Comma-separated PRO/tracking numbers for display, or null if none.</summary>
        public string TrackingNumbers { get; set; }
    }
}
