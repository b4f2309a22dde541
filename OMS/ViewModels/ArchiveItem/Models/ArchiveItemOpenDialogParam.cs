/*
 * Everything the archive dialogs need from the caller: the search text, the item type and custom
 * fields for a new item, and the context used to load selling items.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Shared.Common.Enums.Item;
using OMS.UnitOfMeasure.Models.Enums;

namespace OMS.ViewModels.ArchiveItem.Models;

public class ArchiveItemOpenDialogParam
{
	public string Search { get; set; }
	public long? WarehouseId { get; set; }
	/// <summary>
	/// New items default to a single item unless the caller sets another type.
	/// </summary>
	public ItemType ItemType { get; set; } = ItemType.SingleItem;
	public UnitOfMeasureBusinessObjectType UnitOfMeasureBusinessObjectType { get; set; }
	public long? CustomerId { get; set; }
	public long? VendorId { get; set; }
	/// <summary>
	/// Both lists start empty rather than null and are passed as is into the new-item dialog model.
	/// </summary>
	public IList<CustomFieldValueModel> CustomFields { get; set; } = new List<CustomFieldValueModel>();
	public IList<CustomDictionaryItemDto> CustomDictionaries { get; set; } = new List<CustomDictionaryItemDto>();
}
