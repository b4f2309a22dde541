/*
 * Per-customer SSCC settings: whether to generate a label, the company prefix, and whether the
 * SSCC label prints as the carton label.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Customer.Integrations
{
    public class CustomerSsccSettingDto : BaseDto
    {
        public bool GenerateLabel { get; set; }
        public string SsccCompanyPrefix { get; set; }
        public bool PrintSsccLabelAsCartonLabel { get; set; }
    }
}
