/*
 * Drives the contact-card picker of a customer editor, which holds either a selected existing card
 * or a new blank card being filled in. The new card is resolved from the dependency locator with
 * sale-order, ship-order and invoice set on and a fresh save id, and Reset replaces it with
 * another such card. The parent editor, held weakly, supplies the share-between-customers setting
 * and receives requests to add a card by name. Callers use HasNewContactCard and GetNewContactCard
 * to collect what was typed.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Customer.ContactCards;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Customer.CustomerEditViewModel.Contacts.Models;
using OMS.Shared.Common;
using OMS.Shared.Common.Weak;
using OMS.Utils.Helpers.Messenger;
using System;
using System.Threading.Tasks;
using OMS.Core.Base;

namespace OMS.ViewModels.Customer.CustomerEditViewModel.Contacts;

public partial class ContactCardSelectionViewModel : EditViewModel
{
    private ContactCardItemViewModel _selectedContactCard;
    private ContactCardItemViewModel _newContactCard;

    private WeakReferenceEx<IContactCardEditViewModel> _parentViewModel;

    public ContactCardSelectionViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
    {
        // Created in the constructor rather than in InitializeInternal, so ParentViewModel can set
        // its sharing flag before initialization runs.
        _newContactCard = DependencyLocatorBase.Resolve<ContactCardItemViewModel>();
        _newContactCard.Model = new CustomerContactCardModel
        {
            SaleOrder = true,
            ShipOrder = true,
            Invoice = true,
            IdForSave = Guid.NewGuid()
        };
    }

    public FastSmartWeakEvent<EventHandler<CustomerContactCardModelEventArg>> Changed { get; } = new FastSmartWeakEvent<EventHandler<CustomerContactCardModelEventArg>>();
    public AsyncDelegateCommand<string> AddNewContactCardCommand => GetAsyncCommand(() => AddNewContactCardCommand, AddNewContactCard);

    public IContactCardEditViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set
        {
            _parentViewModel = new WeakReferenceEx<IContactCardEditViewModel>(value);
            if (value != null)
            {
                // Sharing follows the parent setting only when the parent is set; a later Reset
                // carries it over to the new card.
                _newContactCard.Model.ShareBetweenCustomers = value.ShareContactCardsBetweenCustomers;
            }
        }
    }
    
    public long? CustomerId { get; set; }

    /// <summary>
    /// A selected card takes priority, and the new card is used whenever nothing is selected.
    /// </summary>
    public ContactCardItemViewModel CurrentContactCard => _selectedContactCard ?? _newContactCard;

    public bool HasNewContactCard()
    {
        // True only when no card is selected and at least one of title, phone, mobile or e-mail
        // has been filled in; name and fax are not considered.
        return _selectedContactCard is null && !IsEmptyContactCard();
    }

    public bool HasValidationError()
    {
        return CurrentContactCard.HasErrors;
    }

    public ContactCardItemViewModel GetNewContactCard()
    {
        // Name is taken from the first non-empty of title, phone, mobile, e-mail.
        _newContactCard.Model.ContactName = !string.IsNullOrEmpty(_newContactCard.Title) ? _newContactCard.Title : !string.IsNullOrEmpty(_newContactCard.Phone) ? _newContactCard.Phone : !string.IsNullOrEmpty(_newContactCard.Mobile) ? _newContactCard.Mobile : _newContactCard.Email;
        return _newContactCard;
    }

    public void Reset()
    {
        _newContactCard = DependencyLocatorBase.Resolve<ContactCardItemViewModel>();
        _newContactCard.Model = new CustomerContactCardModel
        {
            SaleOrder = true,
            ShipOrder = true,
            Invoice = true,
            IdForSave = Guid.NewGuid(),
            ShareBetweenCustomers = ParentViewModel?.ShareContactCardsBetweenCustomers ?? false
        };
        // Bindings on CurrentContactCard must be told of the change, because the property is
        // computed and the card object has been swapped.
        RaisePropertyChanged(() => CurrentContactCard);
    }

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();
        // Initializes the card created in the constructor, which sets up its group collection.
        await _newContactCard.Initialize();
        return true;
    }

    /// <summary>
    /// The typed name is handed to the parent editor, which adds the card; with no parent nothing
    /// is added.
    /// </summary>
    private Task<bool> AddNewContactCard(string name)
    {
        return ParentViewModel?.AddNewContactCard(name) ?? Task.FromResult(false);
    }

    private bool IsEmptyContactCard()
    {
        return string.IsNullOrEmpty(CurrentContactCard.Title) && string.IsNullOrEmpty(CurrentContactCard.Phone) && string.IsNullOrEmpty(CurrentContactCard.Mobile) && string.IsNullOrEmpty(CurrentContactCard.Email);
    }
}
