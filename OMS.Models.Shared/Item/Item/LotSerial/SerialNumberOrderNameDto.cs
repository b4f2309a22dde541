/*
 * Pairs a serial number with an order number. The empty constructor leaves both null, and the
 * other constructor sets both.
 */
namespace OMS.Models.Shared.Item.Item.LotSerial
{
    public class SerialNumberOrderNameDto
    {
        public SerialNumberOrderNameDto()
        {
        }

        public SerialNumberOrderNameDto(string serialNumber, string orderNumber)
        {
            SerialNumber = serialNumber;
            OrderNumber = orderNumber;
        }

        public string? SerialNumber { get; set; }
        public string? OrderNumber { get; set; }
    }
}
