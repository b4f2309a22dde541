/*
 * Order-upload lookup that uses the base Search unchanged. Its constructors only fill in defaults:
 * empty name and selling-item lists, or an error function that returns an empty string.
 */
using System;
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item.SellingItem;

namespace OMS.Models.Shared.ExcelModels.UploadOrder
{
    public class UploadOrderItems : UpdateOrderItemsBase
    {
        /// <summary>
        /// With the default error function, unknown terms give an Output with no error, since
        /// HasError treats the empty string as no error.
        /// </summary>
        public UploadOrderItems() : this(_ => string.Empty)
        {
        }

        public UploadOrderItems(Func<string, string> error) : this(new List<NameDto>(),
            new List<SellingItemModel>(), error)
        {
        }

        public UploadOrderItems(IList<NameDto> itemNames, IList<SellingItemModel> sellingItems) : this(itemNames,
            sellingItems, _ => string.Empty)
        {
        }

        public UploadOrderItems(IList<NameDto> itemNames, IList<SellingItemModel> sellingItems,
            Func<string, string> error) : base(itemNames, sellingItems, error)
        {
        }
    }
}
