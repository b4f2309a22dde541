/*
 * Asks the user, through a modal dialog, whether an order that is on hold should be shipped
 * anyway, and returns the answer as a bool.
 */
using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.UserControls.Ship.Dialogs;
using OMS.ViewModels.Core.Navigation;
using System.Threading.Tasks;

namespace OMS.ViewModels.ShipOrders;

public class HoldOrderManager
{
    private readonly SecurityManager _securityManager;
    private readonly NavigationManager _navigationManager;
    private readonly CompanySettingsProvider _companySettingsProvider;

    public HoldOrderManager(SecurityManager securityManager,
        NavigationManager navigationManager,
        CompanySettingsProvider companySettingsProvider)
    {
        _securityManager = securityManager;
        _navigationManager = navigationManager;
        _companySettingsProvider = companySettingsProvider;
    }

    /// <summary>
    /// Reads the company settings first so the dialog can show the company's hold name. The dialog
    /// input also carries whether the current user has the Administrator role and the requested
    /// action, which defaults to ShipOnly. Returns true only when the dialog returns true.
    /// </summary>
    public async Task<bool> ShipAnyway(ShipOrderActionType actionType = ShipOrderActionType.ShipOnly)
    {
        var setting = await _companySettingsProvider.Get();
        var isAdministrator = _securityManager.CurrentUser.Roles.Contains(UserRoles.Administrator);

        var result = await _navigationManager.ShowDialogControl<HoldShipOrderErrorMessageDialogInput, bool, HoldShipOrderErrorMessageDialog>(
            new HoldShipOrderErrorMessageDialogInput(isAdministrator, actionType, setting.HoldName), "SquidERP");

        return result ? true : false;
    }
}
