/*
 * Collects the chart-of-account ids that company settings use for inventory-related journal
 * postings into one list of distinct ids. It covers COGS, landed cost, adjustment and landed cost
 * asset accounts, and it only reads the settings.
 */
using System.Collections.Generic;
using System.Linq;

namespace OMS.Models.Shared.Settings
{
    public class InventoryAssetAccountResolver
    {
        public IList<long> GetCandidateAccountIds(CompanySettingsDto settings)
        {
            // A null settings object gives an empty list rather than an exception.
            if (settings == null)
            {
                return new List<long>();
            }

            // Fifteen nullable ids are listed, unset ones are dropped and repeats are merged. For
            // example, if both the debit and credit journal ids are 42 and all others are null,
            // the result is a single 42. An empty result means no account is configured.
            return new long?[]
            {
                settings.DebitJournalChartOfAccountId,
                settings.CreditJournalChartOfAccountId,
                settings.DebitInvoiceLandedCostJournalChartOfAccountId,
                settings.CreditInvoiceLandedCostJournalChartOfAccountId,
                settings.DebitCustomerCreditCOGSJournalChartOfAccountId,
                settings.CreditCustomerCreditCOGSJournalChartOfAccountId,
                settings.DebitCustomerCreditLandedCostJournalChartOfAccountId,
                settings.CreditCustomerCreditLandedCostJournalChartOfAccountId,
                settings.DebitAdjustmentCOGSJournalChartOfAccountId,
                settings.CreditAdjustmentCOGSJournalChartOfAccountId,
                settings.DebitBillLandedCostJournalChartOfAccountId,
                settings.CreditBillLandedCostJournalChartOfAccountId,
                settings.DebitVendorCreditLandedCostJournalChartOfAccountId,
                settings.CreditVendorCreditLandedCostJournalChartOfAccountId,
                settings.LandedCostAssetChartOfAccountId,
            }
            .Where(id => id.HasValue)
            .Select(id => id.Value)
            .Distinct()
            .ToList();
        }
    }
}
