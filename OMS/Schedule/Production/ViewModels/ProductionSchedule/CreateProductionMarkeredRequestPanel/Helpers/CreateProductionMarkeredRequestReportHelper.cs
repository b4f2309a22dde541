/*
 * Produces Excel marker chart reports and saves them where the user chooses. One overload lets the
 * report service build the chart from request ids. The other groups the given items locally, first
 * by marker and then by a dimension label plus marker count, gathering custom dictionary names per
 * row, and sends those models to the service. In both, the report is only requested after the user
 * confirms a save path. The returned stream is copied to the chosen file, and the containing
 * folder is then opened.
 */
using System.IO;
using Microsoft.Win32;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ProductionRequest.Reports;
using OMS.Remote.Services.Production;
using OMS.Utils.Helpers;

namespace OMS.Schedule.Production.ViewModels.ProductionSchedule.CreateProductionMarkeredRequestPanel.Helpers;

public class CreateProductionMarkeredRequestReportHelper
{
    private readonly DialogHelper? _dialogHelper;
    private readonly ProductionReportsService _productionReportsService;

    public CreateProductionMarkeredRequestReportHelper(DialogHelper dialogHelper,
        ProductionReportsService productionReportsService)
    {
        _dialogHelper = dialogHelper;
        _productionReportsService = productionReportsService;
    }

    public async Task CreateSizeReport(IList<long> requestIds)
    {
        // The default file name carries today's date in yyyy-MM-dd form.
        var sfd = new SaveFileDialog
        {
            FileName = $"Marker_Chart-{DateTime.Now:yyyy-MM-dd}.xlsx",
            Filter = "XLSX|*.xlsx"
        };

        // ShowDialog returns a nullable bool, so both null and false count as a cancel and nothing
        // is generated.
        if (sfd.ShowDialog().GetValueOrDefault())
        {
            await using var fileStream = await _productionReportsService.CreateProductionRequestMarkerReport(requestIds.ToArray());

            // The target file is closed at the end of this block, so it is complete before the
            // folder is opened.
            await using (var fileStreamSaveTo = File.Create(sfd.FileName))
            {
                await fileStream.CopyToAsync(fileStreamSaveTo);
            }
            
            _dialogHelper!.OpenFolder(sfd.FileName, true);
        }
    }

    public async Task CreateSizeReport(List<CreateProductionMarkeredRequestViewModel> notEmptyItems,
        IList<NameDto> prodRequestNumbersList)
    {
        // One entry per distinct marker Value, keeping the first occurrence; every item is assumed
        // to have a SelectedMarker.
        var grouped = notEmptyItems.Select(x => x.SelectedMarker).ToList().DistinctBy(x => x!.Value);
        var models = new List<ProductionRequestExcelGroupModel>();
        foreach (var marker in grouped)
        {
            var items = new List<CreateProductionMarkeredRequestViewModel>();
            foreach (var item in notEmptyItems)
            {
                // Items are collected by marker Id, while markers were made distinct by Value.
                if (item.SelectedMarker!.Id == marker!.Id)
                    items.Add(item);
            }

            var model = new ProductionRequestExcelGroupModel
            {
                Marker = marker
            };
            var groupItems = new List<ProductionRequestExcelGroupItemModel>();
            foreach (var groupedItem in items)
            {
                // The row label joins the item's dimensions with spaces, after taking them
                // distinct by Name, ordering them by Id and leaving out the item's own
                // DimensionValueId.
                var itemDimensions = string.Join(" ",
                    groupedItem.SelectedItem!.Dimensions!.DistinctBy(x => x.Name).OrderBy(x=>x.Id).Where(c => c.Id != groupedItem.DimensionValueId));

                // Rows merge only when the label matches case-insensitively and the quantity is
                // equal. Two items labelled the same with counts 4 and 4 share one row, while
                // counts 4 and 6 give two rows. An item with no count never matches, because rows
                // store 0 rather than null.
                var groupedReportItem = groupItems.FirstOrDefault(x => x.Name.Equals(itemDimensions, StringComparison.OrdinalIgnoreCase) && x.Qty == groupedItem.MarkerCount);

                if (groupedReportItem == null)
                {
                    groupedReportItem = new ProductionRequestExcelGroupItemModel
                    {
                        Name = itemDimensions,
                        CustomDictionaryValues = new List<string>(),
                        Qty = groupedItem.MarkerCount.GetValueOrDefault()
                    };
                    groupItems.Add(groupedReportItem);
                }

                var customDictionaryNames = groupedItem.GetCustomDictionaries()?
                    .Where(x => x.Value is not null).Select(x => x.Value!.Name)
                    .ToList();

                if (customDictionaryNames?.Count > 0)
                {
                    groupedReportItem.CustomDictionaryValues = groupedReportItem.CustomDictionaryValues ?? new List<string>();

                    foreach (var customDictionaryName in customDictionaryNames)
                    {
                        // Names are de-duplicated across all items merged into the row, in
                        // first-seen order.
                        if (!groupedReportItem.CustomDictionaryValues.Contains(customDictionaryName))
                        {
                            groupedReportItem.CustomDictionaryValues.Add(customDictionaryName);
                        }
                    }
                }
            }

            model.Items = groupItems;
            models.Add(model);
        }

        var sfd = new SaveFileDialog
        {
            FileName = $"Marker_Chart-{DateTime.Now:yyyy-MM-dd}.xlsx",
            Filter = "XLSX|*.xlsx"
        };

        if (sfd.ShowDialog().GetValueOrDefault())
        {
            // The service builds the workbook from the grouped models and the request numbers and
            // returns it as a stream.
            await using var fileStream = await _productionReportsService.BuildSizeReportStream(models, prodRequestNumbersList);

            await using (var fileStreamSaveTo = File.Create(sfd.FileName))
            {
                await fileStream.CopyToAsync(fileStreamSaveTo);
            }
            
            _dialogHelper!.OpenFolder(sfd.FileName, true);
        }
    }
}
