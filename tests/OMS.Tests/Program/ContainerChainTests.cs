using System.Collections.Immutable;
using System.Reflection;
using System.Reflection.Emit;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using System.Reflection.PortableExecutable;
using System.Runtime.InteropServices;
using Xunit;

namespace OMS.Tests.Program;

/// <summary>
/// The program's container as IocContainerProvider.InitIoc(true) builds it (the Register method of every
/// IIocModule; a concrete class that no module registers is built on demand; SimpleInjector verifies every
/// registration on the first resolve), read from the assemblies' metadata, since the view models need WPF to
/// load. From each type the code asks the container for (a Resolve, Initialize or GetInstance&lt;T&gt;() call,
/// as the locators' properties make, or a call of a generic method of the code that hands its type argument on
/// to one) and from each registration, the constructor chain is walked as SimpleInjector walks it: an interface
/// or abstract class needs a registration, a class that is built one public constructor, and nothing hands in a
/// string, number or other value. A module registers each type once. As SimpleInjector refuses a lifestyle
/// mismatch, no singleton's constructor takes a scoped or transient instance (a concrete class that no module
/// registers is transient); a scoped one may take a transient one, which SimpleInjector 5 accepts.
/// </summary>
public class ContainerChainTests
{
    private readonly Dictionary<Type, (Type Build, Lifestyle Lifestyle)> _registered = new(); // service → the class built for it (null for a factory)
    private readonly List<(string Caller, string Callee, ImmutableArray<Type> Arguments)> _calls = new(); // generic calls
    private readonly HashSet<(string Method, int Index)> _resolvers = new(); // the methods that resolve their type argument at Index
    private readonly HashSet<(Type, Lifestyle)> _built = new();
    private readonly HashSet<Type> _building = new();
    private readonly List<string> _faults = new();

    [Fact]
    public void Every_type_the_program_asks_the_container_for_can_be_built()
    {
        var bin = AppContext.BaseDirectory;
        using var context = new MetadataLoadContext(new PathAssemblyResolver(
            Directory.GetFiles(RuntimeEnvironment.GetRuntimeDirectory(), "*.dll").Concat(Directory.GetFiles(bin, "*.dll"))));
        foreach (var (assembly, pe) in ContainerUsers(context, bin))
        {
            Read(pe, new Types(context, assembly));
        }

        // A generic method that hands its type argument on to a method that resolves it resolves it too.
        for (var count = 0; count != _resolvers.Count;)
        {
            count = _resolvers.Count;
            foreach (var (caller, callee, arguments) in _calls)
            {
                for (var i = 0; i < arguments.Length; i++)
                {
                    if (arguments[i] is { IsGenericMethodParameter: true } parameter && caller != null && _resolvers.Contains((callee, i)))
                    {
                        _resolvers.Add((caller, parameter.GenericParameterPosition));
                    }
                }
            }
        }

        var asked = _calls.SelectMany(c => c.Arguments.Where((a, i) => a is { ContainsGenericParameters: false } && _resolvers.Contains((c.Callee, i))));
        foreach (var type in asked.Concat(_registered.Keys.Where(t => t is { IsGenericTypeDefinition: false })).ToList())
        {
            Walk(type, "");
        }

        Assert.True(_faults.Count == 0, string.Join(Environment.NewLine, _faults.Distinct().Order()));
    }

