using System.Collections.Immutable;
using System.Reflection;
using System.Reflection.Emit;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using System.Text.RegularExpressions;
using Xunit;

namespace OMS.Tests.Views;

/// <summary>
/// What a dialog hands back reaches the code that opened it: where a dialog's view model closes with a result
/// (DialogContainer.SetResult or a CloseParameter's Result with a value, not null, false or default) that it has not acted on itself
/// (the method that closes reaches no server call, or it builds a …Result or …ResultModel of its own for its caller), each call that opens that dialog (new DialogControl&lt;T&gt;(typeof(Dialog))
/// and its ShowDialog, ShowDialogControl&lt;TParam, TResult, TDialog&gt;, ShowDialogContainer&lt;Dialog&gt;, or a NavigationExplorer method
/// that opens it through ShowDialogContainer&lt;Dialog&gt;) keeps what it returns: neither the call nor its
/// await is followed by a pop of its value. The dialog's view model is the one its view takes from a locator (as ViewBindings
/// reads the views); the calls are read from the IL (as MethodCalls reads it), since loading the view models needs WPF.
/// </summary>
public class DialogResultTests
{
    private static readonly string[] Assemblies = ["OMS.dll", "OMS.Quoting.dll", "OMS.Measurements.dll"];

    /// <summary>The assemblies whose callers, dialogs and their bases the rule of the types handed back reads.</summary>
    private static readonly string[] Readers = [.. Assemblies, "OMS.ViewModels.Core.dll", "OMS.Managers.dll", "OMS.Core.dll", "OMS.View.Core.dll", "OMS.Controls.dll"];

    /// <summary>A null loaded (a close with no result), on the IL's stack.</summary>
    private static readonly object Null = new();

