using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using OMS.Domain.Models.Customer.ContactCards;
using OMS.Shared.Common;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Customer.CustomerEditViewModel.Contacts.Models;

namespace OMS.ViewModels.Customer.CustomerEditViewModel.Contacts
{
    /// <summary>
    /// View model controlling contact card group info.
    /// </summary>
    /// <seealso cref="OMS.ViewModels.Core.Base.EditViewModel" />
    public class CustomerContactCardGroupInfoViewModel : EditViewModel
    {
        /// <summary>
        /// Set only through SetContactCard, so a change of card always raises SelectedContactCard.
        /// </summary>
        private ContactCardItemViewModel _selectedContactCard;
        private bool _isAdministrator;
        private List<ContactCardItemViewModel> _contactCards;
        /// <summary>
        /// Held weakly so this row does not keep its group alive; ParentViewModel reads null once
        /// the group has been collected.
        /// </summary>
        private WeakReferenceEx<CustomerContactGroupViewModel> _parentViewModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomerContactCardGroupInfoViewModel"/> class.
        /// </summary>
        /// <inheritdoc />
        public CustomerContactCardGroupInfoViewModel(IValidationManager validationManager, MireDex.Client.Utils.ViewParams viewParams, NavigationManager navigationManager, Messenger messenger)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        /// <summary>
        /// Gets the remove command.
        /// </summary>
        /// <value>
        /// The remove command.
        /// </value>
        public MireDex.Client.Commands.DelegateCommand RemoveCommand => GetCommand(() => RemoveCommand, Remove);

        /// <summary>
        /// Gets or sets the parent view model.
        /// </summary>
        /// <value>
        /// The parent view model.
        /// </value>
        public CustomerContactGroupViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<CustomerContactGroupViewModel>(value);
        }

        /// <summary>
        /// Gets or sets the identifier for save.
        /// </summary>
        /// <value>
        /// The identifier for save.
        /// </value>
        public Guid IdForSave { get; set; }

        /// <summary>
        /// Gets the contact cards.
        /// </summary>
        /// <value>
        /// The contact cards.
        /// </value>
        public List<ContactCardItemViewModel> ContactCards
        {
            get => _contactCards;
            set
            {
                _contactCards = value;
                RaisePropertyChanged(() => ContactCards);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is administrator.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is administrator; otherwise, <c>false</c>.
        /// </value>
        public bool IsAdministrator
        {
            get => _isAdministrator;
            set
            {
                _isAdministrator = value;
                RaisePropertyChanged(() => IsAdministrator);
            }
        }

        /// <summary>
        /// Gets the selected contact card.
        /// </summary>
        /// <value>
        /// The selected contact card.
        /// </value>
        public ContactCardItemViewModel SelectedContactCard => _selectedContactCard;

        /// <summary>
        /// Sets the selected contact card.
        /// </summary>
        /// <param name="card">The card.</param>
        public void SetContactCard(ContactCardItemViewModel card)
        {
            _selectedContactCard = card;
            RaisePropertyChanged(() => SelectedContactCard);
        }

        /// <summary>
        /// Removal is delegated to the parent group, which also drops this group's entry from the
        /// selected card's GroupInfos.
        /// </summary>
        private void Remove()
        {
            ParentViewModel.RemoveGroupItem(this);
        }

        /// <summary>
        /// Initializes the internal.
        /// </summary>
        /// <returns>
        /// Task with bool if data is set correctly
        /// </returns>
        protected override System.Threading.Tasks.Task<bool> InitializeInternal()
        {
            var res = base.InitializeInternal();
            // Requires ParentViewModel and its own ParentViewModel to be set before Initialize, or
            // this throws. Cards without a contact name are left out of the list.
            ContactCards = new List<ContactCardItemViewModel>(ParentViewModel.ParentViewModel.ContactCardModels.Where(ContactCardFilter));
            // Subscribed weakly through the event manager, so the customer's card list does not
            // keep this row alive if DestroyInternal is never reached.
            CollectionChangedEventManager.AddHandler(ParentViewModel.ParentViewModel.ContactCardModels,
                OnContactCardModelsCollectionChanged);
            return res;
        }

        /// <summary>
        /// Destroys the internal.
        /// </summary>
        protected override void DestroyInternal()
        {
            base.DestroyInternal();
            // Must run while the parent chain is still reachable; a collected parent makes this
            // throw after the base cleanup has already run.
            CollectionChangedEventManager.RemoveHandler(ParentViewModel.ParentViewModel.ContactCardModels,
                OnContactCardModelsCollectionChanged);
        }

        private void OnContactCardModelsCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            // Any change, including an edit that only reorders or replaces cards, rebuilds the
            // whole list rather than patching it, so bindings see a new list instance each time.
            ContactCards = new List<ContactCardItemViewModel>(ParentViewModel.ParentViewModel.ContactCardModels.Where(ContactCardFilter));
        }

        /// <summary>
        /// Empty or null names are hidden, so a newly added card stays out of the list until it is
        /// given a name.
        /// </summary>
        private bool ContactCardFilter(ContactCardItemViewModel card)
        {
            return !string.IsNullOrEmpty(card.ContactName);
        }
    }
}
