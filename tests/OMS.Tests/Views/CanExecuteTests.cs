using System.Reflection;
using System.Reflection.Emit;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using System.Text.RegularExpressions;
using OMS.Shared.Common.Enums;
using Xunit;

namespace OMS.Tests.Views;

/// <summary>
/// A command's can-execute reads only what the program writes. For each command that a view places (a binding that
/// ViewBindings resolves lands on it, as CommandReachTests reads it), its can-execute (the second method its getter hands
/// the command) reads fields of its view model's class chain, directly and through the getters of that chain (two levels;
/// a lambda's calls of the chain one level too). Each such field is stored (stfld, or its address handed on, as to SetProperty)
/// with a value other than null, zero or false by a method that the program reaches: a constructor, an Initialize, a framework's call (an override, an interface's
/// implementation), a public getter (the views read them, and commands are built in them), a public setter that a view
/// binds, a method of a view's code-behind, and what these call, hand on as delegates (a command's execute, a handler) or
/// run as their async bodies, across OMS, OMS.Quoting and OMS.ViewModels.Core. Methods are matched by their handle, or by
/// their declaring type and name where a call crosses a generic instance or an assembly. Read from the IL, since loading
/// the view models needs WPF.
/// </summary>
public class CanExecuteTests
{
    private static readonly string[] Assemblies = ["OMS.dll", "OMS.Quoting.dll", "OMS.ViewModels.Core.dll"];

    /// <summary>The value that Reach's walk gives a null, a zero or a false.</summary>
    private static readonly object Reset = new();

    /// <summary>Members that a placed command's can-execute reads and nothing reached writes, as "Type.Member" (a field, or an auto-property's name), with the reason.</summary>
    private static readonly Dictionary<string, string> NotWritten = new()
    {
        ["AddLotToOrderViewModel.AllowGreaterQty"] = "Apply's can-execute reads it; only the lot row's qty check (AddLotToOrderItemViewModel) sets it, and nothing reached runs that check",
        ["CrmInventoryOverviewItemsTabViewModel._isResolvingFullSelection"] = "Create offer's, Bulk price's and Create catalog's can-execute read IsResolvingFullSelection negated; it is only ever cleared, so they wait on the selection count alone",
        ["ContainerLoadTrackingViewModel._selectedExpense"] = "Delete item's can-execute reads SelectedExpense, which nothing of this version stores",
        ["GiftCardEditViewModel._selectedTransaction"] = "Open order's and Print sales receipt's can-execute read SelectedTransaction, which is get-only and set by nothing",
        ["InventoryCountAutomationSettingsViewModel._isRunning"] = "the automation's commands read IsRunning, which is get-only and set by nothing, so it stays false and they stay enabled",
        ["ItemReceiptScanViewModel._bulkReceivePallets"] = "the bulk pallets' Create pallet reads BulkReceivePallets, which is get-only and set by nothing",
        ["LocationMovementListItemViewModel._selected"] = "the movements' Move items, Move and print and Bulk round up read the rows' Selected; the grid's Selected column (FieldName) is not read as an input here",
        ["OrderAddressEditViewModel._hasDataToPaste"] = "Paste's can-execute reads it, and nothing sets it",
        ["PosSpecialOrderSaleOrderListItemViewModel.IsNotValidQtyToAllocate"] = "Reallocate's can-execute reads it; only ValidateQtyToAllocate sets it, and nothing reached calls that",
        ["ProductionLineFlowDetailsProductionFlowTicketViewModel._recordQty"] = "the flow details' Apply record qty reads RecordQty, which is get-only (its box is one-way) and set by nothing",
        ["PurchaseOrderItemViewModel._newItemName"] = "Bulk create reads the lines' NewItemName, which is get-only and set by nothing",
        ["QuickAddItemReceiptViewModel._itemReceiptSource"] = "the quick add receipt's Create from assembly order reads IsAssemblyOrderSource (ItemReceiptSource), which is get-only and set by nothing",
        ["ReduceLocationTagRowViewModel._reduce"] = "Confirm pick reads the rows' Reduce, which is get-only and set by nothing",
        ["SaleOrderItemVariationViewModel._required"] = "Save's can-execute reads it, and nothing sets it",
        ["SaleOrderItemViewModel._hasOrderDiscount"] = "Open discount's can-execute reads it, and nothing sets it",
        ["SaleOrderItemViewModel._newItemName"] = "Bulk create reads the lines' NewItemName, which is get-only and set by nothing",
        ["ShipOrderViewModel.IsOrderShippingLocked"] = "Override shipping's can-execute reads it; only UpdateAccountLocksForCustomer sets it, and nothing reached calls that",
        ["ShipOrderScheduleListViewModel.AllSelected"] = "the truck and zone assignments accept AllSelected before the loaded rows' types; only a row's deselection clears it and nothing sets it",
        ["TransferOrderItemViewModel._newItemName"] = "Bulk create reads the lines' NewItemName, which is get-only and set by nothing",
    };

