/*
 * Plain data holders for an order's commission panel: the order's id and business-object type,
 * plus its item rows, each with an optional id, a name and a description.
 */
using System.Collections.Generic;
using OMS.Shared.Common.Enums;


namespace OMS.ViewModels.Commission.DetailedPanels.Models
{
    public class OrderCommissionsItemPanelModel 
    {
        public long? Id { get; set; }
        public string ItemName { get; set; }
        public string ItemDescription { get; set; }
    }
    
    public class OrderCommissionsPanelModel
    {
        public IList<OrderCommissionsItemPanelModel> OrderItems { get; set; }
        public long OrderId { get; set; }
        public BusinessObjectType OrderType { get; set; }
    }
}
