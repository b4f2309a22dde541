#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

using DevExpress.XtraReports.UI;

#endregion Using Directives


namespace OMS.Reports.Label.Case
{
    public partial class CaseBarcodeReport_1_75_x1_0 : XtraReport
    {
        private IContainer components = null;

        public CaseBarcodeReport_1_75_x1_0()
        {
            InitializeComponent();
        }

        #region Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            DevExpress.XtraPrinting.BarCode.Code128Generator code128Generator1 = new DevExpress.XtraPrinting.BarCode.Code128Generator();
            TopMargin = new DevExpress.XtraReports.UI.TopMarginBand();
            BottomMargin = new DevExpress.XtraReports.UI.BottomMarginBand();
            Detail = new DevExpress.XtraReports.UI.DetailBand();
            xrLabel1 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel5 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel2 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel3 = new DevExpress.XtraReports.UI.XRLabel();
            lblAmount = new DevExpress.XtraReports.UI.XRLabel();
            xrBarCode = new DevExpress.XtraReports.UI.XRBarCode();
            ((System.ComponentModel.ISupportInitialize)this).BeginInit();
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
            Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { xrLabel1, xrLabel5, xrLabel2, xrLabel3, lblAmount, xrBarCode });
            Detail.Name = "Detail";
            // 
            // xrLabel1
            // 
            xrLabel1.CanGrow = false;
            xrLabel1.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[PiecePerUnit]") });
            xrLabel1.Font = new DevExpress.Drawing.DXFont("Segoe UI", 6F);
            xrLabel1.ForeColor = Color.FromArgb(56, 56, 56);
            xrLabel1.KeepTogether = true;
            xrLabel1.LocationFloat = new DevExpress.Utils.PointFloat(97.04163F, 59.11385F);
            xrLabel1.Multiline = true;
            xrLabel1.Name = "xrLabel1";
            xrLabel1.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            xrLabel1.SizeF = new System.Drawing.SizeF(65.95837F, 17.44715F);
            xrLabel1.StylePriority.UseFont = false;
            xrLabel1.StylePriority.UseForeColor = false;
            xrLabel1.StylePriority.UsePadding = false;
            xrLabel1.StylePriority.UseTextAlignment = false;
            xrLabel1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            xrLabel1.TextFormatString = "{0:#,##0.00}";
            xrLabel1.TextTrimming = DevExpress.Drawing.DXStringTrimming.EllipsisCharacter;
            // 
            // xrLabel5
            // 
            xrLabel5.CanGrow = false;
            xrLabel5.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[PiecePerUnitName] + ':'") });
            xrLabel5.Font = new DevExpress.Drawing.DXFont("Segoe UI", 6F);
            xrLabel5.ForeColor = Color.FromArgb(56, 56, 56);
            xrLabel5.KeepTogether = true;
            xrLabel5.LocationFloat = new DevExpress.Utils.PointFloat(0F, 59.11384F);
            xrLabel5.Multiline = true;
            xrLabel5.Name = "xrLabel5";
            xrLabel5.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            xrLabel5.SizeF = new System.Drawing.SizeF(92.04165F, 17.44716F);
            xrLabel5.StylePriority.UseFont = false;
            xrLabel5.StylePriority.UseForeColor = false;
            xrLabel5.StylePriority.UsePadding = false;
            xrLabel5.StylePriority.UseTextAlignment = false;
            xrLabel5.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomRight;
            xrLabel5.TextFormatString = "{0:#,##0.00}";
            xrLabel5.TextTrimming = DevExpress.Drawing.DXStringTrimming.EllipsisCharacter;
            // 
            // xrLabel2
            // 
            xrLabel2.CanGrow = false;
            xrLabel2.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[UnitPerCaseName] + ':'") });
            xrLabel2.Font = new DevExpress.Drawing.DXFont("Segoe UI", 6F);
            xrLabel2.ForeColor = Color.FromArgb(56, 56, 56);
            xrLabel2.KeepTogether = true;
            xrLabel2.LocationFloat = new DevExpress.Utils.PointFloat(0F, 41.66667F);
            xrLabel2.Multiline = true;
            xrLabel2.Name = "xrLabel2";
            xrLabel2.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            xrLabel2.SizeF = new System.Drawing.SizeF(92.04165F, 17.44717F);
            xrLabel2.StylePriority.UseFont = false;
            xrLabel2.StylePriority.UseForeColor = false;
            xrLabel2.StylePriority.UsePadding = false;
            xrLabel2.StylePriority.UseTextAlignment = false;
            xrLabel2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            xrLabel2.TextFormatString = "{0:#,##0.00}";
            xrLabel2.TextTrimming = DevExpress.Drawing.DXStringTrimming.EllipsisCharacter;
            // 
            // xrLabel3
            // 
            xrLabel3.CanGrow = false;
            xrLabel3.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[UnitPerCase]") });
            xrLabel3.Font = new DevExpress.Drawing.DXFont("Segoe UI", 6F);
            xrLabel3.ForeColor = Color.FromArgb(56, 56, 56);
            xrLabel3.KeepTogether = true;
            xrLabel3.LocationFloat = new DevExpress.Utils.PointFloat(97.04163F, 41.66668F);
            xrLabel3.Multiline = true;
            xrLabel3.Name = "xrLabel3";
            xrLabel3.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            xrLabel3.SizeF = new System.Drawing.SizeF(65.95838F, 17.44717F);
            xrLabel3.StylePriority.UseFont = false;
            xrLabel3.StylePriority.UseForeColor = false;
            xrLabel3.StylePriority.UsePadding = false;
            xrLabel3.StylePriority.UseTextAlignment = false;
            xrLabel3.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            xrLabel3.TextFormatString = "{0:#,##0.00}";
            xrLabel3.TextTrimming = DevExpress.Drawing.DXStringTrimming.EllipsisCharacter;
            // 
            // lblAmount
            // 
            lblAmount.BackColor = Color.Transparent;
            lblAmount.CanGrow = false;
            lblAmount.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[ItemName]") });
            lblAmount.Font = new DevExpress.Drawing.DXFont("Segoe UI", 8F, DevExpress.Drawing.DXFontStyle.Bold);
            lblAmount.ForeColor = Color.FromArgb(56, 56, 56);
            lblAmount.KeepTogether = true;
            lblAmount.LocationFloat = new DevExpress.Utils.PointFloat(0F, 22F);
            lblAmount.Multiline = true;
            lblAmount.Name = "lblAmount";
            lblAmount.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            lblAmount.SizeF = new System.Drawing.SizeF(163F, 19.66667F);
            lblAmount.StylePriority.UseBackColor = false;
            lblAmount.StylePriority.UseFont = false;
            lblAmount.StylePriority.UseForeColor = false;
            lblAmount.StylePriority.UsePadding = false;
            lblAmount.StylePriority.UseTextAlignment = false;
            lblAmount.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
            lblAmount.TextFormatString = "{0:$#,##0.00}";
            lblAmount.TextTrimming = DevExpress.Drawing.DXStringTrimming.EllipsisCharacter;
            // 
            // xrBarCode
            // 
            xrBarCode.Alignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            xrBarCode.BorderColor = Color.FromArgb(225, 225, 225);
            xrBarCode.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[Barcode]") });
            xrBarCode.Font = new DevExpress.Drawing.DXFont("Times New Roman", 8.25F, DevExpress.Drawing.DXFontStyle.Regular, DevExpress.Drawing.DXGraphicsUnit.Point, new DevExpress.Drawing.DXFontAdditionalProperty[] { new DevExpress.Drawing.DXFontAdditionalProperty("GdiCharSet", (byte)0) });
            xrBarCode.LocationFloat = new DevExpress.Utils.PointFloat(3.346225E-05F, 0F);
            xrBarCode.Module = 1F;
            xrBarCode.Name = "xrBarCode";
            xrBarCode.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            xrBarCode.ShowText = false;
            xrBarCode.SizeF = new System.Drawing.SizeF(163F, 22F);
            xrBarCode.StylePriority.UseBorderColor = false;
            xrBarCode.StylePriority.UseFont = false;
            xrBarCode.StylePriority.UsePadding = false;
            xrBarCode.StylePriority.UseTextAlignment = false;
            code128Generator1.CharacterSet = DevExpress.XtraPrinting.BarCode.Code128Charset.CharsetAuto;
            xrBarCode.Symbology = code128Generator1;
            xrBarCode.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // CaseBarcodeReport_1_75_x1_0
            // 
            Bands.AddRange(new DevExpress.XtraReports.UI.Band[] { TopMargin, BottomMargin, Detail });
            Font = new DevExpress.Drawing.DXFont("Arial", 9.75F);
            Margins = new DevExpress.Drawing.DXMargins(6F, 6F, 6F, 6F);
            PageHeight = 100;
            PageWidth = 175;
            PaperKind = DevExpress.Drawing.Printing.DXPaperKind.Custom;
            Version = "22.2";
            ((System.ComponentModel.ISupportInitialize)this).EndInit();

        }
        #endregion

        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private XRBarCode xrBarCode;
        private XRLabel xrLabel1;
        private XRLabel xrLabel5;
        private XRLabel xrLabel2;
        private XRLabel xrLabel3;
        private XRLabel lblAmount;
    }
}
