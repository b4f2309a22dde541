/*
 * Summarizes a brand with an optional image id and three non-nullable counts.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Crm;

public class CrmBrandDto: NameDto
{
    public long? ImageId { get; set; }
    public long RequestsCount { get; set; }
    public long RespCount { get; set; }
    public long OrdersCount { get; set; }
}
