/*
 * Translates between a flags value holding several weekdays and a list of DayOfWeek values, using
 * one lookup table in both directions. A stored integer mask goes through the enum overload, so a
 * null mask gives no days.
 */
using System;
using System.Collections.Generic;
using OMS.Shared.Common.Enums.InventoryCount;

namespace OMS.Shared.Common.Helpers
{
    /// <summary>
    /// Converts between the stored weekday mask and plain System.DayOfWeek values.
    /// </summary>
    public class InventoryCountWeekdaysHelper
    {
        /// <summary>
        /// One entry per DayOfWeek; every conversion goes through this table, so bits or values not
        /// in it are ignored.
        /// </summary>
        private readonly IDictionary<DayOfWeek, InventoryCountWeekdays> _flags;

        public InventoryCountWeekdaysHelper()
        {
            _flags = new Dictionary<DayOfWeek, InventoryCountWeekdays>
            {
                { DayOfWeek.Sunday, InventoryCountWeekdays.Sunday },
                { DayOfWeek.Monday, InventoryCountWeekdays.Monday },
                { DayOfWeek.Tuesday, InventoryCountWeekdays.Tuesday },
                { DayOfWeek.Wednesday, InventoryCountWeekdays.Wednesday },
                { DayOfWeek.Thursday, InventoryCountWeekdays.Thursday },
                { DayOfWeek.Friday, InventoryCountWeekdays.Friday },
                { DayOfWeek.Saturday, InventoryCountWeekdays.Saturday }
            };
        }

        public IList<DayOfWeek> ToDaysOfWeek(InventoryCountWeekdays weekdays)
        {
            var result = new List<DayOfWeek>();

            foreach (var entry in _flags)
            {
                // A day counts only when all its flag bits are set; the None check keeps a zero
                // flag, which would match any mask, out of the result.
                if ((weekdays & entry.Value) == entry.Value && entry.Value != InventoryCountWeekdays.None)
                {
                    result.Add(entry.Key);
                }
            }

            return result;
        }

        public IList<DayOfWeek> ToDaysOfWeek(int? storedMask)
        {
            return ToDaysOfWeek((InventoryCountWeekdays)(storedMask ?? 0));
        }

        public InventoryCountWeekdays FromDaysOfWeek(IEnumerable<DayOfWeek> days)
        {
            InventoryCountWeekdays result = InventoryCountWeekdays.None;

            if (days == null)
            {
                return result;
            }

            // Repeated days OR in the same bit, so duplicates do not change the mask; a DayOfWeek
            // value missing from the table is skipped.
            foreach (var day in days)
            {
                if (_flags.TryGetValue(day, out var flag))
                {
                    result |= flag;
                }
            }

            return result;
        }
    }
}
