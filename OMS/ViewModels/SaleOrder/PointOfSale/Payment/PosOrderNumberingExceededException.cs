using System;

namespace OMS.ViewModels.SaleOrder.PointOfSale;

/// <summary>
/// The invoice numbering of a prefix has run out: no number is left for the order.
/// </summary>
public class PosOrderNumberingExceededException : Exception
{
    public PosOrderNumberingExceededException(string number, string prefix)
        : base(MessagesManager.Dialogs.ExceededInvoiceNumberingMessage(number, prefix))
    {
        Number = number;
        Prefix = prefix;
    }

    public string Number { get; }

    public string Prefix { get; }
}
