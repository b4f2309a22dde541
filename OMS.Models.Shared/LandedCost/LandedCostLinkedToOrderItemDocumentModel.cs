/*
 * Row describing a landed cost linked to an order item: the order it came from, vendor or
 * customer, amounts, quantity applied, the item and the landed cost source document.
 * FromOrderItemName may hold several names joined by semicolons; Map splits it into FromOrderItems
 * so each distinct name appears once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.LandedCost;

public class LandedCostLinkedToOrderItemDocumentModel : BaseDto
{
    public long? FromOrderId { get; set; }
    public BusinessObjectType FromOrderType { get; set; }

    /// <summary>
    /// Is source landed cost order of fixed asset.
    /// </summary>
    public bool IsAssetCapitalized { get; set; }

    public string FromOrderNumber { get; set; }
    public long? FromOrderItemId { get; set; }
    public string FromOrderItemName { get; set; }
    public DateTime FromOrderDate { get; set; }
    public string VendorName { get; set; }
    public string CustomerName { get; set; }
    public decimal Amount { get; set; }
    public decimal AmountPerItem { get; set; }
    public long OrderItemId { get; set; }
    public long? OrderId { get; set; }
    public long OrderItemType { get; set; }
    public decimal QtyApplied { get; set; }
    public string CreatedBy { get; set; }
    public long ItemId { get; set; }
    public string ItemName { get; set; }
    public string ItemDescription { get; set; }
    public DateTime? CreateDate { get; set; }
    public LandedCostSplitModeType Type { get; set; }

    /// <summary>
    /// Id of landed cost source(invoice, bill, ship order etc)
    /// </summary>
    public long SourceOrderId { get; set; }

    /// <summary>
    /// Type of landed cost source
    /// </summary>
    public BusinessObjectType SourceOrderType { get; set; }

    /// <summary>
    /// Number of landed cost source
    /// </summary>
    public string SourceOrderNumber { get; set; }

    /// <summary>
    /// Starts as an empty list, so Map can add to it without a null check.
    /// </summary>
    public IList<NameDto> FromOrderItems { get; set; } = new List<NameDto>();

    public void Map()
    {
        if (string.IsNullOrEmpty(FromOrderItemName))
        {
            return;
        }

        // De-duplicates, then sorts: "B;A;B" yields A then B. Empty parts between separators stay
        // as names, and Distinct is case-sensitive, so "a" and "A" both remain.
        var uniqueItemNames = FromOrderItemName.Split(';').ToList().Distinct().OrderBy(x => x).ToList();
        foreach (var fromItemName in uniqueItemNames)
        {
            // Skips names already present, including ones added before Map ran, so calling Map
            // twice adds nothing new.
            if (FromOrderItems.Count(x => x.Name == fromItemName) == 0)
            {
                // Entries carry a name and type None only.
                FromOrderItems.Add(new NameDto { Name = fromItemName, BusinessObjectType = BusinessObjectType.None });
            }
        }
    }
}
