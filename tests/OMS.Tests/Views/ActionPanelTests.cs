using System.Reflection.Emit;
using System.Text.RegularExpressions;
using Xunit;

namespace OMS.Tests.Views;

/// <summary>
/// Each action that a caller hands an actions panel is run by that panel: where OMS sets the Action of an
/// …ActionManagerInputModel to an ActionType (a constant, as the IL's stack shows it; each of a conditional's), the
/// initializer of that area (OMS.Core/Managers/ActionManagerInitializers/…ActionManagerInitializer.cs) names its
/// value (ActionType.X in its code, comments aside; another name of the same value counts) in the method that the panel
/// asks, InitializeOrderItems where the same input has its line's id (…ItemId) set and InitializeOrder otherwise, and in
/// each arm of that method's conditions that test no action and whose arm names actions, so that the panel offers the
/// choices of that action and not none; and the Save of the panel (…ActionsManagerPanelViewModel.cs), or of the dialog
/// (…ActionsManagerViewModel.cs) where the caller opens that, has a case for it. The enum is read from the built
/// assemblies' metadata.
/// </summary>
public class ActionPanelTests
{
    [Fact]
    public void Each_action_a_caller_hands_an_actions_panel_has_a_branch_in_its_initializer()
    {
        var (values, handed) = Handed();
        var folder = Path.Combine(MainMenuTests.RepositoryRoot(), "OMS.Core", "Managers", "ActionManagerInitializers");
        var initializers = Directory.GetFiles(folder, "*ActionManagerInitializer.cs").ToDictionary(file => Path.GetFileName(file)[..^"ActionManagerInitializer.cs".Length], Code);
        Assert.Contains("PurchaseOrder", initializers.Keys);

        var failing = new SortedDictionary<string, string>();
        foreach (var (area, line, _, action, caller) in handed.Where(hand => initializers.ContainsKey(hand.Area)))
        {
            var arms = Arms(Body(initializers[area], line ? "InitializeOrderItems" : "InitializeOrder")).Select(arm => Named(arm, @"\b", values)).Where(named => named.Count > 0).ToList();
            if (arms.Count == 0 || arms.Any(named => !named.Contains(action)))
            {
                failing.TryAdd($"{area}: {values.First(value => value.Value == action).Key}", caller);
            }
        }

        // A listed key that no longer fails is reported, so that each one met leaves its list.
        var failures = failing.Where(fault => !NoChoices.ContainsKey(fault.Key) && !UnhandledYet.ContainsKey(fault.Key)).Select(fault => $"{fault.Key}: {fault.Value} hands it to the panel, and the initializer has no branch for it")
            .Concat(NoChoices.Keys.Except(failing.Keys).Select(key => $"{key} is listed but no longer fails: drop it")).ToList();
        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
    }

    [Fact]
    public void Each_action_a_caller_hands_an_actions_panel_has_a_case_in_its_Save()
    {
        var (values, handed) = Handed();
        var saves = MainMenuTests.SourceFiles(Path.Combine(MainMenuTests.RepositoryRoot(), "OMS"), "*ActionsManager*ViewModel.cs")
            .ToDictionary(file => Path.GetFileNameWithoutExtension(file), file => Named(Body(Code(file), "Save"), @"(?:\bcase|==|\bis|\bor)\s+", values));
        Assert.Contains("TransferOrderActionsManagerPanelViewModel", saves.Keys);

        var failing = new SortedDictionary<string, string>();
        foreach (var (area, _, _, action, caller) in handed.Where(hand => saves.TryGetValue(hand.Area + (hand.Dialog ? "ActionsManagerViewModel" : "ActionsManagerPanelViewModel"), out var cases) && !cases.Contains(hand.Action)))
        {
            failing.TryAdd($"{area}: {values.First(value => value.Value == action).Key}", caller);
        }

        var failures = failing.Where(fault => !UnhandledYet.ContainsKey(fault.Key)).Select(fault => $"{fault.Key}: {fault.Value} hands it to the panel, and the panel's Save has no case for it")
            .Concat(UnhandledYet.Keys.Except(failing.Keys).Select(key => $"{key} is listed but no longer fails: drop it")).ToList();
        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
    }

