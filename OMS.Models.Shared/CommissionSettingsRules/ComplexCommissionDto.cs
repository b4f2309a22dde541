/*
 * One profit-percent band and its commission, and CommissionReportItemDto holds a list of these.
 */
namespace OMS.Models.Shared.CommissionSettingsRules
{
    public class ComplexCommissionDto
	{
        public decimal? StartProfitPercent { get; set; }
        public decimal? UpToProfitPercent { get; set; }
        public decimal? Commission { get; set; }
    }
}
