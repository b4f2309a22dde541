/*
 * A BaseDto that carries one object's custom field values through IContainsCustomFields and
 * IIdModel.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Models;

namespace OMS.Models.Shared.Dictionaries.CustomField
{
    public class CustomFieldRelationDto : BaseDto, IContainsCustomFields, IIdModel
    {
        public IList<CustomFieldValueModel> CustomFields { get; set; }
    }
}
