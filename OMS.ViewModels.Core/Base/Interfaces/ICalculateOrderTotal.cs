/*
 * Contract for an order view model that recalculates its total and updates a tax item, exposing
 * the selected customer, warehouse and shipping address alongside.
 */
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Taxes;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Models.Address;

namespace OMS.ViewModels.Core.Base.Interfaces
{
    public interface ICalculateOrderTotal
    {
        CustomerShortDto SelectedCustomer { get; }
        WarehouseDto Warehouse { get; }
        OrderAddressDto OrderShippingAddress { get; }
        void CalculateTotalAmount();

        void UpdateTaxItem(TaxItemDto taxItem);
    }
}
