/*
 * Builds a generic ship-order label through InitializeComponent alone, adding no data-driven
 * layout changes at print time.
 */
using DevExpress.XtraReports.UI;
using OMS.Reports.Core.Extensions;
using OMS.Reports.DataSources.Label.ShipOrder.Carton;

namespace OMS.Reports.Label.ShipOrderLabel
{
    public partial class ShipOrderGenericLabel_1_75x1_0 : XtraReport
    {
        public ShipOrderGenericLabel_1_75x1_0()
        {
            InitializeComponent();
        }
    }
}
