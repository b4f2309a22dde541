/*
 * Looks up public fields and properties by name through reflection. For each type it builds one
 * case-insensitive name-to-member dictionary and keeps it in a static concurrent map, so each type
 * is scanned only once. The Get and TrySet helpers find the member on the object's InstanceType,
 * then read or write it on that object. When the lookup yields null, they return null or do
 * nothing. Fields and properties have separate caches, and each is filled lazily on first use.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace xCore
{
	public static class CacheExtensions
	{
		/// <summary>
		/// Keyed by Type, and each value is built once per type by GetCachedFieldsDictionary.
		/// </summary>
		private static ConcurrentDictionary<Type, Dictionary<string, FieldInfo>> _cachedFields;
		
		public static object GetFieldValue(ITypeCache instance, string name)
		{
			FieldInfo field = GetCachedField(instance.InstanceType, name);
			return field?.GetValue(instance);
		}
		
		/// <summary>
		/// Overload for objects that are not ITypeCache: the caller supplies the Type whose fields
		/// are searched, rather than the object's own InstanceType.
		/// </summary>
		public static object GetFieldValue(object instance, Type type, string name)
		{
			FieldInfo field = GetCachedField(type, name);
			return field?.GetValue(instance);
		}
		
		public static void TrySetFieldValue(ITypeCache instance, string name, object value)
		{
			FieldInfo field = GetCachedField(instance.InstanceType, name);
			field?.SetValue(instance, value);
		}
		
		public static FieldInfo GetCachedField(ITypeCache instance, string name)
		{
			return GetCachedField(instance.InstanceType, name);
		}
		
		public static FieldInfo GetCachedField(Type type, string name)
		{
			Dictionary<string, FieldInfo> cachedFieldsDictionary = GetCachedFieldsDictionary(type);
			return cachedFieldsDictionary.TryGetValueOrNothing(name);
		}
		
		public static IEnumerable<FieldInfo> GetCachedFields(ITypeCache instance)
		{
			return GetCachedFields(instance.InstanceType);
		}
		
		public static IEnumerable<FieldInfo> GetCachedFields(Type type)
		{
			Dictionary<string, FieldInfo> cachedFieldsDictionary = GetCachedFieldsDictionary(type);
			return cachedFieldsDictionary.Values;
		}
		
		private static Dictionary<string, FieldInfo> GetCachedFieldsDictionary(Type type)
		{
			if (_cachedFields == null) _cachedFields = new ConcurrentDictionary<Type, Dictionary<string, FieldInfo>>();
			
			// GetOrAdd may run the factory more than once when threads race on a new type, but
			// only one dictionary is stored and all callers get that one.
			return _cachedFields.GetOrAdd(type, t =>
			{
				// GetFields without binding flags returns only public fields, inherited ones
				// included. The comparer makes "Name" and "NAME" the same key.
				return t.GetFields().ToDictionary(x => x.Name, x => x, StringComparer.OrdinalIgnoreCase);
			});
		}
		
		private static ConcurrentDictionary<Type, Dictionary<string, PropertyInfo>> _cachedProperties;
		
		public static object GetPropertyValue(ITypeCache instance, string name)
		{
			PropertyInfo property = GetCachedProperty(instance.InstanceType, name);
			return property?.GetValue(instance, null);
		}
		
		public static void TrySetPropertyValue(ITypeCache instance, string name, object value)
		{
			PropertyInfo property = GetCachedProperty(instance.InstanceType, name);
			property?.SetValue(instance, value, null);
		}
		
		public static PropertyInfo GetCachedProperty(ITypeCache instance, string name)
		{
			return GetCachedProperty(instance.InstanceType, name);
		}
		
		public static PropertyInfo GetCachedProperty(Type type, string name)
		{
			Dictionary<string, PropertyInfo> cachedPropertiesDictionary = GetCachedPropertiesDictionary(type);
			return cachedPropertiesDictionary.TryGetValueOrNothing(name);
		}
		
		public static IEnumerable<PropertyInfo> GetCachedProperties(ITypeCache instance)
		{
			return GetCachedProperties(instance.InstanceType);
		}
		
		public static IEnumerable<PropertyInfo> GetCachedProperties(Type type)
		{
			Dictionary<string, PropertyInfo> cachedPropertiesDictionary = GetCachedPropertiesDictionary(type);
			return cachedPropertiesDictionary.Values;
		}
		
		private static Dictionary<string, PropertyInfo> GetCachedPropertiesDictionary(Type type)
		{
			if (_cachedProperties == null) _cachedProperties = new ConcurrentDictionary<Type, Dictionary<string, PropertyInfo>>();
			
			// GetProperties can return several properties with one name when a derived class hides
			// a base property with new. The Aggregate keeps the one from the most derived
			// declaring type: Base.Id and Derived.Id give Derived.Id, because Base is assignable
			// from Derived. Grouping is case-sensitive but the dictionary is not, so properties
			// named Id and ID would collide and make ToDictionary throw.
			return _cachedProperties.GetOrAdd(type, t =>
                    {
                        return t.GetProperties()
                            .GroupBy(x => x.Name)
                            .Select(g => g.Aggregate((a, b) => a.DeclaringType.IsAssignableFrom(b.DeclaringType) ? b : a))
                            .ToDictionary(x => x.Name, x => x, StringComparer.OrdinalIgnoreCase);
                    });
		}
	}
}
