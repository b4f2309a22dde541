namespace OMS.Reports.SpecSheetMergeReport
{
    using OMS.Reports.Core.Extensions;
    using OMS.Reports.Core.Helpers;

    public class SpecSheetMergeImageSubReport : DevExpress.XtraReports.UI.XtraReport
    {
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.XRLabel label1;
        private DevExpress.XtraReports.UI.XRPictureBox pbItemImage;


        public SpecSheetMergeImageSubReport()
        {
            this.InitializeComponent();
        }

        private void pbItemImage_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.GetCurrentRow() is not DataSources.SpecSheetMergeReport.SpecSheetMergeReportDataSourceImageRow currentRow ||
                currentRow.ImageStream == null)
            {
                return;
            }

            currentRow.ImageStream.Seek(0, System.IO.SeekOrigin.Begin);
            var image = ReportImageHelper.FromStreamSafe(currentRow.ImageStream);
            this.pbItemImage.ImageSource = image == null ? null : new DevExpress.XtraPrinting.Drawing.ImageSource(image);
        }

        #region InitializeComponent
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            DevExpress.XtraReports.ReportInitializer initializer = new DevExpress.XtraReports.ReportInitializer(this, "JALNOTIA.Reports.SpecSheetMergeReport.SpecSheetMergeImageSubReport.vsrepx");
            this.TopMargin = initializer.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
            this.BottomMargin = initializer.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
            this.Detail = initializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
            this.label1 = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label1");
            this.pbItemImage = initializer.GetControl<DevExpress.XtraReports.UI.XRPictureBox>("pbItemImage");
        }
        #endregion


    }
}
