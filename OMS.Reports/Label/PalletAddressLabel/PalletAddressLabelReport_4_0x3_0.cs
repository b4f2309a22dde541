/*
 * Compact pallet address label. Before printing, it rewrites "/" in each row's customer display
 * name as " : ", then passes emptiness checks for the packing-slip barcode and order number to
 * TryHideControls.
 */
using DevExpress.XtraReports.UI;
using OMS.Reports.Core.Extensions;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.Label;
using System.ComponentModel;

namespace OMS.Reports.Label.PalletAddressLabel
{
    public partial class PalletAddressLabelReport_4_0x3_0 : XtraReport
    {
        public PalletAddressLabelReport_4_0x3_0()
        {
            InitializeComponent();
        }

        protected override void OnBeforePrint(CancelEventArgs e)
        {
            base.OnBeforePrint(e);
            if (DataSource is PalletAddressLabelDataSourceRow[] rows)
            {
                foreach (var row in rows)
                {
                    if (!string.IsNullOrEmpty(row.CustomerDisplayName))
                    {
                        row.CustomerDisplayName = row.CustomerDisplayName.Replace("/", " : ");
                    }
                }

                // Only the first row is checked for empty fields, so later rows never affect this.
                // An empty array skips the check entirely.
                if (rows.Length > 0)
                {
                    RemoveEmptyLabels(rows[0]);
                }
            }
        }
        private void RemoveEmptyLabels(PalletAddressLabelDataSourceRow source)
        {
            HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.ShipOrderBarcode), new XRControl[] { bcPackingSlipBarcode });
            // The order number label is flagged only when OrderNumber and ShipOrderNumber are both
            // null or empty.
            HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.OrderNumber) && string.IsNullOrEmpty(source.ShipOrderNumber), new XRControl[] { lblOrderNumber });
        }
    }
}
