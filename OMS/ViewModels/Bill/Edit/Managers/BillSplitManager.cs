/*
 * Splits a saved bill by letting the user choose quantities of its splittable items for a new
 * bill. CanSplit gates the operation. Split builds one dialog input per splittable item, passes
 * the inputs to the dialog through the shared view parameters, and sends the chosen items to the
 * bill service. It then shows a success or failure message and refreshes the bill view model on
 * success. Split returns true only when the server returns a new bill id.
 */
using MireDex.Client.Utils;
using OMS.ViewModels.Bill.Dialogs;
using OMS.Models.Shared.Bill;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Core.Helpers;

namespace OMS.ViewModels.Bill.Edit.Managers;

public class BillSplitManager
{
    private readonly ViewParams _viewParams;
    private readonly OMS.Navigation.NavigationExplorer _navigationExplorer;
    private readonly OMS.Remote.Services.Orders.Bill.BillService _billService;
    private readonly MessageDialog _messageDialog;
    private readonly BillInitManager _billInitManager;

    public BillSplitManager(ViewParams viewParams, OMS.Navigation.NavigationExplorer navigationExplorer, OMS.Remote.Services.Orders.Bill.BillService billService, MessageDialog messageDialog, BillInitManager billInitManager)
    {
        _viewParams = viewParams;
        _navigationExplorer = navigationExplorer;
        _billService = billService;
        _messageDialog = messageDialog;
        _billInitManager = billInitManager;
    }

    /// <summary>
    /// Only a saved plain bill qualifies: merged bills, recurring templates, bills linked to quote
    /// requests and bills with landed cost are refused. At least one item must also be splittable.
    /// </summary>
    public bool CanSplit(BillViewModel viewModel)
    {
        if (viewModel?.Model == null || !viewModel.Model.Id.HasValue)
        {
            return false;
        }

        if (viewModel.Type != OMS.Shared.Common.Enums.Bill.BillType.Bill)
        {
            return false;
        }
        if (viewModel.Merged || viewModel.RecurringTemplate)
        {
            return false;
        }
        if (viewModel.LinkedToQuoteRequests)
        {
            return false;
        }
        if (viewModel.Model.LandedCostWasAdded || viewModel.Model.AppliedAsLandedCost)
        {
            return false;
        }

        List<BillItemViewModel> splitableItems = viewModel.OrderItems?.Where(x => x.IsSplitable).ToList();
        return splitableItems != null && splitableItems.Count > 0;
    }

    public async Task<bool> Split(BillViewModel viewModel, CancellationToken cancellationToken = default)
    {
        // Checked again here, so a caller that skips CanSplit still cannot open the dialog for a
        // bill that does not qualify.
        if (!CanSplit(viewModel))
        {
            return false;
        }

        List<BillItemViewModel> splitableItems = viewModel.OrderItems.Where(x => x.IsSplitable).ToList();
        // The name falls back from the selected item to the model's item and then to a label built
        // from the item id. A missing quantity or cost becomes 0, so a missing quantity sets
        // MaxQty to 0.
        List<SplitBillDialogItemInput> inputs = splitableItems.Select(x => new SplitBillDialogItemInput
        {
            BillItemId = x.Model.Id.Value,
            ItemName = x.SelectedItem?.Name ?? x.Model.Item?.Name ?? $"Item #{x.Model.Item?.Id}",
            MaxQty = x.Qty ?? 0,
            ItemCost = x.ItemCost ?? 0
        }).ToList();

        // The dialog reads its input from the shared view parameters.
        _viewParams["InputModel"] = new SplitBillDialogInputModel
        {
            SourceBillNumber = viewModel.Model.Number,
            PaidAmount = viewModel.Model.PaidAmount,
            Items = inputs
        };

        // A cancelled dialog returns no result, which leaves the bill unchanged and reports false.
        SplitBillDialogResult result = await _navigationExplorer.ShowSplitBillDialog();
        if (result?.Items == null || result.Items.Count == 0)
        {
            return false;
        }

        // Only the items chosen in the dialog are sent, under the source bill id, and the caller's
        // cancellation token is passed along.
        long? newBillId = await _billService.Split(new SplitBillModel
        {
            SourceBillId = viewModel.Model.Id.Value,
            Items = result.Items
        }, cancellationToken);

        // No new bill id means the server refused the split.
        if (newBillId == null)
        {
            _messageDialog.Show(OMS.Resources.Dictionary.m_SplitBillFailed, MessageType.Error);
            return false;
        }

        _messageDialog.Show(OMS.Resources.Dictionary.m_saved, MessageType.Info);
        await viewModel.RefreshData();
        return true;
    }
}
