/*
 * Lays out a case label on a custom 145 by 95 page with 6-unit margins: a Code128 barcode from
 * [Barcode] at the top, the bold item name below it, then caption and value rows for units per
 * case and pieces per unit, each filled at BeforePrint.
 */
using DevExpress.XtraPrinting.BarCode;
using DevExpress.XtraReports.UI;
using System;
using System.ComponentModel;
using System.Drawing;

namespace OMS.Reports.Label.Case
{
    public class CaseBarcodeReport_1_45x0_95 : XtraReport
    {
        #region "Constructor"

        public CaseBarcodeReport_1_45x0_95()
        {
            InitializeComponent();
        }

        #endregion

        #region "Methods"
        private void InitializeComponent()
        {
            Code128Generator code128Generator1 = new Code128Generator();
            TopMargin = new TopMarginBand();
            BottomMargin = new BottomMarginBand();
            Detail = new DetailBand();
            xrLabel1 = new XRLabel();
            xrLabel5 = new XRLabel();
            xrLabel2 = new XRLabel();
            xrLabel3 = new XRLabel();
            lblAmount = new XRLabel();
            xrBarCode = new XRBarCode();
            ((ISupportInitialize)this).BeginInit();
            // 
            // TopMargin
            // 
            TopMargin.HeightF = 6F;
            TopMargin.Name = "TopMargin";
            // 
            // BottomMargin
            // 
            BottomMargin.HeightF = 6F;
            BottomMargin.Name = "BottomMargin";
            // 
            // Detail
            // 
            ((XRControl)Detail).Controls.AddRange(new XRControl[] {
            xrLabel1,
            xrLabel5,
            xrLabel2,
            xrLabel3,
            lblAmount,
            xrBarCode});
            ((XRControl)Detail).Name = "Detail";
            // 
            // xrLabel1
            // 
            ((XRControl)xrLabel1).CanGrow = false;
            ((XRControl)xrLabel1).ExpressionBindings.AddRange(new ExpressionBinding[] {
            new ExpressionBinding("BeforePrint", "Text", "[PiecePerUnit]")});
            ((XRControl)xrLabel1).Font = new DevExpress.Drawing.DXFont("Segoe UI", 6F);
            ((XRControl)xrLabel1).ForeColor = Color.FromArgb(56,56,56);
            ((XRControl)xrLabel1).KeepTogether = true;
            ((XRControl)xrLabel1).LocationFloat = new DevExpress.Utils.PointFloat(86.04166F, 54.11387F);
            xrLabel1.Multiline = true;
            ((XRControl)xrLabel1).Name = "xrLabel1";
            ((XRControl)xrLabel1).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((XRControl)xrLabel1).SizeF = new System.Drawing.SizeF(46.95832F, 17.44715F);
            ((XRControl)xrLabel1).StylePriority.UseFont = false;
            ((XRControl)xrLabel1).StylePriority.UseForeColor = false;
            ((XRControl)xrLabel1).StylePriority.UsePadding = false;
            ((XRControl)xrLabel1).StylePriority.UseTextAlignment = false;
            ((XRControl)xrLabel1).TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            ((XRControl)xrLabel1).TextFormatString = "{0:#,##0.00}";
            ((XRControl)xrLabel1).TextTrimming = DevExpress.Drawing.DXStringTrimming.EllipsisCharacter;
            // 
            // xrLabel5
            // 
            ((XRControl)xrLabel5).CanGrow = false;
            ((XRControl)xrLabel5).ExpressionBindings.AddRange(new ExpressionBinding[] {
            new ExpressionBinding("BeforePrint", "Text", "[PiecePerUnitName] + \':\'")});
            ((XRControl)xrLabel5).Font = new DevExpress.Drawing.DXFont("Segoe UI", 6F);
            ((XRControl)xrLabel5).ForeColor = Color.FromArgb(56,56,56);
            ((XRControl)xrLabel5).KeepTogether = true;
            ((XRControl)xrLabel5).LocationFloat = new DevExpress.Utils.PointFloat(0F, 54.11384F);
            xrLabel5.Multiline = true;
            ((XRControl)xrLabel5).Name = "xrLabel5";
            ((XRControl)xrLabel5).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((XRControl)xrLabel5).SizeF = new System.Drawing.SizeF(81.04166F, 17.44717F);
            ((XRControl)xrLabel5).StylePriority.UseFont = false;
            ((XRControl)xrLabel5).StylePriority.UseForeColor = false;
            ((XRControl)xrLabel5).StylePriority.UsePadding = false;
            ((XRControl)xrLabel5).StylePriority.UseTextAlignment = false;
            ((XRControl)xrLabel5).TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomRight;
            ((XRControl)xrLabel5).TextFormatString = "{0:#,##0.00}";
            ((XRControl)xrLabel5).TextTrimming = DevExpress.Drawing.DXStringTrimming.EllipsisCharacter;
            // 
            // xrLabel2
            // 
            ((XRControl)xrLabel2).CanGrow = false;
            ((XRControl)xrLabel2).ExpressionBindings.AddRange(new ExpressionBinding[] {
            new ExpressionBinding("BeforePrint", "Text", "[UnitPerCaseName] + \':\'")});
            ((XRControl)xrLabel2).Font = new DevExpress.Drawing.DXFont("Segoe UI", 6F);
            ((XRControl)xrLabel2).ForeColor = Color.FromArgb(56,56,56);
            ((XRControl)xrLabel2).KeepTogether = true;
            ((XRControl)xrLabel2).LocationFloat = new DevExpress.Utils.PointFloat(0F, 36.66666F);
            xrLabel2.Multiline = true;
            ((XRControl)xrLabel2).Name = "xrLabel2";
            ((XRControl)xrLabel2).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((XRControl)xrLabel2).SizeF = new System.Drawing.SizeF(81.04165F, 17.44718F);
            ((XRControl)xrLabel2).StylePriority.UseFont = false;
            ((XRControl)xrLabel2).StylePriority.UseForeColor = false;
            ((XRControl)xrLabel2).StylePriority.UsePadding = false;
            ((XRControl)xrLabel2).StylePriority.UseTextAlignment = false;
            ((XRControl)xrLabel2).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            ((XRControl)xrLabel2).TextFormatString = "{0:#,##0.00}";
            ((XRControl)xrLabel2).TextTrimming = DevExpress.Drawing.DXStringTrimming.EllipsisCharacter;
            // 
            // xrLabel3
            // 
            ((XRControl)xrLabel3).CanGrow = false;
            ((XRControl)xrLabel3).ExpressionBindings.AddRange(new ExpressionBinding[] {
            new ExpressionBinding("BeforePrint", "Text", "[UnitPerCase]")});
            ((XRControl)xrLabel3).Font = new DevExpress.Drawing.DXFont("Segoe UI", 6F);
            ((XRControl)xrLabel3).ForeColor = Color.FromArgb(56,56,56);
            ((XRControl)xrLabel3).KeepTogether = true;
            ((XRControl)xrLabel3).LocationFloat = new DevExpress.Utils.PointFloat(86.04166F, 36.66666F);
            xrLabel3.Multiline = true;
            ((XRControl)xrLabel3).Name = "xrLabel3";
            ((XRControl)xrLabel3).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((XRControl)xrLabel3).SizeF = new System.Drawing.SizeF(46.95832F, 17.44717F);
            ((XRControl)xrLabel3).StylePriority.UseFont = false;
            ((XRControl)xrLabel3).StylePriority.UseForeColor = false;
            ((XRControl)xrLabel3).StylePriority.UsePadding = false;
            ((XRControl)xrLabel3).StylePriority.UseTextAlignment = false;
            ((XRControl)xrLabel3).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            ((XRControl)xrLabel3).TextFormatString = "{0:#,##0.00}";
            ((XRControl)xrLabel3).TextTrimming = DevExpress.Drawing.DXStringTrimming.EllipsisCharacter;
            // 
            // lblAmount
            // 
            ((XRControl)lblAmount).BackColor = Color.Transparent;
            ((XRControl)lblAmount).CanGrow = false;
            ((XRControl)lblAmount).ExpressionBindings.AddRange(new ExpressionBinding[] {
            new ExpressionBinding("BeforePrint", "Text", "[ItemName]")});
            ((XRControl)lblAmount).Font = new DevExpress.Drawing.DXFont("Segoe UI", 8F, DevExpress.Drawing.DXFontStyle.Bold);
            ((XRControl)lblAmount).ForeColor = Color.FromArgb(56,56,56);
            ((XRControl)lblAmount).KeepTogether = true;
            ((XRControl)lblAmount).LocationFloat = new DevExpress.Utils.PointFloat(0F, 21F);
            lblAmount.Multiline = true;
            ((XRControl)lblAmount).Name = "lblAmount";
            ((XRControl)lblAmount).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((XRControl)lblAmount).SizeF = new System.Drawing.SizeF(133F, 15.66666F);
            ((XRControl)lblAmount).StylePriority.UseBackColor = false;
            ((XRControl)lblAmount).StylePriority.UseFont = false;
            ((XRControl)lblAmount).StylePriority.UseForeColor = false;
            ((XRControl)lblAmount).StylePriority.UsePadding = false;
            ((XRControl)lblAmount).StylePriority.UseTextAlignment = false;
            ((XRControl)lblAmount).TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
            ((XRControl)lblAmount).TextFormatString = "{0:$#,##0.00}";
            ((XRControl)lblAmount).TextTrimming = DevExpress.Drawing.DXStringTrimming.EllipsisCharacter;
            // 
            // xrBarCode
            // 
            xrBarCode.Alignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            ((XRControl)xrBarCode).BorderColor = Color.FromArgb(225, 225, 225);
            ((XRControl)xrBarCode).ExpressionBindings.AddRange(new ExpressionBinding[] {
            new ExpressionBinding("BeforePrint", "Text", "[Barcode]")});
            ((XRControl)xrBarCode).Font = new DevExpress.Drawing.DXFont("Times New Roman", 8.25F, DevExpress.Drawing.DXFontStyle.Regular, DevExpress.Drawing.DXGraphicsUnit.Point, new DevExpress.Drawing.DXFontAdditionalProperty[] {
            new DevExpress.Drawing.DXFontAdditionalProperty("GdiCharSet", ((byte)(0)))});
            ((XRControl)xrBarCode).LocationFloat = new DevExpress.Utils.PointFloat(0F, 1.999999F);
            xrBarCode.Module = 0.95F;
            ((XRControl)xrBarCode).Name = "xrBarCode";
            ((XRControl)xrBarCode).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            xrBarCode.ShowText = false;
            ((XRControl)xrBarCode).SizeF = new System.Drawing.SizeF(133F, 19F);
            ((XRControl)xrBarCode).StylePriority.UseBorderColor = false;
            ((XRControl)xrBarCode).StylePriority.UseFont = false;
            ((XRControl)xrBarCode).StylePriority.UsePadding = false;
            ((XRControl)xrBarCode).StylePriority.UseTextAlignment = false;
            code128Generator1.CharacterSet = Code128Charset.CharsetA;
            xrBarCode.Symbology = code128Generator1;
            ((XRControl)xrBarCode).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // CaseBarcodeReport_1_45x0_95
            // 
            Bands.AddRange(new Band[] {
            TopMargin,
            BottomMargin,
            Detail});
            ((XRControl)this).Font = new DevExpress.Drawing.DXFont("Arial", 9.75F);
            Margins = new DevExpress.Drawing.DXMargins(6F, 6F, 6F, 6F);
            PageHeight = 95;
            PageWidth = 145;
            PaperKind = DevExpress.Drawing.Printing.DXPaperKind.Custom;
            Version = "22.2";
            ((ISupportInitialize)this).EndInit();

        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region "Fields"

        private IContainer components = null;
        private TopMarginBand TopMargin;
        private BottomMarginBand BottomMargin;
        private DetailBand Detail;
        private XRBarCode xrBarCode;
        /// <summary>
        /// Value labels use #,##0.00, so 12 prints as 12.00 beside its caption.
        /// </summary>
        private XRLabel xrLabel1;
        private XRLabel xrLabel5;
        private XRLabel xrLabel2;
        private XRLabel xrLabel3;
        private XRLabel lblAmount;
        #endregion
    }
}
