/*
 * Composes one email (subject, body, attachments and an optional template) and sends it through
 * MultiRecipientEmailSenderManager to a set of owners, each shown as its own
 * BulkSendEmailOwnerContactsViewModel row. InitData sets the model, builds one row per owner and
 * loads the default template and shortcuts. SelectionChanged recomputes SelectAll from those rows.
 * CanSave passes only when every row has a recipient and no errors, and Save hands the current
 * fields to the manager. Attachments are checked for blocked extensions, size and duplicate names
 * before being added.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.Managers.Email;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.EmailTemplate;
using OMS.Models.Shared.Storage;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Enums.Storage;
using OMS.Shared.Common.Models.Emails;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Email.Models;
using OMS.View.Email.ViewModels;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Crm.DetailedPanels.Models;
using OMS.ViewModels.Crm.Managers;
using OMS.Remote.Services.Dictionaries;
using OMS.Resources;

namespace OMS.ViewModels.Crm.DetailedPanels;

public class MultiRecipientEmailPanelViewModel :
    DetailedPanelViewModel<MultiRecipientEmailPanelModel>, IBulkSendEmailViewModel, ISelectableBaseViewModel
{
    private readonly EmailTemplateService _emailTemplateService;
    private readonly MultiRecipientEmailSenderManager _multiRecipientEmailSenderManager;
    /// <summary>
    /// Size limit handed to FileHelperEx.CheckFilesSize for each attached file; on failure the 25
    /// MB error message is shown.
    /// </summary>
    private const int MaxFileSize = 25000000;
    /// <summary>
    /// Has no setter on the property; SelectionChanged is the only place that updates it.
    /// </summary>
    private bool _selectAll;
    private ObservableRangeCollection<EmailShortcutDto> _emailShortcuts;
    private ObservableRangeCollection<BulkSendEmailOwnerContactsViewModel> _ownerContacts;
    private ObservableRangeCollection<EmailTemplateDto> _emailTemplates;
    private string _defaultSubject;
    private string _defaultEmailBody;
    private ObservableRangeCollection<AttachFileViewModel> _attachmentFiles;
    private EmailTemplateDto _selectedEmailTemplate;
    private readonly MessageDialog _messageDialog;
    private DateTime? _scheduleDate;

    public MultiRecipientEmailPanelViewModel(IValidationManager validationManager, ViewParams viewParams,
        NavigationManager navigationManager, Messenger messenger,
        MessageDialog messageDialog, EmailTemplateService emailTemplateService,
        MultiRecipientEmailSenderManager multiRecipientEmailSenderManager) : base(validationManager, viewParams,
        navigationManager, messenger)
    {
        _messageDialog = messageDialog;

        _emailTemplateService = emailTemplateService;
        _multiRecipientEmailSenderManager = multiRecipientEmailSenderManager;
    }

    public SimpleAsyncDelegateCommand AttachNewFileCommand
    {
        get
        {
            return GetAsyncCommand<SimpleAsyncDelegateCommand>( () =>
                AttachNewFileCommand, AttachNewFile );
        }
    }

    public DelegateCommand DeleteFileCommand
    {
        get
        {
            return GetCommand<DelegateCommand, AttachFileViewModel>( () =>
                DeleteFileCommand, DeleteFile );
        }
    }

    public AsyncDelegateCommand<SearchFilterModel> SearchEmailTemplatesByNameCommand
    {
        get
        {
            return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>( () =>
                SearchEmailTemplatesByNameCommand, SearchEmailTemplatesByNameAsync);
        }
    }

    /// <summary>
    /// Read-only; it reflects the last SelectionChanged call rather than being computed on each
    /// read.
    /// </summary>
    public bool SelectAll
    {
        get => _selectAll;
    }

    public EmailTemplateDto SelectedEmailTemplate { get => _selectedEmailTemplate; set => SetProperty(() => SelectedEmailTemplate, ref _selectedEmailTemplate, value); }

    public DateTime? ScheduleDate => _scheduleDate;

    public ObservableRangeCollection<EmailTemplateDto> EmailTemplates { get => _emailTemplates; set => SetProperty(() => EmailTemplates, ref _emailTemplates, value); }

    [RequiredRule(Order = 0)]
    public string DefaultSubject { get => _defaultSubject; set => SetProperty(() => DefaultSubject, ref _defaultSubject, value); }

    public string DefaultEmailBody { get => _defaultEmailBody; set => SetProperty(() => DefaultEmailBody, ref _defaultEmailBody, value); }

    public ObservableRangeCollection<AttachFileViewModel> AttachmentFiles { get => _attachmentFiles; set => SetProperty(() => AttachmentFiles, ref _attachmentFiles, value); }

    public ObservableRangeCollection<BulkSendEmailOwnerContactsViewModel> OwnerContacts { get => _ownerContacts; set => SetProperty(() => OwnerContacts, ref _ownerContacts, value); }

    public ObservableRangeCollection<EmailShortcutDto> EmailShortcuts { get => _emailShortcuts; set => SetProperty(() => EmailShortcuts, ref _emailShortcuts, value); }

    public bool CanAttachFiles => Model.CanAttachFiles;

    /// <summary>
    /// Virtual so a derived panel can supply its own text for a duplicate owner.
    /// </summary>
    public virtual string OwnerErrorMessage => "Such owner already added";

    public bool DoNotLoadContactCards { get; set; }

    public void SelectionChanged()
    {
        // All returns true for an empty list, so no rows means SelectAll is true. OwnerContacts is
        // set to null by ClearDataInternal, so this needs InitData to have run.
        _selectAll = OwnerContacts.All( x => x.Selected );

        RaisePropertyChanged( () => SelectAll );
    }

    public Task ItemChanged()
    {
        return Task.CompletedTask;
    }

    protected override async void InitData( MultiRecipientEmailPanelModel param )
    {
        // The finally block clears the busy state even when a load throws.
        Wait( true );

        try
        {
            await Initialize();

            // Model must be set before the owner rows are built, because
            // InitOwnerContactsViewModel reads Model.OrderType.
            Model = param;

            await InitOwnerContactsViewModel( param.OwnerContacts );

            var template =
                await _emailTemplateService.LoadDefaultTemplate( Model.OrderType, Model.EmailTemplateActionType, false );

            // A found template becomes the only entry in EmailTemplates and fills both subject and
            // body. Without one, only the subject comes from the model and the body keeps its
            // current value.
            if ( template != null )
            {
                SelectedEmailTemplate = template;
                EmailTemplates =
                    new ObservableRangeCollection<EmailTemplateDto>()
                    {
                        template,
                    };
                DefaultSubject = template.Subject;
                DefaultEmailBody = template.EmailText;
            }
            else
            {
                DefaultSubject = Model.DefaultSubject;
            }

            // Shortcuts are loaded whether or not a default template was found.
            var emailShortcuts = await _emailTemplateService.LoadEmailShortcuts( Model.OrderType, false );
            EmailShortcuts = new ObservableRangeCollection<EmailShortcutDto>( emailShortcuts );
        }
        finally
        {
            Wait( false );
        }
    }

    /// <summary>
    /// Builds the rows in a local list and assigns OwnerContacts once, so listeners get one
    /// property change instead of one per owner.
    /// </summary>
    protected async Task InitOwnerContactsViewModel( IList<MultiRecipientEmailOwnerContactsModel> listInfo )
    {
        var ownerContactsViewModels = new List<BulkSendEmailOwnerContactsViewModel>();

        foreach ( var info in listInfo )
        {
            // Each row comes from the container and is initialized before its parent, empty order
            // list, object type and owner are set.
            var viewModel = DependencyLocatorBase.Resolve<BulkSendEmailOwnerContactsViewModel>();
            await viewModel.Initialize();
            viewModel.ParentViewModel = this;
            viewModel.Orders = new ObservableCollection<BulkSendEmailShortOrderModel>();
            viewModel.ObjectType = Model.OrderType;
            viewModel.SelectedOwner = info.Owner;
            ownerContactsViewModels.Add( viewModel );
        }

        OwnerContacts = new ObservableRangeCollection<BulkSendEmailOwnerContactsViewModel>(ownerContactsViewModels);
    }

    protected override void ClearDataInternal()
    {
        // Attachments, shortcuts and templates are reset to empty collections. OwnerContacts
        // becomes null, which keeps CanSave false until InitData rebuilds it.
        AttachmentFiles = new ObservableRangeCollection<AttachFileViewModel>();
        DefaultSubject = null;
        DefaultEmailBody = null;
        OwnerContacts = null;
        EmailShortcuts = new ObservableRangeCollection<EmailShortcutDto>();
        EmailTemplates = new ObservableRangeCollection<EmailTemplateDto>();
        SelectedEmailTemplate = null;
    }

    protected override bool CanSave()
    {
        // The base result, which includes the RequiredRule on DefaultSubject, is combined with the
        // owner checks below.
        var result = base.CanSave();

        if ( OwnerContacts == null )
            return false;

        var noErrors = OwnerContacts.All( x => !x.HasUnhandledErrors && !x.HasErrors );
        // A row passes if ContactCardTo has at least one non-empty part between semicolons. For
        // example, "a@x;;b@y" gives two parts and passes, while ";;" gives none and fails. With an
        // empty OwnerContacts list, All is true here.
        var hasOwners = OwnerContacts.All( x => x.ContactCardTo != null && x.ContactCardTo.Split( new[]
        {
            ";"
        }, StringSplitOptions.RemoveEmptyEntries ).Any() );

        return hasOwners && noErrors && result;
    }

    /// <summary>
    /// Sends through the manager and closes only on success.
    /// </summary>
    protected override async Task Save()
    {
        // The current subject, body, owner rows, attachments, additional data and ScheduleDate are
        // passed as they are; a false result leaves base.Save unrun.
        if (await _multiRecipientEmailSenderManager.SendEmail(Model.OrderId, Model.OrderType, DefaultSubject, DefaultEmailBody,
                OwnerContacts, AttachmentFiles, Model.AdditionalData, ScheduleDate))
        {
            await base.Save();
        }
    }

    private async Task<bool> SearchEmailTemplatesByNameAsync( SearchFilterModel filter )
    {
        var templates =
            ( await
                _emailTemplateService.Search(  filter, Model.OrderType, Model.EmailTemplateActionType, EmailTemplateType.Email) ).ToList();
        // Skip 0 starts a new search and replaces the list; any other Skip is a further page and
        // is appended.
        if ( filter.Skip == 0 )
        {
            EmailTemplates = new ObservableRangeCollection<EmailTemplateDto>( templates );
        }
        else
        {
            EmailTemplates.AddRange( templates );
        }

        // Tells the caller whether this page returned anything. For example, a request with Skip
        // 20 that gets no templates returns false.
        return templates.Any();
    }

    private async Task AttachNewFile()
    {
        var path = FileHelperEx.SelectFile();
        // A cancelled dialog yields an empty path and adds nothing.
        if ( string.IsNullOrEmpty( path ) )
            return;
        var extension = Path.GetExtension( path );
        // Path.GetExtension includes the leading dot, so the blocked list is compared against
        // values like ".ext".
        if ( EmailManager.NotAllowedFileExtensions.Contains( extension ) )
        {
            _messageDialog.Show(
                string.Format(
                    OMS.Resources.Dictionary.m_SendEmailFileExtensionError, string.Join( ", ",
                        EmailManager.NotAllowedFileExtensions ) ), MessageType.Error );
            return;
        }

        var fileName = Path.GetFileName( path );
        // Checks run in order: extension, then size, then duplicate name. Each failure shows a
        // message and stops before anything is added.
        if ( !FileHelperEx.CheckFilesSize( MaxFileSize, path ) )
        {
            _messageDialog.Show( OMS.Resources.Dictionary.YouCannotSendFileLargerThan25Mb, MessageType.Error );
            return;
        }

        // Duplicates are matched by file name only, so two files with the same name from different
        // folders count as the same attachment.
        if ( AttachmentFiles.Count( x => x.FileName == fileName ) > 0 )
        {
            _messageDialog.Show( "File already added", MessageType.Warning );
            return;
        }

        // GetStorageSourceType runs while this model is built, so an unsupported order type throws
        // before a view model is created or added.
        var fileModel = new FileModel()
        {
            FilePath = path,
            OriginalFileName = Path.GetFileName( path ),
            FileSize = new FileInfo( path ).Length,
            SourceId = Model.OrderId,
            SourceType = GetStorageSourceType( Model.OrderType),
            Date = DateTime.UtcNow,
        };
        // Each attachment row is resolved, initialized, then given this panel as parent and its
        // file model.
        var vm = DependencyLocatorBase.DependencyContainer.Resolve<AttachFileViewModel>();
        await vm.Initialize();
        vm.ParentViewModel = this;
        vm.Model = fileModel;

        AttachmentFiles.Add( vm );
    }

    /// <summary>
    /// Only orders, customer requests and brands map to a storage source. Any other type throws, which
    /// stops the attachment from being added.
    /// </summary>
    private StorageSourceType GetStorageSourceType( BusinessObjectType orderType )
    {
        if ( orderType == BusinessObjectType.Order || orderType == BusinessObjectType.CustomerRequest )
            return StorageSourceType.SaleOrder;
        if ( orderType == BusinessObjectType.CrmBrand )
            return StorageSourceType.Brand;

        throw new ArgumentException();
    }

    /// <summary>
    /// Null is ignored; otherwise the given row is removed from AttachmentFiles.
    /// </summary>
    private void DeleteFile( AttachFileViewModel file )
    {
        if ( file == null )
            return;
        AttachmentFiles.Remove( file );
    }
}
