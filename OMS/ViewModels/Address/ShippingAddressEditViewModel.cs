using OMS.Models.Shared.Customer;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Address.Models;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Utils;

namespace OMS.ViewModels.Address
{
    /// <summary>
    /// Dialog that enters a new ship-to address of a customer. It starts from the name and customer
    /// handed in as ShippingAddressCreateModel under "InputParameter" and closes with the address;
    /// the opener saves it.
    /// </summary>
    public class ShippingAddressEditViewModel : EditViewModel<CustomerAddressDto>
    {
        public ShippingAddressEditViewModel(IValidationManager validationManager, ViewParams viewParams,
            NavigationManager navigationManager, Messenger messenger)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        /// <summary>
        /// The customer the address is added to.
        /// </summary>
        public string ParentName { get; private set; }

        public bool DisableCopy { get; private set; }

        public bool UseCustomerAddresses { get; private set; }

        [RequiredRule]
        public string Name { get => Model?.Name; set => SetProperty(() => Name, () => Model.Name, Model, value); }

        public string Address { get => Model?.Address; set => SetProperty(() => Address, () => Model.Address, Model, value); }

        public string Address2 { get => Model?.Address2; set => SetProperty(() => Address2, () => Model.Address2, Model, value); }

        public string City { get => Model?.City; set => SetProperty(() => City, () => Model.City, Model, value); }

        public string State { get => Model?.State; set => SetProperty(() => State, () => Model.State, Model, value); }

        public string Zip { get => Model?.Zip; set => SetProperty(() => Zip, () => Model.Zip, Model, value); }

        public string Country { get => Model?.Country; set => SetProperty(() => Country, () => Model.Country, Model, value); }

        public string Phone { get => Model?.Phone; set => SetProperty(() => Phone, () => Model.Phone, Model, value); }

        protected override void InitModel()
        {
            var input = ViewParams.Get<ShippingAddressCreateModel>("InputParameter") ?? new ShippingAddressCreateModel();

            ParentName = input.ParentName;
            DisableCopy = input.DisableCopy;
            UseCustomerAddresses = input.UseCustomerAddresses;

            InitModel(new CustomerAddressDto
            {
                Name = input.Name,
                CustomerId = input.CustomerId,
                Type = AddressType.ShippingAddress
            });
        }
    }
}
