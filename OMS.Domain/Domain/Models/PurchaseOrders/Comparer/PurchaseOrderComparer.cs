/*
 * Turns two versions of a purchase order into one block of change text. The lines of both versions
 * are projected into snapshots, compared and rendered first. Cost differences for lines matched by
 * Id, warning notes on saved current lines, and header differences follow, in that fixed order, in
 * one StringBuilder. The comparer and renderer fields are created once per instance and reused on
 * each call.
 */
using OMS.Models.Shared.Settings;
using OMS.Shared.Common.Comparer;
using OMS.Shared.Common.Comparer.OrderLines;
using OMS.Shared.Common.Extensions;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace OMS.Domain.Models.PurchaseOrders.Comparer;

public class PurchaseOrderComparer
{
    private readonly SmartComparer<PurchaseOrderModel> _purchaseOrderComparer = new();
    private readonly SmartComparer<PurchaseOrderItemShortModel> _purchaseOrderItemComparer = new();
    private readonly PurchaseOrderLineSnapshotProjector _lineSnapshotProjector = new();
    private readonly OrderLineComparer _lineComparer = new();
    private readonly OrderLineChangeTextRenderer _lineChangeTextRenderer = new();

    public string CalculateDifferences(PurchaseOrderModel initialModel, PurchaseOrderModel currentModel, CompanySettingsDto settings)
    {
        // Both sides are projected with the same display mode from settings, so the two snapshots
        // are built alike before they are compared.
        var initialSnapshot = _lineSnapshotProjector.Project(initialModel.OrderItems, settings.VendorItemNameDisplayMode);
        var currentSnapshot = _lineSnapshotProjector.Project(currentModel.OrderItems, settings.VendorItemNameDisplayMode);
        var lineChanges = _lineComparer.Compare(initialSnapshot, currentSnapshot);

        var result = new StringBuilder();

        // The rendered line changes go in as they are, with no newline added; each later section
        // ends its entries with AppendLine.
        result.Append(_lineChangeTextRenderer.Render(lineChanges));

        AppendItemCostDifferences(result, initialModel, currentModel);
        AppendModificationNotes(result, currentModel);
        AppendHeaderDifferences(result, initialModel, currentModel);

        return result.ToString();
    }

    private void AppendItemCostDifferences(StringBuilder sb, PurchaseOrderModel initialModel, PurchaseOrderModel currentModel)
    {
        foreach (var orderItemModel in currentModel.OrderItems.Where(x => initialModel.OrderItems.Any(old => old.Id.HasValue && old.Id == x.Id)))
        {
            // If several initial lines share the Id, the first one is used.
            var initialItem = initialModel.OrderItems.FirstOrDefault(x => x.Id == orderItemModel.Id);
            if (initialItem is null)
                continue;

            foreach (var difference in _purchaseOrderItemComparer.CalculateDifferences(initialItem, orderItemModel).ToArray())
            {
                sb.AppendLine(difference.Message);
            }
        }
    }

    private void AppendModificationNotes(StringBuilder sb, PurchaseOrderModel currentModel)
    {
        foreach (var item in currentModel.OrderItems)
        {
            // Lines without an Id are skipped, so warnings on a line not yet saved are not
            // reported.
            if (!item.Id.HasValue)
                continue;

            // A null Notes list gives null here, and the line is skipped.
            var warnings = item.Notes?.Where(x => x.IsWarning).ToList();

            if (warnings is null || warnings.Count == 0)
                continue;

            foreach (var warning in warnings)
            {
                sb.AppendLine(warning.Text);
            }
        }
    }

    private void AppendHeaderDifferences(StringBuilder sb, PurchaseOrderModel initialModel, PurchaseOrderModel currentModel)
    {
        foreach (var difference in _purchaseOrderComparer.CalculateDifferences(initialModel, currentModel))
        {
            sb.AppendLine(difference.Message);
        }
    }
}
