/*
 * A custom field's value on an object, with field identity, type, position and additional charges.
 * Setting CustomField copies that field's Id and Name into the inherited Id and Name, so both line
 * up at the moment of assignment.
 */
using System;
using System.Collections.Generic;
using OMS.Models.Shared.AdditionalCharge;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.CustomField;

namespace OMS.Models.Shared.Dictionaries.CustomField
{
    public class CustomFieldValueModel : NameDto
    {
        public Guid? CustomFieldRelationId { get; set; }
        public bool IsRequired { get; set; }
        public string Value { get; set; }
        public string Code { get; set; }
        public long? CustomFieldId { get; set; }
        public int Index { get; set; }
        public CustomFieldType Type { get; set; }

        private CustomFieldListItemDto _customField;

        /// <summary>
        /// The custom field an item variation selector is built from; setting it takes over its id and name.
        /// </summary>
        public CustomFieldListItemDto CustomField
        {
            get => _customField;
            set
            {
                _customField = value;
                // Assigning null clears the backing field but leaves Id and Name as they were.
                if (value != null)
                {
                    // The copy happens only in this setter, so later edits on either object are
                    // not mirrored, and CustomFieldId is not touched. For example, assigning a
                    // field with Id 5 and Name Color leaves this model with Id 5 and Name Color.
                    Id = value.Id;
                    Name = value.Name;
                }
            }
        }

        public IList<AdditionalChargeDto> AdditionalCharges { get; set; }
    }
}
