/*
 * Describes one new sale order line: the chosen item, a description, nullable quantity and rate, a
 * tax code, tags, and custom columns, fields and dictionaries.
 */
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Taxes;
using OMS.Shared.Common.Interfaces;
using System.Collections.Generic;

namespace OMS.Models.Shared.SaleOrder.CreateNewSaleOrderItem
{
    public class NewSaleOrderItemModel : ICustomColumnsInfoModel
    {
        public SellingItemModel Item { get; set; }
        public string Description { get; set; }
        public decimal? Qty { get; set; }
        public decimal? Rate { get; set; }
        public TaxCodeDto TaxCode { get; set; }
        public IList<string> Tags { get; set; }
        public Dictionary<string, string> CustomColumns { get; set; }
        /// <summary>
        /// CustomFields and CustomDictionaries start as empty lists, while Tags and CustomColumns
        /// start null, so only the latter two need null checks.
        /// </summary>
        public IList<CustomFieldValueModel> CustomFields { get; set; } = new List<CustomFieldValueModel>();
        public IList<CustomDictionaryItemDto> CustomDictionaries { get; set; } = new List<CustomDictionaryItemDto>();
    }
}
