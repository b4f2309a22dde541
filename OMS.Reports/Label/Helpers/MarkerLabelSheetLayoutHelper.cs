/*
 * Adds per-sheet grouping and a sheet heading to an existing report. Apply first appends a group
 * header band keyed on SheetGroupKey, then builds a label bound to AprNumber and puts it in that
 * band. The order matters because AddAprHeader finds the band by the name "sheetGroupHeaderBand"
 * and changes nothing if it is missing. Both steps edit the report's band collection in place.
 */
using DevExpress.Drawing;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using System.Drawing;
using System.Linq;

namespace OMS.Reports.Label.Helpers
{
    public static class MarkerLabelSheetLayoutHelper
    {
        /// <summary>
        /// Heading geometry in report units: the label sits 12 below the band top and is 26 tall,
        /// so the band is later sized to 12 + 26 = 38.
        /// </summary>
        private const float AprLabelTop = 12F;
        private const float AprLabelHeight = 26F;
        private const float AprLabelFontSize = 11F;

        public static void Apply(XtraReport report)
        {
            // A null report is ignored instead of throwing.
            if (report == null)
            {
                return;
            }

            AddSheetGroupBand(report);
            AddAprHeader(report);
        }

        private static void AddSheetGroupBand(XtraReport report)
        {
            // Starts at zero height until the AprNumber heading is added; it forces a page break
            // whenever SheetGroupKey changes.
            var groupBand = new GroupHeaderBand
            {
                Name = "sheetGroupHeaderBand",
                HeightF = 0F,
                PageBreak = PageBreak.BeforeBand
            };

            groupBand.GroupFields.Add(new GroupField("SheetGroupKey"));

            report.Bands.Add(groupBand);
        }

        private static void AddAprHeader(XtraReport report)
        {
            // The detail band is only checked for existence here; the label never goes into it.
            var detailBand = report.Bands[BandKind.Detail];

            if (detailBand == null)
            {
                return;
            }

            // Printable width between the margins, for example page width 850 with margins 25 and
            // 25 gives 800, so the heading spans the full content area.
            float contentWidth = report.PageWidth - report.Margins.Left - report.Margins.Right;

            var aprHeader = new XRLabel
            {
                Name = "lblSheetAprNumber",
                BoundsF = new RectangleF(
                    0F,
                    AprLabelTop,
                    contentWidth,
                    AprLabelHeight),
                Font = new DXFont(
                    "Segoe UI Semibold",
                    AprLabelFontSize,
                    DXFontStyle.Bold),
                TextAlignment = TextAlignment.MiddleCenter,
                Borders = BorderSide.None,
                CanGrow = false,
            };

            // The text comes from the AprNumber field, evaluated at BeforePrint for each group
            // instance.
            aprHeader.ExpressionBindings.Add(
                new ExpressionBinding(
                    "BeforePrint",
                    "Text",
                    "[AprNumber]"));

            // Placed in the sheet group band, so it prints once per sheet; a report without a detail
            // band gets no heading.
            var sheetGroupBand = report.Bands
                .OfType<GroupHeaderBand>()
                .FirstOrDefault(b => b.Name == "sheetGroupHeaderBand");

            if (sheetGroupBand == null)
            {
                return;
            }

            // Grows the band from zero to exactly 38 so the label fits, with 12 units of space
            // above it.
            sheetGroupBand.HeightF = AprLabelTop + AprLabelHeight;
            sheetGroupBand.Controls.Add(aprHeader);
        }
    }
}
