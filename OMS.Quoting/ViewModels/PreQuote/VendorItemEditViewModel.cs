/*
 * Edits one vendor row of a quote item, wrapping a LinkedVendorItemModel. Existing rows are filled
 * by Map. A new row (IsNew) lets the user search vendors by name. Picking a vendor writes it into
 * the model, reloads the linked vendor-item data for the parent item, and loads the vendor's email
 * addresses. Changes to selection and emails are pushed up to the QuoteItemViewModel and its
 * pre-quote parent. The validation rule on SelectedVendorEmails requires at least one email only
 * for a new row that has a vendor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Vendor.ContactCard;
using OMS.Domain.Models.VendorItems;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Vendor;
using OMS.Remote.Services;
using OMS.Shared.Common.Enums.Vendor;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.View.Core.Extensions;

namespace OMS.Quoting.ViewModels.PreQuote
{
    public class VendorItemEditViewModel : EditViewModel<LinkedVendorItemModel>, ISelectableItemViewModel
    {
        /// <summary>
        /// Length, in days, of the window used by IsCostUpdatedLastWeek.
        /// </summary>
        private const int Week = 7;

        private readonly VendorService _vendorService;
        private readonly VendorItemsService _vendorItemsService;
        private readonly INavigationExplorer _navigationExplorer;

        private ObservableRangeCollection<VendorListDto> _vendors;
        private ObservableCollection<string> _vendorEmails;
        private ObservableCollection<string> _selectedVendorEmails;

        private bool _selected;
        private VendorListDto _selectedVendor;

        public VendorItemEditViewModel(IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            VendorService vendorService,
            INavigationExplorer navigationExplorer,
            VendorItemsService vendorItemsService) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _vendorService = vendorService;
            _navigationExplorer = navigationExplorer;
            _vendorItemsService = vendorItemsService;
        }
        public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand => GetAsyncCommand(() => SearchVendorsByNameCommand, SearchVendorsByName);

        public DelegateCommand AddNewContactCommand => GetCommand(() => AddNewContactCommand, AddNewContact);

        public QuoteItemViewModel ParentViewModel { get; set; }

        public bool Selected
        {
            get => _selected;
            set
            {
                // Parents are notified only when the value actually changes.
                if (SetProperty(() => Selected, ref _selected, value))
                {
                    ParentViewModel.RaisePropertiesChanged();
                    ParentViewModel.ParentViewModel.RaiseCanExecuteChanged();
                    ParentViewModel.ParentViewModel.UpdateVendors();
                }
            }
        }

        public int SortPriority
        {
            get
            {
                // Maps each group to a rank from 1 to 4, for example LowestCost gives 3. Any other
                // group value throws.
                return GroupType switch
                {
                    VendorItemGroupType.PreferredVendor => 1,
                    VendorItemGroupType.MostRecentCost => 2,
                    VendorItemGroupType.LowestCost => 3,
                    VendorItemGroupType.All => 4,
                    _ => throw new ArgumentOutOfRangeException(nameof(GroupType)),
                };
            }
        }

        public VendorItemGroupType GroupType => Model.GroupType;

        public long VendorId => Model.VendorId;

        public string VendorName => Model.VendorName;

        public decimal ListCost => Model.ListCost;

        public decimal? LastCost => Model.LastCost;

        public long ItemId => Model.ItemId;

        public bool IsCostUpdatedLastWeek
        {
            get
            {
                // True when the cost update date is later than UtcNow minus 7 days. An update 3
                // days ago gives true, one 8 days ago gives false, and no date gives false.
                if (Model.ItemVendorCostUpdateDate.HasValue)
                {
                    return Model.ItemVendorCostUpdateDate > DateTime.UtcNow.AddDays(-Week);
                }
                return false;
            }
        }

        public DateTime? ItemVendorCostUpdateDate => Model.ItemVendorCostUpdateDate;

        public string ItemVendorCostUpdateDateUpdateDateDays => DateFromToHelper.DateTimeToDaysAgo(Model.ItemVendorCostUpdateDate, "Updated");

        public VendorListDto SelectedVendor
        {
            get => _selectedVendor;
            set
            {
                // VendorName and VendorId are written to the model first, so LoadVendorItemInfo
                // queries with the new id. A null vendor stores VendorId 0. Both loads are async
                // void, so the setter returns and calls UpdateVendors before their results arrive.
                if (SetProperty(() => SelectedVendor, ref _selectedVendor, value))
                {
                    Model.VendorName = value?.Name;
                    Model.VendorId = value?.Id ?? default;
                    LoadVendorItemInfo();
                    LoadVendorEmails();
                    ParentViewModel.ParentViewModel.UpdateVendors();
                }
            }
        }

        public ObservableRangeCollection<VendorListDto> Vendors
        {
            get => _vendors;
            set => SetProperty(() => Vendors, ref _vendors, value);
        }

        public ObservableCollection<string> VendorEmails
        {
            get => _vendorEmails;
            set => SetProperty(() => VendorEmails, ref _vendorEmails, value);
        }

        [ActionRule(Order = 1, Action = nameof(ValidateVendorEmails), ErrorMessageCode = "v_RequiredMessage")]
        public ObservableCollection<string> SelectedVendorEmails
        {
            get => _selectedVendorEmails;
            set
            {
                if (SetProperty(() => SelectedVendorEmails, ref _selectedVendorEmails, value))
                {
                    ParentViewModel.RaiseCanExecuteChanged();
                    ParentViewModel.RaisePropertiesChanged();
                    ParentViewModel.ParentViewModel.RaiseCanExecuteChanged();
                    ParentViewModel.ParentViewModel.UpdateVendors();
                }
            }
        }

        public bool IsNew { get; set; }

        public void Map(LinkedVendorItemModel model)
        {
            // Writes the backing fields directly instead of the property setters, so mapping
            // neither reloads vendor data nor notifies parents. This is what lets
            // LoadVendorItemInfo call Map without looping back into itself.
            _selectedVendor = new VendorListDto
            {
                Id = model.VendorId,
                Name = model.VendorName,
            };

            InitModel(model);

            // A row whose cost was updated within the last week starts unselected; any other row
            // starts selected.
            _selected = !IsCostUpdatedLastWeek;
        }

        protected override Task<bool> InitializeInternal()
        {
            InitModel();

            // Fresh empty lists for each row; assigning SelectedVendorEmails here goes through its
            // setter and notifies both parents.
            VendorEmails = new ObservableCollection<string>();
            SelectedVendorEmails = new ObservableCollection<string>();

            return Task.FromResult(true);
        }

        private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
        {
            var response = await _vendorService.SearchVendors(VendorBaseFilter.FromNameFilter(filter.GetNameFilter()));

            // Vendors already listed as rows of the parent item are left out of the search
            // results.
            var existVendorIds = ParentViewModel.Vendors.Select(c => c.VendorId).ToArray();

            var source = response.Where(c => !existVendorIds.Contains(c.Id.Value));

            // Skip 0 means a new search, which replaces the list; a later page, for example Skip
            // 20, is appended.
            if (filter.Skip == 0)
            {
                Vendors = new ObservableRangeCollection<VendorListDto>(source);
            }
            else
            {
                Vendors.AddRange(source);
            }

            // Reports whether the service returned anything, even if every result was filtered out
            // as already present.
            return response.Any();
        }

        private async void LoadVendorEmails()
        {
            // The loaded addresses are appended to both lists, so every address starts selected;
            // neither list is cleared first.
            var result = await _vendorService.GetVendorEmailAddresses(SelectedVendor.Id.Value);

            VendorEmails.AddRange(result);
            SelectedVendorEmails.AddRange(result);
        }

        private void AddNewContact()
        {
            // The vendor id is handed to the contact-card dialog through ViewParams under
            // "InputParameter".
            ViewParams["InputParameter"] = new VendorCreateContactCardModel { VendorId = SelectedVendor.Id.Value };

            var dialogResult = _navigationExplorer.ShowVendorContactCardEditDialog();

            // Skips the update when the dialog returns no result or no contact card.
            if (dialogResult.GetOutputResult<VendorContactCardEditResult>()?.ContactCard is var newItem && newItem != null)
            {
                if (!VendorEmails.Any(x => x.Equals(newItem.Email, StringComparison.OrdinalIgnoreCase)))
                {
                    VendorEmails.Add(newItem.Email);
                }

                if (!SelectedVendorEmails.Any(x => x.Equals(newItem.Email, StringComparison.OrdinalIgnoreCase)))
                {
                    SelectedVendorEmails.Add(newItem.Email);
                }
            }
        }

        private async void LoadVendorItemInfo()
        {
            Wait();

            // Fetches the linked vendor-item data for the new VendorId and the parent's ItemId.
            // Map then replaces the model and resets Selected from the cost update date.
            var vendorItemModel = await _vendorItemsService.GetLinkedVendorItemAsync(VendorId, ParentViewModel.ItemId);

            Map(vendorItemModel);

            Wait(false);
        }

        /// <summary>
        /// Passes unless this is a new row with a vendor chosen; such a row needs at least one
        /// selected email.
        /// </summary>
        private bool ValidateVendorEmails()
        {
            var result = true;

            if (SelectedVendor != null && IsNew)
            {
                result = SelectedVendorEmails.Any();
            }

            return result;
        }
    }
}
