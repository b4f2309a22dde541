/*
 * Extension methods that decide, from one value or several, whether report controls should be
 * suppressed, and if so subscribe each control to a BeforePrint handler that cancels its printing.
 * A value counts as "hide" when it is null, an empty string or a bool that is true.
 */
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using MoreLinq;

namespace OMS.Reports.Core.Extensions
{
    public static class HideOrderControlsMethods
    {
        public static void TryHideControls(this object? source, params XRControl[] elements)
        {
            bool hide = source is string text ? string.IsNullOrEmpty(text) : source is bool flag ? flag : source == null;
            if (hide)
                elements.ForEach(x => { x.BeforePrint += OnElementBeforePrint; });
        }
		
        public static void TryHideControls(this object[] sources, params XRControl[] elements)
        {
            // Starts true so that a null or empty array hides the elements; any single source that
            // does not count as "hide" clears it through the AND.
            bool flagFalse = true;
            if (sources != null)
            {
                foreach (object source in sources)
                    flagFalse &= source is string text ? string.IsNullOrEmpty(text) : source is bool flag ? flag : source == null;
            }

            if (flagFalse)
                elements.ForEach(x => { x.BeforePrint += OnElementBeforePrint; });
        }

        private static void OnElementBeforePrint(object? sender, System.ComponentModel.CancelEventArgs e)
        {
            ((XRControl)sender).CanShrink = true;
            // Cancelling BeforePrint stops the control from being printed; CanShrink is set on it
            // first.
            e.Cancel = true;
        }
    }
}
