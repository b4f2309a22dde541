using System.Collections.Immutable;
using System.Reflection.Emit;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using System.Reflection.PortableExecutable;
using System.Text.RegularExpressions;

namespace OMS.Tests.Views;

/// <summary>
/// Reads an assembly's IL (of OMS.dll, or of the assembly named), since loading the view models needs WPF: the bodies a
/// method of a class runs (its own and its async state machine's, and those of the methods of its class chain, lambdas
/// and state machines it calls or hands on as delegates, however deep; a call is matched by name across the class chain,
/// so an override counts), the calls in them, as the declaring type's full name and the method's name, and what they
/// read; and the methods that a command's getter hands to the command.
/// </summary>
internal sealed class MethodCalls : IDisposable
{
    /// <summary>The type under which Reached records the types of the values read.</summary>
    private const string Value = "<value>";

    /// <summary>The type under which Reached records the methods an expression names (ldtoken, a generic class's own too) and the strings it loads.</summary>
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
    public HashSet<(string Type, string Name)> Reached(TypeDefinitionHandle own, string method) =>
        Facts(Bodies(own, method)).Where(call => call.Type != Value).ToHashSet();

    /// <summary>The calls a method reaches (a lambda or another method handed as a delegate included).</summary>
    public HashSet<(string Type, string Name)> Reached(TypeDefinitionHandle own, MethodDefinitionHandle method) =>
        Facts(Bodies(own, [method])).Where(call => call.Type != Value).ToHashSet();

    /// <summary>
    /// The types of the values that the methods of that name on the class chain read, however deep: what each method they
    /// call returns and each field they load holds (a generic type by its definition, its type arguments too).
    /// </summary>
    public HashSet<string> Read(TypeDefinitionHandle own, string method) =>
        Facts(Bodies(own, method)).Where(call => call.Type == Value).Select(call => call.Name).ToHashSet();

    /// <summary>
    /// Whether the methods of that name on the class chain raise the property's change: they name it (an expression of its
    /// getter, or its name, as SetProperty's caller name is), or, as its own setter, raise every property
    /// (RaisePropertyChanged(null), RaisePropertiesChanged()).
    /// </summary>
    public bool Raises(TypeDefinitionHandle own, string method, string property) =>
        Reached(own, method) is var reached && (reached.Contains((Token, "get_" + property)) || reached.Contains((Token, property)))
        || method == "set_" + property && Named(own, method).Select(body => Instructions(body).ToList()).Any(body => body.Zip(body.Skip(1))
            .Any(pair => pair.Second.Code.FlowControl == FlowControl.Call && Callee(pair.Second.Token) is var callee
                && (callee.Name == "RaisePropertyChanged" && pair.First.Code == OpCodes.Ldnull
                    || callee.Name == "RaisePropertiesChanged" && Signature(callee.Method).ParameterTypes.Length == 0)));

    /// <summary>Whether a method of that name reaches a call the test accepts, by the called method's assembly ("" for one of the assembly read) and name.</summary>
    public bool Reaches(TypeDefinitionHandle type, string method, Func<string, string, bool> call) =>
        Bodies(type, method).Any(body => Calls(body).Any(callee => call(callee.Assembly, callee.Name)));

    /// <summary>The bodies the methods of that name on the class chain run, however deep (each once).</summary>
    public IEnumerable<MethodDefinitionHandle> Bodies(TypeDefinitionHandle type, string method) => Bodies(type, Named(type, method));

    /// <summary>
    /// The bodies the methods run: their own, and those of the methods of the class chain, lambdas and state machines
    /// they call or hand on, however deep (each once).
    /// </summary>
    public IEnumerable<MethodDefinitionHandle> Bodies(TypeDefinitionHandle type, IEnumerable<MethodDefinitionHandle> start)
    {
        var (seen, chain) = (new HashSet<MethodDefinitionHandle>(), ClassChain(type).ToHashSet());
        var next = new Stack<MethodDefinitionHandle>(start.Reverse());
        while (next.TryPop(out var body))
        {
            if (!seen.Add(body) || Reader.GetMethodDefinition(body).RelativeVirtualAddress == 0)
            {
                continue;
            }

            yield return body;
            foreach (var target in Calls(body).Reverse().SelectMany(call => Targets(type, chain, call).Reverse()))
            {
                next.Push(target);
            }
        }
    }