    /// <summary>
    /// The enum's values by name, and each action handed to a panel: its area, whether the input that takes it has its
    /// line's id set (the same object, as the IL's stack carries it through dup, locals and fields), whether the caller
    /// opens the area's actions manager dialog (…ActionsManagerViewModel) in place of its panel, the value and the
    /// caller's class.
    /// </summary>
    private static (Dictionary<string, long> Values, List<(string Area, bool Line, bool Dialog, long Action, string Caller)> Handed) Handed()
    {
        using var context = ViewJoinTests.MetadataContext();
        var values = context.LoadFromAssemblyName("OMS.Shared.Common").GetType("OMS.Shared.Common.Enums.ActionsManager.ActionType", true)!.GetFields()
            .Where(f => f.IsLiteral).ToDictionary(f => f.Name, f => Convert.ToInt64(f.GetRawConstantValue()));
        var handed = new List<(string, bool, bool, long, string)>();
        using var calls = new MethodCalls();
        foreach (var method in calls.Reader.MethodDefinitions.Where(method => calls.Calls(method).Any(call => call.Name == "set_Action")))
        {
            var fields = new Dictionary<int, object?>();
            var sets = calls.Walk(method, (code, token, popped) => code == OpCodes.Newobj ? new object() : code == OpCodes.Dup ? popped[0]
                    : code == OpCodes.Ldfld ? fields.GetValueOrDefault(token) : code == OpCodes.Stfld ? fields[token] = popped[^1] : calls.Constant(code, token), [])
                .Where(step => step.Code.FlowControl == FlowControl.Call && step.Code != OpCodes.Calli).Select(step => (Callee: calls.Callee(step.Token), step.Popped)).ToList();
            var caller = calls.Reader.GetString(calls.Reader.GetTypeDefinition(calls.OuterType(calls.Reader.GetMethodDefinition(method).GetDeclaringType())).Name);
            foreach (var (callee, popped) in sets.Where(set => set.Callee.Name == "set_Action"))
            {
                if (Regex.Match(calls.FullName(callee.Parent), @"\.(\w+)ActionManagerInputModel$").Groups[1].Value is { Length: > 0 } area)
                {
                    var line = sets.Any(set => set.Callee.Name == $"set_{area}ItemId" && Equals(set.Popped[0], popped[0]));
                    var dialog = sets.Any(set => set.Callee.Name == $"Show{area}ActionsManagerDialog");
                    handed.AddRange(MethodCalls.Values(popped[^1]).OfType<long>().Select(action => (area, line, dialog, action, caller)));
                }
            }
        }

        return (values, handed);
    }

    /// <summary>A file's code with its comments and the text of its strings taken out.</summary>
    private static string Code(string file) => Regex.Replace(Regex.Replace(File.ReadAllText(file), "//.*", ""), @"""(?:[^""\\\n]|\\.)*""", "\"\"");

    /// <summary>The values of the ActionType.X that the code names after the prefix given.</summary>
    private static HashSet<long> Named(string code, string prefix, Dictionary<string, long> values) =>
        Regex.Matches(code, prefix + @"ActionType\.(\w+)").Select(m => values[m.Groups[1].Value]).ToHashSet();

    /// <summary>The body of the method declared with the name given, or nothing where the code declares none.</summary>
    private static string Body(string code, string method) =>
        Regex.Match(code, $@"\b{method}\s*\([^)]*\)\s*\{{") is { Success: true } m ? code[(m.Index + m.Length - 1)..End(code, m.Index + m.Length - 1)] : "";

    /// <summary>
    /// The code that runs in each arm of the conditions that test no action: an if with an else whose condition names no
    /// ActionType gives the code with its then and, in turn, its else in its place.
    /// </summary>
    private static IEnumerable<string> Arms(string code)
    {
        foreach (Match m in Regex.Matches(code, @"\bif\s*\("))
        {
            var condition = End(code, m.Index + m.Length - 1);
            var then = Statement(code, condition);
            if (!code[m.Index..condition].Contains("ActionType.") && Regex.Match(code[then..], @"^\s*else\b") is { Success: true } other)
            {
                var end = Statement(code, then + other.Length);
                return Arms(code[..m.Index] + code[condition..then] + code[end..]).Concat(Arms(code[..m.Index] + code[(then + other.Length)..end] + code[end..]));
            }
        }

        return [code];
    }