    [Fact]
    public void A_dialog_that_closes_with_a_result_is_read_by_its_caller()
    {
        using var views = new ViewBindings();
        var closing = new HashSet<string>();
        foreach (var assembly in Assemblies)
        {
            using var calls = new MethodCalls(assembly);
            // A null, false or default closes with no result (a cancel). A close whose method reaches a server call is judged where
            // it builds a result of its own for its caller (a …Result or …ResultModel), not where it hands back what it stored.
            closing.UnionWith(calls.Reader.TypeDefinitions.Where(type => calls.Reader.GetTypeDefinition(type).GetMethods().Where(method => calls.Instructions(method).ToList() is var il
                    && Enumerable.Range(2, Math.Max(0, il.Count - 2)).Any(at => il[at].Code.FlowControl == FlowControl.Call && calls.Callee(il[at].Token) is var callee
                        && (callee.Name == "SetResult" && calls.FullName(callee.Parent).StartsWith("OMS.View.Core.Controls.Dialog.") || callee.Name == "set_Result" && calls.FullName(callee.Parent).StartsWith("OMS.View.Core.Models.CloseParameter"))
                        && il[at - 1].Code != OpCodes.Ldnull && !(il[at - 1].Code == OpCodes.Box && il[at - 2].Code == OpCodes.Ldc_I4_0)))
                .Any(method => !calls.Reached(calls.OuterType(type), method).Any(call => call.Type.StartsWith("OMS.Remote.")) || calls.Instructions(method).Any(i => i.Code == OpCodes.Newobj
                    && calls.FullName(calls.Callee(i.Token).Parent) is var made && Regex.IsMatch(made, @"\w(Result|ResultModel)$") && !made.StartsWith("OMS.View.Core."))))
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
            // The dialog that each method of the navigation explorer opens through ShowDialogContainer<T>, by the method's name.
            var explorer = assembly != "OMS.dll" ? new Dictionary<string, string>() : calls.Reader.GetTypeDefinition(calls.Type("OMS.Navigation.NavigationExplorer")).GetMethods().Select(method => (Name: calls.Name(method),
                    Dialog: calls.Instructions(method).Where(i => i.Code.FlowControl == FlowControl.Call && calls.Callee(i.Token).Name == "ShowDialogContainer").Select(i => calls.TypeArguments(i.Token)).FirstOrDefault(types => types.Length == 1)?[0]))
                .Where(method => method.Dialog != null).GroupBy(method => method.Name).ToDictionary(group => group.Key, group => group.First().Dialog!);
            foreach (var method in calls.Reader.MethodDefinitions)
            {
                var (il, view) = (calls.Instructions(method).ToList(), "");
                for (var index = 0; index < il.Count; index++)
                {
                    var (code, token, _) = il[index];
                    view = code == OpCodes.Ldtoken && MetadataTokens.EntityHandle(token) is { Kind: HandleKind.TypeDefinition or HandleKind.TypeReference } type ? calls.FullName(type).Split('.', '+')[^1] : view;
                    var opened = code.FlowControl != FlowControl.Call || code == OpCodes.Calli ? null
                        : calls.Callee(token) is { Name: "ShowDialog" } callee && calls.FullName(callee.Parent) == "OMS.View.Core.Controls.Dialog.DialogControl`1" ? view
                        : calls.Callee(token).Name is "ShowDialogControl" or "ShowControl" && calls.TypeArguments(token) is [_, _, var dialog] ? dialog
                        : calls.Callee(token).Name is "ShowDialogContainer" && calls.TypeArguments(token) is [var contained] ? contained
                        : calls.Callee(token) is var shown && calls.FullName(shown.Parent) == "OMS.Navigation.NavigationExplorer" ? explorer.GetValueOrDefault(shown.Name) : null;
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

    /// <summary>
    /// The point of sale's accept-payment dialog closes with true on a payment and with PaymentType.Account where an
    /// on-account payment settles the balance (it skips its own Save then): each caller that reads the close as a
    /// confirmation (tests it for a Boolean) reads the on-account close too (tests it for PaymentType), as the point of sale
    /// does; else that payment is never sent. Read from the IL (an async method's body stands in its state machine).
    /// </summary>
    [Fact]
    public void A_caller_that_reads_the_accept_payment_confirmation_reads_its_on_account_close()
    {
        using var calls = new MethodCalls();
        string Type(int token) => MetadataTokens.EntityHandle(token) is { Kind: HandleKind.TypeDefinition or HandleKind.TypeReference or HandleKind.TypeSpecification } type ? calls.FullName(type) : "";
        var callers = calls.Reader.MethodDefinitions.Select(method => (method, il: calls.Instructions(method).ToList()))
            .Where(body => body.il.Any(i => i.Code == OpCodes.Ldtoken && Type(i.Token).EndsWith(".PosAcceptPaymentDialog")) && body.il.Any(i => i.Code == OpCodes.Isinst && Type(i.Token) == "System.Boolean")).ToList();
        var failures = callers.Where(body => !body.il.Any(i => i.Code == OpCodes.Isinst && Type(i.Token).EndsWith(".PaymentType")))
            .Select(body => calls.FullName(calls.OuterType(calls.Reader.GetMethodDefinition(body.method).GetDeclaringType()))).ToList();
        Assert.True(callers.Count > 1, "no caller of the accept-payment dialog is read");
        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
    }

    /// <summary>
    /// A result a dialog builds from its view model's fields (UnitOfMeasureSelectorResult { ConvertQty = _convertQty, … })
    /// sets no member from the field (_name) named as another member that it sets on the same result.
    /// </summary>
    [Fact]
    public void A_result_takes_each_member_from_the_field_of_its_name()
    {
        var failing = new List<string>();
        foreach (var assembly in Assemblies)
        {
            using var calls = new MethodCalls(assembly);
            foreach (var method in calls.Reader.MethodDefinitions)
            {
                var sets = calls.Walk(method, (code, token, _) => code == OpCodes.Ldfld && MetadataTokens.EntityHandle(token) is { Kind: HandleKind.FieldDefinition } field
                        ? calls.Reader.GetString(calls.Reader.GetFieldDefinition((FieldDefinitionHandle)field).Name) is ['_', .. var name] ? name : null : null, [])
                    .Where(i => i.Code.FlowControl == FlowControl.Call && i.Code != OpCodes.Calli && calls.Callee(i.Token).Name.StartsWith("set_"))
                    .Select(i => (Type: calls.FullName(calls.Callee(i.Token).Parent), Member: calls.Callee(i.Token).Name[4..], Field: i.Popped[^1] as string)).ToList();
                failing.AddRange(sets.Where(set => set.Field != null && !set.Field.Equals(set.Member, StringComparison.OrdinalIgnoreCase)
                        && sets.Any(other => other.Type == set.Type && other.Member.Equals(set.Field, StringComparison.OrdinalIgnoreCase)))
                    .Select(set => $"{calls.FullName(calls.Reader.GetMethodDefinition(method).GetDeclaringType())}.{calls.Name(method)}: {set.Type}.{set.Member} takes _{set.Field}"));
            }
        }

        Assert.False(failing.Count > 0, string.Join(Environment.NewLine, failing));
    }

    /// <summary>
    /// Where a caller reads a dialog's result as T (GetOutputResult&lt;T&gt; or HasOutputResult&lt;T&gt; on what the dialog's opener
    /// returns, or its OutputResult tested or cast as T; the TResult of ShowDialogControl, ShowControl, ShowDialogAsync, or of
    /// a DialogControl&lt;TResult&gt;'s ShowDialog), the dialog's view model (or its view's code-behind) hands back a T, a type
    /// assignable to T or one T is assignable to: a CloseParameter's Result or a dialog container's SetResult, its bases' too
    /// where no class above overrides the method that does it without calling it (EditViewModel&lt;T&gt;.Save closes with its
    /// Model). An opener is a method that returns a DialogResult and calls ShowDialogContainer&lt;View&gt; or another opener. A
    /// dialog that takes its view model from its opener (no view of it takes one from a locator) and whose code-behind hands
    /// back nothing is not known here; a value whose type is not known here (an argument) fits any read.
    /// </summary>
    [Fact]
    public void A_dialog_hands_back_the_type_its_caller_reads()
    {
        using var views = new ViewBindings();
        var readers = Readers.ToDictionary(name => name, name => new MethodCalls(name));
        try
        {
            var reads = Reads(views, readers);
            // The view models of the views that take one from a locator, and the types of the assemblies read, by class name.
            var viewModels = views.Roots.ToLookup(root => Regex.Match(File.ReadAllText(Path.Combine(MainMenuTests.RepositoryRoot(), root.File)), "x:Class=\"[\\w.]*?(\\w+)\"").Groups[1].Value, root => root.ViewModel);
            var named = Readers.SelectMany(assembly => ViewBindings.OmsTypes(views.Context, assembly)).ToLookup(type => type.Name);
            var (failing, known) = (new SortedDictionary<string, string>(), new Dictionary<Type, List<(string Method, Type? Type)>>());
            foreach (var dialog in reads.GroupBy(read => read.Dialog))
            {
                var classes = named[dialog.Key].Concat(viewModels[dialog.Key]).Distinct().ToList();
                var handed = classes.SelectMany(type => HandedBack(readers, views.Context, known, type)).Select(hand => hand.Type).Distinct().ToList();
                foreach (var (caller, _, read) in dialog.Where(each => (handed.Count > 0 || viewModels[dialog.Key].Any()) && !handed.Any(type => Fits(each.Read, type))))
                {
                    failing[$"{caller}: {dialog.Key} as {Show(read)}"] = $"{string.Join(", ", classes.Select(type => type.Name))} hand{(classes.Count == 1 ? "s" : "")} back {(handed.Count == 0 ? "nothing" : string.Join(", ", handed.Select(type => Show(type!))))}";
                }
            }

            // A listed key that no longer fails is reported, so that each one met leaves its list.
            var failures = failing.Where(fault => !HandsBackOther.ContainsKey(fault.Key)).Select(fault => $"{fault.Key}: reads the dialog's result as that, but {fault.Value}")
                .Concat(HandsBackOther.Keys.Except(failing.Keys).Select(key => $"{key} is listed but no longer fails: drop it")).ToList();
            Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
        }
        finally
        {
            foreach (var calls in readers.Values)
            {
                calls.Dispose();
            }
        }
    }

    /// <summary>
    /// Each result a dialog hands back is read: where a caller reads one of a dialog's results (as
    /// A_dialog_hands_back_the_type_its_caller_reads reads the reads; a caller that reads none is that rule's), each method
    /// of the dialog that hands one back (as HandedBack reads it: a Save, a Delete) hands back a type that fits one of the
    /// types that caller reads, as the point of sale reads the simple work order editor's SimpleWorkOrderDto (Save) and its
    /// SimpleWorkOrderDeleteResult (Delete). Else what the user did in the dialog (a delete) is lost on its caller. Where a
    /// view binds the dialog's view model, only the methods that the commands it binds run (as Run reads them) count. A
    /// Boolean is the close's own flag (the tab's CloseMdi hands back true), not a result; an editor that opens a copy of
    /// itself (a template made from a work order) hands it what it made for it, and is not judged.
    /// </summary>
    [Fact]
    public void Each_result_a_dialog_hands_back_is_read_by_a_caller_that_reads_its_results()
    {
        using var views = new ViewBindings();
        var readers = Readers.ToDictionary(name => name, name => new MethodCalls(name));
        try
        {
            var viewModels = views.Roots.ToLookup(root => Regex.Match(File.ReadAllText(Path.Combine(MainMenuTests.RepositoryRoot(), root.File)), "x:Class=\"[\\w.]*?(\\w+)\"").Groups[1].Value, root => root.ViewModel);
            var named = Readers.SelectMany(assembly => ViewBindings.OmsTypes(views.Context, assembly)).ToLookup(type => type.Name);
            var (failing, known) = (new SortedSet<string>(), new Dictionary<Type, List<(string Method, Type? Type)>>());
            foreach (var read in Reads(views, readers).GroupBy(read => (read.Caller, read.Dialog), read => read.Read))
            {
                // A Boolean is the close's own flag (the tab's CloseMdi hands back true), not a result.
                var run = viewModels[read.Key.Dialog].SelectMany(viewModel => Run(views, readers, viewModel)).ToHashSet();
                var handed = named[read.Key.Dialog].Concat(viewModels[read.Key.Dialog]).Distinct().SelectMany(type => HandedBack(readers, views.Context, known, type))
                    .Where(hand => hand.Type?.FullName != "System.Boolean" && (run.Count == 0 || run.Contains(hand.Method))).Distinct().ToLookup(hand => hand.Method, hand => hand.Type);
                if (viewModels[read.Key.Dialog].Any(viewModel => viewModel.Name == read.Key.Caller) || !handed.Any(hands => hands.Any(type => read.Any(each => Fits(each, type)))))
                {
                    continue;
                }

                failing.UnionWith(handed.Where(hands => !hands.Any(type => read.Any(each => Fits(each, type))))
                    .Select(hands => $"{read.Key.Caller}: {read.Key.Dialog}'s {hands.Key} hands back {string.Join(", ", hands.Select(type => Show(type!)))}, which the caller does not read (it reads {string.Join(", ", read.Select(Show))})"));
            }

            Assert.False(failing.Count > 0, string.Join(Environment.NewLine, failing));
        }
        finally
        {
            foreach (var calls in readers.Values)
            {
                calls.Dispose();
            }
        }
    }

    /// <summary>
    /// The methods that the commands a view binds on the view model run, by name: each command's getter (which holds its
    /// lambdas), its execute, and the methods that the execute calls, as the command's declaring class reads them.
    /// </summary>
    private static IEnumerable<string> Run(ViewBindings views, Dictionary<string, MethodCalls> readers, Type viewModel) =>
        views.Paths(viewModel).Where(path => path.EndsWith("Command") && path.All(char.IsLetterOrDigit)).SelectMany(command =>
            ViewBindings.Property(viewModel, command)?.DeclaringType is { } declaring && readers.TryGetValue(declaring.Assembly.GetName().Name + ".dll", out var calls)
                && calls.Type(ViewBindings.Definition(declaring)) is var handle
                ? calls.Delegates(handle, "get_" + command).Take(1).SelectMany(execute => calls.Reached(handle, execute).Select(call => call.Name).Append(calls.Name(execute))).Append("get_" + command)
                : []);

    /// <summary>
    /// Each read of a dialog's result, as the caller's class name, the dialog read and the type it is read as (as
    /// A_dialog_hands_back_the_type_its_caller_reads describes the reads and the openers).
    /// </summary>
    private static HashSet<(string Caller, string Dialog, Type Read)> Reads(ViewBindings views, Dictionary<string, MethodCalls> readers)
    {
        var opens = new Dictionary<string, HashSet<string>>();
        for (var count = -1; count != (count = opens.Values.Sum(dialogs => dialogs.Count));)
        {
            foreach (var calls in readers.Values)
            {
                foreach (var method in calls.Reader.MethodDefinitions.Where(method => calls.Signature(method).ReturnType == "DialogResult"))
                {
                    var opened = calls.Instructions(method).Where(i => i.Code.FlowControl == FlowControl.Call && i.Code != OpCodes.Calli).SelectMany(i => Opens(calls, opens, i.Token)).ToList();
                    (opens.TryGetValue(calls.Name(method), out var dialogs) ? dialogs : opens[calls.Name(method)] = []).UnionWith(opened);
                }
            }
        }

        // Each read, as the caller's class name, the dialog read and the type it is read as.
        var reads = new HashSet<(string Caller, string Dialog, Type Read)>();
        foreach (var (assembly, calls) in readers)
        {
            var types = new Types(views.Context, calls, assembly, []);
            foreach (var method in calls.Reader.MethodDefinitions.Where(method => calls.Calls(method).Any(call => opens.ContainsKey(call.Name) || call.Name is "ShowDialogControl" or "ShowControl" or "ShowDialogAsync" or "ShowDialog")))
            {
                var (fields, view) = (new Dictionary<int, object?>(), "");
                var caller = calls.Reader.GetString(calls.Reader.GetTypeDefinition(calls.OuterType(calls.Reader.GetMethodDefinition(method).GetDeclaringType())).Name);
                foreach (var (code, token, popped) in calls.Walk(method, (code, token, popped) => Opened(calls, opens, fields, code, token, popped), []))
                {
                    var name = code.FlowControl == FlowControl.Call && code != OpCodes.Calli ? calls.Callee(token).Name : "";
                    var opened = popped.Take(1).SelectMany(MethodCalls.Values).OfType<Dialog>().FirstOrDefault();
                    view = code == OpCodes.Ldtoken && MetadataTokens.EntityHandle(token) is { Kind: HandleKind.TypeDefinition or HandleKind.TypeReference } type ? calls.FullName(type).Split('.', '+')[^1] : view;
                    var (dialogs, read) = name is "GetOutputResult" or "HasOutputResult" && opened is { Output: false } ? (opened.Names, types.Arguments(token).FirstOrDefault())
                        : (code == OpCodes.Isinst || code == OpCodes.Castclass || code == OpCodes.Unbox_Any) && opened is { Output: true } ? (opened.Names, types.Of(token))
                        : name is "ShowDialogControl" or "ShowControl" && calls.TypeArguments(token) is [_, _, var dialog] ? ([dialog], types.Arguments(token)[1])
                        : name is "ShowDialogAsync" && calls.TypeArguments(token) is [var model, _] ? ([model], types.Arguments(token)[1])
                        : name == "ShowDialog" && types.Declaring(token) is { Name: "DialogControl`1" } control ? ([view], control.GetGenericArguments()[0]) : ([], null);
                    reads.UnionWith(read == null ? [] : dialogs.Select(dialog => (caller, dialog, read)));
                }
            }
        }
        return reads;
    }

    /// <summary>The dialogs a call opens: ShowDialogContainer&lt;View&gt;'s view, or an opener's dialogs.</summary>
    private static IEnumerable<string> Opens(MethodCalls calls, Dictionary<string, HashSet<string>> opens, int token) =>
        calls.Callee(token).Name == "ShowDialogContainer" && calls.TypeArguments(token) is [var view] && !view.StartsWith('!') ? [view] : opens.GetValueOrDefault(calls.Callee(token).Name) ?? [];

    /// <summary>A dialog's result on the IL's stack, or its OutputResult: the dialogs it may come from.</summary>
    private sealed record Dialog(HashSet<string> Names, bool Output);

    /// <summary>What the reads follow on the IL's stack: what an opener returns, its OutputResult, and a value stored in a field (an async method's local) and loaded back.</summary>
    private static object? Opened(MethodCalls calls, Dictionary<string, HashSet<string>> opens, Dictionary<int, object?> fields, OpCode code, int token, List<object?> popped)
    {
        if (code == OpCodes.Stfld)
        {
            fields[token] = popped[1];
        }

        var call = code.FlowControl == FlowControl.Call && code != OpCodes.Calli;
        return code == OpCodes.Ldfld ? fields.GetValueOrDefault(token)
            : call && Opens(calls, opens, token).ToHashSet() is { Count: > 0 } dialogs ? new Dialog(dialogs, false)
            : call && calls.Callee(token).Name == "get_OutputResult" && popped.SelectMany(MethodCalls.Values).OfType<Dialog>().FirstOrDefault() is { } opened ? opened with { Output = true } : null;
    }

    /// <summary>
    /// The types the class hands back as a dialog's result (a CloseParameter's Result, a dialog container's SetResult), its
    /// bases' where no class above overrides the method that does it without calling it; null for one not known here.
    /// </summary>
    private static IEnumerable<(string Method, Type? Type)> HandedBack(Dictionary<string, MethodCalls> readers, MetadataLoadContext context, Dictionary<Type, List<(string Method, Type? Type)>> known, Type type)
    {
        var chain = ViewBindings.Chain(type).Where(own => readers.ContainsKey(own.Assembly.GetName().Name + ".dll")).Select(own => (Type: own, Calls: readers[own.Assembly.GetName().Name + ".dll"])).ToList();
        return chain.SelectMany((own, index) => (known.TryGetValue(own.Type, out var hands) ? hands : known[own.Type] = Hands(context, own.Calls, own.Type).ToList())
            .Where(hand => !chain.Take(index).Any(above => above.Calls.Type(ViewBindings.Definition(above.Type)) is var handle && above.Calls.Declares(handle, hand.Method)
                && !above.Calls.Reached(handle, hand.Method).Contains((ViewBindings.Definition(own.Type), hand.Method)))));
    }

    /// <summary>The types the class itself hands back as a dialog's result, by the method whose body does it (an async method's state machine and a lambda stand for it).</summary>
    private static IEnumerable<(string Method, Type? Type)> Hands(MetadataLoadContext context, MethodCalls calls, Type own)
    {
        var (types, nested) = (new Types(context, calls, own.Assembly.GetName().Name + ".dll", ViewBindings.Try(own.GetGenericArguments) ?? []), new List<TypeDefinitionHandle> { calls.Type(ViewBindings.Definition(own)) });
        for (var index = 0; index < nested.Count; index++)
        {
            nested.AddRange(calls.Reader.GetTypeDefinition(nested[index]).GetNestedTypes());
        }

        foreach (var method in nested.SelectMany(holder => calls.Reader.GetTypeDefinition(holder).GetMethods()))
        {
            var held = Regex.Match($"{calls.Reader.GetString(calls.Reader.GetTypeDefinition(calls.Reader.GetMethodDefinition(method).GetDeclaringType()).Name)} {calls.Name(method)}", @"<(\w+)>[db]__");
            foreach (var (code, token, popped) in calls.Walk(method, types.Pushed, []))
            {
                if (code.FlowControl == FlowControl.Call && code != OpCodes.Calli && calls.Callee(token) is var callee && (callee.Name == "set_Result" && calls.FullName(callee.Parent) == "OMS.View.Core.Models.CloseParameter"
                    || callee.Name == "SetResult" && calls.FullName(callee.Parent).StartsWith("OMS.View.Core.Controls.Dialog.")))
                {
                    foreach (var value in MethodCalls.Values(popped[^1]).Where(value => value != Null))
                    {
                        yield return (held.Success ? held.Groups[1].Value : calls.Name(method), value as Type);
                    }
                }
            }
        }
    }

    /// <summary>Whether a value handed back as that type can be read as the type read (either is assignable to the other, a nullable as its value; a type not known fits).</summary>
    private static bool Fits(Type read, Type? handed)
    {
        static Type Plain(Type type) => type.IsGenericType && type.GetGenericTypeDefinition().FullName == "System.Nullable`1" ? type.GetGenericArguments()[0] : type;
        return handed == null || Plain(read).IsAssignableFrom(Plain(handed)) || Plain(handed).IsAssignableFrom(Plain(read));
    }

    /// <summary>A type's name as C# writes it, with its type arguments.</summary>
    private static string Show(Type type) => type.IsGenericType ? $"{type.Name[..type.Name.IndexOf('`')]}<{string.Join(", ", type.GetGenericArguments().Select(Show))}>" : type.Name;

    /// <summary>
    /// Reads the types of a signature, a token and the values an instruction pushes as the metadata load context's types, the
    /// class's own type arguments standing for its type parameters; null for one not known here (a method's own).
    /// </summary>
    private sealed class Types(MetadataLoadContext context, MethodCalls calls, string assembly, Type[] own) : ISignatureTypeProvider<Type?, Type?[][]>
    {
        private readonly Assembly _assembly = context.LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, assembly));

        /// <summary>The type a token names.</summary>
        public Type? Of(int token) => Of(MetadataTokens.EntityHandle(token));

        private Type? Of(EntityHandle handle) => handle.Kind switch
        {
            HandleKind.TypeDefinition => GetTypeFromDefinition(calls.Reader, (TypeDefinitionHandle)handle, 0),
            HandleKind.TypeReference => GetTypeFromReference(calls.Reader, (TypeReferenceHandle)handle, 0),
            HandleKind.TypeSpecification => GetTypeFromSpecification(calls.Reader, [own, []], (TypeSpecificationHandle)handle, 0),
            _ => null,
        };

        /// <summary>The type arguments of the generic method's instance that a call's token names.</summary>
        public Type?[] Arguments(int token) => MetadataTokens.EntityHandle(token) is { Kind: HandleKind.MethodSpecification } handle
            ? [.. calls.Reader.GetMethodSpecification((MethodSpecificationHandle)handle).DecodeSignature(this, [own, []])] : [];

        /// <summary>The type that declares the method or field a token names, with its type arguments.</summary>
        public Type? Declaring(int token) => Callee(MetadataTokens.EntityHandle(token)) switch
        {
            { Kind: HandleKind.MemberReference } member => Of(calls.Reader.GetMemberReference((MemberReferenceHandle)member).Parent),
            { Kind: HandleKind.MethodDefinition } method => Of(calls.Reader.GetMethodDefinition((MethodDefinitionHandle)method).GetDeclaringType()),
            { Kind: HandleKind.FieldDefinition } field => Of(calls.Reader.GetFieldDefinition((FieldDefinitionHandle)field).GetDeclaringType()),
            _ => null,
        };

        private EntityHandle Callee(EntityHandle handle) =>
            handle.Kind == HandleKind.MethodSpecification ? calls.Reader.GetMethodSpecification((MethodSpecificationHandle)handle).Method : handle;

        /// <summary>The type of the value an instruction pushes, where it is known: what a call returns, a field holds, a new object, a cast or a box.</summary>
        public object? Pushed(OpCode code, int token, List<object?> popped)
        {
            if (code == OpCodes.Dup || code == OpCodes.Ldnull || code == OpCodes.Newobj || code == OpCodes.Isinst || code == OpCodes.Castclass || code == OpCodes.Unbox_Any || code == OpCodes.Box)
            {
                return code == OpCodes.Dup ? popped[0] : code == OpCodes.Ldnull ? Null : code == OpCodes.Newobj ? Declaring(token) : Of(token);
            }

            if (code != OpCodes.Ldfld && code != OpCodes.Ldsfld && (code.FlowControl != FlowControl.Call || code == OpCodes.Calli))
            {
                return null;
            }

            var handle = Callee(MetadataTokens.EntityHandle(token));
            Type?[][] generic = [handle.Kind == HandleKind.MemberReference ? Declaring(token)?.GetGenericArguments() ?? [] : own, Arguments(token)];
            return handle.Kind switch
            {
                HandleKind.FieldDefinition => calls.Reader.GetFieldDefinition((FieldDefinitionHandle)handle).DecodeSignature(this, generic),
                HandleKind.MemberReference when code.FlowControl != FlowControl.Call => calls.Reader.GetMemberReference((MemberReferenceHandle)handle).DecodeFieldSignature(this, generic),
                HandleKind.MemberReference => calls.Reader.GetMemberReference((MemberReferenceHandle)handle).DecodeMethodSignature(this, generic).ReturnType,
                HandleKind.MethodDefinition => calls.Reader.GetMethodDefinition((MethodDefinitionHandle)handle).DecodeSignature(this, generic).ReturnType,
                _ => null,
            };
        }

        public Type? GetPrimitiveType(PrimitiveTypeCode typeCode) => context.CoreAssembly!.GetType("System." + typeCode);
        public Type? GetTypeFromDefinition(MetadataReader reader, TypeDefinitionHandle handle, byte rawTypeKind) => _assembly.GetType(calls.FullName(handle));
        public Type? GetTypeFromReference(MetadataReader reader, TypeReferenceHandle handle, byte rawTypeKind) => calls.AssemblyOf(handle) is { Length: > 0 } name
            ? ViewBindings.Try(() => context.LoadFromAssemblyName(name).GetType(calls.FullName(handle))) : _assembly.GetType(calls.FullName(handle));
        public Type? GetTypeFromSpecification(MetadataReader reader, Type?[][] genericContext, TypeSpecificationHandle handle, byte rawTypeKind) =>
            reader.GetTypeSpecification(handle).DecodeSignature(this, genericContext);
        public Type? GetSZArrayType(Type? elementType) => elementType?.MakeArrayType();
        public Type? GetArrayType(Type? elementType, ArrayShape shape) => elementType?.MakeArrayType(shape.Rank);
        public Type? GetByReferenceType(Type? elementType) => elementType?.MakeByRefType();
        public Type? GetPointerType(Type? elementType) => elementType?.MakePointerType();
        public Type? GetPinnedType(Type? elementType) => elementType;
        public Type? GetModifiedType(Type? modifier, Type? unmodifiedType, bool isRequired) => unmodifiedType;
        public Type? GetGenericInstantiation(Type? genericType, ImmutableArray<Type?> typeArguments) =>
            genericType == null || typeArguments.Contains(null) ? null : ViewBindings.Try(() => genericType.MakeGenericType([.. typeArguments!]));
        public Type? GetGenericTypeParameter(Type?[][] genericContext, int index) => genericContext[0].ElementAtOrDefault(index);
        public Type? GetGenericMethodParameter(Type?[][] genericContext, int index) => genericContext[1].ElementAtOrDefault(index);
        public Type? GetFunctionPointerType(MethodSignature<Type?> signature) => null;
    }

    /// <summary>Callers that read a dialog's result as a type its dialog does not hand back yet, as "Caller: Dialog as T", with what the user meets (README, "Known limitations").</summary>
    private static readonly Dictionary<string, string> HandsBackOther = new()
    {
        ["ItemEditViewModel: WorkOrderControl as NameDto"] = "the work order editor saves and stays open, and closes with no result; the item keeps its work order template",
        ["ItemReceiptScanViewModel: ItemReceiptScanLogsWindow as ItemReceiptModel"] = "the receipt scan's log window only lists the logs and closes with no receipt; the scan awaits it and drops what it returns, so the user misses nothing",
        ["ItemShippingOrderViewModel: ShippingInstructionsEditWindow as NameDto"] = "the shipping instruction editor tells its list by a message (AddedNewShippingInstruction) and stays open; it closes with no result, so the new instruction is not picked",
        ["LocationTagsController: ReduceLocationTagDialog as LocationTagRelationsModel"] = "the reduce dialog stores the reduction itself (ReduceLocationTagQty) and closes with null; the tags are not reloaded after it",
        ["PackingViewModel: FreightPackingEditWindow as FreightPackingDto"] = "the freight packing editor puts the saved id in its window's GUI parameters (\"saved-id\") and closes with no result; the new packing is not picked",
        ["SaleOrderViewModel: CountryEditControl as NameDto"] = "the country editor reloads itself on the new id (DrillDown) and stays open; it closes with no result, so the new country is not picked",
        ["ShipOrderScheduleListViewModel: BulkAssignPalletControl as List<PalletListModel>"] = "the bulk pallet assignment stores its assignments itself and closes with no result; the schedule list does not take its pallets",
        ["ShipOrderScheduleListViewModel: CloseShipOrderDialogControl as CloseParameter<Boolean>"] = "the close dialog runs the close in the background and shows its progress, and closes with no result; the schedule list does not reload after it",
        ["SplitShipOrderListByItemsDetailedPanelViewModel: AssignShippingZoneControl as NameDto"] = "the assign zone dialog stores the zone itself (UpdateStampFields) and closes with no result; the panel does not show the zone",
    };

    /// <summary>Callers of a dialog that does its job itself (through a method of its own or another dialog), as "Caller: Dialog", with the reason.</summary>
    private static readonly Dictionary<string, string> ActsItself = new()
    {
        ["AssemblyOrderViewModel: AssemblyOrderAllocationManagment"] = "the allocation dialog writes each chosen allocation type onto the order's own lines it was handed (CheckAvailabilityInputModel) before it closes; the list it hands back is those same lines",
        ["CreateLtlLabelManager: PickOrderEditControl"] = "the pick order editor stores the pick order itself (its Save) and hands back its id for the point of sale's quick save; the LTL label only shows its one pick order before printing",
        ["CustomerCreditItemViewModel: DiscountPriceControl"] = "the line's discount opens read-only (IsView) to show the line's share of the credit's discount, which the credit's own discount dialog sets; the first commit uses nothing back",
        ["GiftCardListViewModel: GiftCardEditDialog"] = "the gift card dialog (or its bulk dialog) stores the cards itself; the list reloads when it closes",
        ["InvoiceBulkPaymentsViewModel: MerchantPaymentControl"] = "the merchant dialog charges on the server itself, against the saved payment it is handed (OrderId); the bulk payments reload the payment after it and show the charge's status and amount from it",
        ["ItemLinkedCustomersListViewModel: ItemPricingConflictsDialog"] = "the dialog resolves the conflicts on the server itself (its result says only whether it resolved any); the item's customers list reloads the conflicts and searches again whatever it answers",
        ["MainViewModel: ChooseCashRegisterControl"] = "the dialog logs the register in on the server itself and tells an open point of sale (CashRegisterSelected); the main window shows no register",
        ["MainViewModel: ItemReceiptScanWindow"] = "the scan window stores each scan in its receipt's log itself (SaveScanLogAsync); its true or false says only whether it saved",
        ["NavigationExplorer: PayOutsControl"] = "the pay-out dialog stores the pay-out itself (SavePayout) and prints its receipt itself; the explorer's opener hands nothing back, as the first commit has it",
        ["NavigationListener: SendEmailWindow"] = "the e-mail dialog sends the mail itself; its true says only that it was sent",
        ["PaymentViewModel: GiftCardEditDialog"] = "the gift card dialog (or its bulk dialog) stores the cards itself; the payment's gift card log only shows the card",
        ["PaymentViewModel: VoucherEditDialog"] = "the voucher dialog (or its bulk dialog) stores the vouchers itself; the payment's voucher log only shows the voucher",
        ["PointOfSaleGeneralViewModel: InventoryAdjustment"] = "the adjustment dialog stores the adjustment itself; the point of sale's menu opens it for no item of the sale, and nothing on the sale shows the stock it changes",
        ["PointOfSaleShipSaleOrderDialogViewModel: PosSendEmailOrSmsDialog"] = "the dialog sends the e-mail or text itself; its true says only that it was sent",
        ["PointOfSaleViewModel: PosPayOnAccountDialog"] = "the dialog stores the payment itself; the point of sale reloads the customer's balance when it closes",
        ["SaleOrderAllocationManagementViewModel: SaleOrderActionsManagerWindow"] = "the actions manager puts its action under \"SOActionOutputModel\" itself, where the save draft manager that opened the allocation dialog reads it; the allocation dialog commits its lines whatever it answers",
        ["SaleOrderItemViewModel: ItemPricingConflictsDialog"] = "the dialog resolves the conflicts on the server itself; the sale order line asks the server again whether a conflict remains instead of trusting the answer",
        ["ScanExceptionItemViewModel: BulkCreateSerialNumbersControl"] = "the serial numbers dialog is opened read-only (IsView) to show the numbers scanned for the exception; its Save hands back the numbers it was given",
        ["SendToPickShipOrdersViewModel: PickOrderEditControl"] = "the pick order editor stores the pick order itself (its Save) and hands back its id for the point of sale's quick save; send to pick only shows its one pick order before printing",
        ["SimpleWorkOrderTemplateListViewModel: SimpleWorkOrderEditWindow"] = "the editor, opened for a new template, stores it itself (SimpleWorkOrderService.Save); the list searches again when it closes",
        ["StartPointOfSaleViewModel: ChooseCashRegisterControl"] = "the dialog logs the register in itself (CashRegisterService.Login) and tells an open point of sale (CashRegisterSelected); the start screen shows nothing of it",
        ["VoucherListViewModel: VoucherEditDialog"] = "the voucher dialog (or its bulk dialog) stores the vouchers itself; the list reloads when it closes",
    };

    /// <summary>Callers that drop a dialog's result yet, as "Caller: Dialog", with what the user meets (README, "Known limitations").</summary>
    private static readonly Dictionary<string, string> DroppedYet = new()
    {
        ["SimpleWorkOrderTaskListViewModel: SimpleWorkOrderTaskDialog"] = "the task dialog's Delete closes with true for its caller to delete the task, as the simple work order job editor does; the task list drops it and reloads, and no server call deletes a task",
    };

    /// <summary>
    /// The transfer order's "Email report" and "Email to 3PL" keep the To addresses the send dialog sent to, which they read
    /// back from the e-mail model they handed it ("SendEmailModel"): the dialog's send writes them on that model. The send
    /// cannot run here (it shows WPF message boxes), so its IL is read.
    /// </summary>
    [Fact]
    public void The_send_dialog_hands_back_the_addresses_it_sent_to()
    {
        using var calls = new MethodCalls();

        Assert.Contains(("OMS.Domain.Models.Email.SendEmailModel", "set_Email"), calls.Reached(calls.Type("OMS.ViewModels.SendEmailViewModel"), "SendInternal"));
    }
}
