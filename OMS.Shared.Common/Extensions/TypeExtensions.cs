/*
 * Reflection helpers that classify a Type as numeric, boolean, or a compiler-generated anonymous
 * type.
 */
using System;

namespace OMS.Shared.Common.Extensions
{
	using System.Runtime.CompilerServices;

	public static class TypeExtensions
	{
		public static bool IsNumericType(this Type o)
		{
			// Enums report their underlying type code and so count as numeric. Nullable types
			// report Object and are not numeric, and Char is excluded.
			switch (Type.GetTypeCode(o))
			{
				case TypeCode.Byte:
				case TypeCode.SByte:
				case TypeCode.UInt16:
				case TypeCode.UInt32:
				case TypeCode.UInt64:
				case TypeCode.Int16:
				case TypeCode.Int32:
				case TypeCode.Int64:
				case TypeCode.Decimal:
				case TypeCode.Double:
				case TypeCode.Single:
					return true;
				default:
					return false;
			}
		}

		public static bool IsBooleanType(this Type o)
		{
			return Type.GetTypeCode(o) == TypeCode.Boolean;
		}

		public static bool CheckIfAnonymousType(this Type type)
		{
			if (type == null)
			{
				throw new ArgumentNullException("type");
			}

			// All five checks must pass: the type is compiler-generated, generic, has an
			// AnonymousType name starting with "<>" or "VB$", and is not public.
			return Attribute.IsDefined(type, typeof(CompilerGeneratedAttribute), false)
				   && type.IsGenericType && type.Name.Contains("AnonymousType")
				   && (type.Name.StartsWith("<>") || type.Name.StartsWith("VB$"))
				   && (type.Attributes.HasFlag(System.Reflection.TypeAttributes.NotPublic));
		}
	}
}
