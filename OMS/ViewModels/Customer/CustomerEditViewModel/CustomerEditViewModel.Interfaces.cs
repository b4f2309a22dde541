using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Customer;
using OMS.ViewModels.Core.Address;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Customer.CustomerEditViewModel.Contacts;
using OMS.ViewModels.Customer.Interfaces;

namespace OMS.ViewModels.Customer.CustomerEditViewModel
{
    public partial class CustomerEditViewModel : EditViewModel<CustomerFullInfo>, IContainsAddressesViewModel, ISyncEntityViewModel, ICustomerPhoneNumberValidationViewModel, IContactCardEditViewModel
    {
    }
}
