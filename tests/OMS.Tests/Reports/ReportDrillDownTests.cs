using OMS.Tests.Views;
using Xunit;

namespace OMS.Tests.Reports;

/// <summary>
/// A report opened by a drill-down starts from what its source hands it: each init field of a report view model (a
/// private _init… or _input… field, which its start reads) is assigned somewhere other than its declaration, as
/// SalesByItemDetailReportViewModel.InitViewParamsInternal assigns _initModel from ViewParams. Read from the IL, as
/// MethodCalls reads it, since loading the view models needs WPF.
/// </summary>
public class ReportDrillDownTests
{
    [Fact]
    public void Each_init_field_of_a_report_is_assigned()
    {
        using var calls = new MethodCalls();
        var failures = new List<string>();
        foreach (var type in calls.Reader.TypeDefinitions.Where(type => calls.FullName(type).StartsWith("OMS.ViewModels.Reports.")))
        {
            var owner = calls.Reader.GetString(calls.Reader.GetTypeDefinition(type).Name);
            foreach (var field in calls.Reader.GetTypeDefinition(type).GetFields())
            {
                var name = calls.Field(field).Name;
                if ((name.StartsWith("_init") || name.StartsWith("_input")) && calls.Writers(field).All(writer => writer == ".ctor")
                    && !Unhanded.ContainsKey($"{owner}.{name}"))
                {
                    failures.Add($"{owner}.{name} is never assigned");
                }
            }
        }

        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures.Order()));
    }

    /// <summary>Init fields that nothing hands on by design.</summary>
    private static readonly Dictionary<string, string> Unhanded = new()
    {
        ["ItemSoldHistoryReportViewModel._initModel"] = "opened only from the menu; no drill-down hands it a model",
        ["PaymentsSummaryReportViewModel._initDateRange"] = "opened only from the menu",
        ["PaymentsSummaryReportViewModel._initWarehoseIds"] = "opened only from the menu",
        ["PaymentsSummaryReportViewModel._initCustomerTypeIds"] = "opened only from the menu",
        ["SalesByCustomerDetailReportViewModel._initChannels"] = "read nowhere; the channels come from _initFilter.ChannelCustomerIds",
    };
}
