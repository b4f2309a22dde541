using System.Diagnostics;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace OMS.Tests.Views;

/// <summary>
/// One name for each value: .NET gives a value with two names any one of them in ToString(), and the server calls that
/// put an enum into a query, and the descriptions read by name, then use a name the first commit's server and labels do
/// not know. So no enum of the program has two names for one value, except those the first commit itself has; an added
/// name given the number of another member again is such a second name too. Read from the built assemblies' metadata.
/// </summary>
public class EnumAliasTests
{
    /// <summary>The first commit's own names for one value (type, the names of one value).</summary>
    private static readonly (string Type, string[] Names)[] FirstCommitAliases =
    [
        ("OMS.Client.Data.Enums.NotificationHistoryType", ["PickOrderWasZeroQtyProcessing", "PickOrderItemNotFound"]),
        ("OMS.ViewModels.SaleOrder.Edit.Cost.DetailedPanel.Enums.SaleOrderCostItemsDetailedPanelTabMenu", ["SalePrice", "ChannelFees"]),
        ("OMS.Models.Shared.Enums.AddCustomerFieldType", ["CustomerType", "Lead"]),
        ("OMS.Domain.Enums.ItemTab", ["WorkOrdersAndSettings", "WorkOrders"]),
        ("OMS.Domain.Models.ActionsManager.Enums.SaleOrders.SaleOrderConvertToDraftActionType", ["ConvertToDraftAndDeletePo", "KeepTransferOrderAndUnallocateQty"]),
    ];

    [Fact]
    public void No_enum_has_two_names_for_one_value_but_the_first_commits_own()
    {
        using var context = ViewJoinTests.MetadataContext();
        var (assemblies, failures) = (Assemblies(), new List<string>());
        foreach (var type in Enums(context, assemblies))
        {
            var name = type.FullName!.Replace('+', '.');
            foreach (var names in type.GetFields().Where(f => f.IsLiteral).GroupBy(f => Convert.ToInt64(f.GetRawConstantValue()), f => f.Name).Where(g => g.Count() > 1))
            {
                if (!FirstCommitAliases.Any(alias => alias.Type == name && names.All(alias.Names.Contains)))
                {
                    failures.Add($"{name}: {string.Join(", ", names)} = {names.Key}");
                }
            }
        }

        Assert.True(assemblies.Count > 30, "the program's assemblies are not beside the tests");
        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
    }

    /// <summary>
    /// A number cast to an enum in the parts' code ((ItemType)224) is a member of an enum of that name (a [Flags] enum's
    /// combination aside), so what the code compares or stores is a value the program names. Source text is read (line
    /// comments aside), the enums' values from the metadata.
    /// </summary>
    [Fact]
    public void A_number_cast_to_an_enum_is_one_of_its_members()
    {
        using var context = ViewJoinTests.MetadataContext();
        var values = Enums(context, Assemblies()).Where(type => type.CustomAttributes.All(a => a.AttributeType.Name != "FlagsAttribute"))
            .ToLookup(type => type.Name, type => type.GetFields().Where(f => f.IsLiteral).Select(f => Convert.ToInt64(f.GetRawConstantValue())).ToHashSet());
        var failures = MainMenuTests.Parts(MainMenuTests.RepositoryRoot()).SelectMany(part => MainMenuTests.SourceFiles(part, "*.cs"))
            .SelectMany(file => Regex.Matches(Regex.Replace(File.ReadAllText(file), "//.*", ""), @"\((\w+)\)\s*(-?\d+)\b(?![.\w])").Select(cast => (file, cast)))
            .Where(c => values.Contains(c.cast.Groups[1].Value) && !values[c.cast.Groups[1].Value].Any(members => members.Contains(long.Parse(c.cast.Groups[2].Value))))
            .Select(c => $"{Path.GetFileName(c.file)}: {c.cast.Value} names no member").ToList();

        Assert.NotEmpty(values);
        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
    }

