/*
 * Links an inside order item id to an outside one; either id may be null.
 */
namespace OMS.Models.Shared.Messaging
{
    public class  MultiStructureItemRelationModel
    {
        public long? InsideOrderItemId { get; set; }
        public long? OutsideOrderItemId { get; set; }
    }
}
