using System.Reflection;
using System.Reflection.Emit;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using System.Text.RegularExpressions;
using OMS.Shared.Common.Enums.Customer;
using Xunit;

namespace OMS.Tests.Views;

/// <summary>
/// What an editor of OMS.dll or OMS.Quoting.dll does with the record it is opened on: it loads it by the "Id" view parameter, a server
/// uniqueness rule re-validates once its check answers, the menu and each opener of a new record (a lookup's or a dialog's add-new) clear "Id" before they open its editor,
/// each type passed to OpenTransaction opens its screen, and Save stores the model through the server. Read from the
/// assemblies' metadata and IL (MethodCalls) and from the views, since loading the view models needs WPF.
/// </summary>
public class EditorRuleTests
{
    private static readonly Func<string, bool> Remote = assembly => assembly == "OMS.Remote";

    /// <summary>The names of the server calls that store a record (a uniqueness check or a load stores nothing).</summary>
    private static readonly Regex Stores = new("Save|Update|Create|Add|Insert|Store");

    /// <summary>The names of the server calls that only read (a panel's other calls act on the server: delete, void, split, link).</summary>
    private static readonly Regex Reads = new("^(Get|Load|Search|Find|Has|Is|Check|Calculate|Validate)|Unique$");

    /// <summary>The types of OMS.dll and OMS.Quoting.dll, each with the reader of its assembly's IL.</summary>
    private static IEnumerable<(MethodCalls Calls, Type Type)> Editors(MetadataLoadContext context)
    {
        foreach (var assembly in new[] { "OMS.dll", "OMS.Quoting.dll" })
        {
            using var calls = new MethodCalls(assembly);
            foreach (var type in ViewBindings.OmsTypes(context, assembly))
            {
                yield return (calls, type);
            }
        }
    }

    [Fact]
    public void An_editor_opened_with_an_id_loads_its_record_into_Id_from_its_start()
    {
        // Opened with another record's id, or loaded another way, by design, with the reason.
        Dictionary<string, string> byDesign = new()
        {
            ["ScanBomViewModel"] = "\"Id\" is the work order it scans against, which its start loads (WorkOrderService.Get); the scan is new",
            ["FundTransferViewModel"] = "\"Id\" is the account it preselects; the transfer is new",
            ["ShippingLockOverrideViewModel"] = "\"Id\" is the ship order whose lock its start loads (AccountLockService)",
            ["PerformerEditViewModel"] = "its list hands the whole row (a PerformerDto) under \"Id\", which becomes its model",
            ["CloseCashRegisterViewModel"] = "loads the closing through OMS.CashRegister's CashRegisterService",
            ["QuoteRejectViewModel"] = "\"Id\" is the quote request or vendor quote it rejects (\"InputParameter\" says which); the rejection is new",
        };
        using var context = ViewJoinTests.MetadataContext();
        var (faults, listed) = (new List<string>(), new HashSet<string>());
        foreach (var (calls, type) in Editors(context).Where(editor => !editor.Type.IsAbstract))
        {
            var handle = (TypeDefinitionHandle)MetadataTokens.EntityHandle(type.MetadataToken);
            var reads = IdReads(calls, handle).ToList();
            if (reads.Count == 0 || Model(type) is not { IsGenericParameter: false } model)
            {
                continue;
            }

            // A listed editor's faults mark it as still failing, so that each one met leaves its list.
            var found = faults.Count;

            // The start loads the model: it reaches a server call that returns the model's type, itself or through the
            // methods of other classes of OMS.dll that it calls (an init manager), however deep.
            var bodies = new[] { "Initialize", "InitializeInternal", "OnInitialized" }.SelectMany(name => calls.Bodies(handle, name)).ToList();
            if (bodies.SelectMany(calls.Calls).Any(call => call.Name is "RefreshData" or "DrillDown"))
            {
                bodies.AddRange(calls.Bodies(handle, "RefreshDataInternal"));
            }

            var start = bodies.SelectMany(calls.Calls).ToList();
            var chain = calls.ClassChain(handle).ToHashSet();
            var followed = new HashSet<(EntityHandle, string)>();
            for (var next = start; next.Count > 0;)
            {
                var handedOn = next.Where(call => call.Parent.Kind == HandleKind.TypeDefinition && followed.Add((call.Parent, call.Name)))
                    .SelectMany(call => calls.Bodies((TypeDefinitionHandle)call.Parent, call.Name)).ToList();
                bodies.AddRange(handedOn);
                next = handedOn.SelectMany(calls.Calls).ToList();
            }

            // A document on the bases of OMS.ViewModels.Core loads through them and its init manager: there the test asks only
            // that the start reaches the server. A plain editor keeps what it loads: neither the call nor its await is
            // followed by a pop of its value.
            var plain = Model(type, true) != null;
            bool IsModel(string name) => !plain || Regex.IsMatch(name, $@"(^|<){model.Name}(>|$)");
            bool Service(TypeDefinitionHandle type) => calls.FullName(calls.OuterType(type)).StartsWith("OMS.Quoting.Services.");
            var values = bodies.Where(body => !Service(calls.Reader.GetMethodDefinition(body).GetDeclaringType())).Select(body => calls.Instructions(body).ToList()).SelectMany(il => il.Zip(il.Skip(1)))
                .Where(pair => pair.First.Code.FlowControl == FlowControl.Call).Select(pair => (Call: calls.Callee(pair.First.Token), pair.First.Token, Kept: pair.Second.Code != OpCodes.Pop)).ToList();
            // A server call: one of OMS.Remote, or of OMS.Quoting's own services, which call the server themselves (their bodies
            // are not the editor's own).
            var loads = values.Where(value => (Remote(value.Call.Assembly) || value.Call.Parent.Kind == HandleKind.TypeDefinition && Service((TypeDefinitionHandle)value.Call.Parent))
                && IsModel(calls.Signature(value.Call.Method).ReturnType)).ToList();
            var awaits = values.Where(value => plain && value.Call.Name == "GetResult" && IsModel(calls.DeclaredType(value.Token))).ToList();
            if (!loads.Any(load => load.Kept) || awaits.Count > 0 && !awaits.Any(value => value.Kept))
            {
                faults.Add($"{type.Name}: opened with an id, its start {(loads.Count == 0 ? "loads no" : "drops the")} {model.Name} from the server");
            }

            // Save tells a new record from a stored one by Id, so the id read goes there.
            if (!reads.Any(intoId => intoId) && !start.Any(call => call.Name == "set_Id")
                && new[] { "Save", "SaveModelAsync" }.SelectMany(name => calls.Bodies(handle, name)).SelectMany(calls.Calls)
                    .Any(call => call.Name is "get_Id" or "get_HasId" && (call.Parent.Kind == HandleKind.TypeDefinition ? chain.Contains((TypeDefinitionHandle)call.Parent)
                        : call.Parent.Kind == HandleKind.TypeReference && calls.Reader.GetString(calls.Reader.GetTypeReference((TypeReferenceHandle)call.Parent).Name) == "EditViewModel")))
            {
                faults.Add($"{type.Name}: reads the \"Id\" view parameter into another member, while its Save tests Id");
            }

            if (byDesign.ContainsKey(type.Name) && faults.Count > found)
            {
                listed.Add(type.Name);
                faults.RemoveRange(found, faults.Count - found);
            }
        }

        faults.AddRange(byDesign.Keys.Except(listed).Select(key => $"{key} is listed but no longer fails: drop it"));
        Assert.False(faults.Count > 0, string.Join(Environment.NewLine, faults));
    }

