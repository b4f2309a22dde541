/*
 * Builds an inventory offer from chosen items and emails it to customer contacts, on top of the
 * bulk-email panel it extends. InitData loads the items, overlays the caller's prices and
 * quantities, wraps each item in its own view model, and seeds the owner-contact rows. The user
 * can adjust prices by percent on selected items and attach local files checked by extension, size
 * and name. Save uploads the attachments, writes the returned ids back into their models, composes
 * one email per owner row, and sends everything in a single CreateOffer call. The panel closes
 * only when that call reports success.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using OMS.Domain.Models;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.CrmInventoryOverview;
using OMS.Domain.Models.Storage;
using OMS.Managers.Email;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Crm.Inventory;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Dictionaries.EmailTemplate;
using OMS.Models.Shared.Storage;
using OMS.Remote.Services;
using OMS.Remote.Services.Crm;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.User;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Utils;
using OMS.Utils.Extensions;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.View.Email.Models;
using OMS.View.Email.ViewModels;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MoreLinq.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using OMS.Core.Providers;
using OMS.Navigation;
using System.IO;
using OMS.ViewModels.Core.AttachFiles;

namespace OMS.ViewModels.CrmInventoryOverview.DetailedPanels
{
    public class CRMInventoryCreateOfferDetailedPanelViewModel : BulkSendEmailViewModel
    {
        /// <summary>
        /// Provides both the item details used when loading and the CreateOffer call used when
        /// saving.
        /// </summary>
        private readonly CRMInventoryService _crmInventoryService;
        private readonly MessageDialog _messageDialog;
        private readonly FileStorageService _fileStorageService;
        private readonly NavigationExplorer _navigationExplorer;
        private string _offerName;
        /// <summary>
        /// Stays null until InitData finishes or after ClearDataInternal; the price commands are
        /// disabled while it is null.
        /// </summary>
        private IList<CRMInventoryCreateOfferInventoryItemViewModel> _inventoryItems;
        /// <summary>
        /// Created on the first attachment, so it can be null in Save, which handles that.
        /// </summary>
        private ObservableRangeCollection<AttachFileViewModel> _attachmentFiles;
        /// <summary>
        /// Byte limit given to FileHelperEx.CheckFilesSize both for a single new file and for the
        /// whole attachment list in Save.
        /// </summary>
        private const int MaxFileSize = 25000000;

        public CRMInventoryCreateOfferDetailedPanelViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            EmailTemplateService emailTemplateService,
            CustomerService customerService,
            IEmailService emailService,
            VendorService vendorService,
            CRMInventoryService crmInventoryService,
            MessageDialog messageDialog,
            FileStorageService fileStorageService,
            NavigationExplorer navigationExplorer,
            CustomerTypeService customerTypeService,
            ZoneService zoneService,
            UserService userService,
            CompanySettingsProvider companySettingsProvider,
            IAppConfig appConfig)
            : base(validationManager, viewParams, navigationManager, messenger, emailTemplateService, customerService, emailService, vendorService, customerTypeService,zoneService,messageDialog, userService, companySettingsProvider, appConfig)
        {
            _crmInventoryService = crmInventoryService;
            _messageDialog = messageDialog;
            _fileStorageService = fileStorageService;
            _navigationExplorer = navigationExplorer;
        }

        /// <summary>
        /// Both price commands are enabled only when at least one loaded item is selected.
        /// </summary>
        public DelegateCommand ShowItemMarkupDialogCommand => GetCommand(() => ShowItemMarkupDialogCommand, ShowItemMarkupDialog, CanSetPrice);

        public DelegateCommand ShowChangePriceDialogCommand => GetCommand(() => ShowChangePriceDialogCommand, ShowSetPriceDialog, CanSetPrice);

        public DelegateCommand AttachNewFileCommand => GetCommand(() => AttachNewFileCommand, AttachNewFile);

        public DelegateCommand DeleteFileCommand => GetCommand(() => DeleteFileCommand, DeleteFile);

        /// <summary>
        /// Set by a private setter without a change notification, so only the reset in
        /// ClearDataInternal changes it here.
        /// </summary>
        public CrmInventoryOverviewCreateOfferTabMenu SelectedTabMenu { get; private set; } = CrmInventoryOverviewCreateOfferTabMenu.Inventory;

        public IList<CRMInventoryCreateOfferInventoryItemViewModel> InventoryItems { get => _inventoryItems; private set => SetProperty(() => InventoryItems, ref _inventoryItems, value); }

        /// <summary>
        /// Order 0 makes this the first rule the validation manager checks for the offer name.
        /// </summary>
        [RequiredRule(Order = 0)]
        public string OfferName { get => _offerName; set => SetProperty(() => OfferName, ref _offerName, value); }

        public ObservableRangeCollection<AttachFileViewModel> AttachmentFiles { get => _attachmentFiles; private set => SetProperty(() => AttachmentFiles, ref _attachmentFiles, value); }

        /// <summary>
        /// An auto-property, so InitData raises its change notification by hand after assigning it.
        /// </summary>
        public Guid? GroupId { get; set; }

        /// <summary>
        /// An offer has no per-customer templates, so none are supplied from here.
        /// </summary>
        protected override Task<IList<OwnerTemplates>> ReturnEmailTemplate(IList<long> ownerIds, BusinessObjectType orderType)
        {
            IList<OwnerTemplates> emailTemplates = new List<OwnerTemplates>();

            return Task.FromResult(emailTemplates);
        }

        /// <summary>
        /// Declared async void, so the caller cannot await it. The try/finally still turns the busy
        /// indicator off after a thrown error.
        /// </summary>
        protected override async void InitData(BulkSendEmailModel param)
        {
            Wait(true);
            var customersToEmail = new List<NameDto>();
            try
            {
                // The input list is optional; when it is absent or an item is missing from it,
                // that item keeps the values loaded from the service.
                var inputItems = param.InputParam as IList<CRMInventoryItemDto>;
                var items = await _crmInventoryService.LoadInventoryCreateOfferInfo(param.ItemIds);

                // This pattern matches any non-null list, including an empty one, so an empty list
                // still calls LoadByIds with an empty array.
                if (param.CustomerIds is { Count: >= 0})
                {
                    var contacts = await CustomerService.LoadByIds(param.CustomerIds.ToArray());
                    customersToEmail = contacts.Select(x => (NameDto)x).ToList();
                }

                InventoryItems = items.Select(x =>
                {
                    // Items are matched to input rows by Id. With duplicate Ids the first input
                    // row wins.
                    var item = inputItems?.FirstOrDefault(i => i.Id == x.Id);
                    if (item != null)
                    {
                        // A null UnitPrice or SuggestedQty becomes 0 and overwrites the loaded
                        // value, because the row exists.
                        x.Price = item.UnitPrice.GetValueOrDefault();
                        x.SuggestedQty = item.SuggestedQty.GetValueOrDefault();
                    }
                    // Each item gets a freshly resolved view model with this panel as parent, so
                    // items can reach the panel's state.
                    var inventoryItem = DependencyLocatorBase.Resolve<CRMInventoryCreateOfferInventoryItemViewModel>();
                    inventoryItem.ParentViewModel = this;
                    inventoryItem.Model = x;
                    // SuggestedPrice is set only from an input row; otherwise the item view model
                    // keeps whatever value it derives on its own.
                    if (item != null) inventoryItem.SuggestedPrice = item.SuggestedPrice;
                    return inventoryItem;
                }).ToList();

                ObjectType = BusinessObjectType.Inventory;
                EmailTemplateActionType = OMS.Shared.Common.Enums.EmailTemplate.EmailTemplateActionType.SendEmail;
                OfferName = param.OfferName;
                CanEditOwners = true;
                // InitCustomerContacts is async void and is not awaited. InitData goes on and
                // clears the busy state while owner rows may still be loading.
                InitCustomerContacts(customersToEmail);
                GroupId = param.GroupId;
                RaisePropertyChanged(() => GroupId);
            }
            finally
            {
                Wait(false);
            }
        }

        /// <summary>
        /// Resets the offer-specific state after the base reset, so the next InitData starts on the
        /// Inventory tab with no items or name.
        /// </summary>
        protected override void ClearDataInternal()
        {
            base.ClearDataInternal();

            OfferName = null;
            SelectedTabMenu = CrmInventoryOverviewCreateOfferTabMenu.Inventory;
            InventoryItems = null;
            SelectedCustomerType = null;
        }

        protected override bool CanSave()
        {
            // Saving also requires at least one owner row; an offer with no recipients cannot be
            // saved.
            return base.CanSave() &&
                   OwnerContacts.Count > 0;
        }

        protected override async Task Save()
        {
            // Awaited before anything else, so it completes before the busy state is set and any
            // data is read.
            await this.TryFlushAsync();
            Wait(true);
            try
            {
                if (AttachmentFiles is not null)
                {
                    // All attachment paths are checked together before any upload starts, so a
                    // failed check uploads nothing and shows the error.
                    if (!FileHelperEx.CheckFilesSize(MaxFileSize, AttachmentFiles.Select(x => x.Model.FilePath).ToArray()))
                    {
                        _messageDialog.Show(OMS.Resources.Dictionary.SizeOfAttachmentsShouldNotExceed25Mb, MessageType.Error);
                        return;
                    }
                    foreach (var selectedFile in AttachmentFiles)
                    {
                        var saveFileModel = new FileStreamModel { FileInfo = selectedFile.Model };

                        // The stream is opened read-only and disposed once the awaited upload
                        // returns.
                        using (var stream = new FileStream(selectedFile.Model.FilePath, FileMode.Open, FileAccess.Read))
                        {
                            saveFileModel.File = stream;

                            // The storage id is written back into the attachment's model, and
                            // FileIds below reads it from there. If a later upload throws, earlier
                            // files keep their ids.
                            selectedFile.Model.Id = await _fileStorageService.Save(saveFileModel);
                        }
                    }
                }

                var emails = await ComposeEmails();
                // Model.Id.Value throws for an item without an Id. Only the id and the per-item
                // flags, price and quantity are sent, not the full item.
                var items = InventoryItems.Select(x => new CRMInventoryOfferItemDto
                {
                    ItemId = x.Model.Id.Value,
                    ShowQtyAndTotalAtPdf = x.ShowQtyAndTotalAtPdf,
                    ShowLotNumberAtPdf = x.ShowLotNumberAtPdf,
                    SuggestedPrice = x.SuggestedPrice,
                    SuggestedQty = x.SuggestedQty,
                }).ToList();

                var createOfferModel = new CRMCreateInventoryOfferDto
                {
                    Emails = emails,
                    OfferName = OfferName,
                    InventoryOfferGroupId = GroupId,
                    Items = items,
                    FileIds = AttachmentFiles?
                        .Where(x => x.Model != null && x.Model.Id.HasValue)
                        .Select(x => x.Model.Id!.Value)
                        .ToList()
                };
                
                if (await _crmInventoryService.CreateOffer(createOfferModel))
                {
                    // On a false result the panel stays open with its data, and the finally block
                    // still ends the busy state.
                    ClosePanel();
                }
            }
            finally
            {
                Wait(false);
            }
        }

        protected override async Task<IList<EmailModel>> ComposeEmails()
        {
            var emails = new List<EmailModel>();
            // Template ids are collected without duplicates, so all templates are fetched in one
            // Load call, not one per owner.
            var emailTemplateIds = OwnerContacts
                .Where(x => x.SelectedEmailTemplate?.Id != null)
                .Select(x => x.SelectedEmailTemplate.Id.Value)
                .Distinct()
                .ToList();
            var emailTemplates = await EmailTemplateService.Load(emailTemplateIds);

            foreach (var owner in OwnerContacts)
            {
                // Rows with no owner or an owner without an Id produce no email.
                if (owner.SelectedOwner is { Id: not null })
                {
                    // Entries are split on ";" with empty pieces dropped and each one trimmed. An
                    // empty, null or all-separator ContactCardTo leaves an empty list, and that row
                    // is skipped.
                    var data = (owner.ContactCardTo ?? string.Empty).Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries)
                        .Select(x => x.Trim()).ToList();
                    var firstContact = data.FirstOrDefault();
                    if (firstContact == null)
                        continue;

                    // When a row has no template, or its template was not returned, the subject
                    // and body fall back to DefaultSubject and DefaultEmailBody.
                    var emailTemplate = emailTemplates.FirstOrDefault(x => x.Id == owner.SelectedEmailTemplate?.Id);
                    // The first address goes to To and the rest to Copy. For example, "a@x;
                    // b@y;;a@x" splits into [a@x, b@y, a@x], giving To = a@x and Copy = [b@y];
                    // every repeat of the first address is dropped from Copy.
                    var email = new EmailModel
                    {
                        Subject = emailTemplate?.Subject ??
                                  DefaultSubject,
                        Body = emailTemplate?.EmailText ??
                               DefaultEmailBody,
                        BusinessObjectType = BusinessObjectType.Inventory,
                        Copy = data.Where(x => x != firstContact),
                        To = firstContact,
                        ScheduleDate = ScheduleDate?.ToUniversalTime(),
                        NeedToParseEmailBody = true,
                        NeedToAttachPdf = true,
                        CustomerId = owner.SelectedOwner.Id.Value,
                        IsSent = false
                    };

                    emails.Add(email);
                }
            }

            return emails;
        }

        private bool CanSetPrice() => InventoryItems != null && InventoryItems.Any(x => x.Selected);

        /// <summary>
        /// Applies a percent markup to SuggestedPrice on each selected item. For example, 10 on a
        /// price of 50 gives 50 + (10 / 100) * 50 = 55.
        /// </summary>
        private void ShowItemMarkupDialog()
        {
            // The dialog reads its settings from this ViewParams entry, so it must be set before
            // the dialog is shown.
            ViewParams["InputParameter"] = new CRMInventorySetPriceDialogModel
            {
                ShowPositiveNegativeSymbols = false,
                Description = "Markup on all selected items",
                Title = OMS.Resources.Dictionary.t_ItemMarkup
            };
            var result = _navigationExplorer.ShowSetPriceDialog("BradeRo");
            // Prices change only when the dialog returns true and supplies a decimal. A cancel or
            // any other result leaves them unchanged.
            if (result.Result.HasValue && result.Result.Value && result.HasOutputResult<decimal>())
            {
                var percent = result.GetOutputResult<decimal>();

                InventoryItems
                    .Where(x => x.Selected)
                    .ForEach(x => x.SuggestedPrice += (percent / 100) * x.SuggestedPrice);
            }
        }

        /// <summary>
        /// Same flow as the markup dialog, but it changes Price and allows signed input. For
        /// example, -20 on a Price of 100 gives 100 + (-20 / 100) * 100 = 80.
        /// </summary>
        private void ShowSetPriceDialog()
        {
            ViewParams["InputParameter"] = new CRMInventorySetPriceDialogModel
            {
                ShowPositiveNegativeSymbols = true,
                Description = "Markup on all selected items",
                Title = OMS.Resources.Dictionary.t_Change_Price
            };
            var result = _navigationExplorer.ShowSetPriceDialog("BradeRo");
            if (result.Result.HasValue && result.Result.Value && result.HasOutputResult<decimal>())
            {
                var percent = result.GetOutputResult<decimal>();

                InventoryItems
                    .Where(x => x.Selected)
                    .ForEach(x => x.Price += (percent / 100) * x.Price);
            }
        }

        /// <summary>
        /// Validates one picked file in order: extension, then size, then name clash. The first
        /// failing check shows a message, and the file is not added.
        /// </summary>
        private void AttachNewFile()
        {
            var file = FileHelperEx.SelectFile();
            if (string.IsNullOrEmpty(file))
                return;

            var fileExtension = Path.GetExtension(file);
            // The extension from Path.GetExtension includes its leading dot and is matched against
            // the list exactly as returned.
            if (EmailManager.NotAllowedFileExtensions.Contains(fileExtension))
            {
                _messageDialog.Show(string.Format(OMS.Resources.Dictionary.m_SendEmailFileExtensionError, string.Join(", ", EmailManager.NotAllowedFileExtensions)), MessageType.Error);
                return;
            }

            var fileName = Path.GetFileName(file);
            if (!FileHelperEx.CheckFilesSize(MaxFileSize, file))
            {
                _messageDialog.Show(OMS.Resources.Dictionary.YouCannotSendFileLargerThan25Mb, MessageType.Error);
                return;
            }

            AttachmentFiles ??= new ObservableRangeCollection<AttachFileViewModel>();

            // Duplicates are detected by file name only, with ordinal string equality. The same
            // name from another folder is rejected, while names differing only in letter case are
            // both accepted.
            var sameNameCount = AttachmentFiles.Count(x => x.FileName == fileName);
            if (sameNameCount > 0)
            {
                _messageDialog.Show("File already added", MessageType.Info);
                return;
            }

            // The file's size is read here for the model, and the date is set in UTC.
            var fileModel = new FileModel
            {
                FilePath = file,
                OriginalFileName = Path.GetFileName(file),
                FileSize = new FileInfo(file).Length,
                Date = DateTime.UtcNow
            };
            var attachFile = DependencyLocatorBase.DependencyContainer.Resolve<AttachFileViewModel>();
            // Initialize runs before the parent and model are assigned.
            attachFile.Initialize();
            attachFile.ParentViewModel = this;
            attachFile.Model = fileModel;
            AttachmentFiles.Add(attachFile);
        }

        private void DeleteFile(AttachFileViewModel file)
        {
            // A null argument is ignored. Removing an item that is not in the list does nothing.
            if (file is null)
                return;
            AttachmentFiles.Remove(file);
        }

        private async void InitCustomerContacts(IList<NameDto> customersToEmail = null)
        {
            // A null customersToEmail falls back to the first page of active customers. InitData
            // always passes a non-null list, so that fallback only applies to other callers.
            // x.Id.Value throws if any entry has no Id.
            var contacts = customersToEmail ?? (await CustomerService.SearchCustomersByName(new SearchFilterModel()))
                .Select(x => new NameDto { Id = x.Id, Name = x.DisplayName }).ToList();
            // Each contact becomes one owner row for the base class; the rows are what
            // ComposeEmails later iterates as OwnerContacts.
            await InitOwnerContacts(contacts.Select(x => new BulkSendEmailOrderModel
            {
                OwnerId = x.Id.Value,
                OwnerName = x.Name
            }).ToList());
        }
    }
}
