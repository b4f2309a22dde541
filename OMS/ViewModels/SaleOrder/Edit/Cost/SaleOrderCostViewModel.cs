/*
 * Hosts the profit-and-loss child view model inside a sale-order document editor. On
 * initialization it writes its Id back into ViewParams, resolves a fresh
 * SaleOrderProfitAndLossViewModel from the container, links it to this view model and to the
 * parent document's SaleOrder, and starts the child's initialization without awaiting it. Once the
 * child exists, refreshes go to it instead of the base, and destruction tears the child down after
 * the base.
 */
using System.Threading.Tasks;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Shared.Common;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.SaleOrder.Edit.Cost;

public class SaleOrderCostViewModel : EditViewModel
{
    #region Variables

    /// <summary>
    /// Held weakly so this child view model does not keep the document view model alive.
    /// </summary>
    private WeakReferenceEx<SaleOrderDocumentViewModel> _parentViewModel;

    private SaleOrderProfitAndLossViewModel _profitAndLoss;

    #endregion

    #region Constructors

    public SaleOrderCostViewModel(IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
    }

    #endregion

    #region Properties

    public SaleOrderDocumentViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<SaleOrderDocumentViewModel>(value);
    }

    public SaleOrderProfitAndLossViewModel ProfitAndLoss => _profitAndLoss;

    #endregion

    #region Initialize

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();

        ViewParams["Id"] = Id;

        _profitAndLoss = DependencyLocatorBase.DependencyContainer.Resolve<SaleOrderProfitAndLossViewModel>();
        _profitAndLoss.ParentViewModel = this;

        // ParentViewModel must be assigned before initialization, since it is dereferenced here
        // without a null check.
        _profitAndLoss.SaleOrderView = ParentViewModel.SaleOrder;
        // Fire-and-forget, so this method returns true before the child has finished loading.
        _profitAndLoss.Initialize().Forget();

        // Notifies bindings because ProfitAndLoss has no setter that would raise the change
        // itself.
        RaisePropertyChanged(() => ProfitAndLoss);

        return true;
    }

    #endregion

    #region Methods

    protected override void InitViewParamsInternal()
    {
        Id = ViewParams.Get<long?>("Id");
    }

    protected override Task RefreshDataInternal(bool externalRefresh = false)
    {
        // Once the child exists, the base refresh is skipped entirely.
        if (ProfitAndLoss != null)
            return ProfitAndLoss.RefreshData();

        return base.RefreshDataInternal(externalRefresh);
    }

    protected override void DestroyInternal()
    {
        base.DestroyInternal();

        _profitAndLoss?.Destroy();
        // Clearing the field makes later refreshes fall back to the base implementation.
        _profitAndLoss = null;
    }

    #endregion
}
