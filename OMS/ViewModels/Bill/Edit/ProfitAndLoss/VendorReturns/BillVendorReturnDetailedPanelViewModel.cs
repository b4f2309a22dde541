/*
 * Backs a detail panel for one summary row that lists the vendor returns made against that bill
 * item. InitData stores the row as the panel's model, passes its BillItemId to the child list and
 * starts that list's search without awaiting it; a null row, clearing or closing the panel empties
 * the list instead. The panel's quantity and amount fall back to 0 when there is no model.
 */
using MireDex.Client.Utils;
using OMS.Models.Shared.Bill.ProfitAndLoss;
using OMS.Shared.Common.Helpers;
using Microsoft.VisualStudio.Threading;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
namespace OMS.ViewModels.Bill.Edit.ProfitAndLoss.VendorReturns;

public class BillVendorReturnDetailedPanelViewModel : DetailedPanelViewModel<BillProfitAndLossSummaryDto>
{
    public BillVendorReturnDetailedPanelViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, BillVendorReturnListViewModel vendorReturns)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        VendorReturns = vendorReturns;
    }

    public BillVendorReturnListViewModel VendorReturns { get; }

    public string? ItemName => Model?.ItemName;

    public decimal VendorReturnQty => Model?.VendorReturnQty ?? 0;

    public decimal VendorReturnAmount => Model?.VendorReturnAmount ?? 0;

    /// <summary>
    /// Example: an amount of 50 over a quantity of 10 gives 5 per piece; with no model both inputs
    /// are 0.
    /// </summary>
    public decimal AverageReturnAmountPerPiece => BillProfitAndLossMathHelper.PerPiece(VendorReturnAmount, VendorReturnQty);

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();
        await VendorReturns.Initialize();
        return true;
    }

    protected override void InitData(BillProfitAndLossSummaryDto param)
    {
        InitModel(param);

        // InitModel runs first, so even a null row replaces the previous model before the list is
        // cleared.
        if (param == null)
        {
            VendorReturns.ClearRows();
            return;
        }

        VendorReturns.BillItemId = param.BillItemId;
        // Fire-and-forget because InitData is synchronous; the panel can show before the search
        // completes.
        LoadAsync().Forget();
    }

    protected override void ClearDataInternal()
    {
        VendorReturns.ClearRows();
    }

    protected override void ClosePanel()
    {
        base.ClosePanel();
        VendorReturns.ClearRows();
    }

    /// <summary>
    /// The child list is destroyed before the panel's own teardown.
    /// </summary>
    protected override void DestroyInternal()
    {
        VendorReturns?.Destroy();
        base.DestroyInternal();
    }

    private async Task LoadAsync()
    {
        await VendorReturns.Search(true);
    }
}
