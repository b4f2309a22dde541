// Stand-in for DevExpress WPF scheduler (DevExpress.Xpf.Scheduling, not served by any registry), written from its
// callers (OMS ship-order schedule and user task calendar views). The control holds its views, its appointment items
// (made from its DataSource's AppointmentsSource through the AppointmentMappings' Start, End and Subject) and the
// selected ones. Whatever the view, it draws a list of its appointments by day (Themes/Generic.xaml): a header for
// each day, a TextBlock named xSelectAll whose DataContext is the day's DateTimeRange, over that day's appointments
// in start order, each its start time and subject; the appointments the user selects in the list are its
// SelectedAppointments, both ways. A hit test finds an appointment (an element whose DataContext is an
// AppointmentItem) or a day header (an element whose DataContext is the day's DateTimeRange) under the point.
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Native;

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
        public string Subject { get; set; }
    }

    /// <summary>The names of the properties of a source object that give an appointment's start, end and subject.</summary>
    public class AppointmentMappings
    {
        public string Start { get; set; }
        public string End { get; set; }
        public string Subject { get; set; }
    }

    /// <summary>Where the scheduler's appointments come from: the objects of AppointmentsSource, read through AppointmentMappings.</summary>
    public class DataSource : Freezable
    {
        public static readonly DependencyProperty AppointmentsSourceProperty = DependencyProperty.Register(
            nameof(AppointmentsSource), typeof(IEnumerable), typeof(DataSource), new PropertyMetadata(null));

        public IEnumerable AppointmentsSource
        {
            get => (IEnumerable)GetValue(AppointmentsSourceProperty);
            set => SetValue(AppointmentsSourceProperty, value);
        }

        public AppointmentMappings AppointmentMappings { get; set; } = new AppointmentMappings();

        protected override Freezable CreateInstanceCore() => new DataSource();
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

    /// <summary>
    /// The scheduler: its views (the first one is active until another is chosen), its appointments, listed by day, and
    /// the selected ones.
    /// </summary>
    [ContentProperty(nameof(Views))]
    public class SchedulerControl : Control
    {
        /// <summary>Name of the ListBox of the template that lists the appointments.</summary>
        public const string AppointmentsPartName = "PART_Appointments";

        public static readonly DependencyProperty ActiveViewProperty = DependencyProperty.Register(
            nameof(ActiveView), typeof(ViewBase), typeof(SchedulerControl), new PropertyMetadata(null, OnActiveViewChanged));

        public static readonly DependencyProperty DataSourceProperty = DependencyProperty.Register(
            nameof(DataSource), typeof(DataSource), typeof(SchedulerControl), new PropertyMetadata(null, OnDataSourceChanged));

        private readonly ListCollectionView _appointmentsByDay;
        private ListBox _list;
        private bool _selecting;

        static SchedulerControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SchedulerControl), new FrameworkPropertyMetadata(typeof(SchedulerControl)));
        }

        public SchedulerControl()
        {
            Views.CollectionChanged += OnViewsChanged;
            _appointmentsByDay = new ListCollectionView(AppointmentItems);
            _appointmentsByDay.GroupDescriptions.Add(new DayGroupDescription());
            _appointmentsByDay.SortDescriptions.Add(new SortDescription(nameof(AppointmentItem.Start), ListSortDirection.Ascending));
            SelectedAppointments.CollectionChanged += (s, e) => SelectInList();
        }

        public DataSource DataSource
        {
            get => (DataSource)GetValue(DataSourceProperty);
            set => SetValue(DataSourceProperty, value);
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

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (_list != null) _list.SelectionChanged -= OnListSelectionChanged;
            _list = GetTemplateChild(AppointmentsPartName) as ListBox;
            if (_list == null) return;
            _list.ItemsSource = _appointmentsByDay;
            _list.SelectionChanged += OnListSelectionChanged;
            SelectInList();
        }

        /// <summary>The appointments selected in the list are the SelectedAppointments.</summary>
        private void OnListSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_selecting || !ReferenceEquals(e.OriginalSource, _list)) return;
            _selecting = true;
            foreach (AppointmentItem item in e.RemovedItems)
                SelectedAppointments.Remove(item);
            foreach (AppointmentItem item in e.AddedItems)
                if (!SelectedAppointments.Contains(item)) SelectedAppointments.Add(item);
            _selecting = false;
        }

        private void SelectInList()
        {
            if (_selecting || _list == null) return;
            _selecting = true;
            _list.UnselectAll();
            foreach (var item in SelectedAppointments.Where(AppointmentItems.Contains))
                _list.SelectedItems.Add(item);
            _selecting = false;
        }

        /// <summary>The appointments are made anew from the data source's objects; the selection is cleared.</summary>
        private void LoadAppointments()
        {
            SelectedAppointments.Clear();
            AppointmentItems.Clear();
            var mappings = DataSource?.AppointmentMappings;
            foreach (var source in DataSource?.AppointmentsSource ?? Array.Empty<object>())
            {
                AppointmentItems.Add(new AppointmentItem
                {
                    SourceObject = source,
                    Start = PropertyPaths.Read(source, mappings?.Start) as DateTime? ?? default,
                    End = PropertyPaths.Read(source, mappings?.End) as DateTime? ?? default,
                    Subject = Convert.ToString(PropertyPaths.Read(source, mappings?.Subject), CultureInfo.CurrentCulture)
                });
            }
        }

        private static void OnDataSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var scheduler = (SchedulerControl)d;
            if (e.OldValue is DataSource oldSource) oldSource.Changed -= scheduler.OnDataSourceContentChanged;
            if (e.NewValue is DataSource newSource) newSource.Changed += scheduler.OnDataSourceContentChanged;
            scheduler.LoadAppointments();
        }

        private void OnDataSourceContentChanged(object sender, EventArgs e) => LoadAppointments();

        /// <summary>Groups appointments by the day they start on; the group's name is that day's range.</summary>
        private sealed class DayGroupDescription : GroupDescription
        {
            public override object GroupNameFromItem(object item, int level, CultureInfo culture)
            {
                var start = ((AppointmentItem)item).Start.Date;
                return new DateTimeRange(start, start.AddDays(1));
            }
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
