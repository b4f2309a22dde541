// Stand-in for DevExpress WPF scheduler (DevExpress.Xpf.Scheduling, not served by any registry), written from its
// caller (OMS ship-order scheduler view). The control draws nothing: it holds its views, its appointment items and
// the selected ones. A hit test finds an appointment (an element whose DataContext is an AppointmentItem) or a day
// header (an element whose DataContext is the day's DateTimeRange) under the point.
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using DevExpress.Xpf.Core;

namespace DevExpress.Xpf.Scheduling
{
    /// <summary>A scheduler item made from an object of the bound source.</summary>
    public class SourceObjectContainer
    {
        public object SourceObject { get; set; }
    }

    /// <summary>An appointment shown by the scheduler.</summary>
    public class AppointmentItem : SourceObjectContainer
    {
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
    }

    /// <summary>A span of time from Start to End.</summary>
    public readonly struct DateTimeRange
    {
        public DateTimeRange(DateTime start, DateTime end)
        {
            Start = start;
            End = end;
        }

        public DateTime Start { get; }
        public DateTime End { get; }
    }

    /// <summary>A view of the scheduler (day, week, ...).</summary>
    public abstract class ViewBase : FrameworkContentElement
    {
    }

    public class WeekView : ViewBase
    {
        public static readonly DependencyProperty AllDayAreaMinHeightProperty = DependencyProperty.Register(
            nameof(AllDayAreaMinHeight), typeof(double), typeof(WeekView), new PropertyMetadata(0d));

        public double AllDayAreaMinHeight
        {
            get => (double)GetValue(AllDayAreaMinHeightProperty);
            set => SetValue(AllDayAreaMinHeightProperty, value);
        }
    }

    public enum SchedulerHitTestType
    {
        AppointmentContent,
        ViewColumnHeader
    }

    /// <summary>The time span of the element that was hit.</summary>
    public class SchedulerItemViewModel
    {
        public SchedulerItemViewModel(DateTimeRange interval)
        {
            Interval = interval;
        }

        public DateTimeRange Interval { get; }
    }

    public class SchedulerHitInfo
    {
        public SchedulerHitInfo(SchedulerHitTestType hitTestType, SchedulerItemViewModel viewModel)
        {
            HitTestType = hitTestType;
            ViewModel = viewModel;
        }

        public SchedulerHitTestType HitTestType { get; }
        public SchedulerItemViewModel ViewModel { get; }
    }

    /// <summary>The scheduler: its views (the first one is active until another is chosen), its appointments and the selected ones.</summary>
    [ContentProperty(nameof(Views))]
    public class SchedulerControl : Control
    {
        public static readonly DependencyProperty ActiveViewProperty = DependencyProperty.Register(
            nameof(ActiveView), typeof(ViewBase), typeof(SchedulerControl), new PropertyMetadata(null, OnActiveViewChanged));

        public SchedulerControl()
        {
            Views.CollectionChanged += OnViewsChanged;
        }

        public ObservableCollection<ViewBase> Views { get; } = new ObservableCollection<ViewBase>();

        public ObservableCollection<AppointmentItem> AppointmentItems { get; } = new ObservableCollection<AppointmentItem>();

        public ObservableCollection<AppointmentItem> SelectedAppointments { get; } = new ObservableCollection<AppointmentItem>();

        public ViewBase ActiveView
        {
            get => (ViewBase)GetValue(ActiveViewProperty);
            set => SetValue(ActiveViewProperty, value);
        }

        public event EventHandler<ValueChangedEventArgs<ViewBase>> ActiveViewChanged;

        /// <summary>The appointment or day header under the point; null when there is neither.</summary>
        public SchedulerHitInfo CalcHitInfo(Point point)
        {
            var hit = VisualTreeHelper.HitTest(this, point)?.VisualHit;
            for (var current = hit; current != null && current != this; current = VisualTreeHelper.GetParent(current))
            {
                switch ((current as FrameworkElement)?.DataContext)
                {
                    case AppointmentItem appointment:
                        return new SchedulerHitInfo(SchedulerHitTestType.AppointmentContent,
                            new SchedulerItemViewModel(new DateTimeRange(appointment.Start, appointment.End)));
                    case DateTimeRange day:
                        return new SchedulerHitInfo(SchedulerHitTestType.ViewColumnHeader, new SchedulerItemViewModel(day));
                }
            }
            return null;
        }

        private void OnViewsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (ActiveView == null || !Views.Contains(ActiveView))
                ActiveView = Views.FirstOrDefault();
        }

        private static void OnActiveViewChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var scheduler = (SchedulerControl)d;
            scheduler.ActiveViewChanged?.Invoke(scheduler, new ValueChangedEventArgs<ViewBase>((ViewBase)e.OldValue, (ViewBase)e.NewValue));
        }
    }
}