    /// <summary>Where the statement that starts at the place given ends: a block, an if with its else, or up to its semicolon.</summary>
    private static int Statement(string code, int start)
    {
        var at = start + (code.Length - start - code[start..].TrimStart().Length);
        if (at < code.Length && code[at] == '{')
        {
            return End(code, at);
        }

        if (Regex.Match(code[at..], @"^if\s*\(") is { Success: true } branch)
        {
            var then = Statement(code, End(code, at + branch.Length - 1));
            return Regex.Match(code[then..], @"^\s*else\b") is { Success: true } other ? Statement(code, then + other.Length) : then;
        }

        for (int i = at, depth = 0; i < code.Length; i++)
        {
            depth += "({[".Contains(code[i]) ? 1 : ")}]".Contains(code[i]) ? -1 : 0;
            if (code[i] == ';' && depth == 0)
            {
                return i + 1;
            }
        }

        return code.Length;
    }

    /// <summary>Where the bracket opened at the place given closes, just after it.</summary>
    private static int End(string code, int open)
    {
        for (int i = open, depth = 0; i < code.Length; i++)
        {
            depth += "({[".Contains(code[i]) ? 1 : ")}]".Contains(code[i]) ? -1 : 0;
            if (depth == 0)
            {
                return i + 1;
            }
        }

        return code.Length;
    }

    /// <summary>Actions, as "Area: Action", that the panel runs with no choice, so the first commit's initializer offers none, with the reason.</summary>
    private static readonly Dictionary<string, string> NoChoices = new()
    {
        ["PurchaseOrder: DeleteDraft"] = "the panel's Save deletes the draft with no choice read; the initializer offers none for a delete of an order",
        ["PurchaseOrder: IncreaseQty"] = "the panel's Save sends the new quantity with no choice read",
        ["PurchaseOrder: MarkCompleteOrder"] = "the panel's Save converts the order to draft with no choice read",
        ["PurchaseOrder: DecreaseQty"] = "the panel's Save takes the decrease from the allocation grid (unlink to stock, new purchase order); the initializer has no purchase order decrease choices",
        ["TransferOrder: ConvertToDraft"] = "the panel's Save converts the order to draft; the initializer has no transfer order convert choices",
        ["TransferOrder: BulkCloseTransferOrder"] = "a bulk close (TransferOrdersToBulkClose): the panel asks the initializer nothing for it and its Save closes the orders as CloseOrder",
        ["TransferOrder: PrepareForClosing"] = "the ship order schedule's bulk close of transfer orders: the panel asks the initializer nothing for it and its Save closes the orders as CloseOrder",
        ["TransferOrder: RemoveRequestTransferOrder"] = "the transfer list's delete of requests (RequestIds): the panel takes the request choices from InitializeOrderRequests, which reads no action, and its Save deletes the requests as Request_Delete",
        ["TransferOrder: DecreaseQty"] = "a quantity change of a processed transfer order line: the panel's Save records the new quantity with no choice read",
        ["TransferOrder: IncreaseQty"] = "a quantity change of a processed transfer order line: the panel's Save records the new quantity with no choice read",
    };

    /// <summary>Actions, as "Area: Action", that the panel's Save has no case for yet, with what the user meets (README, "Known limitations").</summary>
    private static readonly Dictionary<string, string> UnhandledYet = new()
    {
        ["SaleOrder: RejectEstimateItem"] = "rejecting estimate lines: the panel offers no choice and its Save has no case for it, so nothing is rejected",
        ["SaleOrder: DecreaseQty"] = "saving a lower quantity of a processed sale order expense: the actions manager dialog's Save has cases for ChangeSaleOrderItemQty and ChangeAllocationType only, so the dialog stays open and the change is not recorded",
        ["SaleOrder: IncreaseQty"] = "saving a higher quantity of a processed sale order expense: the allocation check opens the actions manager dialog, whose Save has cases for ChangeSaleOrderItemQty and ChangeAllocationType only, so the change is not recorded",
    };
}
