namespace OMS.Reports.ScanLog;

partial class ScanLogItemsSubReport
{
    private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
    private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
    private DevExpress.XtraReports.UI.DetailBand Detail;
    private DevExpress.XtraReports.UI.XRTable xrMainTable;
    private DevExpress.XtraReports.UI.XRTableRow xrTableRowValue;
    private DevExpress.XtraReports.UI.XRTableCell xrTableCellDate;
    private DevExpress.XtraReports.UI.XRTableCell xrTableCellUpc;
    private DevExpress.XtraReports.UI.XRTableCell xrTableCellMPNumber;
    private DevExpress.XtraReports.UI.XRTableCell xrTableCellItemName;
    private DevExpress.XtraReports.UI.XRTableCell xrTableCellItemDescription;
    private DevExpress.XtraReports.UI.XRTableCell xrTableCellExceptionLog;
    private DevExpress.XtraReports.UI.XRTableCell xrTableCellSecondaryLog;
    private DevExpress.XtraReports.UI.XRTableCell xrTableCellSize;
    private DevExpress.XtraReports.UI.XRTableCell xrTableCellWeight;
    private DevExpress.XtraReports.UI.XRTableCell xrTableCellTotalQty;
    private DevExpress.XtraReports.UI.XRTableCell xrTableCellTotalUnits;
    private DevExpress.XtraReports.UI.XRTableCell xrTableCellUnits;
    private DevExpress.XtraReports.UI.XRTableCell xrTableCellQtyPerCase;
    private DevExpress.XtraReports.UI.XRTableCell xrTableCellNumOfCases;
    private DevExpress.XtraReports.UI.XRTableCell xrTableCellCasesPerPallet;
    private DevExpress.XtraReports.UI.XRTableCell xrTableCellLocation;
    private DevExpress.XtraReports.UI.XRTableCell xrTableCellPallet;
    private DevExpress.XtraReports.UI.XRTableCell xrPalletTo;
    private DevExpress.XtraReports.UI.XRTableCell xrTableCellExpDate;
    private DevExpress.XtraReports.UI.XRTableCell xrTableCellUser;
    private DevExpress.XtraReports.UI.XRTableCell xrTableCellAction;
    private DevExpress.XtraReports.UI.XRTableCell xrTableCellStatus;
    private DevExpress.XtraReports.UI.GroupHeaderBand GroupHeader1;
    private DevExpress.XtraReports.UI.XRTable xrHeaderTable;
    private DevExpress.XtraReports.UI.XRTableRow xrTableRow2;
    private DevExpress.XtraReports.UI.XRTableCell xrTableCellDateTitle;
    private DevExpress.XtraReports.UI.XRTableCell xrTableCellUpcTitle;
    private DevExpress.XtraReports.UI.XRTableCell xrTableCellMPNumberTitle;
    private DevExpress.XtraReports.UI.XRTableCell xrTableCellItemNameTitle;
    private DevExpress.XtraReports.UI.XRTableCell xrTableCellItemDescriptionTitle;
    private DevExpress.XtraReports.UI.XRTableCell xrTableCellExceptionLogTitle;
    private DevExpress.XtraReports.UI.XRTableCell xrTableCellSecondaryLogTitle;
    private DevExpress.XtraReports.UI.XRTableCell xrTableCellSizeTitle;
    private DevExpress.XtraReports.UI.XRTableCell xrTableCellWeightTitle;
    private DevExpress.XtraReports.UI.XRTableCell xrTableCellTotalQtyTitle;
    private DevExpress.XtraReports.UI.XRTableCell xrTableCellTotalUnitsTitle;
    private DevExpress.XtraReports.UI.XRTableCell xrTableCellUnitsTitle;
    private DevExpress.XtraReports.UI.XRTableCell xrTableCellQtyPerCaseTitle;
    private DevExpress.XtraReports.UI.XRTableCell xrTableCellNumOfCasesTitle;
    private DevExpress.XtraReports.UI.XRTableCell xrTableCellCasesPerPalletTitle;
    private DevExpress.XtraReports.UI.XRTableCell xrTableCellLocationTitle;
    private DevExpress.XtraReports.UI.XRTableCell xrTableCellPalletTitle;
    private DevExpress.XtraReports.UI.XRTableCell xrTableCellPalletToTitle;
    private DevExpress.XtraReports.UI.XRTableCell xrTableCellExpDateTitle;
    private DevExpress.XtraReports.UI.XRTableCell xrTableCellUserTitle;
    private DevExpress.XtraReports.UI.XRTableCell xrTableCellActionTitle;
    private DevExpress.XtraReports.UI.XRTableCell xrTableCellStatusTitle;
    private DevExpress.DataAccess.ObjectBinding.ObjectDataSource objectDataSource1;

