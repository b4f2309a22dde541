/*
 * Runs the dialog that edits the access grants of an already locked order. The input model
 * supplies the order id and its current grants, which the embedded grants view model turns into
 * selections during initialization. Save builds a new grant list from the selections and closes
 * the window with it, while Cancel closes it with a null result.
 */
using System.Linq.Expressions;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.SaleOrder.ContractLock.Models;

namespace OMS.ViewModels.SaleOrder.ContractLock;

public class ContractLockPermissionsViewModel : EditViewModel<ContractLockPermissionsResult>
{
    private ContractLockPermissionsInput? _input;

    public ContractLockPermissionsViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        ContractLockGrantsViewModel grants)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        Grants = grants;
    }

    public DelegateCommand SaveCommand =>
        GetCommand<DelegateCommand, BaseChildControl>(() => SaveCommand, Confirm);

    public DelegateCommand CancelCommand =>
        GetCommand<DelegateCommand, BaseChildControl>(() => CancelCommand, window => Close(window, null));

    public ContractLockGrantsViewModel Grants { get; }

    protected override void InitViewParamsInternal()
    {
        // Read before InitializeInternal runs; without an input model, initialization falls back
        // to order id 0 and no grants.
        _input = ViewParams.Get<ContractLockPermissionsInput>(ViewParams.InputModel);
    }

    protected override async Task<bool> InitializeInternal()
    {
        await Grants.Initialize(
            _input?.SaleOrderId ?? 0,
            _input?.Grants);

        // Base initialization runs only after the grants are loaded and the selections restored.
        return await base.InitializeInternal();
    }

    private void Confirm(BaseChildControl window)
    {
        Close(window, new ContractLockPermissionsResult
        {
            Grants = Grants.BuildGrants()
        });
    }

    private void Close(BaseChildControl window, ContractLockPermissionsResult? result)
    {
        NavigationManager.CloseWindow(window, new CloseParameter { Result = result });
    }
}
