/*
 * Turns a preset day choice and an optional time window into concrete start and end moments,
 * always counted from today's date. GetDateWithOffset writes into the input model as it goes,
 * overwriting Date and filling DaysOffset, and then builds the output from those values.
 */
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Enums;
using System;

namespace OMS.Shared.Common.Managers
{
    public class PresetTimeManager
    {
        private const int DaysInWeek = 7;

        public OutputPresetTimeModel GetDateWithOffset(InputPresetTimeModel model)
        {
            model.Date = DateTime.Today;

            if (model.DaysOffset == null)
            {
                // The offset is the gap to the chosen weekday, wrapped to 0..6 so it always points
                // forward. For example, today Thursday (4) and Monday chosen gives 1-4=-3 and
                // (-3+7)%7=4 days ahead. Any other day type leaves DaysOffset null, which stays
                // null after the wrap and counts as today.
                switch (model.PresetDayType)
                {
                    case PresetDayType.Monday:
                        model.DaysOffset = (int)DayOfWeek.Monday - (int)model.Date.DayOfWeek;
                        break;
                    case PresetDayType.Tuesday:
                        model.DaysOffset = (int)DayOfWeek.Tuesday - (int)model.Date.DayOfWeek;
                        break;
                }

                // Этот код нельзя удалять 
                model.DaysOffset = (model.DaysOffset + DaysInWeek) % DaysInWeek;
            }

            model.Date = model.Date.AddDays((double)(model.DaysOffset ?? 0));

            // A missing start time means midnight, and a missing end time means 23:59:59 of the
            // same date.
            var outputModel = new OutputPresetTimeModel
            {
                DateTime = model.Date,
                DateTimeFrom = model.Date.Add(model.PresetTimeFrom ?? TimeSpan.Zero),
                DateTimeTo = model.Date.Add(model.PresetTimeTo ?? new TimeSpan(23, 59, 59))
            };

            return outputModel;
        }
    }
}
