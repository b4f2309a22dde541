/*
 * Checks that enum-keyed dictionaries hold every key their unguarded indexers can receive, by
 * walking each built assembly's IL on a symbolic stack. Push turns each instruction into an
 * abstract value: a constant, an argument, a field, a fresh table or array, every member, or null
 * for unknown. The per-method loop then records several things: which tables each field receives
 * and with what keys, which fields a ContainsKey or TryGetValue guards, each call with its popped
 * arguments, and each get_Item on a field. Values resolves an index's key to enum values,
 * following parameters up through callers. The final loop compares those values with the keys the
 * field's tables were filled with.
 */
using System.Reflection;
using System.Reflection.Emit;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using Xunit;

namespace OMS.Tests.Views;

/// <summary>
/// A table keyed by an enum and filled with fixed keys (a dictionary field or auto-property, static or not, that takes
/// only constant keys) throws where code indexes it ([key], get_Item) with a member it lacks, as the company settings
/// start did for a user task event without defaults. So each index of such a table that no ContainsKey/TryGetValue of
/// it guards finds its keys in it: a constant; an element of an array of constants; any member for the enum's values
/// (Enum.GetValues, [Ignore] and [Obsolete] members aside); for a parameter, what each caller hands (any member where a
/// caller hands what is not known here or takes the method as a delegate). Read from the built assemblies' IL.
/// </summary>
public class EnumTableTests
{
    /// <summary>
    /// An argument at this position; on an instance method index 0 is this, because the walk adds
    /// one slot for it.
    /// </summary>
    private sealed record Arg(int Index);

    /// <summary>
    /// A value read from the field with this name, in the "Type::Field" form that is split before
    /// reflecting on it.
    /// </summary>
    private sealed record FieldOf(string Name);

    /// <summary>
    /// Every member of the enum, from GetValues or from any call handed such a value.
    /// </summary>
    private sealed record All;

    /// <summary>
    /// A null; storing it into a field neither links that field nor stops it being checked.
    /// </summary>
    private sealed record Nothing;

    /// <summary>
    /// The operand of ldtoken, which InitializeArray takes as the field holding an array's bytes.
    /// </summary>
    private sealed record Tok(int Token);

    /// <summary>A table's keys, or an array's elements; Open where one is not a constant.</summary>
    private sealed class Keys(long length = -1)
    {
        /// <summary>
        /// -1 marks a dictionary, made by its constructor, and 0 or more marks an array of that
        /// length; the patterns Length &lt; 0 and &gt;= 0 tell them apart throughout.
        /// </summary>
        public readonly long Length = length;
        public readonly HashSet<long> Set = [];
        public bool Open;
        /// <summary>
        /// Elements filled so far; when this stays below Length, Values adds zero for the unfilled
        /// ones.
        /// </summary>
        public int Stored;
    }

