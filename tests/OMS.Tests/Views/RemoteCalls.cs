using System.Reflection.Emit;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using System.Reflection.PortableExecutable;

namespace OMS.Tests.Views;

/// <summary>
/// Reads an assembly's IL to tell whether a method of a class reaches a call into another assembly (a server call of
/// OMS.Remote, part 023): directly, or through a method of the class or of its base classes in that assembly that it calls
/// or hands on as a delegate (a call is matched by name across the class chain, so an override counts), through its
/// async state machine and its lambdas, however deep; and lists those bodies and the calls in them. Loading the view
/// models needs WPF, so the IL is read instead (of OMS.dll, or of the assembly named).
/// </summary>
internal sealed class RemoteCalls : IDisposable
{
    private readonly PEReader _pe;

    public RemoteCalls(string assembly = "OMS.dll")
    {
        _pe = new PEReader(File.OpenRead(Path.Combine(AppContext.BaseDirectory, assembly)));
        Reader = _pe.GetMetadataReader();
    }

    public MetadataReader Reader { get; }

    public void Dispose() => _pe.Dispose();

    /// <summary>Whether a method of that name, on the class or a base class of it, reaches a call into an assembly the test accepts.</summary>
    public bool Reaches(TypeDefinitionHandle type, string method, Func<string, bool> assembly) =>
        Reaches(type, method, (calledAssembly, _) => calledAssembly.Length > 0 && assembly(calledAssembly));

    /// <summary>Whether a method of that name reaches a call the test accepts, by the called method's assembly ("" for one of the assembly read) and name.</summary>
    public bool Reaches(TypeDefinitionHandle type, string method, Func<string, string, bool> call) =>
        Bodies(type, method).Any(body => Calls(body).Any(callee => call(callee.Assembly, callee.Name)));

    /// <summary>
    /// The bodies a method of that name runs: its own and its state machine's on the class chain, and those of the methods
    /// of the class, lambdas and state machines it calls or hands on, however deep (each once).
    /// </summary>
    public IEnumerable<MethodDefinitionHandle> Bodies(TypeDefinitionHandle type, string method)
    {
        var (seen, chain) = (new HashSet<MethodDefinitionHandle>(), ClassChain(type).ToHashSet());
        var next = new Stack<MethodDefinitionHandle>(Named(type, method).Reverse());
        while (next.TryPop(out var body))
        {
            if (!seen.Add(body) || Reader.GetMethodDefinition(body).RelativeVirtualAddress == 0)
            {
                continue;
            }

            yield return body;
            foreach (var (_, name, handle, parent) in Calls(body).Reverse())
            {
                if (parent.Kind != HandleKind.TypeDefinition || !Outer((TypeDefinitionHandle)parent).Any(chain.Contains))
                {
                    continue;
                }

                // A compiler-made method (a lambda, a display class's) is followed as it is; another by name on the chain.
                var targets = handle.Kind == HandleKind.MethodDefinition && (name.StartsWith('<') || parent != (EntityHandle)type && !chain.Contains((TypeDefinitionHandle)parent))
                    ? [(MethodDefinitionHandle)handle] : Named(type, name);
                foreach (var target in targets.Reverse())
                {
                    next.Push(target);
                }
            }
        }
    }

    /// <summary>A method's instructions, from its IL.</summary>
    public IEnumerable<(OpCode Code, int Token, int End)> Instructions(MethodDefinitionHandle method) => OMS.Tests.Program.ContainerChainTests.Instructions(IL(method));

    /// <summary>A method's IL.</summary>
    public byte[] IL(MethodDefinitionHandle method) => _pe.GetMethodBody(Reader.GetMethodDefinition(method).RelativeVirtualAddress).GetILBytes()!;

