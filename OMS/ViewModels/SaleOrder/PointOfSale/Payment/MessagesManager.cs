/*
 * Fixed point-of-sale texts: MessagesManager groups the messages shown when a payment cannot go
 * on, as dialog texts and warnings, and PosMessages holds texts about the order's items. Two texts
 * are built from their arguments by interpolation, and the numbering-exceeded exception takes its
 * message from one of them.
 */
namespace OMS.ViewModels.SaleOrder.PointOfSale;

/// <summary>
/// The texts the point of sale shows when a payment cannot go on.
/// </summary>
public static class MessagesManager
{
    public static class Dialogs
    {
        /// <summary>
        /// Number and prefix go in as given, so a null one leaves an empty gap in the text.
        /// </summary>
        public static string ExceededInvoiceNumberingMessage(string number, string prefix) =>
            $"The invoice numbering for prefix {prefix} is exhausted (last number {number}). Set up a new numbering range before taking payments.";

        public const string ItemWithoutSubtotalMessage = "The order has no subtotal. Add items with a price before taking payment.";

        public const string ValidLotsMessage = "Some items have no valid lot. Choose a lot for every item before taking payment.";

        public const string ElectronicInvoiceRNCOrCedulaRequired = "Electronic invoicing requires the customer's tax id (RNC or Cédula).";
    }

    public static class Warnings
    {
        public const string PaymentPanelRequired = "The payment panel is not available, so the payment cannot be taken.";
    }
}

/// <summary>
/// Point-of-sale texts about the items of an order.
/// </summary>
public static class PosMessages
{
    public const string VariantProduct_NotChosenBody = "Choose the variant of every variant product before taking payment.";

    /// <summary>
    /// For example, limit 50 and count 62 give "at most 50 items; this one has 62".
    /// </summary>
    public static string ItemCountLimitExceeded(int limit, int count) =>
        $"A ticket may have at most {limit} items; this one has {count}. Split the sale into several tickets.";
}
