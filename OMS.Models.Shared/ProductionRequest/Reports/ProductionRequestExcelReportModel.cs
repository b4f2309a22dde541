/*
 * Root model of the production request Excel report: the marker groups plus the id/name pairs of
 * the production request numbers.
 */
using System.ComponentModel.DataAnnotations;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.ProductionRequest.Reports;

public class ProductionRequestExcelReportModel
{
    public IList<ProductionRequestExcelGroupModel> GroupsList { get; set; }

    public IList<NameDto> ProdRequestNumbersList { get; set; }
}
