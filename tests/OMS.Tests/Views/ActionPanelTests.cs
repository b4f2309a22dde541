using System.Reflection.Emit;
using System.Text.RegularExpressions;
using Xunit;

namespace OMS.Tests.Views;

/// <summary>
/// Each action that a caller hands an actions panel has a branch in that panel's initializer: where OMS sets the Action of
/// an …ActionManagerInputModel to an ActionType (a constant, as the IL's stack shows it; each of a conditional's), the
/// initializer of that area (037_OMSCore/src/Managers/ActionManagerInitializers/…ActionManagerInitializer.cs) names its
/// value (ActionType.X in its code, comments aside; another name of the same value counts), so that the panel offers the
/// choices of that action and not none. The enum is read from the built assemblies' metadata.
/// </summary>
public class ActionPanelTests
{
    [Fact]
    public void Each_action_a_caller_hands_an_actions_panel_has_a_branch_in_its_initializer()
    {
        using var context = ViewJoinTests.MetadataContext();
        var values = context.LoadFromAssemblyName("OMS.Shared.Common").GetType("OMS.Shared.Common.Enums.ActionsManager.ActionType", true)!.GetFields()
            .Where(f => f.IsLiteral).ToDictionary(f => f.Name, f => Convert.ToInt64(f.GetRawConstantValue()));
        var folder = Path.Combine(MainMenuTests.RepositoryRoot(), "037_OMSCore", "src", "Managers", "ActionManagerInitializers");
        var branches = Directory.GetFiles(folder, "*ActionManagerInitializer.cs").ToDictionary(file => Path.GetFileName(file)[..^"ActionManagerInitializer.cs".Length],
            file => Regex.Matches(Regex.Replace(File.ReadAllText(file), "//.*", ""), @"\bActionType\.(\w+)").Select(m => values[m.Groups[1].Value]).ToHashSet());
        Assert.Contains("PurchaseOrder", branches.Keys);

        var failing = new SortedDictionary<string, string>();
        using var calls = new MethodCalls();
        foreach (var method in calls.Reader.MethodDefinitions.Where(method => calls.Calls(method).Any(call => call.Name == "set_Action")))
        {
            foreach (var (code, token, popped) in calls.Walk(method, (code, token, _) => calls.Constant(code, token), []))
            {
                if (code.FlowControl == FlowControl.Call && calls.Callee(token) is { Name: "set_Action" } callee
                    && Regex.Match(calls.FullName(callee.Parent), @"\.(\w+)ActionManagerInputModel$").Groups[1].Value is var area && branches.TryGetValue(area, out var named))
                {
                    foreach (var action in MethodCalls.Values(popped[^1]).OfType<long>().Where(action => !named.Contains(action)))
                    {
                        failing.TryAdd($"{area}: {values.First(value => value.Value == action).Key}",
                            calls.Reader.GetString(calls.Reader.GetTypeDefinition(calls.OuterType(calls.Reader.GetMethodDefinition(method).GetDeclaringType())).Name));
                    }
                }
            }
        }

        // A listed key that no longer fails is reported, so that each one met leaves its list.
        var failures = failing.Where(fault => !NoChoices.ContainsKey(fault.Key) && !UnhandledYet.ContainsKey(fault.Key)).Select(fault => $"{fault.Key}: {fault.Value} hands it to the panel, and the initializer has no branch for it")
            .Concat(NoChoices.Keys.Concat(UnhandledYet.Keys).Except(failing.Keys).Select(key => $"{key} is listed but no longer fails: drop it")).ToList();
        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
    }

    /// <summary>Actions, as "Area: Action", that the panel runs with no choice, so the first commit's initializer offers none, with the reason.</summary>
    private static readonly Dictionary<string, string> NoChoices = new()
    {
        ["PurchaseOrder: DeleteDraft"] = "the panel's Save deletes the draft with no choice read; the initializer offers none for a delete of an order",
        ["PurchaseOrder: IncreaseQty"] = "the panel's Save sends the new quantity with no choice read",
        ["PurchaseOrder: MarkCompleteOrder"] = "the panel's Save converts the order to draft with no choice read",
        ["PurchaseOrder: DecreaseQty"] = "the panel's Save takes the decrease from the allocation grid (unlink to stock, new purchase order); the initializer has no purchase order decrease choices",
        ["TransferOrder: ConvertOrderToDraft"] = "the panel's Save converts the order to draft; the initializer has no transfer order convert choices",
        ["TransferOrder: BulkCloseTransferOrder"] = "a bulk close (TransferOrdersToBulkClose): the panel asks the initializer nothing for it and its Save closes the orders as CloseOrder",
        ["TransferOrder: PrepareForClosing"] = "the ship order schedule's bulk close of transfer orders: the panel asks the initializer nothing for it and its Save closes the orders as CloseOrder",
        ["TransferOrder: RemoveRequestTransferOrder"] = "the transfer list's delete of requests (RequestIds): the panel takes the request choices from InitializeOrderRequests, which reads no action, and its Save deletes the requests as Request_Delete",
    };

    /// <summary>Actions, as "Area: Action", that neither the initializer nor the panel's Save handles yet, with what the user meets (README, "Known limitations").</summary>
    private static readonly Dictionary<string, string> UnhandledYet = new()
    {
        ["SaleOrder: DeletePosition"] = "deleting a line of a processed sale order: the panel offers no choice and its Save has no case for it, so the line stays",
        ["SaleOrder: RejectEstimateItem"] = "rejecting estimate lines: the panel offers no choice and its Save has no case for it, so nothing is rejected",
        ["TransferOrder: DecreaseOrderItemQty"] = "a quantity change of a processed transfer order line: the panel's Save has no case for it, so the change is not sent",
        ["TransferOrder: IncreaseOrderItemQty"] = "a quantity change of a processed transfer order line: the panel's Save has no case for it, so the change is not sent",
        ["TransferOrder: Down"] = "a quantity change of a processed transfer order line: the panel's Save has no case for it, so the change is not sent",
        ["TransferOrder: Up"] = "a quantity change of a processed transfer order line: the panel's Save has no case for it, so the change is not sent",
    };
}
