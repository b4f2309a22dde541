namespace OMS.Models.Shared.Reports.ShipOrder
{
    /// <summary>
    /// Ship order print request by Ids, with the same flags as ShipOrderReportRequestModel.
    /// </summary>
    public class ShipOrderReportRequestByIdsModel : ReportRequestByIdsModel
    {
        public bool PrintByOrderQty { get; set; }
        public bool IsPelvevexReport { get; set; }
        public string TrackingNumber { get; set; }
        /// <summary>
        /// This value depends on {UserSettingsNames.AllowPrintTwo} and {UserSettingsNames.AllowPrintTwoPackingSlipsInsteadOfInvoices} settings values.
        /// Choose only one(Print Two) or Print another two(packing slips instead of invoice) according to these settings values.
        /// </summary>
        public bool CheckPrintTwoInvoicesAndPackingSlipsSetting { get; set; }
        public bool PrintByDeposit { get; set; }
    }
}
