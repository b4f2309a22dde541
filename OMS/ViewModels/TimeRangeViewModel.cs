/*
 * Edits a time-of-day range whose From and To ends are required only while ValidationEnabled is
 * true. SetValue and GetValue convert to and from a TimeRangeDto that stores seconds. On the way
 * in they add TimeZoneHelper.UtcOffset hours, and on the way out they subtract them, so a value
 * loaded and then read back comes out unchanged.
 */
namespace OMS.ViewModels
{
    #region Using Directives

    using OMS.Core.Base;
    using OMS.Shared.Common;
    using OMS.Shared.Common.DateRange;
    using OMS.Shared.Common.Helpers;
    using OMS.ViewModels.Core.Attributes;
    using OMS.ViewModels.Core.Base;
    using OMS.ViewModels.Core.Navigation;
    using OMS.ViewModels.Core.Validation;
    using OMS.Utils.Helpers.Messenger;
    using MireDex.Client.Utils;
    using MireDex.Client.ViewModels;

    using System;

    #endregion

    public class TimeRangeViewModel : ValidationViewModel
    {
        #region Declaration Section

        private TimeSpan? _from;
        private TimeSpan? _to;
        private bool _validationEnabled;
        private WeakReferenceEx<IBaseViewModel> _parentViewModel;

        #endregion

        #region Constructors

        public TimeRangeViewModel(IValidationManager validationManager, NavigationManager navigationManager, Messenger messenger, ViewParams viewParams) :
            base(validationManager, navigationManager, messenger, viewParams)
        {

        }

        #endregion

        #region Properties
        /// <summary>
        /// Held weakly, so the range does not keep its parent alive. The getter returns null until
        /// a parent is set.
        /// </summary>
        public IBaseViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<IBaseViewModel>(value);
        }
        /// <summary>
        /// Position of the range in the stored list; 0 is the fixed first line.
        /// </summary>
        public int Index { get; set; }
        /// <summary>
        /// Revalidates both ends at once, so switching validation on shows missing-value errors
        /// right away and switching it off clears them.
        /// </summary>
        public bool ValidationEnabled
        {
            get => _validationEnabled;
            set
            {
                _validationEnabled = value;

                Validate(() => From);
                Validate(() => To);
            }
        }

        [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(ValidationEnabled))]
        public TimeSpan? From { get => _from; set => SetProperty(() => From, ref _from, value); }

        [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(ValidationEnabled))]
        public TimeSpan? To { get => _to; set => SetProperty(() => To, ref _to, value); }

        #endregion

        #region Public Methods

        /// <summary>
        /// Writes the fields directly, so no change notice or validation runs. With offset 2, From
        /// 3600 becomes 03:00. The sum is not wrapped at 24 hours: 82800 becomes 1.01:00:00.
        /// </summary>
        public void SetValue(TimeRangeDto dto)
        {
            var utcOffset = TimeZoneHelper.UtcOffset;

            _from = dto.From == null ? (TimeSpan?)null : TimeSpan.FromSeconds((double)dto.From) + TimeSpan.FromHours((double)utcOffset);
            _to = dto.To == null ? (TimeSpan?)null : TimeSpan.FromSeconds((double)dto.To) + TimeSpan.FromHours((double)utcOffset);
        }

        /// <summary>
        /// Clears both ends without raising change notices.
        /// </summary>
        public void InitDefaultValue()
        {
            _from = null;
            _to = null;
        }

        /// <summary>
        /// Reverses SetValue. With offset 2, From 03:00 becomes 3600 seconds, and a null end stays
        /// null in the DTO.
        /// </summary>
        public TimeRangeDto GetValue()
        {
            var utcOffset = TimeZoneHelper.UtcOffset;

            var from = From != null ? From - TimeSpan.FromHours((double)utcOffset) : (TimeSpan?)null;
            var to = To != null ? To - TimeSpan.FromHours((double)utcOffset) : (TimeSpan?)null;

            return new TimeRangeDto { From = from?.TotalSeconds, To = to?.TotalSeconds };
        }

        #endregion
    }
}
