/*
 * Label report built from an embedded definition, with its object data source typed to the door
 * sticker label data source.
 */
using DevExpress.XtraReports.UI;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.Label.ProductionDoorStickerLabel;

namespace OMS.Reports.Label.PrinerexLabel
{
    public partial class PrinerexLabelReport : XtraReport
    {
        public PrinerexLabelReport()
        {
            InitializeComponent();
            // This must follow InitializeComponent, which creates objectDataSource1.
            objectDataSource1.DataSource = typeof(ProductionDoorStickerLabelDataSource);
        }
    }
}
