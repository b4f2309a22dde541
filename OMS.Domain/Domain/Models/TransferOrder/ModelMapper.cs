using System;
using System.Linq;
using System.Reflection;

namespace OMS.Domain.Models.TransferOrder;

/// <summary>
/// Copies the values of the public properties of one object onto the same-named public writable
/// properties of another (a server DTO onto its client model), where the value fits the target
/// property's type. Returns the target.
/// </summary>
public static class ModelMapper
{
    public static TTarget Map<TSource, TTarget>(TSource source, TTarget target)
    {
        if (source == null || target == null)
        {
            return target;
        }

        var targetProperties = target.GetType()
            .GetProperties(BindingFlags.Public | BindingFlags.Instance)
            .Where(x => x.CanWrite && x.GetIndexParameters().Length == 0)
            .ToDictionary(x => x.Name);

        foreach (var sourceProperty in source.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
        {
            if (!sourceProperty.CanRead || sourceProperty.GetIndexParameters().Length != 0
                || !targetProperties.TryGetValue(sourceProperty.Name, out var targetProperty))
            {
                continue;
            }

            var value = sourceProperty.GetValue(source);
            if (value == null)
            {
                if (!targetProperty.PropertyType.IsValueType || Nullable.GetUnderlyingType(targetProperty.PropertyType) != null)
                {
                    targetProperty.SetValue(target, null);
                }
            }
            else if (targetProperty.PropertyType.IsInstanceOfType(value))
            {
                targetProperty.SetValue(target, value);
            }
        }

        return target;
    }
}
