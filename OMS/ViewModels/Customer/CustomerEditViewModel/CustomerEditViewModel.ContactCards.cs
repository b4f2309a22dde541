/*
 * Backs the customer edit screen's contact cards and contact groups, its account lock summary, and
 * its sales rep, customer type, e-commerce channel and print flag bindings. A new contact card
 * comes back from the edit dialog and is placed in the card list. Any groups created in that
 * dialog are registered with shared ids. CheckContactCard then links the card into its groups, and
 * shipping addresses refresh their card lists. LoadAccountLockSummary caches the first active lock
 * and raises change notices for every property derived from it; RemoveAccountLockAsync confirms,
 * calls the service, broadcasts the change and reloads that summary. Most other properties read
 * straight from Model, and their setters write back to it.
 */
using MireDex.Client.Commands;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Base;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Customer.ContactCards;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer.Hold.AccountLock;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Enums.Customer;
using OMS.Models.Shared.OrderPaymentTerm;
using OMS.Server.ApiResponse.Shared;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.ViewModels.Core.Address;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Customer.CustomerEditViewModel.Contacts;
using OMS.ViewModels.Customer.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using OMS.Domain.Helpers;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.Customer.CustomerEditViewModel
{
    public partial class CustomerEditViewModel : IContainsAddressesViewModel, ICustomerPhoneNumberValidationViewModel, IContactCardEditViewModel
    {
        #region ContactCards

        /// <summary>
        /// Returns false and changes nothing when the dialog yields no result; otherwise adds the
        /// card, registers its new groups, may fill the main email, and returns true.
        /// </summary>
        private bool TryAddNewContactCard()
        {
            // The dialog reads its input from this ViewParams entry, so it must be set before
            // ShowEditContactDialog is called.
            ViewParams["InputParameter"] = new CustomerCreateContactCardModel
            {
                CustomerId = Id,
                Groups = ContactGroups.Select(x => x.Model).ToList()
            };

            var result = _navigationExplorer.ShowEditContactDialog().GetOutputResult<CustomerContactCardEditResult>();
            if (result != null)
            {
                // The new card goes right after the last card that has a name. Example: cards [A,
                // B, unnamed] give B at index 1, so the new card goes in at index 2, ahead of the
                // unnamed one. With no named card, including an empty list, it goes in at index 0.
                var cardModels = ContactCardModels.LastOrDefault(x => !string.IsNullOrEmpty(x.ContactName));
                var newContactCard = DependencyLocatorBase.DependencyContainer.Resolve<ContactCardItemViewModel>();
                newContactCard.ParentViewModel = this;
                newContactCard.Model = result.ContactCard;
                newContactCard.Initialize();
                if (cardModels != null)
                {
                    var index = ContactCardModels.IndexOf(cardModels);
                    ContactCardModels.Insert(index + 1, newContactCard);
                    SelectedModel = newContactCard;
                }
                else
                {
                    ContactCardModels.Insert(0, newContactCard);
                    SelectedModel = newContactCard;
                }

                // For each group created in the dialog, one fresh Guid is written both to the
                // group model and to the new card's group info of the same name. CheckContactCard
                // matches on that IdForSave. First throws if the card has no group info with that
                // name.
                foreach (var newGroup in result.NewGroups)
                {
                    var newGroupViewModel = DependencyLocatorBase.DependencyContainer
                        .Resolve<CustomerContactGroupViewModel>();
                    newGroupViewModel.Model = newGroup;
                    newGroupViewModel.ParentViewModel = this;
                    newContactCard.Model.GroupInfos.First(x => x.Name == newGroup.Name).IdForSave = newGroup.IdForSave = Guid.NewGuid();
                    newGroupViewModel.Initialize();
                    ContactGroups.Add(newGroupViewModel);
                }

                // Runs after the new groups are added to ContactGroups; run earlier, the card's
                // new group infos would find no group view model and be skipped.
                CheckContactCard(newContactCard);

                // The offer is made only when a main email entry exists and is empty, and the
                // card's email is not blank; answering No leaves the main email unchanged.
                var mainEmail = CustomerInfoList.FirstOrDefault(x => x.Type == CustomerInfoType.Email);
                if (mainEmail != null && string.IsNullOrEmpty(mainEmail.Value) && !string.IsNullOrWhiteSpace(result.ContactCard.Email))
                {
                    var message = string.Format(
                        Resources.Dictionary.m_customerSetupMainEmailFromContactCard,
                        result.ContactCard.Email);
                    if (_messageDialog.Show(message, MessageType.Question, MessageBoxButton.YesNo) ==
                        MessageBoxResult.Yes)
                    {
                        mainEmail.Value = result.ContactCard.Email;
                    }
                }

                // Lets every shipping address pick up the newly added card.
                FilterShippingAddressesContactCards();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Each shipping address re-reads its contact card choices, and so does SelectedAddress;
        /// the null check skips it when no address is selected.
        /// </summary>
        private void FilterShippingAddressesContactCards()
        {
            foreach (var addressItemViewModel in ShippingAddresses)
            {
                addressItemViewModel.RefreshContactCards();
            }

            SelectedAddress?.RefreshContactCards();
        }

        /// <summary>
        /// Deletes the ticked cards, or SelectedModel alone when none is ticked; answering No to
        /// the confirmation leaves the list unchanged.
        /// </summary>
        private void DeleteContact()
        {
            var selectedModels = ContactCardModels.Where(x => x.Selected).ToList();
            if (selectedModels.Count == 0)
            {
                selectedModels = new List<ContactCardItemViewModel> { SelectedModel };
            }

            if (_messageDialog.Show(Resources.Dictionary.YouSureToDelete, MessageType.Warning,
                    MessageBoxButton.YesNo)
                == MessageBoxResult.Yes)
            {
                ContactCardModels.RemoveRange(selectedModels);
            }
        }

        /// <summary>
        /// Enabled under the same two cases DeleteContact handles: any ticked card, or else a
        /// selected card.
        /// </summary>
        private bool CanDeleteContact()
        {
            if (ContactCardModels != null && ContactCardModels.Any(x => x.Selected))
            {
                return true;
            }

            return SelectedModel != null;
        }

        /// <summary>
        /// Unlike deleting, assigning a group needs ticked cards; the selected card alone does not
        /// enable it.
        /// </summary>
        private bool CanAssignGroup()
        {
            return ContactCardModels.Any(x => x.Selected);
        }

        private void AssignGroup()
        {
            var selectedModels = ContactCardModels.Where(x => x.Selected).ToList();
            AssignContactGroupDetailedPanelViewModel.Show(selectedModels);
        }

        public DelegateCommand AddNewContactGroupCommand
        {
            get
            {
                return GetCommand(() => AddNewContactGroupCommand, AddNewContactGroup);
            }
        }

        /// <summary>
        /// Replacing the collection also notifies ContactCardModels, so bindings on the cards
        /// re-read when the groups are rebuilt.
        /// </summary>
        public ObservableRangeCollection<CustomerContactGroupViewModel> ContactGroups
        {
            get => _contactGroups;
            private set
            {
                _contactGroups = value;

                RaisePropertyChanged(() => ContactGroups);
                RaisePropertyChanged(() => ContactCardModels);
            }
        }

        /// <summary>
        /// Rebuilds the groups from Model.ContactGroups; a null or empty list leaves an empty
        /// collection. Each group's Initialize is started and not awaited, so groups are added
        /// before their setup finishes.
        /// </summary>
        public void InitContactGroups()
        {
            ContactGroups = new ObservableRangeCollection<CustomerContactGroupViewModel>();

            if (Model.ContactGroups?.Count > 0)
            {
                foreach (var contactCardGroup in Model.ContactGroups)
                {
                    var value = DependencyLocatorBase.DependencyContainer
                        .Resolve<CustomerContactGroupViewModel>();
                    value.Model = contactCardGroup;
                    value.ParentViewModel = this;
                    value.Initialize().Forget();
                    ContactGroups.Add(value);
                }
            }
        }

        #region Payment term rules

        /// <summary>
        /// A null rule list is replaced by an empty one first. The Select is lazy and runs once,
        /// when the ObservableCollection constructor enumerates it, so one view model is created
        /// per rule.
        /// </summary>
        public void InitPaymentTermRules()
        {
            Model.OrderPaymentTermRules ??= new List<OrderPaymentTermRuleDto>();
            var orderPaymentTermRules = Model
                .OrderPaymentTermRules
                .Select(x =>
                {
                    var dependency = DependencyLocatorBase.Resolve<CustomerOrderPaymentTermRuleViewModel>();
                    dependency.ParentViewModel = this;
                    dependency.Model = x;
                    dependency.Initialize().Forget();

                    return dependency;
                });
            OrderPaymentTermRules = new ObservableCollection<CustomerOrderPaymentTermRuleViewModel>(orderPaymentTermRules);
        }

        #endregion

        /// <summary>
        /// Adds an empty group with no Model assigned, unlike groups from the dialog, then
        /// refreshes command states.
        /// </summary>
        private void AddNewContactGroup()
        {
            var value = DependencyLocatorBase.DependencyContainer
                .Resolve<CustomerContactGroupViewModel>();
            value.ParentViewModel = this;
            value.Initialize().Forget();
            ContactGroups.Add(value);

            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// For every card that refers to the group's IdForSave, the matching group info is removed
        /// from that card, and then the group itself is dropped.
        /// </summary>
        public void DeleteContactGroup(CustomerContactGroupViewModel group)
        {
            var contacts = ContactCardModels.Where(x => x.GroupInfos.Any(y => y.IdForSave == group.IdForSave));
            foreach (var contact in contacts)
            {
                var groupInfo = contact.Model.GroupInfos.First(x => x.IdForSave == group.IdForSave);
                contact.GroupInfos.Remove(groupInfo);
            }
            ContactGroups.Remove(group);

            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// For each group info on the card, finds the group with the same IdForSave and adds one
        /// group item pointing at this card. Group infos with no matching group are skipped, and a
        /// group that already holds an item for this card gets no second one, so repeated calls are
        /// harmless.
        /// </summary>
        public void CheckContactCard(ContactCardItemViewModel contactCard)
        {
            foreach (var cardGroupInfo in contactCard.GroupInfos)
            {
                var groupViewModel = ContactGroups.FirstOrDefault(x => x.IdForSave == cardGroupInfo.IdForSave);
                if (groupViewModel != null)
                {
                    bool isNew = groupViewModel.GroupItems.All(x => x.SelectedContactCard != contactCard);
                    if (isNew)
                    {
                        var groupCardInfo = DependencyLocatorBase.DependencyContainer.Resolve<CustomerContactCardGroupInfoViewModel>();
                        groupCardInfo.ParentViewModel = groupViewModel;
                        groupCardInfo.IdForSave = groupViewModel.IdForSave.Value;
                        groupCardInfo.SetContactCard(contactCard);
                        groupCardInfo.Initialize().Forget();
                        groupViewModel.GroupItems.Add(groupCardInfo);
                    }
                }
            }
        }

        #endregion ContactCards

        #region AccountLock

        public DelegateCommand ApplyAccountLockCommand
        {
            get { return GetCommand(() => ApplyAccountLockCommand, OpenApplyAccountLockPanel); }
        }

        /// <summary>
        /// Async command; RemoveAccountLockAsync runs without blocking the UI thread.
        /// </summary>
        public SimpleAsyncDelegateCommand RemoveAccountLockCommand
        {
            get { return GetAsyncCommand(() => RemoveAccountLockCommand, RemoveAccountLockAsync); }
        }

        public DelegateCommand ViewAccountLockHistoryCommand
        {
            get { return GetCommand(() => ViewAccountLockHistoryCommand, OpenAccountLockHistory); }
        }

        /// <summary>
        /// Reads a cached field that only LoadAccountLockSummary sets; with no setter, that method
        /// has to raise the change notice itself.
        /// </summary>
        public bool IsAccountLocked //bind
        {
            get
            {
                return _isAccountLocked;
            }
        }

        /// <summary>
        /// Holds the first active lock, or null when there is none or the customer is unsaved.
        /// </summary>
        public AccountLockRecordDto AccountLockPrimary //bind
        {
            get
            {
                return _accountLockPrimary;
            }
        }

        /// <summary>
        /// HasFlag tests one bit, so a lock that combines OrderEntry and Shipping makes both this
        /// and AccountLockHasShipping true; both are false with no primary lock.
        /// </summary>
        public bool AccountLockHasOrderEntry //bind
        {
            get { return AccountLockPrimary != null && AccountLockPrimary.LockType.HasFlag(AccountLockFlags.OrderEntry); }
        }

        public bool AccountLockHasShipping //bind
        {
            get { return AccountLockPrimary != null && AccountLockPrimary.LockType.HasFlag(AccountLockFlags.Shipping); }
        }

        /// <summary>
        /// True only when the primary lock has a non-null, non-empty affected list;
        /// AccountLockHasExcluded applies the same rule to the excluded list.
        /// </summary>
        public bool AccountLockHasAffected
        {
            get { return AccountLockPrimary?.AffectedAccounts != null && AccountLockPrimary.AffectedAccounts.Count > 0; }
        }

        public bool AccountLockHasExcluded
        {
            get { return AccountLockPrimary?.ExcludedAccounts != null && AccountLockPrimary.ExcludedAccounts.Count > 0; }
        }

        /// <summary>
        /// Passes AppliedAt through unchanged; it is null when there is no primary lock.
        /// </summary>
        public DateTime? AccountLockAppliedAtLocal //bind
        {
            get { return AccountLockPrimary?.AppliedAt; }
        }

        /// <summary>
        /// An unsaved customer has no Id, so it returns early and the previous values stay. A null
        /// service result or an empty lock list gives not locked and no primary lock.
        /// </summary>
        private async Task LoadAccountLockSummary()
        {
            if (!Model.Id.HasValue) return; //new customer

            var activeLocks = (await _accountLockService.GetCustomerAccountLock(Model.Id.Value))?.ActiveLocks;

            _isAccountLocked = activeLocks != null && activeLocks.Count > 0;
            // Only the first active lock is shown; any others count only toward IsAccountLocked.
            _accountLockPrimary = activeLocks?.FirstOrDefault();

            // None of these properties has a setter, so each derived value must be announced here
            // or bindings keep stale values.
            RaisePropertyChanged(() => IsAccountLocked);
            RaisePropertyChanged(() => AccountLockPrimary);
            RaisePropertyChanged(() => AccountLockHasOrderEntry);
            RaisePropertyChanged(() => AccountLockHasShipping);
            RaisePropertyChanged(() => AccountLockHasAffected);
            RaisePropertyChanged(() => AccountLockHasExcluded);
            RaisePropertyChanged(() => AccountLockAppliedAtLocal);



            // Lets both commands re-check whether they can run now that the lock state has
            // changed.
            RemoveAccountLockCommand.RaiseCanExecuteChanged();
            ViewAccountLockHistoryCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Does nothing for an unsaved customer, since the panel needs a customer id.
        /// </summary>
        private void OpenApplyAccountLockPanel()
        {
            if (!Model.Id.HasValue) return;

            AccountLockManagementPanel.Show(Model.Id.Value);
        }

        /// <summary>
        /// Same rule as the apply panel: an unsaved customer opens no history.
        /// </summary>
        private void OpenAccountLockHistory()
        {
            if (!Model.Id.HasValue) return;

            AccountLockHistoryPanel.Show(Model.Id.Value);
        }

        /// <summary>
        /// Stops unless the user answers Yes. A null service response ends the method before the
        /// broadcast and the reload.
        /// </summary>
        private async Task RemoveAccountLockAsync()
        {
            if (DependencyLocatorBase.Resolve<MessageDialog>().Show(
                Resources.Dictionary.CustomerAccountLock_Remove_Confirmation,
                MessageType.Warning,
                MessageBoxButton.YesNo) != MessageBoxResult.Yes)
            {
                return;
            }

            // Removes only the primary lock. Other active locks remain, and the reload below makes
            // the next one primary.
            var response = await _accountLockService.RemoveLock(new RemoveAccountLockRequest { AccountLockId = AccountLockPrimary.AccountLockId, CustomerId = Model.Id.Value });
            if (response == null)
                return;

            // The customer list refreshes its lock icons on this message.
            Messenger.Send(EventMessageTypes.AccountLockChanged, Model.Id.Value);
            // Reloads so the lock properties and commands reflect the locks that remain.
            await LoadAccountLockSummary();
        }

        #endregion AccountLock

        #region SalesRep

        public AsyncDelegateCommand<SearchFilterModel> SearchRepByNameCommand
        {
            get
            {
                return GetAsyncCommand(() => SearchRepByNameCommand, SearchRepByName);
            }
        }

        /// <summary>
        /// The name comes from the command parameter. The provider's callback receives the created
        /// rep; inactive reps are ignored.
        /// </summary>
        public DelegateCommand AddSalesRepresentativeCommand
        {
            get
            {
                return GetCommand(() => AddSalesRepresentativeCommand, (string name) =>
                {
                    _addSalesRepresentativeProvider.Add(name, model =>
                    {
                        if (!model.IsInactive)
                        {
                            // One DTO instance is shared by both lists and the selection, so the
                            // new rep shows as a main or alternate choice and becomes the main
                            // rep.
                            var srep = new SalesRepresentativeDto()
                            {
                                Id = model.Id,
                                Name = model.SalesRepInitial,
                            };

                            SalesRepresentatives.Add(srep);
                            AltSalesReps.Add(srep);
                            SelectedSalesRepresentative = srep;
                        }
                    });
                });
            }
        }
        #endregion


        #region CustomerType SearchMode

        public AsyncDelegateCommand<SearchFilterModel> SearchCustomerTypesByNameCommand
        {
            get
            {
                return GetAsyncCommand(() => SearchCustomerTypesByNameCommand, SearchCustomerTypesByName);
            }
        }

        public ObservableRangeCollection<CustomerTypeDto> CustomerTypes
        {
            get
            {
                return _customerTypes;
            }
            set
            {
                SetProperty(() => CustomerTypes, ref _customerTypes, value);
            }
        }

        /// <summary>
        /// Stored directly on Model; the setter raises the change notice even when the value is
        /// unchanged.
        /// </summary>
        public CustomerTypeDto SelectedCustomerType //bind
        {
            get
            {
                return Model.CustomerType;
            }
            set
            {
                Model.CustomerType = value;
                RaisePropertyChanged(() => SelectedCustomerType);
            }
        }

        #endregion CustomerType SearchMode

        #region SalesRepresentative
        public ObservableRangeCollection<SalesRepresentativeDto> SalesRepresentatives //bind
        {
            get
            {
                return _salesRepresentatives;
            }
            set
            {
                SetProperty(() => SalesRepresentatives, ref _salesRepresentatives, value);
            }
        }

        public List<SalesRepresentativeDto> AltSalesReps
        {
            get
            {
                return _altSalesReps;
            }
            set
            {
                SetProperty(() => AltSalesReps, ref _altSalesReps, value);
            }
        }

        /// <summary>
        /// Reads and writes Model.SalesRepresentative, so selecting a rep here changes the model at
        /// once.
        /// </summary>
        public SalesRepresentativeDto SelectedSalesRepresentative //bind
        {
            get
            {
                return Model.SalesRepresentative;
            }
            set
            {
                Model.SalesRepresentative = value;
                RaisePropertyChanged(() => SelectedSalesRepresentative);
            }
        }

        /// <summary>
        /// The attribute ties this list to the IsAltSalesRepValid validation action. The getter
        /// returns Model's own list, so edits to it change the model directly.
        /// </summary>
        [ActionRule(Action = "IsAltSalesRepValid", ErrorMessage = "Alt. Rep cannot be the same as Main Sales Rep.")]
        public List<SalesRepresentativeDto> SelectedAltSalesReps //bind
        {
            get
            {
                return Model.AltSalesReps;
            }
        }
        #endregion

        public ObservableRangeCollection<NameModel> CustomerGroups
        {
            get
            {
                return _customerGroups;
            }
            set
            {
                SetProperty(() => CustomerGroups, ref _customerGroups, value);
            }
        }
        /// <summary>
        /// Read-only view of Model.CustomerGroup; there is no setter on this property.
        /// </summary>
        public NameModel SelectedCustomerGroup //bind
        {
            get { return Model.CustomerGroup; }
        }



        #region ECommerce
        public ObservableRangeCollection<OMS.Models.Shared.Base.NameDto> EcommerceChannels
        {
            get
            {
                return _ecommerceChannels;
            }
            set
            {
                SetProperty(() => EcommerceChannels, ref _ecommerceChannels, value);
            }
        }

        /// <summary>
        /// Setting the id also notifies SelectedEcommerceChannel, because that property is derived
        /// from this id.
        /// </summary>
        public long? OrderingEcommerceChannelId
        {
            get { return Model.OrderingEcommerceChannelId; }
            set
            {
                Model.OrderingEcommerceChannelId = value;
                RaisePropertyChanged(() => OrderingEcommerceChannelId);
                RaisePropertyChanged(() => SelectedEcommerceChannel);
            }
        }

        /// <summary>
        /// Looks the channel up by id. Example: channels with ids 3 and 7 and a stored id of 7 give
        /// channel 7. A null or missing list, or an id not in it, gives null. Setting null clears
        /// the id.
        /// </summary>
        public NameDto SelectedEcommerceChannel
        {
            get { return EcommerceChannels?.FirstOrDefault(x => x.Id == Model.OrderingEcommerceChannelId); }
            set { OrderingEcommerceChannelId = value?.Id; }
        }

        #endregion ECommerce

        #region Label print settings

        /// <summary>
        /// Label settings are read-only views of Model; nothing here writes them.
        /// </summary>
        public bool UseLabelPrintSettings //bind
        {
            get { return Model.UseLabelPrintSettings; }
        }

        public bool PrintToOnLabel //bind
        {
            get { return Model.PrintToOnLabel; }
        }

        public bool PrintFromOnLabel //bind
        {
            get { return Model.PrintFromOnLabel; }
        }

        #endregion
        /// <summary>
        /// Shipping and invoice display flags are read-only views of Model, like the label settings
        /// above.
        /// </summary>
        public bool DoNotPrintExternalPackingSlip //bind
        {
            get { return Model.DoNotPrintExternalPackingSlip; }
        }

        public bool DoNotDisplayOnShippingSchedule //bind
        {
            get { return Model.DoNotDisplayOnShippingSchedule; }
        }

        public bool DoNotDisplayOnEcommerceShippingSchedule //bind
        {
            get { return Model.DoNotDisplayOnEcommerceShippingSchedule; }
        }

        public bool DoNotDisplayInReviewInvoices //bind
        {
            get { return Model.DoNotDisplayInReviewInvoices; }
        }

        /// <summary>
        /// Nullable like the model field, so an unset value reaches the binding as null rather than
        /// false.
        /// </summary>
        public bool? AutoApproveInvoiceAfterShip //bind
        {
            get { return Model.AutoApproveInvoiceAfterShip; }
        }
    }
}
