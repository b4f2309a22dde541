using System.Reflection.Emit;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using System.Text.RegularExpressions;
using Xunit;

namespace OMS.Tests.Views;

/// <summary>
/// What a dialog hands back reaches the code that opened it: where a dialog's view model closes with a result
/// (DialogContainer.SetResult with a value, not null, false or default) that it has not acted on itself (the method that closes reaches no
/// server call: the dialog hands back what the user chose for its caller to apply), each call that opens that dialog (new DialogControl&lt;T&gt;(typeof(Dialog))
/// and its ShowDialog, or ShowDialogControl&lt;TParam, TResult, TDialog&gt;) keeps what it returns: neither the call nor its
/// await is followed by a pop of its value. The dialog's view model is the one its view takes from a locator (as ViewBindings
/// reads the views); the calls are read from the IL (as MethodCalls reads it), since loading the view models needs WPF.
/// </summary>
public class DialogResultTests
{
    private static readonly string[] Assemblies = ["OMS.dll", "OMS.Quoting.dll", "OMS.Measurements.dll"];

    [Fact]
    public void A_dialog_that_closes_with_a_result_is_read_by_its_caller()
    {
        using var views = new ViewBindings();
        var closing = new HashSet<string>();
        foreach (var assembly in Assemblies)
        {
            using var calls = new MethodCalls(assembly);
            // A null, false or default closes with no result (a cancel).
            closing.UnionWith(calls.Reader.TypeDefinitions.Where(type => calls.Reader.GetTypeDefinition(type).GetMethods().Where(method => calls.Instructions(method).ToList() is var il
                    && Enumerable.Range(2, Math.Max(0, il.Count - 2)).Any(at => il[at].Code.FlowControl == FlowControl.Call && calls.Callee(il[at].Token) is { Name: "SetResult" } callee
                        && calls.FullName(callee.Parent).StartsWith("OMS.View.Core.Controls.Dialog.") && il[at - 1].Code != OpCodes.Ldnull && !(il[at - 1].Code == OpCodes.Box && il[at - 2].Code == OpCodes.Ldc_I4_0)))
                .Any(method => !calls.Reached(calls.OuterType(type), method).Any(call => call.Type.StartsWith("OMS.Remote."))))
                .Select(type => calls.FullName(calls.OuterType(type))));
        }

        // The view model of each dialog view that closes with a result, by the view's class name.
        var dialogs = views.Roots.Where(root => closing.Contains(root.ViewModel.FullName!))
            .Select(root => (View: Regex.Match(File.ReadAllText(Path.Combine(MainMenuTests.RepositoryRoot(), root.File)), "x:Class=\"[\\w.]*?(\\w+)\"").Groups[1].Value, root.ViewModel))
            .GroupBy(dialog => dialog.View).ToDictionary(group => group.Key, group => group.First().ViewModel.Name);
        Assert.Contains("BulkInvoiceDateChangeDialog", dialogs.Keys);
        var failing = new SortedDictionary<string, string>();
        foreach (var assembly in Assemblies)
        {
            using var calls = new MethodCalls(assembly);
            foreach (var method in calls.Reader.MethodDefinitions)
            {
                var (il, view) = (calls.Instructions(method).ToList(), "");
                for (var index = 0; index < il.Count; index++)
                {
                    var (code, token, _) = il[index];
                    view = code == OpCodes.Ldtoken && MetadataTokens.EntityHandle(token) is { Kind: HandleKind.TypeDefinition or HandleKind.TypeReference } type ? calls.FullName(type).Split('.', '+')[^1] : view;
                    var opened = code.FlowControl != FlowControl.Call || code == OpCodes.Calli ? null
                        : calls.Callee(token) is { Name: "ShowDialog" } callee && calls.FullName(callee.Parent) == "OMS.View.Core.Controls.Dialog.DialogControl`1" ? view
                        : calls.Callee(token).Name is "ShowDialogControl" or "ShowControl" && calls.TypeArguments(token) is [_, _, var dialog] ? dialog : null;
                    if (opened == null || !dialogs.TryGetValue(opened, out var viewModel))
                    {
                        continue;
                    }

                    // The value is the call's own, or, where it is awaited, that of the GetResult that follows it.
                    var next = index + 1;
                    while (next > 0 && next < il.Count && il[next].Code.FlowControl == FlowControl.Call && calls.Callee(il[next].Token).Name is "ConfigureAwait" or "GetAwaiter")
                    {
                        next = calls.Callee(il[next].Token).Name == "GetAwaiter" ? il.FindIndex(next, i => i.Code.FlowControl == FlowControl.Call && calls.Callee(i.Token).Name == "GetResult") + 1 : next + 1;
                    }

                    if (next > 0 && next < il.Count && il[next].Code == OpCodes.Pop)
                    {
                        failing[$"{calls.Reader.GetString(calls.Reader.GetTypeDefinition(calls.OuterType(calls.Reader.GetMethodDefinition(method).GetDeclaringType())).Name)}: {opened}"] = viewModel;
                    }
                }
            }
        }

        // A listed key that no longer fails is reported, so that each one met leaves its list.
        var failures = failing.Where(fault => !ActsItself.ContainsKey(fault.Key) && !DroppedYet.ContainsKey(fault.Key)).Select(fault => $"{fault.Key}: opens the dialog, whose {fault.Value} closes with a result, and drops it")
            .Concat(ActsItself.Keys.Concat(DroppedYet.Keys).Except(failing.Keys).Select(key => $"{key} is listed but no longer fails: drop it")).ToList();
        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
    }