    internal static List<string> Assemblies() => Directory.GetDirectories(MainMenuTests.RepositoryRoot())
        .Where(dir => Path.GetFileName(dir) is not ("tests" or "stubs") && Directory.GetFiles(dir, "*.csproj").Length > 0)
        .Select(dir => Path.Combine(AppContext.BaseDirectory, ViewJoinTests.PartAssembly(dir) + ".dll")).Where(File.Exists).ToList();

    internal static IEnumerable<Type> Enums(System.Reflection.MetadataLoadContext context, List<string> assemblies) =>
        assemblies.SelectMany(assembly => ViewBindings.OmsTypes(context, Path.GetFileName(assembly))).Where(type => ViewBindings.Try(() => type.IsEnum));

    /// <summary>
    /// A label is read from the member's [Description] (AttributeHelper.GetDisplayName indexes it and throws where it is
    /// missing), so in an enum whose first-commit members all carry one, every member carries one. The first commit's
    /// enums are read from its source through git, the members as they stand from the built assemblies' metadata.
    /// </summary>
    [Fact]
    public void Each_member_of_an_enum_described_in_the_first_commit_carries_a_description()
    {
        var described = FirstCommitEnums().Where(e => e.Value.All(member => member.Described)).Select(e => e.Key).ToHashSet();

        using var context = ViewJoinTests.MetadataContext();
        var failures = Enums(context, Assemblies()).Where(type => described.Contains(type.Namespace + "." + type.Name))
            .SelectMany(type => type.GetFields().Where(field => field.IsLiteral && !field.CustomAttributes.Any(attribute => attribute.AttributeType.Name == "DescriptionAttribute"))
                .Select(field => $"{type.FullName}.{field.Name} has no [Description]")).ToList();

        Assert.True(described.Count > 100, "the first commit's enums are not read through git");
        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
    }

    /// <summary>
    /// A member the first commit's enum lacks is no twin of one it has: it repeats no name or label ([Description],
    /// [Name]; letters and digits, case aside) of a first-commit member still standing in the enum, as an added `Ctrl`
    /// beside the first commit's `Control` ("CTRL") would send and show under a number of its own a value the server
    /// stores under the first commit's. The reviewed exceptions stand in NotTwins, with their reason.
    /// </summary>
    [Fact]
    public void An_added_member_repeats_no_name_or_label_of_a_first_commit_member()
    {
        var first = FirstCommitEnums();
        using var context = ViewJoinTests.MetadataContext();
        var (failures, found) = (new List<string>(), new HashSet<string>());
        foreach (var type in Enums(context, Assemblies()).Where(type => first.ContainsKey(type.Namespace + "." + type.Name)))
        {
            var (members, fields) = (first[type.Namespace + "." + type.Name], type.GetFields().Where(field => field.IsLiteral).ToList());
            var standing = members.Where(member => fields.Any(field => field.Name == member.Name))
                .SelectMany(member => member.Labels.Append(member.Name).Select(label => (Key: Key(label), member.Name))).Where(label => label.Key.Length > 0).ToList();
            foreach (var field in fields.Where(field => members.All(member => member.Name != field.Name)))
            {
                var labels = field.CustomAttributes.Where(attribute => attribute.AttributeType.Name is "DescriptionAttribute" or "NameAttribute")
                    .Select(attribute => attribute.ConstructorArguments[0].Value as string ?? "").Append(field.Name).Select(Key).ToList();
                var twin = standing.FirstOrDefault(label => labels.Contains(label.Key)).Name;
                if (twin != null && found.Add($"{type.Name}.{field.Name}") && !NotTwins.ContainsKey($"{type.Name}.{field.Name}"))
                {
                    failures.Add($"{type.FullName}.{field.Name} repeats a name or label of the first commit's {twin}: join it there");
                }
            }
        }

        failures.AddRange(NotTwins.Keys.Except(found).Select(key => $"{key} is listed but no longer fails: drop it"));
        Assert.True(first.Count > 100, "the first commit's enums are not read through git");
        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
    }

