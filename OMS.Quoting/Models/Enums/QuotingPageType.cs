/*
 * QuoteRequest is 0 and Quote 1; Quotes is pinned at 2.
 */
namespace OMS.Quoting.Models.Enums;

public enum QuotingPageType
{
    QuoteRequest,
    Quote,

    Quotes = 2,
}
