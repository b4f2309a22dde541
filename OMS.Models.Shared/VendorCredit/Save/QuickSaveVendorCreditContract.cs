/*
 * Narrow save request for a vendor credit that changes only its reference number, labels, custom
 * dictionary values and custom fields. Lines, totals and other header data are left out of the
 * payload.
 */
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Shared.Common.Models;
using System.Collections.Generic;

namespace OMS.Models.Shared.VendorCredit.Save;

public class QuickSaveVendorCreditContract : IContainsCustomDictionary, IIdModel, IContainsCustomFields
{
    public long? Id { get; set; }
    public string ReferenceNumber { get; set; }
    public IList<LabelDto> Labels { get; set; }
    public IList<CustomDictionaryOrderValueModel> CustomDictionaries { get; set; }
    public IList<CustomFieldValueModel> CustomFields { get; set; }
}