    #region Designer generated code
    
    /// <summary>
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        DevExpress.XtraReports.ReportInitializer e = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.ScanLog.ScanLogItemsSubReport.vsrepx");
        this.TopMargin = e.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
        this.BottomMargin = e.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
        this.Detail = e.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
        this.GroupHeader1 = e.GetControl<DevExpress.XtraReports.UI.GroupHeaderBand>("GroupHeader1");
        this.xrMainTable = e.GetControl<DevExpress.XtraReports.UI.XRTable>("xrMainTable");
        this.xrTableRowValue = e.GetControl<DevExpress.XtraReports.UI.XRTableRow>("xrTableRowValue");
        this.xrTableCellDate = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellDate");
        this.xrTableCellUpc = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellUpc");
        this.xrTableCellMPNumber = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellMPNumber");
        this.xrTableCellItemName = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellItemName");
        this.xrTableCellItemDescription = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellItemDescription");
        this.xrTableCellExceptionLog = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellExceptionLog");
        this.xrTableCellSecondaryLog = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellSecondaryLog");
        this.xrTableCellSize = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellSize");
        this.xrTableCellWeight = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellWeight");
        this.xrTableCellTotalQty = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellTotalQty");
        this.xrTableCellTotalUnits = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellTotalUnits");
        this.xrTableCellUnits = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellUnits");
        this.xrTableCellQtyPerCase = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellQtyPerCase");
        this.xrTableCellNumOfCases = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellNumOfCases");
        this.xrTableCellCasesPerPallet = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellCasesPerPallet");
        this.xrTableCellLocation = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellLocation");
        this.xrTableCellPallet = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellPallet");
        this.xrPalletTo = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrPalletTo");
        this.xrTableCellExpDate = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellExpDate");
        this.xrTableCellUser = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellUser");
        this.xrTableCellAction = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellAction");
        this.xrTableCellStatus = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellStatus");
        this.xrHeaderTable = e.GetControl<DevExpress.XtraReports.UI.XRTable>("xrHeaderTable");
        this.xrTableRow2 = e.GetControl<DevExpress.XtraReports.UI.XRTableRow>("xrTableRow2");
        this.xrTableCellDateTitle = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellDateTitle");
        this.xrTableCellUpcTitle = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellUpcTitle");
        this.xrTableCellMPNumberTitle = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellMPNumberTitle");
        this.xrTableCellItemNameTitle = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellItemNameTitle");
        this.xrTableCellItemDescriptionTitle = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellItemDescriptionTitle");
        this.xrTableCellExceptionLogTitle = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellExceptionLogTitle");
        this.xrTableCellSecondaryLogTitle = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellSecondaryLogTitle");
        this.xrTableCellSizeTitle = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellSizeTitle");
        this.xrTableCellWeightTitle = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellWeightTitle");
        this.xrTableCellTotalQtyTitle = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellTotalQtyTitle");
        this.xrTableCellTotalUnitsTitle = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellTotalUnitsTitle");
        this.xrTableCellUnitsTitle = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellUnitsTitle");
        this.xrTableCellQtyPerCaseTitle = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellQtyPerCaseTitle");
        this.xrTableCellNumOfCasesTitle = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellNumOfCasesTitle");
        this.xrTableCellCasesPerPalletTitle = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellCasesPerPalletTitle");
        this.xrTableCellLocationTitle = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellLocationTitle");
        this.xrTableCellPalletTitle = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellPalletTitle");
        this.xrTableCellPalletToTitle = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellPalletToTitle");
        this.xrTableCellExpDateTitle = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellExpDateTitle");
        this.xrTableCellUserTitle = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellUserTitle");
        this.xrTableCellActionTitle = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellActionTitle");
        this.xrTableCellStatusTitle = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellStatusTitle");
        this.objectDataSource1 = e.GetDataSource<DevExpress.DataAccess.ObjectBinding.ObjectDataSource>("objectDataSource1");
    }

    #endregion
}
