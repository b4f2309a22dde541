using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Customer
{
    /// <summary>
    /// Label print flags for one customer, including GeneratePelvevexLabel.
    /// </summary>
    public class CustomerLabelPrintSettingsDto : BaseDto
    {
        public bool UseLabelPrintSettings { get; set; }
        public bool PrintFromOnLabel { get; set; }
        public bool PrintToOnLabel { get; set; }
        public bool DoNotPrintExternalPackingSlip { get; set; }
        public bool GeneratePelvevexLabel { get; set; }
    }
}