    /// <summary>
    /// The methods a body calls or hands on as delegates, in order: the called method's assembly ("" for one of the
    /// assembly read), name, handle (a generic method's own) and type.
    /// </summary>
    public IEnumerable<(string Assembly, string Name, EntityHandle Method, EntityHandle Parent)> Calls(MethodDefinitionHandle body) =>
        Instructions(body).Where(i => i.Code.FlowControl == FlowControl.Call || i.Code == OpCodes.Ldftn || i.Code == OpCodes.Ldvirtftn)
            .Select(i => Callee(i.Token));

    /// <summary>The method a call's token names: its assembly ("" for one of the assembly read), name, handle (a generic method's own) and type.</summary>
    public (string Assembly, string Name, EntityHandle Method, EntityHandle Parent) Callee(int token)
    {
        var handle = MetadataTokens.EntityHandle(token);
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
        return (parent.Kind == HandleKind.TypeReference ? AssemblyOf(parent) : "", name, handle, parent);
    }

    /// <summary>The class and its base classes that the assembly read itself defines.</summary>
    public IEnumerable<TypeDefinitionHandle> ClassChain(TypeDefinitionHandle type) => ClassChain(Reader, type);

    /// <summary>The class and its base classes that the reader's assembly defines.</summary>
    internal static IEnumerable<TypeDefinitionHandle> ClassChain(MetadataReader reader, TypeDefinitionHandle type)
    {
        for (EntityHandle next = type; next.Kind == HandleKind.TypeDefinition && !next.IsNil;)
        {
            yield return (TypeDefinitionHandle)next;
            next = Underlying(reader, reader.GetTypeDefinition((TypeDefinitionHandle)next).BaseType);
        }
    }

    /// <summary>The name of the assembly a type reference points into, or "" for a type of the assembly read.</summary>
    public string AssemblyOf(EntityHandle type)
    {
        type = Underlying(type);
        while (type.Kind == HandleKind.TypeReference)
        {
            var scope = Reader.GetTypeReference((TypeReferenceHandle)type).ResolutionScope;
            if (scope.Kind == HandleKind.AssemblyReference)
            {
                return Reader.GetString(Reader.GetAssemblyReference((AssemblyReferenceHandle)scope).Name);
            }

            type = scope;
        }

        return "";
    }

    /// <summary>A generic type instance's type (GenericTypeInstance, then class or value type, then the type itself).</summary>
    private EntityHandle Underlying(EntityHandle type) => Underlying(Reader, type);

    internal static EntityHandle Underlying(MetadataReader reader, EntityHandle type)
    {
        if (type.Kind != HandleKind.TypeSpecification)
        {
            return type;
        }

        var blob = reader.GetBlobReader(reader.GetTypeSpecification((TypeSpecificationHandle)type).Signature);
        return blob.ReadSignatureTypeCode() == SignatureTypeCode.GenericTypeInstance && blob.ReadSignatureTypeCode() != 0 ? blob.ReadTypeHandle() : type;
    }

    /// <summary>The methods of that name on the class chain, with the async state machines that hold their bodies.</summary>
    private IEnumerable<MethodDefinitionHandle> Named(TypeDefinitionHandle own, string name) => Named(Reader, own, name);

    internal static IEnumerable<MethodDefinitionHandle> Named(MetadataReader reader, TypeDefinitionHandle own, string name) =>
        ClassChain(reader, own).Select(reader.GetTypeDefinition).SelectMany(type => type.GetMethods()
            .Where(method => reader.GetString(reader.GetMethodDefinition(method).Name) == name)
            .Concat(type.GetNestedTypes().Select(reader.GetTypeDefinition)
                .Where(nested => reader.GetString(nested.Name).StartsWith($"<{name}>d__"))
                .SelectMany(nested => nested.GetMethods())));

    /// <summary>The type and the types it is nested in.</summary>
    private IEnumerable<TypeDefinitionHandle> Outer(TypeDefinitionHandle type)
    {
        for (var next = type; !next.IsNil; next = Reader.GetTypeDefinition(next).GetDeclaringType())
        {
            yield return next;
        }
    }
}
