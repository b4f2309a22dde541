/*
 * Builds a fixed document of label images, one page per sheet, shows it in a document viewer, and
 * sends it to a Windows print queue either through the print dialog or directly. Both paths
 * convert the preset paper size from millimetres to 1/96-inch units and request that size,
 * portrait orientation and the preset copy count in a print ticket. They then compare label
 * placements with the printer's imageable area and either auto-fit the layout or apply the
 * top-offset shift and only report overflow. In the window, a settings-only pass keeps the
 * configured dialog in pending so the next Print click sends it. TopOffsetMm is static, so its
 * value is shared by every window and by SubmitDirect.
 */
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Oms.Domain;
namespace Oms.Desktop;
/// <summary>
/// Preview is rendered by WPF, so it is deterministic and matches what the printer driver will place.
/// Copies are part of a native Windows print ticket.
/// </summary>
public sealed class PrintPreviewWindow : Window
{
    /// <summary>
    /// Clamps the offset to 0–10 mm and converts it to 1/96-inch units: the default 2 mm gives 2 *
    /// 96 / 25.4 ≈ 7.56, and a stored 15 would be used as 10 (≈ 37.8).
    /// </summary>
    static PrinterFit TopShift() => new(1, 0,
        Math.Clamp(TopOffsetMm, 0, 10) * 96 / 25.4);
    /// <summary>
    /// The setter accepts any value; the text box only writes values from 0 to 10, and TopShift
    /// clamps again.
    /// </summary>
    public static double TopOffsetMm { get; set; } = 2;
    public PrintPreviewWindow(IReadOnlyList<PreparedLabel> labels, PrintPreset preset, Action<string, string, int> log)
    {
        // Validation runs before the preset is used for sheet counts, sizes or tickets.
        preset.Validate();
        int sheets = PrintLayout.SheetCount(labels.Count, preset);
        Title = $"Print preview • {labels.Count} labels on {sheets} sheets • {preset.Columns} × {preset.Rows}";
        // Height is capped at the work area minus 24; these sizes are the restored size, because
        // the window opens maximized.
        Width = 1000; Height = Math.Min(850, SystemParameters.WorkArea.Height - 24);
        WindowStartupLocation = WindowStartupLocation.CenterOwner;
        WindowState = WindowState.Maximized;
        // Millimetres to 1/96 inch: 210 × 297 mm paper gives about 793.7 × 1122.5 units, used both
        // as the page size and as the requested media size.
        double width = preset.PaperWidthMm * 96 / 25.4, height = preset.PaperHeightMm * 96 / 25.4;
        // The first preview uses the top-offset shift, which matches the auto-fit box starting
        // unchecked.
        var document = BuildDocument(labels, preset, width, height, TopShift());
        var dock = new DockPanel();
        var toolbar = new WrapPanel { Margin = new(12) };
        var print = new Button { Content = "Print…", Padding = new(20, 10, 20, 10), Margin = new(0, 0, 14, 0), Background = Brushes.LightBlue, Foreground = Brushes.Black };
        var color = new ComboBox { ItemsSource = new[] { "Printer default", "Black and white", "Color" }, SelectedIndex = 0, Width = 145, VerticalAlignment = VerticalAlignment.Center, Margin = new(0, 0, 14, 0) };
        var fitToPrinter = new CheckBox { Content = "Auto-fit to printer margins", IsChecked = false, VerticalAlignment = VerticalAlignment.Center, Margin = new(0, 0, 14, 0),
            ToolTip = "Off (recommended): labels print exactly as shown here, so margins stay the same as Export PDF. On: if labels touch the edge your printer cannot print, they are shrunk and re-centred to fit." };
        var topLabel = new TextBlock { Text = "Top offset (mm)", VerticalAlignment = VerticalAlignment.Center, Margin = new(0, 0, 4, 0) };
        var topOffset = new TextBox { Width = 44, Text = TopOffsetMm.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture), VerticalAlignment = VerticalAlignment.Center,
            Margin = new(0, 0, 14, 0), ToolTip = "Moves everything down when printing so the first row is not cut off by the printer's unprintable top edge (0 to 10 mm). Export PDF is not affected." };
        var change = new Button { Content = "Printer settings…", Padding = new(12, 10, 12, 10), Margin = new(0, 0, 14, 0), ToolTip = "Choose printer properties and preview the result without submitting a print job." };
        var status = new TextBlock { Text = $"{labels.Count} labels → {sheets} sheets / {preset.Copies} copies • {preset.Columns} × {preset.Rows} • {preset.Sort}\nPrinter preferences are available in the Windows print dialog. No job is sent until you confirm Print.", VerticalAlignment = VerticalAlignment.Center, TextWrapping = TextWrapping.Wrap, MaxWidth = 650 };
        toolbar.Children.Add(print); toolbar.Children.Add(change); toolbar.Children.Add(color); toolbar.Children.Add(fitToPrinter); toolbar.Children.Add(topLabel); toolbar.Children.Add(topOffset); toolbar.Children.Add(status);
        DockPanel.SetDock(toolbar, Dock.Top);
        dock.Children.Add(toolbar);
        // Holds a dialog configured by a settings-only pass; while it is set, Print sends it
        // without reopening the dialog. Changing colour, auto-fit or the offset clears it, so a
        // ticket chosen before those changes is not sent.
        PrintDialog? pending = null;
        // Records the layout mode of the last Submit pass and is appended to the log text in Send.
        string fitNote = "";
        var viewer = new DocumentViewer { Document = document };
        // Routes the viewer's own Print command (its toolbar button and Ctrl+P) through Submit so
        // it gets the same checks.
        viewer.CommandBindings.Add(new CommandBinding(ApplicationCommands.Print, (_, e) => { e.Handled = true; Submit(); }, (_, e) => { e.CanExecute = true; e.Handled = true; }));
        dock.Children.Add(viewer); Content = dock;
        print.Click += (_, _) => Submit();
        // Runs Submit in settings-only mode: the dialog and checks run and the preview updates,
        // but nothing is sent.
        change.Click += (_, _) => { pending = null; print.Content = "Print…"; Submit(settingsOnly: true); };
        color.SelectionChanged += (_, _) => { pending = null; print.Content = "Print…"; };
        fitToPrinter.Click += (_, _) => { pending = null; print.Content = "Print…"; };
        // A valid top offset drops pending printer settings and rebuilds the exact-layout preview.
        topOffset.TextChanged += (_, _) =>
        {
            // Commas become dots before invariant parsing, so "2,5" gives 2.5; text that does not
            // parse or lies outside 0–10 is ignored and the previous offset stays.
            if (!double.TryParse(topOffset.Text.Replace(',', '.'),
                System.Globalization.NumberStyles.Float,
                System.Globalization.CultureInfo.InvariantCulture, out double v) || !(v >= 0 && v <= 10)) return;
            TopOffsetMm = v;
            pending = null; print.Content = "Print…";
            // With auto-fit on, the preview is left alone because Submit rebuilds it from the
            // printer fit.
            if (fitToPrinter.IsChecked != true)
                viewer.Document = BuildDocument(labels, preset, width, height, TopShift());
        };
        // Runs the interactive flow; with settingsOnly it stops after the checks and keeps the
        // dialog in pending. Any exception, including the ArgumentExceptions for colour, paper and
        // orientation below, is logged and shown instead of printing.
        void Submit(bool settingsOnly = false)
        {
            try
            {
                // A normal Print click with a pending dialog skips the dialog and the checks;
                // pending is cleared first, so a later click starts over.
                if (!settingsOnly && pending is not null) { var send = pending; pending = null; print.Content = "Print…"; Send(send); return; }
                var dialog = new PrintDialog();
                // Preselects the preset's printer; if that queue cannot be opened, the exception
                // is swallowed and the dialog keeps its default queue.
                if (!string.IsNullOrWhiteSpace(preset.Printer))
                    try { using var printServer = new LocalPrintServer(); dialog.PrintQueue = new PrintQueue(printServer, preset.Printer); } catch { /* fallback to dialog/default */ }
                // Paper size, portrait and copies are preset before the dialog opens, but the user
                // can change them there, so they are checked again afterwards.
                dialog.PrintTicket ??= new PrintTicket();
                dialog.PrintTicket.PageMediaSize = new(width, height);
                dialog.PrintTicket.PageOrientation = PageOrientation.Portrait;
                dialog.PrintTicket.CopyCount = preset.Copies;
                // Cancelling logs with the preset copy count and submits nothing.
                if (dialog.ShowDialog() != true) { log("Print cancelled", "No job submitted.", preset.Copies); return; }
                PrintTicket ticket = dialog.PrintTicket;
                try
                {
                    // Merging scaling 100 and one page per sheet over the user's ticket asks the
                    // driver not to resize or combine pages, which would move labels; if the queue
                    // throws, the dialog's ticket is used unmerged.
                    var result = dialog.PrintQueue.MergeAndValidatePrintTicket(ticket, new PrintTicket { PageScalingFactor = 100, PagesPerSheet = 1 });
                    ticket = result.ValidatedPrintTicket; dialog.PrintTicket = ticket;
                }
                catch (PrintQueueException) { }
                PageMediaSize? actual = ticket.PageMediaSize;
                // Index 0 leaves colour as the ticket has it; 1 requests monochrome and 2 colour,
                // each only after the printer lists that mode.
                if (color.SelectedIndex > 0)
                {
                    var mode = color.SelectedIndex == 1 ? OutputColor.Monochrome : OutputColor.Color;
                    if (!dialog.PrintQueue.GetPrintCapabilities(ticket).OutputColorCapability.Contains(mode))
                        throw new ArgumentException("The selected printer does not support this color mode. Choose Printer default or change its preferences.");
                    ticket.OutputColor = mode;
                }
                // The tolerance is 3 units, about 0.8 mm: Letter paper (≈ 816 wide) against an A4
                // preview (≈ 793.7) differs by about 22 and is rejected. The check is skipped
                // unless the ticket reports both dimensions.
                if (actual?.Width is double w && actual.Height is double h && (Math.Abs(w - width) > 3 || Math.Abs(h - height) > 3))
                    throw new ArgumentException("Printer paper size differs from this preview. Select matching paper or change the preset and rebuild the preview.");
                // Rotating the page would move every label, since width and height already come
                // from the preset.
                if (ticket.PageOrientation is PageOrientation.Landscape or PageOrientation.ReverseLandscape)
                    throw new ArgumentException("Use portrait in the printer dialog; the preset already defines page width and height.");
                // Imageable area for the validated ticket; when it is null, no fit or overflow
                // check runs and the current preview document is printed.
                PageImageableArea? printable = dialog.PrintQueue.GetPrintCapabilities(ticket).PageImageableArea;
                // Placements for all labels on all sheets, with the slot restarting at 0 on each
                // sheet; the constant equals 96 / 25.4, the same millimetre-to-unit factor as the
                // paper size.
                var cells = labels.Chunk(preset.LabelsPerSheet)
                    .SelectMany(sheet => sheet.Select((label, slot) => PrintLayout.Placement(label.Image, preset, 3.7795275590551185, slot))).ToArray();
                if (printable is not null)
                {
                    var printableRect = new Rect(printable.OriginWidth, printable.OriginHeight,
                        printable.ExtentWidth, printable.ExtentHeight);
                    if (fitToPrinter.IsChecked == true)
                    {
                        // The fit is computed from the page size, the imageable rectangle, every
                        // placement and preset.ActualSize; replacing the viewer's document keeps
                        // the printed pages identical to the preview.
                        var autoFit = PrinterPageFit.Calculate(new Size(width, height), printableRect, cells, preset.ActualSize);
                        document = BuildDocument(labels, preset, width, height, autoFit);
                        viewer.Document = document;
                        fitNote = $"; printer fit {autoFit.Scale:P1}";
                        // Only a fit that changed the layout, during a settings-only pass, stops
                        // for review; otherwise flow continues to the general settings-only stop
                        // or to sending.
                        if (autoFit.Changed && settingsOnly)
                        {
                            pending = dialog; print.Content = "Print fitted pages"; change.Visibility = Visibility.Visible;
                            status.Text = $"Fitted to the printer's margins at {autoFit.Scale:P1}. Review this updated preview, then click Print fitted pages. Nothing has been submitted.";
                            return;
                        }
                    }
                    else
                    {
                        // Exact coordinates with the user's top offset; only report what falls outside the printable area.
                        var userShift = TopShift();
                        // Overflow is measured on the shifted placements, the same rectangles
                        // BuildDocument draws.
                        var mapped = cells.Select(userShift.Map).ToArray();
                        var info = PrinterPageFit.Overflow(new Size(width, height), printableRect, mapped);
                        document = BuildDocument(labels, preset, width, height, userShift);
                        viewer.Document = document;
                        fitNote = $"; exact layout, top offset {TopOffsetMm:0.##} mm";
                        if (info.Any)
                        {
                            fitNote += "; beyond printable area: " + info.Describe();
                            // In settings-only mode the warning goes to the status line and the
                            // dialog waits in pending; the later Print click then sends it without
                            // the message box.
                            if (settingsOnly)
                            {
                                pending = dialog; print.Content = "Print";
                                status.Text = "Warning: this printer cannot print the outer edge of the page (" + info.Describe()
                                    + "). Labels are not resized, so anything there would be cut off. Click Print to continue, "
                                    + "or tick Auto-fit to printer margins.";
                                return;
                            }
                            // On a normal print only Yes continues; any other answer logs a
                            // cancellation and nothing is sent.
                            if (MessageBox.Show(this, "This printer cannot print the outer edge of the page (" + info.Describe()
                                    + ").\nLabels will NOT be resized, so anything inside that band will be cut off.\n\n"
                                    + "Print anyway? (Choose No to go back and tick Auto-fit to printer margins or add margin in the preset.)",
                                    "Printer margins", MessageBoxButton.YesNo, MessageBoxImage.Warning) != MessageBoxResult.Yes)
                            { log("Print cancelled", "Layout reaches beyond the printer's printable area and was not resized.", preset.Copies); return; }
                        }
                    }
                }
                // A settings-only pass that did not stop earlier ends here, with the dialog
                // waiting for the next Print click.
                if (settingsOnly) { pending = dialog; print.Content = "Print"; status.Text = "Printer settings ready. Review this preview, then click Print. Nothing has been submitted."; return; }
                Send(dialog);
            }
            catch (Exception ex) { log("Print failed", ex.Message, preset.Copies); MessageBox.Show(this, ex.Message, "Printing"); }
        }
        // Prints whichever document Submit or the constructor last built. The copy count comes
        // from the final ticket, defaulting to 1 when unset, so it may differ from the preset if
        // changed in the dialog.
        void Send(PrintDialog dialog)
        {
            dialog.PrintDocument(document.DocumentPaginator, "OMS marketplace labels");
            int copies = dialog.PrintTicket.CopyCount ?? 1;
            try { log("Print submitted", $"{dialog.PrintQueue.FullName}; {copies} copies; {labels.Count} labels / {sheets} sheets; {preset.Columns}x{preset.Rows}; preset {preset.Name}{fitNote}", copies); }
            catch (Exception ex) { MessageBox.Show(this, "The job was submitted to Windows, but its OMS record could not be saved. Check the printer before submitting again.\n\n" + ex.Message, "Print submitted — record unavailable"); return; }
            status.Text = "Job submitted to Windows. Confirm physical output at the printer."; MessageBox.Show(this, status.Text, "Print submitted");
        }
    }

    /// <summary>
    /// Print with no dialog at all: named or default queue and preset copies, output colour left with the printer.
    /// The caller owns the record.
    /// </summary>
    public static string SubmitDirect(IReadOnlyList<PreparedLabel> labels, PrintPreset preset, bool fitToPrinter = false)
    {
        preset.Validate();
        using var printServer = new LocalPrintServer();
        // A blank printer name selects the default queue; server and queue are disposed when the
        // method returns.
        using var queue = string.IsNullOrWhiteSpace(preset.Printer) ? printServer.DefaultPrintQueue : new PrintQueue(printServer, preset.Printer);
        double width = preset.PaperWidthMm * 96 / 25.4, height = preset.PaperHeightMm * 96 / 25.4;
        var requested = new PrintTicket
        {
            PageMediaSize = new PageMediaSize(width, height),
            PageOrientation = PageOrientation.Portrait,
            CopyCount = preset.Copies,
            PageScalingFactor = 100,
            PagesPerSheet = 1
        };
        // Merges over the queue's user ticket, or a blank ticket; unlike the window, a merge
        // failure here propagates to the caller.
        var result = queue.MergeAndValidatePrintTicket(queue.UserPrintTicket ?? new PrintTicket(), requested);
        var ticket = result.ValidatedPrintTicket;
        // Rejects a validated ticket that lacks either media dimension, differs by more than 3
        // units, is landscape, or changed the copy count.
        if (ticket.PageMediaSize?.Width is not double w || ticket.PageMediaSize.Height is not double h
            || Math.Abs(w - width) > 3 || Math.Abs(h - height) > 3
            || ticket.PageOrientation is PageOrientation.Landscape or PageOrientation.ReverseLandscape
            || (ticket.CopyCount ?? 1) != preset.Copies)
            throw new InvalidOperationException("The printer cannot use this paper size, orientation, or copy count. Check the print profile.");
        var printable = queue.GetPrintCapabilities(ticket).PageImageableArea;
        // The top-offset shift is the default; it is replaced only when auto-fit is requested and
        // the imageable area is known.
        PrinterFit fit = TopShift();
        string note = $"; exact layout, top offset {TopOffsetMm:0.##} mm";
        if (printable is not null)
        {
            var cells = labels.Chunk(preset.LabelsPerSheet)
                .SelectMany(sheet => sheet.Select((label, slot) => PrintLayout.Placement(label.Image, preset, 3.7795275590551185, slot))).ToArray();
            var printableRect = new Rect(printable.OriginWidth, printable.OriginHeight,
                printable.ExtentWidth, printable.ExtentHeight);
            if (fitToPrinter)
            {
                fit = PrinterPageFit.Calculate(new Size(width, height), printableRect, cells, preset.ActualSize);
            }
            else
            {
                // Without auto-fit, overflow only adds a warning to the returned text; printing
                // still goes ahead.
                var info = PrinterPageFit.Overflow(new Size(width, height), printableRect,
                    cells.Select(fit.Map).ToArray());
                if (info.Any)
                    note = $"; exact layout, top offset {TopOffsetMm:0.##} mm, WARNING: beyond printable area {info.Describe()}";
            }
        }
        var document = BuildDocument(labels, preset, width, height, fit);
        // The dialog is never shown; it only carries the queue and validated ticket to
        // PrintDocument.
        new PrintDialog { PrintQueue = queue, PrintTicket = ticket }.PrintDocument(document.DocumentPaginator, "OMS marketplace labels");
        // The returned summary reports the scale when auto-fit was requested, otherwise the offset
        // note and any overflow warning.
        return $"{queue.FullName}; {preset.Copies} copies; {labels.Count} labels / {PrintLayout.SheetCount(labels.Count, preset)} sheets; {preset.Columns}x{preset.Rows}; preset {preset.Name}{(fitToPrinter ? $"; printer fit {fit.Scale:P1}" : note)}";
    }

    /// <summary>
    /// Chunks labels by LabelsPerSheet into one page each and stretches every image into its mapped
    /// rectangle; an empty list yields a document with no pages.
    /// </summary>
    static FixedDocument BuildDocument(IReadOnlyList<PreparedLabel> labels, PrintPreset preset, double width, double height, PrinterFit fit)
    {
        // Setting the paginator's page size keeps each printed page at the same size as the
        // requested media.
        var fixedDocument = new FixedDocument(); fixedDocument.DocumentPaginator.PageSize = new(width, height);
        foreach (var sheet in labels.Chunk(preset.LabelsPerSheet))
        {
            var page = new FixedPage { Width = width, Height = height, Background = Brushes.White };
            for (int i = 0; i < sheet.Length; i++)
            {
                // WPF units are 1/96 inch; draw at the placement mapped by the fit.
                Rect r = fit.Map(PrintLayout.Placement(sheet[i].Image, preset, 3.7795275590551185, i));
                var image = new System.Windows.Controls.Image { Source = sheet[i].Image, Width = r.Width, Height = r.Height, Stretch = Stretch.Fill };
                FixedPage.SetLeft(image, r.X); FixedPage.SetTop(image, r.Y); page.Children.Add(image);
            }
            // A FixedPage is attached to its PageContent through IAddChild; pages are added in
            // sheet order.
            var content = new PageContent(); ((System.Windows.Markup.IAddChild)content).AddChild(page); fixedDocument.Pages.Add(content);
        }
        return fixedDocument;
    }
}
