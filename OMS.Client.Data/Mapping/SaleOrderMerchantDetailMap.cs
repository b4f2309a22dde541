/*
 * Maps SaleOrderMerchantDetailEntity to SaleOrderMerchantDetails with the shared client columns,
 * the sync flag and the SaleOrderKey string. The payment type is stored as a number.
 */
using OMS.Client.Data.Core;
using OMS.Client.Data.Entities;
using OMS.Models.Shared.Payment.Merchant.Enums;
using FluentNHibernate.Mapping;

namespace OMS.Client.Data.Mapping;

public class SaleOrderMerchantDetailMap : ClassMap<SaleOrderMerchantDetailEntity>
{
    public SaleOrderMerchantDetailMap()
    {
        Table("[SaleOrderMerchantDetails]");

        this.MapClientBase();

        Map(x => x.SyncedToLive);
        Map(x => x.SaleOrderKey);
        
        Map(x => x.Type).CustomType<MerchantPaymentType>();
    }
}
