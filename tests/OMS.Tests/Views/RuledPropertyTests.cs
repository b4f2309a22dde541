using System.Reflection.Emit;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using System.Reflection.PortableExecutable;
using Xunit;

namespace OMS.Tests.Views;

/// <summary>
/// Each property of OMS.dll that carries a validation rule ([RequiredRule], [StringLengthRule] and the other
/// …Rule attributes) sets its value through SetProperty, or through a method of its own class that calls
/// SetProperty: SetProperty re-validates the property and raises CanExecuteChanged, a plain setter does
/// neither, so a command that checks the errors never comes on. Read from OMS.dll's metadata and the setters'
/// IL, since loading the view models needs WPF.
/// </summary>
public class RuledPropertyTests
{
    [Fact]
    public void Every_ruled_property_sets_its_value_through_SetProperty()
    {
        using var pe = new PEReader(File.OpenRead(Path.Combine(AppContext.BaseDirectory, "OMS.dll")));
        var reader = pe.GetMetadataReader();
        var plain = new List<string>();
        foreach (var typeHandle in reader.TypeDefinitions)
        {
            var type = reader.GetTypeDefinition(typeHandle);
            foreach (var property in type.GetProperties().Select(reader.GetPropertyDefinition))
            {
                var setter = property.GetAccessors().Setter;
                if (!setter.IsNil && property.GetCustomAttributes().Any(a => AttributeName(reader, a).EndsWith("RuleAttribute"))
                    && !CallsSetProperty(pe, reader, setter, typeHandle, []))
                {
                    plain.Add($"{reader.GetString(type.Name)}.{reader.GetString(property.Name)}");
                }
            }
        }

        Assert.Empty(plain);
    }

    private static string AttributeName(MetadataReader reader, CustomAttributeHandle handle)
    {
        var constructor = reader.GetCustomAttribute(handle).Constructor;
        if (constructor.Kind == HandleKind.MethodDefinition)
        {
            var declaring = reader.GetMethodDefinition((MethodDefinitionHandle)constructor).GetDeclaringType();
            return reader.GetString(reader.GetTypeDefinition(declaring).Name);
        }

        var parent = reader.GetMemberReference((MemberReferenceHandle)constructor).Parent;
        return parent.Kind == HandleKind.TypeReference ? reader.GetString(reader.GetTypeReference((TypeReferenceHandle)parent).Name) : "";
    }

    /// <summary>
    /// Whether the method calls SetProperty, or a method of its class or of a base class in OMS.dll (an override
    /// included: the call is matched by name) which does, however deep; an async method's body stands in its
    /// state machine, a nested class named after the method.
    /// </summary>
    private static bool CallsSetProperty(PEReader pe, MetadataReader reader, MethodDefinitionHandle method, TypeDefinitionHandle own,
        HashSet<MethodDefinitionHandle> seen)
    {
        if (!seen.Add(method))
        {
            return false;
        }

        foreach (var token in MethodTokens(pe, reader.GetMethodDefinition(method)))
        {
            var callee = MetadataTokens.EntityHandle(token);
            if (callee.Kind == HandleKind.MethodSpecification)
            {
                callee = reader.GetMethodSpecification((MethodSpecificationHandle)callee).Method;
            }

            var name = reader.GetString(callee.Kind == HandleKind.MethodDefinition
                ? reader.GetMethodDefinition((MethodDefinitionHandle)callee).Name
                : reader.GetMemberReference((MemberReferenceHandle)callee).Name);
            if (name == "SetProperty")
            {
                return true;
            }

            if (ClassChain(reader, own).SelectMany(type => reader.GetTypeDefinition(type).GetMethods()
                        .Where(candidate => reader.GetString(reader.GetMethodDefinition(candidate).Name) == name)
                        .Concat(reader.GetTypeDefinition(type).GetNestedTypes().Select(reader.GetTypeDefinition)
                            .Where(nested => reader.GetString(nested.Name).StartsWith($"<{name}>"))
                            .SelectMany(nested => nested.GetMethods())))
                    .Any(body => CallsSetProperty(pe, reader, body, own, seen)))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>The class and its base classes that OMS.dll itself defines.</summary>
    private static IEnumerable<TypeDefinitionHandle> ClassChain(MetadataReader reader, TypeDefinitionHandle type)
    {
        for (EntityHandle next = type; next.Kind == HandleKind.TypeDefinition;)
        {
            yield return (TypeDefinitionHandle)next;
            next = reader.GetTypeDefinition((TypeDefinitionHandle)next).BaseType;
            if (next.Kind == HandleKind.TypeSpecification)
            {
                // A generic base class: GenericTypeInstance, then class or value type, then the type itself.
                var blob = reader.GetBlobReader(reader.GetTypeSpecification((TypeSpecificationHandle)next).Signature);
                blob.ReadSignatureTypeCode();
                blob.ReadSignatureTypeCode();
                next = blob.ReadTypeHandle();
            }
        }
    }

    /// <summary>
    /// The method tokens (of call, callvirt and the other method opcodes) in the method's IL, in order.
    /// </summary>
    private static IEnumerable<int> MethodTokens(PEReader pe, MethodDefinition method) => method.RelativeVirtualAddress == 0
        ? []
        : OMS.Tests.Program.ContainerChainTests.Instructions(pe.GetMethodBody(method.RelativeVirtualAddress).GetILBytes()!)
            .Where(instruction => instruction.Code.OperandType == OperandType.InlineMethod).Select(instruction => instruction.Token);
}
