using System.Reflection;
using MireDex.Client.Utils;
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
}