    /// <summary>
    /// MessageDialog.Show shows a box only for the message types it switches on; any other shows nothing and answers None,
    /// so a confirmation under it answers No. The shared MessageType has no member that switch leaves out.
    /// </summary>
    [Fact]
    public void Each_message_type_is_one_the_message_dialog_shows()
    {
        var dialog = File.ReadAllText(Path.Combine(MainMenuTests.RepositoryRoot(), "OMS.ViewModels.Core", "Helpers", "MessageDialog.cs"));
        using var context = ViewJoinTests.MetadataContext();
        var members = context.LoadFromAssemblyName("OMS.Shared.Common").GetType("OMS.Shared.Common.Enums.MessageType", true)!.GetFields().Where(field => field.IsLiteral).Select(field => field.Name);

        Assert.Empty(members.Except(Regex.Matches(dialog, @"case MessageType\.(\w+):").Select(match => match.Groups[1].Value)));
    }

    private static string Key(string label) => new(label.Where(char.IsLetterOrDigit).Select(char.ToLowerInvariant).ToArray());

    /// <summary>Added members that repeat a first-commit member's name or label but stand for another value, with the reason.</summary>
    private static readonly Dictionary<string, string> NotTwins = new()
    {
        ["BusinessObjectType.Quote"] = "a customer's quote (the customer transactions, the admin override of a held quote); the first commit's VendorQuote, labelled Quote, is a vendor's",
        ["BusinessObjectType.ShipmentLoadTracking"] = "the entity of the custom field settings' shipment load tracking columns, beside Shipment for its info; the load itself is ContainerLoadOrder",
        ["SaleOrderItemStatus.Completed"] = "the completed line the point of sale's ship dialog leaves out; the first commit's ExpenseCompleted, labelled Completed, is an expense line's",
        ["SaleOrderStatus.Processed"] = "the processed sale order the point of sale adds lines to; the first commit's ProcessedEstimate, labelled Processed, is an estimate's",
        ["ActionType.Void"] = "a line's void (ShowItemActions) beside the order's VoidOrder; ActionType is read with its own twins",
    };

    /// <summary>The first commit's enums (namespace and name) with their members, read from its source through git.</summary>
    private static Dictionary<string, List<(string Name, string[] Labels, bool Described)>> FirstCommitEnums()
    {
        var root = MainMenuTests.RepositoryRoot();
        var first = Git(root, "rev-list --max-parents=0 HEAD").Split('\n', StringSplitOptions.RemoveEmptyEntries).Last();
        var blobs = Git(root, "cat-file --batch", Git(root, $"grep -l -w enum {first} -- *.cs"));
        var enums = new Dictionary<string, List<(string Name, string[] Labels, bool Described)>>();
        foreach (var file in Regex.Split(blobs, @"^[0-9a-f]{40} blob \d+$", RegexOptions.Multiline))
        {
            foreach (Match declaration in Regex.Matches(file, @"\benum\s+(\w+)\s*(?::\s*\w+\s*)?\{((?:[^{}""]|""[^""]*"")*)\}"))
            {
                var members = Regex.Matches(Regex.Replace(declaration.Groups[2].Value, @"//.*|/\*[\s\S]*?\*/", ""), @"((?:\s*\[[^\]]*\]\s*)*)\s*(\w+)\s*(?:=\s*[^,]+)?\s*(?:,|$)")
                    .Where(member => member.Groups[2].Length > 0)
                    .Select(member => (member.Groups[2].Value, Regex.Matches(member.Groups[1].Value, @"\b(?:Description|Name)\(""([^""]*)""\)").Select(label => label.Groups[1].Value).ToArray(),
                        member.Groups[1].Value.Contains("Description("))).ToList();
                var space = Regex.Matches(file[..declaration.Index], @"\bnamespace\s+([\w.]+)").LastOrDefault()?.Groups[1].Value;
                if (members.Count > 0)
                {
                    enums[space + "." + declaration.Groups[1].Value] = members;
                }
            }
        }

        return enums;
    }

