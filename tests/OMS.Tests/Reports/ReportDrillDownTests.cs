using OMS.Tests.Views;
using Xunit;

namespace OMS.Tests.Reports;

/// <summary>
/// A report opened by a drill-down starts from what its source hands it: each init field of a report view model (a
/// private _init… or _input… field, which its start reads) is assigned somewhere other than its declaration, as
/// SalesByItemDetailReportViewModel.InitViewParamsInternal assigns _initModel from ViewParams, and each view parameter it
/// reads is one that some code writes. Read from the IL, as
/// MethodCalls reads it, since loading the view models needs WPF.
/// </summary>
public class ReportDrillDownTests
{
    [Fact]
    public void Each_init_field_of_a_report_is_assigned()
    {
        using var calls = new MethodCalls();
        var failing = new List<string>();
        foreach (var type in calls.Reader.TypeDefinitions.Where(type => calls.FullName(type).StartsWith("OMS.ViewModels.Reports.")))
        {
            var owner = calls.Reader.GetString(calls.Reader.GetTypeDefinition(type).Name);
            foreach (var field in calls.Reader.GetTypeDefinition(type).GetFields())
            {
                var name = calls.Field(field).Name;
                if ((name.StartsWith("_init") || name.StartsWith("_input")) && calls.Writers(field).All(writer => writer == ".ctor"))
                {
                    failing.Add($"{owner}.{name}");
                }
            }
        }

        // A listed key that no longer fails is reported, so that each one met leaves its list.
        var failures = failing.Where(key => !Unhanded.ContainsKey(key)).Select(key => $"{key} is never assigned")
            .Concat(Unhanded.Keys.Except(failing).Select(key => $"{key} is listed but no longer fails: drop it")).ToList();
        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures.Order()));
    }

    /// <summary>
    /// Each view parameter a report reads by name (ViewParams.Get, HasValue, GetParameter, ContainsKey or its indexer with
    /// a constant key) is one that some code of the program writes (the indexer, Add, AddOrReplace or CreateItem with that
    /// key), so a drill-down's hand-over reaches it.
    /// </summary>
    [Fact]
    public void Each_view_parameter_a_report_reads_is_written_somewhere()
    {
        var written = new[] { "OMS.dll", "OMS.Quoting.dll", "OMS.ViewModels.Core.dll", "OMS.View.Core.dll", "OMS.View.dll", "MireDex.Client.dll" }
            .SelectMany(assembly => Keys(assembly, _ => true, "set_Item", "Add", "AddOrReplace", "CreateItem")).Select(key => key.Key).ToHashSet();
        var unwritten = Keys("OMS.dll", type => type.StartsWith("OMS.ViewModels.Reports."), "Get", "HasValue", "GetParameter", "ContainsKey", "get_Item")
            .Where(read => !written.Contains(read.Key)).Select(read => (read.Type, read.Key, Listed: $"{read.Type[(read.Type.LastIndexOf('.') + 1)..]}[\"{read.Key}\"]")).ToList();

        // A listed key that no longer fails is reported, so that each one met leaves its list.
        var failures = unwritten.Where(read => !UnwrittenKeys.ContainsKey(read.Listed)).Select(read => $"{read.Type} reads the view parameter \"{read.Key}\", which nothing writes")
            .Concat(UnwrittenKeys.Keys.Except(unwritten.Select(read => read.Listed)).Select(key => $"{key} is listed but no longer fails: drop it")).Distinct().Order().ToList();

        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
    }

    /// <summary>
    /// The string constants that the assembly's code hands as the first argument (a string) to a method of those names,
    /// with the full name of the outermost type holding the call, for the types whose full name the filter takes.
    /// </summary>
    private static List<(string Type, string Key)> Keys(string assembly, Func<string, bool> types, params string[] methods)
    {
        using var calls = new MethodCalls(assembly);
        return calls.Reader.TypeDefinitions.Where(type => types(calls.FullName(calls.OuterType(type))))
            .SelectMany(type => calls.Reader.GetTypeDefinition(type).GetMethods().SelectMany(method => calls.FirstArguments(method, "String", methods))
                .OfType<string>().Select(key => (calls.FullName(calls.OuterType(type)), key))).ToList();
    }

    /// <summary>View parameters that a report reads and nothing writes by design, as "Report[\"Key\"]".</summary>
    private static readonly Dictionary<string, string> UnwrittenKeys = new()
    {
        ["SalesByCustomerDetailReportViewModel[\"ID\"]"] = "the export's settings key (ReportSettings.ReportId), which no code reads",
    };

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
