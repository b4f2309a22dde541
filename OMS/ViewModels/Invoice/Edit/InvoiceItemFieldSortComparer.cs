/*
 * Orders invoice item view models for a non-generic IComparer by chaining tie-breakers. Empty
 * items go last, then items sort by MergeGroupOrder, then by a group key picked by the sort field
 * given at construction, then by item name, and finally by the model's Index and Id. GetGroupKey
 * supplies the group key from the stored field.
 */
using System.Linq;
using OMS.Shared.Common.Enums.Invoice;
using OMS.ViewModels.Core.Base.Order.OrderItem;


namespace OMS.ViewModels.Invoice.Edit
{
    public partial class InvoiceItemFieldSortComparer(InvoiceItemSortField field) : System.Collections.IComparer
    {
        private readonly InvoiceItemSortField _field = field;

        public int Compare(object x, object y)
        {
            var itemX = x as InvoiceItemViewModel;
            var itemY = y as InvoiceItemViewModel;

            // A null argument or one that is not an InvoiceItemViewModel counts as empty, so it
            // sorts after every real item.
            var emptyX = itemX?.IsEmptyItem ?? true;
            var emptyY = itemY?.IsEmptyItem ?? true;

            if (emptyX != emptyY)
            {
                return emptyX ? 1 : -1;
            }
                        
            // A missing view model gets int.MaxValue, which places it after any item that has a
            // merge group order.
            var orderX = itemX?.MergeGroupOrder ?? int.MaxValue;
            var orderY = itemY?.MergeGroupOrder ?? int.MaxValue;

            if (orderX != orderY)
            {
                return orderX.CompareTo(orderY);
            }

            var groupKeyX = GetGroupKey(itemX);
            var groupKeyY = GetGroupKey(itemY);

            var isEmptyX = string.IsNullOrEmpty(groupKeyX);
            var isEmptyY = string.IsNullOrEmpty(groupKeyY);

            // Items with no group key for the chosen field go after items that have one.
            if (isEmptyX != isEmptyY)
            {
                return isEmptyX ? 1 : -1;
            }

            var keyComparison = string.Compare(groupKeyX, groupKeyY, System.StringComparison.CurrentCultureIgnoreCase);

            if (keyComparison != 0)
            {
                return keyComparison;
            }

            var nameX = itemX?.ItemNameString;
            var nameY = itemY?.ItemNameString;

            // Names that parse as long compare numerically, so "9" comes before "10". Non-numeric
            // names all get long.MaxValue, which puts them after numeric ones and leaves ties
            // among them to the case-insensitive text comparison below.
            var intX = long.TryParse(nameX, out var x_value) ? x_value : long.MaxValue;
            var intY = long.TryParse(nameY, out var y_value) ? y_value : long.MaxValue;

            if (intX != intY)
            {
                return intX.CompareTo(intY);
            }

            var stringComparison = string.Compare(nameX, nameY, System.StringComparison.CurrentCultureIgnoreCase);

            if (stringComparison != 0)
            {
                return stringComparison;
            }

            // Remaining ties fall back to Index, then Id, treating a missing model as 0.
            var indexComparison = (itemX?.Model?.Index ?? 0).CompareTo(itemY?.Model?.Index ?? 0);

            return indexComparison == 0 ? (itemX?.Model?.Id ?? 0).CompareTo(itemY?.Model?.Id ?? 0) : indexComparison;            
        }

        /// <summary>
        /// Returns the first non-empty name for Class, Category or Brand, the department name for
        /// Department, and null for any other field value.
        /// </summary>
        private string GetGroupKey(InvoiceItemViewModel item)
        {
            var model = item?.Model;

            return _field switch
            {
                InvoiceItemSortField.Class => model?.Item?.AdditionalInfo?.ItemClasses?.FirstOrDefault(c => !string.IsNullOrEmpty(c.Name))?.Name,
                InvoiceItemSortField.Department => model?.Item?.AdditionalInfo?.Department?.Name,
                InvoiceItemSortField.Category => model?.Categories?.FirstOrDefault(c => !string.IsNullOrEmpty(c.Name))?.Name,
                InvoiceItemSortField.Brand => model?.Brands?.FirstOrDefault(b => !string.IsNullOrEmpty(b.Name))?.Name,
                _ => null
            };
        }
    }
}
