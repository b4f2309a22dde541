/*
 * Contract for documents that carry a nullable status code, their business object type, and status
 * display text and color.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Enums;

public interface IStatusDocument
{
    public int? ObjectStatus { get; set; }
    public BusinessObjectType Type { get; set; }
    public string StatusValue { get; set; }
    public string StatusColor { get; set; }
}
