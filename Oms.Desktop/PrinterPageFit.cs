using System;
using System.Collections.Generic;
using System.Windows;

namespace Oms.Desktop;

/// <summary>
/// Fits the union of a print job's label placements into a printer's
/// physical printable area.
/// This version preserves multi-label placement: one fit is calculated
/// for a selected label set, so page margins do not create empty gaps
/// between adjacent stickers.
/// </summary>
public readonly record struct PrinterFit(
    double Scale,
    double OffsetX,
    double OffsetY)
{
    public static PrinterFit Identity => new(1, 0, 0);

    /// <summary>
    /// Tolerances ignore floating-point noise from Calculate.
    /// </summary>
    public bool Changed =>
        Math.Abs(Scale - 1) > 0.000001 ||
        Math.Abs(OffsetX) > 0.001 ||
        Math.Abs(OffsetY) > 0.001;

    public Rect Map(Rect rect) => new(
        rect.X * Scale + OffsetX,
        rect.Y * Scale + OffsetY,
        rect.Width * Scale,
        rect.Height * Scale);
}

/// <summary>Measured crop on each edge in WPF DIPs. One DIP is 96/inch.</summary>
public readonly record struct PrinterOverflow(
    double Left,
    double Top,
    double Right,
    double Bottom)
{
    private const double MmPerDip = 25.4d / 96d;

    /// <summary>GDI can clip a hair (~0.1 mm) from the driver's real area.
    /// Treat that as fit, but warn for a genuinely visible crop.</summary>
    public bool Any => Math.Max(Math.Max(Left, Top), Math.Max(Right, Bottom)) * MmPerDip > 0.15;

    public string Describe() =>
        $"left {Left * MmPerDip:0.0} mm, top {Top * MmPerDip:0.0} mm, " +
        $"right {Right * MmPerDip:0.0} mm, bottom {Bottom * MmPerDip:0.0} mm";
}

public static class PrinterPageFit
{
    /// <summary>Outside-in farthest extent of a placement set beyond the
    /// physical area — zero when entirely within it.</summary>
    public static PrinterOverflow Overflow(
        Size paper,
        Rect imageable,
        IReadOnlyList<Rect> placements)
    {
        // Clips the imageable area to the paper, since a driver may report it extending past the
        // sheet.
        var native = Rect.Intersect(
            new Rect(0, 0, paper.Width, paper.Height),
            imageable);
        if (native.IsEmpty || placements.Count == 0)
            return new PrinterOverflow(0, 0, 0, 0);

        var bounds = Rect.Empty;
        foreach (var placement in placements)
            if (!placement.IsEmpty) bounds.Union(placement);
        // When every placement is empty, no crop is reported.
        if (bounds.IsEmpty) return new PrinterOverflow(0, 0, 0, 0);

        return new PrinterOverflow(
            Math.Max(0, native.Left - bounds.Left),
            Math.Max(0, native.Top - bounds.Top),
            Math.Max(0, bounds.Right - native.Right),
            Math.Max(0, bounds.Bottom - native.Bottom));
    }

    /// <summary>Calculate one transform for the whole placement set.</summary>
    public static PrinterFit Calculate(
        Size paper,
        Rect imageable,
        IReadOnlyList<Rect> placements,
        bool actualSize)
    {
        static bool Positive(double value) =>
            double.IsFinite(value) && value > 0;

        if (!Positive(paper.Width) || !Positive(paper.Height) ||
            !Positive(imageable.Width) || !Positive(imageable.Height) ||
            !double.IsFinite(imageable.X) || !double.IsFinite(imageable.Y))
        {
            throw new ArgumentException(
                "The printer did not report a valid printable area. Check its paper settings.");
        }

        var native = Rect.Intersect(
            new Rect(0, 0, paper.Width, paper.Height),
            imageable);
        if (native.IsEmpty || native.Width <= 0 || native.Height <= 0)
            throw new ArgumentException(
                "The selected paper has no printable area.");
        if (placements.Count == 0)
            throw new ArgumentException("Select labels first.");

        // Starts as Rect.Empty so the first Union adopts that placement's rectangle.
        var bounds = Rect.Empty;
        foreach (var placement in placements)
        {
            // Any bad placement fails the whole job, whereas Overflow silently skips empty ones.
            if (placement.IsEmpty ||
                !Positive(placement.Width) || !Positive(placement.Height) ||
                !double.IsFinite(placement.X) || !double.IsFinite(placement.Y))
            {
                throw new ArgumentException(
                    "Invalid label placement.");
            }

            bounds.Union(placement);
        }

        // Sets already inside the area print unmoved rather than being re-centred.
        if (native.Contains(bounds))
            return PrinterFit.Identity;

        const double epsilon = 0.001;
        if (actualSize)
        {
            // The epsilon absorbs rounding, so bounds equal to the area are not rejected.
            if (bounds.Width > native.Width + epsilon ||
                bounds.Height > native.Height + epsilon)
            {
                throw new ArgumentException(
                    "Actual-size labels do not fit this printer's printable area. " +
                    "Disable Actual size or select larger paper.");
            }

            // One shift for the whole set keeps gaps between labels unchanged. For example, native
            // 10..110 and bounds 0..80 give an offset of 20, so the labels land at 20..100.
            return new PrinterFit(
                1,
                native.Left + (native.Width - bounds.Width) / 2 - bounds.Left,
                native.Top + (native.Height - bounds.Height) / 2 - bounds.Top);
        }

        // Never above 1, so a set that already fits one axis is only shrunk, never enlarged. For
        // example, bounds 200 wide and native 100 wide give 0.5.
        var scale = Math.Min(
            1,
            Math.Min(native.Width / bounds.Width, native.Height / bounds.Height));

        // Centres the scaled bounds. Offsets are in output units because Map scales first, then
        // adds the offset.
        return new PrinterFit(
            scale,
            native.Left + (native.Width - bounds.Width * scale) / 2 - bounds.Left * scale,
            native.Top + (native.Height - bounds.Height * scale) / 2 - bounds.Top * scale);
    }
}
