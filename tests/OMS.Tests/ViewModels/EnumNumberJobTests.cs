using System.Collections.ObjectModel;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using OMS.Domain.Models.PickOrder;
using OMS.Models.Shared.Warehouse;
using OMS.Models.Shared.WorkOrder.Simple;
using OMS.Reports.DataSources.Label.ItemLabel;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Notification;
using OMS.Shared.Common.Enums.PickOrder;
using OMS.Shared.Common.Enums.WorkOrder.Simple;
using OMS.Tests.Views;
using OMS.Utils;
using OMS.Utils.Settings;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Warehouse.Models;
using OMS.ViewModels.PickOrder.Edit;
using OMS.ViewModels.SaleOrder.Managers;
using OMS.ViewModels.SaleOrder.SimpleWorkOrder;
using Xunit;

namespace OMS.Tests.ViewModels;

/// <summary>
/// The jobs that read a status or type under the number the first commit gives it, as a loaded record carries it.
/// </summary>
public class EnumNumberJobTests
{
    private const BindingFlags Hidden = BindingFlags.Instance | BindingFlags.NonPublic;

    [Fact]
    public void Pick_order_Load_pick_qty_is_offered_on_a_loaded_order_in_process()
    {
        // The server sends an in-process order under the number the first commit's pick order tabs give it (In Process, 4).
        // Save makes the same check first, but its window parameter needs WPF.
        var order = LaidViewModels.Lay<PickOrderEditViewModel>();
        typeof(EditViewModel<PickOrderModel>).GetField("_model", Hidden)!.SetValue(order, new PickOrderModel { Status = (PickOrderStatus)4 });
        order.Items = new ObservableRangeCollection<PickOrderItemViewModel>(new List<PickOrderItemViewModel> { LaidViewModels.Lay<PickOrderItemViewModel>() });

        Assert.True((bool)typeof(PickOrderEditViewModel).GetMethod("CanLoadPickQty", Hidden)!.Invoke(order, null)!);
    }

    [Theory]
    [InlineData(SimpleWorkOrderTaskStatus.Completed, SimpleWorkOrderJobStatus.Completed)]
    [InlineData(SimpleWorkOrderTaskStatus.NotStarted, SimpleWorkOrderJobStatus.NotStarted)]
    public void A_simple_work_order_job_whose_tasks_all_have_one_status_takes_it(SimpleWorkOrderTaskStatus task, SimpleWorkOrderJobStatus expected)
    {
        // The task dialog sets a task's status; the job editor then works out the job's status from its tasks.
        var job = LaidViewModels.Lay<SimpleWorkOrderJobEditViewModel>();
        typeof(EditViewModel<SimpleWorkOrderJobEditDto>).GetField("_model", Hidden)!.SetValue(job, new SimpleWorkOrderJobEditDto { Status = SimpleWorkOrderJobStatus.InProcess });
        typeof(SimpleWorkOrderJobEditViewModel).GetField("_tasks", Hidden)!.SetValue(job,
            new ObservableCollection<SimpleWorkOrderJobTaskViewModel> { new(new SimpleWorkOrderTaskListDto { Status = task }) });

        typeof(SimpleWorkOrderJobEditViewModel).GetMethod("UpdateStatus", Hidden)!.Invoke(job, null);

        Assert.Equal(expected, job.Status);
    }

    [Theory]
    [InlineData("OMS.ViewModels.Item.ItemBarcodeEditViewModel", "PrintInternal")]
    [InlineData("OMS.ViewModels.InventoryAdjustment.InventoryAdjustmentViewModel", "PrintForInventoryAdjustments")]
    public async Task Print_with_price_prints_the_price_on_the_item_label(string viewModel, string print)
    {
        // The button's PrintWithPrice is read from the IL, as the label it builds goes only to the printer; the type it hands
        // is run through the label step. The printer itself is not reached here.
        using var calls = new MethodCalls();
        bool Prints((OpCode Code, int Token, int End) i) => i.Code.FlowControl == FlowControl.Call && calls.Callee(i.Token).Name == print;
        var body = calls.Bodies(calls.Type(viewModel), "PrintWithPrice").Select(method => calls.Instructions(method).ToList()).First(il => il.Any(Prints));
        var handed = body.Take(body.FindIndex(Prints)).Last(i => i.Code.Name!.StartsWith("ldc.i4"));
        var printers = (PrinterSettingManager)RuntimeHelpers.GetUninitializedObject(typeof(PrinterSettingManager));
        typeof(PrinterSettingManager).GetField("_settings", Hidden)!.SetValue(printers, new PrinterSettingsModel());
        var label = new ItemLabelDataSource();

        var type = (LabelPrintType)(handed.Code == OpCodes.Ldc_I4 || handed.Code == OpCodes.Ldc_I4_S ? handed.Token : handed.Code.Value - OpCodes.Ldc_I4_0.Value);
        await Record.ExceptionAsync(() => new LabelPrintManager(printers, null!, null!, null!, null!).PrintLabelAsync(label, type));

        Assert.False(label.HidePrice);
    }

    [Fact]
    public void A_warehouse_sender_stored_without_a_mode_or_user_opens_on_the_company_mailbox()
    {
        // The sender block's picker offers the company mailbox, the specific user and the outgoing e-mail default.
        var stored = new WarehouseNotificationSenderSettingDto { EventType = WarehouseNotificationEvent.ShipOrderShipped };

        Assert.Equal(OutgoingEmailSendFromMode.CompanyMailbox, new NotificationSenderBlockModel(stored.EventType, stored).SendFromMode);
    }
}
