/*
 * One dictionary choice in an item variation: the dictionary as a NameDto, the chosen item,
 * position, required flag and additional charges.
 */
using System.Collections.Generic;
using OMS.Models.Shared.AdditionalCharge;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Dictionaries.CustomDictionary
{
    public class CustomDictionaryItemVariationModel
    {
        public NameDto Dictionary { get; set; }
        public CustomDictionaryItemDto Value { get; set; }
        public int Index { get; set; }
        public bool IsRequired { get; set; }
        /// <summary>
        /// Has no initializer and stays null until set.
        /// </summary>
        public IList<AdditionalChargeDto> AdditionalCharges { get; set; }
    }
}
