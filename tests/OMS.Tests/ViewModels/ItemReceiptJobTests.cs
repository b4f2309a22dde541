using System.Reflection;
using MireDex.Client.Utils;
using OMS.Domain.Models.ItemReceipt;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.ItemReceipt.Edit;
using OMS.ViewModels.ItemReceipt.OpenPoList;
using Xunit;

namespace OMS.Tests.ViewModels;

/// <summary>
/// A new item receipt opened with input ("Receive" from the open purchase order list, the create-bill answer, a return or
/// copy) starts from what its opener hands under "InputParameter".
/// </summary>
public class ItemReceiptJobTests
{
    [Fact]
    public void A_receipt_opened_from_the_open_purchase_order_list_starts_from_its_purchase_orders()
    {
        // The constructor's parameter types need WPF, which does not load here; the view parameters are laid as the base
        // constructor lays them, and read as it reads them.
        var input = new ItemReceiptNavigationData { PurchaseOrdersId = [7, 9], OpenedBy = "OpenPOList" };
        var receipt = LaidViewModels.Lay<ItemReceiptViewModel>(new ViewParams { ["InputParameter"] = input });

        typeof(BaseViewModel).GetMethod("InitViewParams", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(receipt, null);

        Assert.Equal([7L, 9L], receipt.ItemReceiptParamModel.PurchaseOrderIds);
    }

    [Fact]
    public void A_receipt_opened_with_an_id_starts_from_that_receipt_not_from_input_left_in_the_parameters()
    {
        // The list's Edit, a transaction or report link and the open PO list's draft answer hand "Id"; the start loads
        // the receipt by Id, and an "InputParameter" left by an earlier opening is not read.
        var viewParams = new ViewParams { ["Id"] = 12L, ["InputParameter"] = new ItemReceiptNavigationData { PurchaseOrdersId = [7] } };
        var receipt = LaidViewModels.Lay<ItemReceiptViewModel>(viewParams);

        typeof(BaseViewModel).GetMethod("InitViewParams", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(receipt, null);

        Assert.Equal(12L, receipt.Id);
        Assert.Null(receipt.ItemReceiptParamModel);
    }

    [Fact]
    public void Show_allocation_on_an_unsaved_receipt_opens_no_allocation()
    {
        var viewParams = new ViewParams();
        var receipt = LaidViewModels.Lay<ItemReceiptViewModel>(viewParams);
        typeof(EditViewModel<ItemReceiptModel>).GetField("_model", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(receipt, new ItemReceiptModel());

        typeof(ItemReceiptViewModel).GetMethod("ShowAllocation", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(receipt, null);

        Assert.False(viewParams.ContainsKey("InputParameter"));
    }
}
