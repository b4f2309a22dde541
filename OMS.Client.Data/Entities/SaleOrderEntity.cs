/*
 * A locally saved sale order with three JSON columns: Json holds the SaveSaleOrderModel,
 * MerchantJson holds the credit card payment contracts and SalesModelJson holds a SaleOrderModel.
 * Flags mark whether it was synced, saved as a draft or temporary. Each Set method serializes with
 * Json.NET, and each matching reader deserializes.
 */
using System;
using OMS.Domain.Models.SaleOrders;
using OMS.Client.Data.Entities.Base;
using OMS.Models.Shared.Payment.Save;
using OMS.Models.Shared.SaleOrder.Save;
using Newtonsoft.Json;

namespace OMS.Client.Data.Entities;

public class SaleOrderEntity : ClientBaseEntity<SaveSaleOrderModel>
{
    public virtual bool SyncedToLive { get; set; }

    public virtual string MerchantJson { get; set; }
    public virtual string SalesModelJson { get; set; }

    public virtual bool SaveDraft { get; set; }
    public virtual bool TemporaryOrder { get; set; }

    public virtual void SetMerchantJson(PaymentCreditCardContract[] obj)
    {
        // A null array returns early, so any MerchantJson already stored is kept rather than
        // cleared.
        if (obj is null)
            return;
            
        MerchantJson = JsonConvert.SerializeObject(obj);
    }
    
    public virtual PaymentCreditCardContract[] MerchantJsonObject()
    {
        // When nothing is stored, this returns an empty array rather than null, so callers can
        // enumerate the result directly.
        if (string.IsNullOrEmpty(MerchantJson))
            return Array.Empty<PaymentCreditCardContract>();

        return JsonConvert.DeserializeObject<PaymentCreditCardContract[]>(MerchantJson);
    }
    
    public virtual void SetModelJson(SaleOrderModel model)
    {
        // There is no null check here: Json.NET writes a null model as the text "null", and
        // ModelJsonObject reads that back as null.
        SalesModelJson = JsonConvert.SerializeObject(model);
    }
    
    public virtual SaleOrderModel ModelJsonObject()
    {
        if (string.IsNullOrEmpty(SalesModelJson))
            return null;

        return JsonConvert.DeserializeObject<SaleOrderModel>(SalesModelJson);
    }
}
