/*
 * Lets the user pick how a sale order runs, starting from Standard, and closes the window with
 * that choice as its result.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Enums.SaleOrder;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.SaleOrder;

public class SaleOrderRunningModeViewModel : BaseViewModel
{
    private SaleOrderRunningMode _saleOrderRunningMode = SaleOrderRunningMode.Standard;

    public SaleOrderRunningModeViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams) : base(navigationManager, messenger, viewParams)
    {
    }

    public DelegateCommand SelectCommand
    {
        get { return GetCommand<DelegateCommand, BaseChildControl>(() => SelectCommand, Select); }
    }

    public SaleOrderRunningMode SaleOrderRunningMode
    {
        get
        {
            return _saleOrderRunningMode;
        }
        // A change notification is raised on every set, even when the value is unchanged.
        set { _saleOrderRunningMode = value; RaisePropertyChanged(() => SaleOrderRunningMode); }
    }

    /// <summary>
    /// Whatever mode the property holds when the command runs is placed in the CloseParameter's
    /// Result for the caller to read.
    /// </summary>
    private void Select(BaseChildControl window)
    {
        NavigationManager.CloseWindow(window, new CloseParameter { Result = SaleOrderRunningMode });
    }
}
