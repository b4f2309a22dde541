/*
 * Runs ObjectsComparer on two objects and keeps only differences on properties marked with
 * ComparerFormatAttribute. The constructor finds those properties once by reflection. For each
 * matching difference, CalculateDifferences reads the old and new values from the two objects and
 * builds the message from the attribute's template and formatting type.
 */
using ObjectsComparer;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace OMS.Shared.Common.Comparer
{
    public class SmartComparer<T>
    {
        private readonly List<PropertyInfo> _properties;
        private readonly ObjectsComparer.Comparer<T> _comparer;

        public SmartComparer(ComparisonSettings settings = null, BaseComparer parentComparer = null,
            IComparersFactory factory = null)
        {
            _comparer = new ObjectsComparer.Comparer<T>(settings, parentComparer, factory);

            // Keeps only public, readable, non-indexed instance properties that carry the
            // attribute.
            _properties = typeof(T).GetTypeInfo().GetProperties()
                .Where(p => p.CanRead && p.GetGetMethod(true).IsPublic && p.GetGetMethod(true).GetParameters().Length == 0 &&
                            !p.GetGetMethod(true).IsStatic && p.GetCustomAttributes<ComparerFormatAttribute>().Any())
                .ToList();
        }

        public virtual IEnumerable<DifferenceExt> CalculateDifferences(T obj1, T obj2)
        {
            var differences = _comparer.CalculateDifferences(obj1, obj2).ToList();
            var listExt = new List<DifferenceExt>();
            foreach (var difference in differences)
            {
                // Every ".Value" is removed, so a nullable member path such as "Qty.Value" matches
                // property "Qty". A nested path such as "Address.City" matches no property name
                // and is dropped.
                var property = _properties.FirstOrDefault(x => x.Name == difference.MemberPath.Replace(".Value", ""));
                if (property != null)
                {
                    // The values are read from the objects themselves, not from the difference's
                    // string values, so the message gets the typed values.
                    var diff = new DifferenceExt(difference)
                    {
                        OldValue = property.GetValue(obj1),
                        NewValue = property.GetValue(obj2),
                    };
                    var c = property.GetCustomAttribute<ComparerFormatAttribute>();
                    if (c != null)
                    {
                        diff.GenerateMessage(c.Template, c.FormattingType);
                        listExt.Add(diff);
                    }
                }
            }

            return listExt;
        }
    }
}
