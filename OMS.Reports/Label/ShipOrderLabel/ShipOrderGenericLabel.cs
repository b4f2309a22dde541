/*
 * Prepares a generic ship-order carton label for printing by adjusting its layout from the bound
 * carton data. Before the report prints, the first carton in the data source array decides, field
 * by field, whether the barcode and each detail row are passed to TryHideControls as hidden, and
 * that choice then holds for every row. While rows print, the pallet label handler reads the
 * current carton and places the label at the top or lower down, depending on ShowBoxCount.
 */
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.XtraReports.Parameters;
using DevExpress.XtraReports.UI;
using OMS.Reports.Core.Extensions;
using OMS.Reports.DataSources.Label.ShipOrder;
using OMS.Reports.DataSources.Label.ShipOrder.Carton;
using System.ComponentModel;
using System.Drawing;

namespace OMS.Reports.Label.ShipOrderLabel
{
    public partial class ShipOrderGenericLabel : XtraReport
    {
        public ShipOrderGenericLabel()
        {
            InitializeComponent();
        }

        protected override void OnBeforePrint(CancelEventArgs e)
        {
            base.OnBeforePrint(e);

            // Only a ShipOrderCartonDataSource array triggers the visibility checks; any other
            // data source leaves all controls as designed.
            if (DataSource is ShipOrderCartonDataSource[] source)
            {
                RemoveEmptyLabels(source[0]);
            }
        }

        private void RemoveEmptyLabels(ShipOrderCartonDataSource source)
        {
            OMS.Reports.Core.Extensions.HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.Barcode), xrOrderBarCode);
            OMS.Reports.Core.Extensions.HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.ShipOrderNumber), trShipOrderNumber);
            OMS.Reports.Core.Extensions.HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.CustomerPONumber), trCustomerPoNumber);
            OMS.Reports.Core.Extensions.HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.CustomerPhone), trPhone);
            OMS.Reports.Core.Extensions.HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.ShippingInstructions), trShippingInstructions);
            OMS.Reports.Core.Extensions.HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.OrderNotes), trMemo);
            OMS.Reports.Core.Extensions.HideOrderControlsMethods.TryHideControls(!source.ShowLocationTag, trLocationTag);
        }

        private void lblPallet_BeforePrint(object sender, CancelEventArgs e)
        {
            // GetCurrentRow gives the carton now being printed, so the pallet position can differ
            // from carton to carton instead of following the first one.
            var dataSource = GetCurrentRow() as ShipOrderCartonDataSource;
            var label = sender as XRLabel;

            if (dataSource == null || label == null)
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
