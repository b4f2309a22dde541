namespace OMS.Reports.WorkOrder
{
    public partial class WorkOrderTicketCaseLabelReport : DevExpress.XtraReports.UI.XtraReport
    {
        protected override void OnBeforePrint(System.ComponentModel.CancelEventArgs e)
        {
            base.OnBeforePrint(e);
            var source = GetCurrentRow() as OMS.Reports.DataSources.Workorder.WorkOrderTicketDataSourceRow;
            if (source != null && source.IsGeneralLabel)
            {
                tcQtyPerCaseTitle.Text = "Label";
                tcTicketNumberTitle.Text = "Ticket #";
            }
            else
            {
                tcQtyPerCaseTitle.Text = "Case";
                tcTicketNumberTitle.Text = "Case #";
            }
        }
        private void tcQtyPerCaseValue_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var source = GetCurrentRow() as OMS.Reports.DataSources.Workorder.WorkOrderTicketDataSourceRow;
            if (source != null && source.IsGeneralLabel)
            {
                tcQtyPerCaseValue.Text = source.LabelsCount;
            }
            else
            {
                tcQtyPerCaseValue.Text = source?.Case;
            }
        }
        private void tcItemDescriptionValue_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var source = GetCurrentRow() as OMS.Reports.DataSources.Workorder.WorkOrderTicketDataSourceRow;
            if (source != null && source.IsGeneralLabel)
            {
                tcItemDescriptionValue.Text = source.SecondaryDescription;
            }
            else
            {
                tcItemDescriptionValue.Text = source?.Description;
            }
        }
        private void tr2_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var source = GetCurrentRow() as OMS.Reports.DataSources.Workorder.WorkOrderTicketDataSourceRow;
            if (source != null && source.IsGeneralLabel)
            {
                tcTicketNumberValue.Text = source.TicketNumber;
            }
            else
            {
                tcTicketNumberValue.Text = source?.CaseNumber;
            }
        }
        private void lblBarcodeNumber_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var source = GetCurrentRow() as OMS.Reports.DataSources.Workorder.WorkOrderTicketDataSourceRow;
            if (source != null && source.IsGeneralLabel)
            {
                lblBarcodeNumber.Text = source.TicketNumber;
            }
            else
            {
                lblBarcodeNumber.Text = source?.CaseNumber;
            }
        }

        private void xrBarCode_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var source = GetCurrentRow() as OMS.Reports.DataSources.Workorder.WorkOrderTicketDataSourceRow;
            if (source != null && source.IsGeneralLabel)
            {
                xrBarCode.Text = source.TicketNumber;
            }
            else
            {
                xrBarCode.Text = source?.CaseNumber;
            }
        }
    }
}
