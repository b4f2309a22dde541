/*
 * Prints a small generic ship-order label whose customer name can be suppressed. Before printing,
 * the first carton's HideCustomerNameLabel flag is passed with the customer name label to
 * TryHideControls. For each row, the ship-to address label is moved to the top and given a fixed
 * height when the current carton sets that flag.
 */
using DevExpress.XtraReports.UI;
using OMS.Reports.Core.Extensions;
using OMS.Reports.DataSources.Label.ShipOrder.Carton;
using System.ComponentModel;
using System.Drawing;

namespace OMS.Reports.Label.ShipOrderLabel
{
    public partial class ShipOrderGenericLabel_1_75x1_50 : XtraReport
    {
        public ShipOrderGenericLabel_1_75x1_50()
        {
            InitializeComponent();
        }

        protected override void OnBeforePrint(CancelEventArgs e)
        {
            base.OnBeforePrint(e);

            if (DataSource is ShipOrderCartonDataSource[] source)
            {
                RemoveEmptyLabels(source[0]);
            }
        }
        private void RemoveEmptyLabels(ShipOrderCartonDataSource source)
        {
            HideOrderControlsMethods.TryHideControls(source.HideCustomerNameLabel, lblCustomerName);
        }

        private void lblCustomerShipToAddress_BeforePrint(object sender, CancelEventArgs e)
        {
            var dataSource = GetCurrentRow() as ShipOrderCartonDataSource;
            if (dataSource is null || dataSource.HideCustomerNameLabel is false)
            {
                return;
            }

            var label = sender as XRLabel;
            if(label is null)
            {
                return;
            }
            // Height 67 at origin (0,0) is applied only when the flag is true; otherwise the label
            // keeps its designed size and position.
            label.Height = 67;
            label.Location = new Point(0, 0);
        }
    }
}
