/*
 * Runs the dialog that collects what is needed to apply a contract lock: a reason, whether the
 * lock is inherited on invoices, and the access grants edited through the embedded grants view
 * model. The locked total arrives as the input parameter and is only displayed. Both commands
 * close the window through the navigation manager, with a result on confirm and null on cancel.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.SaleOrder.ContractLock;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.SaleOrder.ContractLock.Models;

namespace OMS.ViewModels.SaleOrder.ContractLock;

public class ContractLockApplyViewModel : EditViewModel<ContractLockApplyResult>
{
    /// <summary>
    /// Set once from the view parameters before initialization; LockedTotal exposes it read-only.
    /// </summary>
    private decimal _lockedTotal;

    private string? _reason;

    /// <summary>
    /// Starts as true, so the result reports InheritOnInvoices as true unless the user clears it.
    /// </summary>
    private bool _inheritOnInvoices = true;

    public ContractLockApplyViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        ContractLockGrantsViewModel grants)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        Grants = grants;
    }

    public DelegateCommand EnableCommand =>
        GetCommand<DelegateCommand, BaseChildControl>(() => EnableCommand, Confirm);

    public DelegateCommand CancelCommand =>
        GetCommand<DelegateCommand, BaseChildControl>(() => CancelCommand, window => Close(window, null));

    public ContractLockGrantsViewModel Grants { get; }

    public decimal LockedTotal => _lockedTotal;

    public string? Reason { get => _reason; set { _reason = value; RaisePropertyChanged(() => Reason); } }

    public bool InheritOnInvoices { get => _inheritOnInvoices; set { _inheritOnInvoices = value; RaisePropertyChanged(() => InheritOnInvoices); } }

    protected override void InitViewParamsInternal()
    {
        _lockedTotal = ViewParams.Get<decimal>(ViewParams.InputParameter);
    }

    protected override async Task<bool> InitializeInternal()
    {
        // Passes order id 0 and no existing grants, because no lock exists yet; the grants editor
        // still loads the role group and user lists the user picks from.
        await Grants.Initialize(0, null);
        return await base.InitializeInternal();
    }

    private void Confirm(BaseChildControl window)
    {
        // The reason is trimmed and stays null when nothing was typed; unlike the remove dialog,
        // no reason is required here.
        Close(window, new ContractLockApplyResult
        {
            Reason = Reason?.Trim(),
            InheritOnInvoices = InheritOnInvoices,
            Grants = Grants.BuildGrants()
        });
    }

    private void Close(BaseChildControl window, ContractLockApplyResult? result)
    {
        NavigationManager.CloseWindow(window, new CloseParameter { Result = result });
    }
}