    /// <summary>Callers of a dialog that does its job itself (through a method of its own or another dialog), as "Caller: Dialog", with the reason.</summary>
    private static readonly Dictionary<string, string> ActsItself = new()
    {
        ["GiftCardListViewModel: GiftCardEditDialog"] = "the gift card dialog (or its bulk dialog) stores the cards itself; the list reloads when it closes",
        ["ItemLinkedCustomersListViewModel: ItemPricingConflictsDialog"] = "the dialog resolves the conflicts on the server itself (its result says only whether it resolved any); the item's customers list reloads the conflicts and searches again whatever it answers",
        ["PaymentViewModel: GiftCardEditDialog"] = "the gift card dialog (or its bulk dialog) stores the cards itself; the payment's gift card log only shows the card",
        ["PaymentViewModel: VoucherEditDialog"] = "the voucher dialog (or its bulk dialog) stores the vouchers itself; the payment's voucher log only shows the voucher",
        ["PointOfSaleShipSaleOrderDialogViewModel: PosSendEmailOrSmsDialog"] = "the dialog sends the e-mail or text itself; its true says only that it was sent",
        ["PointOfSaleViewModel: PosPayOnAccountDialog"] = "the dialog stores the payment itself; the point of sale reloads the customer's balance when it closes",
        ["SaleOrderQuickViewPanelViewModel: PosAcceptPaymentDialog"] = "the quick view's payment panel, shown in the dialog, takes the payments itself; the dialog's answer tells the point of sale to save its new sale, and the quick view's order is stored already",
        ["SaleOrderItemViewModel: ItemPricingConflictsDialog"] = "the dialog resolves the conflicts on the server itself; the sale order line asks the server again whether a conflict remains instead of trusting the answer",
        ["VoucherListViewModel: VoucherEditDialog"] = "the voucher dialog (or its bulk dialog) stores the vouchers itself; the list reloads when it closes",
    };

    /// <summary>Callers that drop a dialog's result yet, as "Caller: Dialog", with what the user meets (README, "Known limitations").</summary>
    private static readonly Dictionary<string, string> DroppedYet = new()
    {
        ["SimpleWorkOrderTaskListViewModel: SimpleWorkOrderTaskDialog"] = "the task dialog's Delete closes with true for its caller to delete the task, as the simple work order job editor does; the task list drops it and reloads, and no server call deletes a task",
    };
}
