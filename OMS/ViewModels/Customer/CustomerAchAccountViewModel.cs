/*
 * Wraps a CustomerAchAccountModel for list display. Its three properties read the model directly
 * and write through SetProperty, which updates the model and raises change notification. The
 * getters do not guard against a null model, so the constructor must receive one.
 */
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Customer;
using OMS.ViewModels.Core.Attributes;
using System.Linq.Expressions;

namespace OMS.ViewModels.Customer;

public class CustomerAchAccountViewModel : NotificationObject<CustomerAchAccountModel>
{
    public CustomerAchAccountViewModel(CustomerAchAccountModel model)
    {
        Model = model;
    }

    public string AccountNumber
    {
        get => Model.AccountNumber;
        set => SetProperty(() => AccountNumber, () => Model.AccountNumber, Model, value);
    }

    public string RoutingNumber
    {
        get => Model.RoutingNumber;
        set => SetProperty(() => RoutingNumber, () => Model.RoutingNumber, Model, value);
    }

    public string NameOnAccount
    {
        get => Model.NameOnAccount;
        set => SetProperty(() => NameOnAccount, () => Model.NameOnAccount, Model, value);
    }
}
