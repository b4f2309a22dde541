using System.Collections.Generic;

namespace OMS.Models.Shared.Interfaces;

public interface ITargetOrderDescription
{
    /// <summary>Order ID appropriate type for specific Entity.
    long? Id { get; set; }

    /// <summary>Editor description lines. Allow to show all description lines.
    IList<OrderDescriptionDto> Descriptions { get; set; }
}
