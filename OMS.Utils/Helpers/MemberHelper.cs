/*
 * Reflection helpers for reading member names and property values. The nested-path reader walks
 * dotted paths such as "Customer.Address.City" segment by segment, returning null at the first
 * null, missing property or failed index. NullSafeGetValue feeds it by turning a lambda body into
 * such a path.
 */
namespace OMS.Utils.Helpers
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq.Expressions;
    using System.Reflection;

    public static class MemberHelper
    {
        /// <summary>
        /// Handles () =&gt; obj.Prop and its boxed form () =&gt; (object)obj.IntProp, where the
        /// member sits under a Convert node; any other body, such as a method call, gives null.
        /// </summary>
        public static string ExtractPropertyName<T>(Expression<Func<T>> expression)
        {
            if (expression.Body is MemberExpression)
            {
                return (expression.Body as MemberExpression).Member.Name;
            }
            else if (expression.Body is UnaryExpression)
            {
                var operand = (expression.Body as UnaryExpression).Operand as MemberExpression;
                if (operand != null)
                {
                    return operand.Member.Name;
                }
            }

            return null;
        }

        /// <summary>
        /// Same matching as ExtractPropertyName, but returns the MemberInfo itself.
        /// </summary>
        public static MemberInfo ExtractProperty<T>(Expression<Func<T>> expression)
        {
            if (expression.Body is MemberExpression)
            {
                return (expression.Body as MemberExpression).Member;
            }
            else if (expression.Body is UnaryExpression)
            {
                var operand = (expression.Body as UnaryExpression).Operand as MemberExpression;
                if (operand != null)
                {
                    return operand.Member;
                }
            }

            return null;
        }

        public static bool HasProperty(string name, object obj)
        {
            return GetProperty(name, obj) != null;
        }

        /// <summary>
        /// A null object or empty name gives null without reflection; otherwise the lookup uses
        /// Type.GetProperty's default public binding.
        /// </summary>
        public static PropertyInfo GetProperty(string name, object obj)
        {
            if (obj is null || string.IsNullOrEmpty(name))
            {
                return null;
            }

            return obj.GetType().GetProperty(name);
        }

        /// <summary>
        /// Finds only non-public instance methods; a public method of that name gives null.
        /// </summary>
        public static MethodInfo GetMethod(string name, object obj)
        {
            if (obj is null || string.IsNullOrEmpty(name))
            {
                return null;
            }

            return obj.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance);
        }

        public static object GetProprtyValue(string name, object obj)
        {
            var prop = GetProperty(name, obj);
            if (prop == null)
            {
                return null;
            }

            return prop.GetValue(obj, null);
        }

        /// <summary>
        /// A value of another type throws InvalidCastException, and a null value with a value-type
        /// T throws NullReferenceException on unboxing.
        /// </summary>
        public static T GetProprtyValue<T>(string name, object obj)
        {
            if (obj == null)
            {
                return default(T);
            }

            var prop = GetProperty(name, obj);
            if (prop == null)
            {
                return default(T);
            }

            return (T)prop.GetValue(obj, null);
        }

        /// <summary>
        /// Reads x =&gt; x.A.B by reflection instead of running the lambda. A null anywhere along
        /// the path, or a null final value, returns defaultValue: with Customer null, x =&gt;
        /// x.Customer.City yields the default.
        /// </summary>
        public static TResult NullSafeGetValue<TSource, TResult>(
            this TSource source,
            Expression<Func<TSource, TResult>> expression,
            TResult defaultValue)
        {
            var result = GetValue(expression, source);

            if (result != null)
            {
                return (TResult)result;
            }

            return defaultValue;
        }

        /// <summary>
        /// Same path walk; a non-null result goes through the caller's converter instead of a
        /// direct cast.
        /// </summary>
        public static TCastResultType NullSafeGetValue<TSource, TResult, TCastResultType>(
            this TSource source,
            Expression<Func<TSource, TResult>> expression,
            TCastResultType defaultValue,
            Func<object, TCastResultType> convertToResultToAction)
        {
            var result = GetValue(expression, source);

            if (result != null)
            {
                return convertToResultToAction.Invoke(result);
            }

            return defaultValue;
        }

        /// <summary>
        /// With body text "x.Customer.City" and parameter x, the prefix "x." is cut and
        /// "Customer.City" remains. A body that does not start with the parameter name is used
        /// whole, and that text usually resolves to null.
        /// </summary>
        private static string GetFullPropertyPathName<TSource, TResult>(
            Expression<Func<TSource, TResult>> expression)
        {
            var prefix = expression.Parameters[0]?.ToString() + ".";
            var body = expression.Body.ToString();
            return body.StartsWith(prefix, StringComparison.Ordinal) ? body.Substring(prefix.Length) : body;
        }

        private static object? GetValue<TSource, TResult>(
            Expression<Func<TSource, TResult>> expression,
            TSource source)
        {
            var funcLhsString = GetFullPropertyPathName(expression);

            return GetNestedPropertyValue(funcLhsString, source);
        }

        /// <summary>
        /// Needs an exact runtime type match: a List&lt;string&gt; requested as
        /// IEnumerable&lt;string&gt;, or a boxed int requested as long, gives default.
        /// </summary>
        public static TResult GetNestedPropertyValue<TResult>(string name, object obj)
        {
            var result = GetNestedPropertyValue(name, obj);

            if (result != null && result.GetType() == typeof(TResult))
            {
                return (TResult)result;
            }

            return default(TResult);
        }

        /// <summary>
        /// Each segment reads a public property of the current object, or indexes it when the
        /// segment holds "(n)". Null or empty input and any failed step give null.
        /// </summary>
        public static object? GetNestedPropertyValue(string name, object obj)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            // The null-conditional does not guard the loop, but empty names have already returned.
            foreach (string part in name?.Split('.'))
            {
                if (obj == null)
                {
                    return null;
                }

                var type = obj.GetType();

                // Strings are IEnumerable too, so a string met on the path takes this branch when the
                // segment holds an index.
                if (obj is IEnumerable && part.Contains("("))
                {
                    type = (obj as IEnumerable).GetType();
                    // The text before '(' is ignored: a segment like "get_Item(2)" indexes the
                    // current object itself. A type without get_Item leaves the lookup null, and
                    // the failed Invoke is caught below.
                    var indexerInfo = type.GetMethod("get_Item");
                    // Only segments containing "(n)" reach here. This parse sits outside
                    // the try, so a non-numeric index throws.
                    var index = int.Parse(part.Split('(')[1].Replace(")", string.Empty));

                    try
                    {
                        obj = indexerInfo.Invoke(obj, new object[] { index });
                    }
                    catch (Exception)
                    {
                        // An out-of-range index or missing indexer sets obj to null. The next
                        // segment then returns null, or, if this was the last segment, null is the
                        // result.
                        obj = null;
                    }
                }
                else
                {
                    // A missing property ends the walk with null rather than throwing.
                    var info = type.GetProperty(part);

                    if (info == null)
                    {
                        return null;
                    }

                    obj = info.GetValue(obj, null);
                }
            }

            return obj;
        }
    }
}
