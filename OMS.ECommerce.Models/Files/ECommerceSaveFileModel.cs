/*
 * Details for saving a channel file: original name, size, source id, attachment type, and whether
 * it must be unique per order.
 */
using OMS.ECommerce.Models.Files.Enums;

namespace OMS.ECommerce.Models.Files;

public class ECommerceSaveFileModel
{
    public long? ChannelId { get; set; }

    public string? OriginalFileName { get; set; }

    public long? FileSize { get; set; }

    public long? SourceId { get; set; }

    public ECommerceFileAttachmentType FileType { get; set; }
    
    public bool ShouldBeUniqueForOrder { get; set; }
}
