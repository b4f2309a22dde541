namespace OMS.Quoting.Models.Enums;

/// <summary>
/// Tells which kind of page the quoting screen is showing.
/// </summary>
public enum QuotingPageType
{
    QuoteRequest,
    Quote,

    // Read by the code, not declared in the first commit: values continue after the highest.
    Quotes = 2,
}