    /// <summary>The methods that Bodies follows a call of a body of the class chain into (none for a call outside it).</summary>
    public IEnumerable<MethodDefinitionHandle> Targets(TypeDefinitionHandle type, HashSet<TypeDefinitionHandle> chain, (string Assembly, string Name, EntityHandle Method, EntityHandle Parent) call)
    {
        if (call.Parent.Kind != HandleKind.TypeDefinition || !Outer((TypeDefinitionHandle)call.Parent).Any(chain.Contains))
        {
            return [];
        }

        // A compiler-made method (a lambda, a display class's) is followed as it is; another by name on the chain.
        return call.Method.Kind == HandleKind.MethodDefinition && (call.Name.StartsWith('<') || call.Parent != (EntityHandle)type && !chain.Contains((TypeDefinitionHandle)call.Parent))
            ? [(MethodDefinitionHandle)call.Method] : Named(type, call.Name);
    }

    /// <summary>
    /// What the bodies do: each call or delegate as its type's full name and its name; each method an expression names
    /// (ldtoken) and each string loaded under Token; the types of the values read (returned or loaded from a field) under Value.
    /// </summary>
    private HashSet<(string Type, string Name)> Facts(IEnumerable<MethodDefinitionHandle> bodies)
    {
        var facts = new HashSet<(string, string)>();
        foreach (var (code, token, _) in bodies.SelectMany(Instructions))
        {
            if (code == OpCodes.Ldstr)
            {
                facts.Add((Token, Reader.GetUserString(MetadataTokens.UserStringHandle(token))));
            }
            else if (code == OpCodes.Ldtoken && MetadataTokens.EntityHandle(token) is { Kind: HandleKind.MethodDefinition or HandleKind.MemberReference })
            {
                // A generic class's own method is named through a reference to it on its instance.
                facts.Add((Token, Callee(token).Name));
            }
            else if (code == OpCodes.Ldfld || code == OpCodes.Ldsfld || code == OpCodes.Ldflda)
            {
                facts.UnionWith(FieldTypes(MetadataTokens.EntityHandle(token)).Select(type => (Value, type)));
            }
            else if (code.FlowControl == FlowControl.Call || code == OpCodes.Ldftn || code == OpCodes.Ldvirtftn)
            {
                facts.UnionWith(ReturnTypes(MetadataTokens.EntityHandle(token)).Select(type => (Value, type)));
                if (Callee(token) is { Parent.IsNil: false } callee)
                {
                    facts.Add((FullName(callee.Parent), callee.Name));
                }
            }
        }

        return facts;
    }

    /// <summary>A method's instructions, from its IL (none for a method without a body).</summary>
    public IEnumerable<(OpCode Code, int Token, int End)> Instructions(MethodDefinitionHandle method) =>
        Reader.GetMethodDefinition(method).RelativeVirtualAddress == 0 ? [] : OMS.Tests.Program.ContainerChainTests.Instructions(IL(method));

    /// <summary>The bytes a field's data (an array initializer's, by ldtoken) holds at its address.</summary>
    public ImmutableArray<byte> Data(FieldDefinitionHandle field, int length) =>
        _pe.GetSectionData(Reader.GetFieldDefinition(field).GetRelativeVirtualAddress()).GetContent(0, length);

    /// <summary>The field a token names, as its declaring type's full name and its name ("Type::_field"), "" for another token.</summary>
    public string FieldName(int token) => MetadataTokens.EntityHandle(token) switch
    {
        { Kind: HandleKind.FieldDefinition } field => FullName(Reader.GetFieldDefinition((FieldDefinitionHandle)field).GetDeclaringType()) + "::" + Reader.GetString(Reader.GetFieldDefinition((FieldDefinitionHandle)field).Name),
        { Kind: HandleKind.MemberReference } member => FullName(Reader.GetMemberReference((MemberReferenceHandle)member).Parent) + "::" + Reader.GetString(Reader.GetMemberReference((MemberReferenceHandle)member).Name),
        _ => "",
    };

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

