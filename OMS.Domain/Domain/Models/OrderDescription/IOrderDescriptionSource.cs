/*
 * Exposes a settable list of order description models.
 */
using System.Collections.Generic;

namespace OMS.Domain.Models.OrderDescription
{
    public interface IOrderDescriptionSource
    {
        List<OrderDescriptionModel> Descriptions { get; set; }
    }
}
