/*
 * Constant header texts for the work order list: number and source, item and description, ordered
 * and received quantities, status and template.
 */
namespace OMS.Shared.Common.Columns
{
    public class WorkOrderListColumns
    {
        /// <summary>
        /// The key is "WorkOrders", not the class name.
        /// </summary>
        public const string TableKey = "WorkOrders";
        public const string Number = "Number";
        public const string SourceNumber = "Source #";
        public const string ItemName = "Item Name";
        public const string Description = "Description";
        public const string OrderedQty = "Ordered Qty";
        public const string ReceivedQty = "Received Qty";
        public const string Status = "Status";
        public const string Template = "Template";
    }
}
