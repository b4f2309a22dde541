/*
 * Backs the window that sends an email or SMS about an order-like record. It reads a
 * SendEmailModel and an IsSms flag from the view parameters. It then fills the sender, recipients,
 * template, shortcuts and attachments, and sends through EmailManager or SmsManager. Recipients
 * live twice: as selected contact collections and as "; "-joined address strings. Assigning a
 * collection rebuilds its string, and the send reads only the strings. Every send command goes
 * through SendInternal, which checks the attachments and company settings, builds one
 * EmailManagerModel and reports success so the caller closes its window or dialog. Sender options
 * fetched per order decide the From choice, the locked-field help texts and the BCC addresses
 * added up front.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Attributes;
using OMS.Core.Providers;
using OMS.Domain.Enums;
using OMS.Domain.Models;
using OMS.Domain.Models.Contact;
using OMS.Domain.Models.Customer.ContactCards;
using OMS.Domain.Models.Dictionary;
using OMS.Domain.Models.Email;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Invoice;
using OMS.Domain.Models.Vendor.ContactCard;
using OMS.Managers.Email;
using OMS.Managers.Email.Models;
using OMS.Managers.Sms;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.EmailTemplate;
using OMS.Models.Shared.Email;
using OMS.Models.Shared.Extensions;
using OMS.Models.Shared.Filter.Customer;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Settings.Helpers;
using OMS.Models.Shared.Storage;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.User;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Enums.Notification;
using OMS.Shared.Common.Enums.Storage;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Emails;
using OMS.Shared.Common.Providers.Smtp;
using OMS.UserControls.Dialogs;
using OMS.Utils;
using OMS.Utils.Exceptions;
using OMS.Utils.Extensions;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Extensions;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using ParseException = MimeKit.ParseException;
using System.Threading.Tasks;
using System.Windows;
using Constants = OMS.Shared.Common.Constants;
using PageType = OMS.Domain.Enums.PageType;

namespace OMS.ViewModels
{
    /// <summary>
    /// EditorFlush is the IHasEditorFlush hook. SendInternal awaits this.TryFlushAsync() before it
    /// reads EmailText into the outgoing message.
    /// </summary>
    public class SendEmailViewModel : EditViewModel<SendEmailModel>, IHasEditorFlush
    {
        private readonly EmailManager _sendEmailManager;

        private readonly VendorService _vendorService;

        private readonly CustomerService _customerService;

        private readonly EmailTemplateService _emailTemplateService;

        private readonly UserService _userService;

        private readonly IEmailService _emailService;

        private readonly MessageDialog _messageDialog;

        private readonly LoggerFactory _loggerFactory;

        private readonly FileStorageService _fileStorageService;

        private readonly UniqueFileNameChecker _uniqueFileNameChecker;

        private readonly NavigationExplorer _navigationExplorer;

        private readonly CompanySettingsProvider _companySettingsProvider;

        private readonly SmsManager _smsManager;

        private readonly OMS.Core.Base.Security.SecurityManager _securityManager;

        private readonly IAppConfig _appConfig;

        /// <summary>
        /// Decides the sender choice that goes out, builds the footer text and finds which
        /// effective BCC addresses are not yet listed. SenderChoiceToSend, SendFooterText and
        /// PrefillEffectiveBcc all delegate to it.
        /// </summary>
        private readonly ISendEmailSenderResolutionHelper _sendEmailSenderResolutionHelper;

        private EmailTemplateDto _selectedEmailTemplate;

        private ObservableRangeCollection<EmailTemplateDto> _emailTemplates;

        private ObservableRangeCollection<EmailShortcutDto> _emailShortcuts;

        /// <summary>
        /// Set only in InitViewParamsInternal and exposed through a getter-only property. After
        /// that it switches contact filtering, template and shortcut lookup, several validation
        /// rules and the send path between SMS and email.
        /// </summary>
        private bool _isSms;

        private string _from;

        private string _subject;

        private string _emailText;

        /// <summary>
        /// Keyed by full path, with the bare file name as value. The key is what the size checks,
        /// the existence check and the outgoing FilePath use. The value is what the extension check
        /// at send time reads.
        /// </summary>
        private ObservableDictionary<string, string> _attachmentFiles;

        private bool _hideEnvelope;

        private bool _hideEmailTemplate;

        private ObservableCollection<IContactCardShortModel> _contactCards;

        private ObservableCollection<IContactCardShortModel> _selectedContactCardTo;

        private ObservableCollection<IContactCardShortModel> _selectedContactCardCc;

        private ObservableCollection<IContactCardShortModel> _selectedContactCardBcc;

        private string _contactCardTo;

        private string _contactCardCc;

        private string _contactCardBcc;

        private DateTime? _scheduleDate;

        private string _emailEditorUrl;

        /// <summary>
        /// Limit handed to FileHelperEx.CheckFilesSize for the whole attachment set at send time.
        /// AddAttachment uses the same number in a local variable named in bytes.
        /// </summary>
        private const int MaxFileSize = 25000000;

        /// <summary>
        /// Stays null until InitOutgoingSenderOptions stores a result, and also stays null when
        /// that call is skipped or fails. While it is null, HasRow and HasConfiguredSender read
        /// false, and AllowChangeSender and AllowChangeBcc read true.
        /// </summary>
        private GetOutgoingEmailSenderOptionsResultModel _senderOptions;

        /// <summary>
        /// Built only when the order has both a settings row and a configured sender; otherwise it
        /// stays null.
        /// </summary>
        private ObservableCollection<OutgoingEmailSenderOption> _fromOptions;

        private OutgoingEmailSenderOption _selectedFromOption;

        /// <summary>
        /// Only stores the services. All loading happens in InitializeInternal, which runs
        /// InitEmail, LoadEmailShortcuts, InitOutgoingSenderOptions and PrefillEffectiveBcc in that
        /// order.
        /// </summary>
        public SendEmailViewModel(IValidationManager validationManager, ViewParams viewParams, VendorService vendorService,
            NavigationManager navigationManager, CustomerService customerService, Messenger messenger,
            NavigationExplorer navigationExplorer, EmailTemplateService emailTemplateService,
            EmailManager sendEmailManager, UserService userService, IEmailService emailService,
            MessageDialog messageDialog, LoggerFactory loggerFactory, FileStorageService fileStorageService,
            UniqueFileNameChecker uniqueFileNameChecker, CompanySettingsProvider companySettingsProvider,
            SmsManager smsManager, OMS.Core.Base.Security.SecurityManager securityManager, IAppConfig appConfig,
            ISendEmailSenderResolutionHelper sendEmailSenderResolutionHelper)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _vendorService = vendorService;
            _customerService = customerService;
            _userService = userService;
            _emailService = emailService;
            _messageDialog = messageDialog;
            _navigationExplorer = navigationExplorer;
            _emailTemplateService = emailTemplateService;
            _sendEmailManager = sendEmailManager;
            _loggerFactory = loggerFactory;
            _fileStorageService = fileStorageService;
            _uniqueFileNameChecker = uniqueFileNameChecker;
            _companySettingsProvider = companySettingsProvider;
            _smsManager = smsManager;
            _securityManager = securityManager;
            _appConfig = appConfig;
            _sendEmailSenderResolutionHelper = sendEmailSenderResolutionHelper;
        }

        /// <summary>
        /// CanAddNewContactCard turns this command off on Fulfillment pages. On other pages without
        /// a matching vendor or customer id, AddNewContactCard simply does nothing.
        /// </summary>
        public DelegateCommand AddNewContactCardCommand =>
            GetCommand(() => AddNewContactCardCommand, AddNewContactCard, CanAddNewContactCard);

        /// <summary>
        /// Paged search. The filter's Skip decides whether EmailTemplates is replaced or extended,
        /// and the returned bool says whether this page brought any templates.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchEmailTemplatesByNameCommand => GetAsyncCommand(() => SearchEmailTemplatesByNameCommand, SearchEmailTemplatesByNameAsync);

        public DelegateCommand OpenFileAttachmentCommand
        {
            get
            {
                return GetCommand(() => OpenFileAttachmentCommand, OpenFileAttachment);
            }
        }

        public DelegateCommand RemoveAttachmentCommand
        {
            get
            {
                return GetCommand(() => RemoveAttachmentCommand, RemoveAttachment);
            }
        }

        public DelegateCommand AddAttachmentCommand
        {
            get
            {
                return GetCommand(() => AddAttachmentCommand, AddAttachment);
            }
        }

        /// <summary>
        /// Sends with the sendToOutlook flag set to true and closes the hosting window only on
        /// success, so a failed or cancelled send keeps the form open.
        /// </summary>
        public AsyncDelegateCommand<BaseChildControl> SendToOutlookCommand => GetAsyncCommand(() => SendToOutlookCommand, SendToOutlook);

        /// <summary>
        /// The only send command with a can-execute check. CanSaveDialog blocks it while validation
        /// errors, handled or not, are present.
        /// </summary>
        public AsyncDelegateCommand<BaseDialogContent> SendDialogCommand => GetAsyncCommand(() => SendDialogCommand, SendDialog, CanSaveDialog);

        /// <summary>
        /// Same flag as SendToOutlookCommand, but on success it completes the dialog with true
        /// instead of closing a window.
        /// </summary>
        public AsyncDelegateCommand<BaseDialogContent> SendToOutlookDialogCommand => GetAsyncCommand(() => SendToOutlookDialogCommand, SendToOutlookDialog);

        /// <summary>
        /// Completes the dialog with null, which a caller can tell apart from the true that the
        /// successful sends set.
        /// </summary>
        public DelegateCommand CancelDialogCommand => GetCommand(() => CancelDialogCommand, CancelDialog);

        public bool IsSms => _isSms;

        /// <summary>
        /// Every contact offered for picking, already de-duplicated by address with case ignored.
        /// InitContacts assigns it, and the add-contact methods insert into it in sorted order.
        /// </summary>
        public ObservableCollection<IContactCardShortModel> ContactCards { get => _contactCards; set => _contactCards = value; }

        /// <summary>
        /// Required in both modes. The email-list rule is switched off for SMS, because there
        /// InitContacts writes each card's phone number into its Email field, and those numbers end
        /// up in this string.
        /// </summary>
        [RequiredRule(Order = 0)]
        [EmailListRule(Order = 2, IsDisableValidationProperty = nameof(IsSms))]
        public string ContactCardTo { get => _contactCardTo; set => SetProperty(() => ContactCardTo, ref _contactCardTo, value); }

        [EmailListRule(Order = 2, IsDisableValidationProperty = nameof(IsSms))]
        public string ContactCardCC { get => _contactCardCc; set => SetProperty(() => ContactCardCC, ref _contactCardCc, value); }

        [EmailListRule(Order = 2, IsDisableValidationProperty = nameof(IsSms))]
        public string ContactCardBCC { get => _contactCardBcc; set => SetProperty(() => ContactCardBCC, ref _contactCardBcc, value); }

        /// <summary>
        /// Assigning a collection rebuilds ContactCardTo from the cards' Email values joined by ";
        /// ", and assigning null clears it. Adding to the existing collection does not run this
        /// setter, so any code that calls Add must rebuild the string itself.
        /// </summary>
        public ObservableCollection<IContactCardShortModel> SelectedContactCardTo { get => _selectedContactCardTo; set { _selectedContactCardTo = value; ContactCardTo = value == null ? null : string.Join("; ", value.Select(x => x.Email)); } }

        public ObservableCollection<IContactCardShortModel> SelectedContactCardCC { get => _selectedContactCardCc; set { _selectedContactCardCc = value; ContactCardCC = value == null ? null : string.Join("; ", value.Select(x => x.Email)); } }

        public ObservableCollection<IContactCardShortModel> SelectedContactCardBCC { get => _selectedContactCardBcc; set { _selectedContactCardBcc = value; ContactCardBCC = value == null ? null : string.Join("; ", value.Select(x => x.Email)); } }

        /// <summary>
        /// Required, at most 256 characters, and checked as an address only for email.
        /// InitializeInternal fills it from the user's SMTP username.
        /// </summary>
        [RequiredRule(Order = 0)]
        [StringLengthRule(256, Order = 1)]
        [OMS.Attributes.EmailRule(Order = 2, IsDisableValidationProperty = nameof(IsSms))]
        public string From { get => _from; set => SetProperty(() => From, ref _from, value); }

        /// <summary>
        /// Required only for email. The length limit applies in both modes.
        /// </summary>
        [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(IsSms))]
        [StringLengthRule(256, Order = 1)]
        public string Subject { get => _subject; set => SetProperty(() => Subject, ref _subject, value); }

        /// <summary>
        /// The 170-character limit is checked only in SMS mode and reports the SMS-specific
        /// message. Email text has no length rule here.
        /// </summary>
        [StringLengthRule(170, Order = 0, IsEnableValidationProperty = nameof(IsSms), ErrorMessageCode = nameof(Resources.Dictionary.v_tooManyCharactersForSms))]
        public string EmailText { get => _emailText; set => SetProperty(() => EmailText, ref _emailText, value); }

        /// <summary>
        /// Null until InitializeInternal creates it from Model.FilePaths. The command handlers and
        /// CheckOrderReport assume initialization has already run.
        /// </summary>
        public ObservableDictionary<string, string> AttachmentFiles => _attachmentFiles;

        /// <summary>
        /// Set true by InitContacts for vendor pages when the current user has the
        /// UserSharedIfOwnerFalse role; in that case no vendor contacts are loaded.
        /// </summary>
        public bool HideEnvelope { get => _hideEnvelope; set => _hideEnvelope = value; }

        /// <summary>
        /// Set true by LoadEmailShortcuts when the model limits the visible shortcuts.
        /// </summary>
        public bool HideEmailTemplate { get => _hideEmailTemplate; set => _hideEmailTemplate = value; }

        /// <summary>
        /// Copied into EmailManagerModel.ScheduleDate. A send that comes back as scheduled counts
        /// as success in SendInternal.
        /// </summary>
        public DateTime? ScheduleDate { get => _scheduleDate; set => _scheduleDate = value; }

        public string EmailEditorUrl => _emailEditorUrl;

        public Func<Task> EditorFlush { get; set; }

        public ObservableRangeCollection<EmailShortcutDto> EmailShortcuts { get => _emailShortcuts; set => _emailShortcuts = value; }

        /// <summary>
        /// Filled by InitEmail from the owner-specific or default template lookup. Its Id, or null
        /// when none was found, is sent as EmailTemplateId.
        /// </summary>
        public virtual EmailTemplateDto SelectedEmailTemplate { get => _selectedEmailTemplate; set => SetProperty(() => SelectedEmailTemplate, ref _selectedEmailTemplate, value); }

        /// <summary>
        /// Replaced when a search starts at Skip 0 and extended with AddRange for later pages.
        /// </summary>
        public ObservableRangeCollection<EmailTemplateDto> EmailTemplates { get => _emailTemplates; set => SetProperty(() => EmailTemplates, ref _emailTemplates, value); }

        /// <summary>
        /// Maps the page to the business object type used for the send, the auto CC and BCC
        /// settings, the sender options and the help texts. For example, Estimate gives SaleQuote
        /// and RequisitionOrder gives PurchaseOrderRequest. Any page not listed throws, so each
        /// caller needs a page from this set.
        /// </summary>
        public BusinessObjectType GetBusinessObjectTypeBy(PageType pageType)
        {
            switch (pageType)
            {
                case PageType.PurchaseOrder:
                    return BusinessObjectType.PurchaseOrder;
                case PageType.ItemReceipt:
                    return BusinessObjectType.ItemReceipt;
                case PageType.Bills:
                    return BusinessObjectType.Bill;
                case PageType.Invoices:
                    return BusinessObjectType.Invoice;
                case PageType.SalesOrders:
                    return BusinessObjectType.SaleOrder;
                case PageType.Estimate:
                    return BusinessObjectType.SaleQuote;
                case PageType.ShipOrder:
                    return BusinessObjectType.ShipOrder;
                case PageType.WorkOrder:
                    return BusinessObjectType.WorkOrder;
                case PageType.SubWorkOrder:
                    return BusinessObjectType.SubWorkOrder;
                case PageType.Payment:
                    return BusinessObjectType.Payment;
                case PageType.Credit:
                    return BusinessObjectType.Credit;
                case PageType.Crew:
                    return BusinessObjectType.Crew;
                case PageType.AdditionalFee:
                    return BusinessObjectType.AdditionalFee;
                case PageType.RequisitionOrder:
                    return BusinessObjectType.PurchaseOrderRequest;
                case PageType.Fulfillment:
                    return BusinessObjectType.Fulfillment;
                case PageType.ProductionWorkOrder:
                    return BusinessObjectType.Production;
                case PageType.AccountsPayableDigest:
                    return BusinessObjectType.AccountsPayableDigest;
                case PageType.CustomerServiceTicket:
                    return BusinessObjectType.CustomerServiceIssue;
                case PageType.ProuctionWeb:
                    return BusinessObjectType.ProductionWeb;
                default:
                    throw new System.ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Covers only six pages. For example, Credit gives CustomerCredit and ProductionWorkOrder
        /// gives Production, and every other page throws ArgumentOutOfRangeException.
        /// </summary>
        public StorageSourceType GetStorageSourceTypeBy(PageType pageType)
        {
            switch (pageType)
            {
                case PageType.Invoices:
                    return StorageSourceType.Invoice;
                case PageType.SalesOrders:
                    return StorageSourceType.SaleOrder;
                case PageType.Credit:
                    return StorageSourceType.CustomerCredit;
                case PageType.WorkOrder:
                    return StorageSourceType.Workorder;
                case PageType.ShipOrder:
                    return StorageSourceType.ShipOrder;
                case PageType.ProductionWorkOrder:
                    return StorageSourceType.Production;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Syncs report files with the shortcuts named in the text. It takes the first path listed
        /// for COReportPath and for EarlyPayCsvPath, syncs the two lien-waiver shortcuts, and
        /// returns if either report path is empty. If the text or subject names the early-pay CSV
        /// shortcut, the CSV is attached, and the zip is attached only when the COReport shortcut
        /// is also named. Otherwise the CSV is removed and the zip attached.
        /// </summary>
        private void CheckOrderReport()
        {
            // Contains is called on both strings below and in AddFileByShortcut, so null values
            // become empty strings first.
            if (EmailText == null) EmailText = string.Empty;
            if (Subject == null) Subject = string.Empty;

            string zipPath = string.Empty;
            string csvPath = string.Empty;

            if (Model.ReportPaths.ContainsKey(EmailShortcutType.COReportPath))
            {
                zipPath = Model.ReportPaths[EmailShortcutType.COReportPath].FirstOrDefault();
            }

            if (Model.ReportPaths.ContainsKey(EmailShortcutType.EarlyPayCsvPath))
            {
                csvPath = Model.ReportPaths[EmailShortcutType.EarlyPayCsvPath].FirstOrDefault();
            }

            // Runs before the early return, so the lien-waiver files stay in sync even when either
            // report path is missing.
            AddFileByShortcut(EmailShortcutType.LienWaiverExpiringCompanyDocuments);
            AddFileByShortcut(EmailShortcutType.LienWaiverExpiringPaymentDocuments);

            if (string.IsNullOrEmpty(zipPath) || string.IsNullOrEmpty(csvPath))
            {
                return;
            }

            // Example: the text names the CSV shortcut but not COReport, so the zip path is
            // removed and the CSV path is added. If both shortcuts are named, both paths end up
            // attached, each added only if not already present.
            if (EmailText.Contains(EmailShortcutType.EarlyPayCsvPath.GetName()) ||
                Subject.Contains(EmailShortcutType.EarlyPayCsvPath.GetName()))
            {
                if (!EmailText.Contains(EmailShortcutType.COReport.GetName()) &&
                    !Subject.Contains(EmailShortcutType.COReport.GetName()))
                {
                    AttachmentFiles.Remove(zipPath);
                }
                else if (!AttachmentFiles.ContainsKey(zipPath))
                {
                    AttachmentFiles.Add(new KeyValuePair<string, string>(zipPath, Path.GetFileName(zipPath)));
                }

                if (!AttachmentFiles.ContainsKey(csvPath))
                {
                    AttachmentFiles.Add(new KeyValuePair<string, string>(csvPath, Path.GetFileName(csvPath)));
                }
            }
            else
            {
                // No CSV shortcut is named, so the CSV is dropped and the zip is kept or added.
                AttachmentFiles.Remove(csvPath);

                if (!AttachmentFiles.ContainsKey(zipPath))
                {
                    AttachmentFiles.Add(new KeyValuePair<string, string>(zipPath, Path.GetFileName(zipPath)));
                }
            }
        }

        /// <summary>
        /// Attaches each path listed for the shortcut when EmailText contains the shortcut's name,
        /// and removes it otherwise. Only the body is searched, not the subject. A shortcut with no
        /// entry in ReportPaths gives an empty list, and empty paths are skipped in both branches.
        /// </summary>
        private void AddFileByShortcut(Shared.Common.Enums.EmailTemplate.EmailShortcutType emailShortcut)
        {
            IList<string> paths = new List<string>();

            if (Model.ReportPaths.ContainsKey(emailShortcut))
            {
                paths = Model.ReportPaths[emailShortcut];
            }

            foreach(var path in paths)
            {
                if (!string.IsNullOrEmpty(path) && EmailText.Contains(emailShortcut.GetName()))
                {
                    if (!AttachmentFiles.ContainsKey(path))
                    {
                        AttachmentFiles.Add(new KeyValuePair<string, string>(path, Path.GetFileName(path)));
                    }
                }
                else if (!string.IsNullOrEmpty(path))
                {
                    AttachmentFiles.Remove(path);
                }
            }
        }

        /// <summary>
        /// SendInternal does all the checks and reports every failure itself. This wrapper only
        /// completes the dialog with true on success and leaves it open otherwise.
        /// </summary>
        private async Task<bool> SendToOutlookDialog(BaseDialogContent dialog)
        {
            var result = await SendInternal(true);

            if (result)
            {
                dialog?.DialogContainer.SetResult(true);
            }

            return result;
        }

        /// <summary>
        /// Unhandled errors block the send even when HasErrors reads false.
        /// </summary>
        protected virtual bool CanSaveDialog(BaseDialogContent dialog)
        {
            if (HasUnhandledErrors)
            {
                return false;
            }

            return !HasErrors;
        }

        /// <summary>
        /// Same as SendToOutlookDialog but sends with the flag off.
        /// </summary>
        private async Task<bool> SendDialog(BaseDialogContent dialog)
        {
            var result = await SendInternal(false);

            if (result)
            {
                dialog?.DialogContainer.SetResult(true);
            }

            return result;
        }

        /// <summary>
        /// Closes the window with Result true only after a send or schedule succeeds.
        /// </summary>
        private async Task<bool> SendToOutlook(BaseChildControl window)
        {
            var result = await SendInternal(true);

            if (result)
            {
                _navigationExplorer.CloseWindow(window, new OMS.View.Core.Models.CloseParameter() { Result = true });
            }

            return result;
        }

        /// <summary>
        /// Checks run in a fixed order before anything goes out: files that no longer exist, the
        /// zero-price invoice prompt, blocked extensions, then total size. Each refusal turns off
        /// the busy state and returns false. Only a message reported as sent or scheduled returns
        /// true, and only then is Model.Email rewritten.
        /// </summary>
        private async Task<bool> SendInternal(bool sendToOutlook)
        {
            // Flushing comes before the busy state and before any field is read, so editor content
            // not yet pushed into EmailText is included.
            await this.TryFlushAsync();

            Wait(true);

            // Starts as sent because the SMS branch never replaces it. An SMS send that throws
            // nothing therefore counts as success.
            var sendEmailResult = new SendEmailResult{IsSent = true};

            try
            {
                IList<string> nonCreatedFiles = CheckAttachmentsExistence();

                if (nonCreatedFiles.Any())
                {
                    // Any answer other than Yes stops the send. Yes removes the missing paths from
                    // AttachmentFiles itself, so they stay gone if the user edits and tries again.
                    var dialogResult = _messageDialog.Show("One or more linked files do not exist. Do you want to send email without a linked file(s)?", MessageType.Warning, MessageBoxButton.YesNo);
                    if (dialogResult != MessageBoxResult.Yes)
                    {
                        Wait(false);
                        return false;
                    }

                    foreach (var missedFile in nonCreatedFiles)
                    {
                        AttachmentFiles.Remove(missedFile);
                    }
                }

                // Prompts only when the company setting is on, the page is Invoices and the
                // template order is an InvoiceModel with at least one item whose Rate is 0.
                var saleOrderSettings = await _companySettingsProvider.Get();
                if (saleOrderSettings.PromptBeforeEmailingInvoiceWithZeroPriceItems &&
                    Model.PageType == PageType.Invoices)
                {
                    var invoice = Model.TemplateOrder as InvoiceModel;
                    if (invoice?.OrderItems != null && invoice.OrderItems.Any(x => x.Rate == 0))
                    {
                        var customModal = new DialogControl<MessageBoxResult>(typeof(SendEmailWarningDialog));
                        var dialogResult = await customModal.ShowDialog(MessageBoxButton.YesNo, null,
                            Resources.Dictionary.m_InvoiceContainsItemsWithZeroPrice);
                        // Cancel here stops the send and keeps the window open. Yes and No both
                        // go on to send.
                        if (dialogResult == MessageBoxResult.Cancel)
                        {
                            Wait(false);
                            return false;
                        }
                    }
                }

                // The check reads the extension from the stored file name, not from the path key.
                // One blocked file stops the whole send, and the message lists every blocked
                // extension.
                foreach (var file in AttachmentFiles)
                {
                    string fileext = Path.GetExtension(file.Value);

                    if (EmailManager.NotAllowedFileExtensions.Contains(fileext))
                    {
                        _messageDialog.Show(
                            string.Format(Resources.Dictionary.m_SendEmailFileExtensionError,
                                string.Join(", ", EmailManager.NotAllowedFileExtensions)),
                            MessageType.Error);
                        Wait(false);
                        return false;
                    }
                }

                // Measures all attached paths together against MaxFileSize, after any missing
                // files have been dropped above.
                if (!FileHelperEx.CheckFilesSize(MaxFileSize, AttachmentFiles.Select(x => x.Key).ToArray()))
                {
                    _messageDialog.Show(Resources.Dictionary.SizeOfAttachmentsShouldNotExceed25Mb, MessageType.Error);
                    Wait(false);
                    return false;
                }

                // The address fields are the joined strings, not the contact collections. The
                // sender choice and mode are computed from the selected From option at this
                // moment.
                var email = new EmailManagerModel
                {
                    BusinessObjectType = GetBusinessObjectTypeBy(Model.PageType),
                    ContactCardBCC = ContactCardBCC,
                    PageType = Model.PageType,
                    ContactCardCC = ContactCardCC,
                    ContactCardTo = ContactCardTo,
                    EmailText = EmailText,
                    FilePath = AttachmentFiles.Select(x => x.Key).ToArray(),
                    OrderId = Model.OrderId,
                    Subject = Subject,
                    TemplateOrder = Model.TemplateOrder,
                    ScheduleDate = ScheduleDate,
                    EmailTemplateId = SelectedEmailTemplate?.Id,
                    SenderChoice = SenderChoiceToSend,
                    ConfiguredSenderMode = ConfiguredSenderMode,
                };

                if (IsSms)
                {
                    await _smsManager.Send(email);
                }
                else
                {
                    bool isScriptProcessing = false;

                    // On the accounts-payable digest, the VendorsList display name wrapped in
                    // square brackets is replaced in the body by the "AdditionalData" view
                    // parameter, and isScriptProcessing is set. Without that parameter the body
                    // goes unchanged and the flag stays false. A null body stays null.
                    if (Model.PageType == PageType.AccountsPayableDigest)
                    {
                        if (ViewParams.HasValue<string>("AdditionalData"))
                        {
                            var vendors = ViewParams.Get<string>("AdditionalData");

                            var placeholder = "[" + AttributeHelper.GetDisplayName(EmailShortcutType.VendorsList) + "]";

                            email.EmailText = email.EmailText?.Replace(placeholder, vendors);

                            isScriptProcessing = true;
                        }
                    }

                    sendEmailResult = await _sendEmailManager.Send(email, sendToOutlook, isScriptProcessing, Model.NeedToEncodeHtml);

                    // The reason is shown only when the result is neither sent nor scheduled and
                    // carries a non-blank reason. Otherwise a failed result just returns false
                    // without a message.
                    if (!sendEmailResult.IsSent && !sendEmailResult.IsScheduled && !string.IsNullOrWhiteSpace(sendEmailResult.FailedReason))
                    {
                        _messageDialog.Show(sendEmailResult.FailedReason, MessageType.Warning);
                    }
                }
            }
            catch (ParseException e)
            {
                _loggerFactory.Logger.Error(e);
                _messageDialog.Show(Resources.Dictionary.m_openOutlookError, MessageType.Error);

                Wait(false);
                return false;
            }
            catch (Exception e)
            {
                _loggerFactory.Logger.Error(e);

                if (IsSms)
                {
                    _messageDialog.Show(Resources.Dictionary.m_SomethingWentWrong , MessageType.Error);
                }
                else
                {
                    _messageDialog.Show(Resources.Dictionary.m_SendEmailException, MessageType.Error);
                }

                Wait(false);
                return false;
            }

            Wait(false);
            // A scheduled message counts as success, so the window closes without sending right
            // away; the model its opener handed it then carries the To addresses it was sent to.
            if (sendEmailResult.IsSent || sendEmailResult.IsScheduled)
            {
                // Example: a To string holding two addresses separated by "; " becomes two trimmed
                // entries, and empty pieces from a trailing ";" are dropped. A null To leaves
                // Model.Email null.
                Model.Email = ContactCardTo?.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            }

            return sendEmailResult.IsSent || sendEmailResult.IsScheduled;
        }

        /// <summary>
        /// The default save path sends as a normal email, with the flag off, and closes the window
        /// with Result true only on success.
        /// </summary>
        protected override async Task<bool> Save(BaseChildControl window)
        {
            var result = await SendInternal(false);

            if (result)
                _navigationExplorer.CloseWindow(window, new OMS.View.Core.Models.CloseParameter() { Result = true });

            return result;
        }

        /// <summary>
        /// Reads IsSms once and then removes it from the parameters. From here on the mode is known
        /// only through the IsSms property.
        /// </summary>
        protected override void InitViewParamsInternal()
        {
            _isSms = ViewParams.Get<bool>("IsSms");
            ViewParams.RemoveParams("IsSms");
        }

        /// <summary>
        /// Takes the model its opener put under "SendEmailModel" and its files, the sender address,
        /// then the contacts and template of its vendor or customer, the shortcuts and the sender
        /// options, the effective BCC, which needs both, and last the To, CC and BCC text they make.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            // The model comes from the parameters before base initialization runs. Every later
            // step reads its page type, ids, file paths and shortcuts.
            Model = ViewParams.Get<SendEmailModel>("SendEmailModel");
            await base.InitializeInternal();

            _attachmentFiles = new ObservableDictionary<string, string>();
            // A null FilePaths gives no attachments, and each path is shown by its bare file name.
            foreach (var path in Model.FilePaths ?? Array.Empty<string>())
            {
                _attachmentFiles.Add(path, Path.GetFileName(path));
            }

            var smtpSettings = await _userService.LoadSmtpSettings();
            From = smtpSettings.SmtpUsername;

            // A vendor id wins over a customer id when both are set. With neither, contacts come
            // only from Model.Email and the default template is used.
            if (Model.VendorId.HasValue)
            {
                await InitEmail(Model.VendorId, UserType.Vendor);
            }
            else if (Model.CustomerId.HasValue)
            {
                await InitEmail(Model.CustomerId, UserType.Customer);
            }
            else
            {
                await InitEmail(null, UserType.Internal);
            }

            await LoadEmailShortcuts();
            await InitOutgoingSenderOptions();
            PrefillEffectiveBcc();
            // The picked contacts fill the address fields that the send reads.
            ContactCardTo = string.Join("; ", SelectedContactCardTo.Select(x => x.Email));
            // Rebuilding is needed because the auto CC entry, the auto BCC entry and the BCC
            // addresses from PrefillEffectiveBcc went in with Insert and Add, which do not run the
            // collection setters.
            ContactCardCC = string.Join("; ", SelectedContactCardCC.Select(x => x.Email));
            ContactCardBCC = string.Join("; ", SelectedContactCardBCC.Select(x => x.Email));

            return true;
        }

        /// <summary>
        /// Passes a list holding zero or one owner id to InitContacts, then loads the template for
        /// that owner type. The SMS flag reaches the customer and default template lookups but not
        /// the vendor one.
        /// </summary>
        private async Task InitEmail(long? ownerId, UserType userType)
        {
            var ownerIds = new List<long>();

            if (ownerId.HasValue) ownerIds.Add(ownerId.Value);

            await InitContacts(userType, ownerIds, Model.Email);

            switch (userType)
            {
                case UserType.Customer:

                    SelectedEmailTemplate = await _emailTemplateService.LoadCustomerTemplate(ownerId, Convert(Model.PageType), Model.EmailTemplateActionType, IsSms);
                    break;

                case UserType.Vendor:

                    SelectedEmailTemplate = await _emailTemplateService.LoadVendorTemplate(ownerId, Convert(Model.PageType), Model.EmailTemplateActionType);
                    break;

                default:

                    SelectedEmailTemplate = await _emailTemplateService.LoadDefaultTemplate(Convert(Model.PageType), Model.EmailTemplateActionType, IsSms);
                    break;
            }
        }

        /// <summary>
        /// Builds the offered contacts and the To, CC and BCC selections. Vendor and customer
        /// searches are narrowed by page through one flag on the filter. For email, cards are
        /// de-duplicated by address with case ignored, and the addresses in Model.Email become To
        /// entries. Every other listed contact goes to CC, and if To is still empty the first CC
        /// contact moves to To. Company auto CC and auto BCC are added last.
        /// </summary>
        private async Task InitContacts(UserType userType, IList<long> ownerIds, IEnumerable<string> emails)
        {
            IList<IContactCardShortModel> contactCards = new List<IContactCardShortModel>();

            if (userType == UserType.Vendor)
            {
                // Users with the UserSharedIfOwnerFalse role get no vendor search: the list stays
                // empty and the envelope is hidden.
                if (!_securityManager.CurrentUser.Roles.Contains(UserRoles.UserSharedIfOwnerFalse))
                {
                    var vendorContactCardFilterModel = new VendorContactCardFilterModel
                    {
                        VendorIds = ownerIds,
                        Name = string.Empty
                    };

                    // Only purchase order, item receipt, bill and credit pages set a filter flag;
                    // other pages search with none set.
                    switch (Model.PageType)
                    {
                        case PageType.PurchaseOrder:
                            vendorContactCardFilterModel.PurchaseOrder = true;
                            break;
                        case PageType.ItemReceipt:
                            vendorContactCardFilterModel.ItemReceipt = true;
                            break;
                        case PageType.Bills:
                            vendorContactCardFilterModel.Bill = true;
                            break;
                        case PageType.Credit:
                            vendorContactCardFilterModel.Credit = true;
                            break;
                    }

                    var vendorContactCardResult = await _vendorService.SearchShortContactCards(vendorContactCardFilterModel);

                    contactCards = vendorContactCardResult?.OfType<IContactCardShortModel>().ToList();
                }
                else
                {
                    HideEnvelope = true;
                }
            }
            else if (userType == UserType.Customer)
            {
                // The Phone flag asks the search for phone-bearing cards in SMS mode. The id falls
                // back to 0 when the owner list is empty.
                var filter = new CustomerContactCardFilter()
                {
                    CustomerId = ownerIds?.FirstOrDefault() ?? 0,
                    Name = string.Empty,
                    Phone = IsSms,
                };

                switch (Model.PageType)
                {
                    case PageType.Invoices:
                        filter.Invoice = true;
                        break;
                    case PageType.ShipOrder:
                        filter.ShipOrder = true;
                        break;
                    case PageType.SalesOrders:
                    // Estimates share the sale-order contact flag.
                    case PageType.Estimate:
                        filter.SaleOrder = true;
                        break;
                    case PageType.Payment:
                        filter.Payment = true;
                        break;
                }

                var customerContactCardResult = await _customerService.SearchShortContactCards(filter);

                contactCards = customerContactCardResult.OfType<IContactCardShortModel>().ToList();
            }

            var contactCardList = new ObservableCollection<IContactCardShortModel>();
            var contactCardToList = new ObservableCollection<IContactCardShortModel>();
            var contactCardCcList = new ObservableCollection<IContactCardShortModel>();
            var contactCardBccList = new ObservableCollection<IContactCardShortModel>();

            if (IsSms)
            {
                // Only customer cards can carry phone numbers here, so in SMS mode vendor cards
                // and cards without a phone or mobile are dropped.
                var customerContactCards = contactCards.OfType<CustomerContactCardShortModel>().Where(x => !string.IsNullOrWhiteSpace(x.Phone) || !string.IsNullOrWhiteSpace(x.Mobile)).ToList();
                foreach (var customerContactCard in customerContactCards)
                {
                    var phone = customerContactCard.Phone;
                    // Phone wins over Mobile. Example: Phone empty and Mobile set means the mobile
                    // number is used.
                    if (string.IsNullOrEmpty(phone)) phone = customerContactCard.Mobile;

                    if (!string.IsNullOrEmpty(phone))
                    {
                        // The number is written into Email, so the recipient strings,
                        // de-duplication and sending carry phone numbers in SMS mode. Only cards
                        // marked CheckedByDefault start in To, and Model.Email is ignored.
                        customerContactCard.Email = phone;

                        if (!contactCardList.Any(x => x.Email.Equals(phone, StringComparison.OrdinalIgnoreCase)))
                        {
                            contactCardList.Add(customerContactCard);
                            if (customerContactCard.CheckedByDefault) contactCardToList.Add(customerContactCard);
                        }
                    }
                }
            }
            else
            {
                // The first card with a given address wins. Later cards with the same address,
                // case ignored, are skipped.
                var contactCardsFiltered = contactCards.Where(x => !string.IsNullOrWhiteSpace(x.Email)).ToList();

                foreach (var customerContactCardShortModel in contactCardsFiltered)
                {
                    if (!contactCardList.Any(x => x.Email.Equals(customerContactCardShortModel.Email, StringComparison.OrdinalIgnoreCase)))
                    {
                        contactCardList.Add(customerContactCardShortModel);
                    }
                }

                if (emails == null) emails = new List<string>();
                foreach (var email in emails)
                {
                    // Addresses passed in by the opener that match no card get a card of their own
                    // whose name, email and title are the address. Every passed address goes into
                    // To.
                    var newContactCard = new ContactCardShortModel()
                    {
                        ContactName = email,
                        Email = email,
                        Title = email
                    };

                    if (!contactCardList.Any(x => x.Email.Equals(newContactCard.Email, StringComparison.OrdinalIgnoreCase)))
                    {
                        contactCardList.Add(newContactCard);
                    }

                    if (!contactCardToList.Any(x => x.Email.Equals(newContactCard.Email, StringComparison.OrdinalIgnoreCase)))
                    {
                        contactCardToList.Add(newContactCard);
                    }
                }
            }

            ContactCards = contactCardList;
            SelectedContactCardTo = contactCardToList;

            if (!IsSms)
            {
                // Example: the cards hold addresses A, B and C, and Model.Email holds B. To is B,
                // and CC is A and C, because the match is by address and not by object. In SMS
                // mode CC stays empty.
                foreach (var contactCard in ContactCards)
                {
                    if (!contactCardToList.Any(x => !string.IsNullOrEmpty(x.Email) && x.Email.Equals(contactCard.Email, StringComparison.OrdinalIgnoreCase)))
                    {
                        contactCardCcList.Add(contactCard);
                    }
                }
            }

            // Example: no opener addresses and cards A and B give To A and CC B. In SMS mode CC is
            // empty, so To is left as the CheckedByDefault cards.
            if (SelectedContactCardTo.Count == 0 && contactCardCcList.Count > 0)
            {
                var contact = contactCardCcList.FirstOrDefault();

                SelectedContactCardTo.Add(contact);

                contactCardCcList.Remove(contact);
            }

            SelectedContactCardCC = contactCardCcList;
            SelectedContactCardBCC = contactCardBccList;

            var settings = await _companySettingsProvider.Get();

            var businessObjectType = GetBusinessObjectTypeBy(Model.PageType);

            var autoCc = settings.GetAutoCcEmail(businessObjectType) ?? string.Empty;
            var autoBcc = settings.GetAutoBccEmail(businessObjectType) ?? string.Empty;

            // The auto CC setting is inserted as one card at the front of CC and the auto BCC
            // setting is appended to BCC. Each is taken as a single string, without splitting it
            // into separate addresses.
            if (!string.IsNullOrEmpty(autoCc))
            {
                var defaultCc = new ContactCardShortModel
                {
                    ContactName = "Default CC",
                    Email = autoCc,
                };

                SelectedContactCardCC.Insert(0, defaultCc);
            }

            if (!string.IsNullOrEmpty(autoBcc))
            {
                var defaultBcc = new ContactCardShortModel
                {
                    ContactName = "Default BCC",
                    Email = autoBcc,
                };

                SelectedContactCardBCC.Add(defaultBcc);
            }
        }

        /// <summary>
        /// Searches the templates of the page's business object type, choosing SMS or email
        /// templates by mode.
        /// </summary>
        private async Task<bool> SearchEmailTemplatesByNameAsync(SearchFilterModel filter)
        {
            var businessObjectType = Convert(Model.PageType);

            Shared.Common.Enums.EmailTemplate.EmailTemplateType emailTemplate = Shared.Common.Enums.EmailTemplate.EmailTemplateType.Email;
            if (IsSms) emailTemplate = Shared.Common.Enums.EmailTemplate.EmailTemplateType.Sms;


            var result = await _emailTemplateService.Search(filter, businessObjectType, null, emailTemplate);

            if (filter.Skip == 0)
            {
                EmailTemplates = new ObservableRangeCollection<EmailTemplateDto>(result);
            }
            else
            {
                EmailTemplates.AddRange(result);
            }

            return result.Any();
        }

        /// <summary>
        /// Maps the same pages to the same values as GetBusinessObjectTypeBy, but any other page
        /// falls back to PurchaseOrder instead of throwing. Template and shortcut lookups use this
        /// one.
        /// </summary>
        private BusinessObjectType Convert(PageType pageType)
        {
            var businessObjectType = BusinessObjectType.PurchaseOrder;
            switch (pageType)
            {
                case PageType.PurchaseOrder:
                    businessObjectType = BusinessObjectType.PurchaseOrder;
                    break;
                case PageType.ItemReceipt:
                    businessObjectType = BusinessObjectType.ItemReceipt;
                    break;
                case PageType.Bills:
                    businessObjectType = BusinessObjectType.Bill;
                    break;
                case PageType.Invoices:
                    businessObjectType = BusinessObjectType.Invoice;
                    break;
                case PageType.SalesOrders:
                    businessObjectType = BusinessObjectType.SaleOrder;
                    break;
                case PageType.Estimate:
                    businessObjectType = BusinessObjectType.SaleQuote;
                    break;
                case PageType.ShipOrder:
                    businessObjectType = BusinessObjectType.ShipOrder;
                    break;
                case PageType.Fulfillment:
                    businessObjectType = BusinessObjectType.Fulfillment;
                    break;
                case PageType.WorkOrder:
                    businessObjectType = BusinessObjectType.WorkOrder;
                    break;
                case PageType.SubWorkOrder:
                    businessObjectType = BusinessObjectType.SubWorkOrder;
                    break;
                case PageType.Payment:
                    businessObjectType = BusinessObjectType.Payment;
                    break;
                case PageType.Credit:
                    businessObjectType = BusinessObjectType.Credit;
                    break;
                case PageType.Crew:
                    businessObjectType = BusinessObjectType.Crew;
                    break;
                case PageType.AdditionalFee:
                    businessObjectType = BusinessObjectType.AdditionalFee;
                    break;
                case PageType.RequisitionOrder:
                    businessObjectType = BusinessObjectType.PurchaseOrderRequest;
                    break;
                case PageType.ProductionWorkOrder:
                    businessObjectType = BusinessObjectType.Production;
                    break;
                case PageType.ProuctionWeb:
                    businessObjectType = BusinessObjectType.ProductionWeb;
                    break;
                case PageType.CustomerServiceTicket:
                    businessObjectType = BusinessObjectType.CustomerServiceIssue;
                    break;
                case PageType.AccountsPayableDigest:
                    businessObjectType = BusinessObjectType.AccountsPayableDigest;
                    break;
            }

            return businessObjectType;
        }

        private async Task LoadEmailShortcuts()
        {
            var businessObjectType = Convert(Model.PageType);
            var scriptShortcuts = await _emailTemplateService.LoadEmailShortcuts(businessObjectType, IsSms);

            // When the opener limits the shortcuts, only the loaded shortcuts whose type is in
            // that list are offered, and the template picker is hidden. An empty or null list
            // offers everything loaded.
            if (Model.VisibleShortcuts?.Count > 0)
            {
                var availableShortcuts = scriptShortcuts.Where(x => Model.VisibleShortcuts.Any(y => y == x.ShortcutType)).ToList();
                EmailShortcuts = new ObservableRangeCollection<EmailShortcutDto>(availableShortcuts);
                HideEmailTemplate = true;
            }
            else
            {
                EmailShortcuts = new ObservableRangeCollection<EmailShortcutDto>(scriptShortcuts);
            }
        }

        /// <summary>
        /// Vendor contacts are added only on PurchaseOrder and ProductionWorkOrder pages with a
        /// vendor id. Customer contacts are added only on Invoices, SalesOrders, Estimate and
        /// ShipOrder pages with a customer id. Both helpers are async void, so this returns before
        /// their search completes.
        /// </summary>
        private void AddNewContactCard()
        {
            if (Model.PageType == PageType.PurchaseOrder || Model.PageType == PageType.ProductionWorkOrder)
            {
                if (Model.VendorId != null)
                {
                    AddNewVendorContactCard((long)Model.VendorId);
                }
            }

            if (Model.PageType == PageType.Invoices || Model.PageType == PageType.SalesOrders ||
                Model.PageType == PageType.Estimate || Model.PageType == PageType.ShipOrder)
            {
                if (Model.CustomerId != null)
                {
                    AddNewCustomerContactCard((long)Model.CustomerId);
                }
            }
        }

        private bool CanAddNewContactCard()
        {
            if (Model.PageType == PageType.Fulfillment)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Searches the customer's cards with one page flag set, using SaleOrder for every page
        /// besides Invoices, ShipOrder and Payment. It takes the first returned card whose
        /// SaleOrder flag is set, and adds it to the list and to To only if its address is not
        /// already listed.
        /// </summary>
        private async void AddNewCustomerContactCard(long customerId)
        {
            var request = new CustomerContactCardRequest()
            {
                CustomerId = customerId,
            };

            switch (Model.PageType)
            {
                case PageType.Invoices:
                    request.Invoice = true;
                    break;
                case PageType.ShipOrder:
                    request.ShipOrder = true;
                    break;
                case PageType.Payment:
                    request.Payment = true;
                    break;
                default:
                    request.SaleOrder = true;
                    break;
            }

            var result = await _customerService.SearchShortContactCards(new CustomerContactCardFilter(new CustomerContactCardRequest(request)));

            if (result?.Any() == true)
            {
                var newContactCard = result.FirstOrDefault(x=>x.SaleOrder);
                this.Wait(false);

                if (newContactCard != null && !_contactCards.Any(x => x.Email?.Equals(newContactCard.Email, StringComparison.OrdinalIgnoreCase) == true))
                {
                    _contactCards.InsertSorted(newContactCard);

                    SelectedContactCardTo.Add(newContactCard);
                    // The To addresses that the send reads are rebuilt with the added contact.
                    ContactCardTo = string.Join("; ", SelectedContactCardTo.Select(x => x.Email));
                }
            }
        }

        /// <summary>
        /// Searches the vendor's cards with the page flag and takes the first result.
        /// ProductionWorkOrder sets no flag. A card whose address, case ignored, is already listed
        /// is not added again.
        /// </summary>
        private async void AddNewVendorContactCard(long vendorId)
        {
            var vendorContactCardFilterModel = new VendorContactCardFilterModel
            {
                VendorIds = new List<long>() { vendorId },
                Name = string.Empty
            };

            switch (Model.PageType)
            {
                case PageType.PurchaseOrder:
                    vendorContactCardFilterModel.PurchaseOrder = true;
                    break;
                case PageType.ItemReceipt:
                    vendorContactCardFilterModel.ItemReceipt = true;
                    break;
                case PageType.Bills:
                    vendorContactCardFilterModel.Bill = true;
                    break;
                case PageType.Credit:
                    vendorContactCardFilterModel.Credit = true;
                    break;
            }

            // Busy state is turned off once the search returns, whatever it found.
            this.Wait();
            var result = await _vendorService.SearchShortContactCards(vendorContactCardFilterModel);
            this.Wait(false);

            if (result?.Any() == true)
            {
                var newContactCard = result.FirstOrDefault();

                if (newContactCard != null && !_contactCards.Any(x => x.Email?.Equals(newContactCard.Email, StringComparison.OrdinalIgnoreCase) == true))
                {
                    _contactCards.InsertSorted(newContactCard);

                    SelectedContactCardTo.Add(newContactCard);
                    // The To addresses that the send reads are rebuilt with the added contact.
                    ContactCardTo = string.Join("; ", SelectedContactCardTo.Select(x => x.Email));
                }
            }
        }

        /// <summary>
        /// True only when the To collection exists and holds at least one card.
        /// </summary>
        private bool ValidateSelectedContactCard()
        {
            return SelectedContactCardTo != null && SelectedContactCardTo.Any();
        }

        private void OpenFileAttachment(string path)
        {
            FileHelperEx.OpenFile(path);
        }

        /// <summary>
        /// Runs in order: an empty selection, a blocked extension, the chosen file alone over the
        /// limit, the files already attached over the limit, then a duplicate path. The first that
        /// applies shows its message and stops. The second size check measures only the files
        /// already in AttachmentFiles.
        /// </summary>
        private void AddAttachment()
        {
            var path = FileHelperEx.SelectFile();

            if (string.IsNullOrEmpty(path))
            {
                return;
            }

            var fileext = Path.GetExtension(path);

            if (EmailManager.NotAllowedFileExtensions.Contains(fileext))
            {
                _messageDialog.Show(string.Format(Resources.Dictionary.m_SendEmailFileExtensionError, string.Join(", ", EmailManager.NotAllowedFileExtensions)), MessageType.Error);
                return;
            }

            var maxSizeInbytes = 25000000L;
            if (!FileHelperEx.CheckFilesSize(maxSizeInbytes, new[] { path }))
            {
                _messageDialog.Show(Resources.Dictionary.YouCannotSendFileLargerThan25Mb, MessageType.Error);
                return;
            }

            if (!FileHelperEx.CheckFilesSize(maxSizeInbytes, AttachmentFiles.Select(x=>x.Key).ToArray()))
            {
                _messageDialog.Show(Resources.Dictionary.SizeOfAttachmentsShouldNotExceed25Mb, MessageType.Error);
                return;
            }

            if (AttachmentFiles.ContainsKey(path))
            {
                _messageDialog.Show(Resources.Dictionary.FileAlreadyAdded, MessageType.Warning);
                return;
            }

            AttachmentFiles.Add(path, Path.GetFileName(path));
        }

        /// <summary>
        /// Removing a path that is not attached leaves the collection unchanged.
        /// </summary>
        private void RemoveAttachment(string path)
        {
            AttachmentFiles.Remove(path);
        }

        /// <summary>
        /// Returns the attachment paths that File.Exists reports as absent, in the order they are
        /// attached. An empty list means all were found.
        /// </summary>
        private IList<string> CheckAttachmentsExistence()
        {
            var nonCreatedFiles = new List<string>();

            foreach (var file in AttachmentFiles)
            {
                if (!File.Exists(file.Key))
                {
                    nonCreatedFiles.Add(file.Key);
                }
            }

            return nonCreatedFiles;
        }

        private void CancelDialog(BaseDialogContent dialog)
        {
            dialog?.DialogContainer.SetResult(null);
        }


        /// <summary>
        /// Whether the order has a settings row for outgoing email. This gates the BCC help and
        /// PrefillEffectiveBcc.
        /// </summary>
        public bool HasRow => _senderOptions?.HasRow ?? false;

        public bool HasConfiguredSender => _senderOptions?.HasConfiguredSender ?? false;

        /// <summary>
        /// Defaults to true, so without sender options the From field stays editable.
        /// </summary>
        public bool AllowChangeSender => _senderOptions?.AllowChangeSender ?? true;

        public bool AllowChangeBcc => _senderOptions?.AllowChangeBcc ?? true;

        public ObservableCollection<OutgoingEmailSenderOption> FromOptions { get => _fromOptions; set => _fromOptions = value; }

        public OutgoingEmailSenderOption SelectedFromOption { get => _selectedFromOption; set => SetProperty(() => SelectedFromOption, ref _selectedFromOption, value); }

        /// <summary>
        /// Computed on every read from the current selection. SendInternal reads it once while
        /// building the message.
        /// </summary>
        public Shared.Common.Enums.OutgoingEmailSenderChoice SenderChoiceToSend =>
            _sendEmailSenderResolutionHelper.ResolveSenderChoiceToSend(HasRow, HasConfiguredSender, SelectedFromOption?.Choice);

        /// <summary>
        /// Falls back to the enum's default value when no options were loaded.
        /// </summary>
        public OutgoingEmailSendFromMode ConfiguredSenderMode => _senderOptions?.ConfiguredMode ?? default;

        public bool IsSenderLockedHelpVisible => HasConfiguredSender;

        /// <summary>
        /// Calls GetBusinessObjectTypeBy, so reading it throws for a page type that mapping does
        /// not list.
        /// </summary>
        public string SenderLockedHelpText => !AllowChangeSender
            ? string.Format(Resources.Dictionary.l_setByOutgoingEmails, GetBusinessObjectTypeBy(Model.PageType).GetEnumName())
            : Resources.Dictionary.l_sendEmailFromHelpUnlocked;

        /// <summary>
        /// Shown only when a settings row exists and forbids changing the BCC.
        /// </summary>
        public bool IsBccLockedHelpVisible => HasRow && !AllowChangeBcc;

        public string BccLockedHelpText => string.Format(Resources.Dictionary.l_setByOutgoingEmails, GetBusinessObjectTypeBy(Model.PageType).GetEnumName());

        /// <summary>
        /// Recomputed from the selected option's choice and address and the configured mode. It
        /// passes the server and personal footer texts for the helper to choose from.
        /// </summary>
        public string SendFooterText => _sendEmailSenderResolutionHelper.ResolveSendFooterText(
            HasConfiguredSender, SelectedFromOption?.Choice, ConfiguredSenderMode, SelectedFromOption?.Address,
            Resources.Dictionary.l_sendEmailFooterServer, Resources.Dictionary.l_sendEmailFooterMine);

        /// <summary>
        /// Skipped for SMS and for models without an order id. A RequestException is logged and
        /// leaves _senderOptions null, so the defaults apply. Other exceptions propagate to
        /// InitializeInternal. The choice list is built only when a row and a configured sender
        /// both exist.
        /// </summary>
        private async Task InitOutgoingSenderOptions()
        {
            if (IsSms || !Model.OrderId.HasValue)
            {
                return;
            }

            GetOutgoingEmailSenderOptionsResultModel result;
            try
            {
                result = await _emailService.GetOutgoingEmailSenderOptions(
                    GetBusinessObjectTypeBy(Model.PageType), Model.OrderId);
                _senderOptions = result;
            }
            catch (RequestException e)
            {
                _loggerFactory.Logger.Error(e);
                return;
            }

            if (!HasRow || !HasConfiguredSender)
            {
                return;
            }

            // When the configured and personal addresses are the same apart from case or outer
            // spaces, the configured option shows the bare address. Otherwise it uses the
            // configured label format.
            var configuredLabel = string.Equals(result.ConfiguredAddress?.Trim(), result.MineAddress?.Trim(), StringComparison.OrdinalIgnoreCase)
                ? result.ConfiguredAddress
                : string.Format(Resources.Dictionary.l_outgoingEmailSenderConfiguredFormat, result.ConfiguredAddress);
            
            string mineLabel = string.Format(Resources.Dictionary.l_outgoingEmailSenderMineFormat, result.MineAddress);

            var options = OutgoingEmailSenderHelper.BuildSenderOptions(configuredLabel, result.ConfiguredAddress, mineLabel, result.MineAddress);

            FromOptions = new ObservableCollection<OutgoingEmailSenderOption>(options);
            // The first option built is preselected, and its Choice drives SenderChoiceToSend and
            // the footer text.
            SelectedFromOption = FromOptions.FirstOrDefault();
        }

        /// <summary>
        /// Adds the BCC addresses the sender options require that are not already selected. It does
        /// nothing for SMS, for a missing settings row, or when none are missing. It runs after
        /// InitOutgoingSenderOptions, because until then HasRow is false.
        /// </summary>
        private void PrefillEffectiveBcc()
        {
            if (IsSms || !HasRow)
            {
                return;
            }

            var missing = _sendEmailSenderResolutionHelper.BuildMissingEffectiveBccNodes(
                SelectedContactCardBCC, _senderOptions?.EffectiveBccEmails);
            if (missing.Count == 0)
            {
                return;
            }

            if (SelectedContactCardBCC == null)
            {
                // Assigning a new collection runs the setter, which clears ContactCardBCC before
                // the nodes are added. InitializeInternal then rebuilds the string from the filled
                // collection.
                SelectedContactCardBCC = new ObservableCollection<IContactCardShortModel>();
            }

            foreach (var node in missing)
            {
                SelectedContactCardBCC.Add(node);
            }
        }
    }
}
