using System.Windows;
using System.Windows.Media;
using DevExpress.Xpf.Scheduling;
using OMS.Models.Shared;

namespace OMS.Extensions
{
    /// <summary>
    /// Reads the appointment behind a scheduler event (double click, menu) from the element that raised it.
    /// </summary>
    public static class AppointmentEventArgsExtensions
    {
        /// <summary>
        /// Id of the appointment under the element that raised the event; null when the event did not come
        /// from an appointment.
        /// </summary>
        public static long? GetAppointmentId(this RoutedEventArgs args)
        {
            for (var current = args.OriginalSource as DependencyObject; current != null; current = GetParent(current))
            {
                switch ((current as FrameworkElement)?.DataContext)
                {
                    case AppointmentItem item:
                        return (item.SourceObject as Appointment)?.Id;
                    case Appointment appointment:
                        return appointment.Id;
                }
            }

            return null;
        }

        private static DependencyObject GetParent(DependencyObject current)
        {
            return current is Visual
                ? VisualTreeHelper.GetParent(current)
                : LogicalTreeHelper.GetParent(current);
        }
    }
}
