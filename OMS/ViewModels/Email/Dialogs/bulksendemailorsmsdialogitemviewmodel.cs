/*
 * Backs one row of a bulk email-or-SMS send dialog. It exposes the row's order data from its
 * model, loads the customer's contact cards for the active channel, lets the user add a new
 * contact card, and pages through email or SMS templates. The channel comes from the parent
 * dialog's IsSms flag, so the parent must be set before initialization or any member that reads
 * IsSms. InitializeInternal calls InitContactCards, which fills the available and selected contact
 * lists. AddNewCustomerContactCard then adds to or toggles those same lists, and the To strings
 * and IsContactsValid read the selected email list.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using OMS.Models.Shared.Dictionaries.EmailTemplate;
using OMS.Models.Shared.Filter;
using OMS.Remote.Services.Dictionaries;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Email.Dialogs.Models;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Utils.Helpers.Messenger;
using OMS.Navigation;
using OMS.Remote.Services.Customer;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Filter.Customer;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Filter;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Utils;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common;
using OMS.Domain.Models.Customer.ContactCards;
using OMS.Domain.Models;
using OMS.Models.Shared.Dictionaries;

namespace OMS.ViewModels.Email.Dialogs
{

    public class BulkSendEmailOrSmsDialogItemViewModel : EditViewModel<BulkSendEmailOrSmsDialogItemModel>
    {
        private ObservableRangeCollection<EmailTemplateDto> _emailTemplates;
        private readonly CustomerService _customerService;
        private readonly EmailTemplateService _emailTemplateService;
        private readonly NavigationExplorer _navigationExplorer;
        /// <summary>
        /// The parent dialog is held through a weak reference, so this row does not keep it alive;
        /// ParentViewModel returns null if it was never set or its target has been collected.
        /// </summary>
        private WeakReferenceEx<BulkSendEmailOrSmsDialogViewModel> _parentViewModel;
        private string _emailContactCardTo;
        private string _phoneContactCardTo;
        private ObservableCollection<IContactCardShortModel> _emailContacts;
        private ObservableCollection<IContactCardShortModel> _phoneContacts;
        private ObservableCollection<IContactCardShortModel> _selectedEmailContacts;
        private ObservableCollection<IContactCardShortModel> _selectedPhoneContacts;

        public BulkSendEmailOrSmsDialogItemViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            CustomerService customerService,
            EmailTemplateService emailTemplateService,
            NavigationExplorer navigationExplorer)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _customerService = customerService;
            _emailTemplateService = emailTemplateService;
            _navigationExplorer = navigationExplorer;
        }

        public SimpleAsyncDelegateCommand AddNewContactCardCommand => GetAsyncCommand(() => AddNewContactCardCommand, AddNewCustomerContactCard);

        /// <summary>
        /// The filter's Skip value decides whether the results replace EmailTemplates or extend it.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchEmailTemplatesByNameCommand => GetAsyncCommand(() => SearchEmailTemplatesByNameCommand, SearchEmailTemplatesByNameAsync);

        public string Name => Model.Name;

        public string OrderNumber => Model.OrderNumber;

        public BusinessObjectType OrderType => Model.OrderType;

        public BulkSendEmailOrSmsDialogViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<BulkSendEmailOrSmsDialogViewModel>(value);
        }

        public string Phone => Model.Phone;
        
        public string Email => Model.Email;

        [ActionRule(Action = nameof(IsContactsValid), ErrorMessageCode = nameof(Resources.Dictionary.v_invalidEmails), ValidateNullValue = true)]
        public string EmailContactCardTo => _emailContactCardTo ?? string.Join("; ", SelectedEmailContacts?.Select(x => x.Email) ?? Enumerable.Empty<string>());

        /// <summary>
        /// Built the same way as EmailContactCardTo but from phone numbers; it carries no
        /// validation rule.
        /// </summary>
        public string PhoneContactCardTo => _phoneContactCardTo ?? string.Join("; ", SelectedPhoneContacts?.Select(x => x.Phone) ?? Enumerable.Empty<string>());

        /// <summary>
        /// Reads the parent dialog directly, so ParentViewModel has to be set first.
        /// </summary>
        public bool IsSms => ParentViewModel.IsSms;

        /// <summary>
        /// Reads and writes the template held on the model, so the chosen template is stored with
        /// the row's data.
        /// </summary>
        public EmailTemplateDto SelectedTemplate { get => Model.Template; set => Model.Template = value; }

        public ObservableCollection<IContactCardShortModel> EmailContacts
        {
            get => _emailContacts;
            set => _emailContacts = value;
        }

        public ObservableCollection<IContactCardShortModel> PhoneContacts
        {
            get => _phoneContacts;
            set => _phoneContacts = value;
        }

        public ObservableCollection<IContactCardShortModel> SelectedEmailContacts
        {
            get => _selectedEmailContacts;
            set => _selectedEmailContacts = value;
        }

        public ObservableCollection<IContactCardShortModel> SelectedPhoneContacts
        {
            get => _selectedPhoneContacts;
            set => _selectedPhoneContacts = value;
        }

        public ObservableRangeCollection<EmailTemplateDto> EmailTemplates
        {
            get => _emailTemplates;
            set => _emailTemplates = value;
        }

        /// <summary>
        /// Base initialization runs before the contact lists are loaded; the result is true
        /// whenever both complete.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();
            await InitContactCards();

            return true;
        }

        public async Task InitContactCards()
        {
            // All four lists are first replaced with empty ones. This keeps them non-null when
            // there is no customer or no matching card, so AddNewCustomerContactCard can add to
            // them.
            EmailContacts = new ObservableCollection<IContactCardShortModel>();
            PhoneContacts = new ObservableCollection<IContactCardShortModel>();
            SelectedEmailContacts = new ObservableCollection<IContactCardShortModel>();
            SelectedPhoneContacts = new ObservableCollection<IContactCardShortModel>();
            if (Model?.CustomerId != null)
            {
                // Only the active channel's cards are fetched; the other channel's lists stay
                // empty.
                if (!IsSms)
                {
                    var contactsEmailList = await _customerService.SearchShortContactCards(
                        new CustomerContactCardFilter
                        {
                            CustomerId = Model.CustomerId,
                            Name = string.Empty,
                            SaleOrder = true,
                        });

                    // Cards without an email are dropped, and duplicates collapse to the first
                    // card for each exact email string. The first remaining card becomes the only
                    // selected one.
                    var contactEmailCollection = contactsEmailList
                                                   .Where(x => !string.IsNullOrWhiteSpace(x.Email))
                                                   .DistinctBy(x => x.Email)
                                                   .OfType<IContactCardShortModel>()
                                                   .ToList();
                    if (contactEmailCollection.Count > 0)
                    {
                        EmailContacts = new ObservableCollection<IContactCardShortModel>(contactEmailCollection);
                        SelectedEmailContacts = new ObservableCollection<IContactCardShortModel>
                        {
                            contactEmailCollection.FirstOrDefault()
                        };
                    }
                }
                else
                {
                    var contactsPhoneList = await _customerService.SearchShortContactCards(
                        new CustomerContactCardFilter
                        {
                            CustomerId = Model.CustomerId,
                            SaleOrder = true,
                            Name = string.Empty,
                            Phone = true,
                        });
                    // Same filtering as the email branch, keyed on the phone number instead.
                    var contactPhoneCollection = contactsPhoneList
                                                 .Where(x => !string.IsNullOrWhiteSpace(x.Phone))
                                                 .DistinctBy(x => x.Phone)
                                                 .OfType<IContactCardShortModel>()
                                                 .ToList();
                    // Each kept card's Email is overwritten with its phone number.
                    contactPhoneCollection.ForEach(x => x.Email = x.Phone);
                    if (contactPhoneCollection.Count > 0)
                    {
                        PhoneContacts = new ObservableCollection<IContactCardShortModel>(contactPhoneCollection);
                        // Preselects the kept card whose phone equals that of the first card
                        // flagged CheckedByDefault in the unfiltered result. For cards A(111) and
                        // B(222, flagged), B is selected. With no flagged card, the lookup phone
                        // is null, nothing matches, and the first kept card is chosen.
                        SelectedPhoneContacts = new ObservableCollection<IContactCardShortModel>
                        {
                            contactPhoneCollection.FirstOrDefault(x => x.Phone == contactsPhoneList.FirstOrDefault(y => y.CheckedByDefault)?.Phone) ?? contactPhoneCollection.FirstOrDefault()
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Opens the contact card dialog for a new card and, unless it is canceled, merges the
        /// result into the lists of the channel the card's data points to.
        /// </summary>
        private async Task AddNewCustomerContactCard()
        {
            // The id is set from ReferenceValueKind.CreateObject before the dialog opens; the
            // fields checked below are read after it returns.
            var newContactCard = new CustomerContactCardShortModel
            {
               ContactCardId = (long)ReferenceValueKind.CreateObject
            };

            var result = await _navigationExplorer.NavigateCustomerContactCardDialog(newContactCard, true, IsSms);
            if (!result.Canceled)
            {
                // A card left with no email, phone, fax or mobile is disposed, and nothing is
                // added.
                if (string.IsNullOrEmpty(newContactCard.Email) && string.IsNullOrEmpty(newContactCard.Phone) && string.IsNullOrEmpty(newContactCard.Fax) && string.IsNullOrEmpty(newContactCard.Mobile))
                {
                    newContactCard.Dispose();
                }
                else
                {
                    // A blank Field2 is given the value "13" before the card can be added.
                    if (string.IsNullOrWhiteSpace(newContactCard.Field2))
                    {
                        newContactCard.Field2 = "13";
                    }

                    // A card with an email goes to the email lists even in SMS mode; only a card
                    // without an email reaches the phone branch.
                    if (!string.IsNullOrWhiteSpace(newContactCard.Email))
                    {
                        // Matching ignores case and compares only emails. A new address adds the
                        // card to both the available and selected lists. An existing address
                        // instead toggles that existing card's selection by ContactCardId, and the
                        // new card is not added.
                        var contactEmail = EmailContacts.FirstOrDefault(x =>
                                x.Email?.Equals(newContactCard?.Email, StringComparison.OrdinalIgnoreCase) ?? false);
                        if (contactEmail == null)
                        {
                            EmailContacts.Add(newContactCard);
                            SelectedEmailContacts.Add(newContactCard);
                        }
                        else
                        {
                            if (SelectedEmailContacts.Any(y => y.ContactCardId == contactEmail.ContactCardId))
                            {
                                SelectedEmailContacts.Remove(SelectedEmailContacts.First(y => y.ContactCardId == contactEmail.ContactCardId));
                            }
                            else
                            {
                                SelectedEmailContacts.Add(contactEmail);
                            }
                        }
                    }
                    else
                    {
                        // The existing phone list is searched for the card's Phone, then its Fax,
                        // then its Mobile, taking the first hit in that order. For example, a card
                        // whose only value is a mobile number equal to an existing card's phone
                        // toggles that existing card.
                        var contactPhone = PhoneContacts.FirstOrDefault(x =>
                            x.Phone?.Equals(newContactCard?.Phone, StringComparison.OrdinalIgnoreCase) ?? false) ?? PhoneContacts.FirstOrDefault(x =>
                            x.Phone?.Equals(newContactCard?.Fax, StringComparison.OrdinalIgnoreCase) ?? false) ?? PhoneContacts.FirstOrDefault(x =>
                            x.Phone?.Equals(newContactCard?.Mobile, StringComparison.OrdinalIgnoreCase) ?? false);
                        if (contactPhone == null)
                        {
                            // With no match, the new card is added and selected, even when only
                            // its fax or mobile is set.
                            PhoneContacts.Add(newContactCard);
                            SelectedPhoneContacts.Add(newContactCard);
                        }
                        else
                        {
                            if (SelectedPhoneContacts.Any(y => y.ContactCardId == contactPhone.ContactCardId))
                            {
                                SelectedPhoneContacts.Remove(SelectedPhoneContacts.First(y => y.ContactCardId == contactPhone.ContactCardId));
                            }
                            else
                            {
                                SelectedPhoneContacts.Add(contactPhone);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rule behind the ActionRule on EmailContactCardTo; rows without a customer, and SMS
        /// sends, always pass.
        /// </summary>
        private bool IsContactsValid()
        {
            if (Model?.CustomerId == null || IsSms)
            {
                return true;
            }

            // With a customer in email mode, an empty To string fails, so at least one email
            // contact must be selected. This check comes before the pattern because the pattern
            // also matches an empty string.
            if (string.IsNullOrWhiteSpace(EmailContactCardTo))
            {
                return false;
            }

            var regex = new Regex("^(([a-zA-Z0-9_\\-+\\.]+)@((\\[[0-9]{1,3}" +
                                  "\\.[0-9]{1,3}\\.[0-9]{1,3}\\.)|(([a-zA-Z0-9\\-]+\\.)+))" +
                                  "([a-zA-Z]{2,6}|[0-9]{1,3})(\\]?)(\\s*(;|,)\\s*|\\s*$))*$");

            return regex.Match(EmailContactCardTo).Success;
        }

        /// <summary>
        /// Loads one page of templates of the channel's type for this row's order type. A Skip of 0
        /// starts a new search and replaces the list, raising the change notice that the plain
        /// setter does not raise; later pages are appended. Returns false when the page is empty.
        /// </summary>
        private async Task<bool> SearchEmailTemplatesByNameAsync(SearchFilterModel filter)
        {
            var type = EmailTemplateType.Email;
            if (IsSms)
            {
                type = EmailTemplateType.Sms;
            }
            var searchResult = await _emailTemplateService.Search(filter, OrderType, type: type);

            if (filter.Skip == 0)
            {
                EmailTemplates = new ObservableRangeCollection<EmailTemplateDto>(searchResult);
                RaisePropertyChanged(() => EmailTemplates);
            }
            else
            {
                EmailTemplates.AddRange(searchResult);
            }

            return searchResult.Any();
        }
    }
}
