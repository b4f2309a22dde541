using System.Collections;
using System.Reflection;

namespace OMS.Shared.Common.Helpers;

/// <summary>
/// Walks an object graph by reflection and gathers every value of type T found in fields or
/// properties.
/// </summary>
public class ReflectionHelper
{
    /// <summary>
    /// Fields count when their type accepts T or when they are arrays of such elements. Every value
    /// found for the first time is searched again, recursively.
    /// </summary>
    public static IList<T> GetFieldValues<T>(object instance, IList<T> list = null)
    {
        // Init list instance
        list = list ?? new List<T>();

        // Go through the all fields
        foreach (var field in instance.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance)
                     .Where(field => field.FieldType.IsAssignableFrom(typeof(T))
                                     || field.FieldType.IsArray
                                     && field.FieldType.GetElementType().IsAssignableFrom(typeof(T))).ToArray())
        {
            // Get value in the field
            var val = field.GetValue(instance);

            if (val != null)
            {
                // Each item is cast to T. An item of another type makes the cast throw.
                if ((field.FieldType.IsArray || !(val is T)) && val is IEnumerable enumResult)
                {
                    foreach (var item in enumResult)
                    {
                        if (item == null) continue;
                        var seen = list.Any(x => ReferenceEquals(x, item));
                        list.Add((T)item);
                        // Values already in the list are not searched again, so a reference cycle
                        // between fields ends.
                        if (!seen) GetFieldValues(item, list);
                    }
                }
                else
                {
                    // Add value in the list
                    var seen = list.Any(x => ReferenceEquals(x, val));
                    list.Add((T)val);

                    // Look into inner fields
                    if (!seen) GetFieldValues(val, list);
                }
            }
        }

        return list;
    }


    /// <summary>
    /// Unlike GetFieldValues, values already in the list are skipped. This keeps a cycle from being
    /// searched twice.
    /// </summary>
    public static IList<T> GetPropertyValues<T>(object instance, IList<T> list = null)
    {
        // Init list instance
        list = list ?? new List<T>();

        foreach (var property in instance.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy)
                     .Where(property => typeof(T).IsAssignableFrom(property.PropertyType)
                                        || typeof(IEnumerable).IsAssignableFrom(property.PropertyType)).ToArray())
        {
            if (typeof(IEnumerable).IsAssignableFrom(property.PropertyType) && !property.PropertyType.IsGenericType
                && !(property.PropertyType.IsArray && typeof(T).IsAssignableFrom(property.PropertyType.GetElementType())))
            {
                // skip IEnumerable which not IEnumerable<T>
                continue;
            }

            // The generic type arguments are compared with T. Only generic types that T accepts, or
            // with an argument that T accepts, get through.
            if (property.PropertyType.IsGenericType && !typeof(T).IsAssignableFrom(property.PropertyType)
                && !property.PropertyType.GetGenericArguments().Any(arg => typeof(T).IsAssignableFrom(arg)))
            {
                // skip IEnumerable<Anything> which not IEnumerable<T>
                continue;
            }

            // Get value in the property
            var val = property.GetValue(instance);

            if (val != null)
            {
                if (val is IEnumerable enumValue)
                {
                    // try to find value in the collection
                    foreach (var objVal in enumValue)
                    {
                        if (objVal is T propVal)
                        {
                            // Check available such value
                            if (list.IndexOf(propVal) == -1)
                            {
                                // Add value in the list
                                list.Add(propVal);

                                // Look into inner properties
                                GetPropertyValues(propVal, list);
                            }
                        }
                    }
                }
                else if (val is T actalVal)
                {
                    // Add value in the list
                    if (list.IndexOf(actalVal) == -1)
                    {
                        list.Add(actalVal);

                        // Look into inner properties
                        GetPropertyValues(actalVal, list);
                    }
                }
            }
        }

        return list;
    }
    /// <summary>
    /// Returns default when the instance or name is missing or no such public property exists. A
    /// value of the wrong type makes the cast throw.
    /// </summary>
    public static T GetPropertyValue<T>(object instance, string name)
    {
        if (instance == null || string.IsNullOrEmpty(name))
        {
            return default;
        }

        var span = instance.GetType().GetProperty(name);
        if (span == null)
        {
            // Handle the case where the property is not found
            return default;
        }

        return (T)span.GetValue(instance);
    }

}
