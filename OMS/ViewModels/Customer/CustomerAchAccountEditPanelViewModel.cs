/*
 * Edits one customer ACH account in a panel opened from the customer editor. InitData takes the
 * model from a CustomerAchAccountParamModel, or starts a new one, and decides whether deletion is
 * offered. Save stores the model through CustomerAchAccountService, writes the returned id back,
 * hands the model to the parent's UpdateAchAccount and closes the panel. Delete asks for
 * confirmation, then passes the model to the parent's DeleteAchAccount and closes the panel. Every
 * call on the parent uses null-conditional access, so with no parent the panel only saves or
 * closes.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Base;
using OMS.Domain.Models.Customer;
using OMS.Models.Shared.Customer;
using OMS.Remote.Services.Customer;
using OMS.Shared.Common;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Linq;
using System.Threading.Tasks;
using OMS.Core;

namespace OMS.ViewModels.Customer;

public class CustomerAchAccountEditPanelViewModel : DetailedPanelViewModel<CustomerAchAccountModel>
{
    private readonly CustomerAchAccountService _customerAchAccountService;

    /// <summary>
    /// Held through WeakReferenceEx; the ParentViewModel getter yields null when no parent was ever
    /// set.
    /// </summary>
    private WeakReferenceEx<CustomerEditViewModel.CustomerEditViewModel> _parentViewModel;
    private bool _canDelete;
    private CustomerAchAccountParamModel _customerAchAccountParamModel;

    public CustomerAchAccountEditPanelViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        CustomerAchAccountService customerAchAccountService)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _customerAchAccountService = customerAchAccountService;
    }

    public DelegateCommand DeleteCommand => GetCommand(() => DeleteCommand, Delete);

    public CustomerEditViewModel.CustomerEditViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<CustomerEditViewModel.CustomerEditViewModel>(value);
    }

    public bool CanDelete => _canDelete;

    [RequiredRule]
    public string AccountNumber { get => Model?.AccountNumber; set => SetProperty(() => AccountNumber, () => Model.AccountNumber, Model, value); }

    [RequiredRule]
    public string RoutingNumber { get => Model?.RoutingNumber; set => SetProperty(() => RoutingNumber, () => Model.RoutingNumber, Model, value); }

    [RequiredRule]
    public string NameOnAccount { get => Model?.NameOnAccount; set => SetProperty(() => NameOnAccount, () => Model.NameOnAccount, Model, value); }

    protected override void ClearDataInternal()
    {
        _customerAchAccountParamModel = null;
        Model = null;
    }

    protected override Task InitData(object param)
    {
        _customerAchAccountParamModel = param as CustomerAchAccountParamModel;
        var model = _customerAchAccountParamModel?.Model ?? new CustomerAchAccountModel();
        InitModel(model);

        // Deletion is allowed only when the parent's AchAccounts list already holds an entry whose
        // model has the same InternalIdentifier. With no parent or no list the result is false.
        _canDelete = ParentViewModel?.AchAccounts?.FirstOrDefault(x => x.Model.InternalIdentifier == model.InternalIdentifier) is not null;

        return Task.CompletedTask;
    }

    protected override async Task Save()
    {
        var model = Model;

        // The service returns the stored account id, and it is copied onto the model so the parent
        // receives the account with its id.
        long accountId = await _customerAchAccountService.Save(model);
        model.Id = accountId;

        CustomerAchAccountParamModel result = new()
        {
            Model = model
        };

        // The parent is updated before the panel closes.
        ParentViewModel?.UpdateAchAccount(result.Model);
        base.ClosePanel();
    }

    private async void Delete()
    {
        string addresseDeletingAlert = string.Format(Resources.Dictionary.v_doYouWantToDeleteAddresse, Resources.Dictionary.v_achAccount);
        // A "no" answer returns at once, leaving both the model and the parent untouched.
        var result = await DependencyLocatorBase.Resolve<MessageDialog>().ShowYesNoQuestion(addresseDeletingAlert);
        if (!result)
        {
            return;
        }

        CustomerAchAccountParamModel paramModel = new()
        {
            State = EditPanelState.Delete,
            Model = Model
        };

        // Removal goes only through the parent here; this method makes no service call.
        ParentViewModel?.DeleteAchAccount(paramModel.Model);
        base.ClosePanel();
    }
}
