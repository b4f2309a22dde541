/*
 * Request to print item labels: a label size, the items, a labels count, and flags for hiding
 * prices, checking device settings and vertical layout.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Enums.LabelSize;

namespace OMS.Models.Shared.Reports.Item
{
    public class ItemPrintLabelReportModel
    {
        public ItemLabelSize ItemLabelSize { get; set; }

        /// <summary>
        /// Items has no initialiser, so it stays null until a caller sets it.
        /// </summary>
        public IList<ItemLabelModel> Items { get; set; }
        
        public int LabelsCount { get; set; }
        
        public bool HidePrice { get; set; }

        public bool CheckHidePrice { get; set; }

        public bool CheckDeviceSettings { get; set; }

        public bool IsVerticalAlignment { get; set; }
    }
}
