using System.Windows;
using System.Windows.Interop;

namespace OMS.UserControls.CrmInventoryOverview.Dialogs
{
    /// <summary>
    /// Resolves the working area of the monitor a window lives on, translated
    /// into the coordinate space <see cref="Window" /> expects.
    /// </summary>
    public partial class DialogWorkArea {

        /// <summary>
        /// Returns the working area in device-independent units, falling back to the primary work
        /// area when there is no native handle.
        /// </summary>
        public Rect For(Window window) {
            // A null window, or one whose native window is not created yet, yields a zero handle.
            var handle = window == null ? System.IntPtr.Zero : new WindowInteropHelper(window).Handle;
            if (handle == System.IntPtr.Zero) {
                // SystemParameters.WorkArea is already in WPF units and covers only the primary
                // monitor.
                return SystemParameters.WorkArea;
            }

            // Screen reports physical pixels for the monitor that holds the handle.
            var work = System.Windows.Forms.Screen.FromHandle(handle).WorkingArea;
            var scale = DeviceScale(window);

            // Dividing by the scale converts pixels to WPF units, so a 3840x2160 area at scale 1.5
            // becomes 2560x1440.
            return new Rect(work.Left / scale, work.Top / scale, work.Width / scale, work.Height / scale);
        }

        /// <summary>
        /// Pixels per WPF unit of the window's monitor (1.0 when the window has no presentation source yet).
        /// </summary>
        private static double DeviceScale(Window window) {
            var source = PresentationSource.FromVisual(window);
            return source?.CompositionTarget != null ? source.CompositionTarget.TransformToDevice.M11 : 1.0;
        }
	}
}
