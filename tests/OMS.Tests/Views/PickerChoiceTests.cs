using System.Text.RegularExpressions;
using Xunit;

namespace OMS.Tests.Views;

/// <summary>
/// A picker's enum choices are the members its view model checks: where a ComboBox lists members of an enum ({x:Static
/// p:E.M} as a choice's Tag or as an item) for the property it binds (SelectedValue, SelectedItem, as ViewBindings reads
/// them), and the view model or the class that declares the property checks members of E (==, !=, case, is, or, a switch
/// arm), each choice names a member checked there and each member checked there is a choice. Else a choice stores what the
/// view model reads as none of its cases, as the company settings' "specific user mailbox" choice would under CompanyDefault
/// while the row checks User. Source text is read (comments aside); the reviewed exceptions stand in NotChecked.
/// </summary>
public class PickerChoiceTests
{
    [Fact]
    public void A_pickers_enum_choices_are_the_members_its_view_model_checks()
    {
        var files = Directory.GetDirectories(MainMenuTests.RepositoryRoot(), "0*").SelectMany(part => Directory.GetFiles(Path.Combine(part, "src"), "*.cs", SearchOption.AllDirectories))
            .Select(file => Regex.Replace(File.ReadAllText(file), "//.*", ""))
            .SelectMany(code => Regex.Matches(code, @"\b(?:class|record)\s+(\w+)").Select(declared => (Class: declared.Groups[1].Value, Code: code))).ToLookup(d => d.Class, d => d.Code);
        using var views = new ViewBindings(true);
        var (failures, found, judged) = (new List<string>(), new HashSet<string>(), 0);
        foreach (var (viewModel, bindings) in views.Bound)
        {
            foreach (var (file, element, _, path) in bindings.Where(b => b.Element.Name.LocalName == "ComboBox" && b.Attribute is "SelectedValue" or "SelectedItem").DistinctBy(b => (b.File, b.Element)))
            {
                var (dot, type) = (path.LastIndexOf('.'), ViewBindings.PathType(viewModel, path));
                var owner = ViewBindings.PathType(viewModel, dot < 0 ? "" : path[..dot]);
                var name = (ViewBindings.Try(() => type != null && type.IsGenericType ? type.GetGenericArguments()[0] : type) is { } e && ViewBindings.Try(() => e.IsEnum)) ? e.Name : null;
                var choices = element.Descendants().SelectMany(item => item.Attributes()).Select(a => Regex.Match(a.Value, $@"^(?:\{{x:Static\s+)?\w+:{name}\.(\w+)\}}?$"))
                    .Where(m => name != null && m.Success).Select(m => m.Groups[1].Value).ToHashSet();
                if (choices.Count == 0 || owner == null)
                {
                    continue;
                }

                var classes = new[] { viewModel.Name, ViewBindings.Property(owner, path[(dot + 1)..])?.DeclaringType?.Name ?? owner.Name };
                var checks = classes.Distinct().SelectMany(c => files[c]).Distinct()
                    .SelectMany(code => Regex.Matches(code, $@"\b{name}\.(\w+)\b(\s*=>)?").Where(use => use.Groups[2].Success
                        || Regex.IsMatch(Regex.Replace(code[Math.Max(0, use.Index - 100)..use.Index], @"(?:\w+\.)*$", ""), @"(\bcase\s+|[=!]=\s*|\bis\s+|\bor\s+|\bnot\s+)$")))
                    .Select(use => use.Groups[1].Value).ToHashSet();
                var (unread, unoffered) = (choices.Except(checks).ToList(), checks.Except(choices).ToList());
                judged += checks.Count > 0 ? 1 : 0;
                if (checks.Count == 0 || unread.Count == 0 || unoffered.Count == 0)
                {
                    continue;
                }

                var key = $"{Path.GetFileName(file)}: {name}";
                if (found.Add(key) && !NotChecked.ContainsKey(key))
                {
                    failures.Add($"{key}.{string.Join(", ", unread)} are choices of {path}, which {string.Join(" and ", classes.Distinct())} never checks, "
                        + $"and it checks {string.Join(", ", unoffered)}, which no choice offers");
                }
            }
        }

        failures.AddRange(NotChecked.Keys.Except(found).Select(key => $"{key} is listed but no longer fails: drop it"));
        Assert.True(judged > 0, "no picker's view model checks its choices");
        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures.Distinct()));
    }

    /// <summary>Choices and checks the rule finds that are no misnamed member, with the reason.</summary>
    private static readonly Dictionary<string, string> NotChecked = new()
    {
        ["WorkOrderUnreservePanel.xaml: WorkOrderUnreserveActionType"] = "the panel checks None (no action chosen) and ReduceAllocationBySaleOrder (which needs sale orders); every choice is sent as UnReserveWorkOrder's ActionType",
        ["PointOfSaleUpdateDatesAfterConvertToDraftDialog.xaml: PointOfSaleUpdateDatesMode"] = "the dialog checks None (no mode chosen) and closes with the mode chosen",
        ["ShipOrderScheduleListControl.xaml: ShipOrderSchedulingBucket"] = "the choices are the schedule's tabs (the start picks its default among the same eight), sent as the filter's Bucket; the checks are the row actions' own buckets",
        ["BillTabContentControl.xaml: BillTabType"] = "this is the sub type picker (All, Open, Paid), sent as the filter's SubType; the checks are of the tab picker beside it, which lists every member",
    };
}
