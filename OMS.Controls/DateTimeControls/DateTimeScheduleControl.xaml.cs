/*
 * Keeps a nullable DateTime property in step with a date picker and a time up-down control.
 * Changes to Date flow into both pickers through Init, and edits in either picker flow back by
 * adding the time of day to the selected date. Date is only rebuilt when both a date and a time
 * are selected. Clearing the date picker clears Date and hides the time control. IsPos picks the
 * date picker's style and width once, in EndInit.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace OMS.Controls.DateTimeControls
{
    /// <summary>
    /// Interaction logic for DateTimeScheduleControl.xaml
    /// </summary>
    public partial class DateTimeScheduleControl : UserControl
    {
        /// <summary>
        /// The change callback calls Init on every change to Date, including the values the two
        /// picker handlers below assign.
        /// </summary>
        public static readonly DependencyProperty DateProperty = DependencyProperty.Register(
            nameof(Date), typeof(DateTime?), typeof(DateTimeScheduleControl), new PropertyMetadata(default(DateTime?), (d, e) => ((DateTimeScheduleControl)d).Init()));

        /// <summary>
        /// IsPos has no change callback and is read only in EndInit, so setting it after
        /// initialisation does not restyle the picker.
        /// </summary>
        public static readonly DependencyProperty IsPosProperty = DependencyProperty.Register(
            nameof(IsPos), typeof(bool), typeof(DateTimeScheduleControl), new PropertyMetadata(false));

        public DateTimeScheduleControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// EndInit runs after the attributes given in markup are applied, so an IsPos set there is
        /// already visible here.
        /// </summary>
        public override void EndInit()
        {
            base.EndInit();

            if (IsPos)
            {
                DatePickerControl.Style = Application.Current.FindResource("PosDatePickerSmStyle") as Style;
                DatePickerControl.Width = 170;
            }
            else
            {
                DatePickerControl.Style = Application.Current.FindResource("DatepickerEditForm") as Style;
                DatePickerControl.Width = 100;
            }
        }

        /// <summary>
        /// Loads Date into both pickers whenever it changes, time first, so the date-change handler finds
        /// the time already there when it recombines; the date picker takes the date part only. A Date
        /// the pickers wrote themselves leaves them as they are.
        /// </summary>
        private void Init()
        {
            TimeUpDownControl.SelectedTime = Date?.TimeOfDay;
            DatePickerControl.SelectedDate = Date?.Date;
        }

        public DateTime? Date
        {
            get => (DateTime?)GetValue(DateProperty);
            set => SetValue(DateProperty, value);
        }

        public bool IsPos
        {
            get { return (bool) GetValue(IsPosProperty); }
            set { SetValue(IsPosProperty, value); }
        }

        /// <summary>
        /// Nothing happens unless both a time and a date are selected, so clearing the time leaves
        /// Date as it was.
        /// </summary>
        private void OnPresetTimeValueChanged(object sender, EventArgs e)
        {
            if (TimeUpDownControl.SelectedTime.HasValue)
            {
                if (DatePickerControl.SelectedDate.HasValue)
                {
                    var calcDate = DatePickerControl.SelectedDate.Value;
                    // The picker's date is at midnight, so adding a 14:30 time of day gives that
                    // day at 14:30; Unspecified marks the result as neither local nor UTC.
                    Date = DateTime.SpecifyKind(calcDate.Add(TimeUpDownControl.SelectedTime.Value), DateTimeKind.Unspecified);
                }
            }
        }

        /// <summary>
        /// A selected date shows the time control. Date is rebuilt only if a time is also present.
        /// With no date, Date becomes null and the time control is collapsed, but any time it holds
        /// is kept.
        /// </summary>
        private void DatePickerControl_OnSelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            if (DatePickerControl.SelectedDate != null)
            {
                if (TimeUpDownControl.SelectedTime != null)
                {
                    var calcDate = DatePickerControl.SelectedDate.Value;
                    Date = DateTime.SpecifyKind(calcDate.Add(TimeUpDownControl.SelectedTime.Value), DateTimeKind.Unspecified);
                }

                TimeUpDownControl.Visibility = Visibility.Visible;
            }
            else
            {
                Date = null;
                TimeUpDownControl.Visibility = Visibility.Collapsed;
            }
        }
    }
}
