/*
 * Lets the user pick a shipment day and an optional time window in a popup. It then writes the
 * result into the bindable ShipmentDate, ShipmentDateFrom and ShipmentDateTo values, a display
 * label and a serialized Message. Inside the popup, the calendar and the preset-day, time-frame
 * and preset-time pickers edit working values (SelectedDate, SelectedPresetDay, PresetTimeFrom,
 * PresetTimeTo); Apply_Click copies them into the shipment values, while Cancel_Click and
 * ClearDateClick reset them. Changes that arrive from outside flow back through property-changed
 * callbacks, which resync the calendar, the matched preset day, the time fields and the label. A
 * shared _suppressEvent flag stops the control's own writes from re-entering the picker handlers,
 * and _message carries the prefix and suffix used in the label and in Message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using OMS.Models.Shared.PresetSettings;
using OMS.Models.Shared.Settings;
using OMS.Resources;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Enums;

namespace OMS.Controls
{
    /// <summary>
    ///     Interaction logic for ShippingDateAndTimeControl.xaml
    /// </summary>
    public partial class ShippingDateAndTimeControl
    {
        #region Static Fields

        /// <summary>
        /// Read only in OnPopupCtrlOpened: when false, opening the popup skips the preset
        /// drop-downs and goes straight to OpenAdditionalContent.
        /// </summary>
        public static readonly DependencyProperty CanSetTimeProperty =
            DependencyProperty.Register("CanSetTime", typeof(bool), typeof(ShippingDateAndTimeControl),
                new PropertyMetadata(false));

        /// <summary>
        /// When false, Apply_Click leaves ShipmentDateFrom and ShipmentDateTo as they are,
        /// UpdateFromAndToTimes copies no times back, and choosing a preset time does not fill the
        /// time fields.
        /// </summary>
        public static readonly DependencyProperty ShowTimeSelectorProperty =
            DependencyProperty.Register("ShowTimeSelector", typeof(bool), typeof(ShippingDateAndTimeControl),
                new FrameworkPropertyMetadata(defaultValue: true, flags: FrameworkPropertyMetadataOptions.None));

        public static readonly DependencyProperty ShowDateSelectorProperty =
            DependencyProperty.Register("ShowDateSelector", typeof(bool), typeof(ShippingDateAndTimeControl),
                new FrameworkPropertyMetadata(defaultValue: true, flags: FrameworkPropertyMetadataOptions.None));

        /// <summary>
        ///     The presets property
        /// </summary>
        public static readonly DependencyProperty PresetDaysProperty =
            DependencyProperty.Register("PresetDays", typeof(ObservableCollection<PresetDaySettingDto>),
                typeof(ShippingDateAndTimeControl),
                new FrameworkPropertyMetadata(defaultValue: null,
                    flags: FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    propertyChangedCallback: PresetDaysChanged));

        /// <summary>
        ///     The selected preset day property
        /// </summary>
        public static readonly DependencyProperty SelectedPresetDayProperty =
            DependencyProperty.Register("SelectedPresetDay", typeof(PresetDaySettingDto), typeof(ShippingDateAndTimeControl),
                new FrameworkPropertyMetadata(defaultValue: null,
                    flags: FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// The default instance is created once in the metadata, so every control that does not set
        /// its own options shares it; its PresetDate, TimeFrame and PresetTime flags pick which
        /// drop-down opens next, checked in that order.
        /// </summary>
        public static readonly DependencyProperty AutoOpenOptionsProperty =
            DependencyProperty.Register(nameof(AutoOpenOptions), typeof(AutoOpenShippingDateTimeOptions), typeof(ShippingDateAndTimeControl),
                new PropertyMetadata(new AutoOpenShippingDateTimeOptions()));

        /// <summary>
        ///     The presets property
        /// </summary>
        public static readonly DependencyProperty PresetTimesProperty =
            DependencyProperty.Register("PresetTimes", typeof(ObservableCollection<PresetTimeSettingDto>),
                typeof(ShippingDateAndTimeControl),
                new FrameworkPropertyMetadata(defaultValue: null,
                    flags: FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    propertyChangedCallback: PresetTimesChanged));

        /// <summary>
        ///     The selected preset time property
        /// </summary>
        public static readonly DependencyProperty SelectedPresetTimeProperty =
            DependencyProperty.Register("SelectedPresetTime", typeof(PresetTimeSettingDto), typeof(ShippingDateAndTimeControl),
                new FrameworkPropertyMetadata(defaultValue: null,
                    flags: FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Unlike the From and To values, this one is not two-way by default; any change runs
        /// OnSelectedTimeChanged, which moves the calendar to the new day.
        /// </summary>
        public static readonly DependencyProperty ShipmentDateProperty =
            DependencyProperty.Register("ShipmentDate", typeof(DateTime?), typeof(ShippingDateAndTimeControl),
                new UIPropertyMetadata(defaultValue: null, propertyChangedCallback: OnSelectedTimeChanged));

        /// <summary>
        /// Setting true calls OpenPopup and false calls ClosePopup; the callback runs only when the
        /// value actually changes, so setting the same value twice does nothing.
        /// </summary>
        public static readonly DependencyProperty IsOpenProperty =
            DependencyProperty.Register("IsOpen", typeof(bool), typeof(ShippingDateAndTimeControl),
                new UIPropertyMetadata(defaultValue: false, propertyChangedCallback: OnIsOpenChanged));

        /// <summary>
        /// Shares OnSelectedTimeChanged with ShipmentDate, so an outside change refreshes the time
        /// fields and the label.
        /// </summary>
        public static readonly DependencyProperty ShipmentDateFromProperty =
            DependencyProperty.Register("ShipmentDateFrom", typeof(DateTime?), typeof(ShippingDateAndTimeControl),
                new FrameworkPropertyMetadata(defaultValue: null,
                    flags: FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    propertyChangedCallback: OnSelectedTimeChanged));

        public static readonly DependencyProperty ShipmentDateToProperty =
            DependencyProperty.Register("ShipmentDateTo", typeof(DateTime?), typeof(ShippingDateAndTimeControl),
                new FrameworkPropertyMetadata(defaultValue: null,
                    flags: FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    propertyChangedCallback: OnSelectedTimeChanged));

        /// <summary>
        /// Working time of day for the window start; Apply_Click treats TimeSpan.Zero as unset, so
        /// midnight can never be applied as a start.
        /// </summary>
        public static readonly DependencyProperty PresetTimeFromProperty =
            DependencyProperty.Register("PresetTimeFrom", typeof(TimeSpan?), typeof(ShippingDateAndTimeControl),
                new FrameworkPropertyMetadata(defaultValue: null,
                    flags: FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Working time of day for the window end; zero is dropped on apply in the same way as
        /// PresetTimeFrom.
        /// </summary>
        public static readonly DependencyProperty PresetTimeToProperty =
            DependencyProperty.Register("PresetTimeTo", typeof(TimeSpan?), typeof(ShippingDateAndTimeControl),
                new FrameworkPropertyMetadata(defaultValue: null,
                    flags: FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Output label, rebuilt by UpdateDisplayDate from the shipment values, the time frame and
        /// the message prefix and suffix.
        /// </summary>
        public static readonly DependencyProperty DisplayDateTimeProperty =
            DependencyProperty.Register("DisplayDateTime", typeof(string), typeof(ShippingDateAndTimeControl),
                new FrameworkPropertyMetadata(defaultValue: null,
                    flags: FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Working date inside the popup; Apply_Click keeps only its date part for ShipmentDate,
        /// and a null value clears ShipmentDate.
        /// </summary>
        public static readonly DependencyProperty SelectedDateProperty =
            DependencyProperty.Register("SelectedDate", typeof(DateTime?), typeof(ShippingDateAndTimeControl),
                new FrameworkPropertyMetadata(defaultValue: null,
                    flags: FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Serialized form of the applied choice; setting it from outside deserializes it into
        /// _message through OnMessageChanged.
        /// </summary>
        public static readonly DependencyProperty MessageProperty = DependencyProperty.Register("Message",
            typeof(string), typeof(ShippingDateAndTimeControl),
            new UIPropertyMetadata(defaultValue: null, propertyChangedCallback: OnMessageChanged));

        /// <summary>
        /// A change here reruns OnSelectedTimeChanged so the label picks up the new suffix;
        /// InitDate ignores the string value because it is not a DateTime.
        /// </summary>
        public static readonly DependencyProperty SufixProperty =
            DependencyProperty.Register(nameof(Sufix), typeof(string), typeof(ShippingDateAndTimeControl),
                new UIPropertyMetadata(defaultValue: null, propertyChangedCallback: OnSelectedTimeChanged));

        /// <summary>
        /// None needs no time, LowRate needs both bounds, and any other frame needs only a start;
        /// ValidateTime, TimesFilter and Apply_Click branch on this.
        /// </summary>
        public static readonly DependencyProperty SelectedTimeFrameProperty =
            DependencyProperty.Register(nameof(SelectedTimeFrame), typeof(TimeFrameType),
                typeof(ShippingDateAndTimeControl),
                new FrameworkPropertyMetadata(TimeFrameType.None,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Default view over PresetTimes with TimesFilter applied, built in
        /// CreatePresetTimesCollection and refreshed when the time frame changes.
        /// </summary>
        public static readonly DependencyProperty FilteredTimesProperty =
            DependencyProperty.Register(nameof(FilteredTimes), typeof(ICollectionView),
                typeof(ShippingDateAndTimeControl),
                new PropertyMetadata(defaultValue: null));

        public static readonly DependencyProperty AdditionalContentProperty =
            DependencyProperty.Register(nameof(AdditionalContent), typeof(object),
                typeof(ShippingDateAndTimeControl),
                new PropertyMetadata(defaultValue: null));

        public static readonly DependencyProperty AdditionalContentDirectionProperty =
            DependencyProperty.Register(nameof(AdditionalContentDirection), typeof(AdditionalContentDirection),
                typeof(ShippingDateAndTimeControl),
                new PropertyMetadata(defaultValue: AdditionalContentDirection.ThirdColumn));

        /// <summary>
        /// Starts true, turns false 500 ms after the popup opens and true again when it closes;
        /// while it is true the selection handlers do not open the next drop-down.
        /// </summary>
        public static readonly DependencyProperty IgnoreOpenPopupProperty =
            DependencyProperty.Register(nameof(IgnoreOpenPopup), typeof(bool),
                typeof(ShippingDateAndTimeControl),
                new PropertyMetadata(defaultValue: true));

        /// <summary>
        /// Executed with a null parameter after Apply_Click has written the new values, just before
        /// the popup closes.
        /// </summary>
        public static readonly DependencyProperty AfterApplyCommandProperty =
            DependencyProperty.Register(nameof(AfterApplyCommand),
                typeof(ICommand),
                typeof(ShippingDateAndTimeControl));

        /// <summary>
        /// When true, OpenPopup puts today in an empty calendar, which can in turn select a
        /// matching preset day.
        /// </summary>
        public static readonly DependencyProperty SetTodayByDefaultProperty =
            DependencyProperty.Register(nameof(SetTodayByDefault),
                typeof(bool),
                typeof(ShippingDateAndTimeControl),
                new PropertyMetadata(defaultValue: true));

        public static readonly DependencyProperty RequireTruckTypeProperty =
            DependencyProperty.Register(nameof(RequireTruckType),
                typeof(bool),
                typeof(ShippingDateAndTimeControl),
                new PropertyMetadata(defaultValue: true));

        #endregion

        /// <summary>
        /// Modulus in GetDay, keeping weekday offsets in the range 0 to 6.
        /// </summary>
        private const int DaysInWeek = 7;
        /// <summary>
        /// Set while the control writes its own values so the picker handlers and
        /// UpdateFromAndToTimes return early; each writer resets it afterwards.
        /// </summary>
        private bool _suppressEvent;

        /// <summary>
        /// End of the day, used as the LowRate window end when no end time was chosen.
        /// </summary>
        private readonly TimeSpan _endTime = new TimeSpan(hours: 23, minutes: 59, seconds: 59);

        /// <summary>
        /// Holds the prefix and suffix shared by the label and Message; GetMessage refreshes it
        /// from the current preset day and Sufix before each use.
        /// </summary>
        private ShipmentDateAndTimeMessage _message = new ShipmentDateAndTimeMessage();

        public ShippingDateAndTimeControl()
        {
            // PopupCtrl exists only after InitializeComponent, so the subscriptions must come
            // after it.
            InitializeComponent();

            PopupCtrl.Opened += OnPopupCtrlOpened;
            PopupCtrl.Closed += PopupCtrl_Closed;
        }

        public bool IgnoreOpenPopup
        {
            get => (bool)GetValue(IgnoreOpenPopupProperty);
            set => SetValue(IgnoreOpenPopupProperty, value);
        }

        public AdditionalContentDirection AdditionalContentDirection
        {
            get => (AdditionalContentDirection)GetValue(AdditionalContentDirectionProperty);
            set => SetValue(AdditionalContentDirectionProperty, value);
        }

        public object AdditionalContent
        {
            get => GetValue(AdditionalContentProperty);
            set => SetValue(AdditionalContentProperty, value);
        }

        public ICollectionView FilteredTimes
        {
            get => (ICollectionView)GetValue(FilteredTimesProperty);
            set => SetValue(FilteredTimesProperty, value);
        }

        /// <summary>
        ///     Determines whether time selector is visible
        /// </summary>
        public bool ShowTimeSelector
        {
            get => (bool)GetValue(ShowTimeSelectorProperty);
            set => SetValue(ShowTimeSelectorProperty, value);
        }

        /// <summary>
        ///     Determines whether Date control selector is visible
        /// </summary>
        public bool ShowDateSelector
        {
            get => (bool)GetValue(ShowDateSelectorProperty);
            set => SetValue(ShowDateSelectorProperty, value);
        }

        /// <summary>
        ///     The preset days
        /// </summary>
        public ObservableCollection<PresetDaySettingDto> PresetDays
        {
            get => (ObservableCollection<PresetDaySettingDto>)GetValue(PresetDaysProperty);
            set => SetValue(PresetDaysProperty, value);
        }

        /// <summary>
        ///     The preset times
        /// </summary>
        public ObservableCollection<PresetTimeSettingDto> PresetTimes
        {
            get => (ObservableCollection<PresetTimeSettingDto>)GetValue(PresetTimesProperty);
            set => SetValue(PresetTimesProperty, value);
        }

        /// <summary>
        ///     The selected preset day
        /// </summary>
        public PresetDaySettingDto SelectedPresetDay
        {
            get => (PresetDaySettingDto)GetValue(SelectedPresetDayProperty);
            set => SetValue(SelectedPresetDayProperty, value);
        }

        public AutoOpenShippingDateTimeOptions AutoOpenOptions
        {
            get => (AutoOpenShippingDateTimeOptions)GetValue(AutoOpenOptionsProperty);
            set => SetValue(AutoOpenOptionsProperty, value);
        }

        /// <summary>
        ///     The selected preset time
        /// </summary>
        public PresetTimeSettingDto SelectedPresetTime
        {
            get => (PresetTimeSettingDto)GetValue(SelectedPresetTimeProperty);
            set => SetValue(SelectedPresetTimeProperty, value);
        }

        /// <summary>
        ///     Shipment date
        /// </summary>
        public DateTime? ShipmentDate
        {
            get => (DateTime?)GetValue(ShipmentDateProperty);
            set => SetValue(ShipmentDateProperty, value);
        }

        /// <summary>
        ///     Whether a truck type is required
        /// </summary>
        public bool RequireTruckType
        {
            get => (bool)GetValue(RequireTruckTypeProperty);
            set => SetValue(RequireTruckTypeProperty, value);
        }

        /// <summary>
        ///     Ussed to open popup programmatically
        /// </summary>
        public bool IsOpen
        {
            get => (bool)GetValue(IsOpenProperty);
            set => SetValue(IsOpenProperty, value);
        }

        /// <summary>
        ///     Shipment date from
        /// </summary>
        public DateTime? ShipmentDateFrom
        {
            get => (DateTime?)GetValue(ShipmentDateFromProperty);
            set => SetValue(ShipmentDateFromProperty, value);
        }

        /// <summary>
        ///     Shipment date to
        /// </summary>
        public DateTime? ShipmentDateTo
        {
            get => (DateTime?)GetValue(ShipmentDateToProperty);
            set => SetValue(ShipmentDateToProperty, value);
        }

        /// <summary>
        ///     Preset time from
        /// </summary>
        public TimeSpan? PresetTimeFrom
        {
            get => (TimeSpan?)GetValue(PresetTimeFromProperty);
            set => SetValue(PresetTimeFromProperty, value);
        }

        /// <summary>
        ///     Preset time to
        /// </summary>
        public TimeSpan? PresetTimeTo
        {
            get => (TimeSpan?)GetValue(PresetTimeToProperty);
            set => SetValue(PresetTimeToProperty, value);
        }

        /// <summary>
        ///     The displayed date time
        /// </summary>
        public string DisplayDateTime
        {
            get => (string)GetValue(DisplayDateTimeProperty);
            set => SetValue(DisplayDateTimeProperty, value);
        }

        /// <summary>
        ///     The selected date
        /// </summary>
        public DateTime? SelectedDate
        {
            get => (DateTime?)GetValue(SelectedDateProperty);
            set => SetValue(SelectedDateProperty, value);
        }

        public string Message
        {
            get => (string)GetValue(MessageProperty);
            set => SetValue(MessageProperty, value);
        }

        public string Sufix
        {
            get => (string)GetValue(SufixProperty);
            set => SetValue(SufixProperty, value);
        }

        public TimeFrameType SelectedTimeFrame
        {
            get => (TimeFrameType)GetValue(SelectedTimeFrameProperty);
            set => SetValue(SelectedTimeFrameProperty, value);
        }

        public bool CanSetTime
        {
            get => (bool)GetValue(CanSetTimeProperty);
            set => SetValue(CanSetTimeProperty, value);
        }

        public ICommand AfterApplyCommand
        {
            get => (ICommand)GetValue(AfterApplyCommandProperty);
            set => SetValue(AfterApplyCommandProperty, value);
        }

        public bool SetTodayByDefault
        {
            get => (bool)GetValue(SetTodayByDefaultProperty);
            set => SetValue(SetTodayByDefaultProperty, value);
        }

        /// <summary>
        /// Click handler that flips the popup between open and closed through the same helpers used
        /// by IsOpen.
        /// </summary>
        public void TogglePopup(object sender, RoutedEventArgs e)
        {
            if (PopupCtrl.IsOpen)
            {
                ClosePopup();
                return;
            }
            OpenPopup();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Hooks the picker handlers once the template is applied, since they respond only
            // after that.
            AttachControlEvents();
        }

        /// <summary>
        /// Turns the working values into the applied shipment values and then closes the popup.
        /// Writes happen under suppression, so the calendar change that InitDate triggers does not
        /// re-run preset matching handlers, and the From/To copy-back is delayed until all three
        /// values are final.
        /// </summary>
        public void Apply_Click(object sender, RoutedEventArgs e)
        {
            _suppressEvent = true;
            if (SelectedDate != null)
            {
                // Only the day is kept: a SelectedDate at 15:30 becomes that day at 00:00 in local
                // kind, the base for both window bounds.
                ShipmentDate = DateTime.SpecifyKind(SelectedDate.Value.Date, DateTimeKind.Local);

                // Without a preset day the old preset name would survive as the label prefix,
                // because GetMessage keeps the existing prefix when no preset is selected.
                if (SelectedPresetDay == null)
                {
                    _message.Prefix = null;
                }

                if (PresetTimeFrom != null && PresetTimeFrom == TimeSpan.Zero)
                {
                    PresetTimeFrom = null;
                }

                if (PresetTimeTo != null && PresetTimeTo == TimeSpan.Zero)
                {
                    PresetTimeTo = null;
                }
                if (ShowTimeSelector)
                {
                    if (PresetTimeFrom != null)
                    {
                        // A start of 08:00 gives ShipmentDateFrom as the chosen day at 08:00.
                        ShipmentDateFrom = DateTime.SpecifyKind(ShipmentDate.Value.Date.Add(PresetTimeFrom.Value), DateTimeKind.Local);
                    }
                    else
                    {
                        ShipmentDateFrom = null;
                    }

                    // A preset flagged NotUseRange stands for a single time, so no window end is
                    // stored.
                    if (SelectedPresetTime is {NotUseRange: true})
                    {
                        ShipmentDateTo = null;
                    }
                    else if (SelectedTimeFrame == TimeFrameType.LowRate)
                    {
                        // LowRate always gets an end: a missing end time becomes 23:59:59 of the
                        // chosen day.
                        ShipmentDateTo = DateTime.SpecifyKind(ShipmentDate.Value.Date.Add(PresetTimeTo ?? _endTime), DateTimeKind.Local);
                    }
                    else if (PresetTimeTo != null)
                    {
                        ShipmentDateTo = DateTime.SpecifyKind(ShipmentDate.Value.Date.Add(PresetTimeTo.Value), DateTimeKind.Local);
                    }
                    else
                    {
                        ShipmentDateTo = null;
                    }
                }
            }
            else
            {
                ShipmentDate = null;
            }

            // With suppression lifted, the label is rebuilt and the applied From/To times are
            // copied back into the time fields so the popup shows what was stored.
            _suppressEvent = false;
            UpdateDisplayDate();
            UpdateFromAndToTimes();
            // A new string runs OnMessageChanged, which deserializes it back into _message.
            Message = GetMessage().ToString();
            AfterApplyCommand?.Execute(null);
            ClosePopup();
        }

        /// <summary>
        /// Discards the working edits by resetting to today with no presets or times; the applied
        /// shipment values and Message are left as they were.
        /// </summary>
        public void Cancel_Click(object sender, RoutedEventArgs e)
        {
            SelectedDate = DateTime.Now;
            SelectedPresetDay = null;
            SelectedPresetTime = null;
            PresetTimeFrom = null;
            PresetTimeTo = null;
            ClosePopup();
        }

        #region Private Methods

        /// <summary>
        /// Each picker funnels into a handler that checks _suppressEvent first.
        /// </summary>
        private void AttachControlEvents()
        {
            PresetDaysCombobox.SelectionChanged += PresetDaysCombobox_SelectionChanged;
            PresetTimesCombobox.SelectionChanged += PresetTimesCombobox_SelectionChanged;
            TimeUpDownFromControl.ValueChanged += PresetTime_ValueChanged;
            TimeUpDownToControl.ValueChanged += PresetTime_ValueChanged;
            CalendarControl.SelectedDatesChanged += CalendarControl_SelectionModeChanged;
            TimeFrameCombobox.SelectionChanged += TimeFrameComboboxOnSelectionChanged;
        }

        private void TimeFrameComboboxOnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_suppressEvent)
            {
                return;
            }

            // TimesFilter reads SelectedTimeFrame, so refreshing re-filters the preset times to
            // the ones that fit the new frame.
            FilteredTimes?.Refresh();
            if (TimeFrameCombobox.SelectedItem != null && (TimeFrameType)TimeFrameCombobox.SelectedItem != TimeFrameType.LowRate
                && (TimeFrameType)TimeFrameCombobox.SelectedItem != TimeFrameType.None)
            {
                PresetTimeTo = null;
            }
            else
            {
                PresetTimeTo = null;
            }

            // The required time fields differ by frame, so the Apply button and the error markers
            // are re-evaluated.
            ValidateTime();

            // Chains on to the preset-time drop-down only once the open popup has settled, which
            // IgnoreOpenPopup tracks.
            if (!IgnoreOpenPopup && PopupCtrl.IsOpen)
            {
                if (AutoOpenOptions.PresetTime)
                {
                    PresetTimesCombobox.IsDropDownOpen = true;
                }
                else
                {
                    OpenAdditionalContent();
                }
            }
        }

        /// <summary>
        /// A cleared calendar or missing preset list clears the preset day; otherwise the preset
        /// day is matched to the new date.
        /// </summary>
        private void CalendarControl_SelectionModeChanged(object sender, EventArgs e)
        {
            if (_suppressEvent)
            {
                return;
            }

            if (PresetDays is null || !CalendarControl.SelectedDate.HasValue)
            {
                SelectedPresetDay = null;
                return;
            }

            UpdatePresetDay();
        }

        /// <summary>
        ///     Gets presets by and recalculate days offsets from a new date
        /// </summary>
        private void UpdatePresetDay()
        {
            if (PresetDays is null || !CalendarControl.SelectedDate.HasValue)
            {
                return;
            }
            // Whole days from today to the calendar day, e.g. a date two days ahead gives 2, and
            // yesterday gives -1.
            var selectedDaysOffset = (int) (CalendarControl.SelectedDate.Value.Date - DateTime.Now.Date).TotalDays;

            PresetDaySettingDto selectedPresetDay = null;

            // The first non-null preset wins, either through an exact DaysOffset or through a
            // weekday type whose GetDay value equals the offset; GetDay only returns 0 to 6, so
            // weekday presets match only within the coming week.
            foreach (var presetDay in PresetDays)
            {
                if (presetDay is null)
                {
                    continue;
                }

                if (presetDay.DaysOffset == selectedDaysOffset || GetDay(presetDay.Type) == selectedDaysOffset)
                {
                    selectedPresetDay = presetDay;
                    break;
                }
            }

            // Assigning only on a change of reference avoids a needless change notification to
            // bindings.
            if(!ReferenceEquals(SelectedPresetDay, selectedPresetDay))
            {
                SelectedPresetDay = selectedPresetDay;
            }
        }

        /// <summary>
        /// Editing a time by hand means the values no longer come from a preset, so the preset time
        /// selection is dropped.
        /// </summary>
        private void PresetTime_ValueChanged(object sender, EventArgs e)
        {
            if (_suppressEvent)
            {
                return;
            }

            SelectedPresetTime = null;
            ValidateTime();
        }

        /// <summary>
        /// Sets the Apply button and the From/To error markers from SelectedTimeFrame and the two
        /// working times; the tooltips use resource strings.
        /// </summary>
        private void ValidateTime()
        {
            if (SelectedTimeFrame == TimeFrameType.None)
            {
                ApplyBtn.IsEnabled = true;
                InvalidTimeFromCanvas.Visibility = Visibility.Collapsed;
                InvalidTimeToCanvas.Visibility = Visibility.Collapsed;
                return;
            }

            // Frames other than None and LowRate need only a start; the end marker is always
            // hidden here.
            if (SelectedTimeFrame is not TimeFrameType.LowRate and not TimeFrameType.None)
            {
                var enabled = PresetTimeFrom != null;
                InvalidTimeFromCanvas.Visibility = enabled ? Visibility.Collapsed : Visibility.Visible;
                InvalidTimeToCanvas.Visibility = Visibility.Collapsed;

                if (!enabled)
                {
                    InvalidTimeFromCanvas.ToolTip = Dictionary.v_RequiredMessage;
                }

                ApplyBtn.IsEnabled = enabled;

                return;
            }

            // LowRate from here on: each missing bound is flagged as required.
            if (PresetTimeTo == null)
            {
                InvalidTimeToCanvas.ToolTip = Dictionary.v_RequiredMessage;
                InvalidTimeToCanvas.Visibility = Visibility.Visible;
            }

            if (PresetTimeFrom == null)
            {
                InvalidTimeFromCanvas.ToolTip = Dictionary.v_RequiredMessage;
                InvalidTimeFromCanvas.Visibility = Visibility.Visible;
            }

            // Both present: both markers show when the start is after the end, e.g. 14:00 to
            // 09:00.
            if (PresetTimeTo != null && PresetTimeFrom != null)
            {
                InvalidTimeFromCanvas.Visibility = PresetTimeFrom > PresetTimeTo ? Visibility.Visible : Visibility.Collapsed;
                InvalidTimeToCanvas.Visibility = PresetTimeFrom > PresetTimeTo ? Visibility.Visible : Visibility.Collapsed;

                if (PresetTimeFrom > PresetTimeTo)
                {
                    InvalidTimeFromCanvas.ToolTip = Dictionary.v_CantBeMoreThanTo;
                    InvalidTimeToCanvas.ToolTip = Dictionary.v_CantBeLessThanFrom;
                }
            }

            // Apply needs both bounds with the start strictly before the end; 10:00 to 10:00 shows
            // no marker but still disables Apply.
            ApplyBtn.IsEnabled = PresetTimeFrom < PresetTimeTo && PresetTimeFrom != null && PresetTimeTo != null;
        }

        private void PresetTimesCombobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_suppressEvent)
            {
                return;
            }

            // The drop-down items must be PresetTimeSettingDto or null, or this cast throws.
            SelectedPresetTime = (PresetTimeSettingDto) PresetTimesCombobox.SelectedItem;

            if (SelectedPresetTime != null && ShowTimeSelector)
            {
                // Only the time of day of each preset bound is taken; a bound the preset lacks
                // leaves the current field value untouched.
                if (SelectedPresetTime.PresetTimeFrom.HasValue)
                {
                    PresetTimeFrom = SelectedPresetTime.PresetTimeFrom.Value.TimeOfDay;
                }

                if (SelectedPresetTime.PresetTimeTo.HasValue)
                {
                    PresetTimeTo = SelectedPresetTime.PresetTimeTo.Value.TimeOfDay;
                }
            }

            ValidateTime();

            OpenAdditionalContent();
        }

        private void OpenAdditionalContent()
        {
            if (!IgnoreOpenPopup && AdditionalContent is UserControl content)
            {
            }
        }

        /// <summary>
        /// Moves the working date to the chosen preset day, then may open the next drop-down.
        /// </summary>
        private void PresetDaysCombobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_suppressEvent)
            {
                return;
            }

            // With no working date, the applied ShipmentDate becomes the starting point; it stays
            // if the preset yields no offset.
            if (SelectedDate == null)
            {
                if(ShipmentDate != null)
                {
                    SelectedDate = ShipmentDate.Value;
                }
            }

            SelectedPresetDay = (PresetDaySettingDto) PresetDaysCombobox.SelectedItem;

            if (SelectedPresetDay != null)
            {
                if (SelectedPresetDay.DaysOffset != null)
                {
                    // DateTime.Now keeps the current time of day, but Apply_Click later keeps only
                    // the date part.
                    SelectedDate = DateTime.Now.AddDays(SelectedPresetDay.DaysOffset.Value);
                }

                if (SelectedPresetDay.DaysOffset == null)
                {
                    // A preset without a fixed offset is resolved as a weekday; a type of 7 or
                    // more gives null and leaves the date as it is.
                    var day = GetDay(SelectedPresetDay.Type);

                    if (day != null)
                    {
                        SelectedDate = DateTime.Now.AddDays(day.Value);
                    }
                }
            }

            // Once the popup has settled, the next step opens in the order time frame, preset
            // time, then additional content.
            if (!IgnoreOpenPopup)
            {
                if (AutoOpenOptions.TimeFrame)
                {
                    TimeFrameCombobox.IsDropDownOpen = true;
                }
                else if (AutoOpenOptions.PresetTime)
                {
                    PresetTimesCombobox.IsDropDownOpen = true;
                }
                else
                {
                    OpenAdditionalContent();
                }
            }
        }

        /// <summary>
        /// Days from today to the next day whose DayOfWeek number equals the type's numeric value,
        /// with today as 0; values of 7 or more return null. Example: value 1 while today is
        /// DayOfWeek 3 gives (1 - 3 + 7) % 7 = 5.
        /// </summary>
        private int? GetDay(PresetDayType type)
        {
            var day = (int) type;

            if (day >= DaysInWeek)
            {
                return null;
            }

            return (day - (int) DateTime.Now.DayOfWeek + DaysInWeek) % DaysInWeek;
        }

        private void InitInfoFromMessage()
        {
            // An empty Message leaves _message and the label unchanged.
            if (string.IsNullOrEmpty(Message))
            {
                return;
            }

            // Refreshing first and then deserializing lets stored values overlay the current
            // preset and suffix.
            _message = GetMessage();
            _message.Deserialize(Message);

            // A differing suffix (ignoring case) is pushed into Sufix, whose callback rebuilds the
            // label; an equal one is not written, so no extra callback runs.
            if (_message.Sufix != null && !_message.Sufix.Equals(Sufix, StringComparison.InvariantCultureIgnoreCase))
            {
                Sufix = _message.Sufix;
            }

            UpdateDisplayDate();
        }

        private void UpdateDisplayDate()
        {
            _message = GetMessage();
            // The formatting of the label as a whole is left to DateFromToHelper.ToUiLabelFormat.
            DisplayDateTime = DateFromToHelper.ToUiLabelFormat(ShipmentDate, ShipmentDateFrom, ShipmentDateTo, ShowTimeSelector, SelectedTimeFrame, _message.Prefix, _message.Sufix);
        }

        /// <summary>
        /// Shows the applied window bounds in the time fields; it does nothing while suppressed or
        /// when the time selector is hidden, and a null bound leaves its field unchanged.
        /// </summary>
        private void UpdateFromAndToTimes()
        {
            if (_suppressEvent)
            {
                return;
            }

            if (!ShowTimeSelector)
            {
                return;
            }

            if (ShipmentDateFrom.HasValue)
            {
                PresetTimeFrom = ShipmentDateFrom.Value.TimeOfDay;
            }
            if (ShipmentDateTo.HasValue)
            {
                PresetTimeTo = ShipmentDateTo.Value.TimeOfDay;
            }
        }

        /// <summary>
        /// Acts only when the popup is closed; filling today in the calendar after opening fires
        /// the calendar handler, which can select a preset day.
        /// </summary>
        private void OpenPopup()
        {
            if (PopupCtrl != null && PopupCtrl.IsOpen == false)
            {
                PopupCtrl.IsOpen = true;
                if (SetTodayByDefault)
                {
                    if (CalendarControl.SelectedDate is null)
                    {
                        CalendarControl.SelectedDate = DateTime.Now.Date;
                    }
                }
            }
        }

        private void ClosePopup()
        {
            // Closing an already closed popup is a no-op.
            if (PopupCtrl == null || PopupCtrl.IsOpen != true)
            {
                return;
            }

            PopupCtrl.IsOpen = false;
        }

        /// <summary>
        ///     Response
        /// </summary>
        /// <returns></returns>
        private ShipmentDateAndTimeMessage GetMessage()
        {
            // Prefix and suffix only ever take new non-null values here, so clearing a preset or
            // Sufix does not clear the message; Apply_Click and ClearDateClick null the prefix
            // themselves.
            _message ??= new ShipmentDateAndTimeMessage();
            _message.Prefix = SelectedPresetDay?.DisplayName ?? _message.Prefix;
            _message.Sufix = Sufix ?? _message.Sufix;

            return _message;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        ///     The invoked after selected time changed callback.
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The e.</param>
        private static void OnSelectedTimeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The order matters: time fields first, then the label from the new values, then the
            // calendar and the matched preset day.
            if (d is ShippingDateAndTimeControl control)
            {
                control.UpdateFromAndToTimes();
                control.UpdateDisplayDate();
                control.InitDate(e.NewValue);
            }
        }

        private void InitDate(object value)
        {
            // Null, a non-date value such as the Sufix string, and DateTime.MinValue are all
            // ignored.
            if (value is not DateTime date)
            {
                return;
            }

            if (date != DateTime.MinValue)
            {
                CalendarControl.SelectedDate = date.Date;
                // The earlier flag state is restored, so a caller already suppressing, such as
                // Apply_Click, stays suppressed after this returns.
                var wasSuppressed = _suppressEvent;
                _suppressEvent = true;
                UpdatePresetDay();
                _suppressEvent = wasSuppressed;
            }
        }

        /// <summary>
        ///     The invoked after presets changed callback.
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The e.</param>
        private static void PresetDaysChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A new preset list may match the current calendar day differently, so the preset day
            // is matched again.
            if (d is ShippingDateAndTimeControl control)
            {
                control.UpdatePresetDay();
            }
        }

        private static void OnMessageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ShippingDateAndTimeControl control)
            {
                // Any change, including one made by Apply_Click itself, reloads _message from the
                // string.
                control.InitInfoFromMessage();
            }
        }

        private static void OnIsOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not ShippingDateAndTimeControl control)
            {
                return;
            }

            // Turns the bound IsOpen value into an open or close of the popup.
            if ((bool) e.NewValue)
            {
                control.OpenPopup();
            }
            else
            {
                control.ClosePopup();
            }
        }

        /// <summary>
        ///     The invoked after presets changed callback.
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The e.</param>
        private static void PresetTimesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ShippingDateAndTimeControl control)
            {
                // A new PresetTimes collection needs a new filtered view.
                control.CreatePresetTimesCollection();
            }
        }

        /// <summary>
        /// GetDefaultView returns the same view for the same collection, so the filter also applies
        /// wherever else that collection's default view is shown; a null PresetTimes keeps the
        /// previous view.
        /// </summary>
        private void CreatePresetTimesCollection()
        {
            if (PresetTimes != null)
            {
                FilteredTimes = CollectionViewSource.GetDefaultView(PresetTimes);
                FilteredTimes.Filter = TimesFilter;
                FilteredTimes.Refresh();
            }
        }

        /// <summary>
        /// Range presets show for None and LowRate, and single-time (NotUseRange) presets show for
        /// every other frame; each item must be a PresetTimeSettingDto.
        /// </summary>
        private bool TimesFilter(object item)
        {
            var presetDayTimeSetting = (PresetTimeSettingDto) item;

            if (!presetDayTimeSetting.NotUseRange && SelectedTimeFrame is TimeFrameType.LowRate or TimeFrameType.None)
            {
                return true;
            }

            if (presetDayTimeSetting.NotUseRange && SelectedTimeFrame is not TimeFrameType.LowRate and not TimeFrameType.None)
            {
                return true;
            }

            return false;
        }

        private void PopupCtrl_Closed(object sender, EventArgs e)
        {
            // Re-arms the guard so the next opening waits its delay again before the handlers
            // chain drop-downs.
            IgnoreOpenPopup = true;
        }

        /// <summary>
        /// Opens the first drop-down enabled in AutoOpenOptions, then waits 500 ms before letting
        /// the selection handlers auto-open further steps, so selections made during opening do not
        /// chain.
        /// </summary>
        private async void OnPopupCtrlOpened(object sender, EventArgs e)
        {
            if (CanSetTime)
            {
                if (AutoOpenOptions.PresetDate)
                {
                    PresetDaysCombobox.IsDropDownOpen = true;
                }
                else if (AutoOpenOptions.TimeFrame)
                {
                    TimeFrameCombobox.IsDropDownOpen = true;
                }
                else if (AutoOpenOptions.PresetTime)
                {
                    PresetTimesCombobox.IsDropDownOpen = true;
                }
                else
                {
                    OpenAdditionalContent();
                }
            }
            else
            {
                OpenAdditionalContent();
            }

            await System.Threading.Tasks.Task.Delay(millisecondsDelay: 500);

            IgnoreOpenPopup = false;
        }

        /// <summary>
        /// Clicking in the control closes every other open popup in the application but leaves this
        /// control's own popup open.
        /// </summary>
        private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            GetOpenPopups()
               .Where(c => !c.Equals(PopupCtrl))
               .ToList()
               .ForEach(c => c.IsOpen = false);
        }

        /// <summary>
        ///     Gets the visible popups.
        /// </summary>
        /// <returns></returns>
        public static IEnumerable<Popup> GetOpenPopups()
        {
            // Popup content is hosted in its own HwndSource whose root visual has the Popup as
            // parent, so walking the presentation sources finds the open popups.
            return PresentationSource.CurrentSources.OfType<HwndSource>()
               .Select(h => h.RootVisual).OfType<FrameworkElement>().Select(f => f.Parent).OfType<Popup>()
               .Where(p => p.IsOpen);
        }

        /// <summary>
        /// Resets both the working and the applied values under suppression, so the pickers'
        /// handlers do not fire while the fields are emptied; the label still refreshes through the
        /// property callbacks. The popup stays open.
        /// </summary>
        private void ClearDateClick(object sender, RoutedEventArgs e)
        {
            _suppressEvent = true;
            SelectedDate = null;

            if (_message != null)
            {
                // Cleared before ShipmentDate is nulled so the rebuilt label loses the preset
                // name.
                _message.Prefix = null;
            }

            SelectedTimeFrame = TimeFrameType.None;

            SelectedPresetDay = null;
            SelectedPresetTime = null;
            PresetTimeFrom = null;
            PresetTimeTo = null;
            ShipmentDate = null;
            ShipmentDateFrom = null;
            ShipmentDateTo = null;
            _suppressEvent = false;
            // With the frame back at None, this re-enables Apply and hides both error markers.
            ValidateTime();
        }

        #endregion
    }
}
