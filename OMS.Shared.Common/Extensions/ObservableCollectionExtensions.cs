using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace OMS.Shared.Common.Extensions
{
    public static class ObservableCollectionExtensions
    {
        /// <summary>
        /// Copies the items, in order, into a new observable collection.
        /// </summary>
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> source)
        {
            return new ObservableCollection<T>(source);
        }
    }
}
