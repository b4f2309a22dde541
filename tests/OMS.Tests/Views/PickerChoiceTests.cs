using System.Text.RegularExpressions;
using Xunit;

namespace OMS.Tests.Views;

/// <summary>
/// A picker offers each enum member its view model checks, each under one choice: where a ComboBox lists members of an enum
/// ({x:Static p:E.M} as a choice's Tag or as an item) for the property it binds (SelectedValue, SelectedItem, as
/// ViewBindings reads them), each member of E that the view model or the class that declares the property checks (==, !=,
/// case, is, or, a switch arm) is a choice, and no two choices store the same member. Else a branch cannot be chosen, as
/// the company settings' "specific user mailbox" choice tagged CompanyMailbox leaves the row's User branch. Source text is
/// read (comments aside); the reviewed exceptions stand in NotChecked.
/// </summary>
public class PickerChoiceTests
{
    [Fact]
    public void A_picker_offers_each_member_its_view_model_checks_under_one_choice()
    {
        var files = MainMenuTests.Parts(MainMenuTests.RepositoryRoot()).SelectMany(part => MainMenuTests.SourceFiles(part, "*.cs"))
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
                var stored = element.Descendants().SelectMany(item => item.Attributes().Select(a => Regex.Match(a.Value, $@"^(?:\{{x:Static\s+)?\w+:{name}\.(\w+)\}}?$"))
                    .Where(m => name != null && m.Success).Select(m => m.Groups[1].Value).Distinct()).ToList();
                var choices = stored.ToHashSet();
                if (choices.Count == 0 || owner == null)
                {
                    continue;
                }

                var classes = new[] { viewModel.Name, ViewBindings.Property(owner, path[(dot + 1)..])?.DeclaringType?.Name ?? owner.Name };
                var checks = classes.Distinct().SelectMany(c => files[c]).Distinct()
                    .SelectMany(code => Regex.Matches(code, $@"\b{name}\.(\w+)\b(\s*=>)?").Where(use => use.Groups[2].Success
                        || Regex.IsMatch(Regex.Replace(code[Math.Max(0, use.Index - 100)..use.Index], @"(?:\w+\.)*$", ""), @"(\bcase\s+|[=!]=\s*|\bis\s+|\bor\s+|\bnot\s+)$")))
                    .Select(use => use.Groups[1].Value).ToHashSet();
                var (unoffered, twice) = (checks.Except(choices).ToList(), stored.GroupBy(m => m).Where(g => g.Count() > 1).Select(g => g.Key).ToList());
                judged += checks.Count > 0 ? 1 : 0;
                if (unoffered.Count == 0 && twice.Count == 0)
                {
                    continue;
                }

                var key = $"{Path.GetFileName(file)}: {name}";
                if (found.Add(key) && !NotChecked.ContainsKey(key))
                {
                    failures.Add($"{key}: {path} " + string.Join(" and ", new[] { unoffered.Count > 0 ? $"offers no choice of {string.Join(", ", unoffered)} (checked in "
                        + $"{string.Join(" and ", classes.Distinct())})" : null, twice.Count > 0 ? $"stores {string.Join(", ", twice)} under two choices" : null }.OfType<string>()));
                }
            }
        }

        failures.AddRange(NotChecked.Keys.Except(found).Select(key => $"{key} is listed but no longer fails: drop it"));
        Assert.True(judged > 0, "no picker's view model checks its choices");
        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures.Distinct()));
    }

    /// <summary>Pickers whose checks that no choice offers are not the picker's to choose, with the reason.</summary>
    private static readonly Dictionary<string, string> NotChecked = new()
    {
        ["WorkOrderUnreservePanel.xaml: WorkOrderUnreserveActionType"] = "the panel checks None (no action chosen) and ReduceAllocationBySaleOrder (which needs sale orders); every choice is sent as UnReserveWorkOrder's ActionType",
        ["PointOfSaleUpdateDatesAfterConvertToDraftDialog.xaml: PointOfSaleUpdateDatesMode"] = "the dialog checks None (no mode chosen) and closes with the mode chosen",
        ["ShipOrderScheduleListControl.xaml: ShipOrderSchedulingBucket"] = "the choices are the schedule's tabs (the start picks its default among the same eight), sent as the filter's Bucket; the checks are the row actions' own buckets",
        ["BillTabContentControl.xaml: BillTabType"] = "this is the sub type picker (All, Open, Paid), sent as the filter's SubType; the checks are of the tab picker beside it, which lists every member",
    };
}
