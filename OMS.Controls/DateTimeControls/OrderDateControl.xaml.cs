/*
 * A WPF control for picking an order date. It shows a popup with a calendar, preset-day,
 * time-frame and preset-time lists, from/to time pickers and a message box, and writes the chosen
 * values back as an OrderDateModel. Opening the popup, or assigning OrderDate, runs Init, which
 * copies the model into the popup controls. Apply builds a new model from the controls, assigns
 * it, refreshes the label, runs AfterApplyCommand and closes the popup. All handlers share
 * _suppressEvent, so controls set from code do not fire the user-driven handlers back into each
 * other. AutoOpenNextControl then steps through the dropdowns as Settings allows.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.VisualStudio.Threading;
using OMS.Controls.ComboBoxEx;
using OMS.Domain.Enums;
using OMS.Models.Shared.PresetSettings;
using OMS.Models.Shared.Settings;
using OMS.Resources;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Enums;

namespace OMS.Controls.DateTimeControls;

public partial class OrderDateControl : IOrderDateControl
{
    private const int DaysInWeek = 7;
    /// <summary>
    /// While true, the selection and value handlers, Init and the auto-open chain return at once.
    /// Code that fills controls from code sets it first and resets it afterwards; if the reset were
    /// skipped, the control would stop reacting to the user.
    /// </summary>
    private bool _suppressEvent;
    /// <summary>
    /// End time used for a Between range when no end time is entered, so the range runs to the last
    /// second of the day.
    /// </summary>
    private readonly TimeSpan _endTime = new(23, 59, 59);

    public OrderDateControl()
    {
        InitializeComponent();
        // Matches a preset day to the preset calendar date once the combobox has its items.
        Loaded += OnLoaded;
    }

    /// <summary>
    /// Read only when the calendar date or preset selection changes, or on load; replacing the
    /// collection does not re-run matching.
    /// </summary>
    public static readonly DependencyProperty PresetDaysProperty =
        DependencyProperty.Register(nameof(PresetDays),
            typeof(ObservableCollection<PresetDaySettingDto>),
            typeof(OrderDateControl),
            new PropertyMetadata(default(PresetDaySettingDto)));

    public ObservableCollection<PresetDaySettingDto> PresetDays
    {
        get => (ObservableCollection<PresetDaySettingDto>)GetValue(PresetDaysProperty);
        set => SetValue(PresetDaysProperty, value);
    }

    /// <summary>
    /// Setting this rebuilds FilteredPresetTimes through OnPresetTimesChanged.
    /// </summary>
    public static readonly DependencyProperty PresetTimesProperty =
        DependencyProperty.Register(nameof(PresetTimes),
            typeof(ObservableCollection<PresetTimeSettingDto>),
            typeof(OrderDateControl),
            new PropertyMetadata(default(PresetTimeSettingDto), OnPresetTimesChanged));

    public ObservableCollection<PresetTimeSettingDto> PresetTimes
    {
        get => (ObservableCollection<PresetTimeSettingDto>)GetValue(PresetTimesProperty);
        set => SetValue(PresetTimesProperty, value);
    }

    /// <summary>
    /// The default view of PresetTimes, filtered by FilterTimes; it is refreshed each time the time
    /// frame changes.
    /// </summary>
    public static readonly DependencyProperty FilteredPresetTimesProperty =
        DependencyProperty.Register(nameof(FilteredPresetTimes),
            typeof(ICollectionView),
            typeof(OrderDateControl));

    public ICollectionView FilteredPresetTimes
    {
        get => (ICollectionView)GetValue(FilteredPresetTimesProperty);
        set => SetValue(FilteredPresetTimesProperty, value);
    }

    /// <summary>
    /// Every change re-runs Init through OnOrderDateChanged, unless suppression is held. An outside
    /// assignment therefore reloads the popup controls, and so does Apply.
    /// </summary>
    public static readonly DependencyProperty OrderDateProperty =
        DependencyProperty.Register(nameof(OrderDate),
            typeof(OrderDateModel),
            typeof(OrderDateControl),
            new PropertyMetadata(default(OrderDateModel), OnOrderDateChanged));

    public OrderDateModel OrderDate
    {
        get => (OrderDateModel)GetValue(OrderDateProperty);
        set => SetValue(OrderDateProperty, value);
    }

    /// <summary>
    /// Supplies SetTodayByDefault for Init, ShowTimeSelector for the label and AutoOpenOptions for
    /// the auto-open chain; a null value turns all three off.
    /// </summary>
    public static readonly DependencyProperty SettingsProperty =
        DependencyProperty.Register(nameof(Settings),
            typeof(OrderDateSettingsModel),
            typeof(OrderDateControl),
            new PropertyMetadata(default(OrderDateSettingsModel)));

    public OrderDateSettingsModel Settings
    {
        get => (OrderDateSettingsModel)GetValue(SettingsProperty);
        set => SetValue(SettingsProperty, value);
    }

    /// <summary>
    /// When set, its CanApply gates the Apply button in every time frame, and it receives the
    /// auto-open chain after the preset-time step.
    /// </summary>
    public static readonly DependencyProperty AdditionalContentProperty = DependencyProperty.Register(
        nameof(AdditionalContent),
        typeof(IAdditionalOrderDateControl),
        typeof(OrderDateControl), new PropertyMetadata(null));

    public IAdditionalOrderDateControl AdditionalContent
    {
        get => (IAdditionalOrderDateControl)GetValue(AdditionalContentProperty);
        set => SetValue(AdditionalContentProperty, value);
    }

    public static readonly DependencyProperty AdditionalContentDirectionProperty = DependencyProperty.Register(
        nameof(AdditionalContentDirection),
        typeof(AdditionalContentDirection),
        typeof(OrderDateControl), new PropertyMetadata(AdditionalContentDirection.SecondColumn));

    public AdditionalContentDirection AdditionalContentDirection
    {
        get => (AdditionalContentDirection)GetValue(AdditionalContentDirectionProperty);
        set => SetValue(AdditionalContentDirectionProperty, value);
    }

    /// <summary>
    /// Its change callback opens the popup on true and closes it on false.
    /// </summary>
    public static readonly DependencyProperty IsOpenProperty =
        DependencyProperty.Register(nameof(IsOpen),
            typeof(bool),
            typeof(OrderDateControl),
            new PropertyMetadata(default(bool), OnIsOpenChanged));

    public bool IsOpen
    {
        get => (bool)GetValue(IsOpenProperty);
        set => SetValue(IsOpenProperty, value);
    }

    public static readonly DependencyProperty IsLiteProperty =
        DependencyProperty.Register(nameof(IsLite),
            typeof(bool),
            typeof(OrderDateControl),
            new PropertyMetadata());

    public bool IsLite
    {
        get => (bool)GetValue(IsLiteProperty);
        set => SetValue(IsLiteProperty, value);
    }

    public static readonly DependencyProperty AfterApplyCommandProperty =
        DependencyProperty.Register(nameof(AfterApplyCommand),
            typeof(ICommand),
            typeof(OrderDateControl),
            new PropertyMetadata());

    public ICommand AfterApplyCommand
    {
        get => (ICommand)GetValue(AfterApplyCommandProperty);
        set => SetValue(AfterApplyCommandProperty, value);
    }

    public static readonly DependencyProperty ModeProperty =
        DependencyProperty.Register(nameof(Mode),
            typeof(ControlMode),
            typeof(OrderDateControl),
            new PropertyMetadata());

    public ControlMode Mode
    {
        get => (ControlMode)GetValue(ModeProperty);
        set => SetValue(ModeProperty, value);
    }

    /// <summary>
    /// Reads the popup itself, which the toggle and buttons can change without touching IsOpen.
    /// </summary>
    public bool IsPopupOpen => PopupCtrl.IsOpen;

    /// <summary>
    /// Recomputes whether Apply is enabled and which invalid-time markers show, from the current
    /// picker values.
    /// </summary>
    public void RaiseCanApply()
    {
        ValidateTime();
    }

    /// <summary>
    /// Unsubscribes only once a preset day can be matched; until PresetDays and the combobox items
    /// are both present, this runs again on every Loaded. It passes true so that selecting the
    /// preset does not move the calendar date, and so the label picks up the preset name.
    /// </summary>
    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        if (PresetDays != null 
            && PresetDaysCombobox.SelectedItem == null
            && PresetDaysCombobox.ItemsSource != null)
        {
            Loaded -= OnLoaded;
            UpdatePresetDay(true);
        }
    }

    private static void OnIsOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not OrderDateControl control)
        {
            return;
        }
        if ((bool)e.NewValue)
        {
            control.OpenPopup();
        }
        else
        {
            control.ClosePopup();
        }

    }

    private void TogglePopup(object sender, RoutedEventArgs e)
    {
        if (PopupCtrl.IsOpen)
        {
            ClosePopup();
        }
        else
        {
            OpenPopup();
        }
    }

    /// <summary>
    /// Init runs after opening, so each opening reloads the controls from the committed OrderDate
    /// and drops edits made before an earlier Cancel.
    /// </summary>
    private void OpenPopup()
    {
        if (PopupCtrl != null && !PopupCtrl.IsOpen)
        {
            PopupCtrl.IsOpen = true;
            Init();
        }
    }

    private void Init()
    {
        // Skipped while a caller holds suppression; the no-date branch of ApplyClick relies on
        // this so that assigning null does not clear the controls.
        if (_suppressEvent)
        {
            return;
        }

        _suppressEvent = true;

        if (OrderDate != null)
        {
            // The calendar handler returns under suppression, so the preset day is matched
            // explicitly on the next line; this also does not auto-open anything.
            CalendarControl.SelectedDate = OrderDate.Date;
            UpdatePresetDay(false);

            TimeFrameCombobox.SelectedItem = OrderDate.TimeFrameType;
            TimeUpDownFromControl.SelectedTime = OrderDate.DateFrom?.TimeOfDay;
            TimeUpDownToControl.SelectedTime = OrderDate.DateTo?.TimeOfDay;

            // Selects the preset time that fits the loaded times, which can also rewrite the end
            // time (see CheckPresetTime).
            CheckPresetTime();

            // The stored message is serialized; only its suffix is user text, because the prefix
            // comes from the preset day name.
            if (!string.IsNullOrEmpty(OrderDate.Message))
            {
                var message = GetMessage();
                message.Deserialize(OrderDate.Message);
                MessageTextBox.Text = message.Sufix;
            }
            else
            {
                MessageTextBox.Text = string.Empty;
            }

            UpdateDisplayDate();
        }
        else
        {
            // Clear writes Tag to the label, so no UpdateDisplayDate call is needed on this
            // branch.
            Clear();

            if (Settings?.SetTodayByDefault ?? false)
            {
                // Only the calendar is preset; OrderDate stays null until the user presses Apply.
                CalendarControl.SelectedDate = DateTime.Today;
                UpdatePresetDay(false);
            }
        }

        RaiseCanApply();

        _suppressEvent = false;
    }

    private void ClosePopup()
    {
        if (PopupCtrl == null || !PopupCtrl.IsOpen)
        {
            return;
        }

        PopupCtrl.IsOpen = false;
    }

    private void CancelClick(object sender, RoutedEventArgs e)
    {
        ClosePopup();
    }

    private void ApplyClick(object sender, RoutedEventArgs e)
    {
        // With no date selected, Apply clears the committed value. Suppression stops
        // OnOrderDateChanged from running Init, so the controls keep their state.
        if (CalendarControl.SelectedDate?.Date == null)
        {
            _suppressEvent = true;

            OrderDate = null;

            _suppressEvent = false;

            UpdateDisplayDate();

            ClosePopup();

            return;
        }

        // The cast assumes a time frame is selected; Clear and Init always set one.
        var orderDate = new OrderDateModel
        {
            Date = CalendarControl.SelectedDate?.Date,
            Message = GetMessage().ToString(),
            TimeFrameType = (TimeFrameType)TimeFrameCombobox.SelectedItem
        };

        if (orderDate.Date != null && TimeFrameCombobox.SelectedItem != null)
        {
            // A start time sets Date and DateFrom to the same value; for example, a selected day
            // with start 09:30 gives both that day at 09:30. Without a start time, Date gets the
            // current clock time and DateFrom stays null.
            if (TimeUpDownFromControl.SelectedTime != null)
            {
                orderDate.DateFrom =
                    orderDate.Date = DateTime.SpecifyKind(orderDate.Date.Value.Add(TimeUpDownFromControl.SelectedTime.Value), DateTimeKind.Local);
            }
            else
            {
                var timeOfDay = DateTime.Now.TimeOfDay;
                orderDate.Date = orderDate.Date.Value.Date + timeOfDay;
            }

            // None keeps an end time only if one was entered; Between always gets one,
            // falling back to 23:59:59 so the window runs to the end of the day.
            if ((TimeFrameType)TimeFrameCombobox.SelectedItem == TimeFrameType.None)
            {
                if (TimeUpDownToControl.SelectedTime != null)
                {
                    // The end time is added to the date at midnight, not to Date, which already
                    // includes the start or current time.
                    orderDate.DateTo = DateTime.SpecifyKind(orderDate.Date.Value.Date.Add(TimeUpDownToControl.SelectedTime.Value), DateTimeKind.Local);
                }
            }

            // Deadline, NoLaterThan and any other frame fall through both branches and keep DateTo
            // null, so only the start time is stored.
            if ((TimeFrameType)TimeFrameCombobox.SelectedItem == TimeFrameType.Between)
            {
                orderDate.DateTo = DateTime.SpecifyKind(orderDate.Date.Value.Date.Add(TimeUpDownToControl.SelectedTime ?? _endTime), DateTimeKind.Local);
            }
        }

        // This assignment triggers Init, which reloads the still-open popup from the new model
        // before the label refresh and the close.
        OrderDate = orderDate;

        UpdateDisplayDate();

        AfterApplyCommand?.Execute(null);

        ClosePopup();
    }

    private void ClearDateClick(object sender, RoutedEventArgs e)
    {
        Clear();
    }

    /// <summary>
    /// Resets only the popup controls; OrderDate changes only when Apply is pressed. The time frame
    /// resets to None rather than null, so the later casts of SelectedItem stay valid.
    /// </summary>
    private void Clear()
    {
        _suppressEvent = true;

        CalendarControl.SelectedDate = null;
        PresetDaysCombobox.SelectedItem = null;
        TimeFrameCombobox.SelectedItem = TimeFrameType.None;
        PresetTimesCombobox.SelectedItem = null;
        TimeUpDownFromControl.SelectedTime = null;
        TimeUpDownToControl.SelectedTime = null;
        MessageTextBox.Text = string.Empty;

        WaterMarkLabel.Text = Tag as string ?? string.Empty;

        _suppressEvent = false;
    }

    /// <summary>
    /// A date picked by the user selects the preset that matches it, or clears the preset if none
    /// does.
    /// </summary>
    private void OnCalendarSelectedDatesChanged(object sender, SelectionChangedEventArgs e)
    {
        if (_suppressEvent)
        {
            return;
        }

        UpdatePresetDay(false);
        // Fire-and-forget on purpose; the caller does not wait.
        ReleaseCalendarMouseCapture().Forget();
    }

    private async Task ReleaseCalendarMouseCapture()
    {
        // Queued at Input priority so it runs after the calendar has handled the current click. If
        // the calendar item still holds the mouse capture, releasing it lets the next click reach
        // the control under the pointer.
        await Dispatcher.BeginInvoke(new Action(() =>
        {
            if (Mouse.Captured is CalendarItem)
            {
                Mouse.Capture(null);
            }
        }), DispatcherPriority.Input);
    }

    private void UpdatePresetDay(bool suppressEvents)
    {
        if (PresetDays == null)
        {
            return;
        }

        if (!CalendarControl.SelectedDate.HasValue)
        {
            return;
        }

        // Whole days from today to the selected date; a past date gives a negative count, which
        // only a DaysOffset can match, because GetDay never returns a negative value.
        var days = (int)(CalendarControl.SelectedDate.Value.Date - DateTime.Now.Date).TotalDays;
        PresetDaySettingDto? selectedPresetDay = null;

        foreach (var day in PresetDays)
        {
            // The first preset wins, either by its explicit offset or by its weekday type. For
            // example, on a Monday (value 1), a selected date two days ahead gives days = 2, and a
            // type valued 3 maps to (3 - 1 + 7) % 7 = 2.
            if (day != null && ((day.DaysOffset.HasValue && days == day.DaysOffset)
                                || GetDay(day.Type) == days))
            {
                selectedPresetDay = day;
                break;
            }
        }

        // If no preset matches, the selection is cleared to null. With suppressEvents, the preset
        // handler is held off, and the label is refreshed because its prefix is the preset name.
        if (PresetDaysCombobox.SelectedItem != selectedPresetDay)
        {
            if (suppressEvents)
            {
                _suppressEvent = true;
                PresetDaysCombobox.SelectedItem = selectedPresetDay;
                UpdateDisplayDate();
                _suppressEvent = false;
            }
            else
            {
                PresetDaysCombobox.SelectedItem = selectedPresetDay;
            }   
            
            AutoOpenNextControl(AutoOpenItemType.PresetDate);
        }
    }

    /// <summary>
    /// Maps a weekday preset to the number of days until the next such weekday, giving 0 for today.
    /// Types valued 7 or more are not weekdays and give null. For example, type 1 on a Friday (5)
    /// gives (1 - 5 + 7) % 7 = 3.
    /// </summary>
    private static int? GetDay(PresetDayType type)
    {
        const int unavailableDayType = 7;

        var typeValue = (int)type;
        if (typeValue >= unavailableDayType)
        {
            return null;
        }
        var currentDayOfWeek = (int)DateTime.Now.DayOfWeek;
        return (typeValue - currentDayOfWeek + DaysInWeek) % DaysInWeek;
    }

    private void OnPresetDaysSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (_suppressEvent)
        {
            return;
        }

        // An explicit DaysOffset takes priority over the weekday type. A preset with neither
        // leaves the date as it is. The time of day carried by DateTime.Now is dropped later,
        // because ApplyClick keeps only the date.
        if (PresetDaysCombobox.SelectedItem is PresetDaySettingDto selectedPreset)
        {
            if (selectedPreset.DaysOffset != null)
            {
                // Suppression stops the calendar handler from matching the preset again and
                // overwriting the user's choice.
                _suppressEvent = true;
                CalendarControl.SelectedDate = DateTime.Now.AddDays(selectedPreset.DaysOffset.Value);
                _suppressEvent = false;
            }
            
            if (selectedPreset.DaysOffset == null)
            {
                var day = GetDay(selectedPreset.Type);
                if (day != null)
                {
                    _suppressEvent = true;
                    CalendarControl.SelectedDate = DateTime.Now.AddDays(day.Value);
                    _suppressEvent = false;
                }
            }
            
            AutoOpenNextControl(AutoOpenItemType.PresetDate);
        }
    }

    private void OnTimeFrameSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (_suppressEvent)
        {
            return;
        }

        // Both branches clear the start time, so any change of time frame drops it; the ranges
        // that fit the new frame are shown by the refresh below.
        if (TimeFrameCombobox.SelectedItem != null
            && (TimeFrameType)TimeFrameCombobox.SelectedItem != TimeFrameType.Between
            && (TimeFrameType)TimeFrameCombobox.SelectedItem != TimeFrameType.None)
        {
            TimeUpDownFromControl.SelectedTime = null;
        }
        else
        {
            TimeUpDownFromControl.SelectedTime = null;
        }

        AutoOpenNextControl(AutoOpenItemType.TimeFrame);
        FilteredPresetTimes?.Refresh();
    }

    private void OnPresetTimesSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (_suppressEvent)
        {
            return;
        }

        // A cleared selection (null) leaves the pickers unchanged.
        if (PresetTimesCombobox.SelectedItem is PresetTimeSettingDto presetTime)
        {
            UpdateTime(presetTime);
        }
    }

    /// <summary>
    /// A null preset changes nothing, so a failed match in CheckPresetTime keeps the typed times. A
    /// preset without a start keeps the current start, but a preset without an end clears the end.
    /// </summary>
    private void UpdateTime(PresetTimeSettingDto? presetTime)
    {
        if (presetTime != null)
        {
            var wasSuppressed = _suppressEvent;
            _suppressEvent = true;

            if (presetTime.PresetTimeFrom != null)
            {
                TimeUpDownFromControl.SelectedTime = presetTime.PresetTimeFrom.Value.TimeOfDay;
            }

            if (presetTime.PresetTimeTo != null)
            {
                TimeUpDownToControl.SelectedTime = presetTime.PresetTimeTo.Value.TimeOfDay;
            }
            else
            {
                TimeUpDownToControl.SelectedTime = null;
            }

            ValidateTime();

            // Restored before auto-open, so the chain runs only when no caller holds suppression;
            // AutoOpenNextControl does nothing while suppression is on.
            _suppressEvent = wasSuppressed;

            AutoOpenNextControl(AutoOpenItemType.PresetTime);
        }
    }

    /// <summary>
    /// When the user edits a time, the matching preset is reselected, or cleared, and the markers
    /// and Apply button are recomputed. Holding suppression also keeps the UpdateTime call inside
    /// from auto-opening.
    /// </summary>
    private void OnPresetTimeValueChanged(object sender, EventArgs e)
    {
        if (_suppressEvent)
        {
            return;
        }

        _suppressEvent = true;
        CheckPresetTime();
        ValidateTime();
        _suppressEvent = false;
    }

    private void CheckPresetTime()
    {
        if (TimeFrameCombobox.SelectedItem != null && PresetTimes != null)
        {
            var selectedItem = (TimeFrameType)TimeFrameCombobox.SelectedItem;
            // Presets match on start time; for Between the end time must match too, otherwise the
            // first preset with that start is taken.
            var presetTimes = PresetTimes.Where(x =>
                x.PresetTimeFrom.HasValue && x.PresetTimeFrom.Value.TimeOfDay == TimeUpDownFromControl.SelectedTime);

            if (selectedItem == TimeFrameType.Between)
            {
                PresetTimesCombobox.SelectedItem = presetTimes.FirstOrDefault(x =>
                    x.PresetTimeTo.HasValue && x.PresetTimeTo.Value.TimeOfDay == TimeUpDownToControl.SelectedTime);
            }
            else
            {
                PresetTimesCombobox.SelectedItem = presetTimes.FirstOrDefault();
            }

            // Re-applies the matched preset, which can overwrite typed times. For example, with
            // frame None, typed times 08:00 to 12:00, and a first preset of 08:00 to 10:00, the
            // end becomes 10:00.
            UpdateTime(PresetTimesCombobox.SelectedItem as PresetTimeSettingDto);
        }
    }

    private static void OnPresetTimesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is OrderDateControl control)
        {
            control.InitFilteredPresetTimes();
        }
    }

    /// <summary>
    /// GetDefaultView returns the one default view kept for this collection, so the filter also
    /// affects other bindings that use PresetTimes directly.
    /// </summary>
    private void InitFilteredPresetTimes()
    {
        if (PresetTimes == null)
        {
            FilteredPresetTimes = null;

            return;
        }

        FilteredPresetTimes = CollectionViewSource.GetDefaultView(PresetTimes);
        FilteredPresetTimes.Filter = FilterTimes;
    }

    private bool FilterTimes(object item)
    {
        if (TimeFrameCombobox.SelectedItem == null)
        {
            return true;
        }

        var presetTime = (PresetTimeSettingDto)item;

        // Presets usable as a range show for Between and None; NotUseRange presets show for
        // every other time frame. With no time frame selected, all presets show.
        if (!presetTime.NotUseRange && ((TimeFrameType)TimeFrameCombobox.SelectedItem == TimeFrameType.Between
                                        || (TimeFrameType)TimeFrameCombobox.SelectedItem ==
                                        TimeFrameType.None))
        {
            return true;
        }

        if (presetTime.NotUseRange && (TimeFrameType)TimeFrameCombobox.SelectedItem != TimeFrameType.Between
                                   && (TimeFrameType)TimeFrameCombobox.SelectedItem != TimeFrameType.None)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The date part comes from the committed OrderDate, but the prefix and suffix are read from
    /// the current popup controls through GetMessage. The tooltip mirrors the label.
    /// </summary>
    private void UpdateDisplayDate()
    {
        var message = GetMessage();
        var displayText = string.Empty;

        if (OrderDate != null)
        {
            displayText = DateFromToHelper.ToUiLabelFormat(OrderDate.Date, OrderDate.DateFrom, OrderDate.DateTo,
                Settings?.ShowTimeSelector ?? false, OrderDate.TimeFrameType, message.Prefix, message.Sufix);
        }
        else if (Tag != null && Tag is string)
        {
            displayText = Tag.ToString();
        }

        WaterMarkLabel.Text = displayText;

        bg.ToolTip = WaterMarkLabel.Text;
    }

    /// <summary>
    /// Fields keep the defaults of a new message when no preset is selected or the text box is
    /// empty.
    /// </summary>
    private ShipmentDateAndTimeMessage GetMessage()
    {
        var message = new ShipmentDateAndTimeMessage();

        message.Prefix = (PresetDaysCombobox.SelectedItem as PresetDaySettingDto)?.DisplayName ?? message.Prefix;
        message.Sufix = string.IsNullOrEmpty(MessageTextBox.Text) ? message.Sufix : MessageTextBox.Text;

        return message;
    }

    private void ValidateTime()
    {
        // No selection is validated as None.
        switch ((TimeFrameType?)TimeFrameCombobox.SelectedItem ?? TimeFrameType.None)
        {
            case TimeFrameType.None:
                ApplyBtn.IsEnabled = AdditionalContent == null || AdditionalContent.CanApply();

                InvalidTimeFromCanvas.Visibility = Visibility.Collapsed;
                InvalidTimeToCanvas.Visibility = Visibility.Collapsed;

                break;
            case TimeFrameType.Between:
                // Validate time range "From" must be before "To"
                if (TimeUpDownToControl.SelectedTime == null)
                {
                    InvalidTimeToCanvas.ToolTip = Dictionary.v_RequiredMessage;
                    InvalidTimeToCanvas.Visibility = Visibility.Visible;
                }
                else
                {
                    InvalidTimeToCanvas.Visibility = Visibility.Collapsed;
                }

                if (TimeUpDownFromControl.SelectedTime == null)
                {
                    InvalidTimeFromCanvas.ToolTip = Dictionary.v_RequiredMessage;
                    InvalidTimeFromCanvas.Visibility = Visibility.Visible;
                }

                // Equal times hide both markers, yet the check below keeps Apply disabled, because
                // it needs From strictly before To.
                if (TimeUpDownToControl.SelectedTime != null && TimeUpDownFromControl.SelectedTime != null)
                {
                    InvalidTimeFromCanvas.Visibility = TimeUpDownFromControl.SelectedTime > TimeUpDownToControl.SelectedTime
                        ? Visibility.Visible : Visibility.Collapsed;
                    InvalidTimeToCanvas.Visibility = TimeUpDownFromControl.SelectedTime > TimeUpDownToControl.SelectedTime
                        ? Visibility.Visible : Visibility.Collapsed;

                    if (TimeUpDownFromControl.SelectedTime > TimeUpDownToControl.SelectedTime)
                    {
                        InvalidTimeFromCanvas.ToolTip = Dictionary.v_CantBeMoreThanTo;
                        InvalidTimeToCanvas.ToolTip = Dictionary.v_CantBeLessThanFrom;
                    }
                }

                ApplyBtn.IsEnabled =
                    (TimeUpDownFromControl.SelectedTime != null && TimeUpDownToControl.SelectedTime != null
                                                                && TimeUpDownFromControl.SelectedTime <
                                                                TimeUpDownToControl.SelectedTime)
                    && (AdditionalContent == null || AdditionalContent.CanApply());

                break;

            case TimeFrameType.Deadline:
            case TimeFrameType.NoLaterThan:
            // Any time frame other than None and Between needs only a start time; the end
            // marker is always hidden.
            default:
                var hasTime = TimeUpDownFromControl.SelectedTime != null;
                InvalidTimeFromCanvas.Visibility = hasTime ? Visibility.Collapsed : Visibility.Visible;
                InvalidTimeToCanvas.Visibility = Visibility.Collapsed;
                if (!hasTime)
                {
                    InvalidTimeFromCanvas.ToolTip = Dictionary.v_RequiredMessage;
                }

                ApplyBtn.IsEnabled = hasTime
                                     && (AdditionalContent == null || AdditionalContent.CanApply());
                break;
        }
    }

    /// <summary>
    /// Does nothing while the popup is closed, while suppression is held, or when no auto-open
    /// options are set, so controls filled from code never open dropdowns. The next step is found
    /// by adding 1 to the enum value, so the step order follows the enum order. A disabled step
    /// passes on to the next one; for example, with TimeFrame off and PresetTime on, a preset-date
    /// change opens the preset-time list.
    /// </summary>
    private void AutoOpenNextControl(AutoOpenItemType currentControl)
    {
        if (!PopupCtrl.IsOpen || Settings?.AutoOpenOptions == null || _suppressEvent)
        {
            return;
        }

        switch (currentControl)
        {
            case AutoOpenItemType.PresetDate:
                if (Settings.AutoOpenOptions.TimeFrame)
                {
                    TimeFrameCombobox.IsDropDownOpen = true;

                    break;
                }
                
                AutoOpenNextControl(currentControl + 1);
                break;
            case AutoOpenItemType.TimeFrame:
                if (Settings.AutoOpenOptions.PresetTime)
                {
                    PresetTimesCombobox.IsDropDownOpen = true;

                    break;
                }
                
                AutoOpenNextControl(currentControl + 1);
                break;
            default:
                AdditionalContent?.AutoOpenNextControl(currentControl);
                
                break;
        }
    }

    /// <summary>
    /// A click inside this popup closes every other open popup, such as a dropdown opened by the
    /// auto-open chain. It finds them through the root visual of each open window source, whose
    /// parent is a Popup.
    /// </summary>
    private void OnInsideClick(object sender, MouseButtonEventArgs e)
    {
        var popups = System.Windows.PresentationSource.CurrentSources
            .OfType<System.Windows.Interop.HwndSource>()
            .Select(h => h.RootVisual)
            .OfType<FrameworkElement>()
            .Select(f => f.Parent)
            .OfType<Popup>()
            .Where(p => p.IsOpen && p != PopupCtrl);
        foreach (var popup in popups)
        {
            popup.IsOpen = false;
        }
    }

    /// <summary>
    /// Changes made while suppression is held are ignored by Init itself.
    /// </summary>
    private static void OnOrderDateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is OrderDateControl control)
        {
            control.Init();
        }
    }
}