    /// <summary>The type that declares the method a call's token names, as its signature shows it (a generic instance with its arguments: "TaskAwaiter`1&lt;CarrierDto&gt;").</summary>
    public string DeclaredType(int token)
    {
        var handle = Callee(token).Method;
        var type = handle.Kind == HandleKind.MemberReference ? Reader.GetMemberReference((MemberReferenceHandle)handle).Parent
            : handle.Kind == HandleKind.MethodDefinition ? Reader.GetMethodDefinition((MethodDefinitionHandle)handle).GetDeclaringType() : default;
        return type.Kind switch
        {
            HandleKind.TypeSpecification => Reader.GetTypeSpecification((TypeSpecificationHandle)type).DecodeSignature(ShortNames.Instance, null),
            HandleKind.TypeDefinition or HandleKind.TypeReference => FullName(type),
            _ => "",
        };
    }

    /// <summary>The type arguments of the generic method's instance that a call's token names (one of the calling method's own as "!!0"); none for another.</summary>
    public string[] TypeArguments(int token) => MetadataTokens.EntityHandle(token) is { Kind: HandleKind.MethodSpecification } handle
        ? [.. Reader.GetMethodSpecification((MethodSpecificationHandle)handle).DecodeSignature(new ShortNames("!!"), null)] : [];

    /// <summary>The methods that a getter of the class chain loads as delegates (ldftn), in order: a command's execute, then its can-execute.</summary>
    public List<MethodDefinitionHandle> Delegates(TypeDefinitionHandle own, string getter) =>
        Named(own, getter).SelectMany(method => Instructions(method)
            .Where(i => i.Code == OpCodes.Ldftn || i.Code == OpCodes.Ldvirtftn)
            .Select(i => MetadataTokens.EntityHandle(i.Token))
            .Where(handle => handle.Kind == HandleKind.MethodDefinition)
            .Select(handle => (MethodDefinitionHandle)handle)).ToList();

