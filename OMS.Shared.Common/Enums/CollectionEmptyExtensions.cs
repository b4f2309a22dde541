using System.Collections.Generic;
using System.Linq;

namespace OMS.Shared.Common.Enums
{
    /// <summary>
    /// Its callers (LocationTagsController, SaleOrdersListViewModel, PaymentViewModel,
    /// BillBulkPaymentsViewModel, PointOfSaleGeneralViewModel) all reach it through this namespace.
    /// </summary>
    public static class CollectionEmptyExtensions
    {
        /// <summary>
        /// True when the sequence is null or holds no element.
        /// </summary>
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> source)
        {
            return source == null || !source.Any();
        }
    }
}