    [Fact]
    public void A_can_execute_reads_only_what_the_program_writes()
    {
        using var views = new ViewBindings();
        var root = MainMenuTests.RepositoryRoot();
        var codeBehind = ViewJoinTests.XamlFiles(root).Select(file => Regex.Match(File.ReadAllText(file), "x:Class=\"([^\"]+)\"")).Where(match => match.Success)
            .Select(match => match.Groups[1].Value).ToHashSet();
        var readers = Assemblies.ToDictionary(assembly => assembly, assembly => new MethodCalls(assembly));
        try
        {
            // The public setters that a view binds, and the commands it places, by the assembly and type that declare them.
            var roots = new HashSet<(string Assembly, string Type, string Method)>();
            var placed = new HashSet<(string Assembly, string Type, string Command)>();
            foreach (var (context, bindings) in views.Bound)
            {
                foreach (var (file, element, attribute, path) in bindings)
                {
                    // A grid that declares no columns generates them from its rows (each public property it can set is an input); a
                    // column's FieldName binds that property of the row.
                    var columns = element.Descendants().Where(child => child.Name.LocalName.EndsWith("Column")).ToList();
                    var fixedRows = (string?)element.Attribute("IsReadOnly") == "True" || element.Descendants().Any(child => !child.Name.LocalName.EndsWith("Column") && (string?)child.Attribute("AllowEditing") == "False");
                    if (attribute == "ItemsSource" && element.Name.LocalName is "DataGrid" or "GridControl" && (string?)element.Attribute("AutoGenerateColumns") != "False" && !fixedRows
                        && ViewBindings.ElementType(ViewBindings.PathType(context, path)) is { } row)
                    {
                        roots.UnionWith((ViewBindings.Try(() => row.GetProperties(BindingFlags.Public | BindingFlags.Instance)) ?? [])
                            .Where(property => (columns.Count == 0 || columns.Any(column => (string?)column.Attribute("FieldName") == property.Name && (string?)column.Attribute("AllowEditing") != "False"
                                && (string?)column.Attribute("IsReadOnly") != "True")) && ViewBindings.Try(() => property.SetMethod) is { IsPublic: true })
                            .Select(property => (property.DeclaringType!.Assembly.GetName().Name + ".dll", ViewBindings.Definition(property.DeclaringType), "set_" + property.Name)));
                    }

                    var (typed, dot) = (Regex.Match(path, @"^\((\w+):(\w+)\.(\w+)\)$"), path.LastIndexOf('.'));
                    var name = typed.Success ? typed.Groups[3].Value : path[(dot + 1)..];
                    var owner = typed.Success ? views.ClrType(file, element.GetNamespaceOfPrefix(typed.Groups[1].Value)?.NamespaceName ?? "", typed.Groups[2].Value)
                        : path.StartsWith('(') || path.Contains('[') || path.Contains('/') ? null : dot < 0 ? context : ViewBindings.PathType(context, path[..dot]);
                    if (owner == null || ViewBindings.Property(owner, name) is not { } property)
                    {
                        continue;
                    }

                    if (name.EndsWith("Command"))
                    {
                        placed.Add((owner.Assembly.GetName().Name + ".dll", ViewBindings.Definition(owner), name));
                    }
                    else if (ViewBindings.Try(() => property.SetMethod) is { IsPublic: true })
                    {
                        roots.Add((property.DeclaringType!.Assembly.GetName().Name + ".dll", ViewBindings.Definition(property.DeclaringType), "set_" + name));
                    }
                }
            }

            // A binding whose data context is not known here (in a template, or with another source) binds the setter, or places
            // the command, of its name on the types that its view's data contexts reach (themselves, a property, a collection's rows, two steps
            // deep); one of a view whose data context is set in code, on the view models that its XAML or code-behind names.
            var contexts = views.Bound.SelectMany(entry => entry.Value.Select(binding => (binding.File, Context: entry.Key))).ToLookup(binding => binding.File, binding => binding.Context);
            var reach = contexts.ToDictionary(file => file.Key, file => Reach(file));
            var types = Assemblies.SelectMany(assembly => ViewBindings.OmsTypes(views.Context, assembly)).ToLookup(type => type.Name);
            string Text(string file) => string.Concat(new[] { file, file + ".cs" }.Select(path => Path.Combine(root, path)).Where(File.Exists).Select(File.ReadAllText));
            var loose = views.Unresolved.SelectMany(binding => reach.GetValueOrDefault(binding.File, []).Select(type => (type, binding.Binding)))
                .Concat(views.Unread.GroupBy(binding => binding.File).SelectMany(file => Regex.Matches(Text(file.Key), @"\b\w+ViewModel\b").Select(match => match.Value).Distinct()
                    .SelectMany(name => types[name]).SelectMany(type => file.Select(binding => (type, binding.Binding)))));
            foreach (var (type, binding) in loose)
            {
                placed.UnionWith(Regex.Matches(binding, @"\b(\w+Command)\b").Select(match => match.Groups[1].Value).Where(command => ViewBindings.Property(type, command) != null)
                    .Select(command => (type.Assembly.GetName().Name + ".dll", ViewBindings.Definition(type), command)));
                var path = ViewBindings.PathOf(binding) ?? "";
                var dot = path.LastIndexOf('.');
                if (path.Length > 0 && !path.StartsWith('(') && !path.Contains('[') && !path.Contains('/') && (dot < 0 ? type : ViewBindings.PathType(type, path[..dot])) is { } owner
                    && ViewBindings.Property(owner, path[(dot + 1)..]) is { } property && ViewBindings.Try(() => property.SetMethod) is { IsPublic: true })
                {
                    roots.Add((property.DeclaringType!.Assembly.GetName().Name + ".dll", ViewBindings.Definition(property.DeclaringType), "set_" + property.Name));
                }
            }

            // What the reached methods store, until the calls across the assemblies reach no more.
            var written = new HashSet<(string Type, string Field)>();
            for (var count = -1; count != roots.Count;)
            {
                count = roots.Count;
                written.Clear();
                foreach (var (assembly, calls) in readers)
                {
                    Reach(calls, assembly, codeBehind, roots, written);
                }
            }

            var failing = new SortedDictionary<string, string>();
            foreach (var (assembly, typeName, command) in placed)
            {
                if (!readers.TryGetValue(assembly, out var calls) || calls.Reader.TypeDefinitions.FirstOrDefault(type => calls.FullName(type) == typeName) is var type && type.IsNil)
                {
                    continue;
                }

                var getter = calls.Named(type, "get_" + command).FirstOrDefault();
                var handed = getter.IsNil ? [] : calls.Instructions(getter).Where(i => i.Code == OpCodes.Ldftn || i.Code == OpCodes.Ldvirtftn)
                    .Select(i => MetadataTokens.EntityHandle(i.Token)).Where(handle => handle.Kind == HandleKind.MethodDefinition).Select(handle => (MethodDefinitionHandle)handle).ToList();
                if (handed.Count < 2)
                {
                    continue;
                }

                // An overridden can-execute runs the view model's own.
                var canExecute = calls.Named(type, calls.Name(handed[1])).FirstOrDefault(handed[1]);
                var chain = calls.ClassChain(type).ToHashSet();
                foreach (var (fieldType, field) in Reads(calls, type, chain, canExecute, 0).Distinct().Where(read => !written.Contains(read)))
                {
                    var member = Regex.Match(field, "^<(.+)>k__BackingField$") is { Success: true } backing ? backing.Groups[1].Value : field;
                    failing.TryAdd($"{fieldType.Split('.')[^1]}.{member}", $"{assembly}: {typeName}.{command}'s can-execute reads {fieldType.Split('.')[^1]}.{field}, which nothing reached writes");
                }
            }

            // A listed key that no longer fails is reported, so that each one met leaves its list.
            var failures = failing.Where(fault => !NotWritten.ContainsKey(fault.Key)).Select(fault => fault.Value)
                .Concat(NotWritten.Keys.Except(failing.Keys).Select(key => $"{key} is listed but no longer fails: drop it")).ToList();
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
    /// The scan logs of an entity (a view model named "…ScanLogsViewModel") are searched for that entity's type: each
    /// EntityType its InitializeInternal sets is the BusinessObjectType of its name.
    /// </summary>
    [Fact]
    public void A_scan_log_list_searches_its_own_entity_type()
    {
        using var calls = new MethodCalls();
        var failures = new List<string>();
        foreach (var type in calls.Reader.TypeDefinitions)
        {
            var name = Regex.Match(calls.Reader.GetString(calls.Reader.GetTypeDefinition(type).Name), @"^(\w+)ScanLogsViewModel$");
            if (name.Success && Enum.TryParse<BusinessObjectType>(name.Groups[1].Value, out var entity))
            {
                failures.AddRange(calls.Bodies(type, "InitializeInternal").SelectMany(body => calls.FirstArguments(body, "BusinessObjectType", "set_EntityType"))
                    .Where(sent => !Equals(sent, (long)entity)).Select(sent => $"{calls.FullName(type)} searches the scan logs of entity type {sent ?? "(not a constant)"}, not {entity}"));
            }
        }

        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
    }

    /// <summary>The data contexts, the types their properties and fields hold and the rows of those collections (a collection view's rows are in a field), two steps deep.</summary>
    private static HashSet<Type> Reach(IEnumerable<Type> contexts)
    {
        var types = contexts.Distinct().ToList();
        for (var (depth, from) = (0, 0); depth < 2; depth++)
        {
            var to = types.Count;
            types.AddRange(types.Skip(from).Take(to - from).Where(type => type.Assembly.GetName().Name!.StartsWith("OMS"))
                .SelectMany(type => ViewBindings.Try(() => type.GetProperties(BindingFlags.Public | BindingFlags.Instance)) ?? [])
                .Select(property => ViewBindings.Try(() => property.PropertyType))
                .Concat(types.Skip(from).Take(to - from).Where(type => type.Assembly.GetName().Name!.StartsWith("OMS")).SelectMany(type => ViewBindings.Try(() => type.GetFields(BindingFlags.NonPublic | BindingFlags.Instance)) ?? [])
                    .Select(field => ViewBindings.Try(() => field.FieldType)))
                .OfType<Type>().SelectMany(read => new[] { read, ViewBindings.ElementType(read) }).OfType<Type>().ToList());
            from = to;
        }

        return types.ToHashSet();
    }

    /// <summary>
    /// The fields of the class chain, or of another view model, that a method reads, and those read by the getters it calls
    /// (of the chain or of another view model), two levels deep, by the lambdas it hands on and, from a lambda, by the methods of the chain it calls.
    /// </summary>
    private static IEnumerable<(string Type, string Field)> Reads(MethodCalls calls, TypeDefinitionHandle type, HashSet<TypeDefinitionHandle> chain, MethodDefinitionHandle method, int depth)
    {
        bool Read(EntityHandle parent) => parent.Kind == HandleKind.TypeDefinition && (chain.Contains((TypeDefinitionHandle)parent)
            || calls.Reader.GetString(calls.Reader.GetTypeDefinition((TypeDefinitionHandle)parent).Name).EndsWith("ViewModel"));
        foreach (var (code, token, _) in calls.Instructions(method))
        {
            var callee = code.FlowControl == FlowControl.Call || code == OpCodes.Ldftn ? calls.Callee(token) : default;
            IEnumerable<(string Type, string Field)> bodies = (code == OpCodes.Ldfld || code == OpCodes.Ldflda) && Field(calls, token) is { } field && Read(field.Parent) ? [(field.Type, field.Field)]
                : code == OpCodes.Ldftn && callee.Name.StartsWith('<') && callee.Method.Kind == HandleKind.MethodDefinition ? Reads(calls, type, chain, (MethodDefinitionHandle)callee.Method, depth)
                : depth < 2 && code.FlowControl == FlowControl.Call && Read(callee.Parent) && (callee.Name.StartsWith("get_") || depth == 0 && calls.Name(method).StartsWith('<') && chain.Contains((TypeDefinitionHandle)callee.Parent))
                    ? calls.Named(chain.Contains((TypeDefinitionHandle)callee.Parent) ? type : (TypeDefinitionHandle)callee.Parent, callee.Name).Take(1).SelectMany(body => Reads(calls, type, chain, body, depth + 1))
                : [];
            foreach (var read in bodies)
            {
                yield return read;
            }
        }
    }

    /// <summary>The index of the local that a ldloc, ldloca or stloc names.</summary>
    private static int Local(OpCode code, int token) => char.IsDigit(code.Name![^1]) ? code.Name[^1] - '0' : token & 0xFFFF;

    /// <summary>The type that declares the field a token names (a generic instance's definition), its full name, and the field's name.</summary>
    private static (string Type, string Field, EntityHandle Parent)? Field(MethodCalls calls, int token)
    {
        var handle = MetadataTokens.EntityHandle(token);
        if (handle.Kind == HandleKind.FieldDefinition)
        {
            var definition = calls.Reader.GetFieldDefinition((FieldDefinitionHandle)handle);
            return (calls.FullName(definition.GetDeclaringType()), calls.Reader.GetString(definition.Name), definition.GetDeclaringType());
        }

        if (handle.Kind == HandleKind.MemberReference && calls.Reader.GetMemberReference((MemberReferenceHandle)handle) is { } reference && reference.GetKind() == MemberReferenceKind.Field)
        {
            var parent = reference.Parent.Kind == HandleKind.TypeSpecification ? calls.Underlying(reference.Parent) : reference.Parent;
            return (calls.FullName(parent), calls.Reader.GetString(reference.Name), parent);
        }

        return null;
    }

    /// <summary>
    /// Adds the fields that the methods of the assembly the program reaches store into, and the methods of the other
    /// assemblies they call (by type and name) to the roots.
    /// </summary>
    private static void Reach(MethodCalls calls, string assembly, HashSet<string> codeBehind, HashSet<(string Assembly, string Type, string Method)> roots, HashSet<(string Type, string Field)> written)
    {
        var reader = calls.Reader;
        var next = new Stack<MethodDefinitionHandle>();
        foreach (var handle in reader.TypeDefinitions)
        {
            var typeName = calls.FullName(handle);
            var made = typeName.Contains('<');
            foreach (var method in reader.GetTypeDefinition(handle).GetMethods())
            {
                var (name, attributes) = (calls.Name(method), reader.GetMethodDefinition(method).Attributes);
                if (name is ".ctor" or ".cctor" or "Initialize" || codeBehind.Contains(typeName) || roots.Contains((assembly, typeName, name))
                    || !made && attributes.HasFlag(MethodAttributes.Virtual) && (!attributes.HasFlag(MethodAttributes.NewSlot) || attributes.HasFlag(MethodAttributes.Final))
                    || !made && name.StartsWith("get_") && attributes.HasFlag(MethodAttributes.Public))
                {
                    next.Push(method);
                }
            }
        }

        var seen = new HashSet<MethodDefinitionHandle>();
        while (next.TryPop(out var method))
        {
            if (!seen.Add(method))
            {
                continue;
            }

            // An async method's body is its state machine's.
            var (declaring, name) = (reader.GetMethodDefinition(method).GetDeclaringType(), calls.Name(method));
            foreach (var nested in reader.GetTypeDefinition(declaring).GetNestedTypes().Where(nested => reader.GetString(reader.GetTypeDefinition(nested).Name).StartsWith($"<{name}>d__")))
            {
                foreach (var body in reader.GetTypeDefinition(nested).GetMethods())
                {
                    next.Push(body);
                }
            }

            // A store of null, zero or false (on each branch that joins there) or of a cleared struct (a local or field that initobj
            // clears) resets a field: it is no write that a can-execute waits for, and a setter handed only such a value is not
            // reached by that call.
            var (instructions, cleared) = (calls.Walk(method, (code, _, popped) => code == OpCodes.Ldnull || code == OpCodes.Ldc_I4_0 ? Reset
                : code.Name!.StartsWith("conv.") ? popped[0] : null, []).ToList(), new HashSet<int>());
            for (var at = 0; at < instructions.Count; at++)
            {
                var (code, token, popped) = instructions[at];
                var (before, after) = (at > 0 ? instructions[at - 1] : default, at + 1 < instructions.Count ? instructions[at + 1] : default);
                var local = Regex.Match(code.Name!, @"^(ld|st)loc(a?)(\.\w)?$");
                var reset = popped.Count > 0 && MethodCalls.Values(popped[^1]).All(value => value == Reset)
                    || before.Code.Name?.StartsWith("ldloc") == true && cleared.Contains(Local(before.Code, before.Token));
                if (local.Success)
                {
                    if (local.Groups[1].Value == "st")
                    {
                        cleared.Remove(Local(code, token));
                    }
                    else if (local.Groups[2].Value == "a" && after.Code == OpCodes.Initobj)
                    {
                        cleared.Add(Local(code, token));
                    }
                }
                else if ((code == OpCodes.Stfld || code == OpCodes.Stsfld || code == OpCodes.Ldflda || code == OpCodes.Ldsflda || code == OpCodes.Ldtoken) && Field(calls, token) is { } field)
                {
                    // An address that a struct's own method is called on (a nullable's HasValue or Value) is read, not written.
                    if (!(code == OpCodes.Stfld || code == OpCodes.Stsfld ? reset : after.Code == OpCodes.Initobj || after.Code.FlowControl == FlowControl.Call
                        && calls.Callee(after.Token).Method is { Kind: HandleKind.MethodDefinition or HandleKind.MemberReference } called && calls.Signature(called).Header.IsInstance))
                    {
                        written.Add((field.Type, field.Field));
                    }
                }
                else if (code.FlowControl == FlowControl.Call || code == OpCodes.Ldftn || code == OpCodes.Ldvirtftn)
                {
                    var callee = calls.Callee(token);
                    if (code != OpCodes.Ldftn && code != OpCodes.Ldvirtftn && callee.Name.StartsWith("set_") && reset)
                    {
                        continue;
                    }

                    if (callee.Method.Kind == HandleKind.MethodDefinition)
                    {
                        next.Push((MethodDefinitionHandle)callee.Method);
                    }
                    else if (callee.Parent.Kind == HandleKind.TypeDefinition)
                    {
                        foreach (var body in reader.GetTypeDefinition((TypeDefinitionHandle)callee.Parent).GetMethods().Where(body => calls.Name(body) == callee.Name))
                        {
                            next.Push(body);
                        }
                    }
                    else if (callee.Parent.Kind == HandleKind.TypeReference && Assemblies.Contains(callee.Assembly + ".dll"))
                    {
                        roots.Add((callee.Assembly + ".dll", calls.FullName(callee.Parent), callee.Name));
                    }
                }
            }
        }
    }
}
