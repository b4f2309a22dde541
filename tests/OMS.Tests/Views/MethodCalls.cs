using System.Reflection.Emit;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using System.Reflection.PortableExecutable;

namespace OMS.Tests.Views;

/// <summary>
/// The calls a method of a class of OMS.dll makes, as the declaring type's full name and the method's name: directly, or
/// through a method of the class chain it calls or hands on as a delegate (matched by name, so an override counts), its
/// async state machine and its lambdas, however deep, as RemoteCalls follows them; and the methods that a command's
/// getter hands to the command. Read from the IL, since loading the view models needs WPF.
/// </summary>
internal sealed class MethodCalls : IDisposable
{
    /// <summary>The type under which Walk records the types of the values read.</summary>
    private const string Value = "<value>";

    /// <summary>The type under which Walk records the methods an expression names (ldtoken) and the strings it loads.</summary>
    public const string Token = "<token>";

    private readonly PEReader _pe;

    public MethodCalls(string assembly = "OMS.dll")
    {
        _pe = new PEReader(File.OpenRead(Path.Combine(AppContext.BaseDirectory, assembly)));
        Reader = _pe.GetMetadataReader();
    }

    public MetadataReader Reader { get; }

    public void Dispose() => _pe.Dispose();

    /// <summary>The type of that full name that the assembly defines.</summary>
    public TypeDefinitionHandle Type(string fullName) => Reader.TypeDefinitions.First(type => FullName(type) == fullName);

    /// <summary>The calls that the methods of that name on the class chain reach.</summary>
    public HashSet<(string Type, string Name)> Reached(TypeDefinitionHandle own, string method)
    {
        var calls = new HashSet<(string, string)>();
        var seen = new HashSet<MethodDefinitionHandle>();
        foreach (var handle in Named(own, method))
        {
            Walk(own, handle, calls, seen);
        }

        calls.RemoveWhere(call => call.Item1 == Value);
        return calls;
    }

    /// <summary>The calls a method reaches (a lambda or another method handed as a delegate included).</summary>
    public HashSet<(string Type, string Name)> Reached(TypeDefinitionHandle own, MethodDefinitionHandle method)
    {
        var calls = new HashSet<(string, string)>();
        Walk(own, method, calls, []);
        calls.RemoveWhere(call => call.Item1 == Value);
        return calls;
    }

    /// <summary>
    /// The types of the values that the methods of that name on the class chain read, however deep: what each method they
    /// call returns and each field they load holds (a generic type by its definition, its type arguments too).
    /// </summary>
    public HashSet<string> Read(TypeDefinitionHandle own, string method)
    {
        var calls = new HashSet<(string Type, string Name)>();
        var seen = new HashSet<MethodDefinitionHandle>();
        foreach (var handle in Named(own, method))
        {
            Walk(own, handle, calls, seen);
        }

        return calls.Where(call => call.Type == Value).Select(call => call.Name).ToHashSet();
    }

    /// <summary>The methods that a getter of the class chain loads as delegates (ldftn), in order: a command's execute, then its can-execute.</summary>
    public List<MethodDefinitionHandle> Delegates(TypeDefinitionHandle own, string getter) =>
        Named(own, getter).SelectMany(method => Body(method)
            .Where(i => i.Code == OpCodes.Ldftn || i.Code == OpCodes.Ldvirtftn)
            .Select(i => MetadataTokens.EntityHandle(i.Token))
            .Where(handle => handle.Kind == HandleKind.MethodDefinition)
            .Select(handle => (MethodDefinitionHandle)handle)).ToList();

    /// <summary>The field that a property's getter on the class chain returns as it is (=> _field), if it does.</summary>
    public FieldDefinitionHandle GetterField(TypeDefinitionHandle own, string property)
    {
        foreach (var getter in Named(own, "get_" + property))
        {
            var body = Body(getter).ToList();
            if (body.Count >= 2 && body[^1].Code == OpCodes.Ret && body[^2].Code == OpCodes.Ldfld
                && MetadataTokens.EntityHandle(body[^2].Token) is { Kind: HandleKind.FieldDefinition } field)
            {
                return (FieldDefinitionHandle)field;
            }
        }

        return default;
    }

    /// <summary>
    /// The methods of the field's class that store into it, by the name of the method whose body holds the store (an async
    /// method's state machine and a lambda stand for the method that holds them).
    /// </summary>
    public HashSet<string> Writers(FieldDefinitionHandle field) =>
        Holders(Reader.GetFieldDefinition(field).GetDeclaringType(), i => i.Code == OpCodes.Stfld && MetadataTokens.EntityHandle(i.Token) == (EntityHandle)field);

    /// <summary>The methods of the class (as Writers names them) that call a method of that name of the class chain.</summary>
    public HashSet<string> Callers(TypeDefinitionHandle own, string method)
    {
        var chain = ClassChain(own).ToHashSet();
        return Holders(own, i => i.Code.FlowControl == FlowControl.Call && MetadataTokens.EntityHandle(i.Token) is { Kind: HandleKind.MethodDefinition } called
            && Name((MethodDefinitionHandle)called) == method && chain.Contains(Reader.GetMethodDefinition((MethodDefinitionHandle)called).GetDeclaringType()));
    }

