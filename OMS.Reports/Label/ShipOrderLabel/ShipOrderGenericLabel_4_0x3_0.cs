/*
 * Prepares a larger generic ship-order label that has a custom mode chosen by the report's
 * Bookmark. Before printing, the Bookmark sets _isCustomReport. In custom mode, customer display
 * names are rewritten across all cartons, and the pallet label handler later leaves that label
 * where it is. The first carton then decides which barcode and detail rows are passed to
 * TryHideControls.
 */
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.XtraReports.Parameters;
using DevExpress.XtraReports.UI;
using OMS.Reports.Core.Extensions;
using OMS.Reports.DataSources.Label.ShipOrder.Carton;
using OMS.Reports.DataSources.Label.ShipOrder;
using System;
using System.ComponentModel;
using System.Drawing;

namespace OMS.Reports.Label.ShipOrderLabel
{
    public partial class ShipOrderGenericLabel_4_0x3_0 : XtraReport
    {
        /// <summary>
        /// Set in OnBeforePrint and read by lblPallet_BeforePrint during row printing, so the
        /// report-level hook must run first for the flag to be current.
        /// </summary>
        private bool _isCustomReport;

        public ShipOrderGenericLabel_4_0x3_0()
        {
            InitializeComponent();
        }

        protected override void OnBeforePrint(CancelEventArgs e)
        {
            base.OnBeforePrint(e);

            // The match ignores case, so a Bookmark of "DO NOT OVERRIDE" also turns custom mode
            // on.
            _isCustomReport = Bookmark.Equals("Do not Override", StringComparison.InvariantCultureIgnoreCase);

            if (DataSource is ShipOrderCartonDataSource[] source)
            {
                if (_isCustomReport)
                {
                    foreach (var ds in source)
                    {
                        // Edits the bound objects in place, so, for example, "North/West" prints
                        // as "North : West" in every carton.
                        ds.CustomerDisplayName = ds.CustomerDisplayName.Replace("/", " : ");
                    }
                }

                RemoveEmptyLabels(source[0]);
            }
        }

        private void RemoveEmptyLabels(ShipOrderCartonDataSource source)
        {
            HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.Barcode), xrOrderBarCode);
            HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.CustomerPONumber), trCustomerPoNumber);
            HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.CustomerPhone), trPhone);
            HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.ShippingInstructions), trShippingInstructions);
            HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.OrderNotes), trMemo);
            HideOrderControlsMethods.TryHideControls(!source.ShowLocationTag, trLocationTag);
        }

        private void lblPallet_BeforePrint(object sender, CancelEventArgs e)
        {
            var dataSource = GetCurrentRow() as ShipOrderCartonDataSource;
            var label = sender as XRLabel;

            // In custom mode the label keeps its designed position, whatever ShowBoxCount says.
            if (dataSource == null || label == null || _isCustomReport)
            {
                return;
            }

            if (dataSource.ShowBoxCount)
            {
                label.Location = new Point(0, 0);
            }
            else
            {
                label.Location = new Point(0, 23);
            }
        }
    }
}
