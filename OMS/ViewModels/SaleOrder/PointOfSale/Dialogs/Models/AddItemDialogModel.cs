/*
 * Data holder for an add-item dialog: item name, misc and point-of-sale flags, item type, custom
 * field values and custom dictionary entries.
 */
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Shared.Common.Enums.Item;
using System.Collections.Generic;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Dialogs.Models
{
    public class AddItemDialogModel
    {
        public string Name { get; set; }
        public bool IsMisc { get; set; }
        /// <summary>
        /// Starts as SellingStockItem unless the caller sets another type.
        /// </summary>
        public ItemType ItemType { get; set; } = ItemType.SellingStockItem;
        public IList<CustomFieldValueModel> CustomFields { get; set; }
        public IList<CustomDictionaryItemDto> CustomDictionaries { get; set; }
        public bool IsPosAdd { get; set; }
    }
}
