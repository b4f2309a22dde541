using System.ComponentModel;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using OMS.Reports.DataSources.ShippingRoute;

#nullable enable

namespace OMS.Reports.ShippingRoute
{
    /// <summary>
    /// This subreport builds a list of items for shipping route by zone report.
    /// </summary>
    public partial class ShippingRouteGroupedByZoneItemsSubReport : XtraReport
    {
        /// <summary>
        /// These fields are set by the parent report before each print and become the column
        /// heading texts.
        /// </summary>
        public string? CarrierName;
        public string? ShipToLineOneName;
        public string? ShipToLineTwoName;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ShippingRouteGroupedByZoneItemsSubReport"/> class.
        /// </summary>
        public ShippingRouteGroupedByZoneItemsSubReport()
        {
            InitializeComponent();
        }
        
        protected override void OnBeforePrint(CancelEventArgs e)
        {
            base.OnBeforePrint(e);
            // The three heading cells are set between BeginInit and EndInit so the header table
            // gets one batched update rather than one per cell.
            xrHeaderTable.BeginInit();
            xrTableCellCarrierTitle.Text = CarrierName;
            xrTableCellShipToNameTitle.Text = ShipToLineOneName;
            // The second ship-to heading goes into the cell named for line 1, so each heading
            // keeps its order: line one in the name column, line two in the line 1 column.
            xrTableCellShipToLine1Title.Text = ShipToLineTwoName;
            xrHeaderTable.EndInit();
        }
    }
}
