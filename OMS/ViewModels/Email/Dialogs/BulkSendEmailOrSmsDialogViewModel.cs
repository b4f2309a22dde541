/*
 * Runs a dialog that sends one email, or a set of SMS messages, to each customer in a list.
 * InitViewParamsInternal must first read the input model from the view parameters, because
 * InitializeInternal stops and returns false without it. Initialization loads a shared default
 * template, builds one item view model per customer, each with its own loaded template, and then
 * loads the shortcuts. The send command is enabled only while CanSave passes. It builds email or
 * SMS models from the items and the shared subject, text and schedule, sends them, and closes the
 * dialog with true on success or null on failure.
 */
using DevExpress.Xpf.Core.Native;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Newtonsoft.Json;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.EmailTemplate;
using OMS.Models.Shared.Invoice;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Email.Dialogs.Models;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using OMS.Shared.Common.Models.Emails;

namespace OMS.ViewModels.Email.Dialogs;

public class BulkSendEmailOrSmsDialogViewModel : EditViewModel
{
    private readonly EmailTemplateService _emailTemplateService;
    private readonly IEmailService _emailService;
    private readonly SmsService _smsService;
    
    /// <summary>
    /// Copied from the input model and exposed as IsSms, which switches the Subject and MessageText
    /// validation rules and selects the send path.
    /// </summary>
    private bool _isSms;
    private ObservableRangeCollection<BulkSendEmailOrSmsDialogItemViewModel> _items;
    private ObservableRangeCollection<EmailShortcutDto> _shortcuts;
    private BulkSendEmailOrSmsDialogModel _inputModel;
    private DateTime? _scheduleDate;
    
    // Template fields
    private ObservableRangeCollection<EmailTemplateDto> _emailTemplates;
    private EmailTemplateDto _selectedTemplate;
    
    private string _subject;
    private string _messageText;

    public BulkSendEmailOrSmsDialogViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager,
     Messenger messenger, EmailTemplateService emailTemplateService, IEmailService emailService, SmsService smsService) : base(validationManager, viewParams, navigationManager, messenger)
    {
        _emailTemplateService = emailTemplateService;
        _emailService = emailService;
        _smsService = smsService;
    }
    
    public AsyncDelegateCommand<SearchFilterModel> SearchEmailTemplatesByNameCommand => GetAsyncCommand(() => SearchEmailTemplatesByNameCommand, SearchEmailTemplatesByNameAsync);
    
    public AsyncDelegateCommand<BaseDialogContent> SendEmailsCommand => GetAsyncCommand(() => SendEmailsCommand, SendEmail, CanSave);
    
    public DelegateCommand CancelDialogCommand => GetCommand(() => CancelDialogCommand, CancelDialog);

    public bool IsSms => _isSms;

    /// <summary>
    /// The result the dialog closes with after a successful send.
    /// </summary>
    private object CloseBehavior => true;
    public ObservableRangeCollection<BulkSendEmailOrSmsDialogItemViewModel> Customers { get => _items; private set => _items = value; }
    public ObservableRangeCollection<EmailShortcutDto> Shortcuts { get => _shortcuts; private set => _shortcuts = value; }
    public DateTime? ScheduleDate { get => _scheduleDate; set => _scheduleDate = value; }
    
    // Template properties
    public ObservableRangeCollection<EmailTemplateDto> EmailTemplates { get => _emailTemplates; private set => SetProperty(() => EmailTemplates, ref _emailTemplates, value); }

    public EmailTemplateDto SelectedTemplate { get => _selectedTemplate; set => SetProperty(() => SelectedTemplate, ref _selectedTemplate, value); }

    /// <summary>
    /// A subject is required only for email, because the rule is disabled while IsSms is true. The
    /// 256-character cap applies in both modes.
    /// </summary>
    [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(IsSms))]
    [StringLengthRule(256, Order = 1)]
    public string Subject { get => _subject; set => SetProperty(() => Subject, ref _subject, value); }

    /// <summary>
    /// The 170-character limit is enabled only in SMS mode and has its own error code.
    /// </summary>
    [StringLengthRule(170, Order = 0, IsEnableValidationProperty = nameof(IsSms), ErrorMessageCode = "v_tooManyCharactersForSms")]
    public string MessageText { get => _messageText; set => SetProperty(() => MessageText, ref _messageText, value); }

    protected override void InitViewParamsInternal()
    {
        // When the key is absent, _inputModel stays null and InitializeInternal returns false.
        if (ViewParams.HasValue<BulkSendEmailOrSmsDialogModel>("InputModel"))
        {
            _inputModel = ViewParams.Get<BulkSendEmailOrSmsDialogModel>("InputModel");
            _isSms = _inputModel.IsSms;
        }
    }

    private async Task InitItems()
    {
        var customerViewModels = new List<BulkSendEmailOrSmsDialogItemViewModel>();
        foreach (var c in _inputModel.Items)
        {
            // Each row gets a new view model from the container. Model, ParentViewModel and
            // SelectedTemplate are set before Initialize runs, and each customer's template lookup
            // is awaited in turn.
            var vm = DependencyLocatorBase.DependencyContainer.Resolve<BulkSendEmailOrSmsDialogItemViewModel>();
            vm.Model = c;
            vm.ParentViewModel = this;
            vm.SelectedTemplate = await _emailTemplateService.LoadCustomerTemplate(c.CustomerId, _inputModel.Type, _inputModel.TemplateType, IsSms);
            await vm.Initialize();
            customerViewModels.Add(vm);
        }

        Customers = new ObservableRangeCollection<BulkSendEmailOrSmsDialogItemViewModel>(customerViewModels);
    }
    
    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();
        if (_inputModel == null)
        {
            return false;
        }

        Wait(true);
        // The shared template is loaded before the rows, so it is already set when the row view
        // models initialize.
        SelectedTemplate = await _emailTemplateService.LoadDefaultTemplate(_inputModel.Type, _inputModel.TemplateType, IsSms);
        await InitItems();
        await LoadEmailShortcuts();
        Wait(false);
        return true;
    }

    private async Task LoadEmailShortcuts()
    {
        var data = await _emailTemplateService.LoadEmailShortcuts(_inputModel.Type, IsSms);
        Shortcuts = new ObservableRangeCollection<EmailShortcutDto>(data);
    }

    private IList<EmailModel> ComposeEmails()
    {
        var emailModels = new List<EmailModel>();
        foreach (var c in Customers)
        {
            var emailContacts = c.EmailContactCardTo.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToList();
            var firstContact = emailContacts.First();
            var emailModel = new EmailModel
            {
                BusinessObjectType = c.OrderType,
                Copy = emailContacts.Where(x => x != firstContact),
                To = firstContact,
                NeedToParseEmailBody = true,
                NeedToAttachPdf = true,
                ScheduleDate = ScheduleDate?.ToUniversalTime(),
                EntityId = c.Model.OrderId,
                CustomerId = c.Model.CustomerId,
                AdditionalDataJson = JsonConvert.SerializeObject(new InvoiceEmailAdditionalDataDto { NeedAttachments = false }),
                Subject = Subject,
                Body = MessageText,
            };
            
            emailModels.Add(emailModel);
        }

        return emailModels;
    }
    
    private async Task<IList<SmsModel>> ComposeSmsModels()
    {
        var smsModels = new List<SmsModel>();
        
        // Collects the distinct ids of the templates the rows have chosen; rows with no template
        // or no id are skipped.
        var templateIds =Customers.Where(x => x.SelectedTemplate?.Id != null).Select(x => x.SelectedTemplate!.Id!.Value).Distinct().ToList();
        await _emailTemplateService.Load(templateIds);
    
        foreach (var c in Customers)
        {
            // Creates one SMS per phone number. For example, "555-1; 555-2" yields two messages
            // for the same order.
            var phoneContacts = c.PhoneContactCardTo.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToList();
            
            foreach (var phoneContact in phoneContacts)
            {
                var smsModel = new SmsModel
                {
                    EntityType = c.OrderType,
                    To = phoneContact,
                    ScheduleDate = ScheduleDate?.ToUniversalTime(),
                    EntityId = c.Model.OrderId
                };
                
                // Sets the body in order of priority: the row's own template, then the shared
                // template but only when MessageText is blank, and otherwise MessageText. For
                // example, a row with no template, a shared template and the text "Hi" gets "Hi".
                if (c.SelectedTemplate != null)
                {
                    smsModel.Body = c.SelectedTemplate.EmailText;
                }
                else if (SelectedTemplate != null && string.IsNullOrWhiteSpace(MessageText))
                {
                    smsModel.Body = SelectedTemplate.EmailText;
                }
                else
                {
                    smsModel.Body = MessageText;
                }
                
                smsModels.Add(smsModel);
            }
        }
        
        return smsModels;
    }

    /// <summary>
    /// Closes the dialog with a null result; nothing is sent.
    /// </summary>
    private void CancelDialog(BaseDialogContent dialog) => dialog?.DialogContainer.SetResult(null);
    
    private async Task<bool> SendEmail(BaseDialogContent dialog)
    {
        if (IsSms)
        {
            var models = await ComposeSmsModels();
            var success = await _smsService.BulkCreate(models);
            // On success the dialog closes with CloseBehavior (true). On failure it closes with
            // null, and the command result reports the failure.
            dialog.DialogContainer.SetResult(success ? CloseBehavior : null);
            return success;
        }
        else
        {
            var models = ComposeEmails();
            // GroupByEntityId is passed from the input model straight to the email service.
            var success = await _emailService.Save(models, _inputModel.GroupByEntityId);
            dialog.DialogContainer.SetResult(success ? CloseBehavior : null);
            return success;
        }
    }
    
    private bool CanSave(BaseDialogContent dialog)
    {
        // Stays disabled until InitItems has created the rows, and while the dialog or any row has
        // errors.
        if (HasUnhandledErrors || _items == null || _items.Any(x => x.HasUnhandledErrors) || _items.Any(x => x.HasErrors))
        {
            return false;
        }

        // Each row needs some body: its own template, the shared template or non-blank text. If
        // any row has no template and there is no shared template and the text is blank, sending
        // is blocked.
        if (_items.Any(x => x.SelectedTemplate == null) && SelectedTemplate == null && string.IsNullOrWhiteSpace(MessageText))
        {
            return false;
        }

        return !HasErrors;
    }
    
    private async Task<bool> SearchEmailTemplatesByNameAsync(SearchFilterModel filter)
    {
        // SMS mode searches SMS templates; otherwise the search covers email templates.
        var type = EmailTemplateType.Email;
        
        if (IsSms)
        {
            type = EmailTemplateType.Sms;
        }

        var data = await _emailTemplateService.Search(filter, _inputModel.Type, null, type);

        // A search with Skip 0 replaces the list, and a later page appends to it.
        if (filter.Skip == 0)
        {
            EmailTemplates = new ObservableRangeCollection<EmailTemplateDto>(data);
        }
        else
        {
            EmailTemplates.AddRange(data);
        }

        // Returns false when the page came back empty, which signals that there are no more
        // results.
        return data.Any();
    }
}
