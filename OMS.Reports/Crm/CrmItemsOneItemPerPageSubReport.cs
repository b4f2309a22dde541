/*
 * Lays out the items of the one-per-page variant. The base layout loads first, then this class's
 * own resource. The picture box's BeforePrint handler refreshes the image from the current row
 * through UpdateItemImage in the base class.
 */
using DevExpress.XtraReports;
using DevExpress.XtraReports.UI;

namespace OMS.Reports.Crm
{
    public class CrmItemsOneItemPerPageSubReport : CrmItemsBaseSubReport
    {
        private TopMarginBand TopMargin;
        private BottomMarginBand BottomMargin;
        private DetailBand Detail;
        private XRTable tItem;
        private XRTableRow trItemValue;
        private XRTableCell tcItemValue;
        private XRRichText rtDescription;
        private XRRichText rtPrice;
        private XRRichText rtExpitationDate;
        private XRRichText rtCasePack;
        private XRRichText rtAvailabeQty;
        private XRRichText rtItemName;
        private XRLabel lblCasePrice;
        private XRPictureBox pbItemImage;

        public CrmItemsOneItemPerPageSubReport()
        {
            InitializeComponent();
        }

        private void pbItemImage_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
            => UpdateItemImage(pbItemImage);

        /// <summary>
        /// Binds controls by name from this class's resource. The fields shadow the base's private
        /// fields of the same name.
        /// </summary>
        private void InitializeComponent()
        {
            var initializer = new ReportInitializer(this, "OMS.Reports.Crm.CrmItemsOneItemPerPageSubReport.vsrepx");
            TopMargin = initializer.GetControl<TopMarginBand>("TopMargin");
            BottomMargin = initializer.GetControl<BottomMarginBand>("BottomMargin");
            Detail = initializer.GetControl<DetailBand>("Detail");
            tItem = initializer.GetControl<XRTable>("tItem");
            trItemValue = initializer.GetControl<XRTableRow>("trItemValue");
            tcItemValue = initializer.GetControl<XRTableCell>("tcItemValue");
            rtDescription = initializer.GetControl<XRRichText>("rtDescription");
            rtPrice = initializer.GetControl<XRRichText>("rtPrice");
            rtExpitationDate = initializer.GetControl<XRRichText>("rtExpitationDate");
            rtCasePack = initializer.GetControl<XRRichText>("rtCasePack");
            rtAvailabeQty = initializer.GetControl<XRRichText>("rtAvailabeQty");
            rtItemName = initializer.GetControl<XRRichText>("rtItemName");
            lblCasePrice = initializer.GetControl<XRLabel>("lblCasePrice");
            pbItemImage = initializer.GetControl<XRPictureBox>("pbItemImage");
        }
    }
}
