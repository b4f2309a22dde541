/*
 * Backs one vendor row in a request-for-quote list. The row wraps a
 * RequestForQuotePreferredVendorModel and lets the user pick a vendor, searched by name through
 * VendorService. It also lets the user choose which of that vendor's e-mail addresses receive the
 * request. Choosing a vendor writes its Id to the model, reloads the vendor's addresses
 * asynchronously and maps them into VendorContacts and a default recipient selection. Changes to
 * selection, vendor or message call back into ParentViewModel, which refreshes command state and
 * its selected-vendor count, so ParentViewModel must be set before those setters run. Validation
 * requires at least one recipient on a selected row and forbids two rows from sharing a vendor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Vendor.ContactCard;
using OMS.Domain.Models.VendorItems;
using OMS.Models.Shared.Vendor;
using OMS.Remote.Services;
using OMS.Shared.Common.Enums.Item;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Collections.ObjectModel;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Shared.Common.Enums.Vendor;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using System.Threading.Tasks;
using System.Linq;

namespace OMS.Quoting.ViewModels.RequestForQuote
{
    public partial class RequestForQuoteListItemViewModel : EditViewModel<RequestForQuotePreferredVendorModel>, IBaseListItemModel, ISelectableItemViewModel
    {
        private readonly INavigationExplorer        _navigationExplorer;
        private readonly ViewParams                 _viewParams;
        private readonly VendorService              _vendorService;
        private ObservableCollection<string>        _vendorContacts;
        private ObservableCollection<string>        _selectedVendorContacts;
        private ObservableRangeCollection<VendorListDto> _vendors;
        private VendorListDto                     _selectedVendor;
        private bool                                _selected;
        private string  _message;
        /// <summary>
        /// Each contact load increments this number and remembers its own copy; a load whose copy
        /// no longer matches is stale and drops its results, so an older vendor's addresses never
        /// overwrite a newer selection.
        /// </summary>
        private int     _contactsLoadVersion;

        public RequestForQuoteListItemViewModel(IValidationManager validationManager,
                                                ViewParams viewParams,
                                                Messenger messenger,
                                                NavigationManager navigationManager,
                                                INavigationExplorer navigationExplorer,
                                                VendorService vendorService)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _navigationExplorer = navigationExplorer;
            _viewParams         = viewParams;
            _vendorService = vendorService;
        }

        #region Commands

        public SimpleAsyncDelegateCommand AddNewContactCommand => GetAsyncCommand(() => AddNewContactCommand, AddNewContact);

        public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand => GetAsyncCommand(() => SearchVendorsByNameCommand, SearchVendorsByName);

        #endregion

        #region Public properties

        public bool Selected
        {
            get => _selected;
            set
            {
                // SetProperty reports whether the value changed, so assigning the same value again
                // skips revalidation and the parent callbacks.
                if(!SetProperty(() => Selected, ref _selected, value))
                {
                    return;
                }

                // An unselected row always passes ValidateVendorContacts, so recipient validation
                // is rerun whenever selection flips.
                Validate(() => SelectedVendorContacts);
                ParentViewModel.RaiseCanExecuteChanged();
                ParentViewModel.UpdateSelectedVendorsCount();
            }
        }

        public long? Id
        {
            get => Model.Id;
            set => SetProperty(() => Id, () => Model.Id, Model, value);
        }

        /// <summary>
        /// Sort key by group: Item gives 1, CatalogItem 2, Nonstock 3 and Unknown 4. Any other
        /// group value throws NotImplementedException, so a new group member needs a case here.
        /// </summary>
        public int SortPriority
        {
            get
            {
                switch (GroupType)
                {
                    case VendorItemGroupType.Item:
                        return 1;
                    case VendorItemGroupType.CatalogItem:
                        return 2;
                    case VendorItemGroupType.Nonstock:
                        return 3;
                    case VendorItemGroupType.Unknown:
                        return 4;
                    default:
                        throw new NotImplementedException();
                }
            }
        }

        public VendorItemGroupType GroupType => Model.GroupType;

        public long? VendorId
        {
            get => Model.VendorId;
            set => SetProperty(() => VendorId, () => Model.VendorId, Model, value);
        }

        public string VendorName => Model.VendorName;

        public RequestForQuoteEditViewModel ParentViewModel { get; set; }

        public ObservableCollection<string> VendorContacts
        {
            get => _vendorContacts;
            set => SetProperty(() => VendorContacts, ref _vendorContacts, value);
        }

        public DateTime? CostUpdateDate => Model.CostUpdateDate;
        
        public string CostUpdateDateDays => DateFromToHelper.DateTimeToDaysAgo(Model.CostUpdateDate, "Updated");

        /// <summary>
        /// True when the cost date is later than seven days before UtcNow; a null date makes the
        /// lifted comparison false. Example: a date three days ago is later than now minus seven
        /// days, so the result is true.
        /// </summary>
        public bool IsCostUpdatedLastWeek => CostUpdateDate > DateTime.UtcNow.AddDays(-7);

        public string Message
        {
            get => _message;
            set
            {
                // Editing the message of an unselected row selects it, and the Selected setter
                // then revalidates and notifies the parent. An unchanged message leaves selection
                // alone.
                if (SetProperty(() => Message, ref _message, value) &&
                    !Selected)
                {
                    Selected = true;
                }
            }
        }

        /// <summary>
        /// The required check runs first, then ValidateVendorContacts.
        /// </summary>
        [RequiredRule(Order = 0)]
        [ActionRule(Order              = 1,
                    Action             = nameof(ValidateVendorContacts),
                    ErrorMessageCode   = "v_RequiredMessage",
                    ValidateNullValue = true)]
        public ObservableCollection<string> SelectedVendorContacts
        {
            get => _selectedVendorContacts;
            set => SetProperty(() => SelectedVendorContacts, ref _selectedVendorContacts, value);
        }

        public ObservableRangeCollection<VendorListDto> Vendors
        {
            get => _vendors;
            set => SetProperty(() => Vendors, ref _vendors, value);
        }

        /// <summary>
        /// Flags a vendor that another row of the parent list already uses; see
        /// ValidateSelectedVendor.
        /// </summary>
        [ActionRule(
            Order                 = 0,
            Action                = nameof(ValidateSelectedVendor),
            ErrorMessageCode      = "v_vendorIsAlreadyUsed")]
        public VendorListDto SelectedVendor
        {
            get => _selectedVendor;
            set
            {
                // The previous Id is captured before SetProperty replaces the field, so the check
                // below compares Ids rather than objects.
                var oldId = _selectedVendor?.Id;
                if (SetProperty(() => SelectedVendor, ref _selectedVendor, value))
                {
                    VendorId = value?.Id;

                    // Contacts reload when the Id changes or the vendor is cleared; a new object
                    // carrying the same Id keeps the current contacts and recipient choice.
                    if (oldId != value?.Id || value == null)
                    {
                        // Not awaited, so contacts arrive after the setter has returned.
                        LoadVendorContactCards();
                    }

                    ParentViewModel.RaiseCanExecuteChanged();
                    ParentViewModel.UpdateSelectedVendorsCount();
                }
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// First maps any addresses already on the model into the lists. Then, for an Unknown-group
        /// row that has no vendor list yet, it loads the first page of 50 vendors so the picker has
        /// options.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();

            MapVendorContacts();

            if (GroupType == VendorItemGroupType.Unknown && Vendors == null)
            {
                await SearchVendorsByName(new SearchFilterModel {Take = 50});
            }
        }

        #endregion

        #region Supporting methods

        /// <summary>
        /// Passes for unselected rows and for rows without a vendor; otherwise it needs at least
        /// one recipient. It also refreshes the parent's command state as a side effect of being
        /// validated.
        /// </summary>
        private bool ValidateVendorContacts()
        {
            if (Selected == false ||
                VendorId == null)
            {
                return true;
            }

            ParentViewModel.RaiseCanExecuteChanged();
            return SelectedVendorContacts.Any();
        }

        private bool ValidateSelectedVendor()
        {
            // Passes when there is no parent or no vendor; otherwise it fails if another row in
            // ParentViewModel.Items has the same VendorId. Example: rows A and B both set to
            // vendor 12 each fail. The reference check x != this keeps a row from matching itself.
            return ParentViewModel == null ||
                   SelectedVendor == null ||
                   ParentViewModel.Items
                                  .Where(x => x.VendorId != null)             // Been selected
                                  .Any(x => x.VendorId == SelectedVendor.Id && // Same vendor
                                            x != this) == false;               // Not the current item
        }
        
        /// <summary>
        /// A Skip of 0 starts a new search and replaces Vendors; a nonzero Skip is a further page
        /// appended to the existing list, which must already exist. Returns true only when this
        /// page had vendors.
        /// </summary>
        private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
        {
            IList<VendorListDto> vendors = await _vendorService.SearchVendors(VendorBaseFilter.FromNameFilter(filter.GetNameFilter()));

            if (filter.Skip == 0)
            {
                Vendors = new ObservableRangeCollection<VendorListDto>(vendors);
            }
            else
            {
                Vendors.AddRange(vendors);
            }

            return vendors.Any();
        }

        /// <summary>
        /// async void, so callers do not wait: contacts are filled in after the setter returns, and
        /// exceptions are not returned to the caller.
        /// </summary>
        /// <summary>
        /// Opens the new-contact dialog for the selected vendor and adds the new contact's e-mail to
        /// the contacts and the selected recipients, each once, ignoring case.
        /// </summary>
        private Task AddNewContact()
        {
            // Stores the vendor under InputParameter in ViewParams before the dialog is shown;
            // VendorId must have a value here.
            ViewParams["InputParameter"] = new VendorCreateContactCardModel { VendorId = VendorId.Value };

            var dialogResult = _navigationExplorer.ShowVendorContactCardEditDialog();

            // When the dialog result carries no contact card, neither list changes.
            if (dialogResult.GetOutputResult<VendorContactCardEditResult>()?.ContactCard is var newItem && newItem != null)
            {
                // Comparison ignores case, so an address that differs only in letter case counts
                // as already present and is not added twice.
                if (!VendorContacts.Any(x => x.Equals(newItem.Email, StringComparison.OrdinalIgnoreCase)))
                {
                    VendorContacts.Add(newItem.Email);
                }

                if (!SelectedVendorContacts.Any(x => x.Equals(newItem.Email, StringComparison.OrdinalIgnoreCase)))
                {
                    SelectedVendorContacts.Add(newItem.Email);
                }
            }

            return Task.CompletedTask;
        }

        private async void LoadVendorContactCards()
        {
            // The version is taken before any await, which marks this call as the newest. A later
            // call bumps the version, and this call then discards its results and leaves the busy
            // state alone.
            int loadVersion = ++_contactsLoadVersion;
            // Clearing the vendor empties both lists straight away, without a service call.
            if (SelectedVendor == null || SelectedVendor.Id == null)
            {
                VendorContacts         = new ObservableCollection<string>(); ;
                SelectedVendorContacts = new ObservableCollection<string>();
                return;
            }

            var vendorId = SelectedVendor.Id.Value;
            // Turns on the busy state. The finally block turns it off only for the newest load or
            // when no vendor is selected, so an older load finishing first does not end a newer
            // load's busy state.
            Wait(true);

            try
            {
                string[] vendorEmails = await _vendorService.GetVendorEmailAddresses(vendorId);

                string[] vendorContactsRateQoutes = await _vendorService.GetVendorRateQuotingEmailAddresses(vendorId);
                // Checked after both awaits, so a stale load leaves the model and lists untouched.
                if (loadVersion != _contactsLoadVersion)
                {
                    return;
                }

                // Duplicate addresses are removed before mapping.
                Model.VendorEmails = vendorEmails.Distinct().ToList();
                Model.VendorRateEmails = vendorContactsRateQoutes.Distinct().ToList();

                MapVendorContacts();
            }
            catch (Exception)
            {
                // A failed load leaves no contacts rather than the previous vendor's.
                if (loadVersion == _contactsLoadVersion)
                {
                    VendorContacts         = new ObservableCollection<string>();
                    SelectedVendorContacts = new ObservableCollection<string>();
                }
            }
            finally
            {
                if (loadVersion == _contactsLoadVersion || SelectedVendor?.Id == null)
                {
                    Wait(false);
                }
            }
        }

        /// <summary>
        /// Rebuilds both lists from the model. VendorContacts gets every VendorEmails entry, or
        /// stays empty when that is null. Recipients default to VendorRateEmails when any exist,
        /// else to the first vendor address, else nothing. Example: emails [a, b] with no rate
        /// emails select [a]; rate emails [c] select [c] whether or not c is in VendorContacts.
        /// </summary>
        private void MapVendorContacts()
        {
            var vendorEmails = Model.VendorEmails == null ? new ObservableCollection<string>() : new ObservableCollection<string>(Model.VendorEmails);
            var vendorContacts = new ObservableCollection<string>();
            ObservableCollection<string> selectedVendorContacts = new ObservableCollection<string>();
            SelectedVendorContacts = new ObservableCollection<string>();

            foreach (var email in vendorEmails)
            {
                vendorContacts.Add(email);
            }

            VendorContacts = vendorContacts;

            if (Model.VendorRateEmails?.Count > 0)
            {
                foreach (var email in Model.VendorRateEmails)
                {
                    selectedVendorContacts.Add(email);
                }
            }
            else if (VendorContacts.Any())
            {
                string firstItem = VendorContacts.First();
                selectedVendorContacts = new ObservableCollection<string> { firstItem };
            }
            
            SelectedVendorContacts = selectedVendorContacts;
            // Revalidates because the recipient list was replaced without user input.
            Validate(() => SelectedVendorContacts);
        }

        #endregion
    }
}
