/*
 * Variation custom values keyed by long id: nullable long values for custom dictionaries and
 * string values for custom fields.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Item.VendorItem
{
    public class ItemVariationCustomsModel
    {
        public Dictionary<long, ItemVariationCustomsValueModel<long?>> CustomDictionaries { get; set; }
        public Dictionary<long, ItemVariationCustomsValueModel<string>> CustomFields { get; set; }
    }
}
