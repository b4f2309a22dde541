/*
 * Identifies a bulk action by its Guid, optionally narrowed by order type and order id.
 */
using System;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared
{
    public class BulkActionStatusKeyModel
    {
        public Guid ActionIdentifier { get; set; }
        public BusinessObjectType? OrderType { get; set; }
        public long? OrderId { get; set; }
    }
}
