/*
 * Carries the error text and the same-lot allocation check result that the error dialog reads from
 * ViewParams.
 */
using OMS.Models.Shared.SaleOrder.Lots;

namespace OMS.ViewModels.SaleOrder.Lots.Models
{
    public class CanAllocateFromSameLotErrorModel
    {
        public string ErrorMessage { get; set; }
        public CanAllocateSaleOrderItemsFromSameLotResult Model { get; set; }
    }
}
