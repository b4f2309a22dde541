using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace xCore;

/// <summary>
/// Contract resolver used when serializing to JSON.
/// The serializer will use this resolver to determine whether or not to mask each property.
/// </summary>
public class MaskSensitiveDataResolver : DefaultContractResolver
{
    public MaskSensitiveDataResolver()
    {
    }

    /// <summary>
    /// Creates the property and attaches a masking value provider when the member is marked as sensitive.
    /// </summary>
    protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
    {
        JsonProperty property = base.CreateProperty(member, memberSerialization);

        // Only properties and fields can be masked. Any other member kind keeps the default value
        // provider.
        MemberInfo memberInfo = member as PropertyInfo;
        if (memberInfo == null) memberInfo = member as FieldInfo;

        if (memberInfo == null)
        {
            return property;
        }

        // Only the attribute declared on the member itself is checked (inherit is false). Reads
        // then go through the masking provider and writes go straight to the member.
        bool isMarked = member.GetCustomAttributes(typeof(SensitiveDataAttribute), false).Any();
        if (isMarked)
        {
            property.ValueProvider = new MaskedValueProvider(memberInfo);
        }

        return property;
    }
}
