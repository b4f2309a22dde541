using System.ComponentModel;

namespace OMS.Shared.Common.Enums.QuoteRequest
{
    /// <summary>
    /// How a quote request is opened; read by the edit panel, which completes a view-only request
    /// that is not closed yet. None is 0 so an unset mode does nothing.
    /// </summary>
    public enum QuoteRequestMode
    {
        [Description("")]
        None = 0,
        [Description("View Only")]
        ViewOnly = 1
    }
}
