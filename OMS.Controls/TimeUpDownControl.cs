/*
 * Edits a time of day as 12-hour hours, minutes and an AM/PM flag, and keeps those three in step
 * with one nullable TimeSpan in SelectedTime. Data moves both ways: setting SelectedTime runs
 * InitControlData to split it into Hours, Minutes and IsAM, while edits in the templated spin
 * editors or a toggle click run UpdateSelectedTime to rebuild SelectedTime and then raise
 * ValueChanged. SuppressEvent is the shared flag that keeps the first path from feeding back into
 * the second. The handlers exist only after OnApplyTemplate hooks the template parts, loads the
 * current value and picks a spin-editor style by IsPos.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DevExpress.Xpf.Editors;

namespace OMS.Controls.DateTimeControls;

public class TimeUpDownControl : Control
{
    #region Fields
    /// <summary>
    /// Part names the control template must use; a missing or mistyped part leaves its field null
    /// and its handler unattached.
    /// </summary>
    private const string HoursSpinEditControlName = "HoursSpinEditControl";
    private const string MinutesSpinEditControlName = "MinutesSpinEditControl";
    private const string AmPmToggleButtonName = "AmPmToggleButton";
    private SpinEdit _hoursSpinEdit;
    private SpinEdit _minutesSpinEdit;
    private ToggleButton _amPmToggleButton;
    #endregion

    #region Dependency Properties
    public static readonly DependencyProperty IsAMProperty = DependencyProperty.Register(nameof(IsAM), typeof(bool),
        typeof(TimeUpDownControl), new UIPropertyMetadata(false));

    public static readonly DependencyProperty IsPmDefaultProperty = DependencyProperty.Register(nameof(IsPmDefault),
        typeof(bool),
        typeof(TimeUpDownControl), new PropertyMetadata(false));

    /// <summary>
    /// Read only in OnApplyTemplate to choose between two application-level spin-editor styles, so
    /// changing it after the template is applied has no effect.
    /// </summary>
    public static readonly DependencyProperty IsPosProperty = DependencyProperty.Register(nameof(IsPos),
        typeof(bool),
        typeof(TimeUpDownControl), new PropertyMetadata(false));

    public static readonly DependencyProperty HoursProperty = DependencyProperty.Register(nameof(Hours),
        typeof(int?),
        typeof(TimeUpDownControl), new UIPropertyMetadata(null));

    public static readonly DependencyProperty MinutesProperty = DependencyProperty.Register(nameof(Minutes),
        typeof(int?),
        typeof(TimeUpDownControl), new UIPropertyMetadata(null));

    /// <summary>
    /// The default is TimeSpan.Zero rather than null, so a fresh control shows 12:00 AM;
    /// IsPmDefault applies only when SelectedTime is null.
    /// </summary>
    public static readonly DependencyProperty SelectedTimeProperty =
        DependencyProperty.Register(nameof(SelectedTime), typeof(TimeSpan?), typeof(TimeUpDownControl),
            new UIPropertyMetadata(TimeSpan.Zero, OnSelectedTimeChanged));
    #endregion

    #region Ctor
    static TimeUpDownControl()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(TimeUpDownControl),
            new FrameworkPropertyMetadata(typeof(TimeUpDownControl)));
    }
    #endregion

    #region Events
    /// <summary>
    /// Raised with null event args after SelectedTime has been rebuilt from user input, and not for
    /// editor events that arrive while SuppressEvent is set.
    /// </summary>
    public event EventHandler ValueChanged;

    #endregion

    #region Properties

    public bool SuppressEvent { get; set; }


    public bool IsAM
    {
        get => (bool)GetValue(IsAMProperty);
        set => SetValue(IsAMProperty, value);
    }

    public int? Hours
    {
        get => (int?)GetValue(HoursProperty);
        set => SetValue(HoursProperty, value);
    }

    public int? Minutes
    {
        get => (int?)GetValue(MinutesProperty);
        set => SetValue(MinutesProperty, value);
    }

    public TimeSpan? SelectedTime
    {
        get => (TimeSpan?)GetValue(SelectedTimeProperty);
        set => SetValue(SelectedTimeProperty, value);
    }

    public bool IsPmDefault
    {
        get => (bool)GetValue(IsPmDefaultProperty);
        set => SetValue(IsPmDefaultProperty, value);
    }

    public bool IsPos
    {
        get => (bool)GetValue(IsPosProperty);
        set => SetValue(IsPosProperty, value);
    }

    #endregion

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        AttachControlEvents();
        // The current SelectedTime is loaded here because its change callback may have run before
        // the template existed; SuppressEvent is not set for this call.
        InitControlData();

        // Both editors share one style, found in the application resources rather than the
        // control's own.
        if (IsPos)
        {
            var style = Application.Current.FindResource("PosSpinEditIntegerStyle") as Style;

            _hoursSpinEdit.Style = style;

            _minutesSpinEdit.Style = style;
        }
        else
        {
            var style = Application.Current.FindResource("SpinEditIntegerStyle") as Style;

            _hoursSpinEdit.Style = style;

            _minutesSpinEdit.Style = style;
        }
    }

    #region Private Methods

    private void InitControlData()
    {
        if (SelectedTime != null)
        {
            var time = SelectedTime.Value;
            // Wrap the value into a single day so that 24 hours and more map back to a valid time of day.
            const int SecondsPerDay = 24 * 60 * 60;
            // Example: 25:30 is 91800 s, and 91800 % 86400 gives 5400, which is 01:30; -1 h is
            // -3600, and (-3600 % 86400 + 86400) % 86400 gives 82800, which is 23:00. Adding a day
            // before the second modulo keeps negative spans in range, and the long cast drops
            // fractional seconds.
            time = TimeSpan.FromSeconds(((long)time.TotalSeconds % SecondsPerDay + SecondsPerDay) % SecondsPerDay);
            var hours = time.Hours;
            var minutes = time.Minutes;

            bool am = hours < 12;

            // Maps the 0–23 hour to a 12-hour clock: 0 becomes 12 AM, 13 becomes 1 PM, and 12
            // stays 12 PM.
            var modHours = hours % 12;
            if (modHours == 0)
            {
                modHours = 12;
            }

            Hours = modHours;
            Minutes = minutes;
            IsAM = am;
        }
        else
        {
            Minutes = Hours = null;
            // With no time set, the AM/PM state falls back to IsPmDefault.
            IsAM = !IsPmDefault;
        }
    }

    private void AttachControlEvents()
    {
        _hoursSpinEdit = GetTemplateChild(HoursSpinEditControlName) as SpinEdit;

        if (_hoursSpinEdit != null)
        {
            _hoursSpinEdit.EditValueChanging += HoursSpinEdit_EditValueChanging;
            _hoursSpinEdit.EditValueChanged += SpinEdit_ValueChanged;
        }

        _minutesSpinEdit = GetTemplateChild(MinutesSpinEditControlName) as SpinEdit;

        if (_minutesSpinEdit != null)
        {
            _minutesSpinEdit.EditValueChanging += MinutesSpinEditOnEditValueChanging;
            _minutesSpinEdit.EditValueChanged += SpinEdit_ValueChanged;
        }

        _amPmToggleButton = GetTemplateChild(AmPmToggleButtonName) as ToggleButton;

        if (_amPmToggleButton != null)
        {
            _amPmToggleButton.Click += AmPmToggleButton_Click;
        }
    }

    private void UpdateSelectedTime()
    {
        var hours = Hours;
        const int twelve = 12;

        if (!IsAM)
        {
            // PM adds 12 except to 12 itself: 3 PM gives 15 and 12 PM gives 12, while AM turns 12
            // into 0 (midnight); a null Hours stays null through the lifted arithmetic.
            hours = hours + ((hours == twelve) ? 0 : twelve);
        }
        else
        {
            hours = (hours == twelve) ? 0 : hours;
        }

        // If either part is missing the result is null, and seconds are always zero; the new value
        // runs OnSelectedTimeChanged, which writes the normalized Hours, Minutes and IsAM back.
        SelectedTime = (hours != null && Minutes != null)
            ? new TimeSpan(hours.Value, Minutes.Value, 0)
            : null;
    }

    private static void OnSelectedTimeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var control = (TimeUpDownControl)d;

        // The flag covers the window in which InitControlData rewrites Hours, Minutes and IsAM, so
        // editor or toggle events arriving then return early instead of rebuilding SelectedTime
        // and raising ValueChanged.
        control.SuppressEvent = true;
        control.InitControlData();
        control.SuppressEvent = false;
    }

    #endregion

    #region Event Handlers

    private void AmPmToggleButton_Click(object sender, RoutedEventArgs e)
    {
        if (SuppressEvent)
        {
            return;
        }
        UpdateSelectedTime();
        ValueChanged?.Invoke(this, null);
    }

    private void HoursSpinEdit_EditValueChanging(object sender, EditValueChangingEventArgs e)
    {
        // A value that is not an int, such as null, passes through untouched, and only an int
        // outside 1–12 is caught: 13 becomes 12 and 0 becomes 1, written straight into the editor
        // after the event is marked handled.
        if (e.NewValue is not int value || (value >= 1 && value <= 12))
        {
            return;
        }
        e.Handled = true;
        if (value < 1) _hoursSpinEdit.EditValue = 1;
        if (value > 12) _hoursSpinEdit.EditValue = 12;
    }

    private void MinutesSpinEditOnEditValueChanging(object sender, EditValueChangingEventArgs e)
    {
        // A value that is not an int counts as 0, which is in range and passes unchanged; 75
        // clamps to 59 and -3 to 0.
        var value = e.NewValue as int? ?? 0;
        if (value >= 0 && value <= 59)
        {
            return;
        }
        e.Handled = true;
        if (value < 0) _minutesSpinEdit.EditValue = 0;
        if (value > 59) _minutesSpinEdit.EditValue = 59;
    }

    /// <summary>
    /// Both spin editors share this handler, so a change in either rebuilds the whole SelectedTime.
    /// </summary>
    private void SpinEdit_ValueChanged(object sender, EditValueChangedEventArgs e)
    {
        if (SuppressEvent)
        {
            return;
        }
        UpdateSelectedTime();
        ValueChanged?.Invoke(this, null);
    }

    #endregion
}