    /// <summary>An assembly's module registrations and generic calls.</summary>
    private void Read(PEReader pe, Types types)
    {
        var reader = pe.GetMetadataReader();
        foreach (var typeHandle in reader.TypeDefinitions)
        {
            var type = reader.GetTypeDefinition(typeHandle);
            var typeName = reader.GetString(type.Name);
            // The body of an async method runs in a nested class, "<Method>d__N", whose type parameters are the method's.
            var machine = typeName.Contains(">d__") && type.GetGenericParameters().Count > 0
                && reader.GetTypeDefinition(type.GetDeclaringType()).GetGenericParameters().Count == 0;
            var module = type.GetInterfaceImplementations()
                .Any(i => types.FromHandle(reader, reader.GetInterfaceImplementation(i).Interface)?.FullName == "MireDex.Common.IoC.IIocModule");
            foreach (var method in type.GetMethods().Select(reader.GetMethodDefinition).Where(m => m.RelativeVirtualAddress != 0))
            {
                var il = pe.GetMethodBody(method.RelativeVirtualAddress).GetILBytes();
                var caller = machine ? types.GetTypeFromDefinition(reader, type.GetDeclaringType(), 0).FullName + "::" + typeName[1..typeName.IndexOf('>')]
                    : method.GetGenericParameters().Count > 0 ? types.GetTypeFromDefinition(reader, typeHandle, 0).FullName + "::" + reader.GetString(method.Name)
                    : null;
                if (module && reader.GetString(method.Name) == "Register")
                {
                    ReadRegistrations(typeName, il, reader, types);
                }

                foreach (var (_, token, _) in Instructions(il).Where(i => i.Code == OpCodes.Call || i.Code == OpCodes.Callvirt))
                {
                    if (MetadataTokens.EntityHandle(token) is { Kind: HandleKind.MethodSpecification } handle)
                    {
                        var spec = reader.GetMethodSpecification((MethodSpecificationHandle)handle);
                        var (name, owner, signature) = Method(reader, spec.Method, types);
                        var arguments = spec.DecodeSignature(types, machine);
                        if (name is "Resolve" or "Initialize" or "GetInstance" && arguments.Length == 1 && signature.ParameterTypes.IsEmpty)
                        {
                            _resolvers.Add((owner + "::" + name, 0));
                        }

                        _calls.Add((caller, owner + "::" + name, arguments));
                    }
                }
            }
        }
    }

    /// <summary>Walks the constructor chain of the type resolved and returns its lifestyle.</summary>
    private Lifestyle Walk(Type type, string chain)
    {
        chain += (chain.Length == 0 ? "" : " → ") + Name(type);
        if (type.FullName == "SimpleInjector.Container")
        {
            return Lifestyle.Singleton; // SimpleInjector hands in itself
        }

        var (build, lifestyle) = (type, Lifestyle.Transient);
        if (_registered.TryGetValue(type, out var registered)
            || type.IsConstructedGenericType && _registered.TryGetValue(type.GetGenericTypeDefinition(), out registered))
        {
            (build, lifestyle) = registered.Build is { IsGenericTypeDefinition: true } ? (registered.Build.MakeGenericType(type.GenericTypeArguments), registered.Lifestyle) : registered;
        }
        else if (type.IsInterface || type.IsAbstract)
        {
            _faults.Add(chain + ": no module registers it");
            return Lifestyle.Singleton;
        }

        if (build != null && _building.Contains(build))
        {
            _faults.Add(chain + ": its constructor asks for it again");
        }

        if (build == null || !_built.Add((build, lifestyle)))
        {
            return lifestyle;
        }

        var constructors = build.GetConstructors();
        if (constructors.Length != 1)
        {
            _faults.Add($"{chain}: {Name(build)} has {constructors.Length} public constructors");
            return lifestyle;
        }

        _building.Add(build);
        foreach (var parameter in constructors[0].GetParameters())
        {
            if (parameter.ParameterType.IsValueType || parameter.ParameterType.FullName == "System.String")
            {
                _faults.Add($"{chain}: nothing hands in its {Name(parameter.ParameterType)} {parameter.Name}");
            }
            else if (Walk(parameter.ParameterType, chain) is var dependency && lifestyle == Lifestyle.Singleton && dependency != lifestyle)
            {
                _faults.Add($"{chain}: the singleton {Name(build)} takes the {dependency.ToString().ToLowerInvariant()} {Name(parameter.ParameterType)}");
            }
        }

        _building.Remove(build);
        return lifestyle;
    }

