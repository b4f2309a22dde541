/*
 * Base lookup for order uploads. It holds item names, selling items and an error-message function,
 * and Search maps a term first to a name, then to a selling item by Id. The result is one active
 * item or an error Output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item.SellingItem;

namespace OMS.Models.Shared.ExcelModels.UploadOrder
{
    public abstract class UpdateOrderItemsBase : IUploadOrderItems
    {
        protected readonly IList<NameDto> ItemNames;
        protected readonly IList<SellingItemModel> SellingItems;
        /// <summary>
        /// Builds the message for an unknown term from the term itself.
        /// </summary>
        protected readonly Func<string, string> Error;

        protected UpdateOrderItemsBase(IList<NameDto> itemNames,
            IList<SellingItemModel> sellingItems, Func<string, string> error)
        {
            ItemNames = itemNames;
            SellingItems = sellingItems;
            Error = error;
        }

        public virtual IOutput Search(string term)
        {
            if (string.IsNullOrEmpty(term))
            {
                // An empty term is neither found nor an error: the Output has no message and null
                // Items.
                return new Output(string.Empty);
            }

            var item = ItemNames.FirstOrDefault(i => i.Name == term);
            // With no name match, the comparison is made against a null Id.
            var selectedItem = SellingItems.FirstOrDefault(i => i.Id == item?.Id);
            if (selectedItem == null)
            {
                return new Output(Error(term));
            }

            // An inactive item is found first and then refused, so it gets its own message rather
            // than the not-found one.
            if (selectedItem.IsInactive)
            {
                return new Output("Item is inactive");
            }

            return new Output(selectedItem);
        }
    }
}
