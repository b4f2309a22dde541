/*
 * Door sticker label report whose controls and layout come from its embedded definition.
 */
using DevExpress.XtraReports.UI;

namespace OMS.Reports.Label.ProductionDoorStickerLabel
{
    public partial class ProductionDoorStickerLabel : XtraReport
    {
        public ProductionDoorStickerLabel()
        {
            InitializeComponent();
        }
    }
}
