/*
 * Implements a WPF date range picker: the user types a start and end date into two text boxes or
 * selects days on a calendar in a popup, and Apply commits the typed text to the bindable
 * DateRange property. Text edits, calendar selection and DateRange changes each refresh the other
 * views. Those handlers detach all event handlers before updating and reattach them afterwards, so
 * the changes they make do not re-enter each other. Cancel rebuilds the calendar from the
 * committed DateRange, and key shortcuts in either box set one end of the range directly.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MireDex.Client.Commands;
using OMS.Shared.Common.DateRange;
using OMS.View.Core.Helpers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;


namespace OMS.Controls
{
    /// <summary>
    /// Interaction logic for PosDateRangePickerControl.xaml
    /// </summary>
    public partial class PosDateRangePickerControl
    {
        /// <summary>
        /// Assigning a new DateRange runs OnDateRangeChanged, which rewrites the calendar, both
        /// text boxes and the label. Changing StartDate or EndDate on the existing object does not
        /// raise this callback, so the key handlers call OnDateRangeChanged themselves.
        /// </summary>
        public static readonly DependencyProperty DateRangeProperty =
            DependencyProperty.Register(nameof(DateRange), typeof(Shared.Common.DateRange.DateRange), typeof(PosDateRangePickerControl),
                new PropertyMetadata(null, OnDateRangeChanged));

        /// <summary>
        /// The same format is used to display dates and to parse typed text with TryParseExact
        /// under the current culture, so typed text must match it exactly. With the default, that
        /// means a two-digit day, the culture's abbreviated month name and a four-digit year,
        /// separated by slashes.
        /// </summary>
        public static readonly DependencyProperty DateFormatProperty =
            DependencyProperty.Register(nameof(DateFormat), typeof(string), typeof(PosDateRangePickerControl),
                new PropertyMetadata("dd/MMM/yyyy"));

        /// <summary>
        /// SetTextPresenterLabel only updates the summary label and watermark when this is Visible;
        /// with the Collapsed default it leaves them untouched.
        /// </summary>
        public static readonly DependencyProperty TextPresenterVisibilityProperty =
           DependencyProperty.Register(nameof(TextPresenterVisibility), typeof(Visibility), typeof(PosDateRangePickerControl),
               new PropertyMetadata(Visibility.Collapsed));

        /// <summary>
        /// While true, SubscribeEvents returns without attaching anything, so handlers stay
        /// detached until the outer update in SelectedDatesChanged or OnDateRangeChanged finishes.
        /// </summary>
        private bool _preventSubscribeEvents;

        public PosDateRangePickerControl()
        {
            InitializeComponent();

            // Loaded can fire more than once, for example when the control is moved in the visual
            // tree, so OnLoaded detaches before attaching to avoid doubled handlers.
            Loaded += OnLoaded;
        }

        public Shared.Common.DateRange.DateRange DateRange
        {
            get => (Shared.Common.DateRange.DateRange)GetValue(DateRangeProperty);
            set => SetValue(DateRangeProperty, value);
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


        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            UnsubscribeEvents();
            SubscribeEvents();

            // Apply reads the text boxes rather than the calendar. Text that does not parse gives
            // null for that end. The end is parsed with roundToZero false, so a typed end day
            // becomes that day at 23:59:59 and the range covers the whole last day.
            ApplyButton.Command = new DelegateCommand(() =>
            {
                ParseDateTime(FromTextBox.Text, out var start);
                ParseDateTime(ToTextBox.Text, out var end, false);

                SetTextPresenterLabel(FromTextBox.Text, ToTextBox.Text);

                // This new instance raises OnDateRangeChanged, which reformats both boxes from the
                // committed value.
                DateRange = new Shared.Common.DateRange.DateRange(start, end);

                ClosePopup();
            });

            // Cancel throws away uncommitted edits by rebuilding the calendar selection from
            // DateRange. Because handlers are attached here, SelectedDatesChanged then rewrites
            // the text boxes to match.
            CancelButton.Command = new DelegateCommand(() =>
            {
                Calendar.SelectedDates.Clear();

                if (DateRange != null)
                {
                    if (DateRange.StartDate.HasValue && DateRange.EndDate.HasValue)
                    {
                        Calendar.SelectedDates.AddRange(DateRange.StartDate.Value, DateRange.EndDate.Value);
                    }
                    else
                    {
                        if (DateRange.StartDate.HasValue)
                        {
                            Calendar.SelectedDates.Add(DateRange.StartDate.Value);
                        }
                        else if (DateRange.EndDate.HasValue)
                        {
                            Calendar.SelectedDates.Add(DateRange.EndDate.Value);
                        }
                    }
                }

                ClosePopup();
            });
        }

        private void SubscribeEvents()
        {
            if (_preventSubscribeEvents)
                return;

            FromTextBox.TextChanged += TextBoxTextChanged;
            FromTextBox.PreviewKeyDown += FromTextBoxOnPreviewKeyDown;

            ToTextBox.TextChanged += TextBoxTextChanged;
            ToTextBox.PreviewKeyDown += ToTextBoxOnPreviewKeyDown;

            Calendar.SelectedDatesChanged += SelectedDatesChanged;
            // Calendar_GotMouseCapture also releases capture when it is taken by a CalendarItem,
            // not only by a day button.
            Calendar.GotMouseCapture += Calendar_GotMouseCapture;
        }

        private void Calendar_GotMouseCapture(object sender, MouseEventArgs e)
        {
            // Release the capture taken by the calendar's day buttons so other controls react to the next click
            if (e.OriginalSource is UIElement element && (element is CalendarDayButton || element is CalendarItem))
            {
                element.ReleaseMouseCapture();
            }
        }

        /// <summary>
        /// Key handlers are detached as well so that each later subscribe attaches them only once.
        /// </summary>
        private void UnsubscribeEvents()
        {
            // Removing a handler that is not attached does nothing, so OnLoaded can call this
            // before the first subscribe.
            FromTextBox.TextChanged -= TextBoxTextChanged;
            FromTextBox.PreviewKeyDown -= FromTextBoxOnPreviewKeyDown;
            ToTextBox.TextChanged -= TextBoxTextChanged;
            ToTextBox.PreviewKeyDown -= ToTextBoxOnPreviewKeyDown;
            Calendar.SelectedDatesChanged -= SelectedDatesChanged;
            Calendar.GotMouseCapture -= Calendar_GotMouseCapture;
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

        private void OpenPopup()
        {
            if (PopupCtrl == null)
                return;

            if (!PopupCtrl.IsOpen)
            {
                PopupCtrl.IsOpen = true;
            }
        }

        private void ClosePopup()
        {
            if (PopupCtrl == null)
                return;

            if (PopupCtrl.IsOpen)
            {
                PopupCtrl.IsOpen = false;
            }
        }

        private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // On mouse down, this closes every other open popup in the application and leaves this
            // control's own popup alone. The matches are copied with ToList first, so closing
            // popups does not change the sequence while it is still being enumerated.
            GetOpenPopups()
                .Where(c => !c.Equals(PopupCtrl))
                .ToList()
                .ForEach(c => c.IsOpen = false);
        }

        private static IEnumerable<Popup> GetOpenPopups()
        {
            // Finds popups by walking every HwndSource. It relies on the root visual of a popup's
            // window having the Popup as its Parent; roots of ordinary windows fail the
            // OfType<Popup> filter.
            return PresentationSource
                .CurrentSources
                .OfType<HwndSource>()
                .Select(h => h.RootVisual)
                .OfType<FrameworkElement>()
                .Select(f => f.Parent)
                .OfType<Popup>()
                .Where(p => p.IsOpen);
        }

        // Setting date from the calendar
        private void SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            UnsubscribeEvents();

            _preventSubscribeEvents = true;

            IList<DateTime> dates = null;

            // With nothing selected, dates stays null and both start and end become null through
            // the null-conditional Min and Max.
            if (Calendar.SelectedDates?.Count > 0)
            {
                dates = Calendar.SelectedDates.ToList();
            }

            var start = dates?.Min();
            var end = dates?.Max();

            // A single selected day, or none, fills only the From box and clears To. Dragging
            // across three days puts the earliest day in From and the latest in To.
            if (start == end)
            {
                FromTextBox.Text = start?.ToString(DateFormat);
                ToTextBox.Text = string.Empty;
            }
            else
            {
                FromTextBox.Text = start?.ToString(DateFormat);
                ToTextBox.Text = end?.ToString(DateFormat);
            }

            _preventSubscribeEvents = false;

            SubscribeEvents();
        }

        // Setting the calendar date.
        private void TextBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            UnsubscribeEvents();

            // This only mirrors the typed text onto the calendar; DateRange is not changed until
            // Apply. Both ends are parsed at midnight, and partly typed text that does not yet
            // match DateFormat counts as empty.
            Calendar.SelectedDates.Clear();

            ParseDateTime(FromTextBox.Text, out var start);
            ParseDateTime(ToTextBox.Text, out var end);

            if (start.HasValue && end.HasValue)
            {
                Calendar.SelectedDates.AddRange(start.Value, end.Value);
            }
            else if (start.HasValue)
            {
                Calendar.SelectedDates.Add(start.Value);
            }
            else if (end.HasValue)
            {
                Calendar.SelectedDates.Add(end.Value);
            }

            SubscribeEvents();
        }

        private void FromTextBoxOnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // When the helper returns a date for the pressed key and the current start, that date
            // becomes the new start. Setting Handled stops the key from reaching the text box.
            var result = DateTimeHelper.ProcessShortcuts(e.Key, DateRange?.StartDate);

            if (result.HasValue)
            {
                // If there was no range, assigning an empty one raises the callback once with both
                // ends null. Setting StartDate afterwards raises nothing, hence the explicit
                // refresh below.
                DateRange = DateRange ?? new Shared.Common.DateRange.DateRange(null, null);
                DateRange.StartDate = result;
                e.Handled = true;
                OnDateRangeChanged(DateRange);
            }
        }
        private void ToTextBoxOnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // This mirrors the From box handler but updates EndDate. Unlike Apply, a shortcut end
            // date is not moved to 23:59:59.
            var result = DateTimeHelper.ProcessShortcuts(e.Key, DateRange?.EndDate);

            if (result.HasValue)
            {
                DateRange = DateRange ?? new Shared.Common.DateRange.DateRange(null, null);
                DateRange.EndDate = result;
                e.Handled = true;
                OnDateRangeChanged(DateRange);
            }
        }

        private static void OnDateRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as PosDateRangePickerControl)?.OnDateRangeChanged(e.NewValue as Shared.Common.DateRange.DateRange);
        }

        private void OnDateRangeChanged(Shared.Common.DateRange.DateRange value)
        {
            // The calendar is filled while its handlers are detached, so SelectedDatesChanged does
            // not run and the text boxes are set explicitly below.
            UnsubscribeEvents();

            _preventSubscribeEvents = true;

            Calendar.SelectedDates.Clear();
            if (value != null)
            {
                if (value.StartDate.HasValue && value.EndDate.HasValue)
                {
                    Calendar.SelectedDates.AddRange(value.StartDate.Value, value.EndDate.Value);
                }
                else if (value.StartDate.HasValue)
                {
                    Calendar.SelectedDates.Add(value.StartDate.Value);
                }
                else if (value.EndDate.HasValue)
                {
                    Calendar.SelectedDates.Add(value.EndDate.Value);
                }

                // This follows the same rule as SelectedDatesChanged: equal ends, or a range with
                // both ends null, show only From and leave To empty.
                if (value.StartDate == value.EndDate)
                {
                    FromTextBox.Text = value.StartDate?.ToString(DateFormat);
                    ToTextBox.Text = string.Empty;
                }
                else
                {
                    FromTextBox.Text = value.StartDate?.ToString(DateFormat);
                    ToTextBox.Text = value.EndDate?.ToString(DateFormat);
                }
            }
            else
            {
                FromTextBox.Text = ToTextBox.Text = string.Empty;
            }

            // The label is built from the formatted text, so it shows the same format as the
            // boxes.
            SetTextPresenterLabel(FromTextBox.Text, ToTextBox.Text);

            _preventSubscribeEvents = false;

            SubscribeEvents();
        }

        private bool ParseDateTime(string text, out DateTime? dateTime, bool roundToZero = true)
        {
            // Null, empty or whitespace text and text that does not match DateFormat exactly all
            // give false with dateTime null. Any time part is dropped before the optional
            // end-of-day shift.
            if (!string.IsNullOrWhiteSpace(text) && DateTime.TryParseExact(text, DateFormat, CultureInfo.CurrentCulture, DateTimeStyles.None, out var date))
            {
                dateTime = date.Date;

                if (roundToZero == false)
                {
                    // Adding 23:59:59 to midnight gives the last whole second of the same day.
                    dateTime = dateTime + new TimeSpan(23, 59, 59);
                }

                return true;
            }

            dateTime = null;

            return false;
        }

        private void SetTextPresenterLabel(string fromText, string toText)
        {
            if (TextPresenterVisibility == Visibility.Visible)
            {
                var labelText = string.Empty;

                // Both ends give "from - to" and only a start gives the start alone. Only an end
                // gives "< end", and an empty label shows the watermark instead.
                if (!string.IsNullOrEmpty(fromText) && !string.IsNullOrEmpty(toText))
                {
                    labelText = fromText + " - " + toText;
                }
                else if (!string.IsNullOrEmpty(fromText))
                {
                    labelText = fromText;
                }
                else if (!string.IsNullOrEmpty(toText))
                {
                    labelText = "< " + toText;
                }

                TextPresenter.Text = labelText;

                if (string.IsNullOrEmpty(labelText))
                {
                    WatermarkLabel.Visibility = Visibility.Visible;
                }
                else
                {
                    // Hidden rather than Collapsed keeps the watermark's layout space while the
                    // label text is shown.
                    WatermarkLabel.Visibility = Visibility.Hidden;
                }
            }
        }
    }
}
