/*
 * Holds a reduced item row: name, parent name and id, description, keywords, SKU, cost, tax code
 * and the serialized flag, plus custom data. It implements ICustomColumnsInfoModel. CustomFields
 * and CustomDictionaries start as empty collections, while CustomColumns starts as null.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using Newtonsoft.Json;
using OMS.Shared.Common.Interfaces;

namespace OMS.Models.Shared.ExcelModels;

public class ItemInfo : ICustomColumnsInfoModel
{
    public string ItemName { get; set; }

    public string ParentItemName { get; set; }

    public long? ParentItemId { get; set; }

    public string Description { get; set; }

    public string Keywords { get; set; }

    public string SKU { get; set; }

    public decimal? ItemCost { get; set; }

    public string TaxCode { get; set; }

    /// <summary>
    /// Nullable, so null means unspecified rather than false.
    /// </summary>
    public bool? SerializedItem { get; set; }

    public bool Error { get; set; }
    public string ErrorReason { get; set; }

    public Dictionary<string, string> CustomColumns { get; set; }

    public IList<CustomFieldValueModel> CustomFields { get; set; } = [];

    public IList<CustomDictionaryItemDto> CustomDictionaries { get; set; } = [];
}
