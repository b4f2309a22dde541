/*
 * Extends the scheduling plan base with pick status, landed costs, assembly order and related
 * orders, and rebuilds an item list from four comma-joined strings. Those strings are hidden from
 * JSON, and UpdateItems must run after they are set to fill Items, the serialized form.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Models.Schedule.Common.Base.Objects;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Models.Shared;
using System.Linq;
using System;
using Newtonsoft.Json;

namespace OMS.Models.Schedule.Production
{
    public class ProductionSchedulingDto : SchedulingPlanDtoBase
    {
        public bool UnRead { get; set; }
        public PickedStatus PickedStatus { get; set; }
        public decimal? LandedCostAmount { get; set; }
        public decimal? LandedCostAmountPerQty { get; set; }
        public long? AssemblyOrderId { get; set; }
        public IList<NameDto> RelatedOrders { get; set; } = null!;
        [JsonIgnore]
        public string ItemIds { get; set; } = null!;
        [JsonIgnore]
        public string ItemNames { get; set; } = null!;
        [JsonIgnore]
        public string ItemDescriptions { get; set; } = null!;
        [JsonIgnore]
        public string ItemQtys { get; set; } = null!;
        public IList<NameQtyDescriptionDto> Items { get; set; } = null!;
        /// <summary>
        /// Splits the four strings in parallel and builds items only when every count matches. For
        /// example ids "5,7,5", names "A,B,A", descriptions "NULL,x,NULL" and quantities "1,2,3"
        /// give item 5 (A, no description, 1) and item 7 (B, x, 2); the second 5 is skipped as a
        /// duplicate id.
        /// </summary>
        public void UpdateItems()
        {
            long[] itemIds = ItemIds?.Split(',').Select(x => Convert.ToInt64(x))?.ToArray();
            if (itemIds is { Length: > 0 })
            {
                string[] itemNames = ItemNames?.Split(',');
                if (itemNames is { Length: > 0 })
                {
                    string[] itemDescriptions = ItemDescriptions.Split(',');
                    // Convert.ToDecimal parses each part with the current culture.
                    decimal[] itemQtys = ItemQtys?.Split(',').Select(x => Convert.ToDecimal(x))?.ToArray();
                    // On any count mismatch Items keeps whatever value it had before; it is not
                    // cleared.
                    if (itemIds.Length == itemNames.Length && itemNames.Length == itemDescriptions.Length && itemDescriptions.Length == itemQtys.Length)
                    {
                        Items = new List<NameQtyDescriptionDto>();
                        for (var i = 0; i < itemNames.Length; i++)
                        {
                            if (!Items.Any(x => x.Id == itemIds[i]))
                            {
                                var productionItem = new NameQtyDescriptionDto
                                {
                                    Id = itemIds[i],
                                    Name = itemNames[i],
                                    Qty = itemQtys[i],
                                };
                                // The literal "NULL" marks a missing description and leaves
                                // Description unset.
                                if (itemDescriptions[i] != "NULL")
                                {
                                    productionItem.Description = itemDescriptions[i];
                                }
                                Items.Add(productionItem);
                            }
                        }
                    }
                }
            }
        }
    }
}
