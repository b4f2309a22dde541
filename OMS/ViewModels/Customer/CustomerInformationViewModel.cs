/*
 * Edits one customer contact entry, made of a type and a value, and checks whether that value is
 * already used. A 21-character limit on Value applies only to phone-like types. For other types,
 * or when no type is set, IsNotPhoneType disables the rule. CheckIfValueIsUnique asks
 * CustomerManager about phone or email uniqueness within a context id taken from the parent. It
 * stores the answers in two flags that raise no notification, so callers read IsPhoneNumberUnique
 * and IsEmailUnique after awaiting it.
 */
using MireDex.Client.Utils;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Customer;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Enums.Customer;
using OMS.Remote.Services.Customer;
using OMS.Shared.Common;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Linq.Expressions;
using System.Threading.Tasks;
using OMS.ViewModels.Customer.Interfaces;
using OMS.ViewModels.Customer.Managers;

namespace OMS.ViewModels.Customer;

public class CustomerInformationViewModel : EditViewModel<CustomerInformationModel>
{
    private readonly CustomerService _customerService;
    private readonly CustomerManager _customerManager;

    /// <summary>
    /// Weak link to the parent that supplies the context id for uniqueness checks.
    /// </summary>
    private WeakReferenceEx<ICustomerPhoneNumberValidationViewModel> _parentViewModel;
    private bool _isPhoneNumberUnique = true;
    private bool _isEmailUnique = true;

    public CustomerInformationViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        CustomerService customerService,
        CustomerManager customerManager)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _customerService = customerService;
        _customerManager = customerManager;
    }

    public ICustomerPhoneNumberValidationViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<ICustomerPhoneNumberValidationViewModel>(value);
    }

    public bool IsNotPhoneType
    {
        get
        {
            if (Type.HasValue)
            {
                // Eight types count as phone-like for the length rule. Example: Email falls
                // through to true, so the 21-character limit is skipped; Lab returns false, so it
                // applies.
                return Type.Value switch
                {
                    CustomerInfoType.HomePhone or 
                        CustomerInfoType.Mobile or 
                        CustomerInfoType.WorkPhone or 
                        CustomerInfoType.Fax or 
                        CustomerInfoType.Other or 
                        CustomerInfoType.General or
                        CustomerInfoType.Lab or
                        CustomerInfoType.Engineer => false,
                    _ => true
                };
            }

            return true;
        }
    }

    [StringLengthRule(21, IsDisableValidationProperty = nameof(IsNotPhoneType))]
    public string Value { get => Model.Value; set => SetProperty(() => Value, () => Model.Value, Model, value); }

    public bool IsPhoneNumberUnique => _isPhoneNumberUnique;

    public bool IsEmailUnique => _isEmailUnique;

    /// <summary>
    /// Writes straight to the model without SetProperty, so no change is raised here;
    /// RaisePropertiesChanged raises Type explicitly.
    /// </summary>
    public CustomerInfoType? Type { get => Model.Type; set => Model.Type = value; }

    public override void RaisePropertiesChanged()
    {
        base.RaisePropertiesChanged();
        RaisePropertyChanged(() => Type, skipCanExecuteRaise: true);
        RaisePropertyChanged(() => Value, skipCanExecuteRaise: true);
    }

    public async Task CheckIfValueIsUnique()
    {
        // A blank value resets both flags to unique without calling the manager.
        if (string.IsNullOrWhiteSpace(Value))
        {
            _isPhoneNumberUnique = true;
            _isEmailUnique = true;
            return;
        }
        
        // Uses the parent's Id. When that is null and the parent is a CustomerEditViewModel, it
        // falls back to the Id of its selected parent customer.
        var contextId = ParentViewModel?.Id ?? (ParentViewModel as CustomerEditViewModel.CustomerEditViewModel)?.SelectedParentCustomer?.Id;

        switch (Type)
        {
            // Only these four types get a phone check, so Other, General, Lab and Engineer do not.
            // For any type matched by neither case, both flags keep their previous values.
            case CustomerInfoType.HomePhone or CustomerInfoType.WorkPhone or CustomerInfoType.Mobile or CustomerInfoType.Fax:
                _isEmailUnique = true;
                _isPhoneNumberUnique = await _customerManager.CheckPhoneNumberUnique(Value, contextId);
                break;
            case CustomerInfoType.Email or CustomerInfoType.EmailPrivateUse:
                _isPhoneNumberUnique = true;
                _isEmailUnique = await _customerManager.CheckEmailUnique(Value, contextId);
                break;
        }
    }
}
