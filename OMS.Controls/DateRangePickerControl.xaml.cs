/*
 * A WPF date-range picker that keeps three views of one range in step: the From and To text boxes,
 * the calendar's selected dates, and the DateRange dependency property. The popup is where the
 * user edits. Calendar clicks and typed text update each other, and only Apply (or a keyboard
 * shortcut) writes DateRange. A change to DateRange flows back into the boxes, the calendar, the
 * preset selection and the summary label. Each handler that writes into another view first
 * detaches the event handlers, so one view's change does not bounce back through the others.
 * _selectedControl decides which box a calendar click fills.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using MireDex.Client.Commands;
using MireDex.Common.Extensions;
using MoreLinq;
using OMS.Shared.Common.DateRange;
using OMS.View.Core.Extensions;
using OMS.View.Core.Helpers;

namespace OMS.Controls
{
	public partial class DateRangePickerControl
	{
		/// <summary>
		/// While true, SubscribeEvents does nothing, so handlers stay detached until the method
		/// that set it finishes all its writes to the text boxes and calendar.
		/// </summary>
		private bool _preventSubscribeEvents;
		/// <summary>
		/// Tracks whether the handlers are attached, so SubscribeEvents never attaches them twice.
		/// The preset setters also read it to know whether writing text is allowed yet.
		/// </summary>
		private bool _eventsSubscribed;
		/// <summary>
		/// Says which box a calendar click fills. It starts as None until the popup opens or a box
		/// gets focus.
		/// </summary>
		private SelectedControl _selectedControl;

		public DateRangePickerControl()
		{
			InitializeComponent();
			Loaded += OnLoaded;
			// Fills the built-in presets only when neither the built-in nor the custom list
			// already has items.
			if(PresetsList is null || !PresetsList.Any())
			{
				if(CustomPresetsList is null || !CustomPresetsList.Any())
				{
					PresetsList = DateRangePresetHelper.GetValues();
				}
			}
		}

		public static readonly DependencyProperty DateRangeProperty = DependencyProperty.Register(nameof(DateRange), typeof(DateRange), typeof(DateRangePickerControl), new PropertyMetadata(null, OnDateRangeChanged));
		public DateRange DateRange
		{
			get { return (DateRange)GetValue(DateRangeProperty); }
			set { SetValue(DateRangeProperty, value); }
		}

		public static readonly DependencyProperty DateFormatProperty = DependencyProperty.Register(nameof(DateFormat), typeof(string), typeof(DateRangePickerControl), new PropertyMetadata("MMM/dd/yyyy"));
		public string DateFormat
		{
			get { return (string)GetValue(DateFormatProperty); }
			set { SetValue(DateFormatProperty, value); }
		}

		public static readonly DependencyProperty TextPresenterVisibilityProperty = DependencyProperty.Register(nameof(TextPresenterVisibility), typeof(Visibility), typeof(DateRangePickerControl), new PropertyMetadata(Visibility.Collapsed, OnTextPresenterVisibilityChanged));
		public Visibility TextPresenterVisibility
		{
			get { return (Visibility)GetValue(TextPresenterVisibilityProperty); }
			set { SetValue(TextPresenterVisibilityProperty, value); }
		}

		public static readonly DependencyProperty IsPosProperty = DependencyProperty.Register(nameof(IsPos), typeof(bool), typeof(PosDateRangePickerControl), new(false));
		public bool IsPos
		{
			get { return (bool)GetValue(IsPosProperty); }
			set { SetValue(IsPosProperty, value); }
		}

		public static readonly DependencyProperty IsDashboardProperty = DependencyProperty.Register(nameof(IsDashboard), typeof(bool), typeof(PosDateRangePickerControl), new(false));
		public bool IsDashboard
		{
			get { return (bool)GetValue(IsDashboardProperty); }
			set { SetValue(IsDashboardProperty, value); }
		}

		public static readonly DependencyProperty IsDarkDashboardProperty = DependencyProperty.Register(nameof(IsDarkDashboard), typeof(bool), typeof(PosDateRangePickerControl), new(false));
		public bool IsDarkDashboard
		{
			get { return (bool)GetValue(IsDarkDashboardProperty); }
			set { SetValue(IsDarkDashboardProperty, value); }
		}

		public static readonly DependencyProperty PresetsListProperty = DependencyProperty.Register(nameof(PresetsList), typeof(IList<DateRangePreset>), typeof(PosDateRangePickerControl), new PropertyMetadata());
		public IList<DateRangePreset> PresetsList
		{
			get { return (IList<DateRangePreset>)GetValue(PresetsListProperty); }
			set { SetValue(PresetsListProperty, value); }
		}

		/// <summary>
		/// Setting this through the CLR setter also fills the text boxes and moves the list
		/// selection.
		/// </summary>
		public static readonly DependencyProperty SelectedPresetProperty = DependencyProperty.Register(nameof(SelectedPreset), typeof(DateRangePreset?), typeof(PosDateRangePickerControl), new(null));
		public DateRangePreset? SelectedPreset
		{
			get { return (DateRangePreset?)GetValue(SelectedPresetProperty); }
			set
			{
				// Before the control has loaded, no handlers are attached, so only the property
				// value and list selection change. After loading, the preset's dates are written
				// into the boxes, and TextChanged then syncs the calendar.
				if(_eventsSubscribed && value.HasValue)
				{
					var range = DateRangePresetHelper.GetDateRangeByPreset(value.Value);
					if(range.StartDate.HasValue)
					{
						FromTextBox.Text = range.StartDate.Value.ToString(DateFormat);
					}

					if(range.EndDate.HasValue)
					{
						ToTextBox.Text = range.EndDate.Value.ToString(DateFormat);
					}
				}

				SetValue(SelectedPresetProperty, value);
				// A preset whose value is 0 clears the list selection. IndexOf returns -1 for a
				// preset not in PresetsList, which also leaves nothing selected.
				if(value is not null && value.Value != 0)
				{
					var index = PresetsList.IndexOf(value.Value);
					PresetListBox.SelectedIndex = index;
				}
				else
				{
					PresetListBox.SelectedIndex = -1;
				}
			}
		}

		public static readonly DependencyProperty CustomPresetsListProperty = DependencyProperty.Register(nameof(CustomPresetsList), typeof(List<CustomDateRangePreset>), typeof(DateRangePickerControl), new PropertyMetadata());
		public List<CustomDateRangePreset> CustomPresetsList
		{
			get { return (List<CustomDateRangePreset>)GetValue(CustomPresetsListProperty); }
			set { SetValue(CustomPresetsListProperty, value); }
		}

		public static readonly DependencyProperty SelectedCustomPresetProperty = DependencyProperty.Register(nameof(SelectedCustomPreset), typeof(CustomDateRangePreset), typeof(DateRangePickerControl), new PropertyMetadata(null, CustomPresetChanged));
		public CustomDateRangePreset SelectedCustomPreset
		{
			get { return (CustomDateRangePreset)GetValue(SelectedCustomPresetProperty); }
			set { SetValue(SelectedCustomPresetProperty, value); }
		}

		private static void CustomPresetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) => (d as DateRangePickerControl)?.CustomPresetChanged();

		private void CustomPresetChanged()
		{
			// Mirrors the built-in preset setter, writing the custom preset's dates into the boxes
			// once handlers are attached. A null preset leaves the text as it is.
			if(_eventsSubscribed && SelectedCustomPreset is not null)
			{
				var range = DateRangePresetHelper.GetDateRangeByPreset(SelectedCustomPreset);
				if(range.StartDate.HasValue)
				{
					FromTextBox.Text = range.StartDate.Value.ToString(DateFormat);
				}

				if(range.EndDate.HasValue)
				{
					ToTextBox.Text = range.EndDate.Value.ToString(DateFormat);
				}
			}
		}

		/// <summary>
		/// Snapshots taken in OpenPopup so that Cancel can restore the preset that was active
		/// before editing.
		/// </summary>
		public DateRangePreset? PreviousPreset { get; set; }
		public CustomDateRangePreset PreviousCustomPreset { get; set; }

		public static readonly DependencyProperty HidePresetsProperty = DependencyProperty.Register(nameof(HidePresets), typeof(bool), typeof(PosDateRangePickerControl), new(false));
		public bool HidePresets
		{
			get => (bool)GetValue(HidePresetsProperty);
			set => SetValue(HidePresetsProperty, value);
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			SubscribeEvents();
			if (!HidePresets)
			{
				// An initial preset is turned into a DateRange only when presets are shown and no
				// range was supplied. A non-empty custom list takes priority over the built-in
				// preset, and built-in preset 0 is ignored.
				if (DateRange is null || DateRange.IsEmpty)
				{
					if (CustomPresetsList?.Count > 0)
					{
						if (SelectedCustomPreset is not null)
						{
							var dateRange = DateRangePresetHelper.GetDateRangeByPreset(SelectedCustomPreset);
							DateRange = dateRange;
						}
					}
					else if (SelectedPreset is not null)
					{
						if (SelectedPreset != 0)
						{
							var dateRange = DateRangePresetHelper.GetDateRangeByPreset(SelectedPreset.Value);
							DateRange = dateRange;
						}
					}
				}
			}

			// Apply is the usual way the range is committed. The start is parsed at midnight and
			// the end at 23:59:59 of its day, so a one-day range covers the whole day. Assigning
			// DateRange then runs OnDateRangeChanged, which rewrites the boxes and presets.
			ApplyButton.Command = new DelegateCommand(() =>
			{
				ParseDateTime(FromTextBox.Text, out DateTime? startDate, roundToZero: true);
				ParseDateTime(ToTextBox.Text, out DateTime? endDate, roundToZero: false);
				SetTextPresenterLabel(FromTextBox.Text, ToTextBox.Text);
				DateRange = new DateRange(startDate, endDate);
				ClosePopup();
			});

			// Cancel rebuilds the calendar from the last committed DateRange and restores the
			// preset captured when the popup opened. A previous built-in preset of 0 becomes null.
			CancelButton.Command = new DelegateCommand(() =>
			{
				Calendar.SelectedDates.Clear();
				if (DateRange is not null)
				{
					if (DateRange.StartDate.HasValue && DateRange.EndDate.HasValue)
					{
						Calendar.SelectedDates.AddRange(DateRange.StartDate.Value, DateRange.EndDate.Value);
					}
					else if (DateRange.StartDate.HasValue)
					{
						Calendar.SelectedDates.Add(DateRange.StartDate.Value);
					}
					else if (DateRange.EndDate.HasValue)
					{
						Calendar.SelectedDates.Add(DateRange.EndDate.Value);
					}
				}

				if (!HidePresets)
				{
					if (CustomPresetsList?.Count > 0)
					{
						SelectedCustomPreset = PreviousCustomPreset;
					}
					else
					{
						SelectedPreset = PreviousPreset == 0 ? null : PreviousPreset;
					}
				}
				ClosePopup();
			});

			// Clear empties the boxes and preset with handlers detached and points clicks back at
			// From. It does not touch DateRange; Apply is still needed to commit the empty range.
			ClearButton.Command = new DelegateCommand(() =>
			{
				UnsubscribeEvents();
				Calendar.SelectedDates.Clear();
				FromTextBox.Text = string.Empty;
				ToTextBox.Text = string.Empty;
				if (CustomPresetsList?.Count > 0)
				{
                    SelectedCustomPreset = null;
				}
				else
				{
                    SelectedPreset = null;
				}
                ChangeSelectedControl(SelectedControl.From);
				SubscribeEvents();
				// The boxes changed while TextChanged was detached, so the handler is run once by
				// hand to bring the calendar in line.
				TextBoxTextChanged(this, null);
			});

			FromTextBox.GotFocus += (s, o) =>
			{
				ChangeSelectedControl(SelectedControl.From);
			};
			ToTextBox.GotFocus += (s, o) =>
			{
				ChangeSelectedControl(SelectedControl.To);
			};
		}

		private void SubscribeEvents()
		{
			if(_preventSubscribeEvents || _eventsSubscribed)
			{
				return;
			}

			FromTextBox.TextChanged += TextBoxTextChanged;
			FromTextBox.PreviewKeyDown += FromTextBoxOnPreviewKeyDown;

			ToTextBox.TextChanged += TextBoxTextChanged;
			ToTextBox.PreviewKeyDown += ToTextBoxOnPreviewKeyDown;

			Calendar.SelectedDatesChanged += SelectedDatesChanged;
			Calendar.GotMouseCapture += Calendar_GotMouseCapture;
			_eventsSubscribed = true;
		}

		/// <summary>
		/// Only clicks on day buttons or the month area are handled. Releasing capture stops the
		/// calendar from keeping the mouse after the click.
		/// </summary>
		private void Calendar_GotMouseCapture(object sender, MouseEventArgs e)
		{
			var control = e.OriginalSource as UIElement;
			if (control is CalendarDayButton calendarDayButton || control is CalendarItem)
			{
				control.ReleaseMouseCapture();
				if (control is CalendarDayButton calDayButton)
				{
					var newSelectedDate = (DateTime)calDayButton.DataContext;
					// To is tested before From, so switching to To inside the From branch does not
					// also copy the same day into the To box.
					if (_selectedControl == SelectedControl.To)
					{
						ToTextBox.Text = newSelectedDate.ToString(DateFormat);
					}
					if (_selectedControl == SelectedControl.From)
					{
						FromTextBox.Text = newSelectedDate.ToString(DateFormat);
						// After a start is picked with no end yet, the next click goes to To.
						if (string.IsNullOrEmpty(ToTextBox.Text))
						{
							ChangeSelectedControl(SelectedControl.To);
						}
					}
				}
			}
		}

		/// <summary>
		/// The key handlers are detached along with the other events, since SubscribeEvents
		/// attaches them again.
		/// </summary>
		private void UnsubscribeEvents()
		{
			FromTextBox.TextChanged -= TextBoxTextChanged;
			FromTextBox.PreviewKeyDown -= FromTextBoxOnPreviewKeyDown;
			ToTextBox.TextChanged -= TextBoxTextChanged;
			ToTextBox.PreviewKeyDown -= ToTextBoxOnPreviewKeyDown;
			Calendar.SelectedDatesChanged -= SelectedDatesChanged;
			Calendar.GotMouseCapture -= Calendar_GotMouseCapture;

			_eventsSubscribed = false;
		}

		private void TogglePopup(object sender, RoutedEventArgs e)
		{
			if(PopupCtrl.IsOpen)
			{
				ClosePopup();
				return;
			}

			OpenPopup();
		}

		private void OpenPopup()
		{
			if (PopupCtrl is not null && !PopupCtrl.IsOpen)
			{
				PopupCtrl.IsOpen = true;
				ChangeSelectedControl(SelectedControl.From);
				if (CustomPresetsList?.Count > 0)
				{
					// The snapshot comes from whichever preset kind is active, matching the branch
					// Cancel uses to restore it.
					PreviousCustomPreset = SelectedCustomPreset;
				}
				else
				{
					PreviousPreset = SelectedPreset;
				}
			}
		}

		private void ClosePopup()
		{
			if (PopupCtrl is null || !PopupCtrl.IsOpen)
			{
				return;
			}
			PopupCtrl.IsOpen = false;
		}

		/// <summary>
		/// Clicking in the control closes every other open popup in the application but leaves this
		/// control's own popup alone.
		/// </summary>
		private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e) => GetOpenPopups().Where(c => !c.Equals(PopupCtrl)).ToList().ForEach(c => c.IsOpen = false);

		/// <summary>
		/// A popup is hosted in its own HwndSource, whose root visual's parent is the Popup.
		/// Walking the current sources this way finds all open popups.
		/// </summary>
		private static IEnumerable<Popup> GetOpenPopups() => PresentationSource.CurrentSources.OfType<HwndSource>().Select(h => h.RootVisual).OfType<FrameworkElement>().Select(f => f.Parent).OfType<Popup>().Where(p => p.IsOpen);

		private void SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
		{
			UnsubscribeEvents();
			_preventSubscribeEvents = true;

			// Stays null when the calendar has no selection, which leads below to both dates null
			// and both boxes cleared.
			IList<DateTime> changedDates = null;
			if(Calendar.SelectedDates?.Count > 0)
			{
				changedDates = Calendar.SelectedDates.ToList();
			}
			DateTime? startDate = null;
			DateTime? endDate = null;
			var allValuesAreNull = true;
			var inverse = false;

			// The one-date path covers a single click: the clicked day goes to the active box and
			// is paired with the other box's parsed date. A drag selecting several days, or a
			// click with no active box, takes the min/max path below.
			if(changedDates != null
			   && changedDates.Count == 1
			   && SetControlDate(changedDates.FirstOrDefault(), out startDate, out endDate))
			{
				if(startDate.HasValue)
				{
					ChangeSelectedControl(SelectedControl.To);
					// Picking a start moves the active box to To. If To already holds a date, the
					// calendar is redrawn as the whole range.
					if(ParseDateTime(ToTextBox.Text, out endDate) && endDate.HasValue)
					{
						Calendar.SelectedDates.Clear();
						// For example, picking a start after the existing end swaps the two texts
						// so From holds the earlier day. inverse then stops the swapped texts from
						// being overwritten below.
						if(startDate > endDate)
						{
							FromTextBox.Text = endDate.Value.ToString(DateFormat);
							ToTextBox.Text = startDate.Value.ToString(DateFormat);
							inverse = true;
						}
						Calendar.SelectedDates.AddRange(startDate.Value, endDate.Value);
					}
				}
				else if(endDate.HasValue)
				{
					if(ParseDateTime(FromTextBox.Text, out startDate) && startDate.HasValue)
					{
						Calendar.SelectedDates.Clear();
						if(startDate > endDate)
						{
							FromTextBox.Text = endDate.Value.ToString(DateFormat);
							ToTextBox.Text = startDate.Value.ToString(DateFormat);
							inverse = true;
						}
						Calendar.SelectedDates.AddRange(startDate.Value, endDate.Value);
					}
				}
				allValuesAreNull = false;
			}

			if(allValuesAreNull)
			{
				startDate = changedDates?.Min();
				endDate = changedDates?.Max();
			}

			// A single day, or a selection where both ends match, shows only in From with To left
			// empty. Otherwise both ends are written, and a null end gives an empty To box.
			if(allValuesAreNull || !inverse)
			{
				if(startDate == endDate)
				{
					FromTextBox.Text = startDate?.ToString(DateFormat);
					ToTextBox.Text = string.Empty;
				}
				else
				{
					FromTextBox.Text = startDate?.ToString(DateFormat);
					ToTextBox.Text = endDate?.ToString(DateFormat);
				}
			}

			_preventSubscribeEvents = false;
			SubscribeEvents();
		}

		private bool SetControlDate(DateTime? value, out DateTime? startDate, out DateTime? endDate)
		{
			startDate = null;
			endDate = null;
			// Returns false when no box is active, so the caller treats the click like a plain
			// selection.
			if(!value.HasValue || _selectedControl == SelectedControl.None)
			{
				return false;
			}

			switch(_selectedControl)
			{
				case SelectedControl.From:
					startDate = value;
					break;
				case SelectedControl.To:
					endDate = value;
					break;
			}
			return true;
		}

		/// <summary>
		/// Rebuilds the calendar selection from whatever both boxes currently parse to. Text that
		/// does not match DateFormat counts as no date, so an unfinished entry shows the other date
		/// alone or nothing.
		/// </summary>
		private void TextBoxTextChanged(object sender, TextChangedEventArgs e)
		{
			UnsubscribeEvents();
			Calendar.SelectedDates.Clear();
			ParseDateTime(FromTextBox.Text, out DateTime? startDate);
			ParseDateTime(ToTextBox.Text, out DateTime? endDate);
			if(startDate.HasValue && endDate.HasValue)
			{
				Calendar.SelectedDates.AddRange(startDate.Value, endDate.Value);
			}
			else if(startDate.HasValue)
			{
				Calendar.SelectedDates.Add(startDate.Value);
			}
			else if(endDate.HasValue)
			{
				Calendar.SelectedDates.Add(endDate.Value);
			}
			SubscribeEvents();
		}

		private void FromTextBoxOnPreviewKeyDown(object sender, KeyEventArgs e)
		{
			// When the helper turns the key into a date, it replaces the start in the current
			// range, and the key press is swallowed.
			var newValue = DateTimeHelper.ProcessShortcuts(e.Key, DateRange?.StartDate);
			if(newValue != null)
			{
				DateRange = DateRange ?? new DateRange(null, null);
				DateRange.StartDate = newValue;
				// A shortcut that lands on today also sets the end to today, giving a one-day
				// range.
				if(newValue == DateTime.Now.Date)
				{
					DateRange.EndDate = newValue;
				}
				e.Handled = true;
				// The range is changed in place, and assigning the same instance back does not
				// raise the property-changed callback. The refresh is therefore called directly.
				OnDateRangeChanged(DateRange);
			}
		}

		private void ToTextBoxOnPreviewKeyDown(object sender, KeyEventArgs e)
		{
			var newValue = DateTimeHelper.ProcessShortcuts(e.Key, DateRange?.EndDate);
			if(newValue != null)
			{
				DateRange = DateRange ?? new DateRange(null, null);
				DateRange.EndDate = newValue;
				e.Handled = true;
				OnDateRangeChanged(DateRange);
			}
		}

		private static void OnDateRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) => (d as DateRangePickerControl)?.OnDateRangeChanged(e.NewValue as DateRange);

		private static void OnTextPresenterVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if(d is not DateRangePickerControl control)
			{
				return;
			}
			// Rebuilds the label from the current box text. SetTextPresenterLabel does nothing
			// while the presenter is not visible.
			control.SetTextPresenterLabel(control.FromTextBox.Text, control.ToTextBox.Text);
		}

		/// <summary>
		/// Runs for every change of DateRange and for the keyboard shortcuts. It updates the preset
		/// selection, the calendar, the boxes and the label with all handlers blocked, so none of
		/// these writes starts another round.
		/// </summary>
		private void OnDateRangeChanged(DateRange value)
		{
			UnsubscribeEvents();
			_preventSubscribeEvents = true;
			Calendar.SelectedDates.Clear();
			if (CustomPresetsList?.Count > 0)
			{
				// The matching preset is looked up from the new range, so a hand-picked range that
				// equals a preset selects that preset. Custom presets are used when that list has
				// items.
				SelectedCustomPreset = DateRangePresetHelper.GetCustomPresetByDateRange(CustomPresetsList, value);
            }
			else
			{
                SelectedPreset = DateRangePresetHelper.GetPresetByDateRange(value);
            }

			if(value is not null)
			{
				if(value.StartDate.HasValue && value.EndDate.HasValue)
				{
					Calendar.SelectedDates.AddRange(value.StartDate.Value, value.EndDate.Value);
				}
				else if(value.StartDate.HasValue)
				{
					Calendar.SelectedDates.Add(value.StartDate.Value);
				}
				else if(value.EndDate.HasValue)
				{
					Calendar.SelectedDates.Add(value.EndDate.Value);
				}

				// Dates are shown through DateFormat only, so the 23:59:59 end added by Apply does
				// not appear in the To box.
				string fromText = value.StartDate.HasValue ? value.StartDate.Value.ToString(DateFormat) : string.Empty;
				string toText = value.EndDate.HasValue ? value.EndDate.Value.ToString(DateFormat) : string.Empty;
				FromTextBox.Text = fromText;
				ToTextBox.Text = toText;
			}
			else
			{
				FromTextBox.Text = ToTextBox.Text = string.Empty;
			}
			SetTextPresenterLabel(FromTextBox.Text, ToTextBox.Text);
			_preventSubscribeEvents = false;
			SubscribeEvents();
		}

		/// <summary>
		/// Parsing is exact against DateFormat with the current culture, matching how the text is
		/// written, so text typed in any other format yields null and false.
		/// </summary>
		private bool ParseDateTime(string text, out DateTime? dateTime, bool roundToZero = true)
		{
			if(!string.IsNullOrWhiteSpace(text) && DateTime.TryParseExact(text, DateFormat, CultureInfo.CurrentCulture, DateTimeStyles.None, out var result))
			{
				dateTime = result.Date;
				if(!roundToZero)
				{
					// Used by Apply for the end date. A day parsed at midnight becomes 23:59:59 of
					// the same day, so the range includes that whole day.
					dateTime = dateTime + new TimeSpan(23, 59, 59);
				}
				return true;
			}

			dateTime = null;
			return false;
		}

		private void SetTextPresenterLabel(string fromText, string toText)
		{
			// The label is only kept up to date while it is visible, and it is rebuilt from the
			// box texts whenever visibility changes.
			if(TextPresenterVisibility == Visibility.Visible)
			{
				string result = string.Empty;
				if(!string.IsNullOrEmpty(fromText) && !string.IsNullOrEmpty(toText))
				{
					result = fromText + " - " + toText;
				}
				else if(!string.IsNullOrEmpty(fromText))
				{
					result = fromText;
				}
				else if(!string.IsNullOrEmpty(toText))
				{
					// An end with no start is shown as "< end". When nothing is shown, the
					// watermark appears instead.
					result = "< " + toText;
				}
				TextPresenter.Text = result;
				if(string.IsNullOrEmpty(result))
				{
					WatermarkLabel.Visibility = Visibility.Visible;

				}
				else
				{
					WatermarkLabel.Visibility = Visibility.Collapsed;
				}
			}
		}

		private void ChangeSelectedControl(SelectedControl value)
		{
			_selectedControl = value;

			// Any value other than From, including None, marks the To box as the focused one.
			if(_selectedControl == SelectedControl.From)
			{
				TextBoxExtension.SetIsDummyFocused(FromTextBox, true);
				TextBoxExtension.SetIsDummyFocused(ToTextBox, false);
			}
			else
			{
				TextBoxExtension.SetIsDummyFocused(FromTextBox, false);
				TextBoxExtension.SetIsDummyFocused(ToTextBox, true);
			}
		}

		private enum SelectedControl
		{
			None,
			From,
			To
		}
	}
}
