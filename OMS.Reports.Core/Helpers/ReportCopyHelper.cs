/*
 * Copies a report by creating a new instance of the same runtime type and loading into it the
 * original's layout, saved as XML through a memory stream.
 */
using DevExpress.XtraReports.UI;
using System;
using System.IO;

namespace OMS.Reports.Core.Helpers
{
    public static class ReportCopyHelper
    {
        public static XtraReport Clone(this XtraReport original)
        {
            if (original == null)
                throw new ArgumentNullException(nameof(original));

            // 1. יצירת instance חדש של אותו XtraReport
            var copy = (XtraReport)Activator.CreateInstance(original.GetType());

            // 2. העתקת ה-layout דרך XML
            using MemoryStream ms = new MemoryStream();
            original.SaveLayoutToXml(ms);
            // Rewinds after saving so the load reads the layout from its start.
            ms.Position = 0;
            copy.LoadLayoutFromXml(ms, false);
            
            return copy;
        }
    }
}
