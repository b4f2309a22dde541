/*
 * A request to save a pick order with a target status, plus flags that turn off some checks on
 * changed or unreserved lines.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.PickOrder.Enums;
using OMS.Shared.Common.Enums.PickOrder;

namespace OMS.Models.Shared.PickOrder.Params;

public class SavePickOrderParam
{
    public PickOrderDto PickOrder { get; set; }

    public PickOrderStatus Status { get; set; }

    /// <summary>
    /// Not read from JSON, so only server code can set the sub-status.
    /// </summary>
    [JsonIgnore]
    public PickOrderSubStatus? SubStatus { get; set; }

    public bool SkipValidateDecreaseItems { get; set; }

    public bool SkipValidateNotReservedItems { get; set; }

    public bool IsNotQuickSave { get; set; }

    /// <summary>
    /// Not read from JSON, so a client cannot ask for this itself.
    /// </summary>
    [JsonIgnore]
    public bool AssignCurrentUserToPickers { get; set; }
}
