/*
 * Runs the contact-cards part of a vendor edit screen. It loads the vendor's contact cards,
 * contact groups and contact email settings, and it adds, edits, deletes and group-assigns cards.
 * It also searches email templates by name. ParentViewModel must be set before initialization,
 * because every load step reads the vendor Id and edit view model through it. InitializeInternal
 * builds the cards first, then the groups, then the email settings. The new-card and edit-card
 * dialogs take their input through ViewParams["InputParameter"] and return a
 * VendorContactCardEditResult. Cards are linked to groups by matching IdForSave values, and email
 * settings appear in three views, one per setting type, over a single shared collection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MoreLinq;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Vendor.ContactCard;
using OMS.Models.Shared.Dictionaries.EmailTemplate;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Vendor;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Vendor.ContactCard
{
    using Dictionary = OMS.Resources.Dictionary;
    /// <summary>
    /// Edit view model for one vendor's contact cards; it also keeps the vendor's contact groups
    /// and per-type contact email settings in step with the cards.
    /// </summary>
    public class VendorContactCardViewModel : EditViewModel
    {
        #region Fields

        /// <summary>
        /// Opens the contact card edit dialog for both new and existing cards.
        /// </summary>
        private readonly NavigationExplorer _navigationExplorer;
        /// <summary>
        /// Loads contact cards, contact groups and contact email settings for the vendor Id.
        /// </summary>
        private readonly VendorService _vendorService;
        private readonly EmailTemplateService _emailTemplateService;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly MessageDialog _messageDialog;

        /// <summary>
        /// Card item view models for the vendor; InitializeInternal replaces this list, and a
        /// refresh after an edit replaces it again through the property.
        /// </summary>
        private ObservableRangeCollection<VendorContactCardItemViewModel> _contactCardModels;

        private VendorContactCardItemViewModel _selectedModel;
        /// <summary>
        /// Copied from the company settings during InitializeInternal; stays false until then.
        /// </summary>
        private bool _supportAvailableOrder;

        /// <summary>
        /// Each of these three views wraps ContactCardEmailSettings and shows only one setting
        /// type.
        /// </summary>
        private ICollectionView _purchaseOrderContacts;
        private ICollectionView _rateQuotesContacts;
        private ICollectionView _confirmationContacts;

        private ObservableRangeCollection<VendorContactCardEmailSettingViewModel> _contactCardEmailSettings;

        /// <summary>
        /// Template search results; a first-page search replaces the collection and a later page
        /// appends to it.
        /// </summary>
        private ObservableRangeCollection<EmailTemplateDto> _purchaseOrderEmailTemplates;
        private ObservableRangeCollection<EmailTemplateDto> _quoteRateTemplates;
        private ObservableRangeCollection<EmailTemplateDto> _availableOrderTemplates;
         
        /// <summary>
        /// Contact group view models; cards refer to them through the IdForSave values in their
        /// GroupInfos.
        /// </summary>
        private ObservableRangeCollection<VendorContactGroupViewModel> _contactGroups;

        

        #endregion

        /// <summary> 
        /// Ctor
        /// </summary>
        public VendorContactCardViewModel(IValidationManager validationManager, NavigationExplorer navigationExplorer,  NavigationManager navigationManager, VendorService vendorService, ViewParams viewParams, Messenger messenger, EmailTemplateService emailTemplateService, CompanySettingsProvider companySettingsProvider, MessageDialog messageDialog) : base(validationManager, viewParams, navigationManager, messenger)
        {
            // Only stores the services; nothing is loaded until InitializeInternal runs.
            _vendorService = vendorService;
            _emailTemplateService = emailTemplateService;
            _companySettingsProvider = companySettingsProvider;
            _messageDialog = messageDialog;
            _navigationExplorer = navigationExplorer;
        }

        #region ViewModels

        // ReSharper disable once MemberCanBeProtected.Global
        /// <summary>
        /// Parent View Model
        /// </summary>
        public VendorManagementViewModel ParentViewModel { get; set; }


        #endregion

        #region Commands

        /// <summary>
        /// New Command
        /// </summary>
        public SimpleAsyncDelegateCommand NewCommand => GetAsyncCommand(() => NewCommand, NewCommandWindow);

        /// <summary>
        /// Edit Command
        /// </summary>
        public SimpleAsyncDelegateCommand OpenEditWindowCommand => GetAsyncCommand(() => OpenEditWindowCommand, OpenEditWindow);

        /// <summary>
        /// Delete Command
        /// </summary>
        public DelegateCommand DeleteCommand => GetCommand(() => DeleteCommand, Delete, CanDelete);


        /// <summary>
        /// Assign Group Command
        /// </summary>
        public DelegateCommand AssignGroupCommand => GetCommand(() => AssignGroupCommand, AssignGroup, CanAssignGroup);

        #endregion

        #region Properties

        /// <summary>
        /// Selected Contact Card
        /// </summary>
        public VendorContactCardItemViewModel SelectedModel
        {
            get { return _selectedModel; }
            // Raises the change notification on every set, even when the same card is assigned
            // again.
            set { _selectedModel = value; RaisePropertyChanged(() => SelectedModel); }
        }

        /// <summary>
        /// Contact Card Models
        /// </summary>
        public virtual ObservableRangeCollection<VendorContactCardItemViewModel> ContactCardModels { get => _contactCardModels; set { _contactCardModels = value; RaisePropertyChanged(() => ContactCardModels); } }

        /// <summary>
        /// Has no change notification, so a binding read before initialization sees false.
        /// </summary>
        public bool SupportAvailableOrder => _supportAvailableOrder;

        #endregion




        /// <summary>
        /// Initialize
        /// </summary>
        /// <returns></returns>
        protected override async Task<bool> InitializeInternal()
        {
            var result = await base.InitializeInternal();

            // Clears the selection so no card from an earlier load stays selected.
            SelectedModel = null;

            // Writes the field, not the property, so no ContactCardModels change notification is
            // raised at this point.
            _contactCardModels = new ObservableRangeCollection<VendorContactCardItemViewModel>();


            _supportAvailableOrder = (await _companySettingsProvider.Get()).SupportAvailableOrder;

            // A vendor without an Id yet gets an empty list and no service call.
            var cards = ParentViewModel.VendorEdit.Id == null
                ? new List<VendorContactCardModel>()
                : await _vendorService.GetContactCards(ParentViewModel.VendorEdit.Id.Value);

            foreach (var item in cards)
            {
                // Model and ParentViewModel are set before Initialize so that the item can read
                // both while initializing.
                var vm = DependencyLocatorBase.DependencyContainer.Resolve<VendorContactCardItemViewModel>();
                vm.Model = item;
                vm.ParentViewModel = ParentViewModel;
                await vm.Initialize();
                _contactCardModels.Add(vm);
            }


            // With no vendor Id this passes null, which InitContactGroups treats as an empty list.
            var groups = ParentViewModel.VendorEdit.Id == null
                ? null
                : await _vendorService.LoadContactGroups(ParentViewModel.VendorEdit.Id.Value);

            await InitContactGroups(groups);

            // Email settings are loaded last, after cards and groups are in place.
            await InitEmailSettings();

            // Returns the base initialization result; the load steps here do not change it.
            return result;
        }

        /// <summary>
        /// Edits selected contact card
        /// </summary>
        private async Task OpenEditWindow()
        {
            // Does nothing when no card is selected or the selected card has no contact name.
            if (string.IsNullOrEmpty(SelectedModel?.Model?.ContactName)) return;

            // The dialog gets the current card model and the models of all groups, so it can offer
            // existing groups for selection.
            ViewParams["InputParameter"] = new VendorUpdateContactCardModel()
            {
                ContactCard = SelectedModel?.Model,
                Groups = ContactGroups.Select(x => x.Model).ToList()
            };

            var result = _navigationExplorer.ShowVendorContactCardEditDialog();

            // Stops when the dialog gives no VendorContactCardEditResult, for example when it is
            // closed without saving.
            if (result.GetOutputResult<VendorContactCardEditResult>() is not { } output) return;

            if (SelectedModel != null)
            {
                // Swaps in the edited card model and reinitializes the item so its displayed
                // values follow the new model.
                SelectedModel.Model = output.ContactCard;
                await SelectedModel.Initialize();
                // Groups created inside the dialog become group view models here; the card's
                // GroupInfos entry with the same Name takes the group's IdForSave, and First
                // throws if the card has no entry with that name.
                foreach (var newGroup in output.NewGroups)
                {
                    var group = DependencyLocatorBase.DependencyContainer.Resolve<VendorContactGroupViewModel>();
                    group.Model = newGroup;
                    group.ParentViewModel = ParentViewModel.VendorEdit;
                    SelectedModel.Model.GroupInfos.First(x => x.Name == newGroup.Name).IdForSave = newGroup.IdForSave;
                    await group.Initialize();
                    ContactGroups.Add(group);
                }

                // Each email setting rebuilds its card list so that it reflects the edited card.
                ContactCardEmailSettings.ForEach(x => x.RecreateContactCards());

                // Adds the card to any group it now belongs to, skipping groups that already list
                // it.
                await CheckContactCard(SelectedModel);
                // Replaces the card collection so bound views rebind to the edited item.
                RaiseCollectionAfterUpdate();
            }
        }

        private void RaiseCollectionAfterUpdate()
        {
            // The new collection holds the same item objects; the property setter raises the
            // notification that makes the view refresh.
            ContactCardModels = new ObservableRangeCollection<VendorContactCardItemViewModel>(ContactCardModels);
        }

        /// <summary>
        /// Add NewContactCardWindow
        /// </summary>
        private async Task NewCommandWindow()
        {
            // A new card passes only the group list; there is no card to prefill.
            ViewParams["InputParameter"] = new VendorCreateContactCardModel()
            {
                Groups = ContactGroups.Select(x => x.Model).ToList()
            };

            var result = _navigationExplorer.ShowVendorContactCardEditDialog();

            if (result.GetOutputResult<VendorContactCardEditResult>() is not { } output) return;

            // The new card goes right after the last card that has a contact name. For example,
            // with [A, B, unnamed], B is at index 1, so the new card is inserted at 2, giving [A,
            // B, new, unnamed].
            var lastPopulatedItem = ContactCardModels.LastOrDefault(x => !string.IsNullOrEmpty(x.ContactName));
            var newViewModel = DependencyLocatorBase.DependencyContainer.Resolve<VendorContactCardItemViewModel>();
            newViewModel.Model = output.ContactCard;
            newViewModel.ParentViewModel = ParentViewModel;
            await newViewModel.Initialize();

            if (lastPopulatedItem != null)
            {
                var index = ContactCardModels.IndexOf(lastPopulatedItem) + 1;
                ContactCardModels.Insert(index, newViewModel);
                // Only this branch selects the new card; when the list has no named card, the
                // selection is left unchanged.
                SelectedModel = newViewModel;
            }
            else
            {
                // With no named card, the new card goes at the front.
                ContactCardModels.Insert(0, newViewModel);
            }

            foreach (var newGroup in output.NewGroups)
            {
                var group = DependencyLocatorBase.DependencyContainer.Resolve<VendorContactGroupViewModel>();
                group.Model = newGroup;
                group.ParentViewModel = ParentViewModel.VendorEdit;
                // The chained assignment gives one fresh Guid both to the new group's IdForSave
                // and to the card's GroupInfos entry with the same name, linking the two.
                newViewModel.Model.GroupInfos.First(x => x.Name == newGroup.Name).IdForSave = newGroup.IdForSave = Guid.NewGuid();
                await group.Initialize();
                ContactGroups.Add(group);
            }

            // Email settings rebuild their card lists so that the new card is offered.
            ContactCardEmailSettings.ForEach(x => x.RecreateContactCards());

            // Adds the new card to the group views of the groups it belongs to.
            await CheckContactCard(newViewModel);
        }

        /// <summary>
        /// AssignCustomerGroup
        /// </summary>
        private void AssignGroup()
        {
            // Works only on the checked cards; CanAssignGroup keeps the command disabled until at
            // least one card is checked.
            var items = ContactCardModels.Where(x => x.Selected).ToList();
            ParentViewModel.AssignVendorContactGroupDetailedPanelViewModel.Show(items);
        }

        /// <summary>
        /// Deletes current Contact card
        /// </summary>
        private void Delete()
        {
            // Checked cards take priority; the current selection is used only when no card is
            // checked.
            var items = ContactCardModels.Where(x => x.Selected).ToList();
            if (items.Count == 0)
            {
                items = new List<VendorContactCardItemViewModel> { SelectedModel };
            }
            bool result = _messageDialog.Show(Dictionary.YouSureToDelete, MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes;
            // Removes the cards from the list only after a Yes answer; nothing here calls the
            // vendor service.
            if (result) { ContactCardModels.RemoveRange(items); }
        }

        /// <summary>
        /// CanDelete
        /// </summary>
        /// <returns></returns>
        private bool CanDelete()
        {
            // Allows deletion when any card is checked or a card is selected.
            return ContactCardModels != null && (ContactCardModels.Any(x => x.Selected) || SelectedModel != null);
        }

        private bool CanAssignGroup()
        {
            return ContactCardModels != null && ContactCardModels.Any(x => x.Selected);
        }
        
        /// <summary>
        /// Valid when every contact group validates successfully and every email setting that has a
        /// card chosen sends by email or text. A setting with a card but neither option turned off
        /// both fails the check. Null groups count as valid, and so do null email settings.
        /// </summary>
        public bool IsValid()
        {
            if (ContactGroups == null || ContactGroups.All(x => x.Validate() == ValidationResult.Successful))
            {
                if (ContactCardEmailSettings != null)
                {
                    return ContactCardEmailSettings.Where(x=> x.SelectedCard != null).All(x => x.SendEmail || x.SendText);
                }
                return true;
            }
            return false;
        }

        #region Email Template Commands

        /// <summary>
        /// Searches purchase order templates by name.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchPurchaseOrderTemplatesByNameCommand =>
           GetAsyncCommand(() => SearchPurchaseOrderTemplatesByNameCommand, SearchPurchaseOrderTemplatesByNameAsync);

        /// <summary>
        /// Searches quote rate template by name.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchQuoteRateTemplateByNameCommand =>
           GetAsyncCommand(() => SearchQuoteRateTemplateByNameCommand, SearchQuoteRateTemplateByNameAsync);

        /// <summary>
        /// Searches available order templates by name.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchAvailableOrderTemplatesByNameCommand =>
           GetAsyncCommand(() => SearchAvailableOrderTemplatesByNameCommand, SearchAvailableOrderTemplatesByNameAsync);

        #endregion

        #region Email Setting

        /// <summary>
        /// Add email setting. 
        /// </summary>
        public AsyncDelegateCommand<VendorContactCardEmailSettingType> AddEmailContactCommand =>
            GetAsyncCommand(() => AddEmailContactCommand, AddEmailContact);

        /// <summary>
        /// Each of these three reads the template from the vendor edit model on every access and
        /// raises no change notification of its own.
        /// </summary>
        public EmailTemplateDto PurchaseOrderEmailTemplate => ParentViewModel.VendorEdit.Model.PurchaseOrderEmailTemplate;
        public EmailTemplateDto QuoteRateTemplate => ParentViewModel.VendorEdit.Model.QuoteRateTemplate;
        public EmailTemplateDto AvailableOrderTemplate => ParentViewModel.VendorEdit.Model.AvailableOrderTemplate;


        /// <summary>
        /// These setters raise nothing; the search methods raise the notification themselves when
        /// they replace a collection.
        /// </summary>
        public ObservableRangeCollection<EmailTemplateDto> PurchaseOrderEmailTemplates { get => _purchaseOrderEmailTemplates; set => _purchaseOrderEmailTemplates = value; }

        public ObservableRangeCollection<EmailTemplateDto> QuoteRateTemplates { get => _quoteRateTemplates; set => _quoteRateTemplates = value; }

        public ObservableRangeCollection<EmailTemplateDto> AvailableOrderTemplates { get => _availableOrderTemplates; set => _availableOrderTemplates = value; }


        public ICollectionView PurchaseOrderContacts { get => _purchaseOrderContacts; set => _purchaseOrderContacts = value; }

        public ICollectionView RateQuotesContacts { get => _rateQuotesContacts; set => _rateQuotesContacts = value; }

        public ICollectionView ConfirmationContacts { get => _confirmationContacts; set => _confirmationContacts = value; }


        public ObservableRangeCollection<VendorContactCardEmailSettingViewModel> ContactCardEmailSettings { get => _contactCardEmailSettings; set => _contactCardEmailSettings = value; }

        /// <summary>
        /// Initializes email settings.
        /// </summary>
        public async Task InitEmailSettings()
        {
            // Keyed on ParentViewModel.Id; when it is null no service call is made and the list
            // starts empty.
            var contactCardEmailSettings = ParentViewModel.Id == null
                ? new List<VendorContactCardEmailSettingModel>()
                : await _vendorService.LoadContactCardEmailSettings(ParentViewModel.Id.Value);

            // A fresh collection on each call, so settings from an earlier load are discarded.
            ContactCardEmailSettings = new ObservableRangeCollection<VendorContactCardEmailSettingViewModel>();
            foreach (var setting in contactCardEmailSettings)
            {
                var vm = DependencyLocatorBase.DependencyContainer.Resolve<VendorContactCardEmailSettingViewModel>();
                vm.Model = setting;
                vm.ParentViewModel = ParentViewModel.VendorEdit;
                await vm.Initialize();
                ContactCardEmailSettings.Add(vm);
            }

            // Makes sure at least one setting exists for each of the three types. If only a
            // purchase order setting was loaded, blank rate quote and confirmation settings are
            // added.
            var po = ContactCardEmailSettings.FirstOrDefault(x => x.SettingType == VendorContactCardEmailSettingType.PurchaseOrder);
            if (po == null)
            {
                await AddEmailContact(VendorContactCardEmailSettingType.PurchaseOrder);
            }
            var quote = ContactCardEmailSettings.FirstOrDefault(x => x.SettingType == VendorContactCardEmailSettingType.RateQuote);
            if (quote == null)
            {
                await AddEmailContact(VendorContactCardEmailSettingType.RateQuote);
            }
            var availableOrder = ContactCardEmailSettings.FirstOrDefault(x => x.SettingType == VendorContactCardEmailSettingType.Confirmation);
            if (availableOrder == null)
            {
                await AddEmailContact(VendorContactCardEmailSettingType.Confirmation);
            }

            // The three views share one source, so a setting added to or removed from
            // ContactCardEmailSettings later appears in or leaves the view for its type.
            PurchaseOrderContacts = new CollectionViewSource { Source = ContactCardEmailSettings }.View;
            PurchaseOrderContacts.Filter = PurchaseOrderFilter;
            RateQuotesContacts = new CollectionViewSource { Source = ContactCardEmailSettings }.View;
            RateQuotesContacts.Filter = RateQuoteFilter;
            ConfirmationContacts = new CollectionViewSource { Source = ContactCardEmailSettings }.View;
            ConfirmationContacts.Filter = ConfirmationFilter;
        }

        /// <summary>
        /// Deletes contact email setting.
        /// </summary>
        /// <param name="vm"></param>
        public void DeleteContactEmailSetting(VendorContactCardEmailSettingViewModel vm)
        {
            // Removing the setting from the shared source also drops it from whichever filtered
            // view showed it.
            ContactCardEmailSettings.Remove(vm);
        }

        /// <summary>
        /// Keeps purchase order settings and rejects any object that is not an email setting view
        /// model.
        /// </summary>
        private bool PurchaseOrderFilter(object obj)
        {
            if (obj is VendorContactCardEmailSettingViewModel vm && vm.SettingType == VendorContactCardEmailSettingType.PurchaseOrder)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Keeps only rate quote settings.
        /// </summary>
        private bool RateQuoteFilter(object obj)
        {
            if (obj is VendorContactCardEmailSettingViewModel vm && vm.SettingType == VendorContactCardEmailSettingType.RateQuote)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Keeps only confirmation settings.
        /// </summary>
        private bool ConfirmationFilter(object obj)
        {
            if (obj is VendorContactCardEmailSettingViewModel vm && vm.SettingType == VendorContactCardEmailSettingType.Confirmation)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Searches purchase order templates by name.
        /// </summary>
        /// <param name="filter">Filter for poll</param>
        private async Task<bool> SearchPurchaseOrderTemplatesByNameAsync(SearchFilterModel filter)
        {
            var templates = await _emailTemplateService.Search(filter, BusinessObjectType.PurchaseOrder);
            // Turns the results into an array once, so Any and AddRange do not each enumerate the
            // search result.
            var result = templates as EmailTemplateDto[] ?? templates.ToArray();

            // Skip 0 marks the first page: the list is replaced and the change is raised; later
            // pages are appended to the existing list.
            if (filter.Skip == 0)
            {
                PurchaseOrderEmailTemplates = new ObservableRangeCollection<EmailTemplateDto>(result);
                RaisePropertyChanged(() => PurchaseOrderEmailTemplates);
            }
            else
            {
                PurchaseOrderEmailTemplates.AddRange(result);
            }
            // Returns whether this page held any templates.
            return result.Any();
        }

        /// <summary>
        /// Searches quote rate templates by name.
        /// </summary>
        /// <param name="filter">Filter for poll</param>
        private async Task<bool> SearchQuoteRateTemplateByNameAsync(SearchFilterModel filter)
        {
            // Same paging as the purchase order search, but for vendor quote rate templates.
            var templates = await _emailTemplateService.Search(filter, BusinessObjectType.VendorQuoteRate);
            var result = templates as EmailTemplateDto[] ?? templates.ToArray();

            if (filter.Skip == 0)
            {
                QuoteRateTemplates = new ObservableRangeCollection<EmailTemplateDto>(result);
                RaisePropertyChanged(() => QuoteRateTemplates);
            }
            else
            {
                QuoteRateTemplates.AddRange(result);
            }
            return result.Any();
        }

        /// <summary>
        /// Searches available order templates by name.
        /// </summary>
        /// <param name="filter">Filter for poll</param>
        private async Task<bool> SearchAvailableOrderTemplatesByNameAsync(SearchFilterModel filter)
        {
            // Same paging again, for available order templates.
            var templates = await _emailTemplateService.Search(filter, BusinessObjectType.AvailableOrder);
            var result = templates as EmailTemplateDto[] ?? templates.ToArray();

            if (filter.Skip == 0)
            {
                AvailableOrderTemplates = new ObservableRangeCollection<EmailTemplateDto>(result);
                RaisePropertyChanged(() => AvailableOrderTemplates);
            }
            else
            {
                AvailableOrderTemplates.AddRange(result);
            }
            return result.Any();
        }

        private async Task<bool> AddEmailContact(VendorContactCardEmailSettingType type)
        {
            // Creates a blank setting with no Model; its type is set after Initialize, then it is
            // added to the shared collection and so appears in the matching view. It always
            // returns true.
            var vm = DependencyLocatorBase.DependencyContainer.Resolve<VendorContactCardEmailSettingViewModel>();
            vm.ParentViewModel = ParentViewModel.VendorEdit;
            await vm.Initialize();
            vm.SettingType = type;
            ContactCardEmailSettings.Add(vm);
            return true;
        }

        #endregion

        #region Contact Group Setting

        /// <summary>
        /// Adds a blank contact group to the list.
        /// </summary>
        public SimpleAsyncDelegateCommand AddNewContactGroupCommand => GetAsyncCommand(() => AddNewContactGroupCommand, AddNewContactGroup);

        public ObservableRangeCollection<VendorContactGroupViewModel> ContactGroups { get => _contactGroups; set => _contactGroups = value; }

        /// <summary>
        /// Initializes contact groups.
        /// </summary>
        public async Task InitContactGroups(IList<VendorContactGroupModel> groups)
        {
            // A null or empty list leaves an empty group collection.
            ContactGroups = new ObservableRangeCollection<VendorContactGroupViewModel>();
            if (groups?.Count > 0)
            {
                foreach (var contactGroup in groups)
                {
                    var vm = DependencyLocatorBase.DependencyContainer.Resolve<VendorContactGroupViewModel>();
                    vm.Model = contactGroup;
                    vm.ParentViewModel = ParentViewModel.VendorEdit;
                    await vm.Initialize();
                    ContactGroups.Add(vm);
                }
            }
        }

        /// <summary>
        /// Adds new contact group.
        /// </summary>
        private async Task AddNewContactGroup()
        {
            // The new group has no Model; ParentViewModel is set before Initialize.
            var vm = DependencyLocatorBase.DependencyContainer.Resolve<VendorContactGroupViewModel>();
            vm.ParentViewModel = ParentViewModel.VendorEdit;
            await vm.Initialize();
            ContactGroups.Add(vm);
            // Refreshes command availability after the group count changes.
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Deletes contact group.
        /// </summary>
        /// <param name="group"></param>
        public void DeleteContactGroup(VendorContactGroupViewModel group)
        {
            // Goes through the cards held by the parent's ContactCards view model and removes,
            // from each card that refers to the group, the first GroupInfos entry with the group's
            // IdForSave. The group is removed from the list afterwards.
            foreach (var contactCard in ParentViewModel.ContactCards
                         .ContactCardModels
                         .Where(x => x.Model.GroupInfos != null && x.Model.GroupInfos.Any(c => c.IdForSave == group.IdForSave)))
            {
                var item = contactCard.Model.GroupInfos.First(x => x.IdForSave == group.IdForSave);
                contactCard.Model.GroupInfos.Remove(item);
            }

            ContactGroups.Remove(group);
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Checks contact card
        /// </summary>
        /// <param name="contactCard"></param>
        public async Task CheckContactCard(VendorContactCardItemViewModel contactCard)
        {
            // For each group the card belongs to, matched by IdForSave, adds a group item for the
            // card unless that group already has one for it. Calling it again for the same card
            // therefore adds no duplicates.
            foreach (var cardGroupInfo in contactCard.GroupInfos)
            {
                var group = ContactGroups.FirstOrDefault(x => x.IdForSave == cardGroupInfo.IdForSave);
                if (group != null)
                {
                    if (group.GroupItems.All(x => x.SelectedContactCard != contactCard))
                    {
                        var vm = DependencyLocatorBase.DependencyContainer.Resolve<VendorContactCardGroupInfoViewModel>();
                        vm.ParentViewModel = group;
                        // The group was found by its IdForSave, which is stored on the new group
                        // item.
                        vm.IdForSave = group.IdForSave!.Value;
                        vm.SetContactCard(contactCard);
                        await vm.Initialize();
                        group.GroupItems.Add(vm);
                    }
                }
            }
        }

        #endregion
    }
}
