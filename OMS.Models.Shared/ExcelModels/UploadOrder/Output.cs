/*
 * Result of looking up one upload term: a set of selling items, an error message, or neither.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Item.SellingItem;

namespace OMS.Models.Shared.ExcelModels.UploadOrder
{
    public class Output : IOutput
    {
        private readonly IEnumerable<SellingItemModel> _items;
        private readonly string _error;

        /// <summary>
        /// Items stay null here, so Items is only usable when HasError is false and a list was
        /// supplied.
        /// </summary>
        public Output(string error) : this(null, error)
        {
        }

        public Output(IEnumerable<SellingItemModel> items) : this(items, string.Empty)
        {
        }

        /// <summary>
        /// Wraps the single item in a one-element array.
        /// </summary>
        public Output(SellingItemModel item) : this(new[] { item }, string.Empty)
        {
        }

        public Output(IEnumerable<SellingItemModel> items, string error)
        {
            _items = items;
            _error = error;
        }

        /// <summary>
        /// Only a non-empty message counts, so Output(string.Empty) and an error function returning
        /// "" both report no error, with null Items.
        /// </summary>
        public bool HasError()
        {
            return !string.IsNullOrEmpty(_error);
        }

        public string ErrorMessage()
        {
            return _error;
        }

        public IEnumerable<SellingItemModel> Items()
        {
            return _items;
        }
    }
}
