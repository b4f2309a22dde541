using System.Collections;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace OMS.View.Core.Converters
{
    // Base class for converter classes that want to let you use them as indexed resources.
    public abstract class BaseIndexerConverter : DependencyObject
    {
        /// <summary>
        /// Tries to read obj[index]. On success it returns true with the element. A null object, a
        /// bad index or a type without an indexer returns false with a null value.
        /// </summary>
        protected bool HasIndex(object obj, object index, out object value)
        {
            if (obj == null)
            {
                value = null;
                return false;
            }
            var type = obj.GetType();

            // See if the object is a list, then we don't need to use reflection
            if (typeof(IList).IsAssignableFrom(type) &&
                index is int indexInt)
            {
                try
                {
                    var list = (IList) obj;
                    value = list[indexInt];
                    return true;
                }
                catch
                {
                    value = null;
                    return false;
                }
            }

            // Otherwise look for an indexed property
            var indexer = type.GetProperties().FirstOrDefault(p => p.GetIndexParameters().Length > 0);
            if (indexer != null)
            {
                try
                {
                    var parameters = new[] {index};
                    value = indexer.GetValue(obj, parameters);
                    return true;
                }
                catch
                {
                    // Index is bad, return false
                    value = null;
                    return false;
                }
            }

            // No indexers found, return false
            value = null;
            return false;
        }
    }
}
