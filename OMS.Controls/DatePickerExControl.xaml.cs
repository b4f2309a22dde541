/*
 * Date picker whose committed value is SelectedDate, while Calendar.SelectedDate holds the pending
 * choice edited in the popup. Apply copies the pending date into SelectedDate, and Cancel rebuilds
 * the pending state from SelectedDate and from PreviousPreset, which is captured when the popup
 * opens. A change to SelectedDate maps the date back to a preset through DatePickerPresetHelper,
 * resyncs the calendar and refreshes the optional text label. Choosing a preset maps it forward to
 * a date in the calendar and highlights it in PresetListBox.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using OMS.Models.Shared.Enums;
using OMS.Utils.Helpers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace OMS.Controls;

public partial class DatePickerExControl
{
    #region Dependency Properties

    /// <summary>
    /// Every change runs OnSelectedDateChanged, which keeps the calendar, the preset and the label
    /// in step with the committed date.
    /// </summary>
    public static readonly DependencyProperty SelectedDateProperty = DependencyProperty.Register(nameof(SelectedDate), typeof(DateTime?), typeof(DatePickerExControl),
            new PropertyMetadata(null, OnSelectedDateChanged));

    public static readonly DependencyProperty DateFormatProperty = DependencyProperty.Register(nameof(DateFormat), typeof(string), typeof(DatePickerExControl),
            new PropertyMetadata("MM/dd/yyyy"));

    /// <summary>
    /// The label text is written only while this is Visible, so the callback refreshes the label
    /// when it becomes visible.
    /// </summary>
    public static readonly DependencyProperty TextPresenterVisibilityProperty = DependencyProperty.Register(nameof(TextPresenterVisibility), typeof(Visibility),
            typeof(DatePickerExControl), new PropertyMetadata(Visibility.Collapsed, OnTextPresenterVisibilityChanged));

    public static readonly DependencyProperty IsDataGridProperty = DependencyProperty.Register(nameof(IsDataGrid), typeof(bool), typeof(DatePickerExControl),
        new PropertyMetadata(false));

    public static readonly DependencyProperty PresetsListProperty = DependencyProperty.Register(nameof(PresetsList), typeof(IList<DatePickerPreset>), typeof(DatePickerExControl),
        new PropertyMetadata(null));

    public static readonly DependencyProperty SelectedPresetProperty = DependencyProperty.Register(nameof(SelectedPreset), typeof(DatePickerPreset?),
        typeof(DatePickerExControl), new PropertyMetadata(null));

    public static readonly DependencyProperty HidePresetsProperty = DependencyProperty.Register(nameof(HidePresets), typeof(bool), typeof(DatePickerExControl),
        new PropertyMetadata(false));

    public static readonly DependencyProperty AutoApplyTodayDateProperty = DependencyProperty.Register(nameof(AutoApplyTodayDate), typeof(bool),
        typeof(DatePickerExControl), new PropertyMetadata(false));

    #endregion


    #region Public Property

    public DateTime? SelectedDate
    {
        get => (DateTime?)GetValue(SelectedDateProperty);
        set => SetValue(SelectedDateProperty, value);
    }

    public string DateFormat
    {
        get => (string)GetValue(DateFormatProperty);
        set => SetValue(DateFormatProperty, value);
    }

    public Visibility TextPresenterVisibility
    {
        get => (Visibility)GetValue(TextPresenterVisibilityProperty);
        set => SetValue(TextPresenterVisibilityProperty, value);
    }

    public bool IsDataGrid
    {
        get => (bool)GetValue(IsDataGridProperty);
        set => SetValue(IsDataGridProperty, value);
    }

    public IList<DatePickerPreset> PresetsList
    {
        get => (IList<DatePickerPreset>)GetValue(PresetsListProperty);
        set => SetValue(PresetsListProperty, value);
    }

    public bool AutoApplyTodayDate
    {
        get => (bool)GetValue(AutoApplyTodayDateProperty);
        set => SetValue(AutoApplyTodayDateProperty, value);
    }

    public DatePickerPreset? SelectedPreset
    {
        get => (DatePickerPreset?)GetValue(SelectedPresetProperty);
        // This runs only for assignments made in code, because WPF bindings call SetValue directly
        // and bypass the setter. A non-null preset writes its date into the pending calendar, not
        // into SelectedDate. Null or None clears the list highlight with index -1.
        set
        {
            if (value != null)
            {
                var date = DatePickerPresetHelper.GetDateByPreset(value.Value);
                Calendar.SelectedDate = date;
            }
            
            SetValue(SelectedPresetProperty, value);
            if (value is null or DatePickerPreset.None)
            {
                PresetListBox.SelectedIndex = -1;
                return;
            }

            // IndexOf gives -1 for a preset missing from PresetsList, which also leaves the list
            // with no highlight.
            var selectedIndex = PresetsList.IndexOf(value.Value);
            PresetListBox.SelectedIndex = selectedIndex;
        }
    }
    /// <summary>
    /// Set in OpenPopup and read by CancelButton_OnClick to undo preset changes made while the
    /// popup was open.
    /// </summary>
    public DatePickerPreset? PreviousPreset { get; set; }

    public bool HidePresets
    {
        get => (bool)GetValue(HidePresetsProperty);
        set => SetValue(HidePresetsProperty, value);
    }


    #endregion

    #region Constructor

    public DatePickerExControl()
    {
        InitializeComponent();
        Loaded += OnLoaded;

        // Falls back to the helper's full preset list when none is set. A list assigned later
        // replaces it.
        if (PresetsList == null || PresetsList.Count == 0)
        {
            PresetsList = DatePickerPresetHelper.GetValues();
        }
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        if (HidePresets) return;

        //If user pass Preset, apply it on first load
        if (!SelectedDate.HasValue && SelectedPreset != null &&
            SelectedPreset != DatePickerPreset.None)
        {
            var date = DatePickerPresetHelper.GetDateByPreset(SelectedPreset.Value);
            // Assigning SelectedDate runs OnSelectedDateChanged, which maps the date back to a
            // preset and syncs the calendar.
            SelectedDate = date;
        }
    }

    #endregion

    #region Events

    private void TogglePopup(object sender, RoutedEventArgs e)
    {
        if (PopupCtrl.IsOpen)
        {
            ClosePopup();
            return;
        }
        OpenPopup();
    }

    private void OpenPopup()
    {
        if (PopupCtrl != null && !PopupCtrl.IsOpen)
        {
            PopupCtrl.IsOpen = true;
            // The snapshot is taken only when the popup actually goes from closed to open.
            PreviousPreset = SelectedPreset;
        }
    }

    private void ClosePopup()
    {
        if (PopupCtrl == null || !PopupCtrl.IsOpen) return;
        PopupCtrl.IsOpen = false;
    }


    private static void OnSelectedDateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is DatePickerExControl dtControl)
            dtControl.OnSelectedDateChanged(e.NewValue as DateTime?);
    }

    private static void OnTextPresenterVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var datePickerControl = d as DatePickerExControl;

        datePickerControl?.SetTextPresenterLabel();
    }

    private void OnSelectedDateChanged(DateTime? value)
    {
        Calendar.SelectedDate = null;
        SelectedPreset = DatePickerPresetHelper.GetPresetByDate(value);
        Calendar.SelectedDate = value;
        SetTextPresenterLabel();
    }

    private void SetTextPresenterLabel()
    {
        if (TextPresenterVisibility == Visibility.Visible)
        {
            // This shows the pending calendar date, not SelectedDate, formatted with DateFormat
            // (by default month/day/four-digit year). No date gives an empty string, which shows
            // the watermark.
            string textToDisplay = Calendar.SelectedDate?.ToString(DateFormat) ?? string.Empty;
            TextPresenter.Text = textToDisplay;

            if (string.IsNullOrEmpty(textToDisplay))
            {
                WatermarkLabel.Visibility = Visibility.Visible;
            }
            else
            {
                WatermarkLabel.Visibility = Visibility.Collapsed;
            }
        }
    }

    /// <summary>
    /// Only the pending state is reset. SelectedDate stays unchanged until Apply.
    /// </summary>
    private void ClearButton_OnClick(object sender, RoutedEventArgs e)
    {
        Calendar.SelectedDate = null;
        SelectedPreset = null;
    }

    private void CancelButton_OnClick(object sender, RoutedEventArgs e)
    {
        // The calendar is cleared first, so it stays empty when nothing is committed.
        Calendar.SelectedDate = null;
        if (SelectedDate != null)
            Calendar.SelectedDate = SelectedDate;

        if (!HidePresets)
        {
            // A None snapshot becomes null, which clears the highlight. Assigning a real preset
            // recomputes the calendar date from that preset.
            SelectedPreset = PreviousPreset != DatePickerPreset.None
                ? PreviousPreset
                : null;
        }

        ClosePopup();
    }

    private void ApplyButton_OnClick(object sender, RoutedEventArgs e)
    {
        // The date change handler then derives the preset for the new value.
        SelectedDate = Calendar.SelectedDate;
        if (!SelectedDate.HasValue && AutoApplyTodayDate)
            SelectedDate = DateTime.Now;
        ClosePopup();
    }

    private void Calendar_OnGotMouseCapture(object sender, MouseEventArgs e)
    {
        // Day buttons capture the mouse on click. Releasing that capture lets the next click on
        // another control in the popup, such as Apply, register on the first press.
        if (e.OriginalSource is UIElement element &&
            (element is CalendarDayButton or CalendarItem)) element.ReleaseMouseCapture();
    }

    #endregion

    /// <summary>
    /// Reads SelectedPreset instead of the event args, so it relies on that property already
    /// holding the new choice. It then repeats the setter's sync: the preset's date goes into the
    /// calendar and the highlight is realigned.
    /// </summary>
    private void PresetListBox_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (SelectedPreset != null)
        {
            var date = DatePickerPresetHelper.GetDateByPreset(SelectedPreset.Value);
            Calendar.SelectedDate = date;
        }

        if (SelectedPreset is null or DatePickerPreset.None)
        {
            PresetListBox.SelectedIndex = -1;
            return;
        }

        var selectedIndex = PresetsList.IndexOf(SelectedPreset.Value);
        PresetListBox.SelectedIndex = selectedIndex;
    }
}
