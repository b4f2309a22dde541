using Newtonsoft.Json;
using OMS.Models.Shared.ShipOrder;

namespace OMS.Models.Shared.Reports.ShipOrder
{
    /// <summary>
    /// Ship order print request that carries the loaded order and item data.
    /// </summary>
    public class ShipOrderReportRequestModel : ReportRequestModel<ShipOrderDto, ShipOrderItemDto>
    {
        public bool PrintByOrderQty { get; set; }
        public bool IsPelvevexReport { get; set; }
        public string TrackingNumber { get; set; }
        public long? SaleOrderId { get; set; }
        /// <summary>
        /// This value depends on {UserSettingsNames.AllowPrintTwo} and {UserSettingsNames.AllowPrintTwoPackingSlipsInsteadOfInvoices} settings values.
        /// Choose only one(Print Two) or Print another two(packing slips instead of invoice) according to these settings values.
        /// </summary>
        public bool CheckPrintTwoInvoicesAndPackingSlipsSetting { get; set; }
        public bool PrintByDeposit { get; set; }

        /// <summary>
        /// Obsolete
        /// Use CheckPrintTwoInvoicesAndPackingSlipsSetting
        /// </summary>
        [JsonIgnore]
        public bool? PrintTwo { get; set; }
        public bool IsPosDraft { get; set; }
        public bool IsSmall { get; set; }
    }
}
