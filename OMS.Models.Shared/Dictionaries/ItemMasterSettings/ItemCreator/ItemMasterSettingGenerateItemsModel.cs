/*
 * Input for generating items: a FakeItemId, dictionary selections keyed by long id each holding
 * several value ids, and field values keyed by long id.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Dictionaries.ItemMasterSettings.ItemCreator
{
    public class ItemMasterSettingGenerateItemsModel
    {
        public long? FakeItemId { get; set; }

        public Dictionary<long, IList<long>> DictionaryValues { get; set; }

        public Dictionary<long, string> FieldValues { get; set; }
    }
}
