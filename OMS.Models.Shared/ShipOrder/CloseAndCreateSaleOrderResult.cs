/*
 * Close-and-create outcome: a success flag, the new sale order's optional id and number, and an
 * error message.
 */
namespace OMS.Models.Shared.ShipOrder
{
    public class CloseAndCreateSaleOrderResult
    {
         public bool Success { get; set; }       
        
         public long? NewSaleOrderId { get; set; }
         
         public string NewSaleOrderNumber { get; set; }
         
         public string ErrorMessage { get; set; }
    }
}
