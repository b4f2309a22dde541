/*
 * Holds the fixed English prompts, warnings and file-dialog texts of the e-commerce shipping
 * schedule as public constants, plus one method that builds the package reassignment success text
 * by joining the sale order ids with a comma and a space. The strings are const, so each calling
 * assembly gets its own copy at compile time, and an edited text shows only after those callers
 * are rebuilt.
 */
using System.Collections.Generic;

namespace OMS.ViewModels.EcommerceShippingSchedule
{
    /// <summary>
    /// Texts the e-commerce shipping schedule shows around assigning, exporting, merging and
    /// re-syncing its orders.
    /// </summary>
    public static class Labels
    {
        /// <summary>
        /// Worded as a yes or no question, as are the re-sync and re-pull texts below, and each
        /// speaks of the selected orders in the plural.
        /// </summary>
        public const string QuestionUnAssignTotalWeight = "Unassign the total weight from the selected orders?";
        public const string QuestionUnAssignCarrier = "Unassign the carrier and service from the selected orders?";
        public const string AnErrorOccuredWhileReassigningSaleOrdersWithPackage = "An error occurred while reassigning the sale orders with the package.";
        /// <summary>
        /// A bare file name rather than a sentence, unlike the other texts.
        /// </summary>
        public const string SaveFileExcelText = "EcommerceShippingSchedule";
        /// <summary>
        /// Uses the file-dialog filter form of a description and a pattern joined by a pipe, so a
        /// second pair needs another pipe between the pairs, e.g. "Excel files|*.xlsx|All
        /// files|*.*".
        /// </summary>
        public const string SaveReportExcel = "Excel files|*.xlsx";
        public const string SuccesMessageExportToFileTitle = "The file has been exported successfully.";
        public const string ShippingScheduleSelectOrderItemText = "Select at least one order.";
        public const string ShippingScheduleMultiSaleOrderText = "The selected orders belong to different sale orders.";
        public const string ShippingScheduleMultiStoreText = "The selected orders belong to different stores.";
        public const string QuestionBulkReSyncStatusToEcomMessageText = "Re-sync the status of the selected orders to the e-commerce channel?";
        public const string OneOfTheSelectedSOOrAlreadyShippedWarningText = "One of the selected sale orders is already shipped or transferred.";
        public const string QuestionBulkRePullOrderFromChannelMessageText = "Re-pull the selected orders from the channel?";

        /// <summary>
        /// The sale orders the package was reassigned to, listed by Id.
        /// </summary>
        public static string SaleOrdersSuccesfullyReassignedWithPackageMessage(IEnumerable<long> saleOrderIds) =>
            $"The package has been reassigned successfully for the sale orders: {string.Join(", ", saleOrderIds)}.";
    }
}
