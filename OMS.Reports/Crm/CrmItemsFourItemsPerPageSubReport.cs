/*
 * Lays out the item rows of the four-per-page variant. The base constructor loads the base layout
 * first, and then this class loads its own resource and binds its controls by name. The image
 * handler hands the image work to the base class.
 */
using DevExpress.XtraReports;
using DevExpress.XtraReports.UI;

namespace OMS.Reports.Crm
{
    public class CrmItemsFourItemsPerPageSubReport : CrmItemsBaseSubReport
    {
        private TopMarginBand TopMargin;
        private BottomMarginBand BottomMargin;
        private DetailBand Detail;
        private XRLabel lblBottomMargin;
        private XRTable tItem;
        private XRTableRow trItemValue;
        private XRTableCell tcItemValue;
        private XRRichText rtItemName;
        private XRLabel lblCasePrice;
        private XRRichText rtAvailabeQty;
        private XRRichText rtExpitationDate;
        private XRRichText rtPrice;
        private XRRichText rtCasePack;
        private XRRichText rtDescription;
        private XRPictureBox pbItemImage;

        public CrmItemsFourItemsPerPageSubReport()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Refreshes the item picture from the current row each time it prints.
        /// </summary>
        private void pbItemImage_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
            => UpdateItemImage(pbItemImage);

        /// <summary>
        /// These fields shadow the base class's private fields of the same name rather than
        /// replacing them.
        /// </summary>
        private void InitializeComponent()
        {
            var initializer = new ReportInitializer(this, "OMS.Reports.Crm.CrmItemsFourItemsPerPageSubReport.vsrepx");
            TopMargin = initializer.GetControl<TopMarginBand>("TopMargin");
            BottomMargin = initializer.GetControl<BottomMarginBand>("BottomMargin");
            Detail = initializer.GetControl<DetailBand>("Detail");
            lblBottomMargin = initializer.GetControl<XRLabel>("lblBottomMargin");
            tItem = initializer.GetControl<XRTable>("tItem");
            trItemValue = initializer.GetControl<XRTableRow>("trItemValue");
            tcItemValue = initializer.GetControl<XRTableCell>("tcItemValue");
            rtItemName = initializer.GetControl<XRRichText>("rtItemName");
            lblCasePrice = initializer.GetControl<XRLabel>("lblCasePrice");
            rtAvailabeQty = initializer.GetControl<XRRichText>("rtAvailabeQty");
            rtExpitationDate = initializer.GetControl<XRRichText>("rtExpitationDate");
            rtPrice = initializer.GetControl<XRRichText>("rtPrice");
            rtCasePack = initializer.GetControl<XRRichText>("rtCasePack");
            rtDescription = initializer.GetControl<XRRichText>("rtDescription");
            pbItemImage = initializer.GetControl<XRPictureBox>("pbItemImage");
        }
    }
}
