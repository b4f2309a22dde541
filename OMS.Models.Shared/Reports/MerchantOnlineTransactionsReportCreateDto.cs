/*
 * Bundles a payment provider type with the list of merchant online transaction rows a report is
 * created from.
 */
using OMS.Models.Shared.Payment.Merchant.Enums;

namespace OMS.Models.Shared.Reports;

public class MerchantOnlineTransactionsReportCreateDto
{
    public PaymentProviderType ProviderType { get; set; }
    public List<MerchantOnlineTransactionsReportListItemDto> Models { get; set; }
}