    /// <summary>
    /// The Register* calls of a module's Register method: a generic one (Register&lt;TService, TImplementation&gt;(),
    /// Register&lt;T&gt;(Func&lt;T&gt;) ...) by its type arguments, Register(typeof(...)) by the types loaded before it;
    /// its lifestyle by RegisterSingleton or the Lifestyle field handed in, else transient.
    /// </summary>
    private void ReadRegistrations(string module, byte[] il, MetadataReader reader, Types types)
    {
        var typeofs = new List<Type>();
        var lifestyle = Lifestyle.Transient;
        foreach (var (code, token, _) in Instructions(il))
        {
            if (code == OpCodes.Ldtoken)
            {
                typeofs.Add(types.FromHandle(reader, MetadataTokens.EntityHandle(token)));
            }

            if (code == OpCodes.Ldsfld && MetadataTokens.EntityHandle(token) is { Kind: HandleKind.MemberReference } field
                && reader.GetMemberReference((MemberReferenceHandle)field) is var reference
                && types.FromHandle(reader, reference.Parent)?.FullName == "SimpleInjector.Lifestyle")
            {
                lifestyle = Enum.Parse<Lifestyle>(reader.GetString(reference.Name));
            }

            if (code != OpCodes.Call && code != OpCodes.Callvirt)
            {
                continue;
            }

            var handle = MetadataTokens.EntityHandle(token);
            var generic = handle.Kind == HandleKind.MethodSpecification;
            var spec = generic ? reader.GetMethodSpecification((MethodSpecificationHandle)handle) : default;
            var (name, owner, signature) = Method(reader, generic ? spec.Method : handle, types);
            if (owner == "SimpleInjector.Container" && name.StartsWith("Register"))
            {
                var registration = generic ? spec.DecodeSignature(types, null).ToList() : typeofs;
                var factory = signature.ParameterTypes.Any(p => p?.FullName == "System.Func`1");
                if (!_registered.TryAdd(registration[0], (factory ? null : registration[^1], name == "RegisterSingleton" ? Lifestyle.Singleton : lifestyle)))
                {
                    _faults.Add($"{Name(registration[0])} is registered twice (again in {module})");
                }

                typeofs = new List<Type>();
                lifestyle = Lifestyle.Transient;
            }
        }
    }

    private static readonly Dictionary<short, OpCode> OpCodesByValue = typeof(OpCodes).GetFields()
        .Select(f => (OpCode)f.GetValue(null)).DistinctBy(c => c.Value).ToDictionary(c => c.Value);

    /// <summary>
    /// The instructions of an IL body, each with its 1- or 4-byte operand (a token where it names one, a branch's
    /// distance) and the offset where the next instruction starts.
    /// </summary>
    internal static IEnumerable<(OpCode Code, int Token, int End)> Instructions(byte[] il)
    {
        for (var i = 0; i < il.Length;)
        {
            var code = OpCodesByValue[il[i] == 0xFE ? unchecked((short)(0xFE00 | il[i + 1])) : il[i]];
            i += code.Size;
            var size = code.OperandType switch
            {
                OperandType.InlineNone => 0,
                OperandType.ShortInlineBrTarget or OperandType.ShortInlineI or OperandType.ShortInlineVar => 1,
                OperandType.InlineVar => 2,
                OperandType.InlineI8 or OperandType.InlineR => 8,
                OperandType.InlineSwitch => 4 + 4 * BitConverter.ToInt32(il, i),
                _ => 4,
            };
            yield return (code, size == 4 ? BitConverter.ToInt32(il, i) : size == 1 ? (sbyte)il[i] : 0, i + size);
            i += size;
        }
    }

    /// <summary>A called method's name, the full name of its type (a generic type's definition) and its signature.</summary>
    private static (string Name, string Owner, MethodSignature<Type> Signature) Method(MetadataReader reader, EntityHandle handle, Types types)
    {
        if (handle.Kind == HandleKind.MethodDefinition)
        {
            var definition = reader.GetMethodDefinition((MethodDefinitionHandle)handle);
            return (reader.GetString(definition.Name), types.FromHandle(reader, definition.GetDeclaringType())?.FullName,
                definition.DecodeSignature(types, null));
        }

        var reference = reader.GetMemberReference((MemberReferenceHandle)handle);
        var owner = types.FromHandle(reader, reference.Parent);
        return (reader.GetString(reference.Name), (owner is { IsConstructedGenericType: true } ? owner.GetGenericTypeDefinition() : owner)?.FullName,
            reference.DecodeMethodSignature(types, null));
    }

    /// <summary>The assemblies built on the program's container: those that reference MireDex.Common or OMS.ViewModels.Core.</summary>
    private static IEnumerable<(Assembly Assembly, PEReader PE)> ContainerUsers(MetadataLoadContext context, string bin)
    {
        foreach (var path in Directory.GetFiles(bin, "*.dll").Where(p => Path.GetFileName(p) != "OMS.Tests.dll"))
        {
            var pe = new PEReader(ImmutableArray.Create(File.ReadAllBytes(path)));
            var reader = pe.HasMetadata ? pe.GetMetadataReader() : null;
            if (reader is { IsAssembly: true } && reader.AssemblyReferences
                    .Any(r => reader.GetString(reader.GetAssemblyReference(r).Name) is "MireDex.Common" or "OMS.ViewModels.Core"))
            {
                yield return (context.LoadFromAssemblyName(reader.GetString(reader.GetAssemblyDefinition().Name)), pe);
            }
        }
    }

