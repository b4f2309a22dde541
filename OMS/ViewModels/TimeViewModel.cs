/*
 * Edits a clock time in 12-hour form as Hours, Minutes and an IsAm flag. The SetValue overloads
 * load it from seconds, from hours and minutes, from a TimeSpan or from a DateTime. They write the
 * fields directly and leave them unchanged when given null, but always record useAm. AsTimeSpan
 * turns the 12-hour fields back into a 24-hour span, which AsSeconds and AsDateTime build on.
 * Hours and Minutes carry a required rule gated by IsRequired.
 */
namespace OMS.ViewModels
{
    using OMS.Core.Base;
    using OMS.ViewModels.Core.Attributes;
    using OMS.ViewModels.Core.Base;
    using OMS.ViewModels.Core.Navigation;
    using OMS.ViewModels.Core.Validation;
    using OMS.Utils.Helpers.Messenger;
    using MireDex.Client.Utils;
    using OMS.Shared.Common.Helpers;

    using System;
    using System.Globalization;
    using OMS.Shared.Common;

    public class TimeViewModel : ValidationViewModel
    {
        #region Declaration Section

        private int? _hours;
        private int? _minutes;
        private bool _isAm;
        private bool _useAm;
        private bool _isRequired;
        private WeakReferenceEx<IBaseViewModel> _parentViewModel;

        #endregion

        #region Constructors

        public TimeViewModel(IValidationManager validationManager, NavigationManager navigationManager, Messenger messenger, ViewParams viewParams) :
            base(validationManager, navigationManager, messenger, viewParams)
        {

        }
        #endregion

        #region Properties
        public IBaseViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<IBaseViewModel>(value);
        }
        public bool IsRequired => _isRequired;

        [RequiredRule(IsEnableValidationProperty = nameof(IsRequired))]
        public int? Hours { get => _hours; set => SetProperty(() => Hours, ref _hours, value); }

        [RequiredRule(IsEnableValidationProperty = nameof(IsRequired))]
        public int? Minutes { get => _minutes; set => SetProperty(() => Minutes, ref _minutes, value); }

        public bool IsAm { get => _isAm; set => SetProperty(() => IsAm, ref _isAm, value); }

        public bool UseAm => _useAm;

        #endregion

        #region Public Methods

        /// <summary>
        /// Unhandled errors count as invalid before the ordinary validation errors are checked.
        /// </summary>
        public virtual bool IsValid() 
        {
            if (HasUnhandledErrors)
            {
                return false;
            }

            return !HasErrors;
        }

        /// <summary>
        /// The time counts as present only when both Hours and Minutes hold values. Otherwise every
        /// conversion returns null.
        /// </summary>
        public bool Has()
        {
            return Hours.HasValue && Minutes.HasValue;
        }

        /// <summary>
        /// Goes through the TimeSpan overload, so 50400 seconds (14:00) gives Hours 2 with IsAm
        /// false.
        /// </summary>
        public void SetValue(double? seconds, bool useAm = true)
        {
            TimeSpan? time = seconds is null ? null : TimeSpan.FromSeconds(Convert.ToDouble(seconds));
            SetValue(time, useAm);
        }

        /// <summary>
        /// A null hour means no time at all, while a null minute counts as zero. Hours 25 normalise
        /// to one day and one hour, which leaves Hours 1.
        /// </summary>
        public void SetValue(int? hours, int? minutes, bool useAm = true)
        {
            TimeSpan? time = hours is null ? (TimeSpan?)null : new TimeSpan(hours.Value, minutes ?? 0, 0);
            SetValue(time, useAm);
        }
      
        /// <summary>
        /// Only the time-of-day part is used, and hours above 12 drop by 12. At 13:05 this gives
        /// Hours 1, Minutes 5, PM. Midnight 00:15 keeps Hours 0 with AM, which AsTimeSpan maps back
        /// to 00:15. Noon keeps 12 with PM.
        /// </summary>
        public void SetValue(TimeSpan? timespan, bool useAm = true)
        {
            if (timespan != null)
            {
                _hours = TrimHours(timespan.Value.Hours);
                _minutes = timespan.Value.Minutes;
                var time = DateTime.Today + timespan.Value;
                _isAm = time.ToString("tt", CultureInfo.GetCultureInfo("en-US")) == "AM";
            }

            _useAm = useAm;
        }

        /// <summary>
        /// The "hh" format gives 12 for both midnight and noon. The AM/PM flag tells them apart: 12
        /// AM converts back to 0, and 12 PM stays 12.
        /// </summary>
        public void SetValue(DateTime? date, bool useAm = true)
        {
            if (date != null)
            {
                var time = date.Value;
                _hours = Convert.ToInt32(time.ToString("hh"));
                _minutes = Convert.ToInt32(time.ToString("mm"));
                _isAm = time.ToString("tt", CultureInfo.GetCultureInfo("en-US")) == "AM";
            }
            _useAm = useAm;
        }

        /// <summary>
        /// Joins today's local date to the converted time. For example, Hours 7 with PM gives today
        /// at 19:00.
        /// </summary>
        public DateTime? AsDateTime()
        {
            if (!Has())
            {
                return null;
            }

            var now = DateTime.Now.Date;

            return now.Add(AsTimeSpan().Value);
        }

        public double? AsSeconds()
        {
            var timespan = AsTimeSpan();

            return timespan?.TotalSeconds;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// For PM, 12 is added except to 12 itself, so 7 PM gives 19 and 12 PM stays 12. For AM, 12
        /// becomes 0, so 12:30 AM gives 00:30.
        /// </summary>
        private TimeSpan? AsTimeSpan()
        {
            if (!Has())
            {
                return null;
            }

            var hours = Hours;
            var minutes = Minutes;
            
            if (!IsAm)
            {
                hours += hours == 12 ? 0 : 12;
            }
            else
            {
                hours = hours == 12 ? 0 : hours;
            }

            return new TimeSpan(hours.Value, minutes.Value, 0);
        }

        private int? TrimHours(int? hours)
        {
            return hours == null ? null : hours.Value > 12 ? hours.Value - 12 : hours.Value;
        }

        #endregion
    }
}