    /// <summary>
    /// A picker over an enum of the first commit (ext:Enumeration) in these views offers only the first commit's members, so
    /// what it stores is a number the first commit's server knows: an added member that names a first-commit value is joined
    /// to it, one that names none carries [Ignore], which EnumerationExtension reads.
    /// </summary>
    [Theory]
    [InlineData("WarehouseEditGeneralTabControl.xaml")]
    [InlineData("WarehouseEditPOSSettingsTabControl.xaml")]
    [InlineData("AssemblyOrderAllocationManagment.xaml")]
    [InlineData("WorkOrderAllocationManagement.xaml")]
    [InlineData("DiscountCampaignEditControl.xaml")]
    [InlineData("BulkUpdateItemsDetailedPanel.xaml")]
    [InlineData("InventoryOverviewFormBuilderSettingsTab.xaml")]
    [InlineData("ExportPdfConfiguratorDialog.xaml")]
    public void A_picker_of_the_view_offers_only_the_first_commits_members(string view)
    {
        var first = FirstCommitEnums();
        var xaml = File.ReadAllText(ViewJoinTests.XamlFiles(MainMenuTests.RepositoryRoot()).Single(file => Path.GetFileName(file) == view));
        var namespaces = Regex.Matches(xaml, @"xmlns:(\w+)=""clr-namespace:([\w.]+);assembly=([\w.]+)""").ToDictionary(m => m.Groups[1].Value);
        using var context = ViewJoinTests.MetadataContext();
        var (pickers, failures) = (Regex.Matches(xaml, @"\bEnumeration\s+\{x:Type\s+(\w+):(\w+)\}"), new List<string>());
        foreach (var (clr, name) in pickers.Select(picker => (namespaces[picker.Groups[1].Value], picker.Groups[2].Value)))
        {
            var members = first[clr.Groups[2].Value + "." + name].Select(member => member.Name).ToHashSet();
            failures.AddRange(context.LoadFromAssemblyName(clr.Groups[3].Value).GetType(clr.Groups[2].Value + "." + name, true)!.GetFields()
                .Where(field => field.IsLiteral && !members.Contains(field.Name) && field.CustomAttributes.All(a => a.AttributeType.Name != "IgnoreAttribute"))
                .Select(field => $"{name}.{field.Name} is offered, which the first commit's enum has not"));
        }

        Assert.NotEmpty(pickers);
        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
    }

    internal static string Git(string root, string arguments, string? input = null)
    {
        var start = new ProcessStartInfo("git", $"-C \"{root}\" {arguments}") { RedirectStandardOutput = true, RedirectStandardInput = true, StandardOutputEncoding = Encoding.UTF8 };
        using var git = Process.Start(start)!;
        var output = git.StandardOutput.ReadToEndAsync();
        git.StandardInput.Write(input ?? "");
        git.StandardInput.Close();
        git.WaitForExit();
        return output.Result;
    }