    /// <summary>The field that a property's getter on the class chain returns as it is (=> _field), if it does.</summary>
    public FieldDefinitionHandle GetterField(TypeDefinitionHandle own, string property)
    {
        foreach (var getter in Named(own, "get_" + property))
        {
            var body = Instructions(getter).ToList();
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

    private HashSet<string> Holders(TypeDefinitionHandle owner, Func<(OpCode Code, int Token, int End), bool> holds) =>
        Holders(owner, method => Instructions(method).Any(holds));

    /// <summary>The methods of the class (as Writers names them) whose bodies (a state machine's, a lambda's too) the test accepts.</summary>
    public HashSet<string> Holders(TypeDefinitionHandle owner, Func<MethodDefinitionHandle, bool> holds)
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
                if (holds(method))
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

    /// <summary>The methods of that name on the class chain, with the async state machines that hold their bodies.</summary>
    public IEnumerable<MethodDefinitionHandle> Named(TypeDefinitionHandle own, string name) =>
        ClassChain(own).Select(Reader.GetTypeDefinition).SelectMany(type => type.GetMethods()
            .Where(method => Name(method) == name)
            .Concat(type.GetNestedTypes().Select(Reader.GetTypeDefinition)
                .Where(nested => Reader.GetString(nested.Name).StartsWith($"<{name}>d__"))
                .SelectMany(nested => nested.GetMethods())));

    /// <summary>The class and its base classes that the assembly read itself defines.</summary>
    public IEnumerable<TypeDefinitionHandle> ClassChain(TypeDefinitionHandle type)
    {
        for (EntityHandle next = type; next.Kind == HandleKind.TypeDefinition && !next.IsNil;)
        {
            yield return (TypeDefinitionHandle)next;
            next = Underlying(Reader.GetTypeDefinition((TypeDefinitionHandle)next).BaseType);
        }
    }

    /// <summary>The type a nested (compiler-made) type sits in.</summary>
    public TypeDefinitionHandle OuterType(TypeDefinitionHandle type) => Outer(type).Last();

    /// <summary>The type and the types it is nested in.</summary>
    private IEnumerable<TypeDefinitionHandle> Outer(TypeDefinitionHandle type)
    {
        for (var next = type; !next.IsNil; next = Reader.GetTypeDefinition(next).GetDeclaringType())
        {
            yield return next;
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

    /// <summary>A generic type instance's type (GenericTypeInstance, then class or value type, then the type itself).</summary>
    internal EntityHandle Underlying(EntityHandle type)
    {
        if (type.Kind != HandleKind.TypeSpecification)
        {
            return type;
        }

        var blob = Reader.GetBlobReader(Reader.GetTypeSpecification((TypeSpecificationHandle)type).Signature);
        return blob.ReadSignatureTypeCode() == SignatureTypeCode.GenericTypeInstance && blob.ReadSignatureTypeCode() != 0 ? blob.ReadTypeHandle() : type;
    }

    /// <summary>A method's signature, its types by name (a class by its name, a generic one's with its arguments: Task`1&lt;NameDto&gt;).</summary>
    public MethodSignature<string> Signature(EntityHandle method) => method.Kind == HandleKind.MethodDefinition
        ? Reader.GetMethodDefinition((MethodDefinitionHandle)method).DecodeSignature(ShortNames.Instance, null)
        : Reader.GetMemberReference((MemberReferenceHandle)method).DecodeMethodSignature(ShortNames.Instance, null);

    /// <summary>
    /// The constant (a string, or an integer as a long; null where it is not a constant) that each call in the body to a
    /// method of one of those names, whose first parameter is of that type, gets as that argument, by the IL's stack.
    /// </summary>
    public IEnumerable<object?> FirstArguments(MethodDefinitionHandle body, string parameterType, params string[] methods)
    {
        foreach (var (code, token, popped) in Walk(body, (code, token, _) => Constant(code, token), []))
        {
            if (code.FlowControl == FlowControl.Call && code != OpCodes.Calli && Callee(token) is var callee && methods.Contains(callee.Name)
                && Signature(callee.Method) is var signature && signature.ParameterTypes.FirstOrDefault() == parameterType)
            {
                foreach (var value in Values(popped[^signature.ParameterTypes.Length]))
                {
                    yield return value;
                }
            }
        }
    }

    /// <summary>The constant an instruction loads: a string, or an integer as a long; null for another instruction.</summary>
    public object? Constant(OpCode code, int token) => code == OpCodes.Ldstr ? Reader.GetUserString(MetadataTokens.UserStringHandle(token))
        : code.Name == "ldc.i4.m1" ? -1L : code.Name is "ldc.i4" or "ldc.i4.s" ? (long)token : code.Name!.StartsWith("ldc.i4.") ? (long)(code.Name[^1] - '0') : null;

    /// <summary>The values that branches joining hold at one place of the stack (cond ? First : Second), as Walk pushes them.</summary>
    public sealed record Either(object? First, object? Second);

    /// <summary>The values a value of Walk's stack stands for: each of an Either's, or the value itself.</summary>
    public static IEnumerable<object?> Values(object? value) => value is Either either ? Values(either.First).Concat(Values(either.Second)) : [value];

    /// <summary>
    /// Follows a body's IL with the values on its stack: yields each instruction with the values it pops (the deepest
    /// first; those the walk does not know as null), then pushes the value that push gives for it, or, where it loads a
    /// local or an argument, the value last stored there (the arguments start as given). A branch target starts from the
    /// stack at the branch (where several branches lead, or the code before it runs on into it, a place whose values
    /// differ holds an Either of them); after a jump, from an empty one where no branch leads.
    /// </summary>
    public IEnumerable<(OpCode Code, int Token, List<object?> Popped)> Walk(MethodDefinitionHandle body, Func<OpCode, int, List<object?>, object?> push,
        IEnumerable<object?> arguments)
    {
        var (stack, states, start, jumped) = (new List<object?>(), new Dictionary<int, List<object?>>(), 0, false);
        var slots = arguments.Select((argument, index) => ($"arg{index}", argument)).ToDictionary();
        foreach (var (code, token, end) in Instructions(body))
        {
            if (jumped || states.ContainsKey(start))
            {
                stack = states.TryGetValue(start, out var state) ? (jumped ? [.. state] : Join(state, stack)) : jumped ? [] : stack;
            }

            var (pops, pushes) = Stack(code, token);
            var taken = Math.Min(pops, stack.Count);
            var popped = Enumerable.Repeat<object?>(null, pops - taken).Concat(stack.GetRange(stack.Count - taken, taken)).ToList();
            stack.RemoveRange(stack.Count - taken, taken);
            var slot = Regex.Match(code.Name!, @"^(ld|st)(loc|arg)\.(\d|s)$");
            var key = slot.Groups[2].Value + (char.IsDigit(code.Name![^1]) ? code.Name[^1] - '0' : token & 0xFF);
            if (slot.Groups[1].Value == "st")
            {
                slots[key] = popped[0];
            }

            yield return (code, token, popped);
            stack.AddRange(Enumerable.Repeat(slot.Success ? slots.GetValueOrDefault(key) : push(code, token, popped), pushes));
            if (code.OperandType is OperandType.InlineBrTarget or OperandType.ShortInlineBrTarget)
            {
                states[end + token] = states.TryGetValue(end + token, out var reached) ? Join(reached, stack) : [.. stack];
            }

            (start, jumped) = (end, code.FlowControl is FlowControl.Branch or FlowControl.Return or FlowControl.Throw);
        }
    }

    /// <summary>Two stacks that branches bring to one place, as one: an Either where their values differ (the first's where their depths do).</summary>
    private static List<object?> Join(List<object?> first, List<object?> second) =>
        first.Count != second.Count ? [.. first] : first.Zip(second, (a, b) => Equals(a, b) ? a : new Either(a, b)).ToList();

    /// <summary>The values an instruction pops and pushes: a call's by its method's signature, another's by its opcode.</summary>
    public (int Pops, int Pushes) Stack(OpCode code, int token)
    {
        if (code.FlowControl != FlowControl.Call || code == OpCodes.Calli)
        {
            return (Count(code.StackBehaviourPop.ToString()), Count(code.StackBehaviourPush.ToString()));
        }

        var signature = Signature(Callee(token).Method);
        return (signature.ParameterTypes.Length + (signature.Header.IsInstance && code != OpCodes.Newobj ? 1 : 0), code == OpCodes.Newobj || signature.ReturnType != "Void" ? 1 : 0);
    }

    /// <summary>The values an opcode pops or pushes, by the name of its stack behaviour (Popi_popi pops two).</summary>
    private static int Count(string behaviour) => behaviour is "Pop0" or "Push0" or "Varpop" or "Varpush" ? 0 : behaviour.Split('_').Length;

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
        public string[] GetGenericInstantiation(string[] genericType, ImmutableArray<string[]> typeArguments) => [.. genericType, .. typeArguments.SelectMany(a => a)];
        public string[] GetGenericMethodParameter(object? context, int index) => [];
        public string[] GetGenericTypeParameter(object? context, int index) => [];
        public string[] GetFunctionPointerType(MethodSignature<string[]> signature) => [];
        public string[] GetModifiedType(string[] modifier, string[] unmodifiedType, bool isRequired) => unmodifiedType;
    }

    /// <summary>Names the types of a signature: a class by its name (a generic one's with its arguments), a primitive by its code.</summary>
    internal sealed class ShortNames(string? parameter = null) : ISignatureTypeProvider<string, object?>
    {
        public static readonly ShortNames Instance = new();

        public string GetPrimitiveType(PrimitiveTypeCode typeCode) => typeCode.ToString();
        public string GetTypeFromDefinition(MetadataReader reader, TypeDefinitionHandle handle, byte rawTypeKind) => reader.GetString(reader.GetTypeDefinition(handle).Name);
        public string GetTypeFromReference(MetadataReader reader, TypeReferenceHandle handle, byte rawTypeKind) => reader.GetString(reader.GetTypeReference(handle).Name);
        public string GetTypeFromSpecification(MetadataReader reader, object? genericContext, TypeSpecificationHandle handle, byte rawTypeKind) => "";
        public string GetSZArrayType(string elementType) => elementType + "[]";
        public string GetArrayType(string elementType, ArrayShape shape) => elementType + "[]";
        public string GetByReferenceType(string elementType) => elementType + "&";
        public string GetPointerType(string elementType) => elementType + "*";
        public string GetPinnedType(string elementType) => elementType;
        public string GetModifiedType(string modifier, string unmodifiedType, bool isRequired) => unmodifiedType;
        public string GetGenericInstantiation(string genericType, ImmutableArray<string> typeArguments) => $"{genericType}<{string.Join(",", typeArguments)}>";
        public string GetGenericMethodParameter(object? genericContext, int index) => parameter == null ? "" : parameter + index;
        public string GetGenericTypeParameter(object? genericContext, int index) => "";
        public string GetFunctionPointerType(MethodSignature<string> signature) => "";
    }
}
