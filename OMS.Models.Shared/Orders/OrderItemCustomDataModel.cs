/*
 * Holds an order item's custom values: field text and dictionary items, each map keyed by a long
 * id and starting empty.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Dictionaries.CustomDictionary;

namespace OMS.Models.Shared.Orders
{
    public class OrderItemCustomDataModel
    {
        public Dictionary<long, string> Fields { get; set; } = new Dictionary<long, string>();
        public Dictionary<long, CustomDictionaryItemDto> Dictionaries { get; set; } = new Dictionary<long, CustomDictionaryItemDto>();
    }
}
