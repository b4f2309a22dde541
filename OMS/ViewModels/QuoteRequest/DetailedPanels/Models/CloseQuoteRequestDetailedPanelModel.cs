/*
 * Carries a list of quote request list items together with a text reason.
 */
using System.Collections.Generic;
using OMS.Models.Shared.QuoteRequest.List;

namespace OMS.ViewModels.QuoteRequest.DetailedPanels.Models;

public class CloseQuoteRequestDetailedPanelModel
{
    public IList<QuoteRequestListItemDto> QuoteRequests { get; set; }

    public string Reason { get; set; }
}
