namespace OMS.Reports.SpecSheetMergeReport
{
    using OMS.Reports.Core.Extensions;
    using OMS.Reports.Core.Helpers;

    public class SpecSheetCoverReport : DevExpress.XtraReports.UI.XtraReport
    {
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.XRPictureBox pbItemImage;
        private DevExpress.XtraReports.UI.SubBand SubBand1;
        private DevExpress.XtraReports.UI.XRLabel label6;
        private DevExpress.XtraReports.UI.XRLabel label5;
        private DevExpress.XtraReports.UI.XRLabel label4;
        private DevExpress.XtraReports.UI.XRLabel label3;
        private DevExpress.XtraReports.UI.XRLabel label2;
        private DevExpress.XtraReports.UI.XRLabel label1;


        public SpecSheetCoverReport()
        {
            this.InitializeComponent();
        }

        private void pbItemImage_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.GetCurrentRow() is not DataSources.SpecSheetMergeReport.SpecSheetMergeReportDataSourceRow currentRow ||
                currentRow.CoverImageStream == null)
            {
                this.pbItemImage.ImageSource = null;
                return;
            }

            currentRow.CoverImageStream.Seek(0, System.IO.SeekOrigin.Begin);
            var image = ReportImageHelper.FromStreamSafe(currentRow.CoverImageStream);
            this.pbItemImage.ImageSource = image == null ? null : new DevExpress.XtraPrinting.Drawing.ImageSource(image);
        }

        #region InitializeComponent
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            DevExpress.XtraReports.ReportInitializer initializer = new DevExpress.XtraReports.ReportInitializer(this, "JALNOTIA.Reports.SpecSheetMergeReport.SpecSheetCoverReport.vsrepx");
            this.TopMargin = initializer.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
            this.BottomMargin = initializer.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
            this.Detail = initializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
            this.pbItemImage = initializer.GetControl<DevExpress.XtraReports.UI.XRPictureBox>("pbItemImage");
            this.SubBand1 = initializer.GetControl<DevExpress.XtraReports.UI.SubBand>("SubBand1");
            this.label6 = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label6");
            this.label5 = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label5");
            this.label4 = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label4");
            this.label3 = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label3");
            this.label2 = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label2");
            this.label1 = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label1");
        }
        #endregion


    }
}
