/*
 * Describes one item variation: a question with a required flag, its options, custom field and
 * dictionary values, item-details selection flags, a raw CustomsJson string and an optional image
 * id. Id and ItemId are nullable, so a variation can exist before it is saved.
 */
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Server.Core.DataContracts;
using System.Collections.Generic;

namespace OMS.Models.Shared.Item
{
	public class ItemVariationContract
	{
		public long? Id { get; set; }
		public long? ItemId { get; set; }
		public string Question { get; set; }
        public bool Required { get; set; }
		/// <summary>
		/// Options, CustomFields and CustomDictionaries have no initializer, so each is null unless
		/// it is set.
		/// </summary>
		public IList<ItemVariationOptionContract> Options { get; set; }

        public IList<CustomFieldValueModel> CustomFields { get; set; }
        public IList<CustomDictionaryItemVariationModel> CustomDictionaries { get; set; }

        public bool ShowItemSelectionOnItemDetails { get; set; }
        public bool ItemSelectionOnItemDetailsIsRequired { get; set; }

        public string CustomsJson { get; set; }

        /// <summary>Stored file id of the variation's image; null when it has none.</summary>
        public long? ImageId { get; set; }
	}
}
