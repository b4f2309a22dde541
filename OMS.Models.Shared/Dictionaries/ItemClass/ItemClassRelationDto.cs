/*
 * Pairs the BaseDto base with an item class list and declares IItemClassRelation.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Interfaces;
using OMS.Shared.Common.Enums;
using System.Collections.Generic;

namespace OMS.Models.Shared.Dictionaries.ItemClass
{
    public class ItemClassRelationDto : BaseDto, IItemClassRelation
    {
        public List<NameDescriptionDto> ItemClasses { get; set; }
    }
}
