using OMS.Domain.Enums;

namespace OMS.Domain.Models.PointOfSale
{
    /// <summary>
    /// Values returned from the point-of-sale add-item dialog; Rate and Qty stay null when they are
    /// not entered.
    /// </summary>
    public class AddItemPOSDialogResult
    {
        public string ItemName { get; set; }

        public decimal? Rate { get; set; }

        public decimal? Qty { get; set; }

        public string Description { get; set; }

        public string Tag { get; set; }

        public ControlMode Mode { get; set; }

        public bool ShowDescriptionAndTag { get; set; }
    }
}
