/*
 * Named entry with a customer name and an optional quantity.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.ShipOrder
{
    public class ShipOrderCustomerShortDto : NameDto
    {
        public ShipOrderCustomerShortDto()
        {
        }

        /// <summary>
        /// Copies Id, Name and BusinessObjectType from dto; a null dto throws.
        /// </summary>
        public ShipOrderCustomerShortDto(NameDto dto) : base(dto.Id, dto.Name, dto.BusinessObjectType)
        {
        }

        public string CustomerName { get; set; }
        public decimal? Qty { get; set; }
    }
}
