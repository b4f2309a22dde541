/*
 * Two lists of NameIndexDto: one for custom fields, one for custom dictionaries.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Orders
{
    public class OrderCustomDataInfoModel
    {
        public IList<NameIndexDto> Fields { get; set; }
        public IList<NameIndexDto> Dictionaries { get; set; }
    }
}