    /// <summary>SimpleInjector's lifestyles.</summary>
    private enum Lifestyle { Transient, Scoped, Singleton }

    private static string Name(Type type) => type.IsConstructedGenericType
        ? $"{type.Name[..type.Name.IndexOf('`')]}<{string.Join(", ", type.GenericTypeArguments.Select(Name))}>"
        : type.Name;

    /// <summary>
    /// The types that metadata handles name, from the load context. A generic method parameter (or, in an async
    /// method's class, a type parameter) comes back as Type.MakeGenericMethodParameter's stand-in; another generic
    /// type parameter, and a type of an assembly that is not here (WPF's), as null.
    /// </summary>
    private sealed class Types(MetadataLoadContext context, Assembly assembly) : ISignatureTypeProvider<Type, object>
    {
        public Type FromHandle(MetadataReader reader, EntityHandle handle) => handle.Kind switch
        {
            HandleKind.TypeDefinition => GetTypeFromDefinition(reader, (TypeDefinitionHandle)handle, 0),
            HandleKind.TypeReference => GetTypeFromReference(reader, (TypeReferenceHandle)handle, 0),
            HandleKind.TypeSpecification => GetTypeFromSpecification(reader, null, (TypeSpecificationHandle)handle, 0),
            _ => null,
        };

        public Type GetTypeFromDefinition(MetadataReader reader, TypeDefinitionHandle handle, byte rawTypeKind)
        {
            var definition = reader.GetTypeDefinition(handle);
            var name = reader.GetString(definition.Name);
            return definition.IsNested
                ? GetTypeFromDefinition(reader, definition.GetDeclaringType(), 0).GetNestedType(name, BindingFlags.Public | BindingFlags.NonPublic)
                : assembly.GetType(Join(reader.GetString(definition.Namespace), name), true);
        }

        public Type GetTypeFromReference(MetadataReader reader, TypeReferenceHandle handle, byte rawTypeKind)
        {
            var reference = reader.GetTypeReference(handle);
            var name = reader.GetString(reference.Name);
            try
            {
                return reference.ResolutionScope.Kind switch
                {
                    HandleKind.TypeReference => GetTypeFromReference(reader, (TypeReferenceHandle)reference.ResolutionScope, 0)
                        ?.GetNestedType(name, BindingFlags.Public | BindingFlags.NonPublic),
                    HandleKind.AssemblyReference => context.LoadFromAssemblyName(reader.GetAssemblyReference((AssemblyReferenceHandle)reference.ResolutionScope)
                        .GetAssemblyName()).GetType(Join(reader.GetString(reference.Namespace), name)),
                    _ => assembly.GetType(Join(reader.GetString(reference.Namespace), name)),
                };
            }
            catch (FileNotFoundException)
            {
                return null;
            }
        }

        public Type GetTypeFromSpecification(MetadataReader reader, object genericContext, TypeSpecificationHandle handle, byte rawTypeKind) =>
            reader.GetTypeSpecification(handle).DecodeSignature(this, genericContext);

        public Type GetGenericInstantiation(Type genericType, ImmutableArray<Type> typeArguments) =>
            genericType == null || typeArguments.Any(t => t is null or { IsGenericMethodParameter: true }) ? genericType : genericType.MakeGenericType(typeArguments.ToArray());

        public Type GetGenericMethodParameter(object genericContext, int index) => Type.MakeGenericMethodParameter(index);
        public Type GetGenericTypeParameter(object genericContext, int index) => genericContext is true ? Type.MakeGenericMethodParameter(index) : null;
        public Type GetPrimitiveType(PrimitiveTypeCode typeCode) => context.CoreAssembly.GetType("System." + typeCode, true);
        public Type GetSZArrayType(Type elementType) => elementType?.MakeArrayType();
        public Type GetArrayType(Type elementType, ArrayShape shape) => elementType?.MakeArrayType(shape.Rank);
        public Type GetByReferenceType(Type elementType) => elementType?.MakeByRefType();
        public Type GetPointerType(Type elementType) => elementType?.MakePointerType();
        public Type GetPinnedType(Type elementType) => elementType;
        public Type GetModifiedType(Type modifier, Type unmodifiedType, bool isRequired) => unmodifiedType;
        public Type GetFunctionPointerType(MethodSignature<Type> signature) => null;

        private static string Join(string ns, string name) => ns.Length == 0 ? name : ns + "." + name;
    }
}
