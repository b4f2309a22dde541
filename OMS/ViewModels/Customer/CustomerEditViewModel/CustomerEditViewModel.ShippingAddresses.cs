/*
 * Runs the shipping-address and regional carrier-override parts of the customer edit screen.
 * Shipping addresses are edited through SelectedAddress, a working AddressItemViewModel.
 * AddShippingAddress creates a new one or reuses an empty one, CopyBillingAddress fills it from
 * BillingAddress, SaveShippingAddress puts it into ShippingAddresses and clears the default flag
 * on the others, and DiscardShippingAddress replaces it while unsaved. Losing focus on the
 * customer name or on info fields pushes the name and phone into the billing, shipping and
 * third-party addresses; the name is pushed only while the customer is unsaved. Carrier overrides
 * are loaded per customer, split into one Force All carrier and a list of from/to mappings, and
 * saved or deleted through the override service.
 */
using DevExpress.Data.Extensions;
using MireDex.Client.Commands;
using MireDex.Client.ViewModels;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Extensions;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Enums.Customer;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Settings;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Interfaces;
using OMS.Utils;
using OMS.ViewModels.Core.Address;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Customer.CustomerEditViewModel.Contacts;
using OMS.ViewModels.Customer.Interfaces;
using OMS.ViewModels.Settings;
using OMS.Resources;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.Customer.CustomerEditViewModel
{
    public partial class CustomerEditViewModel : EditViewModel<CustomerFullInfo>, IContainsAddressesViewModel,
        ICustomerPhoneNumberValidationViewModel, IContactCardEditViewModel
    {
        /// <summary>
        /// Copies every billing field onto SelectedAddress and then refreshes the whole screen;
        /// both SelectedAddress and BillingAddress must be set before this runs.
        /// </summary>
        private void CopyBillingAddress()
        {
            SelectedAddress.Address = BillingAddress.Address;

            SelectedAddress.Address2 = BillingAddress.Address2;
            // The selected Google place is carried over only while Google address search is on;
            // otherwise SelectedAddress keeps whatever place it already had.
            if (EnableGoogleAddressSearch)
            {
                SelectedAddress.GoogleAddressSearch.SelectedPlace = BillingAddress.GoogleAddressSearch.SelectedPlace;
            }

            SelectedAddress.Address3 = BillingAddress.Address3;

            SelectedAddress.City = BillingAddress.City;

            SelectedAddress.Country = BillingAddress.Country;

            SelectedAddress.State = BillingAddress.State;

            SelectedAddress.Note = BillingAddress.Note;

            // Zip is written to the model rather than through the property, so the change
            // notification for Zip is raised by hand on the next line.
            SelectedAddress.Model.Zip = BillingAddress.Zip;
            SelectedAddress.RaisePropertyChanged(() => SelectedAddress.Zip);

            RaisePropertiesChanged();
        }

        /// <summary>
        /// Asks the server whether the name is free, passing the customer's own id, its parent id
        /// and the internal flag, and then re-runs validation for CustomerName. An empty name makes
        /// no server call and is marked unique, which clears any earlier uniqueness error. Being
        /// async void, callers continue before the answer arrives.
        /// </summary>
        private async void ValidateCustomerNameUnique()
        {
            if (string.IsNullOrEmpty(CustomerName))
            {
                IsCustomerNameUnique = true;
                Validate(() => CustomerName);

                return;
            }

            var result = await _customerService.CustomerNameUnique(Model.Id, CustomerName,
                SelectedParentCustomer?.Id, IsInternal);

            IsCustomerNameUnique = result;

            Validate(() => CustomerName);

            // Only the server path reaches this, so commands re-query their can-execute state once
            // the uniqueness answer is known.
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Decides whether a new address is needed. With nothing selected, the first empty address
        /// in the list is reused; for example, with [filled, empty] the item at index 1 becomes
        /// selected and nothing is created. A new item is made only when nothing is selected and no
        /// empty item exists, or when the selected address is not empty; a selected empty address
        /// leaves things as they are.
        /// </summary>
        private void AddShippingAddress()
        {
            var addCustomerAddress = false;
            if (SelectedAddress == null)
            {
                var index = ShippingAddresses.FindIndex(x => x.Model.IsEmpty());
                if (index != -1)
                {
                    SelectedAddress = ShippingAddresses[index];
                    return;
                }
                addCustomerAddress = true;
            }

            if (!addCustomerAddress)
            {
                addCustomerAddress = SelectedAddress != null && !SelectedAddress.Model.IsEmpty();
            }

            if (!addCustomerAddress)
            {
                return;
            }

            // Create a new item
            SelectedAddress = DependencyLocatorBase.DependencyContainer.Resolve<AddressItemViewModel>();
            // The new item is tied to this view model and given the screen's Google-search and
            // zip-prefill settings before Initialize, whose task is not awaited.
            SelectedAddress.ContactCardSelection.ParentViewModel = this;

            SelectedAddress.AddressType = AddressType.System;
            SelectedAddress.ParentViewModel = this;
            SelectedAddress.EnableGoogleAddressSearch = EnableGoogleAddressSearch;
            SelectedAddress.AutoPrefillAddressByZipCode = AutoPrefillAddressByZipCode;
            _ = SelectedAddress.Initialize();

            if (_settings.CopyCustomerNameFromBillToIntoShipTo)
            {
                SelectedAddress.Address = BillingAddress.Address;
                RaisePropertyChanged(() => ShippingAddresses, false, true);
            }

            // The item is not in ShippingAddresses yet, as SaveShippingAddress adds it, so with
            // two saved addresses it is named "Ship to #3".
            SelectedAddress.Name = $"Ship to #{ShippingAddresses.Count + 1}";
            SelectedAddress.Address = CustomerName;
            // The phone is filled only when at least one phone entry in the customer info has a
            // value.
            if (CustomerInfoList.Any(c => c.Type == CustomerInfoType.Phone && !string.IsNullOrEmpty(c.Value)) && SelectedAddress != null)
            {
                // The first phone entry that has a value is taken, matching the check above.
                var phone = CustomerInfoList.First(c => c.Type == CustomerInfoType.Phone && !string.IsNullOrEmpty(c.Value)).Value;
                SelectedAddress.Phone = phone;
            }

            RaisePropertiesChanged();
        }

        /// <summary>
        /// Stores SelectedAddress in ShippingAddresses. An address with no name is refused, with a
        /// warning unless skipMessage is true. A stored address (Model.Id set) is matched by Id and
        /// an unsaved one by reference; if neither matches, it is appended and its index is the
        /// last position.
        /// </summary>
        private void SaveShippingAddress(bool skipMessage = false)
        {
            if (string.IsNullOrEmpty(SelectedAddress.Name))
            {
                if (!skipMessage)
                {
                    _messageDialog.Show(Resources.Dictionary.m_cantAddEmptyAddress, MessageType.Warning);
                }
                return;
            }

            // Find existing index, if it exists.
            var index = (SelectedAddress.Model.Id != null)
                ? ShippingAddresses.FindIndex(x => x.Model?.Id == SelectedAddress.Model.Id)
                : ShippingAddresses.IndexOf(SelectedAddress);

            // If it's a new one, simply add it and get its index.
            if (index == -1)
            {
                ShippingAddresses.Add(SelectedAddress);

                index = ShippingAddresses.Count - 1;
            }

            var address1 = SelectedAddress.GetAddressLine1();
            // With UseAddressLine1AsAddressName on, the name becomes the first address line
            // whenever that line has text; this runs after the empty-name check, which therefore
            // still applies to the name as typed.
            if ((!string.IsNullOrEmpty(address1)) && UseAddressLine1AsAddressName)
            {
                SelectedAddress.Name = address1;
            }

            // Ensure that we always have a default shipping address selected.
            if (SelectedAddress.IsDefault)
            {
                // Expl: Reset all already selected default shipping address, as we are now working with a new one.
                for (var i = 0; i < ShippingAddresses.Count; i++)
                {
                    // Only the saved address's own position is skipped; for example, saving a
                    // default at index 2 of four clears IsDefault at indexes 0, 1 and 3.
                    if (i != index)
                    {
                        ShippingAddresses[i].IsDefault = false;
                    }
                }
            }

            // A contact card typed into the address is added to ContactCardModels unless a card
            // whose IdsForSave is non-null and compares equal with == is already there. It is
            // inserted just after the last card that has a contact name: with [named, named,
            // blank] it goes to index 2, and with no named card it is appended. The address is
            // then pointed at the new card view model before the cards are filtered.
            if (SelectedAddress.ContactCardSelection.HasNewContactCard())
            {
                var contactCard = SelectedAddress.ContactCardSelection.CurrentContactCard;
                if (!ContactCardModels.Any(x => x.IdsForSave != null && x.IdsForSave == contactCard.IdsForSave))
                {
                    var index2 = ContactCardModels.LastOrDefault(x => !string.IsNullOrEmpty(x.ContactName));
                    var indexOfLast = (index2 == null) ? -1 : ContactCardModels.IndexOf(index2);

                    var contactCardInModel = DependencyLocatorBase.DependencyContainer.Resolve<ContactCardItemViewModel>();
                    contactCardInModel.ParentViewModel = this;
                    contactCardInModel.Model = SelectedAddress.ContactCardSelection.GetNewContactCard().Model;
                    _ = contactCardInModel.Initialize();

                    if (indexOfLast != -1)
                    {
                        ContactCardModels.Insert(indexOfLast + 1, contactCardInModel);
                    }
                    else
                    {
                        ContactCardModels.Add(contactCardInModel);
                    }

                    SelectedAddress.SelectedContactCard = contactCardInModel;
                }

                FilterShippingAddressesContactCards();
            }

            SelectedAddress?.RaisePropertiesChanged();
            // The card at the same position in ContactCards is selected again, going through null
            // first, so the selection is set afresh from the current ContactCards list.
            if (SelectedAddress?.SelectedContactCard != null)
            {
                var index3 = SelectedAddress.ContactCards.IndexOf(SelectedAddress.SelectedContactCard);
                if (index3 != -1)
                {
                    SelectedAddress.SelectedContactCard = null;
                    SelectedAddress.SelectedContactCard = SelectedAddress.ContactCards[index3];
                }
            }

            RaisePropertiesChanged();
        }

        /// <summary>
        /// Save is enabled only while an address is selected and it reports no validation error.
        /// </summary>
        private bool CanSaveShippingAddress()
        {
            return SelectedAddress != null && !SelectedAddress.HasValidationError();
        }

        /// <summary>
        /// Only an unsaved address (no Model.Id) can be discarded; it is replaced by a fresh item
        /// that is given only its parent view model before Initialize.
        /// </summary>
        private void DiscardShippingAddress()
        {
            if (SelectedAddress.Model.Id != null)
            {
                return;
            }

            SelectedAddress = DependencyLocatorBase.DependencyContainer.Resolve<AddressItemViewModel>();
            SelectedAddress.ParentViewModel = this;
            _ = SelectedAddress.Initialize();
            RaisePropertyChanged(null);
        }

        private bool CanDiscardShippingAddress()
        {
            // Uses the same Id rule as DiscardShippingAddress, and is also false when nothing is
            // selected or it has no model.
            return SelectedAddress?.Model != null && SelectedAddress.Model.Id == null;
        }

        /// <summary>
        /// A non-empty phone goes into the selected shipping and billing addresses only where their
        /// phone is still empty, while the third-party address is always overwritten. The value is
        /// then checked for uniqueness, and the method always returns true.
        /// </summary>
        private async Task<bool> LostFocusCustomerInfoValue(CustomerInformationViewModel info)
        {
            if (info.Type == CustomerInfoType.Phone && !string.IsNullOrEmpty(info.Value))
            {
                if (SelectedAddress != null && string.IsNullOrEmpty(SelectedAddress.Phone))
                {
                    SelectedAddress.Phone = info.Value;
                }

                if (BillingAddress != null && string.IsNullOrEmpty(BillingAddress.Phone))
                {
                    BillingAddress.Phone = info.Value;
                }

                if (ThirdPartyShippingAddress != null)
                {
                    ThirdPartyShippingAddress.Phone = info.Value;
                }
            }

            await info.CheckIfValueIsUnique();

            return true;
        }

        private void LostFocusCustomer()
        {
            // The edited name is checked for uniqueness again, so a name the server refused can be
            // corrected.
            ValidateCustomerNameUnique();

            // Fills CompanyName from CustomerName only when the company is blank and the name
            // differs from the one held in Model.
            if (string.IsNullOrEmpty(CompanyName) && !string.IsNullOrEmpty(CustomerName) && Model.CustomerName != CustomerName)
            {
                CompanyName = CustomerName;
            }

            if (SelectedAddress != null && !string.IsNullOrEmpty(CustomerName))
            {
                // Address lines take the customer name only while the customer is unsaved
                // (Model.Id is null), so editing a stored customer's name leaves its addresses
                // alone.
                if (Model.Id == null)
                {
                    SelectedAddress.Address = CustomerName;
                }
            }

            if (BillingAddress != null && !string.IsNullOrEmpty(CustomerName))
            {
                if (Model.Id == null)
                {
                    UpdateBillingAddressByCustomerName();
                }
            }

            if (ThirdPartyShippingAddress != null && !string.IsNullOrEmpty(CustomerName))
            {
                if (Model.Id == null)
                {
                    ThirdPartyShippingAddress.Address = CustomerName;
                }
            }
        }

        /// <summary>
        /// Builds the billing first line from the parent customer. With ViewParentInTheBillToBlock
        /// on, a parent display name "Acme" and name "Acme East" give "Acme/Acme East"; with no
        /// parent or an empty display name, just the customer name is used. Otherwise the parent's
        /// Name is used when there is a parent with a non-null Name, else the customer name.
        /// </summary>
        private void UpdateBillingAddressByCustomerName()
        {
            if (ViewParentInTheBillToBlock)
            {
                string parentCustomerName = SelectedParentCustomer?.DisplayName ?? "";
                BillingAddress.Address = !string.IsNullOrEmpty(parentCustomerName) ? parentCustomerName + "/" + CustomerName : CustomerName;
            }
            else
            {
                BillingAddress.Address = SelectedParentCustomer?.Name ?? CustomerName;
            }
        }

        #region Regional Carrier Overrides

        public SimpleAsyncDelegateCommand AddCarrierMappingCommand => GetAsyncCommand(() => AddCarrierMappingCommand, AddCarrierMapping, null);
        /// <summary>
        /// The view passes the row's override as the command parameter.
        /// </summary>
        public AsyncDelegateCommand<CustomerCarrierOverrideDto> RemoveCarrierOverrideCommand => GetAsyncCommand<AsyncDelegateCommand<CustomerCarrierOverrideDto>, CustomerCarrierOverrideDto>(() => RemoveCarrierOverrideCommand, RemoveCarrierOverride, null);
        public SimpleAsyncDelegateCommand SaveForceAllCarrierCommand => GetAsyncCommand(() => SaveForceAllCarrierCommand, SaveForceAllCarrier, null);
        public AsyncDelegateCommand<SearchFilterModel> SearchOverrideCarriersByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchOverrideCarriersByNameCommand, SearchOverrideCarriersByName, null);

        public ObservableRangeCollection<CustomerCarrierOverrideDto> CarrierOverrides
        {
            get => _carrierOverrides;
            set
            {
                _carrierOverrides = value;
                RaisePropertyChanged(() => CarrierOverrides);
            }
        }

        public ObservableRangeCollection<CarrierDto> OverrideCarriers
        {
            get => _overrideCarriers;
            set
            {
                _overrideCarriers = value;
                RaisePropertyChanged(() => OverrideCarriers);
            }
        }

        public CarrierDto NewOverrideFromCarrier
        {
            get => _newOverrideFromCarrier;
            set
            {
                _newOverrideFromCarrier = value;
                RaisePropertyChanged(() => NewOverrideFromCarrier);
            }
        }

        public CarrierDto NewOverrideToCarrier
        {
            get => _newOverrideToCarrier;
            set
            {
                _newOverrideToCarrier = value;
                RaisePropertyChanged(() => NewOverrideToCarrier);
            }
        }

        /// <summary>
        /// Read straight from the model, so this property raises no change notification of its own.
        /// </summary>
        public bool EnableCarrierOverride => Model.EnableCarrierOverride;

        public CustomerCarrierOverrideMode CarrierOverrideMode
        {
            get => Model.CarrierOverrideMode;
            set
            {
                Model.CarrierOverrideMode = value;
                RaisePropertyChanged(() => CarrierOverrideMode);
            }
        }
        
        /// <summary>
        /// Two bool views of one mode for radio buttons: setting true switches the mode, while
        /// setting false does nothing, so unchecking one button never clears the mode.
        /// </summary>
        public bool CarrierOverrideBulkMode
        {
            get => CarrierOverrideMode == CustomerCarrierOverrideMode.Bulk;
            set { if (value) CarrierOverrideMode = CustomerCarrierOverrideMode.Bulk; }
        }
        
        public bool CarrierOverridePerCarrierMode
        {
            get => CarrierOverrideMode == CustomerCarrierOverrideMode.PerCarrier;
            set { if (value) CarrierOverrideMode = CustomerCarrierOverrideMode.PerCarrier; }
        }

        /// <summary>
        /// Requires two different carriers that both have Ids; choosing the same carrier on both
        /// sides keeps adding disabled.
        /// </summary>
        public bool CanAddCarrierMapping =>
            NewOverrideFromCarrier?.Id != null &&
            NewOverrideToCarrier?.Id != null &&
            NewOverrideFromCarrier.Id != NewOverrideToCarrier.Id;

        // Force All

        public CarrierDto ForceAllCarrier
        {
            get => _forceAllCarrier;
            set
            {
                // IsForceAllActive and AreMappingsEnabled are derived from this carrier, so their
                // notifications are raised here too.
                _forceAllCarrier = value;
                RaisePropertyChanged(() => ForceAllCarrier);
                RaisePropertyChanged(() => IsForceAllActive);
                RaisePropertyChanged(() => AreMappingsEnabled);
            }
        }
        /// <summary>
        /// Force All counts as active only when the chosen carrier has an Id; mappings are enabled
        /// exactly when it is not.
        /// </summary>
        public bool IsForceAllActive => ForceAllCarrier?.Id != null;
        public bool AreMappingsEnabled => !IsForceAllActive;

        private async Task AddCarrierMapping()
        {
            // A mapping needs a saved customer Id as well as both carriers; otherwise nothing is
            // sent.
            if (NewOverrideFromCarrier?.Id == null || NewOverrideToCarrier?.Id == null || !Id.HasValue) return;

            var dto = new CustomerCarrierOverrideDto
            {
                CustomerId = Id.Value,
                FromCarrierId = NewOverrideFromCarrier.Id,
                ToCarrierId = NewOverrideToCarrier.Id.Value
            };

            // On failure SaveOverride has already shown any server message and returns null, so
            // the chosen carriers are kept.
            var saved = await SaveOverride(dto);
            if (saved == null) return;

            // The pickers are cleared only after a successful save, so CanAddCarrierMapping turns
            // false again until two new carriers are chosen. The list is loaded again, as after
            // Force All, since it is not loaded while carrier splitting is off.
            NewOverrideFromCarrier = null;
            NewOverrideToCarrier = null;
            await LoadCarrierOverrides();
        }

        private async Task LoadCarrierOverrides()
        {
            // A customer that has not been saved yet has no overrides to load.
            if (!Id.HasValue) return;

            // A null answer from the service is treated as an empty list, which clears both the
            // Force All carrier and the mappings.
            var overrides = await _customerCarrierOverrideService.LoadByCustomer(Id.Value) ?? new List<CustomerCarrierOverrideDto>();

            // The override without a from-carrier is the Force All one; the rest are the mappings.
            var forceAll = overrides.FirstOrDefault(x => x.IsForceAll);
            // The backing field is set directly, bypassing the setter, and the three notifications
            // are raised after the mapping list is replaced; only the first Force All entry is
            // used, rebuilt as a CarrierDto from its target carrier.
            _forceAllCarrier = forceAll == null ? null : new CarrierDto { Id = forceAll.ToCarrierId, Name = forceAll.ToCarrierName };
            CarrierOverrides = new ObservableRangeCollection<CustomerCarrierOverrideDto>(overrides.Where(x => !x.IsForceAll));
            RaisePropertyChanged(() => ForceAllCarrier);
            RaisePropertyChanged(() => IsForceAllActive);
            RaisePropertyChanged(() => AreMappingsEnabled);
        }

        /// <summary>
        /// Returns the stored override on success. A null result or Success false gives null, and
        /// the server's message is shown as a warning only when it is non-empty; callers check for
        /// null.
        /// </summary>
        private async Task<CustomerCarrierOverrideDto> SaveOverride(CustomerCarrierOverrideDto dto)
        {
            var result = await _customerCarrierOverrideService.Save(dto);
            if (result == null || !result.Success)
            {
                if (!string.IsNullOrEmpty(result?.Message))
                {
                    _messageDialog.Show(result.Message, MessageType.Warning);
                }

                return null;
            }

            return result.Override;
        }

        private async Task RemoveCarrierOverride(CustomerCarrierOverrideDto dto)
        {
            // Only stored overrides (with an Id) are in the list and can be deleted.
            if (dto?.Id == null) return;

            // The row leaves the local list only when the service reports the delete; if it
            // reports false, the list is unchanged.
            if (await _customerCarrierOverrideService.Delete(dto.Id.Value))
            {
                CarrierOverrides.Remove(dto);
            }
        }

        /// <summary>
        /// Pages through active carriers by name. Skip 0 starts a new list, and later pages are
        /// appended; for example, with Take 20, Skip 0 replaces the list and Skip 20 adds the next
        /// twenty. Returns false when a page comes back empty.
        /// </summary>
        private async Task<bool> SearchOverrideCarriersByName(SearchFilterModel filter)
        {
            var carriers = await _carrierService.Search(new CarrierFilter
            {
                Name = filter.Search,
                Skip = filter.Skip,
                Take = filter.Take,
                ActiveState = ActiveState.Active
            });

            if (filter.Skip == 0)
            {
                OverrideCarriers = new ObservableRangeCollection<CarrierDto>(carriers);
            }
            else
            {
                OverrideCarriers.AddRange(carriers);
            }

            return carriers.Any();
        }

        #endregion
    }
}
