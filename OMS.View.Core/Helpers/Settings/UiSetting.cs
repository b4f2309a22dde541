/*
 * Describes one window's position, size, optional size limits, window state and which frame
 * controls it offers.
 */
using System;
using System.Windows;

namespace OMS.View.Core.Helpers.Settings;

[Serializable()]
public class UiSetting
{
    public int X { get; set; }
    public int Y { get; set; }
    public int Width { get; set; }
    public int? MinWidth { get; set; }
    public int? MaxWidth { get; set; }
    public int Height { get; set; }
    public int? MinHeight { get; set; }
    public int? MaxHeight { get; set; }
    public bool Resizable { get; set; }
    public bool CanMinimize { get; set; }
    public bool CanMaximize { get; set; }
    public WindowState WindowState { get; set; }
    public bool CanClose { get; set; }
    public bool ShowWindowHeader { get; set; }

    /// <summary>
    /// Copies all 14 properties into a new instance. They are all value types or nullable value
    /// types, so the copy shares nothing with the original. Any property added to this class must
    /// also be added here, or clones will silently reset it to its default.
    /// </summary>
    public UiSetting Clone()
    {
        return new UiSetting()
        {
            X = X,
            Y = Y,
            Width = Width,
            MinWidth = MinWidth,
            MaxWidth = MaxWidth,
            Height = Height,
            MinHeight = MinHeight,
            MaxHeight = MaxHeight,
            Resizable = Resizable,
            CanMinimize = CanMinimize,
            CanMaximize = CanMaximize,
            WindowState = WindowState,
            CanClose = CanClose,
            ShowWindowHeader = ShowWindowHeader
        };
    }
}
