using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Quoting.Models.Enums
{
    /// <summary>
    /// Name and Description hold the same label text.
    /// </summary>
    public enum TenderOrderType
    {
        [Description("Available Order")]
        [Name("Available Order")]
        AvailableOrder = 0,
        [Description("Rate Quote")]
        [Name("Rate Quote")]
        RateQuote = 1
    }
}
