/*
 * Holds the activity strings for one order, given by id and type.
 */
using System.Collections.Generic;

using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared
{
    public class UserOrderActivityListDto
    {
        public long OrderId { get; set; }
        public BusinessObjectType OrderType { get; set; }
        public IList<string> Activities { get; set; }
    }
}
