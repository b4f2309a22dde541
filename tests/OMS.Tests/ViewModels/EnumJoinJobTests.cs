using OMS.Helpers.Excel;
using OMS.Models.Shared.InventoryCount.Automation;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.InventoryCount;
using OMS.ViewModels.InventoryCount.Automation;
using Xunit;

namespace OMS.Tests.ViewModels;

/// <summary>
/// The jobs that read an enum's joined names: each answers for the name its callers hand.
/// </summary>
public class EnumJoinJobTests
{
    [Fact]
    public void The_excel_column_set_answers_for_each_upload_type_a_caller_hands()
    {
        // Receipt serial numbers, the sale order list's "Ship by Excel" and the bulk ship's error report, the invoice bulk
        // payment upload and its error report, the door measurements' upload and the open balance import.
        // The bulk price update's columns read the price level names from the locator, which needs WPF.
        var handed = new[]
        {
            ExcelUploadObjectType.LotSerialNumberCatalog, ExcelUploadObjectType.ShipSaleOrderByExcel, ExcelUploadObjectType.AmazonPayment,
            ExcelUploadObjectType.SaleOrderRequirementItem, ExcelUploadObjectType.CustomerWithOpenBalance,
        };

        Assert.All(handed, type => Assert.NotEmpty(type.GetPropertyTypes(null)));
    }

    [Fact]
    public void The_count_preparation_question_lists_a_day_the_server_reports_not_prepared()
    {
        var day = new DateTime(2026, 3, 2);
        var plan = new InventoryCountPreparationPlanDto();
        plan.Occurrences.Add(new InventoryCountPlannedOccurrenceDto { TargetCountDate = day, State = InventoryCountOccurrenceProgress.NotPrepared });

        Assert.StartsWith("Prepare the count for " + day.ToString("dddd d MMMM yyyy") + "?", new InventoryCountPreparationDescriber().DescribePlan(plan));
    }
}
