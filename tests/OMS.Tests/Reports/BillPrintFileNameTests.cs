using System.Reflection;
using System.Runtime.CompilerServices;
using OMS.Domain.Models.Bill;
using OMS.Helpers.Report;
using Xunit;

namespace OMS.Tests.Reports;

/// <summary>
/// A bill's PDF is named after its number; a trailing draft "-D" is left out, on the bill too.
/// </summary>
public class BillPrintFileNameTests
{
    [Fact]
    public void Only_the_trailing_draft_suffix_leaves_the_bill_number()
    {
        var service = RuntimeHelpers.GetUninitializedObject(typeof(BillPrintService));
        var bill = new BillModel { Number = "B-D7-D" };

        var name = (string)typeof(BillPrintService).GetMethod("GetFileName", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(service, [bill])!;

        Assert.Equal("Bill_B-D7.pdf", name);
        Assert.Equal("B-D7", bill.Number);
    }
}
