/*
 * Plain data holder for splitting ship dates: sale-order and allocation warehouses, carrier,
 * shipping instructions, an optional customer id, an other-stores flag and a phone contact card.
 * It contains no logic.
 */
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Warehouse;
using OMS.Domain.Models.Customer.ContactCards;

namespace OMS.ViewModels.SaleOrder.Edit.Dialogs.Model;

public class SplitShipDatesDialogModel
{
    public WarehouseDto SaleOrderWarehouse { get; set; }

    public WarehouseDto AllocationWarehouse { get; set; }
    
    public CarrierDto Carrier { get; set; }

    public string ShippingInstructions { get; set; } 
    
    public long? CustomerId { get; set; }
    
    public bool CheckOtherStores { get; set; }
    
    public CustomerContactCardShortModel PhoneContactCard { get; set; }
}
