/*
 * Asks the server to build CRM inventory reports: the PDF and Excel exports come back as streams,
 * and the email variant returns a CrmInventoryHtmlReportModel instead. Each call carries a
 * configurator model typed by the inventory filter and the inventory item row, so the rows in a
 * report are chosen by that filter.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Crm.ExportFileConfigurator;
using OMS.Models.Shared.Crm.Inventory;
using OMS.Models.Shared.Filter.Crm;
using OMS.Reports.DataSources.CrmItems;
using System.IO;

namespace OMS.Remote.Services.Crm;

public class CrmInventoryReportService
{
    private readonly HttpApiClient _httpClient;

    public CrmInventoryReportService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;
        _httpClient.SetRootSegments("CrmInventoryReports");
    }

    /// <summary>
    /// Only the PDF build takes ExportPdfConfiguratorModel; the two Excel builds share
    /// ExportFileConfiguratorModel and differ only by action name.
    /// </summary>
    public async Task<Stream> BuildInventoryItemsPdfReport(ExportPdfConfiguratorModel<CRMInventoryFilter, CRMInventoryItemDto> model)
        => await _httpClient.PostStream("BuildItemsPdfReport", model);

    public async Task<Stream> BuildInventoryItemsExcelReport(ExportFileConfiguratorModel<CRMInventoryFilter, CRMInventoryItemDto> model)
        => await _httpClient.PostStream("BuildItemsExcelReport", model);

    public async Task<Stream> BuildInventoryItemsExcelByBrandReport(ExportFileConfiguratorModel<CRMInventoryFilter, CRMInventoryItemDto> model)
        => await _httpClient.PostStream("BuildItemsExcelByBrandReport", model);

    /// <summary>
    /// Uses Post rather than PostStream because the reply is a deserialized model, not a raw file
    /// stream.
    /// </summary>
    public async Task<CrmInventoryHtmlReportModel> GetInventoryItemsEmailDataGridString(ExportEmailConfiguratorModel<CRMInventoryFilter, CRMInventoryItemDto> model)
        => await _httpClient.Post<ExportEmailConfiguratorModel<CRMInventoryFilter, CRMInventoryItemDto>, CrmInventoryHtmlReportModel>("GetEmailItemsDataGridString", model);
}
