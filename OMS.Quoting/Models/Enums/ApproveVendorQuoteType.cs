/*
 * Options for the other quotes: keep open, close, reject, or None.
 */
namespace OMS.Quoting.Models.Enums;

public enum ApproveVendorQuoteType
{
    None,
    KeepOpenAnotherQuotes,
    CloseAnotherQuotes,
    RejectAnotherQuotes,
}