    [Fact]
    public void An_enum_keyed_table_holds_each_member_its_index_is_handed()
    {
        using var context = ViewJoinTests.MetadataContext();
        var assemblies = EnumAliasTests.Assemblies();
        // Types by full name, taking the first where several assemblies define one, so a field's
        // key type can be found by reflection.
        var types = assemblies.SelectMany(assembly => ViewBindings.OmsTypes(context, Path.GetFileName(assembly))).GroupBy(type => type.FullName!).ToDictionary(g => g.Key, g => g.First());
        // links maps a field to every table stored into it or added through it; open holds fields
        // that received anything else.
        var (links, open, sites) = (new Dictionary<string, List<Keys>>(), new HashSet<string>(), new List<(string Method, string Field, object? Key)>());
        // calls maps a callee to each caller and the values it popped; delegated holds methods
        // whose address is taken.
        var (calls, delegated) = (new Dictionary<string, List<(string Caller, List<object?> Popped)>>(), new HashSet<string>());
        foreach (var assembly in assemblies)
        {
            using var c = new MethodCalls(Path.GetFileName(assembly));
            // An async method's locals, which its state machine keeps in fields ("<eventType>5__3", "<>7__wrap1", "<>s__4").
            var hoisted = new Dictionary<string, object?>();
            // Same form as a method's own name, for example "T::Run/2", so a parameter can be
            // traced to the calls of its method; overloads of equal arity share a key.
            string Key((string Assembly, string Name, EntityHandle Method, EntityHandle Parent) callee) => $"{c.FullName(callee.Parent)}::{callee.Name}/{c.Signature(callee.Method).ParameterTypes.Length}";
            object? Push(OpCode code, int token, List<object?> popped)
            {
                if (code == OpCodes.Ldnull)
                {
                    return new Nothing();
                }

                // These leave the value's meaning alone, so a boxed or converted constant stays a
                // constant.
                if (code == OpCodes.Dup || code == OpCodes.Castclass || code == OpCodes.Unbox_Any || code == OpCodes.Box || code.Name!.StartsWith("conv"))
                {
                    return popped[0];
                }

                if (code.Name!.StartsWith("ldelem"))
                {
                    // Loading an element keeps the whole array or All, so the key becomes any of
                    // the array's elements; other loads are unknown.
                    return popped[0] is All or Keys { Length: >= 0 } ? popped[0] : null;
                }

                if (code == OpCodes.Ldfld || code == OpCodes.Ldsfld)
                {
                    // A load of a hoisted local yields what this method last stored there, so an
                    // async method's local keeps its value.
                    return hoisted.TryGetValue(c.FieldName(token), out var local) ? local : new FieldOf(c.FieldName(token));
                }

                if (code == OpCodes.Newarr)
                {
                    // An unknown length counts as zero elements.
                    return new Keys(popped[0] as long? ?? 0);
                }

                if (code == OpCodes.Ldtoken)
                {
                    return new Tok(token);
                }

                if (code.FlowControl != FlowControl.Call || code == OpCodes.Calli)
                {
                    // Only a long constant survives; anything else becomes unknown.
                    return c.Constant(code, token) as long?;
                }

                var callee = c.Callee(token);
                if (code == OpCodes.Newobj)
                {
                    // Only a Dictionary constructor whose parameters are all Int32 (none, or a
                    // capacity) makes a fresh table; one built from another collection or with a
                    // comparer is unknown.
                    return c.FullName(callee.Parent).Contains("Dictionary`2") && c.Signature(callee.Method).ParameterTypes.All(p => p == "Int32") ? new Keys() : null;
                }

                // A call such as Cast or ToList over GetValues still stands for every member.
                if (callee.Name == "GetValues" || popped.Any(value => value is All))
                {
                    return new All();
                }

                // An auto-property's getter stands for its field.
                return callee.Method.Kind == HandleKind.MethodDefinition && callee.Name.StartsWith("get_") && c.Instructions((MethodDefinitionHandle)callee.Method).ToList() is var body
                    && body.Count is >= 2 and <= 3 && body[^1].Code == OpCodes.Ret && body[^2].Code is var load && (load == OpCodes.Ldfld || load == OpCodes.Ldsfld)
                    ? new FieldOf(c.FieldName(body[^2].Token)) : popped.FirstOrDefault(value => value is Keys { Length: >= 0 });
            }

            foreach (var type in c.Reader.TypeDefinitions)
            {
                foreach (var method in c.Reader.GetTypeDefinition(type).GetMethods())
                {
                    var definition = c.Reader.GetMethodDefinition(method);
                    var signature = c.Signature(method);
                    var own = $"{c.FullName(type)}::{c.Name(method)}/{signature.ParameterTypes.Length}";
                    var (guarded, indexed) = (new HashSet<string>(), new List<(string, object?)>());
                    // Cleared so a local stored in one method never answers a load in another.
                    hoisted.Clear();
                    // Seeds an Arg for each parameter and for this, so an Arg index matches the
                    // popped argument order at call sites.
                    foreach (var (code, token, popped) in c.Walk(method, Push, Enumerable.Range(0, signature.ParameterTypes.Length + (signature.Header.IsInstance ? 1 : 0)).Select(i => (object?)new Arg(i))))
                    {
                        if ((code == OpCodes.Stfld || code == OpCodes.Stsfld) && c.FieldName(token) is var stored)
                        {
                            if (System.Text.RegularExpressions.Regex.IsMatch(stored, @"::<[^>]*>(5__|7__wrap|s__)"))
                            {
                                hoisted[stored] = popped[^1];
                            }


                            // popped[^1] is the stored value; a field that is ever given something
                            // other than a fresh table or null is never checked.
                            if (popped[^1] is Keys { Length: < 0 } table)
                            {
                                links.TryAdd(stored, []);
                                links[stored].Add(table);
                            }
                            else if (popped[^1] is not Nothing)
                            {
                                open.Add(stored);
                            }
                        }
                        else if (code == OpCodes.Ldftn || code == OpCodes.Ldvirtftn)
                        {
                            // A method taken as a delegate can be called with values not seen
                            // here, so Values treats its parameters as any member.
                            delegated.Add(Key(c.Callee(token)));
                        }
                        else if (code.FlowControl == FlowControl.Call && code != OpCodes.Calli && code != OpCodes.Newobj && c.Callee(token) is var callee)
                        {
                            calls.TryAdd(Key(callee), []);
                            // Calls into any assembly are recorded, so a parameter can be traced
                            // back through callers.
                            calls[Key(callee)].Add((own, popped));
                            var dictionary = c.DeclaredType(token).Contains("Dictionary`2");
                            // An array of constants is laid from the bytes of a field, whose type tells its size ("__StaticArrayInitTypeSize=12", Int64, ...); an enum's are four each.
                            if (callee.Name == "InitializeArray" && popped is [Keys array, Tok data] && MetadataTokens.EntityHandle(data.Token) is { Kind: HandleKind.FieldDefinition } blob
                                && c.Reader.GetFieldDefinition((FieldDefinitionHandle)blob).DecodeSignature(MethodCalls.ShortNames.Instance, null) is var size
                                && (System.Text.RegularExpressions.Regex.Match(size, @"=(\d+)") is { Success: true } sized ? int.Parse(sized.Groups[1].Value) : size == "Int64" ? 8 : size == "Int32" ? 4 : 0) == array.Length * 4)
                            {
                                var bytes = c.Data((FieldDefinitionHandle)blob, (int)array.Length * 4);
                                // Reads each four bytes as an Int32; for example, a 12-byte field
                                // for a three-element array gives three keys and counts all three
                                // as stored.
                                array.Set.UnionWith(Enumerable.Range(0, (int)array.Length).Select(i => (long)BitConverter.ToInt32(bytes.AsSpan(i * 4, 4))));
                                array.Stored = (int)array.Length;
                            }
                            else if (callee.Name == "InitializeArray" && popped is [Keys unread, _])
                            {
                                // Data whose size does not match four bytes per element is not
                                // read, so the array can hold anything.
                                unread.Open = true;
                            }
                            else if (dictionary && callee.Name is "Add" or "set_Item" or "TryAdd")
                            {
                                // popped[0] is the receiver: a table built here takes the key
                                // itself, and a field gets a new set linked to it.
                                var keys = popped[0] is Keys table ? table : popped[0] is FieldOf ? new Keys() : null;
                                if (popped[0] is FieldOf added)
                                {
                                    links.TryAdd(added.Name, []);
                                    links[added.Name].Add(keys!);
                                }

                                // popped[1] is the key; a non-constant key leaves the table open,
                                // so its field is never checked.
                                if (keys != null && popped[1] is long key)
                                {
                                    keys.Set.Add(key);
                                }
                                else if (keys != null)
                                {
                                    keys.Open = true;
                                }
                            }
                            else if (dictionary && callee.Name is "ContainsKey" or "TryGetValue" && popped[0] is FieldOf checkedField)
                            {
                                // A guard anywhere in the method exempts every index of that field
                                // in the same method, whatever the order of the two.
                                guarded.Add(checkedField.Name);
                            }
                            else if (dictionary && callee.Name == "get_Item" && popped[0] is FieldOf field)
                            {
                                indexed.Add((field.Name, popped[1]));
                            }
                        }
                        else if (code == OpCodes.Stelem_I4 && popped[0] is Keys elements)
                        {
                            // stelem.i4 pops the array, index and value, so popped[2] is the
                            // element.
                            elements.Stored++;
                            if (popped[2] is long element)
                            {
                                elements.Set.Add(element);
                            }
                            else
                            {
                                elements.Open = true;
                            }
                        }
                    }

                    sites.AddRange(indexed.Where(site => !guarded.Contains(site.Item1)).Select(site => (own, site.Item1, site.Item2)));
                }
            }
        }

        // The keys a value can be (null: any member), following a parameter to what its callers hand.
        HashSet<long>? Values(object? value, string method, int depth) => value switch
        {
            long constant => [constant],
            // An element no store fills holds the enum's zero.
            Keys { Open: false } array => array.Length > array.Stored ? [.. array.Set, 0] : array.Set,
            Arg arg when depth < 4 && !delegated.Contains(method) => calls.GetValueOrDefault(method, [])
                .Select(call => arg.Index < call.Popped.Count ? Values(call.Popped[arg.Index], call.Caller, depth + 1) : null)
                .Aggregate((HashSet<long>?)[], (all, one) => all == null || one == null ? null : [.. all, .. one]),
            _ => null,
        };

        var faults = new List<string>();
        // Checks only fields linked to a table, never opened, and whose tables all have constant
        // keys.
        foreach (var (method, field, key) in sites.Where(site => links.ContainsKey(site.Field) && !open.Contains(site.Field) && links[site.Field].All(keys => !keys.Open)))
        {
            var (typeName, fieldName) = (field[..field.IndexOf("::")], field[(field.IndexOf("::") + 2)..]);
            // The first generic argument of the field's type is the dictionary's key type.
            var keyType = ViewBindings.Try(() => types.GetValueOrDefault(typeName)?.GetField(fieldName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance)?.FieldType.GetGenericArguments()[0]);
            // A key read from a field, or one that is unknown, is skipped; All falls through to
            // Values as any member.
            if (keyType == null || !ViewBindings.Try(() => keyType.IsEnum) || key is not (long or Keys or All or Arg))
            {
                continue;
            }

            // Null here means any member.
            var handed = Values(key, method, 0);
            var held = links[field].SelectMany(keys => keys.Set).ToHashSet();
            // A member is required when the handed values contain it, or, when they are unknown,
            // unless it carries Ignore or Obsolete; for example, handed {1, 2} with held {1}
            // reports the member whose value is 2.
            faults.AddRange(keyType.GetFields().Where(member => member.IsLiteral && (handed?.Contains(Convert.ToInt64(member.GetRawConstantValue())) ?? member.CustomAttributes.All(a => a.AttributeType.Name is not ("IgnoreAttribute" or "ObsoleteAttribute"))))
                .Where(member => !held.Contains(Convert.ToInt64(member.GetRawConstantValue())))
                .Select(member => $"{field} has no entry for {keyType.Name}.{member.Name}, which {method} indexes it with"));
        }

        // Keeps a walk that finds nothing from passing.
        Assert.True(sites.Count > 10, "no index of a table is read");
        // Distinct drops messages that repeat when the same field is indexed with the same member
        // more than once.
        Assert.False(faults.Count > 0, string.Join(Environment.NewLine, faults.Distinct()));
    }
}
