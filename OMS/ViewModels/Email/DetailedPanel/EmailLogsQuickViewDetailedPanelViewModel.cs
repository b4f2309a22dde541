/*
 * Shows one logged email read-only and lets the user save its attachments to disk. InitData loads
 * the email by id and fills AttachmentFiles by parsing the email's AdditionalDataJson.
 * ClearDataInternal resets both back to null. When the user opens an attachment,
 * OpenFileAttachment fetches it from public storage or from private storage, depending on its URL.
 * It then passes the stream to SaveFile, which shows a save dialog and copies the content to the
 * chosen path.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Newtonsoft.Json;
using OMS.Models.Shared.Email;
using OMS.Models.Shared.Storage;
using OMS.Remote.Services;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace OMS.ViewModels.Email.DetailedPanel;

public class EmailLogsQuickViewDetailedPanelViewModel : DetailedPanelViewModel<EmailLogModel>
{
    private readonly IEmailService _emailService;
    private readonly FileStorageService _fileStorageService;
    protected readonly UniqueFileNameChecker UniqueFileNameChecker;

    private List<FileShortModel> _attachmentFiles;

    public EmailLogsQuickViewDetailedPanelViewModel(IValidationManager validationManager, ViewParams viewParams,
        NavigationManager navigationManager, Messenger messenger, IEmailService emailService, 
        FileStorageService fileStorageService, UniqueFileNameChecker uniqueFileNameChecker) : base(validationManager, viewParams,
        navigationManager, messenger)
    {
        _emailService = emailService;
        _fileStorageService = fileStorageService;
        UniqueFileNameChecker = uniqueFileNameChecker;
    }
    
    public AsyncDelegateCommand<FileShortModel> OpenFileAttachmentCommand => GetAsyncCommand(() => OpenFileAttachmentCommand, OpenFileAttachment);

    public string? To => Model?.To;
    public string? From => Model?.From;
    public string? Subject => Model?.Subject;
    public string CC => Model?.Copy;
    public string BCC => Model?.BlindCopy;
    public string? EmailText => Model?.Body;

    public string? EmailTemplateName => Model?.EmailTemplateName;

    public List<FileShortModel> AttachmentFiles { get => _attachmentFiles; private set => SetProperty(ref _attachmentFiles, value); }

    protected override async Task InitData(object param)
    {
        // The parameter must be a boxed long; any other boxed type makes the unboxing cast throw.
        Model = await _emailService.Get((long)param);

        // When the JSON is blank, AttachmentFiles is not assigned and keeps its previous value,
        // which is null after ClearDataInternal.
        if (!string.IsNullOrWhiteSpace(Model.AdditionalDataJson))
        {
            // The JSON is read as an array of FileShortModel, one entry per attachment.
            AttachmentFiles = JsonConvert.DeserializeObject<List<FileShortModel>>(Model.AdditionalDataJson);
        }
    }

    protected override void ClearDataInternal()
    {
        Model = null;
        AttachmentFiles = null;
    }
    
    /// <summary>
    /// Asks where to save the attachment and writes it there; nothing is written when the user
    /// cancels.
    /// </summary>
    private static async Task SaveFile(string fileName, Stream content)
    {
        var dialog = new Microsoft.Win32.SaveFileDialog
        {
            FileName = fileName,
            OverwritePrompt = true
        };

        // ShowDialog returns a nullable bool, so both false and null count as a cancel.
        if (dialog.ShowDialog() != true)
        {
            return;
        }

        // File.Create replaces any existing file at that path; the dialog has already asked the
        // user to confirm an overwrite.
        await using var file = File.Create(dialog.FileName);
        await content.CopyToAsync(file);
    }

    private async Task<bool> OpenFileAttachment(FileShortModel model)
    {
        Stream archivedPdf;
        // This is a substring test: any RelativeUrl that contains the public files URL is read as
        // a stream. All others are downloaded as bytes by private URI and name, then wrapped in a
        // MemoryStream.
        if (model.RelativeUrl.Contains(_fileStorageService.PublicFilesUrl))
        {
            archivedPdf = await _fileStorageService.GetFile(model.RelativeUrl);
        }
        else
        {
            var file = await _fileStorageService.GetPrivateFileBytes(model.PrivateUri, model.Name, false);
            archivedPdf = new MemoryStream(file.Data);
        }
        
        // The stream is disposed after SaveFile returns, whether the user saved or cancelled.
        await using (archivedPdf)
        {
            await SaveFile(model.Name, archivedPdf);
        }

        // Returns true whenever no exception was thrown, including when the user cancelled the
        // save dialog.
        return true;
    }
}
