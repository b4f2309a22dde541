using OMS.Tests.Views;
using OMS.ViewModels.CustomerCredit.Dialogs;
using Xunit;

namespace OMS.Tests.ViewModels;

/// <summary>
/// Customer credit jobs: what the bulk approve and bulk delete polls write (counts, message, state) tells the dialog's
/// view, and what a link from an invoice line leaves on the credit. The constructors' parameter types and the polls
/// reach WPF's message box, which does not load here, so the polls' writes are made as they make them, and the link's
/// save, whose target row needs WPF, is read from its IL.
/// </summary>
public class CustomerCreditJobTests
{
    [Fact]
    public void BulkApprove_ThePollsProgressReachesTheView()
    {
        var dialog = LaidViewModels.Lay<BulkApproveCustomerCreditsViewModel>();
        var changed = new List<string>();
        dialog.PropertyChanged += (_, e) => changed.Add(e.PropertyName);

        dialog.Processing = true;
        dialog.CompletedOrdersCount = 10;
        dialog.AllOrdersCount = 10;
        dialog.BrokenOrdersCount = 2;
        dialog.Completed = true;
        dialog.ProgressMessage = "8 approved, 2 skipped";

        Assert.Equal(["Processing", "CompletedOrdersCount", "AllOrdersCount", "BrokenOrdersCount", "Completed", "ProgressMessage"], changed);
    }

    [Fact]
    public void BulkDelete_ThePollsProgressReachesTheView()
    {
        var dialog = LaidViewModels.Lay<BulkDeleteCustomerCreditsViewModel>();
        var changed = new List<string>();
        dialog.PropertyChanged += (_, e) => changed.Add(e.PropertyName);

        dialog.Processing = true;
        dialog.CompletedOrdersCount = 4;
        dialog.AllOrdersCount = 4;
        dialog.Completed = true;
        dialog.ProgressMessage = "Operation Completed";

        Assert.Equal(["Processing", "CompletedOrdersCount", "AllOrdersCount", "Completed", "ProgressMessage"], changed);
    }

    [Fact]
    public void AddFromInvoice_LinkingAnInvoiceLineKeepsTheTargetRowOnTheCredit()
    {
        using var calls = new MethodCalls();

        var reached = calls.Reached(calls.Type("OMS.ViewModels.CustomerCredit.Edit.AddFromInvoice.AddFromInvoiceDetailedPanelViewModel"), "Save");

        Assert.DoesNotContain(("OMS.ViewModels.CustomerCredit.Edit.CustomerCreditViewModel", "RemoveOrderItem"), reached);
        Assert.Contains(("OMS.ViewModels.CustomerCredit.Edit.CustomerCreditViewModel", "ClearSalesHistoryLinkTarget"), reached);
    }
}