    private HashSet<string> Holders(TypeDefinitionHandle owner, Func<(OpCode Code, int Token, int End), bool> holds)
    {
        var types = new List<TypeDefinitionHandle> { owner };
        for (var index = 0; index < types.Count; index++)
        {
            types.AddRange(Reader.GetTypeDefinition(types[index]).GetNestedTypes());
        }

        var holders = new HashSet<string>();
        foreach (var type in types)
        {
            var nested = System.Text.RegularExpressions.Regex.Match(Reader.GetString(Reader.GetTypeDefinition(type).Name), "^<([^>]+)>d__");
            foreach (var method in Reader.GetTypeDefinition(type).GetMethods())
            {
                if (Body(method).Any(holds))
                {
                    var lambda = System.Text.RegularExpressions.Regex.Match(Name(method), "^<([^>]+)>");
                    holders.Add(nested.Success ? nested.Groups[1].Value : lambda.Success ? lambda.Groups[1].Value : Name(method));
                }
            }
        }

        return holders;
    }

    /// <summary>The type that declares a field, and the field's name.</summary>
    public (TypeDefinitionHandle Type, string Name) Field(FieldDefinitionHandle field) =>
        (Reader.GetFieldDefinition(field).GetDeclaringType(), Reader.GetString(Reader.GetFieldDefinition(field).Name));

    /// <summary>Whether the type itself declares a method of that name.</summary>
    public bool Declares(TypeDefinitionHandle type, string method) =>
        Reader.GetTypeDefinition(type).GetMethods().Any(handle => Name(handle) == method);

    /// <summary>The name of a method.</summary>
    public string Name(MethodDefinitionHandle method) => Reader.GetString(Reader.GetMethodDefinition(method).Name);

    /// <summary>The class and its base classes that the assembly defines.</summary>
    public IEnumerable<TypeDefinitionHandle> ClassChain(TypeDefinitionHandle type) => RemoteCalls.ClassChain(Reader, type);

    /// <summary>A type's full name ("Namespace.Outer+Inner", "Namespace.Generic`1"), for a definition, a reference or a generic instance.</summary>
    public string FullName(EntityHandle type) => TypeName(Reader, Underlying(type));

    private static string TypeName(MetadataReader reader, EntityHandle type)
    {
        string Join(StringHandle space, StringHandle name) =>
            space.IsNil || reader.GetString(space).Length == 0 ? reader.GetString(name) : reader.GetString(space) + "." + reader.GetString(name);

        switch (type.Kind)
        {
            case HandleKind.TypeDefinition:
                var definition = reader.GetTypeDefinition((TypeDefinitionHandle)type);
                var outer = definition.GetDeclaringType();
                return outer.IsNil ? Join(definition.Namespace, definition.Name) : TypeName(reader, outer) + "+" + reader.GetString(definition.Name);
            case HandleKind.TypeReference:
                var reference = reader.GetTypeReference((TypeReferenceHandle)type);
                return reference.ResolutionScope.Kind == HandleKind.TypeReference
                    ? TypeName(reader, reference.ResolutionScope) + "+" + reader.GetString(reference.Name)
                    : Join(reference.Namespace, reference.Name);
            default:
                return "";
        }
    }

    private IEnumerable<(OpCode Code, int Token, int End)> Body(MethodDefinitionHandle method)
    {
        var definition = Reader.GetMethodDefinition(method);
        return definition.RelativeVirtualAddress == 0 ? []
            : OMS.Tests.Program.ContainerChainTests.Instructions(_pe.GetMethodBody(definition.RelativeVirtualAddress).GetILBytes()!).ToList();
    }

    private EntityHandle Underlying(EntityHandle type) => RemoteCalls.Underlying(Reader, type);

    private IEnumerable<MethodDefinitionHandle> Named(TypeDefinitionHandle own, string name) => RemoteCalls.Named(Reader, own, name);

