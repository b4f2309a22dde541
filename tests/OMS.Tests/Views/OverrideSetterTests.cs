using System.Reflection;
using System.Reflection.Emit;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using Xunit;

namespace OMS.Tests.Views;

/// <summary>
/// An overriding property reads what its setter writes: where its getter reads a field of its class chain that the
/// setter reached through it (its own, or the base's where it declares none; with the base setter it runs) never
/// writes, a value that code sets on such a line (a set_ call whose receiver is typed as the overriding class or one
/// below it) is not the value read, as the blank invoice line that AddNewEmptyItem marked was not blank. Read from the
/// built assemblies' metadata and IL.
/// </summary>
public class OverrideSetterTests
{
    [Fact]
    public void An_overriding_property_reads_what_a_set_through_it_writes()
    {
        using var context = ViewJoinTests.MetadataContext();
        var assemblies = EnumAliasTests.Assemblies().Select(Path.GetFileName).ToList();
        var readers = assemblies.ToDictionary(assembly => assembly!, assembly => new MethodCalls(assembly!));
        var types = assemblies.SelectMany(assembly => ViewBindings.OmsTypes(context, assembly!)).ToList();
        var byName = types.ToLookup(type => type.Name);

        // The fields a method's body loads (or, for a setter, stores or hands by reference, and those of the base setter it calls).
        HashSet<string> Fields(MethodInfo method, bool stores)
        {
            var calls = readers[Path.GetFileName(method.DeclaringType!.Assembly.Location)];
            var fields = new HashSet<string>();
            foreach (var (code, token, _) in calls.Instructions(MetadataTokens.MethodDefinitionHandle(method.MetadataToken)))
            {
                if (stores ? code == OpCodes.Stfld || code == OpCodes.Ldflda : code == OpCodes.Ldfld)
                {
                    fields.Add(calls.FieldName(token));
                }
                else if (stores && code == OpCodes.Call && calls.Callee(token).Name == method.Name
                    && ViewBindings.Try(() => method.DeclaringType.BaseType) is { } baseType && Setter(baseType, method.Name[4..]) is { } baseSetter)
                {
                    fields.UnionWith(Fields(baseSetter, true));
                }
            }

            return fields;
        }

        var faults = new List<string>();
        var overrides = new List<(Type Type, string Property, HashSet<string> Unwritten)>();
        var judged = 0;
        foreach (var type in types)
        {
            foreach (var property in ViewBindings.Try(() => type.GetProperties(BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)) ?? [])
            {
                if (property.GetMethod is not { IsVirtual: true } getter || getter.Attributes.HasFlag(MethodAttributes.NewSlot) || Setter(type, property.Name) is not { } setter)
                {
                    continue;
                }

                judged++;
                var chain = ViewBindings.Chain(type).Select(ViewBindings.Definition).ToHashSet();
                var unwritten = Fields(getter, false).Where(field => chain.Contains(field[..field.IndexOf("::")])).Except(Fields(setter, true)).ToHashSet();
                if (unwritten.Count > 0)
                {
                    overrides.Add((type, property.Name, unwritten));
                }
            }
        }

        var names = overrides.Select(o => "set_" + o.Property).ToHashSet();
        foreach (var (assembly, calls) in readers)
        {
            foreach (var type in calls.Reader.TypeDefinitions)
            {
                foreach (var method in calls.Reader.GetTypeDefinition(type).GetMethods())
                {
                    var signature = calls.Signature(method);
                    var arguments = (signature.Header.IsInstance ? [calls.Reader.GetString(calls.Reader.GetTypeDefinition(type).Name)] : Array.Empty<string>()).Concat(signature.ParameterTypes);
                    foreach (var (code, token, popped) in calls.Walk(method, (code, token, popped) => Typed(calls, code, token, popped), arguments))
                    {
                        if (code.FlowControl == FlowControl.Call && code != OpCodes.Newobj && calls.Callee(token).Name is var name && names.Contains(name)
                            && popped.FirstOrDefault() is string receiver)
                        {
                            faults.AddRange(overrides.Where(o => "set_" + o.Property == name && byName[receiver.Split('<')[0]].Any(t => ViewBindings.Chain(t).Contains(o.Type)))
                                .Select(o => $"{o.Type.Name}.{o.Property}: {calls.FullName(type)}.{calls.Name(method)} sets it on a {receiver}, but its getter reads {string.Join(", ", o.Unwritten)}, which no setter through it writes"));
                        }
                    }
                }
            }
        }

        foreach (var calls in readers.Values)
        {
            calls.Dispose();
        }

        Assert.True(judged > 0, "no overriding property was judged");
        Assert.False(faults.Count > 0, string.Join(Environment.NewLine, faults.Distinct()));
    }

    /// <summary>The setter a property of that name takes on the type: its own, or the nearest base's.</summary>
    private static MethodInfo? Setter(Type type, string property) => ViewBindings.Chain(type)
        .Select(own => ViewBindings.Try(() => own.GetProperty(property, BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)?.SetMethod))
        .FirstOrDefault(setter => setter != null);

    /// <summary>The type (its short name) of the value an instruction pushes, where the IL shows it.</summary>
    private static object? Typed(MethodCalls calls, OpCode code, int token, List<object?> popped)
    {
        if (code == OpCodes.Dup)
        {
            return popped[0];
        }

        if (code == OpCodes.Ldfld || code == OpCodes.Ldsfld)
        {
            var field = MetadataTokens.EntityHandle(token);
            return field.Kind == HandleKind.FieldDefinition ? calls.Reader.GetFieldDefinition((FieldDefinitionHandle)field).DecodeSignature(MethodCalls.ShortNames.Instance, null)
                : field.Kind == HandleKind.MemberReference ? calls.Reader.GetMemberReference((MemberReferenceHandle)field).DecodeFieldSignature(MethodCalls.ShortNames.Instance, null) : null;
        }

        if (code == OpCodes.Castclass || code == OpCodes.Isinst)
        {
            return calls.FullName(MetadataTokens.EntityHandle(token)).Split('.', '+')[^1];
        }

        if (code.FlowControl != FlowControl.Call || code == OpCodes.Calli)
        {
            return null;
        }

        var callee = calls.Callee(token);
        if (code == OpCodes.Newobj)
        {
            return calls.FullName(callee.Parent).Split('.', '+')[^1];
        }

        // A generic method's or class's own type (Resolve<T>(), List<T>'s indexer) as its one type argument.
        var returned = calls.Signature(callee.Method).ReturnType;
        var declared = calls.DeclaredType(token);
        return returned != "" ? returned : calls.TypeArguments(token) is [var argument] ? argument
            : declared.IndexOf('<') is > 0 and var open && !declared[open..].Contains(',') ? declared[(open + 1)..^1] : null;
    }
}
