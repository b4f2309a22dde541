/*
 * Pairs a warehouse and a customer with an optional quantity; it is one entry in the DeliveryItems
 * list of a markered production request.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;

namespace OMS.Domain.Models.ProductionRequest
{
	public class ProductionMarkeredRequestAddStoreItemModel
	{
        public NameDto Warehouse { get; set; }

        public CustomerShortDto Customer { get; set; }

        public decimal? Qty { get; set; }
	}
}
