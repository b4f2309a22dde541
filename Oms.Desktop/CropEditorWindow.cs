/*
 * A modal WPF editor lets the user set a crop rectangle on rendered pages and choose an A4 label
 * layout. The chosen values are read back through public properties after DialogResult is set. The
 * crop is stored as fractions of page size in crop. Drag handles, arrow keys, typed edges and
 * loaded profiles all replace crop and call Draw, which rebuilds the shade, outline, handle
 * positions and edge boxes from it. Pages come from the render callback, saved profiles from
 * profiles, and persistence from save. LoadPage sizes the canvas to the page's aspect ratio before
 * drawing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Oms.Domain;

namespace Oms.Desktop;

public sealed class CropEditorWindow : Window
{
    /// <summary>
    /// The 620 width is the canvas width at 100% zoom; SizeImage rescales Width and derives Height
    /// from the page's aspect ratio.
    /// </summary>
    private readonly Canvas surface = new() { Width = 620, Height = 850, Background = Brushes.White, Margin = new Thickness(24) };
    private readonly Image image = new() { Stretch = System.Windows.Media.Stretch.Fill };
    /// <summary>
    /// Dims the area outside the crop; it is not hit-testable, so it never takes mouse input from
    /// the page or handles.
    /// </summary>
    private readonly System.Windows.Shapes.Path shade = new() { Fill = new SolidColorBrush(Color.FromArgb(100, 30, 35, 45)), IsHitTestVisible = false };
    private readonly System.Windows.Shapes.Rectangle outline = new() { Stroke = Brushes.OrangeRed, StrokeThickness = 2, IsHitTestVisible = false };
    /// <summary>
    /// Thumbs are keyed by Move, N, S, W, E and the four corner tags; Draw looks each one up by
    /// key, and Dictionary.Add rejects a repeated tag.
    /// </summary>
    private readonly Dictionary<string, Thumb> handles = new();
    /// <summary>
    /// Left, top, right and bottom edges as percentages, in that order; Number reads them back by
    /// the same index.
    /// </summary>
    private readonly TextBox[] edges = Enumerable.Range(0,4).Select(_ => new TextBox { Margin = new Thickness(0, 4, 8, 8), Padding = new Thickness(6) }).ToArray();
    private readonly TextBlock pageNumber = new() { VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(16, 0, 16, 0) };
    /// <summary>
    /// Index 1 starts the zoom at 75%.
    /// </summary>
    private readonly ComboBox zoom = new() { ItemsSource = new[] { 50, 75, 100, 125, 150 }, SelectedIndex = 1, Width = 75, Margin = new Thickness(12, 0, 0, 0) };
    private readonly ComboBox profile = new() { DisplayMemberPath = nameof(PrintPreset.Name), Margin = new Thickness(0, 5, 0, 8), Padding = new Thickness(6) };
    private readonly TextBox profileName = new() { Margin = new Thickness(0, 5, 0, 8), Padding = new Thickness(6) };
    /// <summary>
    /// The item index encodes the layout: 0 keeps the paper as a single label, 1 is A4 1×1, and 2
    /// to 4 mean two columns with that many rows; SetLayout and BuildPreset both depend on this
    /// mapping.
    /// </summary>
    private readonly ComboBox layout = new() { ItemsSource = new[] { "Keep current paper / Single", "A4 Single — 1 label", "A4 2 × 2 — 4 labels", "A4 2 × 3 — 6 labels", "A4 2 × 4 — 8 labels" }, Margin = new Thickness(0, 5, 0, 12), Padding = new Thickness(6) };
    /// <summary>
    /// The "this page only" radio button is created inline and groups with this one because they
    /// share a parent panel, so only this one needs a field.
    /// </summary>
    private readonly RadioButton all = new() { Content = "Apply to all pages", IsChecked = true, Margin = new Thickness(0, 8, 0, 8) };
    private readonly Func<int, BitmapSource> render;
    private readonly Func<IReadOnlyList<PrintPreset>> profiles;
    private readonly Action<PrintPreset> save;
    private readonly int pageCount;
    /// <summary>
    /// X and Y are the top-left corner and Width and Height the size, all as fractions of the page.
    /// </summary>
    private CropArea crop;
    private PrintPreset currentPreset;
    public int PageIndex { get; private set; }
    public bool ApplyToAll => all.IsChecked == true;
    public PrintPreset? ResultPreset { get; private set; }
    public CropArea SelectedCrop => crop;

    public CropEditorWindow(string account, int pageCount, int pageIndex, Func<int, BitmapSource> render, CropArea initial, PrintPreset currentPreset, Func<IReadOnlyList<PrintPreset>> profiles, Action<PrintPreset> save)
    {
        Title = "Crop editor • drag edges • " + account;
        Width = Math.Min(1100, SystemParameters.WorkArea.Width - 24);
        Height = Math.Min(880, SystemParameters.WorkArea.Height - 24);
        MinWidth = 850;
        MinHeight = 650;
        WindowStartupLocation = WindowStartupLocation.CenterOwner;
        WindowState = WindowState.Maximized;
        this.render=render;
        this.pageCount=pageCount;
        PageIndex=pageIndex;
        crop=initial;
        this.currentPreset = currentPreset;
        this.profiles = profiles;
        this.save = save;
        DockPanel root = new() { Background = new SolidColorBrush(Color.FromRgb(238,241,246)) };
        StackPanel editor = new() { Margin = new Thickness(18), Width = 265 };
        ScrollViewer editorScroll = new() { Content = editor, VerticalScrollBarVisibility = ScrollBarVisibility.Auto, Background = Brushes.White };
        DockPanel.SetDock(editorScroll, Dock.Right);
        root.Children.Add(editorScroll);
        editor.Children.Add(new TextBlock { Text = "CROP & PRINT PROFILE", FontWeight = FontWeights.Bold, FontSize = 18 });
        editor.Children.Add(new TextBlock { Text = account, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 8, 0, 14) });
        editor.Children.Add(new TextBlock { Text = "Drag the orange lines or corner handles. Drag inside the box to move it. Arrow keys nudge a focused handle; Shift moves 10 pixels.", TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0,0,0,14) });
        UniformGrid grid = new() { Columns = 2 };
        string[] labels = { "Left %", "Top %", "Right %", "Bottom %" };
        for (int index=0; index<4; index++) { StackPanel sp = new(); sp.Children.Add(new TextBlock { Text = labels[index] }); sp.Children.Add(edges[index]); grid.Children.Add(sp); }
        editor.Children.Add(grid);
        // The boxes hold right and bottom positions, but CropArea takes a size, hence the
        // subtractions: left 10 and right 90 give X 0.1 and Width 0.8. A parse or Validate
        // exception is reported by AddButton and leaves crop unchanged.
        AddButton(editor, "Apply entered edges", () => { CropArea value = new(Number(0), Number(1), Number(2) - Number(0), Number(3) - Number(1)); value.Validate(); crop = value; Draw(); });
        AddButton(editor, "Reset to full page", () => { crop = new CropArea(0,0,1,1); Draw(); });
        editor.Children.Add(all);
        editor.Children.Add(new RadioButton { Content = "Apply to this page only", Margin = new Thickness(0,0,0,14) });
        editor.Children.Add(new TextBlock { Text = "A4 sheet layout", FontWeight = FontWeights.SemiBold });
        editor.Children.Add(layout);
        // Runs before the profile list exists so the layout box starts from the preset passed in.
        SetLayout();
        editor.Children.Add(new TextBlock { Text = "Saved profiles for this marketplace / seller", TextWrapping = TextWrapping.Wrap, FontWeight = FontWeights.SemiBold });
        profile.ItemsSource = profiles();
        editor.Children.Add(profile);
        profileName.Text = currentPreset.Name;
        editor.Children.Add(profileName);
        // Choosing a saved profile replaces the crop, name and layout together, discarding unsaved
        // edits.
        profile.SelectionChanged += (s,e) => { if (profile.SelectedItem is PrintPreset preset) { this.currentPreset = preset; crop=preset.Crop; profileName.Text=preset.Name; SetLayout(); Draw(); } };
        AddButton(editor, "Save crop + layout profile", () =>
        {
            PrintPreset saved = BuildPreset();
            // The list is reloaded after saving so the new or updated profile appears in it.
            save(saved); this.currentPreset=saved; profile.ItemsSource=profiles();
            MessageBox.Show(this, $"Saved '{saved.Name}' for {account}.", "Profile saved");
        });
        editor.Children.Add(new TextBlock { Text = "Loading a saved profile applies its crop to all pages. Page-only overrides remain for this session. Your PDF original is preserved.", TextWrapping = TextWrapping.Wrap, Foreground = Brushes.DimGray, Margin = new Thickness(0,8,0,16) });
        // Setting DialogResult closes a window shown with ShowDialog; the caller then reads
        // ResultPreset, SelectedCrop, PageIndex and ApplyToAll.
        AddButton(editor, "Apply crop & layout", () => { ResultPreset = BuildPreset(); DialogResult = true; });

        DockPanel preview = new();
        root.Children.Add(preview);
        StackPanel navigation = new() { Orientation = System.Windows.Controls.Orientation.Horizontal, HorizontalAlignment = System.Windows.HorizontalAlignment.Center, Margin = new Thickness(12) };
        AddButton(navigation, "◀ Previous", () => Navigate(-1)); navigation.Children.Add(pageNumber); AddButton(navigation, "Next ▶", () => Navigate(1));
        navigation.Children.Add(new TextBlock { Text = "Zoom %", VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(16,0,0,0) }); navigation.Children.Add(zoom);
        DockPanel.SetDock(navigation, Dock.Bottom); preview.Children.Add(navigation);

        surface.Children.Add(image); surface.Children.Add(shade);
        // Move is added first, so the edge and corner thumbs added after it draw on top and
        // receive clicks along the border.
        foreach (string tag in new[] { "Move", "N", "S", "W", "E", "NW", "NE", "SW", "SE" })
        {
            Cursor cursor = tag == "Move" ? Cursors.SizeAll : tag is "N" or "S" ? Cursors.SizeNS : tag is "E" or "W" ? Cursors.SizeWE : tag is "NW" or "SE" ? Cursors.SizeNWSE : Cursors.SizeNESW;
            Thumb thumb = new() { Cursor = cursor, Focusable = true, ToolTip = tag == "Move" ? "Move crop" : "Drag crop edge " + tag };
            // Each thumb renders as a bare Border. Move is transparent so the page shows through
            // but its area still hit-tests; the others are orange.
            thumb.Template = new ControlTemplate(typeof(Thumb));
            FrameworkElementFactory factory = new(typeof(Border));
            factory.SetValue(Border.BackgroundProperty, tag == "Move" ? Brushes.Transparent : Brushes.OrangeRed);
            thumb.Template.VisualTree = factory;
            thumb.DragDelta += (s,e)=>Adjust(tag,e.HorizontalChange,e.VerticalChange);
            thumb.KeyDown += (s,e)=>
            {
                // The arrow step is in canvas pixels, so Adjust converts it exactly like a drag
                // delta.
                double step = Keyboard.Modifiers.HasFlag(ModifierKeys.Shift) ? 10 : 1;
                double dx = e.Key == Key.Left ? -step : e.Key == Key.Right ? step : 0;
                double dy = e.Key == Key.Up ? -step : e.Key == Key.Down ? step : 0;
                if (dx!=0||dy!=0) { Adjust(tag,dx,dy); e.Handled=true; }
            };
            handles.Add(tag, thumb); surface.Children.Add(thumb);
        }
        // The outline is added last so it draws above the handles; it is not hit-testable, so it
        // never blocks them.
        surface.Children.Add(outline);
        preview.Children.Add(new ScrollViewer { Content = surface, HorizontalScrollBarVisibility = ScrollBarVisibility.Auto, VerticalScrollBarVisibility = ScrollBarVisibility.Auto });
        Content = root;
        zoom.SelectionChanged += (s,e)=>SizeImage();
        LoadPage();
    }
    private static void AddButton(Panel parent, string title, Action click)
    {
        Button b = new() { Content = title, Padding = new Thickness(12,8,12,8), Margin = new Thickness(0,0,8,8) };
        // Any exception from an action, such as bad number input or a failed Validate, becomes a
        // message box instead of escaping the click handler.
        b.Click += (_,_) => { try { click(); } catch (Exception ex) { MessageBox.Show(Window.GetWindow(b), ex.Message, "Check crop settings"); } };
        parent.Children.Add(b);
    }
    /// <summary>
    /// Clamping makes Previous on the first page just reload it; pageCount must be at least 1, or
    /// Math.Clamp throws because the minimum exceeds the maximum.
    /// </summary>
    private void Navigate(int direction) { PageIndex = Math.Clamp(PageIndex + direction, 0, pageCount - 1); LoadPage(); }
    private void LoadPage()
    {
        image.Source = render(PageIndex);
        pageNumber.Text = (PageIndex + 1) + " of " + pageCount;
        SizeImage();
    }
    private void SizeImage()
    {
        if (image.Source is not BitmapSource source) return;
        // SelectedItem is a boxed int, with 100 used when nothing is selected. At 75% the width is
        // 465, and a 1000×1400-pixel page then gets a height of 651.
        surface.Width = 620 * (int)(zoom.SelectedItem ?? 100) / 100.0;
        surface.Height = surface.Width * source.PixelHeight / source.PixelWidth;
        image.Width = surface.Width; image.Height = surface.Height; Draw();
    }
    private void Adjust(string tag, double dx, double dy)
    {
        // Pixel deltas become fractions of the canvas: on a 465-wide canvas, a 46.5-pixel drag
        // moves an edge by 0.1.
        dx/=surface.Width; dy/=surface.Height;
        double left = crop.X, top = crop.Y, right = crop.X + crop.Width, bottom = crop.Y + crop.Height;
        if (tag == "Move")
        {
            // The delta is clamped so the box moves without resizing. With left 0.1 and right 0.9,
            // a dx of -0.3 is cut to -0.1.
            dx = Math.Clamp(dx, -left, 1 - right); dy = Math.Clamp(dy, -top, 1 - bottom);
            left += dx; right += dx; top += dy; bottom += dy;
        }
        else
        {
            // A corner tag matches two of these checks. Each edge stays on the page and at least
            // 0.005 away from the opposite edge, so the crop can never collapse or invert.
            if (tag.Contains('W')) left = Math.Clamp(left + dx, 0, right - .005);
            if (tag.Contains('E')) right = Math.Clamp(right + dx, left + .005, 1);
            if (tag.Contains('N')) top = Math.Clamp(top + dy, 0, bottom - .005);
            if (tag.Contains('S')) bottom = Math.Clamp(bottom + dy, top + .005, 1);
        }
        crop = new CropArea(left, top, right - left, bottom - top); Draw();
    }
    private void Draw()
    {
        double left = crop.X * surface.Width, top = crop.Y * surface.Height, width = crop.Width * surface.Width, height = crop.Height * surface.Height;
        // With the even-odd rule, the crop rectangle cuts a hole in the full-page rectangle, so
        // only the outside gets shaded.
        GeometryGroup geometry = new() { FillRule = System.Windows.Media.FillRule.EvenOdd };
        geometry.Children.Add(new RectangleGeometry(new Rect(0,0,surface.Width,surface.Height)));
        geometry.Children.Add(new RectangleGeometry(new Rect(left,top,width,height)));
        shade.Data = geometry;
        Canvas.SetLeft(outline,left); Canvas.SetTop(outline,top); outline.Width=width; outline.Height=height;
        // Sizes are floored at 1 so a very thin crop still leaves every thumb with a size.
        void Place(string key,double x,double y,double w,double h) { Thumb t=handles[key]; Canvas.SetLeft(t,x); Canvas.SetTop(t,y); t.Width=Math.Max(1,w); t.Height=Math.Max(1,h); }
        // Edge strips are 8 pixels wide and straddle their edge; corner squares are 12 pixels and
        // centred on the corner.
        Place("Move",left,top,width,height); Place("N",left,top-4,width,8); Place("S",left,top+height-4,width,8); Place("W",left-4,top,8,height); Place("E",left+width-4,top,8,height);
        Place("NW",left-6,top-6,12,12); Place("NE",left+width-6,top-6,12,12); Place("SW",left-6,top+height-6,12,12); Place("SE",left+width-6,top+height-6,12,12);
        double[] values = { crop.X, crop.Y, crop.X + crop.Width, crop.Y + crop.Height };
        // Invariant culture and up to four decimals: X 0.125 shows as "12.5".
        for (int index=0; index<4; index++) edges[index].Text = (values[index] * 100).ToString("0.####", CultureInfo.InvariantCulture);
    }
    /// <summary>
    /// Input must use a dot as the decimal separator, matching the format Draw writes.
    /// </summary>
    private double Number(int index) => double.Parse(edges[index].Text, CultureInfo.InvariantCulture) / 100;

    private void SetLayout()
    {
        // A single-label preset maps to 1 when its paper is A4 within 0.1 mm and to 0 otherwise. A
        // multi-label preset uses Rows as the index, so a 2×3 preset selects 3.
        layout.SelectedIndex = currentPreset.LabelsPerSheet <= 1 ? (Math.Abs(currentPreset.PaperWidthMm-210)<0.1 && Math.Abs(currentPreset.PaperHeightMm-297)<0.1 ? 1 : 0) : currentPreset.Rows;
    }

    private PrintPreset BuildPreset()
    {
        // The record copy keeps the preset's other settings and replaces only the trimmed name and
        // the current crop.
        PrintPreset preset = currentPreset with { Name = profileName.Text.Trim(), Crop = crop };
        // For example, index 3 gives 2 columns × 3 rows on 210×297 mm paper with ActualSize off.
        if (layout.SelectedIndex > 0)
            preset = preset with { PaperWidthMm = 210, PaperHeightMm = 297, Columns = layout.SelectedIndex > 1 ? 2 : 1, Rows = layout.SelectedIndex > 1 ? layout.SelectedIndex : 1, ActualSize = false };
        else
            preset = preset with { Columns = 1, Rows = 1 };
        // Validation runs last, so an invalid preset throws before save or ResultPreset receives
        // it.
        preset.Validate(); return preset;
    }
}
