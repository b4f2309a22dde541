using DevExpress.XtraReports.UI;
using System.Text.RegularExpressions;

namespace OMS.Reports.Core.Extensions
{
    public static class HebrewExtensions
    {
        public static void SetHebrew(this XtraReport report)
        {
            SetHebrew(report.Controls);
        }

        private static void SetHebrew(XRControlCollection controls)
        {
            foreach (XRControl control in controls)
            {
                // Attaches a BeforePrint handler, so the right-to-left check runs on the label's
                // text at print time rather than on its design-time text.
                if (control is XRLabel xrLabel)
                    xrLabel.BeforePrint += LabelOnBeforePrint;

                // Recurses into child controls, so labels inside bands and containers are also
                // handled.
                if (control.Controls?.Count > 0)
                    SetHebrew(control.Controls);
            }
        }

        private static void LabelOnBeforePrint(object? sender, System.ComponentModel.CancelEventArgs printEventArgs)
        {
            // Switches a label to right to left as soon as its text contains any Hebrew letter or
            // the U+200E mark; otherwise it is set back to left to right.
            if (sender is XRLabel xrLabel)
                xrLabel.RightToLeft = xrLabel.Text.IsHebrewText() ? RightToLeft.Yes : RightToLeft.No;
        }

        private static bool IsHebrewText(this string? text)
        {
            if (string.IsNullOrEmpty(text))
                return false;

            bool match = Regex.IsMatch(text, "[זהאבּבגדוחטיכּכךּךלמםננסעפּפףצץקרשׁשׂתּת\u200E]");
            return match;
        }
    }
}
