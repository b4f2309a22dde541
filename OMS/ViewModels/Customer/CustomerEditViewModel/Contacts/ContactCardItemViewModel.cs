/*
 * Holds one customer contact card for editing and display, exposing the underlying model's fields
 * as read-only properties that the view binds to. The group list is copied into an observable
 * collection at initialization, and each edit to that copy is written back to the model.
 * Lost-focus commands ask the customer manager whether the phone, mobile or e-mail is already in
 * use, keep the answer in a flag and refresh bindings. The card can also be searched by a term,
 * tested for emptiness, or turned into a ship-contact DTO.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Attributes;
using OMS.Core.Base;
using OMS.Domain.Models.Customer.ContactCards;
using OMS.Models.Shared.Base;
using OMS.Remote.Services.Customer;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Address;
using OMS.ViewModels.Core.Attributes;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Customer.Managers;

namespace OMS.ViewModels.Customer.CustomerEditViewModel.Contacts;

public class ContactCardItemViewModel : EditViewModel<CustomerContactCardModel>, ISelectableItemViewModel
{
    private ObservableCollection<CustomerContactCardGroupInfoModel> _groupInfos;
    private bool _selected;

    private readonly CustomerService _customerService;
    private readonly CustomerManager _customerManager;

    /// <summary>
    /// Held weakly so that a card kept in a list does not keep its parent editor alive; assigning
    /// null still creates a wrapper whose target is null.
    /// </summary>
    private WeakReferenceEx<IBaseViewModel> _parentViewModel;

    /// <summary>
    /// Tracks whether the current phone number is unique (no duplicates).
    /// </summary>
    private bool _isPhoneNumberUnique = true;

    /// <summary>
    /// Tracks whether the current mobile number is unique (no duplicates).
    /// </summary>
    private bool _isMobileNumberUnique = true;

    /// <summary>
    /// Tracks whether the current email is unique (no duplicates).
    /// </summary>
    private bool _isEmailUnique = true;

    public ContactCardItemViewModel(
        IValidationManager validationManager, 
        ViewParams viewParams, 
        NavigationManager navigationManager, 
        Messenger messenger, 
        CustomerService customerService,
        CustomerManager customerManager) : base(validationManager, viewParams, navigationManager, messenger)
    {
        _customerService = customerService;
        _customerManager = customerManager;
    }

    /// <summary>
    /// Commands are fetched through the base class's GetAsyncCommand, which is keyed by the
    /// property expression.
    /// </summary>
    public SimpleAsyncDelegateCommand CheckIfPhoneNumberIsUniqueCommand => GetAsyncCommand(() => CheckIfPhoneNumberIsUniqueCommand, CheckIfPhoneNumberIsUnique);

    public SimpleAsyncDelegateCommand OnLostFocusShipToMobileNumberCommand => GetAsyncCommand(() => OnLostFocusShipToMobileNumberCommand, CheckIfMobileNumberIsUnique);
    public SimpleAsyncDelegateCommand OnLostFocusEmailCommand => GetAsyncCommand(() => OnLostFocusEmailCommand, CheckIfEmailIsUnique);
    public IBaseViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<IBaseViewModel>(value);
    }

    public bool Selected { get => _selected; set => SetProperty(() => Selected, ref _selected, value); }

    /// <summary>
    /// Reads and writes go straight to Model, so Model must be assigned before this is used.
    /// </summary>
    public long? Id
    {
        get => Model.Id;
        set => Model.Id = value;
    }

    /// <summary>
    /// Passed to the uniqueness checks, presumably so the customer's own records are not reported
    /// as duplicates; it may be null for a customer not yet saved.
    /// </summary>
    public long? CustomerId { get; set; }

    public string ContactName => Model.ContactName;

    public string Title => Model.Title;

    public string Phone => Model.Phone;

    /// <summary>
    /// These flags raise a change notification once their lost-focus check has finished.
    /// </summary>
    public bool IsPhoneNumberUnique => _isPhoneNumberUnique;

    public string Mobile => Model.Mobile;

    public bool IsMobileNumberUnique => _isMobileNumberUnique;

    public bool IsEmailUnique => _isEmailUnique;

    public string Fax => Model.Fax;

    /// <summary>
    /// Gets the email address associated with the current model.
    /// </summary>
    [EmailRule(Order = 1)]
    [StringLengthRule(50, Order = 2)]
    public string Email => Model.Email;

    /// <summary>
    /// Same value as Email, but without the validation attributes, so views can bind to it without
    /// triggering the e-mail rules.
    /// </summary>
    public string NoValidatedEmail => Model.Email;

    public bool SaleOrder => Model.SaleOrder;

    public bool ShipOrder => Model.ShipOrder;

    public bool Invoice => Model.Invoice;

    public bool Statements => Model.Statements;

    public bool PaymentLinks => Model.PaymentLinks;

    public bool Payment => Model.Payment;

    public Guid? IdsForSave
    {
        get => Model.IdForSave;
        set => Model.IdForSave = value;
    }

    public ObservableCollection<CustomerContactCardGroupInfoModel> GroupInfos => _groupInfos;

    /// <summary>
    /// Joins group names with "; ", for example groups "Retail" and "VIP" give "Retail; VIP"; a
    /// missing or empty list gives an empty string.
    /// </summary>
    public string GroupsDisplay => GroupInfos?.Count > 0 ? string.Join("; ", GroupInfos.Select(x => x.Name)) : string.Empty;

    /// <summary>
    /// Convert an entry to a <see cref="ShipContactDto"/>
    /// </summary>
    /// <returns><see cref="ShipContactDto"/></returns>
    public ShipContactDto GetShipContact(long customerId) => new()
    {
        Id = Model.Id,
        ContactName = ContactName,
        Title = Title,
        Phone = Phone,
        Email = Email,
        Mobile = Mobile,
        CustomerId = customerId,
        SaleOrder = this.SaleOrder,
        ShipOrder = this.ShipOrder,
        Invoice = this.Invoice,
        PaymentLinks = this.PaymentLinks,
        ShareBetweenCustomers = Model.ShareBetweenCustomers
    };

    /// <summary>
    /// Returns whether all contact fields are empty
    /// </summary>
    /// <returns>True if all contact fields are null or empty</returns>
    public bool IsEmpty()
    {
        return string.IsNullOrEmpty(ContactName) && string.IsNullOrEmpty(Title) && string.IsNullOrEmpty(Phone) && string.IsNullOrEmpty(Mobile)
        && string.IsNullOrEmpty(Fax) && string.IsNullOrEmpty(Email);
    }

    /// <summary>
    /// An empty or null term matches every card; otherwise the term is searched for in name, phone
    /// and e-mail only, ignoring case, so "smi" matches "John Smith".
    /// </summary>
    public bool Match(string term)
    {
        if (string.IsNullOrEmpty(term))
            return true;
        
        var res = false;
        if (!string.IsNullOrEmpty(ContactName))
            res |= ContactName.Contains(term, StringComparison.InvariantCultureIgnoreCase);
        if (!string.IsNullOrEmpty(Phone))
            res |= Phone.Contains(term, StringComparison.InvariantCultureIgnoreCase);
        if (!string.IsNullOrEmpty(Email))
            res |= Email.Contains(term, StringComparison.InvariantCultureIgnoreCase);
        return res;
    }

    public override string ToString()
    {
        return ContactName;
    }

    protected override Task<bool> InitializeInternal()
    {
        // The base task is kept and returned after the group collection is built.
        var res = base.InitializeInternal();
        _groupInfos = Model.GroupInfos != null ? new ObservableCollection<CustomerContactCardGroupInfoModel>(Model.GroupInfos) : new ObservableCollection<CustomerContactCardGroupInfoModel>();
        // Added through CollectionChangedEventManager, a weak event, so the subscription alone
        // does not keep this view model alive; DestroyInternal removes it.
        CollectionChangedEventManager.AddHandler(GroupInfos, OnGroupInfosCollectionChanged);

        return res;
    }

    protected override void DestroyInternal()
    {
        base.DestroyInternal();

        CollectionChangedEventManager.RemoveHandler(GroupInfos, OnGroupInfosCollectionChanged);
    }

    private void OnGroupInfosCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
    {
        // Each change replaces the model's list with a fresh snapshot of the observable copy, so
        // the model always mirrors what the user sees.
        Model.GroupInfos = GroupInfos.ToList();
        // Refreshing the properties updates GroupsDisplay, which is derived from GroupInfos.
        RaisePropertiesChanged();
    }

    private async Task CheckIfPhoneNumberIsUnique()
    {
        // Phone and mobile are both checked with CheckPhoneNumberUnique against the current
        // CustomerId.
        _isPhoneNumberUnique = await _customerManager.CheckPhoneNumberUnique(Phone, CustomerId);
        RaisePropertiesChanged();
    }

    private async Task CheckIfMobileNumberIsUnique()
    {
        _isMobileNumberUnique = await _customerManager.CheckPhoneNumberUnique(Mobile, CustomerId);
        RaisePropertiesChanged();
    }

    private async Task CheckIfEmailIsUnique()
    {
        _isEmailUnique = await _customerManager.CheckEmailUnique(Email, CustomerId);
        RaisePropertiesChanged();
    }
}
