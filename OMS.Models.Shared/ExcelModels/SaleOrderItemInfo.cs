/*
 * Holds one sales order item row and implements both ICustomColumnsInfoModel and IItemSearchInfo.
 * It carries search fields, nullable quantity and rate, a tax code, tags as a string and as a
 * list, and custom data. CustomFields and CustomDictionaries start empty, while CustomColumns and
 * TagList start null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Shared.Common.Constants;
using OMS.Shared.Common.Interfaces;

namespace OMS.Models.Shared.ExcelModels;

public class SaleOrderItemInfo : ICustomColumnsInfoModel, IItemSearchInfo
{
    public string ItemName { get; set; }
    public string Description { get; set; }
    public string Barcode { get; set; }
    public string ChannelSku { get; set; }
    public string Tags { get; set; }
    public decimal? Qty { get; set; }
    public decimal? Rate { get; set; }
    public string TaxCode { get; set; }
    /// <summary>
    /// No initializer, so this is null until assigned, even when Tags has text.
    /// </summary>
    public IList<string> TagList { get; set; }
    public Dictionary<string, string> CustomColumns { get; set; }
    public IList<CustomFieldValueModel> CustomFields { get; set; } = [];
    public IList<OMS.Models.Shared.Dictionaries.CustomDictionary.CustomDictionaryItemDto> CustomDictionaries { get; set; } = [];
}
