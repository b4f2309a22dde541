using OMS.ViewModels.Reports.DailyTransactionReport;
using Xunit;

namespace OMS.Tests.Models;

/// <summary>
/// The Daily Transaction entries pass Normal, POS and Ecommerce, the report and its title test Pos, Ecp and
/// CashRegister, and the filter sends the value to a server that knows Default, POS and Ecommerce only: each
/// name the screens test is one of those three values.
/// </summary>
public class DailyTransactionReportModeTests
{
    [Fact]
    public void Each_mode_name_the_screens_test_is_a_value_the_server_knows()
    {
        Assert.Equal(DailyTransactionReportMode.Default, DailyTransactionReportMode.Normal);
        Assert.Equal(DailyTransactionReportMode.POS, DailyTransactionReportMode.Pos);
        Assert.Equal(DailyTransactionReportMode.POS, DailyTransactionReportMode.CashRegister);
        Assert.Equal(DailyTransactionReportMode.Ecommerce, DailyTransactionReportMode.Ecp);
    }
}
