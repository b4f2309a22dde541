namespace OMS.Reports.SpecSheetMergeReport
{
    using OMS.Reports.Core.Extensions;
    using OMS.Reports.Core.Helpers;

    public class SpecSheetMergeReport : DevExpress.XtraReports.UI.XtraReport
    {
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.SubBand sbItems;
        private DevExpress.XtraReports.UI.SubBand sbSubReport;
        private DevExpress.XtraReports.UI.XRLabel label6;
        private DevExpress.XtraReports.UI.XRLabel label5;
        private DevExpress.XtraReports.UI.XRLabel label4;
        private DevExpress.XtraReports.UI.XRLabel label3;
        private DevExpress.XtraReports.UI.XRLabel label2;
        private DevExpress.XtraReports.UI.XRLabel label1;
        private DevExpress.XtraReports.UI.XRPictureBox pbItemImage;
        private DevExpress.XtraReports.UI.XRSubreport subreport;
        private DevExpress.DataAccess.ObjectBinding.ObjectDataSource objectDataSource1;


        public SpecSheetMergeReport()
        {
            this.InitializeComponent();
        }

        protected override void OnBeforePrint(System.ComponentModel.CancelEventArgs e)
        {
            base.OnBeforePrint(e);

            if (this.DataSource is DataSources.SpecSheetMergeReport.SpecSheetMergeReportDataSourceRow[] dataSource)
            {
                this.RemoveEmptyLabels(dataSource[0]);
            }
        }

        private void RemoveEmptyLabels(DataSources.SpecSheetMergeReport.SpecSheetMergeReportDataSourceRow source) 
        {
            HideOrderControlsMethods.TryHideControls(
                source.Items.Count == 0, this.sbSubReport);
        }

        private void subreport_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var subreport = (SpecSheetMergeSubReport)((DevExpress.XtraReports.UI.XRSubreport)sender).ReportSource;
            if (this.GetCurrentRow() is not DataSources.SpecSheetMergeReport.SpecSheetMergeReportDataSourceRow row)
            {
                return;
            }

            subreport.DataSource = row.Items;
        }

        private void pbItemImage_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.GetCurrentRow() is not DataSources.SpecSheetMergeReport.SpecSheetMergeReportDataSourceRow currentRow ||
                currentRow.CoverImageStream == null)
            {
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
            DevExpress.XtraReports.ReportInitializer initializer = new DevExpress.XtraReports.ReportInitializer(this, "JALNOTIA.Reports.SpecSheetMergeReport.SpecSheetMergeReport.vsrepx");
            this.TopMargin = initializer.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
            this.BottomMargin = initializer.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
            this.Detail = initializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
            this.sbItems = initializer.GetControl<DevExpress.XtraReports.UI.SubBand>("sbItems");
            this.sbSubReport = initializer.GetControl<DevExpress.XtraReports.UI.SubBand>("sbSubReport");
            this.label6 = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label6");
            this.label5 = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label5");
            this.label4 = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label4");
            this.label3 = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label3");
            this.label2 = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label2");
            this.label1 = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label1");
            this.pbItemImage = initializer.GetControl<DevExpress.XtraReports.UI.XRPictureBox>("pbItemImage");
            this.subreport = initializer.GetControl<DevExpress.XtraReports.UI.XRSubreport>("subreport");
            this.subreport.ReportSource = new SpecSheetMergeSubReport();
            this.objectDataSource1 = initializer.GetDataSource<DevExpress.DataAccess.ObjectBinding.ObjectDataSource>("objectDataSource1");
            this.objectDataSource1.DataSource = typeof(DataSources.SpecSheetMergeReport.SpecSheetMergeReportDataSourceRow);
        }
        #endregion


    }
}