    [Fact]
    public void An_editor_that_stays_open_after_a_save_that_sets_Id_sets_its_Model_Id_too()
    {
        // Where a command (a method no other method of its class calls; SaveModelAsync as the base's Save runs it) puts the result
        // of a store call (awaited, or its Id) into the editor's Id and the editor stays open (it reaches no CloseWindow, nor the
        // base's Save, which closes), the next save tests Id and the model's own id: the command writes Model.Id (an Id of
        // another class) too, or loads the model again. Updating by Id itself, by design, with the reason.
        Dictionary<string, string> byDesign = new()
        {
            ["ShipmentPortEditViewModel"] = "its next save updates by Id (UpdateById(Id, Model)), not by the model's id",
            ["ShippingInstructionsEditViewModel"] = "its next save updates by Id (UpdateById(Id, Model)), not by the model's id",
        };
        using var context = ViewJoinTests.MetadataContext();
        var (faults, listed) = (new List<string>(), new List<string>());
        foreach (var (calls, type) in Editors(context).Where(editor => Model(editor.Type) != null))
        {
            var handle = (TypeDefinitionHandle)MetadataTokens.EntityHandle(type.MetadataToken);
            var chain = calls.ClassChain(handle).ToHashSet();
            bool Own(EntityHandle parent) => parent.Kind == HandleKind.TypeDefinition ? chain.Contains((TypeDefinitionHandle)parent) : calls.FullName(parent) == "OMS.ViewModels.Core.Base.EditViewModel";
            foreach (var method in calls.Reader.GetTypeDefinition(handle).GetMethods().Select(calls.Name).Where(name => !name.StartsWith('<')).Distinct())
            {
                var bodies = calls.Bodies(handle, method).ToList();
                var closes = bodies.SelectMany(calls.Calls).Any(call => call.Name == "Save" && calls.FullName(call.Parent) == "OMS.ViewModels.Core.Base.EditViewModel`1");
                bodies.AddRange(closes || bodies.SelectMany(calls.Calls).Any(call => call.Name == "SaveModelAsync") ? calls.Bodies(handle, "SaveModelAsync") : []);
                if (method == "SaveModelAsync" || calls.Callers(handle, method).Except([method]).Any() || !bodies.Any(body => StoredIntoId(calls, body, Own)))
                {
                    continue;
                }

                if (!closes && !bodies.SelectMany(calls.Calls).Any(call => call.Name is "CloseWindow" or "set_Model" or "RefreshData" or "DrillDown" or "InitializeInternal" || call.Name == "set_Id" && !Own(call.Parent)))
                {
                    (byDesign.ContainsKey(type.Name) ? listed : faults).Add($"{type.Name}.{method}: puts the stored record's id into Id and stays open, while its Model keeps no id");
                }
            }
        }

        faults.AddRange(byDesign.Keys.Where(key => !listed.Any(fault => fault.StartsWith(key + "."))).Select(key => $"{key} is listed but no longer fails: drop it"));
        Assert.False(faults.Count > 0, string.Join(Environment.NewLine, faults));
    }

    /// <summary>
    /// Jobs whose path loads WPF (a message dialog, a window, a view model's WPF-typed members), so that they are not run
    /// here, followed through OMS.dll's IL: the method's own body (its state machine's, its lambdas') makes the call that
    /// does the job, or no longer makes one that undoes it.
    /// </summary>
    [Theory]
    // The sale order's Save, Save and close and Process approve (or load) and e-mail the purchase orders that compare prices
    // drafted.
    [InlineData("SaleOrder.Managers.Core.SaleOrderSaveAndCloseManager", "SaveInternal", "SaleOrder.Managers.PurchaseOrder.SaleOrderToPurchaseProcessManager", "ProcessPurchases", true)]
    // A processed order's cost tab takes the order's status before its first load, which loads the server's cost and
    // commission only for a processed order.
    [InlineData("SaleOrder.Edit.Cost.SaleOrderProfitAndLossViewModel", "InitializeInternal", "SaleOrder.Edit.SaleOrderViewModel", "get_SalesOrderStatus", true)]
    // A saved item is loaded again by its id, so that a second Save updates it and sends no row again as new.
    [InlineData("Item.ItemViewModel", "ValidateBeforeSaveContinuation", "Core.Base.BaseViewModel", "RefreshDataInternal", true)]
    // A service item's settings, loaded after the item, leave the packaging rows that the item's load mapped.
    [InlineData("Item.ItemEditViewModel", "MapSettings", "Item.ItemEditViewModel", "InitPackageItems", false)]
    // The customer's "Add carrier mapping" lists the stored mapping, also where its start (carrier splitting off) made no list.
    [InlineData("Customer.CustomerEditViewModel.CustomerEditViewModel", "AddCarrierMapping", "Customer.CustomerEditViewModel.CustomerEditViewModel", "LoadCarrierOverrides", true)]
    // The point of sale's Save and print shows the print dialog for the saved sale before the screen is cleared; Open
    // workorder hands the lines as items.
    [InlineData("SaleOrder.PointOfSale.Managers.PointOfSaleSaveManager", "SaveSaleInternal", "SaleOrder.PointOfSale.Managers.PointOfSalePrintManager", "ShowPrintDialog", true)]
    [InlineData("SaleOrder.PointOfSale.PointOfSaleViewModel", "OpenWorkorder", "WorkOrder.Simple.Models.SimpleWorkOrderInitModel", "set_Items", true)]
    public void A_job_whose_path_loads_WPF_makes_the_call_that_does_it(string type, string method, string calledType, string called, bool makes)
    {
        using var calls = new MethodCalls();
        var own = calls.Reader.GetTypeDefinition(calls.Type("OMS.ViewModels." + type));
        var bodies = own.GetMethods().Where(body => calls.Name(body) == method).Concat(own.GetNestedTypes().Select(calls.Reader.GetTypeDefinition)
            .Where(nested => calls.Reader.GetString(nested.Name).Contains($"<{method}>")).SelectMany(nested => nested.GetMethods()));
        Assert.Equal(makes, bodies.SelectMany(calls.Calls).Any(call => call.Name == called && calls.FullName(call.Parent) == "OMS.ViewModels." + calledType));
    }

    /// <summary>
    /// The point of sale's Put on hold holds a walk-in sale, which has no hold status, with the manual-hold reason (with none
    /// the sale is saved but not held). The screen's view model names WPF types, so the reason it hands is read from its IL.
    /// </summary>
    [Fact]
    public void Put_on_hold_holds_a_walk_in_sale_with_the_manual_hold_reason()
    {
        using var calls = new MethodCalls();
        var reasons = calls.Bodies(calls.Type("OMS.ViewModels.SaleOrder.PointOfSale.Managers.PointOfSaleSaveManager"), "PutOnHold")
            .SelectMany(body => calls.Walk(body, (code, token, _) => calls.Constant(code, token), []))
            .Where(step => step.Code.FlowControl == FlowControl.Call && step.Code != OpCodes.Calli && calls.Callee(step.Token).Name == "SaveOnHoldInternal")
            .SelectMany(step => MethodCalls.Values(step.Popped[^1]));
        Assert.Equal([(long)CustomerHoldOnReason.ManualHold], reasons);
    }

    /// <summary>
    /// A new item receipt saved (Save draft, Save and print labels, which reloads it by this id) takes the id the server
    /// returned: the value its Save hands the editor's Id is the returned model's, not the id its own model held before.
    /// The save loads WPF (a message box's answer), so its IL is read.
    /// </summary>
    [Fact]
    public void A_saved_item_receipt_takes_the_id_the_server_returned()
    {
        using var calls = new MethodCalls();
        var given = calls.Bodies(calls.Type("OMS.ViewModels.ItemReceipt.Edit.Managers.ItemReceiptSaveManager"), "SaveInternal")
            .SelectMany(body => calls.Walk(body, (code, token, popped) => code == OpCodes.Dup ? popped[0] : code == OpCodes.Ldfld ? calls.FieldName(token)
                : code.FlowControl == FlowControl.Call && code != OpCodes.Calli ? $"{popped.FirstOrDefault()}.{calls.Callee(token).Name}" : null, []))
            .Where(step => step.Code.FlowControl == FlowControl.Call && calls.Callee(step.Token) is { Name: "set_Id" } callee && calls.FullName(callee.Parent) == "OMS.ViewModels.Core.Base.EditViewModel")
            .SelectMany(step => MethodCalls.Values(step.Popped[1])).ToList();
        Assert.Contains(given, value => value is string read && read.Contains("::<response>") && read.EndsWith(".get_Model.get_Id"));
    }

    /// <summary>
    /// The sale order's Save sends the order where the overpayment question lets it (an order that is not overpaid answers
    /// true at once) and sends nothing where it is declined. The save takes its window, a WPF type, so its IL is followed
    /// from the answer: with true it goes on to the save's next step (the expenses), with false it leaves.
    /// </summary>
    [Fact]
    public void The_sale_order_Save_goes_on_only_where_the_overpayment_question_lets_it()
    {
        using var calls = new MethodCalls();
        var body = calls.Bodies(calls.Type("OMS.ViewModels.SaleOrder.Managers.Core.SaleOrderSaveAndCloseManager"), "SaveInternal")
            .Single(candidate => calls.Calls(candidate).Any(call => call.Name == "CheckOverpayment"));
        var code = calls.Instructions(body).ToList();
        var starts = code.Select((_, at) => at == 0 ? 0 : code[at - 1].End).ToList();
        bool Calls(int at, string name) => code[at].Code.FlowControl == FlowControl.Call && code[at].Code != OpCodes.Calli && calls.Callee(code[at].Token).Name == name;
        var answer = Enumerable.Range(Enumerable.Range(0, code.Count).First(at => Calls(at, "CheckOverpayment")), code.Count).First(at => Calls(at, "GetResult"));

        bool GoesOn(int answered)
        {
            var (stack, locals, at) = (new Stack<int?>([answered]), new Dictionary<int, int?>(), answer + 1);
            var trace = new List<string>();
            for (var steps = 0; steps < 100; steps++, at++)
            {
                var (op, token, end) = code[at];
                var name = op.Name!;
                trace.Add(name);
                var slot = char.IsDigit(name[^1]) ? name[^1] - '0' : token & 0xFF;
                if (Calls(at, "SaveExpenses")) return true;
                if (op.FlowControl is FlowControl.Return or FlowControl.Throw || name.StartsWith("leave")) return false;
                if (name.StartsWith("stloc")) locals[slot] = stack.Pop();
                else if (name.StartsWith("ldloc")) stack.Push(locals.GetValueOrDefault(slot));
                else if (name is "ldc.i4.0" or "ldc.i4.1") stack.Push(name[^1] - '0');
                else if (name == "stfld") { locals[-token] = stack.Pop(); stack.TryPop(out _); } // a hoisted local, by its field's token
                else if (name == "ldfld") { stack.TryPop(out _); stack.Push(locals.GetValueOrDefault(-token)); }
                else if (name == "ceq") stack.Push(stack.Pop() is { } right && stack.Pop() is { } left ? (left == right ? 1 : 0) : null);
                else if (op.FlowControl is FlowControl.Branch or FlowControl.Cond_Branch)
                {
                    var taken = op.FlowControl == FlowControl.Branch || (name.StartsWith("brtrue") || name.StartsWith("brfalse")
                        ? (stack.Pop() ?? throw new InvalidOperationException($"{name} on an unknown value: {string.Join(" ", trace)}")) != 0 == name.StartsWith("brtrue")
                        : throw new InvalidOperationException($"{name} is not followed"));
                    at = taken ? starts.IndexOf(end + token) - 1 : at;
                }
                else
                {
                    var (pops, pushes) = calls.Stack(op, token);
                    for (var i = 0; i < pops; i++) stack.TryPop(out _);
                    for (var i = 0; i < pushes; i++) stack.Push(null);
                }
            }

            throw new InvalidOperationException("the save's next step is not found");
        }

        Assert.True(GoesOn(1), "an answer that lets the save go on stops it");
        Assert.False(GoesOn(0), "a declined overpayment goes on to the save");
    }

