/*
 * Defines a notes subreport that builds its layout by calling InitializeComponent on construction
 * and adds no print-time logic.
 */
namespace OMS.Reports.ShipOrder.LtlIntegration
{
    using DevExpress.XtraReports.UI;
    using global::OMS.Reports.DataSources.ShipOrderReport.LtlIntegration;
    using OMS.Reports.Core;
    using OMS.Reports.Core.Extensions;
    using OMS.Reports.DataSources;


    public partial class StampsShipOrderNotesSubReport : XtraReport
    {
        public StampsShipOrderNotesSubReport()
        {
            this.InitializeComponent();
        }
    }
}
