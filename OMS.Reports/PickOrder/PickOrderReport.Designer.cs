namespace OMS.Reports.PickOrder
{
    using DevExpress.DataAccess.ObjectBinding;
    using DevExpress.XtraReports;
    using DevExpress.XtraReports.UI;
    using OMS.Reports.Core.Extensions;
    using OMS.Reports.DataSources;
    using OMS.Reports.DataSources.PickOrder;
    using OMS.Reports.Core.Helpers;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    public class PickOrderReport : XtraReport, IPickOrderReport
    {
        private bool _isCustomReport;
        private TopMarginBand topMarginBand1;
        private DetailBand detailBand1;
        private BottomMarginBand bottomMarginBand1;
        private PageHeaderBand PageHeader;
        private DetailReportBand drOrderNotes;
        private DetailReportBand DetailReport;
        private DetailReportBand drCheckList;
        private DetailReportBand drCustomization;
        private ReportFooterBand ReportFooter;
        private SubBand SubBand1;
        private SubBand sbInfo;
        private SubBand sbTotals;
        private SubBand sbMemo;
        private XRTable tTop;
        private XRTableRow tableRow3;
        private XRTableCell tableCell7;
        private XRTableCell tableCell10;
        private XRTable tShipOrderNumber;
        private XRTableRow trOrderBarCode;
        private XRTableRow tableRow1;
        private XRTableRow tableRow2;
        private XRTableRow trPackingSlipNumbers;
        private XRTableCell trBarcode;
        private XRBarCode xrOrderBarCode;
        private XRTableCell lblBillNumber;
        private XRTableCell tcShipOrderNumberTitle;
        private XRTableCell tcShipDateTitle;
        private XRTableCell tcShipOrderNumberValue;
        private XRTableCell tShipDateValue;
        private XRTable tCustomer;
        private XRTableRow trRouteInfo;
        private XRTableRow trCustomerTitleTopBorder;
        private XRTableRow xrTableRow13;
        private XRTableRow trCustomerValue;
        private XRTableCell tcRouteInfo;
        private XRTableCell tcCustomerTitleTopBorder;
        private XRTableCell tcCustomerTitle;
        private XRTableCell tcCustomerValue;
        private XRRichText rtShipTo;
        private XRTable tData;
        private XRTableRow trDataTitles;
        private XRTableRow trDataValues;
        private XRTableCell tcDateTitle;
        private XRTableCell tcSubStatusTitle;
        private XRTableCell tcPickersTitle;
        private XRTableCell tcTruckTypeTitle;
        private XRTableCell tcScacCodeTitle;
        private XRTableCell tcZoneTitle;
        private XRTableCell tcCustomerPoNumberTitle;
        private XRTableCell tcSaleRepsNamesTitle;
        private XRTableCell tcDateValue;
        private XRTableCell tcSubStatusValue;
        private XRTableCell tcPickersValue;
        private XRTableCell tcTruckTypeValue;
        private XRTableCell tcScacCodeValue;
        private XRTableCell tcZoneValue;
        private XRTableCell tcCustomerPoNumberValue;
        private XRTableCell tcSaleRepsNamesValue;
        private XRTable tTotals;
        private XRTableRow trTotalHeaders;
        private XRTableRow trTotalValues;
        private XRTableCell tcTotalQtyToPickTitle;
        private XRTableCell tcTotalWeightTitle;
        private XRTableCell tcTotalCasesTitle;
        private XRTableCell tcQtyOfPalletsTitle;
        private XRTableCell tcTotalQtyToPickValue;
        private XRTableCell tcTotalWeightValue;
        private XRTableCell tcTotalCasesValue;
        private XRTableCell tcQtyOfPalletsValue;
        private XRTable tShoSummary;
        private XRTableRow trShoSummaryProgressRow;
        private XRTableCell tcShoProgressLabel;
        private XRTableCell tcShoProgressBar;
        private XRPanel pnlProgressOuter;
        private XRPanel pnlProgressInner;
        private XRLabel lblProgressText;
        private XRTableCell tcShoPalletsTitle;
        private XRTableCell tcShoCasesTitle;
        private XRTableCell tcShoWeightTitle;
        private XRTableRow trShoSummaryValues;
        private XRTableCell tcShoSummaryTotalQtyValue;
        private XRTableCell tcShoSummaryQtyPickedValue;
        private XRTableCell tcShoPalletsValue;
        private XRTableCell tcShoCasesValue;
        private XRTableCell tcShoWeightValue;
        private XRLabel lblMemo;
        private XRSubreport srHeader;
        private XRLine line2;
        private XRLabel lblNameValue;
        private XRLabel lblNameTitle;
        private XRLabel lblNumber;
        private XRPageInfo lblPageInfo;
        private DetailBand dOrderNotes;
        private ReportFooterBand rfOrderNotes;
        private XRRichText xrOrderNoteText;
        private XRLabel lblOrderNotesFooterMargin;
        private ObjectDataSource objectDataSource1;
        private DetailBand Detail;
        private XRLabel lblItems;
        private XRSubreport PickOrderItemsSubReport;
        private DetailBand dCheckList;
        private XRLabel lblCheckListTitle;
        private XRSubreport PickOrderCheckListItemsSubReport;
        private DetailBand dCustomization;
        private XRPictureBox pbLogo;
        private XRLabel lblShipOrderBarcodeName;
        private XRBarCode bcShipOrder;
        private XRSubreport srAwaitingPO;

        public bool UseCases { get; set; }
        public bool UsePallets { get; set; }
        public bool DoNotHideEmptyColumns { get; set; }
        public bool ShowOrderQty { get; set; }
        public bool ShowUom { get; set; }
        public bool ShowAvailableQty { get; set; }
        public bool HideBoxes { get; set; }
        public bool HidePallets { get; set; }
        public bool HideRep { get; set; }
        public bool ShowCustomerPoNumber { get; set; }
        public bool IsMultiple { get; set; }
        public bool ShowDefaultPickLocation { get; set; }

        public PickOrderReport()
        {
            InitializeComponent();
        }

        protected override void OnBeforePrint(CancelEventArgs e)
        {
            base.OnBeforePrint(e);

            _isCustomReport = Bookmark.Equals("Do not Override",
                StringComparison.InvariantCultureIgnoreCase);
            drCustomization.Visible = false;
            pbLogo.BeforePrint -= pbLogo_BeforePrint;
            pbLogo.BeforePrint += pbLogo_BeforePrint;

            if (DataSource is PickOrderDataSourceRow[] { Length: > 0 } pickOrders)
            {
                IsMultiple = pickOrders[0].IsMultipleCustomers;

                pickOrders[0].Merged.TryHideControls(xrOrderBarCode);
                pickOrders[0].Merged.TryHideControls(trOrderBarCode);
                pickOrders[0].Merged.TryHideControls(lblNumber);
                pickOrders[0].Merged.TryHideControls(lblNameTitle);
                pickOrders[0].Merged.TryHideControls(lblNameValue);

                if (!string.IsNullOrEmpty(pickOrders[0].Barcode))
                {
                    xrOrderBarCode.Text = pickOrders[0].Barcode;
                }
                else
                {
                    xrOrderBarCode.Visible = false;
                }

                lblCheckListTitle.Text = pickOrders[0].FormBuilderFields.CheckListName.ToUpper();

                tShipOrderNumber.BeginInit();
                foreach (var row in tShipOrderNumber.Rows)
                {
                    if (row is XRTableRow trShipOrderNumber)
                    {
                        if (!pickOrders[0].ShipDate.HasValue)
                        {
                            trShipOrderNumber.DeleteCell(tcShipDateTitle);
                            trShipOrderNumber.DeleteCell(tShipDateValue);
                        }
                    }
                }
                tShipOrderNumber.EndInit();

                tData.BeginInit();
                foreach (var row in tData.Rows)
                {
                    if (row is XRTableRow tr)
                    {
                        if (string.IsNullOrEmpty(pickOrders[0].Zone))
                        {
                            tr.DeleteCell(tcZoneTitle);
                            tr.DeleteCell(tcZoneValue);
                        }
                        if (string.IsNullOrEmpty(pickOrders[0].SubStatus))
                        {
                            tr.DeleteCell(tcSubStatusTitle);
                            tr.DeleteCell(tcSubStatusValue);
                        }
                        if (string.IsNullOrEmpty(pickOrders[0].ScacCode))
                        {
                            tr.DeleteCell(tcScacCodeTitle);
                            tr.DeleteCell(tcScacCodeValue);
                        }
                        if (!ShowCustomerPoNumber || string.IsNullOrEmpty(pickOrders[0].CustomerPoNumber))
                        {
                            tr.DeleteCell(tcCustomerPoNumberTitle);
                            tr.DeleteCell(tcCustomerPoNumberValue);
                        }
                        if (HideRep || string.IsNullOrEmpty(pickOrders[0].SaleRepsNames))
                        {
                            tr.DeleteCell(tcSaleRepsNamesTitle);
                            tr.DeleteCell(tcSaleRepsNamesValue);
                        }
                    }
                }
                tData.EndInit();

                tcTotalQtyToPickTitle.Text = pickOrders[0].FormBuilderFields.TotalQtyToPickName;
                tcTotalWeightTitle.Text = pickOrders[0].FormBuilderFields.TotalWeightName;
                tcTotalCasesTitle.Text = pickOrders[0].FormBuilderFields.TotalNumOfCasesName;
                tcQtyOfPalletsTitle.Text = pickOrders[0].FormBuilderFields.TotalNumOfPalletsName;

                if (pickOrders[0]!.FormBuilderFields.ShowTotalQtyToPickColumn ||
                    pickOrders[0]!.FormBuilderFields.ShowTotalWeightColumn ||
                    pickOrders[0]!.FormBuilderFields.ShowNumOfCasesColumn ||
                    pickOrders[0]!.FormBuilderFields.ShowNumOfPalletsColumn)
                {
                    tTotals.BeginInit();

                    foreach (var row in tTotals.Rows)
                    {
                        if (row is not XRTableRow tr)
                        {
                            continue;
                        }

                        if (!pickOrders[0].FormBuilderFields.ShowTotalQtyToPickColumn ||
                            (!pickOrders[0].FormBuilderFields.ShowTotalQtyToPickEvenWhenEmpty &&
                             !(pickOrders[0].TotalQtyToPick > 0)))
                        {
                            tr.DeleteCell(tcTotalQtyToPickTitle);
                            tr.DeleteCell(tcTotalQtyToPickValue);
                        }

                        if (!pickOrders[0].FormBuilderFields.ShowTotalWeightColumn ||
                            (!pickOrders[0].FormBuilderFields.ShowTotalWeightEvenWhenEmpty &&
                             !(pickOrders[0].TotalWeight > 0)))
                        {
                            tr.DeleteCell(tcTotalWeightTitle);
                            tr.DeleteCell(tcTotalWeightValue);
                        }

                        if (!pickOrders[0].FormBuilderFields.ShowNumOfCasesColumn ||
                            (!pickOrders[0].FormBuilderFields.ShowNumOfCasesEvenWhenEmpty &&
                             !(pickOrders[0].TotalCases > 0)))
                        {
                            tr.DeleteCell(tcTotalCasesTitle);
                            tr.DeleteCell(tcTotalCasesValue);
                        }

                        if (!pickOrders[0].FormBuilderFields.ShowNumOfPalletsColumn ||
                            (!pickOrders[0].FormBuilderFields.ShowNumOfPalletsEvenWhenEmpty &&
                             !(pickOrders[0].TotalPallets > 0)))
                        {
                            tr.DeleteCell(tcQtyOfPalletsTitle);
                            tr.DeleteCell(tcQtyOfPalletsValue);
                        }
                    }

                    tTotals.EndInit();

                    if (pickOrders[0].ShowAwaitingPODetails)
                    {
                        tTotals.WidthF = 250; // smaller width to fit Sub report in the right side of the summary (view only)
                    }
                }
                else
                {
                    tTotals.Visible = false;
                }

                var shipOrderBarocode = pickOrders[0].ShipOrderBarcodesList?.FirstOrDefault();
                if (shipOrderBarocode is not null)
                {
                    bcShipOrder.Text = shipOrderBarocode.Description ?? string.Empty;
                    lblShipOrderBarcodeName.Text = shipOrderBarocode.Name ?? string.Empty;
                }

                if (pickOrders[0].ShowShoSummary)
                {
                    if (pickOrders[0].ShoSummaryTotalQty.HasValue && pickOrders[0].ShoSummaryTotalQty.Value > 0)
                    {
                        var progressPercent = Math.Min(
                            pickOrders[0].ShoSummaryQtyPicked.GetValueOrDefault() / pickOrders[0].ShoSummaryTotalQty!.Value * 100,
                            100);

                        pnlProgressInner.WidthF = pnlProgressOuter.WidthF * (float)(progressPercent / 100);
                        lblProgressText.Text = $"{progressPercent:0}%";
                    }
                }

                RemoveEmptyLabels(pickOrders[0]);
            }

            this.SetHebrew();
        }

        private void RemoveEmptyLabels(PickOrderDataSourceRow source)
        {
            (!source.ShowRouteInfo).TryHideControls(trRouteInfo);
            
            (IsMultiple && !source.Merged).TryHideControls(tShipOrderNumber);

            string.IsNullOrEmpty(source.Memo).TryHideControls(sbMemo);

            (source.OrderNotes?.Cast<object>().ToArray()).TryHideControls(drOrderNotes);

            var showShoBarcode = source.FormBuilderFields?.ShowShoBarcode ?? false;
            var showShoSummary = source.ShowShoSummary;

            (!showShoBarcode && !showShoSummary).TryHideControls(ReportFooter);
            (!showShoSummary).TryHideControls(tShoSummary);
            (!showShoBarcode).TryHideControls(bcShipOrder);
            (!showShoBarcode).TryHideControls(lblShipOrderBarcodeName);

            (source.FormBuilderFields?.ShowCheckListBlock != true).TryHideControls(drCheckList);
        }

        private void DefaultHeaderSubReport_BeforePrint(object sender, CancelEventArgs e)
        {
            var subReport = (DefaultHeaderSubReport)((XRSubreport)sender).ReportSource;
            var row = GetCurrentRow() as BaseReportRow;
            subReport.DataSource = new[] { row };
        }

        private void PickOrderItemsSubReport_BeforePrint(object sender, CancelEventArgs e)
        {
            var pickOrder = GetCurrentRow() as PickOrderDataSourceRow;
            var subReport = (PickOrderItemsSubReport)((XRSubreport)sender).ReportSource;
            subReport.UseCases = UseCases;
            subReport.UsePallets = UsePallets;
            subReport.ShowOrderQty = ShowOrderQty;
            subReport.ShowUom = ShowUom;
            subReport.ShowAvailableQty = ShowAvailableQty;
            subReport.HideUnitsPerCase = !UseCases;
            subReport.HideNumberOfCases = !UseCases;
            subReport.HideCasePerPallet = !UseCases;
            subReport.HideNumberOfPallets = !UseCases;
            subReport.HideBoxes = HideBoxes;
            subReport.HidePallets = HidePallets;
            subReport.ShowDefaultPickLocation = ShowDefaultPickLocation;
            subReport.FormBuilderFields = pickOrder?.FormBuilderFields ?? new PickOrderFormBuilderDataSourceRow();
            subReport.CustomColumnsTitles = pickOrder?.CustomColumns?.ToList() ?? [];
            subReport.ShowRouteInfo = pickOrder?.ShowRouteInfo ?? false;

            List<PickOrderDataSourceItemRow> pickOrderItems = pickOrder?.Items?.ToList() ?? [];

            // filter out area header rows, if the report is custom
            if (_isCustomReport)
            {
                pickOrderItems = pickOrderItems.Where(x => !x.IsAreaHeader).ToList();
            }

            subReport.HideManufacturerPartNumber = pickOrderItems.All(x => string.IsNullOrEmpty(x.ManufacturerPartNumber));
            
            if (!DoNotHideEmptyColumns)
            {
                if (pickOrderItems.All(x => string.IsNullOrEmpty(x.UnitPerCase)))
                {
                    subReport.HideUnitsPerCase = true;
                }

                if (pickOrderItems.All(x => string.IsNullOrEmpty(x.Cases)))
                {
                    subReport.HideNumberOfCases = true;
                }

                if (pickOrderItems.All(x => x.CasePerPallet is null))
                {
                    subReport.HideCasePerPallet = true;
                }

                if (pickOrderItems.All(x => x.NumberOfPallets is null))
                {
                    subReport.HideNumberOfPallets = true;
                }

                if (pickOrderItems.All(x => string.IsNullOrEmpty(x.Cases)) &&
                    pickOrderItems.All(x => string.IsNullOrEmpty(x.UnitPerCase)))
                {
                    subReport.HideBoxes = true;
                    subReport.HidePallets = true;
                }

                if (pickOrderItems.All(x => x.Uom is null))
                {
                    subReport.ShowUom = false;
                }

                subReport.HidePickOrderQty = pickOrderItems.All(x => !x.PickOrderQty.HasValue);
            }

            if (pickOrder?.IsMultipleCustomers == true)
            {
                subReport.HideBoxes = true;
                subReport.HidePallets = true;
            }

            if (string.IsNullOrEmpty(pickOrder?.Memo))
            {
                lblMemo.Visible = false;
            }

            if (pickOrderItems.Any(x => x.ImageStream != null))
            {
                subReport.ShowItemImage = true;
            }

            subReport.DataSource = pickOrderItems;
        }

        private void srAwaitingPO_BeforePrint(object sender, CancelEventArgs e)
        {
            var pickOrder = GetCurrentRow() as PickOrderDataSourceRow;
            var subReport = (PickOrderAwaitingPODetailsSubReport)((XRSubreport)sender).ReportSource;
            subReport.DataSource = pickOrder?.AwaitingPORows ?? [];
        }

        private void CheckList_BeforePrint(object sender, CancelEventArgs e)
        {
            var pickOrder = GetCurrentRow() as PickOrderDataSourceRow;
            var subReport = (PickOrderCheckListItemsSubReport)((XRSubreport)sender).ReportSource;
            subReport.FormBuilderFields = pickOrder?.FormBuilderFields ??
                                                    new PickOrderFormBuilderDataSourceRow();

            List<PickOrderCheckListDataSourceItemRow> pickOrderChecklistItems = pickOrder?.CheckListItems?.ToList() ?? [];

            if (pickOrderChecklistItems.All(x => string.IsNullOrEmpty(x.Uom)))
            {
                subReport.HideUom = true;
            }

            subReport.DataSource = pickOrderChecklistItems;
        }

        private void tTop_BeforePrint(object sender, CancelEventArgs e)
        {
            if (GetCurrentRow() is not PickOrderDataSourceRow) return;

            if (sender is not XRTable xrTable)
            {
                return;
            }

            // shrink header for MultipleOrdersSustomers
            if (IsMultiple)
            {
                xrTable.Height = 64;
                if (xrTable.Parent is SubBand subBand)
                {
                    subBand.Height = 74;
                }
            }
        }

        private void trCustomerValue_BeforePrint(object sender, CancelEventArgs e)
        {
            var pickOrder = GetCurrentRow() as PickOrderDataSourceRow;

            if (pickOrder is null) return;

            var customerRow = sender as XRTableRow;

            if (IsMultiple)
            {
                var cnt = pickOrder.PackingSlipNumbersCount;

                if (cnt < 5) customerRow.Height = 38;
                else if (cnt < 10) customerRow.Height = 52;
                else if (cnt < 14) customerRow.Height = 68;
                else customerRow.Height = 84;
            }
        }

        private void tCustomer_BeforePrint(object sender, CancelEventArgs e)
        {
            if (GetCurrentRow() is not PickOrderDataSourceRow) return;

            var customer = sender as XRTable;
            if (IsMultiple)
            {
                customer.Location = new System.Drawing.Point(5, 33);
            }
        }

        private void rtShipTo_BeforePrint(object sender, CancelEventArgs e)
        {
            var ship = sender as XRRichText;

            if (ship is null)
            {
                return;
            }

            var cell = ship.Parent as XRTableCell;

            if (cell is null)
            {
                return;
            }

            ship.Width = cell.Width;
        }

        private void pbLogo_BeforePrint(object sender, CancelEventArgs e)
        {
            var pickOrder = GetCurrentRow() as PickOrderDataSourceRow;
            var picturebox = sender as XRPictureBox;

            if (pickOrder is null || picturebox is null || !_isCustomReport)
            {
                return;
            }

            if (pickOrder.CompanyLogoStream != null &&
                pickOrder.CompanyLogoStream.Length > 0)
            {
                pickOrder.CompanyLogoStream.Seek(0, System.IO.SeekOrigin.Begin);
                var image = ReportImageHelper.FromStreamSafe(pickOrder.CompanyLogoStream);
                picturebox.ImageSource =  image is null ? null : new DevExpress.XtraPrinting.Drawing.ImageSource(image);
            }
            else
            {
                picturebox.ImageSource = null;
            }
        }

        private void InitializeComponent()
        {
            var initializer = new ReportInitializer(this, "OMS.Reports.PickOrder.PickOrderReport.vsrepx");
            topMarginBand1 = initializer.GetControl<TopMarginBand>("topMarginBand1");
            detailBand1 = initializer.GetControl<DetailBand>("detailBand1");
            bottomMarginBand1 = initializer.GetControl<BottomMarginBand>("bottomMarginBand1");
            PageHeader = initializer.GetControl<PageHeaderBand>("PageHeader");
            drOrderNotes = initializer.GetControl<DetailReportBand>("drOrderNotes");
            DetailReport = initializer.GetControl<DetailReportBand>("DetailReport");
            drCheckList = initializer.GetControl<DetailReportBand>("drCheckList");
            drCustomization = initializer.GetControl<DetailReportBand>("drCustomization");
            ReportFooter = initializer.GetControl<ReportFooterBand>("ReportFooter");
            SubBand1 = initializer.GetControl<SubBand>("SubBand1");
            sbInfo = initializer.GetControl<SubBand>("sbInfo");
            sbTotals = initializer.GetControl<SubBand>("sbTotals");
            sbMemo = initializer.GetControl<SubBand>("sbMemo");
            tTop = initializer.GetControl<XRTable>("tTop");
            tableRow3 = initializer.GetControl<XRTableRow>("tableRow3");
            tableCell7 = initializer.GetControl<XRTableCell>("tableCell7");
            tableCell10 = initializer.GetControl<XRTableCell>("tableCell10");
            tShipOrderNumber = initializer.GetControl<XRTable>("tShipOrderNumber");
            trOrderBarCode = initializer.GetControl<XRTableRow>("trOrderBarCode");
            tableRow1 = initializer.GetControl<XRTableRow>("tableRow1");
            tableRow2 = initializer.GetControl<XRTableRow>("tableRow2");
            trPackingSlipNumbers = initializer.GetControl<XRTableRow>("trPackingSlipNumbers");
            trBarcode = initializer.GetControl<XRTableCell>("trBarcode");
            xrOrderBarCode = initializer.GetControl<XRBarCode>("xrOrderBarCode");
            lblBillNumber = initializer.GetControl<XRTableCell>("lblBillNumber");
            tcShipOrderNumberTitle = initializer.GetControl<XRTableCell>("tcShipOrderNumberTitle");
            tcShipDateTitle = initializer.GetControl<XRTableCell>("tcShipDateTitle");
            tcShipOrderNumberValue = initializer.GetControl<XRTableCell>("tcShipOrderNumberValue");
            tShipDateValue = initializer.GetControl<XRTableCell>("tShipDateValue");
            tCustomer = initializer.GetControl<XRTable>("tCustomer");
            trRouteInfo = initializer.GetControl<XRTableRow>("trRouteInfo");
            trCustomerTitleTopBorder = initializer.GetControl<XRTableRow>("trCustomerTitleTopBorder");
            xrTableRow13 = initializer.GetControl<XRTableRow>("xrTableRow13");
            trCustomerValue = initializer.GetControl<XRTableRow>("trCustomerValue");
            tcRouteInfo = initializer.GetControl<XRTableCell>("tcRouteInfo");
            tcCustomerTitleTopBorder = initializer.GetControl<XRTableCell>("tcCustomerTitleTopBorder");
            tcCustomerTitle = initializer.GetControl<XRTableCell>("tcCustomerTitle");
            tcCustomerValue = initializer.GetControl<XRTableCell>("tcCustomerValue");
            rtShipTo = initializer.GetControl<XRRichText>("rtShipTo");
            tData = initializer.GetControl<XRTable>("tData");
            trDataTitles = initializer.GetControl<XRTableRow>("trDataTitles");
            trDataValues = initializer.GetControl<XRTableRow>("trDataValues");
            tcDateTitle = initializer.GetControl<XRTableCell>("tcDateTitle");
            tcSubStatusTitle = initializer.GetControl<XRTableCell>("tcSubStatusTitle");
            tcPickersTitle = initializer.GetControl<XRTableCell>("tcPickersTitle");
            tcTruckTypeTitle = initializer.GetControl<XRTableCell>("tcTruckTypeTitle");
            tcScacCodeTitle = initializer.GetControl<XRTableCell>("tcScacCodeTitle");
            tcZoneTitle = initializer.GetControl<XRTableCell>("tcZoneTitle");
            tcCustomerPoNumberTitle = initializer.GetControl<XRTableCell>("tcCustomerPoNumberTitle");
            tcSaleRepsNamesTitle = initializer.GetControl<XRTableCell>("tcSaleRepsNamesTitle");
            tcDateValue = initializer.GetControl<XRTableCell>("tcDateValue");
            tcSubStatusValue = initializer.GetControl<XRTableCell>("tcSubStatusValue");
            tcPickersValue = initializer.GetControl<XRTableCell>("tcPickersValue");
            tcTruckTypeValue = initializer.GetControl<XRTableCell>("tcTruckTypeValue");
            tcScacCodeValue = initializer.GetControl<XRTableCell>("tcScacCodeValue");
            tcZoneValue = initializer.GetControl<XRTableCell>("tcZoneValue");
            tcCustomerPoNumberValue = initializer.GetControl<XRTableCell>("tcCustomerPoNumberValue");
            tcSaleRepsNamesValue = initializer.GetControl<XRTableCell>("tcSaleRepsNamesValue");
            tTotals = initializer.GetControl<XRTable>("tTotals");
            trTotalHeaders = initializer.GetControl<XRTableRow>("trTotalHeaders");
            trTotalValues = initializer.GetControl<XRTableRow>("trTotalValues");
            tcTotalQtyToPickTitle = initializer.GetControl<XRTableCell>("tcTotalQtyToPickTitle");
            tcTotalWeightTitle = initializer.GetControl<XRTableCell>("tcTotalWeightTitle");
            tcTotalCasesTitle = initializer.GetControl<XRTableCell>("tcTotalCasesTitle");
            tcQtyOfPalletsTitle = initializer.GetControl<XRTableCell>("tcQtyOfPalletsTitle");
            tcTotalQtyToPickValue = initializer.GetControl<XRTableCell>("tcTotalQtyToPickValue");
            tcTotalWeightValue = initializer.GetControl<XRTableCell>("tcTotalWeightValue");
            tcTotalCasesValue = initializer.GetControl<XRTableCell>("tcTotalCasesValue");
            tcQtyOfPalletsValue = initializer.GetControl<XRTableCell>("tcQtyOfPalletsValue");
            tShoSummary = initializer.GetControl<XRTable>("tShoSummary");
            trShoSummaryProgressRow = initializer.GetControl<XRTableRow>("trShoSummaryProgressRow");
            tcShoProgressLabel = initializer.GetControl<XRTableCell>("tcShoProgressLabel");
            tcShoProgressBar = initializer.GetControl<XRTableCell>("tcShoProgressBar");
            pnlProgressOuter = initializer.GetControl<XRPanel>("pnlProgressOuter");
            pnlProgressInner = initializer.GetControl<XRPanel>("pnlProgressInner");
            lblProgressText = initializer.GetControl<XRLabel>("lblProgressText");
            tcShoPalletsTitle = initializer.GetControl<XRTableCell>("tcShoPalletsTitle");
            tcShoCasesTitle = initializer.GetControl<XRTableCell>("tcShoCasesTitle");
            tcShoWeightTitle = initializer.GetControl<XRTableCell>("tcShoWeightTitle");
            trShoSummaryValues = initializer.GetControl<XRTableRow>("trShoSummaryValues");
            tcShoSummaryTotalQtyValue = initializer.GetControl<XRTableCell>("tcShoSummaryTotalQtyValue");
            tcShoSummaryQtyPickedValue = initializer.GetControl<XRTableCell>("tcShoSummaryQtyPickedValue");
            tcShoPalletsValue = initializer.GetControl<XRTableCell>("tcShoPalletsValue");
            tcShoCasesValue = initializer.GetControl<XRTableCell>("tcShoCasesValue");
            tcShoWeightValue = initializer.GetControl<XRTableCell>("tcShoWeightValue");
            lblMemo = initializer.GetControl<XRLabel>("lblMemo");
            srHeader = initializer.GetControl<XRSubreport>("srHeader");
            srHeader.ReportSource = new DefaultHeaderSubReport();
            line2 = initializer.GetControl<XRLine>("line2");
            lblNameValue = initializer.GetControl<XRLabel>("lblNameValue");
            lblNameTitle = initializer.GetControl<XRLabel>("lblNameTitle");
            lblNumber = initializer.GetControl<XRLabel>("lblNumber");
            lblPageInfo = initializer.GetControl<XRPageInfo>("lblPageInfo");
            dOrderNotes = initializer.GetControl<DetailBand>("dOrderNotes");
            rfOrderNotes = initializer.GetControl<ReportFooterBand>("rfOrderNotes");
            xrOrderNoteText = initializer.GetControl<XRRichText>("xrOrderNoteText");
            lblOrderNotesFooterMargin = initializer.GetControl<XRLabel>("lblOrderNotesFooterMargin");
            Detail = initializer.GetControl<DetailBand>("Detail");
            lblItems = initializer.GetControl<XRLabel>("lblItems");
            this.PickOrderItemsSubReport = initializer.GetControl<XRSubreport>("PickOrderItemsSubReport");
            this.PickOrderItemsSubReport.ReportSource = new PickOrderItemsSubReport();
            dCheckList = initializer.GetControl<DetailBand>("dCheckList");
            lblCheckListTitle = initializer.GetControl<XRLabel>("lblCheckListTitle");
            this.PickOrderCheckListItemsSubReport = initializer.GetControl<XRSubreport>("PickOrderCheckListItemsSubReport");
            this.PickOrderCheckListItemsSubReport.ReportSource = new PickOrderCheckListItemsSubReport();
            dCustomization = initializer.GetControl<DetailBand>("dCustomization");
            pbLogo = initializer.GetControl<XRPictureBox>("pbLogo");
            lblShipOrderBarcodeName = initializer.GetControl<XRLabel>("lblShipOrderBarcodeName");
            bcShipOrder = initializer.GetControl<XRBarCode>("bcShipOrder");
            srAwaitingPO = initializer.GetControl<XRSubreport>("srAwaitingPO");
            srAwaitingPO.ReportSource = new PickOrderAwaitingPODetailsSubReport();
            objectDataSource1 = initializer.GetDataSource<ObjectDataSource>("objectDataSource1");
            objectDataSource1.DataSource = typeof(PickOrderDataSourceRow);
        }
    }
}
