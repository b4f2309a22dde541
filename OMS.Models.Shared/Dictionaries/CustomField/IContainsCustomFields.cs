/*
 * Contract for an IIdModel that also carries a list of custom field values.
 */
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Shared.Common.Models;
using System.Collections.Generic;

namespace OMS.Models.Shared.Dictionaries.CustomField
{
    public interface IContainsCustomFields : IIdModel
    {
        IList<CustomFieldValueModel> CustomFields { get; set; }
    }
}