    /// <summary>
    /// The sale order's linked document tabs nest the lists that OrderLinkedDocumentsViewModel makes once the order is loaded
    /// (its start, after a delay) or saved (Refresh): each list that a tab nests and that Refresh writes raises its change,
    /// or a tab opened before stays empty.
    /// </summary>
    [Fact]
    public void A_linked_document_list_that_a_tab_nests_raises_its_change_when_Refresh_makes_it()
    {
        using var calls = new MethodCalls();
        var handle = calls.Type("OMS.ViewModels.Orders.OrderLinkedDocumentsViewModel");
        var reached = calls.Reached(handle, "Refresh");
        var lists = ViewJoinTests.XamlFiles(MainMenuTests.RepositoryRoot()).SelectMany(file => Regex.Matches(File.ReadAllText(file), @"DataContext=""\{Binding OrderLinkedDocuments\.(\w+)\}""")
            .Select(match => match.Groups[1].Value)).Distinct().ToList();
        var failures = lists.Where(name => (reached.Contains(("OMS.ViewModels.Orders.OrderLinkedDocumentsViewModel", "set_" + name))
                || calls.GetterField(handle, name) is { IsNil: false } field && calls.Writers(field).Any(writer => writer != ".ctor" && reached.Any(call => call.Name == writer)))
            && !calls.Raises(handle, "set_" + name, name) && !calls.Raises(handle, "Refresh", name)).ToList();
        Assert.Contains("ShipOrders", lists);
        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
    }

    [Fact]
    public void A_server_uniqueness_rule_revalidates_its_property_when_its_check_answers()
    {
        using var context = ViewJoinTests.MetadataContext();
        var faults = new List<string>();
        foreach (var (calls, type) in Editors(context))
        {
            var handle = (TypeDefinitionHandle)MetadataTokens.EntityHandle(type.MetadataToken);
            foreach (var property in type.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            {
                var flag = property.GetCustomAttributesData().Where(a => a.AttributeType.Name == "ServerUniqueRuleAttribute")
                    .SelectMany(a => a.NamedArguments).Where(a => a.MemberName == "IsUniqueProperty").Select(a => (string)a.TypedValue.Value!).FirstOrDefault();
                if (flag == null)
                {
                    continue;
                }

                var field = "_" + char.ToLowerInvariant(flag[0]) + flag[1..];
                var startsTrue = StartsTrue(calls, handle, field, flag);
                // A property the user cannot set is checked from the start; a flag whose setter validates the property
                // validates it where it is written.
                var entry = property.SetMethod?.Name ?? "InitializeInternal";
                var flagValidates = calls.Bodies(handle, "set_" + flag).Any(body => WritesThenValidates(calls, body, null, "", property.Name, (_, _) => false));
                var chain = calls.ClassChain(handle).ToHashSet();
                var writers = new Dictionary<string, bool>();
                bool WritesFlag(string method) => writers.TryGetValue(method, out var known) ? known
                    : writers[method] = calls.Bodies(handle, method).Any(body => calls.Instructions(body).Any(i => Writes(calls, i, field, flag)));
                if (startsTrue != true && !calls.Bodies(handle, entry).Any(body => WritesThenValidates(calls, body, flag, field, property.Name,
                        (parent, name) => chain.Contains(calls.OuterType(parent)) && WritesFlag(name), flagValidates)))
                {
                    faults.Add($"{type.Name}.{property.Name}: its {(property.SetMethod == null ? "start" : "setter")} reaches no method that sets {flag} and then validates {property.Name}"
                        + (startsTrue == false ? $", and {flag} does not start true" : ""));
                }
                else if (property.SetMethod != null && calls.Named(handle, entry).Select(body => calls.Instructions(body).ToList()).Any(il =>
                    il.FindIndex(i => i.Code.FlowControl == FlowControl.Call && calls.Callee(i.Token) is { Parent.Kind: HandleKind.TypeDefinition } callee
                        && callee.Name != "set_" + flag && chain.Contains(calls.OuterType((TypeDefinitionHandle)callee.Parent)) && WritesFlag(callee.Name)) is var check and >= 0
                    && il.FindIndex(i => !Writes(calls, i, field, flag) && (i.Code == OpCodes.Stfld
                        || i.Code.FlowControl == FlowControl.Call && calls.Callee(i.Token).Name is var name && (name.StartsWith("SetProperty") || name.StartsWith("set_")))) > check))
                {
                    // The check asks the server about the value the property holds, so the setter stores the new one first.
                    faults.Add($"{type.Name}.{property.Name}: its setter checks {flag} before it stores the value");
                }
            }
        }

        Assert.False(faults.Count > 0, string.Join(Environment.NewLine, faults));
    }

    [Fact]
    public void A_menu_command_that_opens_an_editor_sets_Id_before_it_opens_it()
    {
        var root = MainMenuTests.RepositoryRoot();
        using var context = ViewJoinTests.MetadataContext();
        using var calls = new MethodCalls();
        var locator = context.LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, "OMS.dll")).GetType("OMS.Locators.DependencyLocator", true)!;

        // Each view of OMS.dll that takes its view model from the locator, by the view's class name.
        var viewModels = new Dictionary<string, Type>();
        foreach (var file in MainMenuTests.SourceFiles(Path.Combine(root, "OMS"), "*.xaml"))
        {
            var text = File.ReadAllText(file);
            var (name, served) = (Regex.Match(text, "x:Class=\"([^\"]+)\""), Regex.Match(text, @"DataContext=""\{x:Static \w+:DependencyLocator\.(\w+)\}"""));
            if (name.Success && served.Success && locator.GetProperty(served.Groups[1].Value) is { } property)
            {
                viewModels[name.Groups[1].Value] = property.PropertyType;
            }
        }

