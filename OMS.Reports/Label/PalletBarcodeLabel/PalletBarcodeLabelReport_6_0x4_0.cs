/*
 * Pallet barcode label report whose controls and layout come from its embedded definition.
 */
using DevExpress.XtraReports.UI;

namespace OMS.Reports.Label.PalletBarcodeLabel
{
    public partial class PalletBarcodeLabelReport_6_0x4_0 : XtraReport
    {
        public PalletBarcodeLabelReport_6_0x4_0()
        {
            InitializeComponent();
        }
    }
}
