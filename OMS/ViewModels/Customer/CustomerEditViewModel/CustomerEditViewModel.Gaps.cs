// Members the other pieces of CustomerEditViewModel call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Domain.Models.Customer;
using OMS.Models.Shared.Customer;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.UserControls.Customer.Dialogs;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Customer.CustomerEditViewModel.DialogModels;

namespace OMS.ViewModels.Customer.CustomerEditViewModel
{
    public partial class CustomerEditViewModel
    {
        /// <summary>
        /// Removes the selected shipping address after the delete question; the last address
        /// stays. A stored address is recorded in DeletedAddressIds so the next save deletes it.
        /// If the removed address was the default, the first remaining one becomes the default.
        /// </summary>
        private async void DeleteShippingAddress()
        {
            var address = SelectedAddress;
            if (address == null || ShippingAddresses.Count <= 1 || !ShippingAddresses.Contains(address))
            {
                return;
            }

            if (!await _messageDialog.ShowDeleteDialog($"{address.Name}"))
            {
                return;
            }

            if (address.Model.Id.HasValue)
            {
                DeletedAddressIds ??= new List<long>();
                DeletedAddressIds.Add(address.Model.Id.Value);
            }

            ShippingAddresses.Remove(address);

            if (address.IsDefault && ShippingAddresses.Count > 0)
            {
                ShippingAddresses[0].IsDefault = true;
            }

            SelectedAddress = ShippingAddresses.FirstOrDefault();
            RaisePropertiesChanged();
        }

        /// <summary>
        /// Stores ForceAllCarrier as the customer's Force All override (an override without a
        /// from-carrier), replacing the one stored before; with no carrier chosen the stored one is
        /// deleted. The overrides are then reloaded.
        /// </summary>
        private async Task SaveForceAllCarrier()
        {
            if (!Id.HasValue || _isSavingForceAll)
            {
                return;
            }

            _isSavingForceAll = true;
            try
            {
                var overrides = await _customerCarrierOverrideService.LoadByCustomer(Id.Value) ?? new List<CustomerCarrierOverrideDto>();
                _forceAllOverride = overrides.FirstOrDefault(x => x.IsForceAll);

                if (ForceAllCarrier?.Id == null)
                {
                    if (_forceAllOverride?.Id != null && await _customerCarrierOverrideService.Delete(_forceAllOverride.Id.Value))
                    {
                        _forceAllOverride = null;
                    }
                }
                else
                {
                    var saved = await SaveOverride(new CustomerCarrierOverrideDto
                    {
                        Id = _forceAllOverride?.Id,
                        CustomerId = Id.Value,
                        FromCarrierId = null,
                        ToCarrierId = ForceAllCarrier.Id.Value
                    });

                    if (saved != null)
                    {
                        _forceAllOverride = saved;
                    }
                }

                await LoadCarrierOverrides();
            }
            finally
            {
                _isSavingForceAll = false;
            }
        }

        /// <summary>
        /// Whether the current user may change the parent customer.
        /// </summary>
        private async Task LoadCanUpdateParentCustomer()
        {
            CanUpdateParentCustomer = await _customerService.UserHasPermissionForUpdateParentCustomer();
            RaisePropertyChanged(() => CanUpdateParentCustomer);
        }

        /// <summary>
        /// Fills Model with a new customer's defaults from the server, taken from the parent when
        /// one is given.
        /// </summary>
        private async Task InitNewCustomer(long? parentId)
        {
            Model = await _customerService.GetEmptyCustomerFullInfo(parentId);
        }