        var main = context.LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, "OMS.dll")).GetType("OMS.ViewModels.MainViewModel", true)!;
        // Each menu command (a list's own New is an opener of a new record, judged below).
        var openers = main.GetProperties().Where(p => p.Name.EndsWith("Command"))
            .Select(command => ($"MainViewModel.{command.Name}", new[] { (MethodDefinitionHandle)MetadataTokens.EntityHandle(command.GetMethod!.MetadataToken) }.AsEnumerable()));
        var faults = new List<string>();
        foreach (var (opener, bodies) in openers)
        {
            var (idSet, seen) = (false, new HashSet<MethodDefinitionHandle>());
            foreach (var view in bodies.ToList().SelectMany(body => Opens(calls, body, seen)))
            {
                idSet |= view == null;
                if (view != null && !idSet && viewModels.TryGetValue(view, out var viewModel) && viewModel.Assembly == main.Assembly
                    && IdReads(calls, (TypeDefinitionHandle)MetadataTokens.EntityHandle(viewModel.MetadataToken)).Any())
                {
                    faults.Add($"{opener}: opens {view} ({viewModel.Name}) with the \"Id\" of the last record opened");
                }
            }
        }

        Assert.False(faults.Count > 0, string.Join(Environment.NewLine, faults));
    }

    [Fact]
    public void An_opener_of_a_new_record_clears_Id_before_it_opens_an_editor_that_reads_it()
    {
        // Openers of a new record in OMS.dll, OMS.Quoting.dll, OMS.Measurements.dll and OMS.ViewModels.Core.dll: a method that
        // writes "AddNewSearch", or hands a new record under "InputParameter" or "InputModel", a lookup's add-new (the command a
        // view binds as AddNewCommand), a New (a command named New…, AddNew… or CreateNew…, or a dialog's Create…) and a list's
        // NewModel (which its New runs). What each runs is followed in order (Steps): an editor whose start
        // reads "Id", opened before the opener writes "Id", loads the last record opened and its Save overwrites it.
        string[] assemblies = ["OMS", "OMS.Quoting", "OMS.Measurements", "OMS.ViewModels.Core"];
        var readers = assemblies.ToDictionary(name => name, name => new MethodCalls(name + ".dll"));
        try
        {
            // Each view that takes its view model from a locator and whose view model reads "Id" on its start, by the view's class name.
            using var context = ViewJoinTests.MetadataContext();
            var locators = assemblies.SelectMany(name => ViewBindings.OmsTypes(context, name + ".dll")).Where(type => type.Name.EndsWith("DependencyLocator"))
                .GroupBy(type => type.Name).ToDictionary(group => group.Key, group => group.First());
            var types = readers.ToDictionary(reader => reader.Key, reader => reader.Value.Reader.TypeDefinitions.GroupBy(type => reader.Value.FullName(type)).ToDictionary(group => group.Key, group => group.First()));
            var readsId = new Dictionary<string, string>();
            var commands = new HashSet<string>();
            foreach (var text in ViewJoinTests.XamlFiles(MainMenuTests.RepositoryRoot()).Select(File.ReadAllText))
            {
                var (name, served) = (Regex.Match(text, "x:Class=\"([^\"]+)\""), Regex.Match(text, @"DataContext=""\{x:Static \w+:(\w+)\.(\w+)\}"""));
                if (name.Success && served.Success && locators.GetValueOrDefault(served.Groups[1].Value)?.GetProperty(served.Groups[2].Value)?.PropertyType is { } viewModel
                    && viewModel.Assembly.GetName().Name! is var assembly && types.GetValueOrDefault(assembly)?.GetValueOrDefault(viewModel.FullName!) is { IsNil: false } handle
                    && IdReads(readers[assembly], handle).Any())
                {
                    readsId[name.Groups[1].Value] = viewModel.Name;
                }

                commands.UnionWith(Regex.Matches(text, @"AddNewCommand=""(\{Binding [^""]*\})""").Select(match => ViewBindings.PathOf(match.Groups[1].Value)?.Split('.')[^1]).OfType<string>());
            }

            // What each method of the navigation explorers does, by its class, name and number of parameters; the other parts call
            // OMS's explorer through INavigationExplorer.
            var explorers = new Dictionary<(string, string, int), List<string?>>();
            foreach (var (assembly, name) in new[] { ("OMS", "OMS.Navigation.NavigationExplorer"), ("OMS", "OMS.Schedule.Navigation.ScheduleNavigationExplorer"), ("OMS.Quoting", "OMS.Quoting.Navigation.QuotingNavigationExplorer") })
            {
                var (calls, type) = (readers[assembly], readers[assembly].Type(name));
                foreach (var method in calls.Reader.GetTypeDefinition(type).GetMethods())
                {
                    var steps = Steps(calls, type, method, [], []).ToList();
                    foreach (var key in new[] { name, "OMS.ViewModels.Core.Navigation.INavigationExplorer" }.Take(name.StartsWith("OMS.Navigation.") ? 2 : 1)
                        .Select(explorer => (explorer, calls.Name(method), calls.Signature(method).ParameterTypes.Length)))
                    {
                        explorers[key] = [.. explorers.GetValueOrDefault(key) ?? [], .. steps];
                    }
                }
            }

            var faults = new SortedSet<string>();
            foreach (var (assembly, calls) in readers)
            {
                var openers = new Dictionary<string, (TypeDefinitionHandle Type, IEnumerable<MethodDefinitionHandle> Bodies)>();
                foreach (var type in calls.Reader.TypeDefinitions)
                {
                    var outer = calls.OuterType(type);
                    var typeName = calls.Reader.GetString(calls.Reader.GetTypeDefinition(outer).Name);
                    var nestedName = calls.Reader.GetString(calls.Reader.GetTypeDefinition(type).Name);
                    foreach (var method in calls.Reader.GetTypeDefinition(type).GetMethods())
                    {
                        // A method that writes "AddNewSearch", "InputParameter" or "InputModel" (its lambda or state machine stands for it).
                        var il = calls.Instructions(method).ToList();
                        if (il.Select((instruction, index) => (instruction, index)).Any(at => at.instruction.Code == OpCodes.Ldstr
                                && calls.Reader.GetUserString(MetadataTokens.UserStringHandle(at.instruction.Token)) is "AddNewSearch" or "InputParameter" or "InputModel"
                                && il.Skip(at.index + 1).TakeWhile(i => i.Code != OpCodes.Ldstr).Any(i => i.Code.FlowControl == FlowControl.Call && calls.Callee(i.Token).Name is "set_Item" or "AddOrReplace")))
                        {
                            var source = type != outer && Regex.IsMatch(nestedName, @">d(__\d+)?$") ? nestedName : calls.Name(method);
                            var holder = Regex.Match(source, @"^<+([^<>]+)>") is { Success: true } made ? made.Groups[1].Value : source;
                            // A list's ShowEditDialog is run by its Edit and its New, which write "Id" first.
                            if (holder != "ShowEditDialog")
                            {
                                openers.TryAdd($"{typeName}.{holder}", (outer, calls.Named(outer, holder)));
                            }
                        }

                        // A list's NewModel, which its New runs.
                        if (type == outer && calls.Name(method) == "NewModel")
                        {
                            openers.TryAdd($"{typeName}.NewModel", (type, Machines(calls, method).Prepend(method)));
                        }

                        // A lookup's add-new, or a New.
                        var command = calls.Name(method) is var getter && getter.StartsWith("get_") ? getter[4..] : "";
                        if (type == outer && (commands.Contains(command) || Regex.IsMatch(command, typeName.EndsWith("DialogViewModel") ? @"^(New|AddNew|Create)\w*Command$" : @"^(New|AddNew|CreateNew)\w*Command$"))
                            && calls.Delegates(type, "get_" + command).FirstOrDefault() is { IsNil: false } execute)
                        {
                            openers.TryAdd($"{typeName}.{(calls.Name(execute).StartsWith('<') ? command : calls.Name(execute))}", (type, Machines(calls, execute).Prepend(execute)));
                        }
                    }
                }

                foreach (var (opener, (type, bodies)) in openers)
                {
                    var seen = new HashSet<MethodDefinitionHandle>();
                    var opened = bodies.ToList().SelectMany(body => Steps(calls, type, body, seen, explorers)).TakeWhile(step => step != null).OfType<string>();
                    faults.UnionWith(opened.Where(readsId.ContainsKey).Select(view => $"{opener} ({assembly}): opens {view} ({readsId[view]}) with the \"Id\" of the last record opened"));
                }
            }

            Assert.False(faults.Count > 0, string.Join(Environment.NewLine, faults));
        }
        finally
        {
            foreach (var calls in readers.Values)
            {
                calls.Dispose();
            }
        }
    }

    [Fact]
    public void A_reader_of_a_handed_key_tests_it_as_the_type_it_reads()
    {
        // "InputModel" and "InputParameter" carry whatever the last opener handed: an untyped HasValue passes a key of another
        // type, which Get<T> then reads as null.
        var faults = new SortedSet<string>();
        foreach (var assembly in new[] { "OMS.dll", "OMS.Quoting.dll", "OMS.Measurements.dll", "OMS.ViewModels.Core.dll" })
        {
            using var calls = new MethodCalls(assembly);
            foreach (var type in calls.Reader.TypeDefinitions)
            {
                foreach (var method in calls.Reader.GetTypeDefinition(type).GetMethods().Where(m => calls.Reader.GetMethodDefinition(m).RelativeVirtualAddress != 0))
                {
                    var il = calls.Instructions(method).ToList();
                    var reads = il.Zip(il.Skip(1)).Where(pair => pair.First.Code == OpCodes.Ldstr && pair.Second.Code.FlowControl == FlowControl.Call
                            && calls.Reader.GetUserString(MetadataTokens.UserStringHandle(pair.First.Token)) is "InputModel" or "InputParameter"
                            && calls.Callee(pair.Second.Token) is { Name: "HasValue" or "Get" } callee && calls.FullName(callee.Parent) == "MireDex.Client.Utils.ViewParams")
                        .Select(pair => (Key: calls.Reader.GetUserString(MetadataTokens.UserStringHandle(pair.First.Token)), calls.Callee(pair.Second.Token).Name,
                            Typed: MetadataTokens.EntityHandle(pair.Second.Token).Kind == HandleKind.MethodSpecification)).ToList();
                    faults.UnionWith(reads.Where(read => read is { Name: "HasValue", Typed: false } && reads.Contains((read.Key, "Get", true)))
                        .Select(read => $"{calls.FullName(calls.OuterType(type))} ({assembly}): tests \"{read.Key}\" with an untyped HasValue and reads it with Get<T>"));
                }
            }
        }

        Assert.False(faults.Count > 0, string.Join(Environment.NewLine, faults));
    }

    /// <summary>
    /// Each type that a caller passes to OpenTransaction opens its screen, and each type that a list of the sale order's
    /// linked documents hands ShowQuickView opens its quick view: the switch that the type reaches has its case.
    /// </summary>
    [Theory]
    [InlineData("OMS.Navigation.TransactionNavigationHelper", "OpenTransaction")]
    [InlineData("OMS.ViewModels.Orders.OrderLinkedDocumentsViewModel", "ShowQuickView")]
    public void Every_type_that_a_caller_passes_to_OpenTransaction_has_its_case(string owner, string opener)
    {
        // Passed by design to open nothing here, with the reason.
        Dictionary<string, string> byDesign = new()
        {
            ["ProformaInvoice"] = "its callers mean an invoice (a proforma is an Invoice of InvoiceType.Draft), but the payments-by-customer report tests Invoice and ProformaInvoice in turn: as one value, each invoice link there would open the invoice editor as well as its quick view",
            ["InventoryTransfer"] = "the order editors' Open item (BaseOrderViewModel.OpenItem) passes it with the selected row's item id, while the scan screen and the note defaults read it as a transfer order: the one name stands for two documents",
            ["CustomerQuote"] = "a customer's quote request, which quick search rows carry; OpenTransaction has no CustomerQuote case, and its one caller does not show whether a quote order is the sale order editor's Estimate",
            ["Order"] = "a generic order: the CRM, point-of-sale history and e-mail log pass a sale order by it, a count request row its pick order, and checklists, custom fields and deletion reasons keep it as a type of their own",
            ["ASN"] = "inventory history's source and use documents, which this program has no screen for",
            ["Assemble"] = "inventory history's source and use documents, which this program has no screen for",
            ["AssemblyMaterial"] = "inventory history's source and use documents, which this program has no screen for",
            ["Inspection"] = "inventory history's source and use documents, which this program has no screen for",
            ["Inventory"] = "inventory history's source and use documents, which this program has no screen for",
            ["ManufacturingOrder"] = "inventory history's source and use documents, which this program has no screen for",
            ["MaterialMaking"] = "inventory history's source and use documents, which this program has no screen for",
            ["PackingList"] = "inventory history's source and use documents, which this program has no screen for",
            ["ReceiveMO"] = "inventory history's source and use documents, which this program has no screen for",
            ["Return"] = "inventory history's source and use documents, which this program has no screen for",
            ["Job"] = "account transactions' documents, which this program has no screen for",
            ["Repair"] = "account transactions' documents, which this program has no screen for",
            ["Voucher"] = "account transactions' documents, which this program has no screen for",
            ["SaleReturn"] = "account transactions' documents, which this program has no screen for",
            ["Subscription"] = "customer transactions' documents, which this program has no screen for",
            ["BusinessTransaction"] = "user tasks' entities, which this program has no screen for",
            ["BusinessTransactionInternal"] = "user tasks' entities, which this program has no screen for",
            ["Product"] = "user tasks' entities, which this program has no screen for",
            ["RawMaterial"] = "user tasks' entities, which this program has no screen for",
            ["Recipe"] = "user tasks' entities, which this program has no screen for",
            ["RecipeProduct"] = "user tasks' entities, which this program has no screen for",
            ["RecipeRawMaterial"] = "user tasks' entities, which this program has no screen for",
            ["ManufacturingJob"] = "user tasks' entities, which this program has no screen for",
            ["ReceiveInvoice"] = "user tasks' entities, which this program has no screen for",
            ["StockMove"] = "user tasks' entities, which this program has no screen for",
            ["InventoryOrder"] = "no screen of this program opens one",
            ["CreditCardCredit"] = "no screen of this program opens one",
            ["InventoryCountRequest"] = "a count request is edited in its list; no screen opens one",
        };
        byDesign = opener == "OpenTransaction" ? byDesign : new();
        using var helper = new MethodCalls();
        var navigation = helper.Type(owner);

        // The body that switches on model.TransactionDocumentType, or on the type it is handed: where it reads it.
        var (switchBody, start) = helper.Bodies(navigation, opener).Select(body => (body, helper.Instructions(body).ToList()))
            .Select(body => (body.Item1, body.Item2.FindIndex(i => opener == "OpenTransaction" ? i.Code.FlowControl == FlowControl.Call && helper.Callee(i.Token).Name == "get_TransactionDocumentType"
                && body.Item2[body.Item2.IndexOf(i) + 1].Code.Name!.StartsWith("stloc") : i.Code == OpCodes.Ldarg_1) + 1))
            .Single(found => found.Item2 > 0);
        var noCase = Landing(helper, switchBody, start, int.MinValue);

        var enumType = typeof(OMS.Shared.Common.Enums.BusinessObjectType);
        var (faults, met) = (new SortedSet<string>(), new HashSet<string>());
        foreach (var assembly in new[] { "OMS.dll", "OMS.Quoting.dll", "OMS.View.dll", "OMS.ViewModels.Core.dll" })
        {
            using var calls = new MethodCalls(assembly);
            foreach (var type in calls.Reader.TypeDefinitions)
            {
                foreach (var method in calls.Reader.GetTypeDefinition(type).GetMethods().Where(m => calls.Reader.GetMethodDefinition(m).RelativeVirtualAddress != 0))
                {
                    // Each BusinessObjectType argument of a call of the opener (of an OpenTransaction, a screen's own one that hands it on too).
                    foreach (var value in calls.Walk(method, (code, token, _) => calls.Constant(code, token), [])
                        .Where(step => step.Code.FlowControl == FlowControl.Call && step.Code != OpCodes.Calli && calls.Callee(step.Token) is var callee && callee.Name == opener
                            && (opener == "OpenTransaction" || calls.FullName(callee.Parent).EndsWith(owner[(owner.LastIndexOf('.') + 1)..])))
                        .SelectMany(step => calls.Signature(calls.Callee(step.Token).Method) is var signature ? signature.ParameterTypes.Select((type, index) => (type, index))
                            .Where(parameter => parameter.type == "BusinessObjectType").SelectMany(parameter => MethodCalls.Values(step.Popped[step.Popped.Count - signature.ParameterTypes.Length + parameter.index])) : [])
                        .Select(argument => argument as long?))
                    {
                        var name = value is { } known ? Enum.GetName(enumType, known) ?? known.ToString() : null;
                        var listed = Enum.GetNames(enumType).Where(other => byDesign.ContainsKey(other) && Convert.ToInt64(Enum.Parse(enumType, other)) == value).ToList();
                        if (name != null && Landing(helper, switchBody, start, value!.Value) == noCase)
                        {
                            met.UnionWith(listed);
                            faults.UnionWith(listed.Count > 0 ? [] : [$"BusinessObjectType.{name} (passed by {calls.Reader.GetString(calls.Reader.GetTypeDefinition(calls.OuterType(type)).Name)}) has no case"]);
                        }
                    }
                }
            }
        }

        // A listed type that no caller passes any longer, or that now has its case, is reported, so that each one met leaves its list.
        faults.UnionWith(byDesign.Keys.Except(met).Select(key => $"BusinessObjectType.{key} is listed but no longer fails: drop it"));
        Assert.False(faults.Count > 0, string.Join(Environment.NewLine, faults));
    }

    [Fact]
    public void Every_type_that_a_caller_hands_the_bulk_e_mail_has_its_rows_contacts_case()
    {
        // The bulk e-mail's owner rows load their contacts by the ObjectType their opener hands (BulkSendEmailModel.ObjectType,
        // a bulk statement's or payment link's too): a type with no case there throws, and no row gets contacts.
        using var rows = new MethodCalls("OMS.View.dll");
        var (switchBody, start) = rows.Bodies(rows.Type("OMS.View.Email.ViewModels.BulkSendEmailOwnerContactsViewModel"), "InitContactCards")
            .Select(body => (body, rows.Instructions(body).ToList())).Select(body => (body.Item1, body.Item2.FindIndex(i => i.Code.FlowControl == FlowControl.Call
                && rows.Callee(i.Token).Name == "get_ObjectType" && body.Item2[body.Item2.IndexOf(i) + 1].Code.Name!.StartsWith("stloc")) + 1))
            .Single(found => found.Item2 > 0);
        var noCase = Landing(rows, switchBody, start, int.MinValue);
        var faults = new SortedSet<string>();
        foreach (var assembly in new[] { "OMS.dll", "OMS.View.dll" })
        {
            using var calls = new MethodCalls(assembly);
            foreach (var type in calls.Reader.TypeDefinitions)
            {
                foreach (var method in calls.Reader.GetTypeDefinition(type).GetMethods().Where(m => calls.Reader.GetMethodDefinition(m).RelativeVirtualAddress != 0))
                {
                    faults.UnionWith(calls.Walk(method, (code, token, _) => calls.Constant(code, token), [])
                        .Where(step => step.Code.FlowControl == FlowControl.Call && calls.Callee(step.Token) is { Name: "set_ObjectType" } callee && calls.FullName(callee.Parent).EndsWith(".BulkSendEmailModel"))
                        .SelectMany(step => MethodCalls.Values(step.Popped[^1])).OfType<long>().Where(value => Landing(rows, switchBody, start, value) == noCase)
                        .Select(value => $"BusinessObjectType.{Enum.GetName(typeof(OMS.Shared.Common.Enums.BusinessObjectType), value) ?? value.ToString()} (handed by {calls.Reader.GetString(calls.Reader.GetTypeDefinition(calls.OuterType(type)).Name)}) has no case"));
                }
            }
        }

        // Handed by design with no case, with the reason; one that no longer fails is reported, so that each one met leaves its list.
        Dictionary<string, string> byDesign = new()
        {
            ["BusinessObjectType.ShipOrder (handed by ShipOrderScheduleListViewModel) has no case"] = "the schedule's e-mail to the trucking companies hands DoNotLoadContactCards, so its rows load no contacts",
        };
        faults = new SortedSet<string>(faults.Except(byDesign.Keys).Concat(byDesign.Keys.Except(faults).Select(key => $"{key}: listed but no longer fails: drop it")));
        Assert.False(faults.Count > 0, string.Join(Environment.NewLine, faults));
    }

    [Fact]
    public void Save_stores_through_SaveModelAsync_and_each_SaveModelAsync_reaches_the_server()
    {
        using (var core = new MethodCalls("OMS.ViewModels.Core.dll"))
        {
            var editViewModel = core.Type("OMS.ViewModels.Core.Base.EditViewModel`1");
            Assert.True(core.Reaches(editViewModel, "Save", (assembly, name) => assembly == "" && name == "SaveModelAsync"), "EditViewModel<T>.Save does not call SaveModelAsync");
        }

        // Stored through another part of the program by design, with the reason.
        Dictionary<string, string> byDesign = new()
        {
            ["FormBuilderSettingsViewModel"] = "stores through ISettingsService (OMS.Utils), which OMS.Remote's SettingsService implements",
            ["DeviceSettingsViewModel"] = "the device's printer settings are kept on this computer, by PrinterSettingManager (OMS.Utils)",
            ["PayOutsViewModel"] = "stores the pay-out through OMS.CashRegister's CashRegisterService",
            ["EndOfRegisterDayViewModel"] = "stores nothing itself: it hands the register and the day to the register closing its opener shows",
        };
        using var calls = new MethodCalls();
        var faults = calls.Reader.TypeDefinitions
            .Where(type => calls.Declares(type, "SaveModelAsync"))
            .Select(type => calls.Reader.GetString(calls.Reader.GetTypeDefinition(type).Name) is var name && !calls.Reaches(type, "SaveModelAsync", (assembly, method) => Remote(assembly) && Stores.IsMatch(method)) ? name : null)
            .OfType<string>().ToList();
        faults = faults.Except(byDesign.Keys).Concat(byDesign.Keys.Except(faults).Select(name => $"{name} is listed but no longer fails: drop it")).ToList();

        // Each override of Save (a panel's, the bulk e-mail's, an editor's; run by a class of its own) stores through the server
        // too: it reaches a call of an OMS.Remote service that does more than read, or of a manager (a …Manager class of
        // OMS.Managers or of the screen's own assembly) or of OMS.Quoting's own services, or the SaveModelAsync above; or it hands
        // its pick to the screen that stores it: its ParentViewModel, or its opener, which reads the "OutputParameter" view
        // parameter or the result it closes with (DialogResultTests).
        using var context = ViewJoinTests.MetadataContext();
        var panelFaults = new HashSet<string>();
        foreach (var assembly in new[] { "OMS.dll", "OMS.Quoting.dll", "OMS.View.dll", "OMS.Measurements.dll" })
        {
            using var panels = new MethodCalls(assembly);
            foreach (var type in ViewBindings.OmsTypes(context, assembly).Where(type => !type.IsAbstract && ViewBindings.Chain(type).TakeWhile(own => own.Assembly == type.Assembly)
                .SelectMany(own => own.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                .Any(method => method.Name == "Save" && method.IsVirtual && !method.Attributes.HasFlag(MethodAttributes.NewSlot))))
            {
                var handle = panels.Type(type.FullName!);
                var handsBack = panels.Reached(handle, "Save") is var reached && reached.Contains((MethodCalls.Token, "OutputParameter")) && reached.Any(call => call.Name == "set_Item");
                if (!handsBack && !panels.Bodies(handle, "Save").SelectMany(panels.Calls).Any(call => Remote(call.Assembly) && !Reads.IsMatch(call.Name)
                        || call.Assembly is "" or "OMS.Managers" && (panels.FullName(call.Parent).EndsWith("Manager") || panels.FullName(call.Parent).StartsWith("OMS.Quoting.Services.")) || call.Name == "get_ParentViewModel" || call.Name == "SaveModelAsync" && panels.Named(handle, call.Name).Any()
                        || panels.FullName(call.Parent) is var callee && (call.Name is "set_Result" or "SetResult" && callee.StartsWith("OMS.View.Core.") || call.Name == "Save" && callee == "OMS.ViewModels.Core.Base.EditViewModel`1")))
                {
                    panelFaults.Add(type.Name);
                }
            }
        }

        // A listed panel that no longer fails is reported, so that each one met leaves its list.
        faults.AddRange(panelFaults.Where(name => !PanelsByDesign.ContainsKey(name) && !SavesLeftOpen.ContainsKey(name)).Select(name => $"{name}.Save"));
        faults.AddRange(PanelsByDesign.Keys.Concat(SavesLeftOpen.Keys).Except(panelFaults).Select(name => $"{name} is listed but no longer fails: drop it"));

        Assert.False(faults.Count > 0, string.Join(Environment.NewLine, faults.Select(name => name + (name.EndsWith(".Save") ? " reaches no service or manager" : name.EndsWith(" drop it") ? "" : ".SaveModelAsync stores nothing on the server"))));
    }

    /// <summary>Panels and screens whose Save stores nothing by design, with the reason.</summary>
    private static readonly Dictionary<string, string> PanelsByDesign = new()
    {
        ["AssignPriceDetailedPanelViewModel`2"] = "sets the price level, custom price or discount on the selected rows of the customer's (or item's) linked items, which the customer (or item) editor's Save stores",
        ["CommissionPenaltiesDetailedPanelViewModel"] = "writes the penalty rules into the commission rule row it is shown with, which the commission settings rule editor's Save stores",
        ["DoorMeasurementItemsLabelsPanelViewModel"] = "writes the labels into the door measurement items it is shown with (\"InputParameter\"), which the door measurement's Save stores",
        ["ImportMessageViewModel"] = "shows the import's messages: its Save only closes",
        ["InventoryLocationHasDefaultMessageViewModel"] = "saves the locations' report to a file the user picks: nothing to store",
        ["ItemReceiptActionsManagerPanelViewModel"] = "hands the discount and delete-row choices to the item receipt as \"ActionsManagerResult\", which applies them to its lines for its Save to store",
        ["ItemReceiptItemWarehouseInfoDetailedPanelViewModel"] = "writes the locations into the receipt line it is shown with (LocationInfo), which the item receipt's Save stores",
        ["ItemReceiptPackingViewModel"] = "its Save checks the selection; closing hands the packed lines to the ship order or item receipt that holds it (PushItemsToParent), whose Save stores them",
        ["ItemVariationsAdditionalChargeDetailedPanelViewModel"] = "writes the costs into the additional charges it is shown with, the item variations' own list, which the item editor's Save stores",
        ["JournalBasedSyncSettingsEditViewModel"] = "stores through ISettingsService (OMS.Utils), which OMS.Remote's SettingsService implements",
        ["LocationMovementAddItemsDetailedPanelViewModel"] = "loads the items its filter picks and hands them to the location movement that holds it (MergeItems), whose Save stores them",
        ["ManageVendorsPanelViewModel"] = "picks which vendors the approve quote screen shows (ApplySelected): nothing to store",
        ["PickOrderQuickViewDetailedPanelViewModel"] = "stores each field as it changes (AssignPickers, AssignCheckers, UpdateQcRequired, UpdatePickDate): Save has nothing left to send",
        ["PrintItemLabelsViewModel"] = "prints the labels of the type picked: nothing to store",
        ["PrintItemLabelWithBarcodeSelectionListViewModel"] = "prints the labels of the type picked: nothing to store",
        ["RequestedItemsEditViewModel"] = "hands the requested items to the request for quote dialog it opens (\"InputParameter\"), whose Save stores them",
        ["SaleOrderAdditionalItemInfoViewModel"] = "hands the related items picked to the sale order through SavePopup, which the sale order adds as lines (SubstitutedItemsPanelSave) for its Save to store",
        ["ScanItemsDetailedPanelViewModel"] = "hands the matched scan logs to the item receipt, pick order or inventory count as OutputItems, which each reads on Saved into the document its Save stores",
        ["ShipOrderPackingViewModel"] = "its Save checks the selection; closing hands the packed lines to the ship order or item receipt that holds it (PushItemsToParent), whose Save stores them",
    };

    /// <summary>Panels whose Save stores nothing while it should, and whose mend needs new behaviour, by kind, with the reason.</summary>
    private static readonly Dictionary<string, string> SavesLeftOpen = new()
    {
        // The edits stay in the panel.
        ["SaleOrderMarkerWizardPanelViewModel"] = "the lines the wizard builds reach no code of the sale order: IContainsMarkerDetailedPanel offers only MarkerDetailedPanelSave, which stores the markers of lines already on the order",
    };

    /// <summary>
    /// The model type of an EditViewModel&lt;T&gt; subclass (only where the first base class of another assembly is
    /// EditViewModel&lt;T&gt; itself, if asked), or null for another class; a base class not read here ends the walk.
    /// </summary>
    private static Type? Model(Type type, bool plain = false)
    {
        try
        {
            for (var next = type.BaseType; next != null && (!plain || next.Assembly == type.Assembly || next.IsGenericType && next.GetGenericTypeDefinition().FullName == "OMS.ViewModels.Core.Base.EditViewModel`1"); next = next.BaseType)
            {
                if (next.IsGenericType && next.GetGenericTypeDefinition().FullName == "OMS.ViewModels.Core.Base.EditViewModel`1")
                {
                    return next.GetGenericArguments()[0];
                }
            }
        }
        catch (Exception exception) when (exception is FileNotFoundException or TypeLoadException)
        {
            // A base class of WPF's, which is not here to read: not an editor.
        }

        return null;
    }

    /// <summary>
    /// Where the class's start (InitViewParamsInternal, Initialize, InitializeInternal, OnInitialized and what they run)
    /// reads the "Id" view parameter: whether the value read is stored into Id right away.
    /// </summary>
    private static IEnumerable<bool> IdReads(MethodCalls calls, TypeDefinitionHandle type)
    {
        foreach (var body in new[] { "InitViewParamsInternal", "Initialize", "InitializeInternal", "OnInitialized" }.SelectMany(name => calls.Bodies(type, name)).Distinct())
        {
            var il = calls.Instructions(body).ToList();
            for (var index = 0; index < il.Count; index++)
            {
                if (il[index].Code != OpCodes.Ldstr || calls.Reader.GetUserString(MetadataTokens.UserStringHandle(il[index].Token)) != "Id")
                {
                    continue;
                }

                // The key is the read's last argument, so the call comes right after it.
                var call = index + 1;
                if (call < il.Count && il[call].Code.FlowControl == FlowControl.Call && calls.Callee(il[call].Token) is { Parent.Kind: HandleKind.TypeReference } callee
                    && calls.Reader.GetString(calls.Reader.GetTypeReference((TypeReferenceHandle)callee.Parent).Name) == "ViewParams" && callee.Name is "Get" or "HasValue" or "get_Item" or "GetParameter")
                {
                    yield return call + 1 < il.Count && il[call + 1].Code.FlowControl == FlowControl.Call && calls.Callee(il[call + 1].Token).Name == "set_Id";
                }
            }
        }
    }

    /// <summary>
    /// Whether the body stores into the editor's own Id (a set_Id that own accepts the type of) the value of a call of an
    /// OMS.Remote service that stores (awaited, or its Id or Value), followed through locals and the state machine's fields.
    /// </summary>
    private static bool StoredIntoId(MethodCalls calls, MethodDefinitionHandle body, Func<EntityHandle, bool> own)
    {
        var (stored, fields, storing) = (new object(), new Dictionary<int, object?>(), false);
        object? Push(OpCode code, int token, List<object?> popped)
        {
            var callee = code.FlowControl == FlowControl.Call && code != OpCodes.Calli ? calls.Callee(token) : default;
            var store = Remote(callee.Assembly) && Stores.IsMatch(callee.Name);
            (var awaited, storing) = (callee.Name == "GetResult" && storing, store || storing && callee.Name != "GetResult");
            // A value is followed through dup and a long? made of it (newobj).
            return code == OpCodes.Dup || code == OpCodes.Newobj && popped.Count == 1 ? popped[0] : code == OpCodes.Ldfld ? fields.GetValueOrDefault(token)
                : store || awaited || callee.Name is "get_Id" or "get_Value" && popped.FirstOrDefault() == stored ? stored : null;
        }

        foreach (var (code, token, popped) in calls.Walk(body, Push, []))
        {
            if (code == OpCodes.Stfld)
            {
                fields[token] = popped[1];
            }
            else if (code.FlowControl == FlowControl.Call && calls.Callee(token) is { Name: "set_Id" } setter && own(setter.Parent) && popped.LastOrDefault() == stored)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Whether the flag's field starts true in the constructor and no method of the class writes the flag again (true),
    /// or is written elsewhere (null), or never starts true (false).
    /// </summary>
    private static bool? StartsTrue(MethodCalls calls, TypeDefinitionHandle type, string field, string flag)
    {
        var methods = calls.Reader.GetTypeDefinition(type).GetMethods().Concat(calls.Reader.GetTypeDefinition(type).GetNestedTypes()
            .Select(calls.Reader.GetTypeDefinition).SelectMany(n => n.GetMethods())).Where(m => calls.Reader.GetMethodDefinition(m).RelativeVirtualAddress != 0).ToList();
        var startsTrue = methods.Where(m => calls.Reader.GetString(calls.Reader.GetMethodDefinition(m).Name) == ".ctor")
            .Any(m => calls.Instructions(m).Zip(calls.Instructions(m).Skip(1)).Any(pair => pair.First.Code == OpCodes.Ldc_I4_1 && Writes(calls, pair.Second, field, flag)));
        var written = methods.Where(m => calls.Reader.GetString(calls.Reader.GetMethodDefinition(m).Name) is not ".ctor" and var name && name != "set_" + flag)
            .Any(m => calls.Instructions(m).Any(i => Writes(calls, i, field, flag)));
        return startsTrue ? (written ? null : true) : written ? null : false;
    }

    /// <summary>
    /// Whether the body sets the flag (its setter or its field, or a method of its class that does; any point of the body
    /// where no flag is named) and after that validates the property named (an expression of its getter, then Validate),
    /// or sets it through the flag's setter where that validates the property.
    /// </summary>
    private static bool WritesThenValidates(MethodCalls calls, MethodDefinitionHandle body, string? flag, string field, string property,
        Func<TypeDefinitionHandle, string, bool> writer, bool flagValidates = false)
    {
        var il = calls.Instructions(body).ToList();
        if (flagValidates && il.Any(i => i.Code.FlowControl == FlowControl.Call && calls.Callee(i.Token).Name == "set_" + flag))
        {
            return true;
        }

        var written = flag == null ? 0 : il.FindIndex(i => Writes(calls, i, field, flag)
            || i.Code.FlowControl == FlowControl.Call && calls.Callee(i.Token) is { Parent.Kind: HandleKind.TypeDefinition } callee && writer((TypeDefinitionHandle)callee.Parent, callee.Name));
        var named = written < 0 ? -1 : il.FindIndex(written, i => i.Code == OpCodes.Ldtoken && MetadataTokens.EntityHandle(i.Token).Kind is HandleKind.MethodDefinition or HandleKind.MemberReference
            && calls.Callee(i.Token).Name == "get_" + property);
        return named >= 0 && il.FindIndex(named, i => i.Code.FlowControl == FlowControl.Call && calls.Callee(i.Token).Name == "Validate") >= 0;
    }

    private static bool Writes(MethodCalls calls, (OpCode Code, int Token, int End) instruction, string field, string? flag) =>
        instruction.Code == OpCodes.Stfld && MetadataTokens.EntityHandle(instruction.Token) is { Kind: HandleKind.FieldDefinition } handle
            && calls.Reader.GetString(calls.Reader.GetFieldDefinition((FieldDefinitionHandle)handle).Name) is var name && (name == field || name == $"<{flag}>k__BackingField")
        || instruction.Code.FlowControl == FlowControl.Call && calls.Callee(instruction.Token).Name == "set_" + flag;

    /// <summary>
    /// What a command's body does, in order: null where it writes the "Id" view parameter, a view's class name where it
    /// opens a view through NavigationManager; through the lambdas, the methods of MainViewModel and the navigation
    /// explorers of OMS.dll it calls or hands on (an async method's body in its state machine).
    /// </summary>
    private static IEnumerable<string?> Opens(MethodCalls calls, MethodDefinitionHandle body, HashSet<MethodDefinitionHandle> seen)
    {
        if (!seen.Add(body) || calls.Reader.GetMethodDefinition(body).RelativeVirtualAddress == 0)
        {
            yield break;
        }

        var id = false;
        foreach (var (code, token, _) in calls.Instructions(body))
        {
            if (code == OpCodes.Ldstr)
            {
                id = calls.Reader.GetUserString(MetadataTokens.UserStringHandle(token)) == "Id";
            }

            if (code.FlowControl != FlowControl.Call && code != OpCodes.Ldftn && code != OpCodes.Ldvirtftn)
            {
                continue;
            }

            var (assembly, name, method, parent) = calls.Callee(token);
            if (id && name is "set_Item" or "AddOrReplace" or "Remove")
            {
                id = false;
                yield return null;
            }
            else if (assembly == "OMS.ViewModels.Core" && name.StartsWith("Show") && MetadataTokens.EntityHandle(token).Kind == HandleKind.MethodSpecification)
            {
                var arguments = calls.Reader.GetBlobReader(calls.Reader.GetMethodSpecification((MethodSpecificationHandle)MetadataTokens.EntityHandle(token)).Signature);
                arguments.ReadSignatureHeader();
                arguments.ReadCompressedInteger();
                if (arguments.ReadSignatureTypeCode() == SignatureTypeCode.TypeHandle && arguments.ReadTypeHandle() is { Kind: HandleKind.TypeDefinition } view)
                {
                    var definition = calls.Reader.GetTypeDefinition((TypeDefinitionHandle)view);
                    yield return $"{calls.Reader.GetString(definition.Namespace)}.{calls.Reader.GetString(definition.Name)}";
                }
            }
            else if (method.Kind == HandleKind.MethodDefinition && parent.Kind == HandleKind.TypeDefinition
                     && calls.Reader.GetString(calls.Reader.GetTypeDefinition(calls.OuterType((TypeDefinitionHandle)parent)).Name) is "MainViewModel" or "NavigationExplorer")
            {
                var declaring = calls.Reader.GetTypeDefinition((TypeDefinitionHandle)parent);
                var machine = declaring.GetNestedTypes().Select(calls.Reader.GetTypeDefinition)
                    .Where(nested => calls.Reader.GetString(nested.Name).StartsWith($"<{name}>d__")).SelectMany(nested => nested.GetMethods());
                foreach (var step in machine.Prepend((MethodDefinitionHandle)method).SelectMany(m => Opens(calls, m, seen)))
                {
                    yield return step;
                }
            }
        }
    }

    /// <summary>
    /// What a body does, in order: null where it writes the "Id" view parameter, a view's class name where it opens a view
    /// through NavigationManager (Show…&lt;View&gt;); through the methods of the class chain, the lambdas and state machines
    /// it calls or hands on, the static methods of its assembly (a helper's), and what the navigation explorers' methods do.
    /// </summary>
    private static IEnumerable<string?> Steps(MethodCalls calls, TypeDefinitionHandle own, MethodDefinitionHandle body, HashSet<MethodDefinitionHandle> seen,
        Dictionary<(string, string, int), List<string?>> explorers)
    {
        if (!seen.Add(body) || calls.Reader.GetMethodDefinition(body).RelativeVirtualAddress == 0)
        {
            yield break;
        }

        var (chain, id) = (calls.ClassChain(own).ToHashSet(), false);
        foreach (var (code, token, _) in calls.Instructions(body))
        {
            if (code == OpCodes.Ldstr)
            {
                id = calls.Reader.GetUserString(MetadataTokens.UserStringHandle(token)) == "Id";
            }

            if (code.FlowControl != FlowControl.Call && code != OpCodes.Ldftn && code != OpCodes.Ldvirtftn || calls.Callee(token) is not { Method.IsNil: false } callee)
            {
                continue;
            }

            var type = calls.FullName(callee.Parent);
            if (id && callee.Name is "set_Item" or "AddOrReplace" or "Remove")
            {
                id = false;
                yield return null;
            }
            else if (type.EndsWith("NavigationManager") && callee.Name.StartsWith("Show") && MetadataTokens.EntityHandle(token) is { Kind: HandleKind.MethodSpecification } specification)
            {
                var arguments = calls.Reader.GetBlobReader(calls.Reader.GetMethodSpecification((MethodSpecificationHandle)specification).Signature);
                arguments.ReadSignatureHeader();
                arguments.ReadCompressedInteger();
                if (arguments.ReadSignatureTypeCode() == SignatureTypeCode.TypeHandle)
                {
                    yield return calls.FullName(arguments.ReadTypeHandle());
                }
            }
            else if (explorers.TryGetValue((type, callee.Name, calls.Signature(callee.Method).ParameterTypes.Length), out var steps))
            {
                foreach (var step in steps)
                {
                    yield return step;
                }
            }
            else if (callee.Method.Kind == HandleKind.MethodDefinition && callee.Parent.Kind == HandleKind.TypeDefinition)
            {
                var (next, targets) = (own, calls.Targets(own, chain, callee).ToList());
                if (targets.Count == 0 && calls.Reader.GetMethodDefinition((MethodDefinitionHandle)callee.Method).Attributes.HasFlag(MethodAttributes.Static))
                {
                    (next, targets) = ((TypeDefinitionHandle)callee.Parent, [(MethodDefinitionHandle)callee.Method]);
                }

                foreach (var step in targets.SelectMany(target => Machines(calls, target).Prepend(target)).ToList().SelectMany(target => Steps(calls, next, target, seen, explorers)))
                {
                    yield return step;
                }
            }
        }
    }

    /// <summary>The methods of the state machines that hold an async method's (or an async lambda's) body.</summary>
    private static IEnumerable<MethodDefinitionHandle> Machines(MethodCalls calls, MethodDefinitionHandle method) =>
        calls.Reader.GetTypeDefinition(calls.Reader.GetMethodDefinition(method).GetDeclaringType()).GetNestedTypes().Select(calls.Reader.GetTypeDefinition)
            .Where(nested => calls.Reader.GetString(nested.Name).StartsWith($"<{calls.Name(method)}>d")).SelectMany(nested => nested.GetMethods());

    /// <summary>
    /// Where a switch lands for the value a body reads at that instruction: the value is followed through locals and
    /// fields into the switch's decision tree (constants, sub, compares, branches and switch tables) until an instruction
    /// of another kind, whose offset is returned.
    /// </summary>
    private static int Landing(MethodCalls calls, MethodDefinitionHandle body, int start, long value)
    {
        var il = calls.Instructions(body).ToList();
        var bytes = calls.IL(body);
        var starts = il.Select((_, index) => index == 0 ? 0 : il[index - 1].End).ToList();
        var (stack, slots) = (new Stack<long>([value]), new Dictionary<string, long>());
        for (int index = start, steps = 0; steps < 1000; steps++)
        {
            var (code, token, end) = il[index];
            var name = code.Name!;
            var slot = Regex.Match(name, @"^(st|ld)(loc|fld)(?:\.(\d)|\.s|)$");
            var key = slot.Groups[2].Value + (slot.Groups[3].Success ? slot.Groups[3].Value : name.EndsWith(".s") ? token & 0xFF : token);
            int? target = null;
            if (slot.Success && slot.Groups[1].Value == "st")
            {
                slots[key] = stack.Pop();
                stack.TryPop(out _);
            }
            else if (slot.Success && slots.TryGetValue(key, out var stored))
            {
                stack.TryPop(out _);
                stack.Push(stored);
            }
            else if (name == "ldarg.0")
            {
                stack.Push(0);
            }
            else if (name.StartsWith("ldc.i4"))
            {
                stack.Push(name == "ldc.i4.m1" ? -1 : name is "ldc.i4" or "ldc.i4.s" ? token : name[^1] - '0');
            }
            else if (name is "sub" or "add")
            {
                var (right, left) = (stack.Pop(), stack.Pop());
                stack.Push(name == "sub" ? left - right : left + right);
            }
            else if (code == OpCodes.Switch)
            {
                var (at, count) = (stack.Pop(), BitConverter.ToInt32(bytes, starts[index] + 1));
                target = at >= 0 && at < count ? end + BitConverter.ToInt32(bytes, starts[index] + 5 + 4 * (int)at) : null;
            }
            else if (Regex.Match(name, @"^(beq|bne|bgt|bge|blt|ble)(\.un)?(\.s)?$") is { Success: true } compare)
            {
                var (right, left) = (stack.Pop(), stack.Pop());
                var (l, r) = compare.Groups[2].Success ? ((long)(uint)left, (long)(uint)right) : (left, right);
                target = compare.Groups[1].Value switch
                {
                    "beq" => l == r, "bne" => l != r, "bgt" => l > r, "bge" => l >= r, "blt" => l < r, _ => l <= r,
                } ? end + token : null;
            }
            else if (name is "br" or "br.s")
            {
                target = end + token;
            }
            else if (name is "brfalse" or "brfalse.s" or "brtrue" or "brtrue.s")
            {
                target = (stack.Pop() != 0) == name.StartsWith("brtrue") ? end + token : null;
            }
            else if (!name.StartsWith("conv"))
            {
                return starts[index];
            }

            index = target is { } offset ? starts.IndexOf(offset) : index + 1;
        }

        return -1;
    }
}
