/*
 * Copies values between objects of two types by matching public property names through reflection.
 * For each writable target property, Map reads the source property with the same name and type
 * name: it assigns values, strings and value-type generics directly, rebuilds arrays element by
 * element, and maps other objects recursively. GetProperties caches each type's property list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace OMS.Remote.Mappers;

public class ReflectionMapper
{
    /// <summary>
    /// Per-type property cache shared by all instances; plain Dictionary guarded by a lock.
    /// </summary>
    private static readonly Dictionary<Type, PropertyInfo[]> TypeProperties;

    static ReflectionMapper()
    {
        TypeProperties = new Dictionary<Type, PropertyInfo[]>();
    }

    public object Map(object dto, Type sourceType, Type targetType)
    {
        // For a string target the source itself becomes the result, and string has no writable
        // properties to fill; any other target type needs a public parameterless constructor.
        object model = targetType == typeof(string) ? (string)dto : Activator.CreateInstance(targetType);
        PropertyInfo[] sourceProperties = GetProperties(sourceType);
        PropertyInfo[] properties = GetProperties(targetType);
        foreach (var modelProperty in properties)
        {
            var property = sourceProperties.FirstOrDefault(x => x.Name == modelProperty.Name);

            // Types are compared by Name only, so List<A> and List<B> (both List`1), or same-named
            // classes from different namespaces, count as matching.
            if (property == null || !property.CanRead || !modelProperty.CanWrite || modelProperty.PropertyType.Name != property.PropertyType.Name)
            {
                continue;
            }

            if (modelProperty.PropertyType.IsValueType || modelProperty.PropertyType == typeof(string))
            {
                modelProperty.SetValue(model, property.GetValue(dto));
            }
            else if (modelProperty.PropertyType.IsArray)
            {
                var arrayData = (Array)property.GetValue(dto);
                if (arrayData != null)
                {
                    // A null source array leaves the target property untouched; otherwise a new
                    // array of the target element type and the same length is filled.
                    var arrayModelData = Array.CreateInstance(modelProperty.PropertyType.GetElementType(), arrayData.Length);
                    for (int i = 0; i < arrayData.Length; i++)
                    {
                        // Null, value-type and string elements are copied as they are; other
                        // elements are mapped recursively.
                        var arrItem = arrayData.GetValue(i);
                        var modelElementType = modelProperty.PropertyType.GetElementType();
                        var arrItemValue = arrItem == null || modelElementType.IsValueType || modelElementType == typeof(string)
                            ? arrItem
                            : Map(arrItem, property.PropertyType.GetElementType(), modelElementType);
                        arrayModelData.SetValue(arrItemValue, i);
                    }

                    modelProperty.SetValue(model, arrayModelData);
                }
            }
            else
            {
                if (modelProperty.PropertyType.IsGenericType)
                {
                    // Generics whose arguments are all value types, such as List<int>, are
                    // assigned directly, so source and target share one instance.
                    if (modelProperty.PropertyType.GenericTypeArguments.All(x => x.IsValueType))
                    {
                        modelProperty.SetValue(model, property.GetValue(dto));
                        continue;
                    }
                }

                if (!modelProperty.PropertyType.IsArray)
                {
                    // Remaining reference values are mapped recursively into a new instance of the
                    // target property type; null leaves the target untouched.
                    var value = property.GetValue(dto);
                    if (value != null)
                    {
                        var nestedModel = Map(value, property.PropertyType, modelProperty.PropertyType);
                        modelProperty.SetValue(model, nestedModel);
                    }
                }
            }
        }

        return model;
    }

    /// <summary>
    /// The static TDto is the source type, so properties found only on dto's derived runtime type
    /// are not read.
    /// </summary>
    public TModel Map<TDto, TModel>(TDto dto)
    {
        return (TModel)Map(dto, typeof(TDto), typeof(TModel));
    }

    private static PropertyInfo[] GetProperties(Type type)
    {
        // Check and Add share one lock, so two threads meeting a new type cannot both Add it.
        lock (TypeProperties)
        {
            if (TypeProperties.ContainsKey(type))
            {
                return TypeProperties[type];
            }

            var properties = type.GetProperties();
            TypeProperties.Add(type, properties);

            return properties;
        }
    }
}
