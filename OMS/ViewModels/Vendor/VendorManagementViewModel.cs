/*
 * Edit window for one vendor, built from child view models: vendor editor, contact cards, linked
 * items, contact-group assignment panel and attachments. Initialization runs in a fixed order. The
 * vendor editor comes first because the Id (when no input model is given) and the linked items'
 * default discount are read from it, and the other children follow once Id is settled. Saving
 * gathers every child's model into one request, broadcasts the saved vendor, reloads all children
 * against the returned Id and closes the window unless it is a quick save. Delete checks
 * permissions and asks for confirmation, and offers deactivation instead when the vendor has
 * replicated data.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using OMS.Core.Base.Events;
using OMS.Domain.Models.Vendor;
using OMS.Domain.Navigation;
using OMS.Domain.Navigation.Vendor;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Storage;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Vendor.ContactCard;
using OMS.ViewModels.Vendor.ContactCard.AssignGroup;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.Vendor
{
    public class VendorManagementViewModel : EditViewModel
    {
        public long? CustomerId;

        private readonly NavigationExplorer _navigationExplorer;
        private readonly VendorService _vendorService;
        private VendorEditViewModel _vendorEdit;
        private VendorContactCardViewModel _contactCards;
        private LinkedVendorItemsViewModel _linkedVendorItems;
        private readonly MessageDialog _messageDialog;
        private bool _isShortEdit;
        private VendorEditTabs _selectedTab;

        public VendorManagementViewModel(IValidationManager validationManager, ViewParams viewParams,
            NavigationManager navigationManager, VendorService vendorService,
            Messenger messenger, NavigationExplorer navigationExplorer,
            VendorEditViewModel vendorEditViewModel, VendorContactCardViewModel vendorContactCardViewModel,
            LinkedVendorItemsViewModel linkedVendorItemsViewModel,
            AssignVendorContactGroupDetailedPanelViewModel assignVendorContactGroupDetailedPanelViewModel,
            AttachFilesListViewModel attachFilesListViewModel, MessageDialog messageDialog) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _vendorService = vendorService;
            _navigationExplorer = navigationExplorer;
            VendorEdit = vendorEditViewModel;
            VendorEdit.ParentViewModel = this;
            ContactCards = vendorContactCardViewModel;
            ContactCards.ParentViewModel = this;
            LinkedVendorItems = linkedVendorItemsViewModel;
            LinkedVendorItems.ParentViewModel = this;
            AssignVendorContactGroupDetailedPanelViewModel = assignVendorContactGroupDetailedPanelViewModel;
            // The group panel's parent is the vendor editor, not this window.
            AssignVendorContactGroupDetailedPanelViewModel.ParentViewModel = VendorEdit;
            AttachFilesList = attachFilesListViewModel;
            _messageDialog = messageDialog;
        }

        public DelegateCommand AttachFilesCommand => GetCommand(
            () => AttachFilesCommand,
            AttachFiles);

        public DelegateCommand DeleteCommand => GetCommand<DelegateCommand, BaseChildControl>(() => DeleteCommand, Delete, null);

        public AssignVendorContactGroupDetailedPanelViewModel AssignVendorContactGroupDetailedPanelViewModel { get; set; }

        public AttachFilesListViewModel AttachFilesList { get; set; }

        public bool IsShortEdit
        {
            get => _isShortEdit;
            set => _isShortEdit = value;
        }

        public VendorEditViewModel VendorEdit
        {
            get => _vendorEdit;
            set => _vendorEdit = value;
        }

        public VendorContactCardViewModel ContactCards
        {
            get => _contactCards;
            set => _contactCards = value;
        }

        public LinkedVendorItemsViewModel LinkedVendorItems
        {
            get => _linkedVendorItems;
            set => _linkedVendorItems = value;
        }

        public VendorEditTabs SelectedTab
        {
            get => _selectedTab;
            set => _selectedTab = value;
        }

        protected override string TitlePattern => "Vendor: {0}";


        /// <summary>
        /// Only forwarded; nothing happens when VendorEdit is null.
        /// </summary>
        public void GroupValidationStateChanged(object sender, GenericEventArgs<KeyValuePair<string, bool>> e)
        {
            VendorEdit?.GroupValidationStateChanged(sender, e);
        }

        /// <summary>
        /// Called by the child view models when their validation changed: the save command re-reads CanSave.
        /// </summary>
        public void CheckValidationStatus()
        {
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// The one save request: the vendor with its contact cards, contact groups, e-mail settings and
        /// edited item links.
        /// </summary>
        private VendorSaveModel Register()
        {
            // The picked PDF header goes back to the vendor: a company record by its Id, a fixed
            // entry (no Id) by its mode; with nothing picked the stored mode stays.
            VendorEdit.Model.CompanyInfoSettingId = VendorEdit.SelectedMainSetting?.Id;
            VendorEdit.Model.UseVendorMainSettingsInPdf = VendorEdit.SelectedMainSetting?.VendorSettingsInPdf ?? VendorEdit.Model.UseVendorMainSettingsInPdf;
            // ContactCards is dereferenced without a check and must be set. A null
            // LinkedVendorItems leaves VendorItemsSaveModel null.
            return new VendorSaveModel
            {
                Vendor = VendorEdit.Model,
                ContactCards = ContactCards.ContactCardModels.Select(x => x.Model).ToList(),
                ContactGroups = ContactCards.ContactGroups.Select(x => x.Model).ToList(),
                VendorContactCardEmailSettings = ContactCards.ContactCardEmailSettings.Select(x => x.Model).ToList(),
                VendorItemsSaveModel = LinkedVendorItems?.GetModel()
            };
        }

        protected override async Task<bool> InitializeInternal()
        {
            // Base initialization runs first; its result is what this method returns, whatever the
            // children report.
            var result = await base.InitializeInternal();
            await AssignVendorContactGroupDetailedPanelViewModel.Initialize();
            await VendorEdit.Initialize();
            ShowVendorModel initModel = null;
            // Opened with a ShowVendorModel under "InputModel": its Id is used and the Items tab
            // is preselected, and its ItemName later fills LinkedVendorItems.Name. Otherwise the
            // Id comes from the vendor editor after it has initialized.
            if (ViewParams.HasValue<ShowVendorModel>("InputModel"))
            {
                initModel = ViewParams.Get<ShowVendorModel>("InputModel");
                Id = initModel.Id;
                SelectedTab = VendorEditTabs.Items;
            }
            else
            {
                Id = VendorEdit.Id;
            }
            await ContactCards.Initialize();
            await LinkedVendorItems.Initialize();
            // Reads VendorEdit.Model, so it needs VendorEdit.Initialize to have finished above; it
            // runs after LinkedVendorItems.Initialize.
            LinkedVendorItems.Discount = VendorEdit.Model.ItemDiscountDefault;
            // Null when there is no input model.
            LinkedVendorItems.Name = initModel?.ItemName;
            AttachFilesList.StorageSourceType = StorageSourceType.Vendor;
            // For a vendor not yet stored, Id may be null here; ReloadAfterSave sets it again once
            // the vendor has an Id.
            AttachFilesList.SourceId = Id;
            await AttachFilesList.Initialize();
            return result;
        }

        

        /// <summary>
        /// A null VendorEdit or LinkedVendorItems counts as valid, but ContactCards must exist and
        /// be valid. Example: a valid editor, null linked items and invalid contact cards give
        /// false.
        /// </summary>
        protected override bool CanSave(BaseChildControl window)
        {
            if (VendorEdit == null || VendorEdit.IsValid())
            {
                if (LinkedVendorItems == null || LinkedVendorItems.IsValid())
                {
                    return ContactCards.IsValid();
                }
            }
            return false;
        }
        protected override async Task<bool> Save(BaseChildControl window)
        {
            return await SaveInternal(window);
        }

        private async Task<bool> QuickSave(BaseChildControl window) => await SaveInternal(window, true);

        /// <summary>
        /// With skipClose true (QuickSave) the window stays open. If the service call throws, none
        /// of the steps below run: no flags are set, nothing is sent and nothing is reloaded.
        /// </summary>
        private async Task<bool> SaveInternal(BaseChildControl window, bool skipClose = false)
        {   
            VendorModel savedVendor;
                savedVendor = await _vendorService.Save(Register());
            // Set before the reload, so the flag is already in place even if a child's reload
            // throws.
            ViewParams["IsSaved"] = true;
            // The vendors list reloads on the saved vendor.
            Messenger.Send(EventMessageTypes.AddedVendor, savedVendor);

            await ReloadAfterSave(savedVendor);
            ViewParams["IsModified"] = true;
            if(!skipClose)
                _navigationExplorer.CloseWindow(window, new CloseParameter { Result = savedVendor });
            return true;
        }

        private async Task ReloadAfterSave(VendorModel savedVendor)
        {
            // A null saved vendor leaves Id null, and every child is reloaded with no Id.
            Id = savedVendor?.Id;

            // The editor's Id and ViewParams["Id"] are updated before the re-initialization so the
            // children load the stored record. For a new vendor this is where the assigned Id
            // first reaches them.
            VendorEdit.Id = Id;
            ViewParams["Id"] = Id;
            await VendorEdit.Initialize();
            await ContactCards.Initialize();
            await LinkedVendorItems.Initialize();
            // Copied again because the default discount may have changed in the saved vendor.
            LinkedVendorItems.Discount = VendorEdit.Model.ItemDiscountDefault;
            AttachFilesList.SourceId = Id;
            await AttachFilesList.Initialize();
            RaisePropertiesChanged();
        }


        protected override void Cancel(BaseChildControl window)
        {
            _navigationExplorer.CloseWindow(window);
        }

        /// <summary>
        /// Only the attachments list is torn down. Nulling it makes a second call skip the block.
        /// </summary>
        protected override void DestroyInternal()
        {
            if (AttachFilesList != null)
            {
                AttachFilesList?.Destroy();
                AttachFilesList = null;
            }
        }

        private async void Delete(BaseChildControl window)
        {
            // The permission required depends on the hosting view's type name. CustomerListView
            // needs SalesCustomerDelete and VendorListView needs PurchasingCardFileDelete; any
            // other view goes on without a check.
            if (ViewParams["ViewControl"]?.GetType().Name == "CustomerListView" &&
                Authority.IsOperationAllowed(AuthorityOperations.SalesCustomerDelete) is false)
            {
                _messageDialog.Show("You don't have permission to delete a customer.", "Warning", MessageType.Warning);
                return;
            }
            else if (ViewParams["ViewControl"]?.GetType().Name == "VendorListView" && 
                Authority.IsOperationAllowed(AuthorityOperations.PurchasingCardFileDelete) is false)
            {
                _messageDialog.Show("You don't have permission to delete a vendor.", "Warning", MessageType.Warning);
                return;
            }


                // Null, 0 or negative means the vendor was never stored, so the window closes
                // without a question or a service call.
                if (Id is null or <= 0)
            {
                _navigationExplorer.CloseWindow(window);
                return;
            }

            if (_messageDialog.Show($"Do you want to delete vendor '{VendorEdit.DisplayName}'?", "Confirmation",
                    MessageType.Question, System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.No)
                return;
            // Vendors with replicated data are not deleted. Answering Yes marks the vendor
            // inactive and quick-saves it, which keeps the window open; either answer then
            // returns.
            if (await _vendorService.HasReplicatedData(Id))
            {
                if (_messageDialog.Show(
                        $"The vendor \"{VendorEdit.DisplayName}\" has QuickBooks data imported." +
                        "<LineBreak/>You can only deactivate the vendor and import it again from QuickBooks using \"Import all vendors\" option.",
                        "Warning", MessageType.Warning, System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes)
                {

                    VendorEdit.Model.IsInactive = true;
                    await QuickSave(window);
                }
                return;
            }
            // When the service reports false, the window stays open and IsDeleted is not set.
            var isDeleted = await _vendorService.Delete(Id.Value);
            if (isDeleted)
            {
                ViewParams["IsDeleted"] = true;
                _navigationExplorer.CloseWindow(window);
            }
        }

        private void AttachFiles()
        {
            AttachFilesList.Show();
        }
    }
}
