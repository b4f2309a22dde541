/*
 * A named, described shipping type with a flag marking it global.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Dictionaries.ShippingType
{
    public class ShippingTypeDto : NameDescriptionDto
    {
        public bool IsGlobal { get; set; }
    }
}