    private void Walk(TypeDefinitionHandle own, MethodDefinitionHandle method, HashSet<(string, string)> calls, HashSet<MethodDefinitionHandle> seen)
    {
        if (!seen.Add(method))
        {
            return;
        }

        var chain = ClassChain(own).ToHashSet();
        foreach (var (code, token, _) in Body(method))
        {
            if (code == OpCodes.Ldtoken && MetadataTokens.EntityHandle(token) is { Kind: HandleKind.MethodDefinition } named)
            {
                calls.Add((Token, Name((MethodDefinitionHandle)named)));
            }

            if (code == OpCodes.Ldstr)
            {
                calls.Add((Token, Reader.GetUserString(MetadataTokens.UserStringHandle(token))));
            }

            if (code == OpCodes.Ldfld || code == OpCodes.Ldsfld || code == OpCodes.Ldflda)
            {
                calls.UnionWith(FieldTypes(MetadataTokens.EntityHandle(token)).Select(type => (Value, type)));
            }

            if (code.FlowControl != FlowControl.Call && code != OpCodes.Ldftn && code != OpCodes.Ldvirtftn)
            {
                continue;
            }

            var handle = MetadataTokens.EntityHandle(token);
            calls.UnionWith(ReturnTypes(handle).Select(type => (Value, type)));
            if (handle.Kind == HandleKind.MethodSpecification)
            {
                handle = Reader.GetMethodSpecification((MethodSpecificationHandle)handle).Method;
            }

            var (name, parent) = handle.Kind switch
            {
                HandleKind.MethodDefinition => (Reader.GetString(Reader.GetMethodDefinition((MethodDefinitionHandle)handle).Name),
                    (EntityHandle)Reader.GetMethodDefinition((MethodDefinitionHandle)handle).GetDeclaringType()),
                HandleKind.MemberReference => (Reader.GetString(Reader.GetMemberReference((MemberReferenceHandle)handle).Name),
                    Underlying(Reader.GetMemberReference((MemberReferenceHandle)handle).Parent)),
                _ => ("", default(EntityHandle)),
            };
            if (parent.IsNil)
            {
                continue;
            }

            calls.Add((FullName(parent), name));
            if (parent.Kind != HandleKind.TypeDefinition || !Outer((TypeDefinitionHandle)parent).Any(chain.Contains))
            {
                continue;
            }

            var targets = handle.Kind == HandleKind.MethodDefinition && (name.StartsWith('<') || parent != (EntityHandle)own && !chain.Contains((TypeDefinitionHandle)parent))
                ? [(MethodDefinitionHandle)handle] : Named(own, name);
            foreach (var target in targets)
            {
                Walk(own, target, calls, seen);
            }
        }
    }

    /// <summary>The type of a field, with its type arguments.</summary>
    private IEnumerable<string> FieldTypes(EntityHandle field) => field.Kind switch
    {
        HandleKind.FieldDefinition => Reader.GetFieldDefinition((FieldDefinitionHandle)field).DecodeSignature(Names.Instance, null),
        HandleKind.MemberReference when Reader.GetMemberReference((MemberReferenceHandle)field).GetKind() == MemberReferenceKind.Field =>
            Reader.GetMemberReference((MemberReferenceHandle)field).DecodeFieldSignature(Names.Instance, null),
        _ => [],
    };

    /// <summary>The type a method returns, with its type arguments.</summary>
    private IEnumerable<string> ReturnTypes(EntityHandle method)
    {
        if (method.Kind == HandleKind.MethodSpecification)
        {
            method = Reader.GetMethodSpecification((MethodSpecificationHandle)method).Method;
        }

        return method.Kind switch
        {
            HandleKind.MethodDefinition => Reader.GetMethodDefinition((MethodDefinitionHandle)method).DecodeSignature(Names.Instance, null).ReturnType,
            HandleKind.MemberReference when Reader.GetMemberReference((MemberReferenceHandle)method).GetKind() == MemberReferenceKind.Method =>
                Reader.GetMemberReference((MemberReferenceHandle)method).DecodeMethodSignature(Names.Instance, null).ReturnType,
            _ => [],
        };
    }

    /// <summary>Reads a signature's types as their full names: a generic instance as its definition and its arguments.</summary>
    private sealed class Names : ISignatureTypeProvider<string[], object?>
    {
        public static readonly Names Instance = new();

        public string[] GetPrimitiveType(PrimitiveTypeCode typeCode) => [];
        public string[] GetTypeFromDefinition(MetadataReader reader, TypeDefinitionHandle handle, byte rawTypeKind) => [TypeName(reader, handle)];
        public string[] GetTypeFromReference(MetadataReader reader, TypeReferenceHandle handle, byte rawTypeKind) => [TypeName(reader, handle)];
        public string[] GetTypeFromSpecification(MetadataReader reader, object? context, TypeSpecificationHandle handle, byte rawTypeKind) => [];
        public string[] GetSZArrayType(string[] elementType) => elementType;
        public string[] GetArrayType(string[] elementType, ArrayShape shape) => elementType;
        public string[] GetByReferenceType(string[] elementType) => elementType;
        public string[] GetPointerType(string[] elementType) => elementType;
        public string[] GetPinnedType(string[] elementType) => elementType;
        public string[] GetGenericInstantiation(string[] genericType, System.Collections.Immutable.ImmutableArray<string[]> typeArguments) => [.. genericType, .. typeArguments.SelectMany(a => a)];
        public string[] GetGenericMethodParameter(object? context, int index) => [];
        public string[] GetGenericTypeParameter(object? context, int index) => [];
        public string[] GetFunctionPointerType(MethodSignature<string[]> signature) => [];
        public string[] GetModifiedType(string[] modifier, string[] unmodifiedType, bool isRequired) => unmodifiedType;
    }

    private IEnumerable<TypeDefinitionHandle> Outer(TypeDefinitionHandle type)
    {
        for (var next = type; !next.IsNil; next = Reader.GetTypeDefinition(next).GetDeclaringType())
        {
            yield return next;
        }
    }
}
