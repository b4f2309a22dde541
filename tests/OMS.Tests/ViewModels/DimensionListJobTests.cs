using System.Reflection;
using MireDex.Client.Utils;
using OMS.Models.Shared.Bill.LandedCost;
using OMS.Models.Shared.ExcelModels;
using OMS.Models.Shared.Item.Dimensions;
using OMS.Remote.Mappers;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Excel;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Dictionary.Dimension;
using OMS.ViewModels.Item.Dimensions;
using OMS.ViewModels.LandedCost.DetailedPanels.AddBill;
using Xunit;

namespace OMS.Tests.ViewModels;

/// <summary>
/// The dimensions list's "Upload file" followed to the bulk save dialog it opens, and a landed cost add panel's "Open
/// linked document", without WPF: the view models are laid as in ListJobTests, and the spreadsheet helper and the
/// transaction navigation are answered by a recorder. "Export excel" shows WPF's save dialog before it asks the server,
/// so it is not followed here.
/// </summary>
public class DimensionListJobTests
{
    private const BindingFlags Hidden = BindingFlags.Instance | BindingFlags.NonPublic;

    [Fact]
    public async Task Upload_file_hands_the_parsed_rows_to_the_bulk_save_dialog()
    {
        var viewParams = new ViewParams();
        var list = LaidViewModels.Lay<DimensionListViewModel>(viewParams);
        var parsed = new BodyItemsResult<DimensionsInfo> { IsSuccess = true, BodyItems = [new DimensionsInfo { Name = "Size", Type = "Text", Values = "S,M,L" }] };
        typeof(DimensionListViewModel).GetField("_excelHelper", Hidden)!.SetValue(list, Recorder.Of<IExcelHelper>(Task.FromResult(parsed), []));
        typeof(DimensionListViewModel).GetField("_dimensionMapper", Hidden)!.SetValue(list, new DimensionMapper());

        // UploadFile writes the keys, then opens the dialog through the navigation explorer, which is WPF's and not laid here.
        await Assert.ThrowsAnyAsync<Exception>(() => (Task)typeof(DimensionListViewModel).GetMethod("UploadFile", Hidden)!.Invoke(list, null)!);
        var dialog = LaidViewModels.Lay<BulkSaveDimensionsUploadViewModel>(viewParams);
        typeof(BulkSaveDimensionsUploadViewModel).GetMethod("InitViewParamsInternal", Hidden)!.Invoke(dialog, null);

        var row = Assert.Single((IList<BulkCreateDimensionsModel>)typeof(BulkSaveDimensionsUploadViewModel).GetProperty("InputModel", Hidden)!.GetValue(dialog)!);
        Assert.Equal(("Size", "Text", "S,M,L"), (row.Name, row.Type, row.Values));
        Assert.NotEqual(Guid.Empty, (Guid)typeof(BulkSaveDimensionsUploadViewModel).GetProperty("ActionIdentifier", Hidden)!.GetValue(dialog)!);
    }

    [Fact]
    public void Landed_cost_add_bill_panels_Open_linked_document_opens_the_selected_rows_bill()
    {
        var row = LaidViewModels.Lay<LandedCostAddBillListItemViewModel>();
        typeof(EditViewModel<LandedCostBillOrderListItemDto>).GetField("_model", Hidden)!.SetValue(row, new LandedCostBillOrderListItemDto { Id = 7, Number = "B-7" });
        var calls = new List<object[]>();
        typeof(LandedCostAddBillListItemViewModel).GetField("_transactionNavigationHelper", Hidden)!.SetValue(row, Recorder.Of<ITransactionNavigationHelper>(Task.CompletedTask, calls));

        // What the panel's button hands the selected row's command.
        row.OpenLinkedDocumentCommand.Execute(row.Document);

        Assert.Equal(new object[] { BusinessObjectType.Bill, 7L, null!, null! }, Assert.Single(calls));
    }

    /// <summary>An interface whose every call is noted with its arguments and answered with the same value.</summary>
    public class Recorder : DispatchProxy
    {
        private object _answer;
        private List<object[]> _calls;

        public static T Of<T>(object answer, List<object[]> calls)
        {
            var proxy = Create<T, Recorder>();
            ((Recorder)(object)proxy!)._answer = answer;
            ((Recorder)(object)proxy!)._calls = calls;
            return proxy;
        }

        protected override object Invoke(MethodInfo targetMethod, object[] args)
        {
            _calls.Add(args);
            return _answer;
        }
    }
}
