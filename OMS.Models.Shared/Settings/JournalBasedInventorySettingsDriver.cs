/*
 * Checks and fills journal entry settings for journal-based inventory sync. Validate returns
 * readable messages when the sync is on but the asset journal start date or any of six account ids
 * is unset. ApplyDriver copies that start date and the landed cost asset account onto the
 * dependent journals and switches those journals on. The two share no state, and each works only
 * on the DTO passed in.
 */
using System.Collections.Generic;
using System.Linq;

namespace OMS.Models.Shared.Settings
{
    /// <summary>
    /// Journal-based inventory auto-configures dependent journal settings and validates required COA fields.
    /// </summary>
    public class JournalBasedInventorySettingsDriver
    {
        /// <summary>
        /// Returns an empty list when nothing is wrong, so callers test Count rather than null. The
        /// dto must not be null, because the first property read would throw.
        /// </summary>
        public IList<string> Validate(JournalEntrySettingsDto dto)
        {
            var errors = new List<string>();
            // With the sync off, nothing else is checked, even when accounts are unset.
            if (!dto.UseJournalBasedInventorySync)
            {
                return errors;
            }

            if (!dto.LandedCostAssetJournalStartDate.HasValue)
            {
                errors.Add("The Asset Journals From Date must be set.");
            }

            // Unset accounts are gathered first so they form one combined message instead of one
            // error each.
            var missingAccounts = new List<string>();
            if (!dto.LandedCostAssetChartOfAccountId.HasValue)
            {
                missingAccounts.Add("Inventory Asset COA");
            }

            if (!dto.DebitJournalChartOfAccountId.HasValue)
            {
                missingAccounts.Add("Sales COGS Debit COA");
            }

            if (!dto.DebitCustomerCreditCOGSJournalChartOfAccountId.HasValue)
            {
                missingAccounts.Add("Return COGS Credit COA");
            }

            if (!dto.DebitAdjustmentCOGSJournalChartOfAccountId.HasValue)
            {
                missingAccounts.Add("Adjustment COGS Debit COA");
            }

            if (!dto.DebitInvoiceLandedCostJournalChartOfAccountId.HasValue)
            {
                missingAccounts.Add("Sales Landed Cost Debit COA");
            }

            if (!dto.DebitCustomerCreditLandedCostJournalChartOfAccountId.HasValue)
            {
                missingAccounts.Add("Return Landed Cost Credit COA");
            }

            // For example, if the start date and only the Inventory Asset and Sales COGS Debit
            // accounts are unset, the result holds two entries: the date message and "The
            // following accounts must be configured: Inventory Asset COA, Sales COGS Debit COA."
            if (missingAccounts.Any())
            {
                errors.Add($"The following accounts must be configured: {string.Join(", ", missingAccounts)}.");
            }

            return errors;
        }

        /// <summary>
        /// Overwrites without checking UseJournalBasedInventorySync or calling Validate, so a null
        /// start date or asset account is copied as null onto every target field.
        /// </summary>
        public void ApplyDriver(JournalEntrySettingsDto dto)
        {
            // The three source values are read once up front. No assignment below writes them, so
            // every target receives the same values.
            var journalStartDate = dto.LandedCostAssetJournalStartDate;
            var creditJournalCoaShort = dto.LandedCostAssetChartOfAccount;
            var creditJournalCoaId = dto.LandedCostAssetChartOfAccountId;

            // Forces these eight switches on, and any false value set before is lost.
            dto.UseInvoiceJournalEntry = true;
            dto.UseCustomerCreditJournalEntry = true;
            dto.UseBillLandedCostJournalEntry = true;
            dto.UseVendorCreditLandedCostJournalEntry = true;
            dto.UseAdjustmentJournalEntry = true;
            dto.UseLandedCostAssetJournal = true;
            dto.RestrictCustomerInventoryItemsSync = true;
            dto.RestrictVendorInventoryItemsSync = true;

            // Seven start dates follow the single asset journal start date, so changing it and
            // running ApplyDriver again moves all of them together.
            dto.InvoiceJournalStartDate = journalStartDate;
            dto.CustomerCreditJournalStartDate = journalStartDate;
            dto.BillJournalStartDate = journalStartDate;
            dto.VendorCreditJournalStartDate = journalStartDate;
            dto.AdjustmentJournalStartDate = journalStartDate;
            dto.RestrictCustomerInventoryItemsSyncStartDate = journalStartDate;
            dto.RestrictVendorInventoryItemsSyncStartDate = journalStartDate;

            // The credit side of five postings takes the landed cost asset account, with both the
            // id and its object copied so each pair matches. Debit accounts and the bill and
            // vendor credit landed cost credit accounts are left as they are.
            dto.CreditJournalChartOfAccountId = creditJournalCoaId;
            dto.CreditJournalChartOfAccount = creditJournalCoaShort;

            dto.CreditCustomerCreditCOGSJournalChartOfAccountId = creditJournalCoaId;
            dto.CreditCustomerCreditCOGSJournalChartOfAccount = creditJournalCoaShort;
            dto.CreditAdjustmentCOGSJournalChartOfAccountId = creditJournalCoaId;
            dto.CreditAdjustmentCOGSJournalChartOfAccount = creditJournalCoaShort;
            dto.CreditInvoiceLandedCostJournalChartOfAccountId = creditJournalCoaId;
            dto.CreditInvoiceLandedCostJournalChartOfAccount = creditJournalCoaShort;
            dto.CreditCustomerCreditLandedCostJournalChartOfAccountId = creditJournalCoaId;
            dto.CreditCustomerCreditLandedCostJournalChartOfAccount = creditJournalCoaShort;
        }
    }
}
