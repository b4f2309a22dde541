namespace OMS.Reports.WorkOrder
{
    public partial class WorkOrderTicketLabelReport : DevExpress.XtraReports.UI.XtraReport
    {
        public bool IsVerticalAlignment { get; set; } 

        protected override void OnBeforePrint(System.ComponentModel.CancelEventArgs e)
        {
            base.OnBeforePrint(e);

            if (IsVerticalAlignment)
            {
                Landscape = true;
                PageHeight = 400;
                PageWidth = 600;
                Margins = new DevExpress.Drawing.DXMargins(10, 10, 10, 10);
            }
            if (DataSource is System.Collections.Generic.List<OMS.Reports.DataSources.Workorder.WorkOrderTicketDataSourceRow> tickets && tickets.Count > 0)
            {
                RemoveEmptyLabels(tickets[0]);
            }
        }

        private void tcItemDescriptionValue_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var source = GetCurrentRow() as OMS.Reports.DataSources.Workorder.WorkOrderTicketDataSourceRow;
            var cell = sender as DevExpress.XtraReports.UI.XRTableCell;

            if (source == null || cell == null)
            {
                return;
            }

            cell.Padding = string.IsNullOrEmpty(source.Lots) ?
                new DevExpress.XtraPrinting.PaddingInfo(4, 4, 0, 0) :
                new DevExpress.XtraPrinting.PaddingInfo(4, 4, 0, 25);
        }

        private void RemoveEmptyLabels(OMS.Reports.DataSources.Workorder.WorkOrderTicketDataSourceRow source)
        {
            OMS.Reports.Core.Extensions.HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.Note), lblNotes);
            OMS.Reports.Core.Extensions.HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.Lots), lblLots);
        }

        private void lblNotes_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var source = GetCurrentRow() as OMS.Reports.DataSources.Workorder.WorkOrderTicketDataSourceRow;
            var label = sender as DevExpress.XtraReports.UI.XRLabel;

            if (source == null || label == null)
            {
                return;
            }

            label.Visible = !string.IsNullOrWhiteSpace(source.Note);
            label.Borders = string.IsNullOrWhiteSpace(source.Lots) ? DevExpress.XtraPrinting.BorderSide.Top : DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            label.WidthF = string.IsNullOrWhiteSpace(source.Lots) ? 430 : 280;
        }

        private void lblLots_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var source = GetCurrentRow() as OMS.Reports.DataSources.Workorder.WorkOrderTicketDataSourceRow;
            var label = sender as DevExpress.XtraReports.UI.XRLabel;

            if (source == null || label == null)
            {
                return;
            }

            label.Visible = !string.IsNullOrWhiteSpace(source.Lots);
            label.WidthF = string.IsNullOrWhiteSpace(source.Note) ? 430 : 150;
            label.LocationF = string.IsNullOrWhiteSpace(source.Note) ? new System.Drawing.PointF(0, 188) : new System.Drawing.PointF(280, 188);
        }
    }
}
