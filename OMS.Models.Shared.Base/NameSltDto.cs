/*
 * Name entry that carries a container load order status, a container number and a quantity.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Base
{
    public class NameSltDto : NameDto
    {
        public OMS.Shared.Common.Enums.ContainerLoadOrder.ContainerLoadOrderStatus Status { get; set; }
        public string ContainerNumber { get; set; }
        public decimal Qty { get; set; }
    }
}
