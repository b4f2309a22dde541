/*
 * Supplies fixed color palettes as lists of ColorModel name and hex pairs for color pickers.
 * GetAvailableColors builds its hex strings from WPF's named Colors. GetAvailableDocumentTagColors
 * puts its own hard-coded presets first and appends a filtered copy of that general list.
 * GetNotificationPopupColors is a separate fixed list that starts with an entry that has no color.
 * Each method builds a new list on every call, so a caller can change the list it gets without
 * affecting other callers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using OMS.Domain.Models;

namespace OMS.View.Core.Helpers;

public static class ColorsHelper
{
    /// <summary>
    /// Returns 23 entries in a fixed order. Each ColorHex comes from WPF's Color.ToString, so all
    /// entries share one hex text format, and comparisons against them elsewhere only match text
    /// written in that same format.
    /// </summary>
    public static List<ColorModel> GetAvailableColors()
    {
        return
        [
            new ColorModel
            {
                Name = "Red",
                ColorHex = Colors.Red.ToString()
            },
            new ColorModel
            {
                Name = "Dark Red",
                ColorHex = Colors.DarkRed.ToString()
            },
            new ColorModel
            {
                Name = "Green",
                ColorHex = Colors.Green.ToString()
            },
            new ColorModel
            {
                Name = "Dark Green",
                ColorHex = Colors.DarkGreen.ToString()
            },
            new ColorModel
            {
                Name = "Blue",
                ColorHex = Colors.Blue.ToString()
            },
            new ColorModel
            {
                Name = "Dark Blue",
                ColorHex = Colors.DarkBlue.ToString()
            },
            new ColorModel
            {
                Name = "Deep Pink",
                ColorHex = Colors.DeepPink.ToString()
            },
            new ColorModel
            {
                Name = "Orange",
                ColorHex = Colors.Orange.ToString()
            },
            new ColorModel
            {
                Name = "Brown",
                ColorHex = Colors.Brown.ToString()
            },
            new ColorModel
            {
                Name = "Purple",
                ColorHex = Colors.Purple.ToString()
            },
            new ColorModel
            {
                Name = "Indigo",
                ColorHex = Colors.Indigo.ToString()
            },
            new ColorModel
            {
                Name = "Slate Blue",
                ColorHex = Colors.SlateBlue.ToString()
            },
            new ColorModel
            {
                Name = "Cyan",
                ColorHex = Colors.Cyan.ToString()
            },
            new ColorModel
            {
                Name = "Teal",
                ColorHex = Colors.Teal.ToString()
            },
            new ColorModel
            {
                Name = "Medium Sea Green",
                ColorHex = Colors.MediumSeaGreen.ToString()
            },
            new ColorModel
            {
                Name = "Forest Green",
                ColorHex = Colors.ForestGreen.ToString()
            },
            new ColorModel
            {
                Name = "Olive",
                ColorHex = Colors.Olive.ToString()
            },
            new ColorModel
            {
                Name = "Goldenrod",
                ColorHex = Colors.Goldenrod.ToString()
            },
            new ColorModel
            {
                Name = "Gold",
                ColorHex = Colors.Gold.ToString()
            },
            new ColorModel
            {
                Name = "Coral",
                ColorHex = Colors.Coral.ToString()
            },
            new ColorModel
            {
                Name = "Hot Pink",
                ColorHex = Colors.HotPink.ToString()
            },
            new ColorModel
            {
                Name = "Magenta",
                ColorHex = Colors.Magenta.ToString()
            },
            new ColorModel
            {
                Name = "Saddle Brown",
                ColorHex = Colors.SaddleBrown.ToString()
            }
        ];
    }

    /// <summary>
    /// Returns colors for document tag selection: the 12 preset document tag colors,
    /// followed by the colors from GetAvailableColors other than red and dark red
    /// whose hex value is not already among the presets.
    /// </summary>
    public static List<ColorModel> GetAvailableDocumentTagColors()
    {
        // The presets come first in the result and in this order, so the first twelve positions of
        // the returned list are always these entries.
        var presetColors = new List<ColorModel>
        {
            new() { Name = "Indigo",  ColorHex = "#3F3FB8" },
            new() { Name = "Blue",    ColorHex = "#3E80E6" },
            new() { Name = "Green",   ColorHex = "#1CC490" },
            new() { Name = "Amber",   ColorHex = "#EEA13E" },
            new() { Name = "Rose",    ColorHex = "#EE3D67" },
            new() { Name = "Orchid",  ColorHex = "#D18EE5" },
            new() { Name = "Purple",  ColorHex = "#9C27B0" },
            new() { Name = "Grey",    ColorHex = "#9E9E9E" },
            new() { Name = "Teal",    ColorHex = "#1CC4A8" },
            new() { Name = "Deep Purple", ColorHex = "#7E57C2" },
            new() { Name = "Slate",   ColorHex = "#5D6D7E" },
            new() { Name = "Orange",  ColorHex = "#E67E22" }
        };

        // Red and dark red are dropped by comparing text produced by the same ToString call, so
        // these two filters match exactly those two entries.
        var extended = GetAvailableColors()
            .Where(c => c.ColorHex != Colors.Red.ToString() && c.ColorHex != Colors.DarkRed.ToString())
            .ToList();

        // The set compares case-insensitively, so "#3f3fb8" and "#3F3FB8" count as the same color,
        // but a color written in another hex form, such as with an alpha prefix, does not match.
        var presetHexes = new HashSet<string>(presetColors.Select(c => c.ColorHex), StringComparer.OrdinalIgnoreCase);
        // Entries are skipped only by hex text, never by Name, so an extended entry that shares a
        // name with a preset but has a different hex is kept and the name appears twice.
        var additional = extended
            .Where(c => !presetHexes.Contains(c.ColorHex))
            .ToList();

        // Concat keeps both orders: all presets first, then the remaining extended colors in their
        // GetAvailableColors order.
        return presetColors.Concat(additional).ToList();
    }

    /// <summary>
    /// Returns the palette for the notification popup-color picker.
    /// Index 0 is the "No color" (null ColorHex) entry; the remaining 14 entries
    /// are the notification-popup colors.
    /// </summary>
    public static List<ColorModel> GetNotificationPopupColors()
    {
        // Callers that pick by index depend on this order, with index 0 being the null entry, so
        // inserting or reordering entries changes which color an index selects.
        return
        [
            new ColorModel { Name = "No color",    ColorHex = null },
            new ColorModel { Name = "Red",         ColorHex = "#FF0000" },
            new ColorModel { Name = "Orange",      ColorHex = "#FFA500" },
            new ColorModel { Name = "Yellow",      ColorHex = "#FFFF00" },
            new ColorModel { Name = "Gold",        ColorHex = "#FFD700" },
            new ColorModel { Name = "Green",       ColorHex = "#008000" },
            new ColorModel { Name = "Lime Green",  ColorHex = "#32CD32" },
            new ColorModel { Name = "Medium Turquoise", ColorHex = "#48D1CC" },
            new ColorModel { Name = "Blue",        ColorHex = "#0000FF" },
            new ColorModel { Name = "Coral",       ColorHex = "#FF7F50" },
            new ColorModel { Name = "Deep Pink",   ColorHex = "#FF1493" },
            new ColorModel { Name = "Orchid",      ColorHex = "#DA70D6" },
            new ColorModel { Name = "Slate Blue",  ColorHex = "#6A5ACD" },
            new ColorModel { Name = "Dodger Blue", ColorHex = "#1E90FF" },
            new ColorModel { Name = "Magenta",     ColorHex = "#FF00FF" }
        ];
    }
}
