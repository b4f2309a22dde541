/*
 * File attachment kinds: None, LtlLabel and OmsPackingSlip.
 */
namespace OMS.ECommerce.Models.Files.Enums
{
    public enum ECommerceFileAttachmentType
    {
        None,
        LtlLabel,
        OmsPackingSlip
    }
}
