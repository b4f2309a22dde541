/*
 * Imports a label PDF for the current account. Validation and document storage run off the UI
 * thread, and a rise in the label count decides whether pages were added. If any were, SKU
 * discovery runs only on the new document and history is recorded. Otherwise the file is reported
 * as a duplicate.
 */
using Oms.Domain;
using Oms.Infrastructure;
using System.IO;
using System.Windows;

namespace Oms.Desktop;

public partial class MarketplaceWindow
{
    async Task ImportPdfAsync(string path)
    {
        var account = RequireAccount();
        // Counted before the import; the difference afterwards separates new pages from a
        // duplicate file.
        var before = store.Labels(account.Id).Count;
        var imported = await Task.Run(() =>
        {
            using var engine = new PdfEngine(path);
            var problem = ValidateLabelMarketplace(path, engine, account.Marketplace, requireIdentified: false);
            if (!string.IsNullOrEmpty(problem)) throw new InvalidDataException(problem);
            var documentId = store.AddDocument(account.Id, path, engine.PageCount, useOriginalLocation: false);
            return (engine.PageCount, documentId);
        });
        // Clamped at zero so a smaller count still reads as nothing added.
        var added = Math.Max(0, store.Labels(account.Id).Count - before);
        if (added > 0)
        {
            var (skuRecognized, needsReview) = await Task.Run(() =>
                DiscoverSkus(account.Id, true, new HashSet<string> { imported.documentId }));
            skuScannedAccounts.Add(account.Id);
            store.AddHistory(account.Id, "Label PDFs imported", added, Path.GetFileName(path));
            // The account may change while awaiting, so the view is updated only when the window
            // still shows the importing account.
            if (Account?.Id == account.Id) { todayLabelsOnly = false; selectedDocumentIds.Clear(); selectedDocumentIds.Add(imported.documentId); RefreshWorkspace(); }
            Say($"Imported {added} new label page(s) from {Path.GetFileName(path)}. SKU identified on {skuRecognized} pages; {needsReview} need review. Order rows still require a report import.");
        }
        else
        {
            if (Account?.Id == account.Id) RefreshWorkspace();
            Say($"Downloaded PDF already exists in this account, so no duplicate label pages were added ({imported.PageCount} pages). Check History for its download record.");
        }
    }
}
