/*
 * Edits a duration split into nullable Days, Hours and Minutes, and converts it back to a TimeSpan
 * or to total seconds. A component left null adds nothing. The result is null only when all three
 * are null.
 */
using MireDex.Client.ViewModels;
using System;
using System.Globalization;

namespace OMS.ViewModels
{
    public class TimeIntervalViewModel : NotificationObject
    {
        private int? _days;
        private int? _hours;
        private int? _minutes;

        /// <summary>
        /// All three parts stay null, so AsTimeSpan returns null until one of them is set.
        /// </summary>
        public TimeIntervalViewModel()
        {

        }

        /// <summary>
        /// The TimeSpan constructor carries overflow upward, so hours 25 and minutes null give Days
        /// 1, Hours 1, Minutes 0. Both null give zeros, not nulls.
        /// </summary>
        public TimeIntervalViewModel(int? hours, int? minutes) :
            this(new TimeSpan(hours ?? 0, minutes ?? 0, 0))
        {

        }
        public TimeIntervalViewModel(TimeSpan? time)
        {
            if (time != null)
            {
                // The value is written out and parsed back with a fixed culture before being
                // split. Seconds are dropped: 1.02:30:45 becomes Days 1, Hours 2, Minutes 30.
                TimeSpan _t = System.TimeSpan.Parse(time.Value.ToString(), CultureInfo.GetCultureInfo("en-US"));
                _days = Convert.ToInt32(_t.ToString("dd"));
                _hours = Convert.ToInt32(_t.ToString("hh"));
                _minutes = Convert.ToInt32(_t.ToString("mm"));
            }
        }

        public int? Days { get => _days; set => SetProperty(ref _days, value); }

        public int? Hours { get => _hours; set => SetProperty(ref _hours, value); }

        public int? Minutes { get => _minutes; set => SetProperty(ref _minutes, value); }

        /// <summary>
        /// Sums whichever parts are set, starting from zero once any part exists. For example, Days
        /// null, Hours 2 and Minutes 30 give 02:30:00, and AsSeconds then returns 9000.
        /// </summary>
        public TimeSpan? AsTimeSpan()
        {
            TimeSpan? ts = null;

            if (Days != null)
            {
                ts = TimeSpan.FromDays((double)Days);
            }
            if (Hours != null)
            {
                ts = ts.GetValueOrDefault() + TimeSpan.FromHours((double)Hours);
            }
            if (Minutes != null)
            {
                ts = ts.GetValueOrDefault() + TimeSpan.FromMinutes((double)Minutes);
            }

            return ts;
        }

        public double? AsSeconds()
        {
            var ts = AsTimeSpan();
            return ts?.TotalSeconds;
        }
    }
}
