/*
 * Resolves an uploaded item name to selling items for transfers. Unlike the base Search, it skips
 * inactive selling items while matching the Id and expands a kit bundle into its child items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Shared.Common.Enums.Item;

namespace OMS.Models.Shared.ExcelModels.UploadOrder
{
    public class TransferUploadOrderItems : UpdateOrderItemsBase
    {
        /// <summary>
        /// The default error function returns an empty string, so an unknown name gives an Output
        /// with no error and null items.
        /// </summary>
        public TransferUploadOrderItems() : this(_ => string.Empty)
        {
        }

        public TransferUploadOrderItems(Func<string, string> error) : this(new List<NameDto>(),
            new List<SellingItemModel>(), error)
        {
        }

        public TransferUploadOrderItems(IList<NameDto> itemNames, IList<SellingItemModel> sellingItems) : this(
            itemNames, sellingItems, _ => string.Empty)
        {
        }

        public TransferUploadOrderItems(IList<NameDto> itemNames,
            IList<SellingItemModel> sellingItems, Func<string, string> error) : base(itemNames, sellingItems,
            error)
        {
        }

        public override IOutput Search(string term)
        {
            if (string.IsNullOrEmpty(term))
            {
                return new Output(string.Empty);
            }

            // The first exact, case-sensitive name match wins when names repeat.
            var item = ItemNames.FirstOrDefault(i => i.Name == term);
            if (item != null)
            {
                // If the name matches but there is no active selling item with that Id, the row
                // gets "Item is inactive", as in the base class.
                var selectedItem = SellingItems.FirstOrDefault(i => i.Id == item.Id && !i.IsInactive);
                // A name whose Id has no selling item at all also lands here with "Item is
                // inactive"; the base Search sends that case through Error(term) instead.
                if (selectedItem == null)
                {
                    return new Output("Item is inactive");
                }
                if (selectedItem.Type != ItemType.KitBundle)
                {
                    return new Output(selectedItem);
                }

                // A kit bundle returns its children, not the bundle itself; if ChildItems is null,
                // Items is null with no error.
                return new Output(selectedItem.ChildItems);
            }

            // Only names missing from ItemNames reach the error function.
            return new Output(Error(term));
        }
    }
}
