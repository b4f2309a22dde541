/*
 * Reads a gift card DTO through the base entity, adds the local Id as OfflineId, and flattens it
 * into a list-row DTO, returning null when no DTO comes back.
 */
using System.Linq;
using OMS.Client.Data.Entities.Base;
using OMS.Models.Shared.GiftCards;

namespace OMS.Client.Data.Entities;

public class GiftCardEntity : ClientBaseEntity<GiftCardDto>
{
    public virtual string Number { get; set; }

    public virtual GiftCardListDto ListModel()
    {
        var giftCard = JsonObject();
        if (giftCard == null)
            return null;
    
        // OpenBalance sums OriginalAmount over the transactions (amounts 50 and -20 give 30) and
        // falls back to zero when Transactions is null; WarehouseName is null when there is no
        // warehouse.
        var listModel = new GiftCardListDto
        {
            Id = giftCard.Id,
            Number = giftCard.Number,
            CreateDate = giftCard.CreateDate,
            Amount = giftCard.Amount,
            OpenBalance = giftCard.Transactions?.Sum(x=> x.OriginalAmount) ?? decimal.Zero,
            WarehouseName = giftCard.Warehouse?.Name,
            Active = giftCard.Active
        };
        return listModel;
    }

    public override GiftCardDto JsonObject()
    {
        var model = base.JsonObject();
        if (model == null)
            return null;
        // Stamps the local Id, which stays null until the record has been inserted.
        model.OfflineId = Id;

        return model;
    }
}
