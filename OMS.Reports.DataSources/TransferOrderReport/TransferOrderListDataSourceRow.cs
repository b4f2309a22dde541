/*
 * Top-level record of the transfer order list report, holding the report date, the item rows named
 * in the class attribute, a status, and column-name lists to show and hide.
 */
using System;
using System.Collections.Generic;
using DevExpress.DataAccess.ObjectBinding;
using OMS.Shared.Common.Enums.TransferOrder;

namespace OMS.Reports.DataSources.TransferOrderReport
{
    [HighlightedClass(nameof(Items))]
    public class TransferOrderListDataSourceRow
    {
        [HighlightedMember]
        public DateTime CurrentDate { get; set; }

        [HighlightedMember]
        public IList<TransferOrderListDataSourceItemRow> Items { get; set; }
        
        /// <summary>
        /// Status is the only property here without the HighlightedMember attribute.
        /// </summary>
        public TransferOrderStatus Status { get; set; }

        [HighlightedMember]
        public IList<string> VisibleColumns { get; set; }
        
        [HighlightedMember]
        public IList<string> ColumnsToHide { get; set; }
    }
}
