/*
 * Posts a quote request Excel report contract to the CreateQuoteRequestListReport endpoint under
 * Reports and QuoteRequestReport, and returns the server's response as a stream.
 */
using System.IO;
using System.Threading.Tasks;
using OMS.Core.Base;
using OMS.Models.Shared.QuoteRequest;

namespace OMS.Remote.Services.Orders;

public class QuoteRequestReportService
{
    private readonly HttpApiClient _httpClient;

    public QuoteRequestReportService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;
        _httpClient.SetRootSegments("Reports", "QuoteRequestReport");
    }

    public async Task<Stream> BuildExcelReport(QuoteRequestExcelReportContract contract)
    {
        return await _httpClient.PostStream("CreateQuoteRequestListReport", contract, false);
    }
}
