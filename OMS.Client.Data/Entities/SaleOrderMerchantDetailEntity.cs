/*
 * A merchant payment record whose Json holds a MerchantPaymentSaveModel. It is tied to its sale
 * order by the SaleOrderKey string and carries a sync flag and a payment type.
 */
using OMS.Client.Data.Entities.Base;
using OMS.Models.Shared.Payment.Merchant;
using OMS.Models.Shared.Payment.Merchant.Enums;

namespace OMS.Client.Data.Entities;

public class SaleOrderMerchantDetailEntity : ClientBaseEntity<MerchantPaymentSaveModel>
{
    public virtual bool SyncedToLive { get; set; }
    public virtual string SaleOrderKey { get; set; }
    public virtual MerchantPaymentType Type { get; set; }
}
