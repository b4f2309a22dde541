/*
 * Builds the display text for an inventory count row's trigger: a short summary and a longer
 * details line. Both are formatted from resource templates and prefer the trigger's own location
 * name over the row's.
 */
using OMS.Models.Shared.InventoryCount.Edit;
using OMS.Shared.Common.Extensions;

namespace OMS.ViewModels.InventoryCount.Edit
{   public class InventoryCountTriggerText
    {   public string Summary(InventoryCountRowTriggerDto trigger, string rowLocationName)
        {   if (trigger == null)
            {   return null;
            }
            // Without pick figures, the summary shows only the reason enum's name instead of
            // formatting quantities.
            if (!trigger.HasPickFigures)
            {   return trigger.Reason.GetEnumName();
            }
            return string.Format(Resources.Dictionary.m_inventoryCountTriggerPicked, trigger.PickedQty,
                LocationName(trigger, rowLocationName), trigger.RecordedQtyAtPick);
        }

        public string Details(InventoryCountRowTriggerDto trigger, string rowLocationName,
            decimal? expectedWhenCreated, decimal? currentExpected)
        {   if (trigger == null)
            {   return null;
            }
            // Details formats every value whether or not HasPickFigures is set, so the template's
            // argument order must match this list.
            return string.Format(Resources.Dictionary.m_inventoryCountTriggerDetails,
                trigger.Reason.GetEnumName(),
                LocationName(trigger, rowLocationName),
                trigger.RecordedQtyAtPick,
                trigger.PickedQty,
                expectedWhenCreated,
                currentExpected);
        }

        /// <summary>
        /// A null or whitespace-only trigger location falls back to rowLocationName, which may
        /// itself be null.
        /// </summary>
        private string LocationName(InventoryCountRowTriggerDto trigger, string rowLocationName)
        {   if (!string.IsNullOrWhiteSpace(trigger.LocationName))
            {   return trigger.LocationName;
            }
            return rowLocationName;
        }
    }
}
