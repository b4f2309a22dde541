namespace OMS.ViewModels.Reports;

/// <summary>
/// Prompts the report screens show in their file dialogs.
/// </summary>
public static class Messages
{
    public const string GiveNameForFile = "Give a name for the file";

    // Read by the production line schedule list's schedule questions and file exports.
    public const string scheduleQuestion = "Schedule the selected requests?";
    public const string reScheduleQuestion = "Reschedule the selected requests?";
    public const string wasSavedSuccessfully = "The file was saved successfully.";
    public const string unableToSave_sBecause_s = "Unable to save {0} because {1}";
    public const string excel_file = "Excel file";
    public const string pdf_file = "PDF file";
    public const string error = "Error";

    // Read by the daily sales summary's export.
    public const string ExportExcelComplete = "The Excel file was exported.";

    // Read by the ship order editor's past-due check and shipping overrides.
    public const string OrderValidationPastDueSearcMessage = "The customer has past-due orders; the order cannot be shipped until they are paid.";
    public const string ApprovalApplicationOpened = "Approval application opened from the ship order.";
    public const string PaymentRequiredByAccountLock = "Payment is required before this order can ship: the customer's account is locked.";
    public const string PaymentRequiredByAccountLockApproved = "The shipping approval was granted; payment is still required before this order can ship.";
    public const string BooleanSalesOrderShippungApprovalMessage = "Shipping approval required";
    public const string OMS_Message_SplitableItemsInfo = "Some lines ship from more pallets than are assigned to the order. The order will be split into one order a pallet. Continue?";
    public const string ShipQtyExceedsAvailableAdjust = "Some lines ship more than is available. Adjust the inventory so they can ship? (No or Cancel stops the save.)";
    public const string SerialNumbersCountMismatch = "The serial numbers of {0} do not match the quantity shipped ({1} entered, {2} shipped).";
    public const string BooleanSalesOrderShippungApprovalMessageDescription = "The account lock blocks this order from shipping until the approval is granted.";

    /// <summary>
    /// Asks whether to delete the order named, without printing anything of it first.
    /// </summary>
    public static System.Windows.MessageBoxResult DeleteOrderNoPrint(string orderName)
    {
        return OMS.ViewModels.Core.Locators.DependencyLocatorBase.Resolve<OMS.ViewModels.Core.Helpers.MessageDialog>()
            .Show($"Are you sure you want to delete this {orderName}?", OMS.Shared.Common.Enums.MessageType.Question, System.Windows.MessageBoxButton.YesNo);
    }
}

/// <summary>
/// Fills a message's {0}, {1}... places with the given values.
/// </summary>
public static class MessagesFormatExtensions
{
    public static string Format(this string message, params object[] args) => string.Format(message, args);
}
