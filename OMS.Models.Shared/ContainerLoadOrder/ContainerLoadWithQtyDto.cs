/*
 * Adds a decimal Qty to NameDto's fields, pairing a named container load with a quantity.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.ContainerLoadOrder;

public class ContainerLoadWithQtyDto : NameDto
{
    public decimal Qty { get; set; }
}