        /// <summary>
        /// Sends the whole form in one CreateUpdate call; nothing is sent while validation fails. A
        /// name the server reports as taken marks the name not unique. Card warnings are shown and
        /// price conflicts with child customers are put to the user. A quick save reloads the form
        /// with the saved Id and stays open; a normal save closes the window.
        /// </summary>
        private async Task<bool> SaveInternal(BaseChildControl window, bool isQuickSave = false)
        {
            if (!IsValid())
            {
                Validate();

                return false;
            }

            // A filled ship-to not yet put in the list by "Save shipping address" goes with the save.
            if (SelectedAddress?.Model.IsEmpty() == false && !ShippingAddresses.Contains(SelectedAddress))
            {
                SaveShippingAddress(skipMessage: true);
            }

            var saveModel = new SaveCustomerModel
            {
                CustomerBaseInformation = GetBaseInfo(),
                PaymentSetting = Model.PaymentSettings,
                ContactGroups = ContactGroups?.Select(x => x.Model).ToList(),
                ContactCards = ContactCardModels?.Where(x => !x.IsEmpty()).Select(x => x.Model).ToList(),
                CustomerContactCardEmailSettings = ContactCardEmailSettings?.Select(x => x.Model).ToList(),
                DeletedAddressesIdList = DeletedAddressIds,
                CreditCards = CreditCards?.Select(x => x.Model).ToList() ?? new List<CustomerCreditCardModel>(),
                AchAccounts = AchAccounts?.Select(x => x.Model).ToList(),
                CustomerLinkedItems = LinkedItems?.GetModel() ?? new CustomerLinkedItemsSaveModel { Items = [] },
                OverrideNumberGenerationSettings = OverrideNumberGenerationSettings,
                NumberGenerationSettings = NumberGenerationSettings?.Select(x => x.Model).ToList(),
                ShippingScheduleSettings = ShippingScheduleSettings?.Model,
                AchAccountIdsToRemove = _achAccountIdsToRemove,
                OrderPaymentTermRules = OrderPaymentTermRules?.Select(x => x.Model).ToList()
            };

            var result = await _customerService.CreateUpdate(saveModel);
            if (result == null)
            {
                return false;
            }

            if (result.NameIsNotUnique)
            {
                IsCustomerNameUnique = false;
                Validate(() => CustomerName);

                return false;
            }

            if (result.CardValidationWarnings?.Count > 0)
            {
                _messageDialog.Show(string.Join(Environment.NewLine, result.CardValidationWarnings), MessageType.Warning);
            }

            if (result.PriceConflicts?.Count > 0)
            {
                await ResolveChildPriceConflicts(result.PriceConflicts);
            }

            // Files attached before the customer had an id were queued; they are stored under its id now.
            if (AttachFilesList != null && result.Customer?.Id != null)
            {
                await AttachFilesList.UploadAttachedQueue(result.Customer.Id.Value);
            }

            // The customer list reloads its rows on this message.
            Messenger.Send(EventMessageTypes.CustomerModified, result.Customer);

            if (isQuickSave)
            {
                await ReloadAfterSave(result.Customer?.Id ?? Id);
            }
            else
            {
                // The opener reads what it asked for: the new ACH account or card, otherwise the
                // saved customer.
                NavigationManager.CloseWindow(window, new CloseParameter
                {
                    Result = _returnAchAccount ? (object)_newAchAccount
                        : _returnCreditCard ? (object)(_newCreditCard == null ? null : DependencyContainer.Resolve<OMS.Remote.Mappers.Customer.CustomerMapper>().Map(_newCreditCard))
                        : result.Customer
                });
            }

            return true;
        }

        /// <summary>
        /// Lets the user choose, per child customer and item, whether the child keeps its own price
        /// or takes the parent's, and sends the choices to the server. Cancelling sends nothing.
        /// </summary>
        private async Task ResolveChildPriceConflicts(List<CustomerItemPriceConflictDto> conflicts)
        {
            // The dialog's view model reads the conflicts from the "InputParameter" view parameter.
            ViewParams["InputParameter"] = new ChildPriceConflictInputParam { Conflicts = conflicts };
            var output = await NavigationManager.ShowDialogControl<object, ChildPriceConflictOutputParam, ChildPriceConflictDialogControl>(
                null, Resources.Dictionary.t_childPriceConflicts);

            if (output?.Decisions?.Count > 0)
            {
                await _customerService.ResolveChildItemPriceConflicts(new ResolveChildItemPriceConflictsRequest { Decisions = output.Decisions });
            }
        }
    }
}
