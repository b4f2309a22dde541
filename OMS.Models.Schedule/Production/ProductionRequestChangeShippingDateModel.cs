using OMS.Models.Shared.Base;

namespace OMS.Models.Schedule.Production;

/// <summary>
/// Request options and handling changes of item dates
/// </summary>
public class ProductionRequestChangeShippingDateModel
{
    /// <summary>
    /// A null Date can be sent for the request.
    /// </summary>
    public long RequestId { get; set; }
    public DateTime? Date { get; set; }
}
