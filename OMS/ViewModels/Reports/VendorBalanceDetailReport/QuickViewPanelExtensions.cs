using System.Collections.Generic;
using System.Threading.Tasks;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Core.Base;

namespace OMS.ViewModels.Reports.VendorBalanceDetailReport
{
    /// <summary>
    /// Opens a quick-view panel for one document, as the report's quick-view switch calls it.
    /// </summary>
    public static class QuickViewPanelExtensions
    {
        /// <summary>
        /// The panels load their document by its id (the key); the result tells whether the panel
        /// is shown once loading has finished.
        /// </summary>
        public static async Task<bool> PerformShowQuickViewAsync(this DetailedPanelViewModel panel, KeyValuePair<long, BusinessObjectType> document)
        {
            await panel.ShowAsync(document.Key);
            return panel.IsVisiblePanel;
        }
    }
}
