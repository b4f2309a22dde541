/*
 * Contract for a production request: a numbered request for a quantity of an item, optionally
 * linked by Id to assembly, sale and purchase order lines.
 */
namespace OMS.Models.Shared.ProductionRequest
{
    public interface IProductionRequest
    {
        long? Id { get; set; }
        
        string Number { get; set; }
        
        long ItemId { get; set; }
        
        decimal Qty { get; set; }
        long? AssemblyOrderItemId { get; set; }
        long? UnitOfMeasureId { get; set; }
        long? SaleOrderItemId { get; set; }
        long? PurchaseOrderItemId { get; set; }
        long? MarkerId { get; set; }
    }
}
