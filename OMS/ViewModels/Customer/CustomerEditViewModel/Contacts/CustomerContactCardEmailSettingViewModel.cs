/*
 * Holds one email/text notification setting of a customer: a chosen contact card and whether to
 * send email, text or both. The list of cards comes from the parent customer edit view model,
 * which is held through a weak reference, and only cards with a name and either an email or a
 * mobile are offered. InitializeInternal builds the list, restores the stored pick and subscribes
 * through a weak event manager to the parent's card collection, so that every change rebuilds the
 * list. DestroyInternal unsubscribes. Changing the pick or either flag updates the model and asks
 * the parent to re-evaluate its commands.
 */
using System.Collections.Generic;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Customer.ContactCards;
using OMS.Shared.Common;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Utils.Helpers.Messenger;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.Customer.CustomerEditViewModel.Contacts
{
    public class CustomerContactCardEmailSettingViewModel : EditViewModel<CustomerContactCardEmailSettingModel>
    {
        private ContactCardItemViewModel _selectedCard;
        private List<ContactCardItemViewModel> _contactCards;
        /// <summary>
        /// ParentViewModel must be set before InitializeInternal, which reads the parent's
        /// ContactCardModels.
        /// </summary>
        private WeakReferenceEx<CustomerEditViewModel> _parentViewModel;

        public CustomerContactCardEmailSettingViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger) 
            : base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        public DelegateCommand RemoveCommand => GetCommand<DelegateCommand>(() => RemoveCommand, Remove);
        public List<ContactCardItemViewModel> ContactCards { get => _contactCards; set => SetProperty(() => ContactCards, ref _contactCards, value); }

        public CustomerEditViewModel ParentViewModel { get => _parentViewModel?.Target; set => _parentViewModel = new WeakReferenceEx<CustomerEditViewModel>(value); }

        /// <summary>
        /// As an address's contact card does, the pick is stored on the model by both ids; the customer's Save, whose
        /// rule reads the pick and the two flags below, re-checks.
        /// </summary>
        public ContactCardItemViewModel SelectedCard
        {
            get => _selectedCard;
            set
            {
                if (SetProperty(() => SelectedCard, ref _selectedCard, value))
                {
                    // Clearing the pick stores the default IdForSave and a null Id.
                    Model.CustomerContactCardIdForSave = value?.IdsForSave ?? default;
                    Model.CustomerContactCardId = value?.Id;
                    ParentViewModel?.RaiseCanExecuteChanged();
                }
            }
        }

        public bool CanChangeEmailAndText
        {
            // True only when the picked card has both a non-blank email and a non-blank mobile.
            get { return !string.IsNullOrWhiteSpace(SelectedCard?.Email) && !string.IsNullOrWhiteSpace(SelectedCard?.Mobile); }
        }

        public bool SendEmail { get => Model.SendEmail; set { SetProperty(() => SendEmail, () => Model.SendEmail, Model, value); ParentViewModel?.RaiseCanExecuteChanged(); } }

        public bool SendText { get => Model.SendText; set { SetProperty(() => SendText, () => Model.SendText, Model, value); ParentViewModel?.RaiseCanExecuteChanged(); } }


        public void RecreateContactCards()
        {
            ContactCards = new List<ContactCardItemViewModel>(ParentViewModel.ContactCardModels.Where(ContactCardFilter));

            if (SelectedCard != null)
            {
                // && binds tighter than ||, so the pick is dropped when an enabled channel has
                // lost its address. Example: SendEmail on and the card's email now blank clears
                // the card and both flags.
                if (SendEmail && string.IsNullOrWhiteSpace(SelectedCard.Email) || SendText && string.IsNullOrWhiteSpace(SelectedCard.Mobile))
                {
                    SelectedCard = null;
                    SendEmail = SendText = false;
                }
            }
            else
            {
                // Without a pick, both send flags are reset.
                SendEmail = SendText = false;
            }
        }

        protected override Task<bool> InitializeInternal()
        {
            // The base task is returned at the end rather than awaited, so the steps below run
            // right after the base call starts.
            var result = base.InitializeInternal();

            ContactCards = new List<ContactCardItemViewModel>(ParentViewModel.ContactCardModels.Where(ContactCardFilter));

            if (Model.CustomerContactCardId != null)
            {
                // The stored pick is looked up among all of the parent's cards, not only the
                // filtered ones; First throws if no card has that Id.
                SelectedCard = ParentViewModel.ContactCardModels.First(x => x.Id == Model.CustomerContactCardId);
            }

            // CollectionChangedEventManager holds this handler weakly, and DestroyInternal removes
            // it again.
            CollectionChangedEventManager.AddHandler(ParentViewModel.ContactCardModels, OnContactCardModelsCollectionChanged);

            return result;
        }

        protected override void DestroyInternal()
        {
            base.DestroyInternal();

            CollectionChangedEventManager.RemoveHandler(ParentViewModel.ContactCardModels, OnContactCardModelsCollectionChanged);
        }

        private void OnContactCardModelsCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            RecreateContactCards();
        }

        private bool ContactCardFilter(ContactCardItemViewModel card)
        {
            return !string.IsNullOrWhiteSpace(card.ContactName) && (!string.IsNullOrWhiteSpace(card.Email) || !string.IsNullOrWhiteSpace(card.Mobile));
        }

        private void Remove()
        {
            // The parent removes this setting; this view model does not change its own state here.
            ParentViewModel.DeleteContactEmailSetting(this);
        }
    }
}
