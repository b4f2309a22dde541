/*
 * Immutable label print settings whose defaults describe one 4×6 inch label per sheet at 300 DPI.
 * Validate checks the crop area first, then the name, paper, output options, layout and gap in
 * turn. It throws an ArgumentException with a user-facing message at the first rule that fails.
 */
namespace Oms.Domain;

/// <summary>
/// User-defined label print settings.
/// </summary>
public sealed record PrintPreset
{
    public string Name { get; init; } = "Default";
    public CropArea Crop { get; init; } = new(0, 0, 1, 1);
    public double PaperWidthMm { get; init; } = 101.6;
    public double PaperHeightMm { get; init; } = 152.4;
    public double MarginMm { get; init; } = 2d;
    public int Rotation { get; init; }
    public int Dpi { get; init; } = 300;
    public string Sort { get; init; } = "Courier then SKU";
    public string Printer { get; init; } = "";
    public int Copies { get; init; } = 1;
    public bool ActualSize { get; init; }
    public int Columns { get; init; } = 1;
    public int Rows { get; init; } = 1;
    public double GapMm { get; init; } = 2d;
    /// <summary>Label slots per sheet (Columns × Rows).</summary>
    public int LabelsPerSheet => Columns * Rows;

    public void Validate()
    {
        Crop.Validate();
        if (string.IsNullOrWhiteSpace(Name) || Name.Length > 100)
        {
            throw new ArgumentException("Enter a preset name (up to 100 characters).");
        }

        // Adding the three values lets one IsFinite call catch NaN or infinity in any of them.
        // Margins on both sides must fit the shorter edge; for 101.6×152.4 paper, MarginMm must
        // stay below 50.8.
        if (!double.IsFinite(PaperWidthMm + PaperHeightMm + MarginMm) ||
            PaperWidthMm < 20 || PaperWidthMm > 1000 ||
            PaperHeightMm < 20 || PaperHeightMm > 1000 ||
            MarginMm < 0 || MarginMm * 2 >= Math.Min(PaperWidthMm, PaperHeightMm))
        {
            throw new ArgumentException("Check paper dimensions and margins.");
        }

        if (Rotation is not (0 or 90 or 180 or 270) ||
            Dpi is not (203 or 300 or 600) ||
            Copies is < 1 or > 99)
        {
            throw new ArgumentException("Check rotation, DPI or copies (1–99).");
        }

        // Only 1×1 or two columns with two to four rows pass, so LabelsPerSheet is 1, 4, 6 or 8.
        if ((Columns, Rows) is not ((1, 1) or (2, 2 or 3 or 4)))
        {
            throw new ArgumentException("Choose Single, 2×2, 2×3 or 2×4 layout.");
        }

        // Multi-label sheets need A4 in either orientation, within 0.1 mm: 210×297 and 297×210
        // pass, while the default 101.6×152.4 fails.
        if (LabelsPerSheet > 1 &&
            (Math.Abs(PaperWidthMm - 210) >= 0.1 || Math.Abs(PaperHeightMm - 297) >= 0.1) &&
            (Math.Abs(PaperWidthMm - 297) >= 0.1 || Math.Abs(PaperHeightMm - 210) >= 0.1))
        {
            throw new ArgumentException("Multipage layouts use A4 paper. Select A4 portrait or landscape.");
        }

        // Width and height left after margins and gaps must stay positive. For A4 portrait with 2
        // mm margins, two columns and a 2 mm gap, 210 − 4 − 2 = 204 mm remain.
        if (!double.IsFinite(GapMm) || GapMm < 0 || GapMm > 30 ||
            PaperWidthMm - (2 * MarginMm) - ((Columns - 1) * GapMm) <= 0 ||
            PaperHeightMm - (2 * MarginMm) - ((Rows - 1) * GapMm) <= 0)
        {
            throw new ArgumentException("Check the gap between labels and paper margins.");
        }
    }
}
