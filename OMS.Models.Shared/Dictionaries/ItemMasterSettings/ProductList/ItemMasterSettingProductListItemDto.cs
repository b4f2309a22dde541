/*
 * Product list row: description base plus image id, costs, stock, list price and name-value lists
 * for fields and dictionaries. AvailableInStock is non-nullable and reads zero when unset, while
 * cost and price may be null.
 */
using OMS.Models.Shared.Base;
using System.Collections.Generic;

namespace OMS.Models.Shared.Dictionaries.ItemMasterSettings.ProductList
{
    public class ItemMasterSettingProductListItemDto : NameDescriptionDto
    {
        public long? ImageId { get; set; }

        public decimal? AvgCost { get; set; }

        public decimal AvailableInStock { get; set; }

        public decimal? ListPrice { get; set; }

        public List<NameValueModel<string>> FieldsValues { get; set; }

        public List<NameValueModel<string>> DictionaryValues { get; set; }
    }
}
