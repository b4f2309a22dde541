/*
 * Holds one markered production request: the item set item, its quantity, the chosen marker,
 * optional split and minimum order quantities, work order template and warehouse. It also holds a
 * DeliveryItems list of warehouse and customer quantities, which has no initializer and is null
 * until set.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item.ItemSetItem;
using OMS.Models.Shared.Markers;

namespace OMS.Domain.Models.ProductionRequest
{
    public class ProductionMarkeredRequestModel: IdModel
    {
        public ItemSetItemDto Item { get; set; }
        
        public decimal? Qty { get; set; }
        
        public MarkerShortDto SelectedMarker { get; set; }

        public decimal? SplitQty { get; set; }
    
        public decimal? MinOrderQty { get; set; }
    
        public NameDto WorkOrderTemplate { get; set; }
        
        public NameDto Warehouse { get; set; }
        
        public IList<ProductionMarkeredRequestAddStoreItemModel> DeliveryItems { get; set; }
    }
}
