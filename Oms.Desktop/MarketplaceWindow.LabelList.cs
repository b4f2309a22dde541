/*
 * Drives the label-page workspace of the marketplace window: it scans pages for SKU, order ID and
 * courier, tracks which pages will print, fetches product images from seller portals, and previews
 * the selected page with a crop frame drawn over it. All handlers share the window's `pages` list,
 * the per-page crop `overrides` keyed by `Key(source)`, and the `ready` and `busy` flags. Most
 * actions call `SavePages` first so grid edits are persisted before the list is rescanned or
 * rebuilt. The preview keeps crops as fractions of the page, shows them in the text boxes as
 * percentages, and draws them on each preview surface.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Oms.Application;
using Oms.Domain;
using Oms.Infrastructure;
using Rectangle=System.Windows.Shapes.Rectangle;

namespace Oms.Desktop
{
public partial class MarketplaceWindow : System.Windows.Window
{
    /// <summary>
    /// Runs the SKU scan over only the pages of the currently selected documents. The account is
    /// recorded in `skuScannedAccounts` so that `TabChanged` does not start the scan again
    /// automatically for it.
    /// </summary>
    private async Task DetectSkuInWorkspace()
    {
        await Work(async () =>
        {
            var account = RequireAccount();
            // Persists pending grid edits first, so the scan and the following refresh work from
            // the saved values rather than discarding them.
            SavePages();
            var pageKeys = new HashSet<string>(selectedDocumentIds, StringComparer.Ordinal);
            // `DiscoverSkus` runs on a worker thread and returns how many pages got a SKU and how
            // many still lack one; the UI refresh happens only after it completes.
            var (detected, remaining) = await Task.Run(() => DiscoverSkus(account.Id, true, pageKeys));
            skuScannedAccounts.Add(account.Id);
            RefreshWorkspace();
            Say($"SKU identified on {detected} pages; {remaining} need manual SKU entry. All pages remain selected by default.");
        });
    }

    private async void DetectSkuClick(object? s, RoutedEventArgs e) => await DetectSkuInWorkspace();

    private async void TabChanged(object? s, SelectionChangedEventArgs e)
    {
        // `SelectionChanged` bubbles up from child selectors such as the labels grid, so events
        // whose source is not the tab control itself are ignored.
        if (!ready||!ReferenceEquals(e.Source,Tabs)) return;
        UpdateWorkspaceChrome();
        if (busy||!ReferenceEquals(Tabs.SelectedItem,LabelsTab)) return;
        // An automatic scan happens once per account, and only if some page lacks a SKU or
        // courier. For Meesho, Flipkart and Amazon accounts, a page missing its order ID also
        // triggers it.
        if (Account is { } selectedAccount&&!skuScannedAccounts.Contains(selectedAccount.Id)&&pages.Any(p=>
            string.IsNullOrWhiteSpace(p.Sku)||string.IsNullOrWhiteSpace(p.Courier)||
            ((selectedAccount.Marketplace==Marketplace.Meesho||selectedAccount.Marketplace==Marketplace.Flipkart||selectedAccount.Marketplace==Marketplace.Amazon)&&
            string.IsNullOrWhiteSpace(p.OrderId))))
            await DetectSkuInWorkspace();
        // The scan sets `busy` while it runs, so the preview is built only once no work is in
        // progress.
        if (!busy) Guard(EnsureLabelPreview);
    }

    private void ChooseSkuClick(object? s, RoutedEventArgs e)=>Guard(()=>
    {
        RequireAccount();
        SavePages();
        // Stops here with a message when the selected documents contain no pages, so the dialog
        // never opens empty.
        if (SourcePages().Count==0)throw new ArgumentException("Choose one or more label PDFs first.");
        var source=SourcePages();
        var dlg=new SkuSelectionWindow(source){Owner=this};
        if (dlg.ShowDialog() is not true)return;
        foreach(var p in pages)
            p.Include=dlg.SelectedPages.Contains(Key(p.Source));
        // Clearing the search before filtering lets the status count cover every selected page,
        // not just those matching an old search.
        LabelSearch.Text="";
        ApplyLabelFilter();
        var selected=SourcePages();
        Say($"{selected.Count(p=>p.Include)} of {selected.Count} PDF pages selected by SKU. Search was cleared. Use Preview / Print to review.");
    });

    private void SavePagesClick(object? s,RoutedEventArgs e)=>Guard(()=>
    {
        RequireAccount();
        SavePages();
        ApplyLabelFilter();
        Say("Page order ID / SKU / courier saved.");
    });

    private void UpdatePrintSelection()
    {
        // These controls are null-checked before use. Counts come from the grid's current items,
        // which are the filtered rows. For example, 3 ticked of 5 shown, with 4 unique orders,
        // reads "To print: 3 / 5 pages • Unique orders: 4".
        if(PrintSelectionSummary!=null)
            PrintSelectionSummary.Text=$"To print: {LabelsGrid.Items.Cast<PageRow>().Count(p=>p.Include)} / {LabelsGrid.Items.Count} pages • Unique {(Market==Marketplace.Meesho?"sub-orders":"orders")}: {uniqueOrderIds}"+(pagesWithoutOrderId>0?$" • {pagesWithoutOrderId} pages have no Order ID":"")+(hiddenDuplicatePages>0?$" • ⚠ {hiddenDuplicatePages} duplicate page(s) hidden":"");
        if(LabelSourceSummary!=null)
            LabelSourceSummary.Text=$"Source: {SelectedDocumentCount()} PDF(s) / {SourcePages().Count} pages (library {pages.Count})";
        if(ready)
            UpdateWorkspaceChrome();
    }

    private void PrintTickChanged(object? s,RoutedEventArgs e)
    {
        UpdatePrintSelection();
        QueuePreviewRecovery();
    }

    private async void LabelProductImageClick(object? sender,RoutedEventArgs e)
    {
        try
        {
            // As an `async void` handler, the method catches every exception and shows it as a
            // message, because an escaping one would not return to any caller.
            if(sender is not Button button||button.DataContext is not PageRow row)return;
            if(row.HasProductImage&&File.Exists(row.ProductImagePath))
            {
                new ProductImagePreviewWindow(row.ProductImagePath,row.Sku){Owner=this}.ShowDialog();
                return;
            }
            // A label may carry several SKUs; only the first one that `SkuDetector.Split` yields
            // is used to look up the image.
            var sku=SkuDetector.Split(row.Sku).FirstOrDefault()??"";
            if(string.IsNullOrWhiteSpace(sku))
                throw new ArgumentException("Enter or detect this label's SKU before assigning its product image.");
            var selectedAccount=RequireAccount();
            (byte[] Bytes,string FileName)? image=null;
            if(selectedAccount.Marketplace==Marketplace.Meesho)
            {
                // Meesho lookups use a temporary portal window just for this search. It is closed
                // in `finally` whether the fetch succeeds, returns nothing or throws.
                var lookupPortal=new PortalWindow(selectedAccount,store.DataRoot,(_,_)=>{},null,null,null,true,null){Owner=this};
                try
                {
                    Say("Searching Meesho inventory for SKU "+sku+" and retrieving the account image…");
                    lookupPortal.Show();
                    image=await lookupPortal.FetchMeeshoInventoryImageAsync(sku);
                }
                finally
                {
                    if(lookupPortal.IsLoaded)lookupPortal.Close();
                }
            }
            else
            {
                // Other marketplaces reuse the open portal only when it is visible and belongs to
                // the selected account. Otherwise `PortalClick` tries to open it, and the same
                // check is repeated before continuing.
                if(activePortal==null||!activePortal.IsVisible||activePortalAccountId!=selectedAccount.Id)
                {
                    PortalClick(this,new RoutedEventArgs());
                    if(activePortal==null||!activePortal.IsVisible||activePortalAccountId!=selectedAccount.Id)
                    {
                        Say("Could not open the seller portal. Sign in and click + Add again.");
                        return;
                    }
                }
                image=await activePortal!.FetchVisibleProductImageAsync(sku);
            }
            if(image is { } visibleImage)
            {
                // The fetched bytes are saved as a PNG under the account and SKU. Saving to the
                // product then refreshes the grid so the row picks the image up.
                MarketplaceImageCache.SavePng(store,selectedAccount,sku,selectedAccount.Marketplace+" seller portal",visibleImage.Bytes);
                SaveImageToProduct(sku,row);
                Say($"Saved the {selectedAccount.Marketplace} image for account {selectedAccount.Name}, SKU {sku}.");
            }
            else
                Say(selectedAccount.Marketplace==Marketplace.Meesho
                    ?"No Style ID/SKU image found for SKU "+sku+" in Meesho inventory. Check the seller portal sign-in session for this account."
                    :$"No image found for SKU {sku} in the {selectedAccount.Marketplace} seller portal.");
        }
        catch(Exception ex){Say(ex.Message);}
    }

    private void SaveImageToProduct(string sku,PageRow row)
    {
        SavePages();
        // The row's key is taken before `RefreshWorkspace` rebuilds the grid items; the rebuilt
        // row is then found by that key and reselected.
        var rowKey=Key(row.Source);
        RefreshWorkspace();
        var savedRow=LabelsGrid.Items.Cast<PageRow>().FirstOrDefault(p=>Key(p.Source)==rowKey);
        if(savedRow!=null)
        {
            LabelsGrid.SelectedItem=savedRow;
            LabelsGrid.ScrollIntoView(savedRow);
        }
        Say("Product image saved for the selected seller account and SKU "+sku+".");
    }

    private void PageEdited(object? s,DataGridCellEditEndingEventArgs e)
    {
        // WPF raises `CellEditEnding` before the edited value reaches the bound row. Deferring
        // through the dispatcher makes `SavePages` see the new value.
        if(ready)Dispatcher.BeginInvoke(()=>Guard(()=>{SavePages();UpdatePrintSelection();}));
    }

    private void SelectAllClick(object? s,RoutedEventArgs e)=>Guard(()=>
    {
        // Only pages of the selected documents are ticked. The search is then cleared so that all
        // of them are visible.
        foreach(var p in pages.Where(p=>selectedDocumentIds.Contains(p.Source.DocumentId)))p.Include=true;
        LabelSearch.Text="";
        ApplyLabelFilter();
    });
    private void SelectNoneClick(object? s,RoutedEventArgs e)=>Guard(()=>
    {
        // Unticking keeps the current filter, so only a grid refresh and a recount are needed.
        foreach(var p in pages.Where(p=>selectedDocumentIds.Contains(p.Source.DocumentId)))p.Include=false;
        LabelsGrid.Items.Refresh();
        UpdatePrintSelection();
    });
    private void LabelSelected(object? s,SelectionChangedEventArgs e)
    {
        if(ready&&!busy)QueuePreviewRecovery();
    }

    private void ShowSelectedLabel()
    {
        // In sheet-preview mode, the crop boxes still follow the selected row. The sheet view then
        // replaces the single-page preview.
        if(SheetPreviewToggle.IsChecked==true)
        {
            if(LabelsGrid.SelectedItem is PageRow currentRow)
                SetCrop(overrides.GetValueOrDefault(Key(currentRow.Source),sharedCropDraft));
            ShowSheetPreview(false);
            return;
        }
        sheetPreviewImages.Clear();
        sheetPreviewSignature="";
        // Falls back to the first visible row when nothing is selected. An empty grid clears the
        // preview.
        var row=LabelsGrid.SelectedItem as PageRow??LabelsGrid.Items.Cast<PageRow>().FirstOrDefault();
        if(row==null)
        {
            PreviewPagesPanel.Children.Clear();
            previewSurfaces.Clear();
            PreviewPageInfo.Text="Select a label page";
            return;
        }
        var rows=new[]{row};
        // If the same page is already on screen, the built surface is reused and only the crop,
        // captions and frame are updated, avoiding a new render.
        if(rows.Length==previewSurfaces.Count&&rows.Select(p=>Key(p.Source)).SequenceEqual(previewSurfaces.Select(p=>Key(p.Row.Source))))
        {
            var currentLabel=LabelsGrid.SelectedItem as PageRow??rows[0];
            EnsureAutoCrop(currentLabel);
            SetCrop(overrides.GetValueOrDefault(Key(currentLabel.Source),sharedCropDraft));
            PreviewPageInfo.Text=$"PDF page {rows[0].Page} • use ◀ / ▶ to browse";
            PreviewPageInfo.ToolTip=$"Current page: PDF {currentLabel.Page}\nSKU {currentLabel.Sku}\n{currentLabel.FileName}";
            var shownSurface=previewSurfaces.FirstOrDefault(p=>Key(p.Row.Source)==Key(currentLabel.Source));
            if(shownSurface!=null)
                shownSurface.Card.BringIntoView();
            DrawCrop(ReadCrop());
            return;
        }
        PreviewPagesPanel.Children.Clear();
        previewSurfaces.Clear();
        PdfEngine? pdf=null;string? pdfPath=null;
        try
        {
            foreach(var item in rows)
            {
                // The PDF is reopened only when the file path changes, compared
                // case-insensitively. The previous engine is disposed first.
                if(!string.Equals(pdfPath,item.Source.FilePath,StringComparison.OrdinalIgnoreCase))
                {
                    pdf?.Dispose();
                    pdf=new(item.Source.FilePath);
                    pdfPath=item.Source.FilePath;
                }
                var rotation=PageRotation(item.Source,ReadPreset());
                // The cache key includes the file's date and the rotation, so a replaced file or a
                // changed preset renders fresh. When the cache reaches 8 entries it is emptied
                // entirely rather than trimmed.
                var cacheKey=(item.Source.FilePath,SafeFileDate(item.Source.FilePath),item.Page,rotation);
                if(!pagePreviewCache.TryGetValue(cacheKey,out var bitmap))
                {
                    // Load each PDF page once.
                    bitmap=pdf!.Render(item.Page,144,new(0,0,1,1),rotation);
                    if(pagePreviewCache.Count>=8)pagePreviewCache.Clear();
                    pagePreviewCache[cacheKey]=bitmap;
                }
                // Open each current preview page to its logical label
                // before the user draws a new frame.
                EnsureAutoCrop(item,pdf!,bitmap);
                var image=new System.Windows.Controls.Image{Source=bitmap,Stretch=Stretch.Fill,SnapsToDevicePixels=true};
                var rectangle=new Rectangle{Stroke=new SolidColorBrush(Color.FromRgb(234,88,12)),StrokeThickness=2,Fill=Brushes.Transparent,IsHitTestVisible=false};
                var maskBrush=new SolidColorBrush(Color.FromArgb(142,30,41,59));
                // Four shading rectangles darken the area outside the crop, as a top band, a
                // bottom band, and left and right strips. `DrawCrop` positions them in that order.
                var mask=new[]
                {
                    new Rectangle{Fill=maskBrush,IsHitTestVisible=false},
                    new Rectangle{Fill=maskBrush,IsHitTestVisible=false},
                    new Rectangle{Fill=maskBrush,IsHitTestVisible=false},
                    new Rectangle{Fill=maskBrush,IsHitTestVisible=false}
                };
                var overlay=new Canvas{IsHitTestVisible=false};
                foreach(var shade in mask)overlay.Children.Add(shade);
                overlay.Children.Add(rectangle);
                var surface=new Grid{Background=Brushes.White,Focusable=true,ClipToBounds=true,ToolTip="Drag to draw the shared crop. Drag inside its frame to move it; use arrow keys for fine positioning."};
                surface.Children.Add(image);
                surface.Children.Add(overlay);
                // Mouse and key handlers on each surface let the user draw, move and nudge the
                // crop; the surface is focusable so arrow keys reach it.
                surface.MouseLeftButtonDown+=CropStart;
                surface.MouseMove+=CropMove;
                surface.MouseLeftButtonUp+=CropEnd;
                surface.KeyDown+=CropKeyDown;
                var caption=new TextBlock{Text=$"PDF page {item.Page}  •  SKU {item.Sku}  •  {item.Courier}",Foreground=new SolidColorBrush(Color.FromRgb(71,85,105)),FontSize=12,Margin=new(2,0,2,4),TextTrimming=TextTrimming.CharacterEllipsis};
                var stack=new StackPanel();
                stack.Children.Add(caption);stack.Children.Add(surface);
                var card=new Border{Child=stack,Padding=new(7),Margin=new(0,4,0,10),Background=Brushes.White,BorderBrush=new SolidColorBrush(Color.FromRgb(203,213,225)),BorderThickness=new(1),HorizontalAlignment=HorizontalAlignment.Center};
                PreviewPagesPanel.Children.Add(card);
                previewSurfaces.Add(new(item,surface,image,rectangle,mask,card));
            }
        }
        finally{pdf?.Dispose();}
        var current=LabelsGrid.SelectedItem as PageRow??rows[0];
        PreviewPageInfo.Text=$"PDF page {rows[0].Page} • use ◀ / ▶ to browse";
        PreviewPageInfo.ToolTip=$"Current page: PDF {current.Page}\nSKU {current.Sku}\n{current.FileName}";
        EnsureAutoCrop(current);
        // The selected page's own crop wins, and `sharedCropDraft` is used when it has none.
        // `UpdatePreviewSize` runs before drawing because the frame is placed from the surface's
        // size.
        SetCrop(overrides.GetValueOrDefault(Key(current.Source),sharedCropDraft));
        UpdatePreviewSize();
        DrawCrop(ReadCrop());
        var currentSurface=previewSurfaces.FirstOrDefault(p=>Key(p.Row.Source)==Key(current.Source));
        if(currentSurface!=null)
            Dispatcher.BeginInvoke(()=>currentSurface.Card.BringIntoView());
    }

    /// <summary>Detect and store a page's crop from its logical label.</summary>
    private void EnsureAutoCrop(PageRow row)
    {
        // Auto-detection is skipped for Amazon, for pages that already have a crop or were already
        // tried, and whenever a non-full global crop is set.
        if(Market==Marketplace.Amazon||
            overrides.ContainsKey(Key(row.Source))||autoCroppedPages.Contains(Key(row.Source))||globalCrop!=new CropArea(0,0,1,1))return;
        try
        {
            using var pdf=new PdfEngine(row.Source.FilePath);
            EnsureAutoCrop(row,pdf,pdf.Render(row.Page,144));
        }
        catch{autoCroppedPages.Add(Key(row.Source));}
    }

    /// <summary>Crop detection using an already rendered preview image.</summary>
    private void EnsureAutoCrop(PageRow row,PdfEngine pdf,BitmapSource bitmap)
    {
        var key=Key(row.Source);
        if(Market==Marketplace.Amazon||
            overrides.ContainsKey(key)||autoCroppedPages.Contains(key)||globalCrop!=new CropArea(0,0,1,1))return;
        // Detection uses the rendered image, the page text and the bounds of the last "Total"
        // text. Its crop becomes the page's override.
        var crop=LabelAutoCrop.Detect(bitmap,pdf.Text(row.Page),Market,pdf.LastTextBounds(row.Page,"Total")).Crop;
        overrides[key]=crop;
        autoCroppedPages.Add(key);
    }

    private static double Number(System.Windows.Controls.TextBox box,string name)
    {
        // Parsing uses the invariant culture and rejects NaN and infinity. "12.5" gives 12.5,
        // while "12,5" is rejected with a message naming the field.
        if(!double.TryParse(box.Text,NumberStyles.Float,CultureInfo.InvariantCulture,out var value)||!double.IsFinite(value))
            throw new ArgumentException("Enter a valid "+name+" using a decimal point.");
        return value;
    }

    private CropArea ReadCrop()
    {
        // The boxes hold percentages and the crop uses fractions; for example, left "25" and width
        // "50.5" become X 0.25 and Width 0.505. `Validate` may reject the result.
        var crop=new CropArea(Number(CropX,"left")/100,Number(CropY,"top")/100,Number(CropW,"crop width")/100,Number(CropH,"crop height")/100);
        crop.Validate();
        return crop;
    }

    private void SetCrop(CropArea c)
    {
        // This is the inverse of `ReadCrop`, with two decimals: X 0.12345 is shown as "12.35".
        CropX.Text=Math.Round(c.X*100,2).ToString("0.00",CultureInfo.InvariantCulture);
        CropY.Text=Math.Round(c.Y*100,2).ToString("0.00",CultureInfo.InvariantCulture);
        CropW.Text=Math.Round(c.Width*100,2).ToString("0.00",CultureInfo.InvariantCulture);
        CropH.Text=Math.Round(c.Height*100,2).ToString("0.00",CultureInfo.InvariantCulture);
    }

    private void SetCropDraft(CropArea crop)
    {
        sharedCropDraft=crop;
        // A new draft becomes the global crop and drops every per-page override, so all pages
        // share it. While it is not the full page, auto-crop is also suppressed.
        globalCrop=crop;overrides.Clear();
        SetCrop(crop);
        DrawCrop(crop);
    }

    private void DrawCrop(CropArea crop)
    {
        foreach (var item in previewSurfaces)
        {
            // Each surface uses its page's override if present, otherwise the crop passed in.
            // Coordinates are fractions times the surface's pixel size.
            var itemCrop=overrides.GetValueOrDefault(Key(item.Row.Source),crop);
            item.CropRectangle.Visibility=Visibility.Visible;
            var left=itemCrop.X*item.Surface.Width;
            var top=itemCrop.Y*item.Surface.Height;
            var right=(itemCrop.X+itemCrop.Width)*item.Surface.Width;
            var bottom=(itemCrop.Y+itemCrop.Height)*item.Surface.Height;
            Canvas.SetLeft(item.CropMask[0],0);Canvas.SetTop(item.CropMask[0],0);
            item.CropMask[0].Width=item.Surface.Width;item.CropMask[0].Height=top;
            Canvas.SetLeft(item.CropMask[1],0);Canvas.SetTop(item.CropMask[1],bottom);
            // `Math.Max` keeps the bottom and right shading from going negative when the crop
            // reaches or passes the surface edge. For example, on a 400-wide surface with X 0.1
            // and Width 0.5, the left strip is 40 and the right strip starts at 240 with width
            // 160.
            item.CropMask[1].Width=item.Surface.Width;item.CropMask[1].Height=Math.Max(0,item.Surface.Height-bottom);
            Canvas.SetLeft(item.CropMask[2],0);Canvas.SetTop(item.CropMask[2],top);
            item.CropMask[2].Width=left;item.CropMask[2].Height=itemCrop.Height*item.Surface.Height;
            Canvas.SetLeft(item.CropMask[3],right);Canvas.SetTop(item.CropMask[3],top);
            item.CropMask[3].Width=Math.Max(0,item.Surface.Width-right);item.CropMask[3].Height=itemCrop.Height*item.Surface.Height;
            Canvas.SetLeft(item.CropRectangle,itemCrop.X*item.Surface.Width);
            Canvas.SetTop(item.CropRectangle,itemCrop.Y*item.Surface.Height);
            item.CropRectangle.Width=itemCrop.Width*item.Surface.Width;
            item.CropRectangle.Height=itemCrop.Height*item.Surface.Height;
        }
    }

    private void CropStart(object sender,MouseButtonEventArgs e)
    {
        if(sender is not Grid surface)return;
        // The surface is remembered and focused so that later move and key events act on it.
        // Capturing the mouse keeps move and release events coming even if the pointer leaves the
        // surface.
        activeCropSurface=surface;
        surface.Focus();
        var point=e.GetPosition(surface);
        cropDragAnchor=point;cropAtDragStart=ReadCrop();
        var pointX=point.X/surface.Width;var pointY=point.Y/surface.Height;
        // A non-full crop can be moved by dragging inside its frame.
        movingCropFrame=cropAtDragStart.Width<.999&&cropAtDragStart.Height<.999&&
            pointX>=cropAtDragStart.X&&pointX<=cropAtDragStart.X+cropAtDragStart.Width&&
            pointY>=cropAtDragStart.Y&&pointY<=cropAtDragStart.Y+cropAtDragStart.Height;
        // `dragStart` is null while moving the frame and holds the anchor while drawing, which
        // tells the two modes apart later.
        dragStart=movingCropFrame?null:point;
        surface.CaptureMouse();e.Handled=true;
    }
}
}
