/*
 * Pallet address label report. Before printing, it switches to a 600 by 400 landscape page when
 * IsVerticalAlignment is set, and rewrites each "/" in customer display names as " : ". While rows
 * print, the ship-to label moves to a fixed point for rows without a ship-to name.
 */
using OMS.Reports.Base;
using System.ComponentModel;
using System.Drawing;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.Label;
using DevExpress.XtraReports.UI;

namespace OMS.Reports.Label.PalletAddressLabel
{
    public partial class PalletAddressLabelReport : XtraReport, IVerticalAlignmentReport
    {
        public bool IsVerticalAlignment { get; set; }
        private bool _isCustomReport;
        private Point? _shipToLocation;

        public PalletAddressLabelReport()
        {
            InitializeComponent();
        }

        protected override void BeforeReportPrint()
        {
            base.BeforeReportPrint();
            // A case-insensitive match of Bookmark against "Do not Override" stops the ship-to
            // label from being moved.
            _isCustomReport = Bookmark.Equals("Do not Override", System.StringComparison.InvariantCultureIgnoreCase);
            if (IsVerticalAlignment)
            {
                Landscape = true;
                PageHeight = 400;
                PageWidth = 600;
            }
            if (DataSource is PalletAddressLabelDataSourceRow[] rows)
            {
                foreach (var row in rows)
                {
                    if (!string.IsNullOrEmpty(row.CustomerDisplayName))
                    {
                        // This edits the bound rows in place, so the caller's array sees the
                        // change.
                        row.CustomerDisplayName = row.CustomerDisplayName.Replace("/", " : ");
                    }
                }
            }
        }

        private void lblShipTo_BeforePrint(object sender, CancelEventArgs e)
        {
            if(GetCurrentRow() is not PalletAddressLabelDataSourceRow row)
            {
                return;
            }
            // The designer position is kept on the first call, so a row with a ship-to name can
            // restore it after an earlier row moved the label.
            _shipToLocation ??= lblShipTo.Location;
            // The move happens only when the name is null or empty and the custom flag is false.
            if (string.IsNullOrEmpty(row.ShipToName) && !_isCustomReport)
            {
                lblShipTo.Location = new Point(245, 19);
            }
            else
            {
                lblShipTo.Location = _shipToLocation.Value;
            }
        }
    }
}
