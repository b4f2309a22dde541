/*
 * Checks PrintPreset validation, the sheet counts from PrintLayout, and the bounds of CropArea.
 */
using Oms.Desktop;
using Oms.Domain;
using Xunit;

namespace OMS.Tests.Desktop;

public class PrintPresetTests
{
    /// <summary>
    /// Sheets are labels divided by Columns times Rows, rounded up. A 2 by 3 layout holds 6, so 12
    /// labels take 2 sheets, and a 2 by 4 layout holds 8, so 9 labels also take 2.
    /// </summary>
    [Theory]
    [InlineData(1, 1, 101.6, 152.4, 5, 5)]
    [InlineData(2, 2, 210, 297, 5, 2)]
    [InlineData(2, 4, 297, 210, 9, 2)]
    [InlineData(2, 3, 210, 297, 12, 2)]
    public void LabelsFillSheetsRowByRow(int columns, int rows, double width, double height, int labels, int sheets)
    {
        var preset = new PrintPreset { Columns = columns, Rows = rows, PaperWidthMm = width, PaperHeightMm = height };

        preset.Validate();

        Assert.Equal(columns * rows, preset.LabelsPerSheet);
        Assert.Equal(sheets, PrintLayout.SheetCount(labels, preset));
    }

    /// <summary>
    /// Each refused preset is matched by one word from its error message rather than the full text.
    /// </summary>
    [Theory]
    [InlineData(2, 2, 101.6, 152.4, 0, 2, "A4")]
    [InlineData(3, 1, 210, 297, 0, 2, "layout")]
    [InlineData(1, 1, 101.6, 152.4, 45, 2, "rotation")]
    [InlineData(1, 1, 101.6, 152.4, 0, 60, "margins")]
    public void LayoutsThePrinterCannotHoldAreRefused(int columns, int rows, double width, double height, int rotation, double margin, string message)
    {
        var preset = new PrintPreset { Columns = columns, Rows = rows, PaperWidthMm = width, PaperHeightMm = height, Rotation = rotation, MarginMm = margin };

        var error = Assert.Throws<ArgumentException>(preset.Validate);

        Assert.Contains(message, error.Message, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// The first case reaches exactly 0.1 + 0.9 = 1 on both axes and passes. The case with 0.5 +
    /// 0.6 runs past 1 and is refused, as are a zero width and a NaN.
    /// </summary>
    [Theory]
    [InlineData(0.1, 0.1, 0.9, 0.9, true)]
    [InlineData(0.5, 0, 0.6, 1, false)]
    [InlineData(0, 0, 0, 1, false)]
    [InlineData(double.NaN, 0, 1, 1, false)]
    public void ACropMustStayInsideThePage(double x, double y, double w, double h, bool valid)
    {
        var crop = new CropArea(x, y, w, h);

        var error = Record.Exception(crop.Validate);

        Assert.Equal(valid, error is null);
    }
}