    /// <summary>Where a second name stood among positional members, the members after it keep their numbers.</summary>
    public static TheoryData<string, string, string, long> Numbers => new()
    {
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.PaymentType", "Po", 15 },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.BusinessObjectType", "ShippingRoute", 176 },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.BusinessObjectType", "DebitMemo", 153 },
    };

    /// <summary>
    /// Where a view hands a command a member of an enum ({x:Static p:E.M} as its CommandParameter), the class that declares
    /// the command (its files beside each other) reads the values it is handed: a member that class reads (a case, a switch
    /// arm, ==, !=, is, or) and that no view hands (as an x:Static, as CommandParameter text or as element text), while a value the view hands
    /// there is one the class never reads, is a name added beside the one the producers hand, and is joined to it. The
    /// reviewed exceptions stand in NotJoined, with their reason. Source text is read (comments aside), with the enum by its
    /// simple name; its values come from the built assemblies' metadata.
    /// </summary>
    [Fact]
    public void A_member_read_where_a_view_hands_its_enum_is_one_the_program_hands()
    {
        var root = MainMenuTests.RepositoryRoot();
        var places = new Dictionary<(string Command, string Assembly, string Type), HashSet<string>>();
        var handed = new Dictionary<string, HashSet<string>>();
        var texts = new HashSet<string>();
        var elements = new List<(string File, string Assembly, string Type, string Member)>();
        foreach (var file in ViewJoinTests.XamlFiles(root))
        {
            var xaml = File.ReadAllText(file);
            var namespaces = Regex.Matches(xaml, @"xmlns:(\w+)=""clr-namespace:([\w.]+)(?:;assembly=([\w.]+))?""")
                .GroupBy(m => m.Groups[1].Value).ToDictionary(g => g.Key, g => (Namespace: g.First().Groups[2].Value, Assembly: g.First().Groups[3].Success ? g.First().Groups[3].Value : "OMS"));
            foreach (Match member in Regex.Matches(xaml, @"x:Static\s+(\w+):(\w+)\.(\w+)\}"))
            {
                Add(handed, member.Groups[2].Value, member.Groups[3].Value);
            }

            // Enum text inside an element (an x:Array item) is converted when the view loads, and throws for a name the enum lacks.
            foreach (Match member in Regex.Matches(xaml, @"<(\w+):(\w+)>\s*(\w+)\s*</\1:\2>"))
            {
                Add(handed, member.Groups[2].Value, member.Groups[3].Value);
                if (namespaces.TryGetValue(member.Groups[1].Value, out var clr))
                {
                    elements.Add((Path.GetFileName(file), clr.Assembly, clr.Namespace + "." + member.Groups[2].Value, member.Groups[3].Value));
                }
            }

            foreach (Match element in Regex.Matches(xaml, @"<[^<>]*>"))
            {
                var command = Regex.Match(element.Value, @"\bCommand=""\{Binding\s+(?:Path=)?(?:[\w.]*\.)?(\w+Command)\b");
                var parameter = Regex.Match(element.Value, @"CommandParameter=""(?:\{x:Static\s+(\w+):(\w+)\.(\w+)\}|(\w+))""");
                if (parameter.Groups[4].Success)
                {
                    texts.Add(parameter.Groups[4].Value);
                }
                else if (command.Success && parameter.Success && namespaces.TryGetValue(parameter.Groups[1].Value, out var clr))
                {
                    var key = (command.Groups[1].Value, clr.Assembly, clr.Namespace + "." + parameter.Groups[2].Value);
                    places.TryAdd(key, []);
                    places[key].Add(parameter.Groups[3].Value);
                }
            }
        }

        var files = MainMenuTests.Parts(root).SelectMany(part => MainMenuTests.SourceFiles(part, "*.cs"))
            .ToDictionary(file => file, file => Regex.Replace(File.ReadAllText(file), "//.*", ""));
        var enums = places.Keys.Select(place => place.Type[(place.Type.LastIndexOf('.') + 1)..]).Distinct();
        var use = new Regex($@"\b({string.Join("|", enums)})\.(\w+)\b(\s*=>)?");
        var reads = new Dictionary<string, Dictionary<string, HashSet<string>>>();
        foreach (var (file, code) in files)
        {
            foreach (Match match in use.Matches(code))
            {
                var before = Regex.Replace(code[Math.Max(0, match.Index - 200)..match.Index], @"(?:\w+\.)*$", "");
                if (match.Groups[3].Success || Regex.IsMatch(before, @"(\bcase\s+|==\s*|!=\s*|\bis\s+|\bor\s+)$"))
                {
                    reads.TryAdd(file, []);
                    Add(reads[file], match.Groups[1].Value, match.Groups[2].Value);
                }
            }
        }

        using var context = ViewJoinTests.MetadataContext();
        var (failures, found) = (new List<string>(), new HashSet<string>());
        foreach (var (file, assembly, type, member) in elements)
        {
            var enumType = ViewBindings.Try(() => context.LoadFromAssemblyName(assembly).GetType(type));
            if (ViewBindings.Try(() => enumType?.IsEnum == true && enumType.GetField(member) == null))
            {
                failures.Add($"{file}: {type} has no member {member}, so the view throws on load");
            }
        }

        foreach (var ((command, assembly, type), parameters) in places)
        {
            var name = type[(type.LastIndexOf('.') + 1)..];
            var values = (ViewBindings.Try(() => context.LoadFromAssemblyName(assembly).GetType(type)?.GetFields()) ?? []).Where(f => f.IsLiteral)
                .ToDictionary(f => f.Name, f => Convert.ToInt64(f.GetRawConstantValue()));
            var handedValues = values.Where(value => texts.Contains(value.Key) || handed.GetValueOrDefault(name)?.Contains(value.Key) == true).Select(value => value.Value).ToHashSet();
            var declaring = files.Where(file => Regex.IsMatch(file.Value, $@"\b{command}\s*(=>|\{{)")).Select(file => file.Key)
                .SelectMany(file => Directory.GetFiles(Path.GetDirectoryName(file)!, Path.GetFileName(file).Split('.')[0] + ".*"))
                .Distinct().ToList();
            var read = declaring.SelectMany(file => reads.GetValueOrDefault(file)?.GetValueOrDefault(name) ?? []).Where(values.ContainsKey).ToHashSet();
            var unread = parameters.Where(parameter => !read.Any(member => values[member] == values[parameter])).ToList();
            foreach (var member in read.Where(member => !handedValues.Contains(values[member])).Where(_ => unread.Count > 0))
            {
                var fault = $"{name}.{member}";
                found.Add(fault);
                if (!NotJoined.ContainsKey(fault))
                {
                    failures.Add($"{fault} is read where the view hands {command} {string.Join(", ", unread.Select(parameter => name + "." + parameter))}, and no view hands it");
                }
            }
        }

        // A listed member that no longer fails is reported, so that each one met leaves the list.
        failures.AddRange(NotJoined.Keys.Except(found).Select(key => $"{key} is listed but no longer fails: drop it"));
        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures.Distinct()));
    }

    private static void Add(Dictionary<string, HashSet<string>> members, string type, string member)
    {
        members.TryAdd(type, []);
        members[type].Add(member);
    }

    /// <summary>Members the rule finds that are not another name of what the view hands, with the reason.</summary>
    private static readonly Dictionary<string, string> NotJoined = new()
    {
        ["BusinessObjectType.Invoice"] = "the customer transactions list reads its rows' document types to open their quick views; Create statement hands CustomerStatement on to the statements panel",
        ["BusinessObjectType.CustomerCredit"] = "as Invoice: a row's document type",
        ["BusinessObjectType.Deposit"] = "as Invoice: a row's document type",
        ["BusinessObjectType.Payment"] = "as Invoice: a row's document type",
    };

    /// <summary>
    /// Added names joined to the first commit's name of their value stay joined, and a name that stands for no value is no
    /// choice of a picker ([Ignore]): the dashboard's tabs, the actions manager's actions, the price show picker, the journal
    /// entry types that the customer and vendor lists hand its editor.
    /// </summary>
    [Theory]
    [InlineData("OMS.ViewModels.Core", "OMS.ViewModels.Core.Base.Enums.DashboardTabMenu", "SalesReps,SalesRepsRevenue,SalesRepTab,Pos,PosDashboard")]
    [InlineData("OMS.Shared.Common", "OMS.Shared.Common.Enums.ActionsManager.ActionType", "SetAllocationType,DeletePORequestBulk,ConvertSOToDraft,ConvertOrderToDraft")]
    [InlineData("OMS.Shared.Common", "OMS.Shared.Common.Enums.ComparePrices.CustomerPriceShowType", "SelectedIndex")]
    [InlineData("OMS.Shared.Common", "OMS.Shared.Common.Enums.JournalEntry.JournalTransactionType", "Checking,Regular")]
    public void A_joined_or_hidden_name_is_no_choice(string assembly, string type, string members)
    {
        using var context = ViewJoinTests.MetadataContext();
        var enumType = context.LoadFromAssemblyName(assembly).GetType(type, true)!;

        Assert.All(members.Split(','), member => Assert.True(enumType.GetField(member) is not { } field
            || field.CustomAttributes.Any(attribute => attribute.AttributeType.Name == "IgnoreAttribute"), $"{type}.{member} is a choice"));
    }

    /// <summary>
    /// A print type has one member at both ends: each OrderPrintDialogTypes member that the program offers or hands on (in a
    /// dialog's list, a result) is one that a reader tests (Contains, ==, !=, case, is), and each one tested is offered or
    /// handed somewhere; where a choice hands one member and its reader tests another for the same print, the choice prints
    /// nothing. Source text is read (comments aside); the first commit's own one-ended members stand in OneEndedPrintTypes.
    /// </summary>
    [Fact]
    public void Each_print_type_handed_is_read_and_each_read_is_handed()
    {
        var (read, handed) = (new HashSet<string>(), new HashSet<string>());
        foreach (var file in MainMenuTests.Parts(MainMenuTests.RepositoryRoot()).SelectMany(part => MainMenuTests.SourceFiles(part, "*.cs")))
        {
            var code = Regex.Replace(File.ReadAllText(file), "//.*", "");
            foreach (Match use in Regex.Matches(code, @"\bOrderPrintDialogTypes\.(\w+)\b"))
            {
                (Regex.IsMatch(code[Math.Max(0, use.Index - 40)..use.Index], @"(Contains\(|[=!]=\s*|\bcase\s+|\bis\s+)$") ? read : handed).Add(use.Groups[1].Value);
            }
        }

        var oneEnded = read.Except(handed).Select(member => (member, "is read, and nothing hands it")).Concat(handed.Except(read).Select(member => (member, "is handed, and nothing reads it"))).ToList();
        var failures = oneEnded.Where(end => !OneEndedPrintTypes.ContainsKey(end.member)).Select(end => $"OrderPrintDialogTypes.{end.member} {end.Item2}")
            .Concat(OneEndedPrintTypes.Keys.Except(oneEnded.Select(end => end.member)).Select(key => $"{key} is listed but no longer fails: drop it")).ToList();
        Assert.True(read.Count > 10, "the print types are not read from the source");
        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
    }

    /// <summary>The first commit's print types that only one end names, with the reason.</summary>
    private static readonly Dictionary<string, string> OneEndedPrintTypes = new()
    {
        ["IntegrationLabels"] = "the first commit's send-to-pick print reads it; no choice of the first commit offers it",
        ["SoPoAddressLabel"] = "read by the first commit's send-to-pick print and the bulk approve dialog's preselection; no caller of the first commit offers it",
        ["SendToPick"] = "the first commit's ship by pallet choices; the print they are handed to has no branch for them",
        ["PackingListByPallet"] = "the first commit's ship by pallet choices; the print they are handed to has no branch for them",
        ["PackingListBySku"] = "the first commit's ship by pallet choices; the print they are handed to has no branch for them",
        ["PackingListValidation"] = "the first commit's ship by pallet choices; the print they are handed to has no branch for them",
    };

    [Theory]
    [MemberData(nameof(Numbers))]
    public void A_member_after_an_alias_keeps_its_number(string assembly, string type, string member, long number)
    {
        using var context = ViewJoinTests.MetadataContext();
        var field = context.LoadFromAssemblyName(assembly).GetType(type, true)!.GetField(member)!;

        Assert.Equal(number, Convert.ToInt64(field.GetRawConstantValue()));
    }
}
