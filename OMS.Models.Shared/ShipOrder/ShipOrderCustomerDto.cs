/*
 * Named ship order entry with the customer's name and display name.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.ShipOrder
{
    public class ShipOrderCustomerDto : NameDto
    {
        public string CustomerName { get; set; }
        public string CustomerDisplayName { get; set; }
    }
}
