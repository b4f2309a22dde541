/*
 * Describes a named e-commerce file, with its attachment type, attached to an optional order.
 */
using OMS.ECommerce.Models.Files.Enums;
using OMS.Models.Shared.Base;

namespace OMS.ECommerce.Models.Files;

public class ECommerceFileModel : NameDto
{
    public long? OrderId { get; set; }
    public ECommerceFileAttachmentType FileType { get; set; }
}
