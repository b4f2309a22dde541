/*
 * Parameter handed to the special orders panel, carrying the selected customer.
 */
using OMS.Models.Shared.Customer;

namespace OMS.ViewModels.SaleOrder.PointOfSale.DetailedPanels.Models;

public class PosSpecialOrdersPanelModel
{
       public CustomerShortDto Customer { get; set; }
}
