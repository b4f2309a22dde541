using System.Collections.ObjectModel;
using System.IO;
using System.Linq.Expressions;
using System.Windows;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using Microsoft.Win32;
using OMS.Core.Base.Security;
using OMS.Domain.Models.Storage;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Files;
using OMS.Models.Shared.Storage;
using OMS.Resources;
using OMS.Shared.Common.Enums.Storage;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Models.Shared.Communications;
using OMS.View.Core.Models;
using OMS.Remote.Services;
using static OMS.ViewModels.Core.Locators.DependencyLocatorBase;

namespace OMS.ViewModels.Core.AttachFiles;

/// <summary>
///     ViewModel de las listas de archivos adjuntos
/// </summary>
public class AttachFilesListViewModel : DetailedPanelViewModel, IAttachFile
{
    #region Properties

    /// <summary>
    ///     Servicio de FileStorage
    /// </summary>
    private readonly FileStorageService _fileStorageService;

    private readonly MessageDialog _messageDialog;

    private readonly ScannerHelper _scannerHelper;

    private readonly SecurityManager _securityManager;

    private readonly INavigationExplorer _navigationExplorer;

    private const int NoGeneration = -1;

    private LoadDocumentAttachmentsResult? _lastResult;

    private int _lastResultGeneration = NoGeneration;

    private int _loadGeneration;

    private int _publishedGeneration;

    private Task? _initializeTask;

    private ObservableCollection<AttachFileViewModel> _attachFiles;

    private ObservableCollection<KeyValuePair<string, string>> _scannerList;

    private int _filesCount;

    private ObservableCollection<AttachEmailFileViewModel> _emailFiles;

    private AttachFilesTabType _selectedTab = AttachFilesTabType.Files;

    private bool _isReadOnly;

    /// <summary>
    ///     Lista de archivos adjuntos al mensaje
    /// </summary>
    public AttachFilesListViewModel(IValidationManager validationManager, ViewParams viewParams, Messenger messenger,
        NavigationManager navigationManager, FileStorageService fileStorageService, MessageDialog messageDialog,
        SecurityManager securityManager, ScannerHelper scannerHelper, INavigationExplorer navigationExplorer) :
        base(validationManager, viewParams, navigationManager, messenger)
    {
        _fileStorageService = fileStorageService;
        _messageDialog = messageDialog;
        _securityManager = securityManager;
        _scannerHelper = scannerHelper;
        _navigationExplorer = navigationExplorer;
    }

    /// <summary>
    /// </summary>
    public SimpleAsyncDelegateCommand AttachNewFileCommand =>
        GetAsyncCommand(() => AttachNewFileCommand, AttachNewFile, CanEditFiles);

    /// <summary>
    /// </summary>
    public SimpleAsyncDelegateCommand ReloadScannerListCommand =>
        GetAsyncCommand(() => ReloadScannerListCommand, ReloadScannerList, CanEditFiles);

    /// <summary>
    /// Runs the list's data load (InitData) again.
    /// </summary>
    public SimpleAsyncDelegateCommand GetDataCommand =>
        GetAsyncCommand(() => GetDataCommand, () => InitData(null));

    /// <summary>
    /// </summary>
    public AsyncDelegateCommand<KeyValuePair<string, string>> ScanCommand =>
        GetAsyncCommand(() => ScanCommand, Scan, CanScan);

    /// <summary>
    /// </summary>
    public SimpleAsyncDelegateCommand AttachFileWithTypeCommand =>
        GetAsyncCommand(() => AttachFileWithTypeCommand, AttachFileWithType, CanEditFiles);

    /// <summary>
    /// </summary>
    public AsyncDelegateCommand<AttachFileViewModel> DeleteFileCommand =>
        GetAsyncCommand(() => DeleteFileCommand, DeleteFile, CanDeleteFile);

    /// <summary>
    /// </summary>
    public StorageSourceType StorageSourceType { get; set; }

    /// <summary>
    /// </summary>
    public long? SourceId { get; set; }

    /// <summary>
    ///     Lista de fuentes enlazadas para búsqueda de adjuntos (ej. appointment → appointmentparty → appointmentresult).
    ///     Cuando está definida, reemplaza la derivación genérica StorageSourceType+SourceId en el backend.
    /// </summary>
    public LinkedAttachmentSourceModel[]? LinkedSources { get; set; }

    /// <summary>
    /// </summary>
    public ObservableCollection<AttachFileViewModel> AttachFiles
    {
        get => _attachFiles;
        set => SetProperty(() => AttachFiles, ref _attachFiles, value);
    }

    /// <summary>
    ///     Lista de dispositivos de escaneo
    /// </summary>
    public ObservableCollection<KeyValuePair<string, string>> ScannerList
    {
        get => _scannerList;
        set => SetProperty(() => ScannerList, ref _scannerList, value);
    }

    /// <summary>
    ///     Número de archivos asociados a la recepción
    /// </summary>
    public int FilesCount
    {
        get => _filesCount;
        set => SetProperty(() => FilesCount, ref _filesCount, value);
    }

    /// <summary>
    /// The attached files count as the owner record reports it (null counts as none).
    /// </summary>
    public int? RecordsCount
    {
        get => FilesCount;
        set => FilesCount = value ?? 0;
    }

    /// <summary>
    ///     Lista de archivos asociados a los emails de la recepción
    /// </summary>
    public ObservableCollection<AttachEmailFileViewModel> EmailFiles
    {
        get => _emailFiles;
        set => SetProperty(() => EmailFiles, ref _emailFiles, value);
    }

    /// <summary>
    /// </summary>
    public AttachFilesTabType SelectedTab
    {
        get => _selectedTab;
        set => SetProperty(() => SelectedTab, ref _selectedTab, value);
    }

    /// <summary>
    /// </summary>
    public int FilesTabCount => AttachFiles?.Count ?? 0;

    /// <summary>
    /// </summary>
    public int EmailFilesCount => EmailFiles?.Count ?? 0;

    /// <summary>
    /// </summary>
    public bool ShowTabs => EmailFilesCount > 0;

    /// <summary>
    /// </summary>
    public bool HideCloseButton { get; set; }
    
    /// <summary>
    /// </summary>
    public bool IsReadOnly
    {
        get => _isReadOnly;
        set => SetProperty(() => IsReadOnly, ref _isReadOnly, value);
    }

    #endregion

    #region Methods

    /// <summary>
    /// </summary>
    /// <param name="sourceId"></param>
    /// <param name="sourceType"></param>
    /// <param name="linkedSources">
    ///     Fuentes enlazadas opcionales para búsqueda de adjuntos.
    ///     Cuando se provee, reemplaza la derivación genérica del backend.
    /// </param>
    public async Task PointAt(long? sourceId, StorageSourceType sourceType,
        LinkedAttachmentSourceModel[]? linkedSources = null)
    {
        var sameSource =  SourceId == sourceId && StorageSourceType == sourceType;
        SourceId = sourceId;
        StorageSourceType = sourceType;
        LinkedSources = linkedSources;

        // Each call takes a new generation number. Every await below compares it against
        // _loadGeneration, so only the latest requested source can write counts or results. For
        // example, calls for sources 5 then 6 give generations 1 and 2, and a late result for 5 is
        // then dropped.
        var generation = ++_loadGeneration;

        // Lists and the cached result are cleared only when the source really changes. Pointing at
        // the same source again keeps the files already shown.
        if (!sameSource)
        {
            IsVisiblePanel = false;
            ResetForNewSource();
        }

        if (!IsInitialized)
        {
            // The initialization task is shared, so calls that arrive while it is still running
            // await the same Initialize instead of starting a second one.
            _initializeTask ??= Initialize();
            await _initializeTask;
        }

        // A newer PointAt call bumped _loadGeneration while this one waited on initialization, so
        // this call must publish nothing and leave the newer source's state untouched.
        if (generation != _loadGeneration) return;                 // Superseded during init
        // InitializeInternal may already have loaded and published this generation, which makes a
        // second backend read unnecessary.
        if (_publishedGeneration == generation) return;            // Already published this source

        // A record that is not saved yet has nothing stored. An empty result is cached under this
        // generation, without a backend call, so InitData can use it.
        if (sourceId is null)
        {
            FilesCount = 0;
            _lastResult = new LoadDocumentAttachmentsResult();
            _lastResultGeneration = generation;
            _publishedGeneration = generation;
            return;
        }

        await ReadDocumentAttachments(generation);
    }

    /// <summary>
    ///     Reset all internal state for a new source. Used by PointAt() on source change.
    /// </summary>
    public void ResetForNewSource()
    {
        // Clearing _lastResult and its generation forces InitData to fetch again rather than reuse
        // a result that belongs to the previous source.
        AttachFiles = [];
        EmailFiles = [];
        _lastResult = null;
        _lastResultGeneration = NoGeneration;
        RaiseTabCounts();
    }

    /// <summary>
    ///     Elimina un archivo de la lista y de la base de datos. Muestra un diálogo de confirmación para confirmar la eliminación.
    /// </summary>
    /// <param name="file">Archivo a eliminar</param>
    private async Task<bool> DeleteFile(AttachFileViewModel file)
    {
        if (file is null) return false;
        // Files that came in by email are read-only here and are never deleted from this list.
        if (file is AttachEmailFileViewModel) return false;
        // Declining the confirmation still reports the command as handled, with nothing removed.
        if (_messageDialog.Show(Dictionary.m_confirmDeleteFile, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
            return true;

        // A file without an Id was only queued and never stored, so it is removed from the list
        // without a backend call.
        if (file.Model is { Id: not null })
        {
            await _fileStorageService.Delete(file.Model).ShowLoading(Wait);
            Messenger.Send(EventMessageTypes.RefreshMedicalRecordDocuments, file.Model?.Id);
        }

        AttachFiles.Remove(file);
        FilesCount--;
        RaiseTabCounts();

        return true;
    }

    /// <summary>
    ///     Adjunta un nuevo archivo a la lista de archivos adjuntos y a la base de datos.
    /// </summary>
    /// <param name="fileName">Nombre del archivo del archivo a adjuntar</param>
    public async Task AttachFile(string fileName, AttachmentDocumentType attachmentDocumentType = AttachmentDocumentType.None)
    {
        if (IsReadOnly) return;
        var fileModel = new FileStreamModel
        {
            FileInfo = new FileModel
            {
                FilePath = fileName, OriginalFileName = Path.GetFileName(fileName),
                FileSize = new FileInfo(fileName).Length, SourceId = SourceId,
                AttachmentType = attachmentDocumentType,
                SourceType = StorageSourceType, Date = DateTime.UtcNow,
                UploadedByUser = _securityManager.CurrentUser?.FullName
            }
        };
        // The stream stays open until the method returns, which covers the Save call that reads
        // it.
        await using var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
        fileModel.File = stream;

        // With no SourceId the file stays queued with a null Id and keeps its local path, so
        // UploadAttachedQueue can store it once the record exists.
        if (SourceId is not null) fileModel.FileInfo.Id = await _fileStorageService.Save(fileModel).ShowLoading(Wait);

        var vm = DependencyContainer.Resolve<AttachFileViewModel>();
        await vm.Initialize();

        vm.ParentViewModel = this;
        vm.Model = fileModel.FileInfo;
        // The stored date is UTC, and this local time is only what the list shows.
        vm.Model.Date = DateTime.Now;
        AttachFiles.Add(vm);
        // The medical record is told about the file only when it belongs to a saved medical
        // history document.
        if (vm.Model.SourceId.HasValue && vm.Model.SourceType == StorageSourceType.MedicalHistoryDocument) 
            Messenger.Send(EventMessageTypes.FileUploadedToMedicalRecord, fileModel.FileInfo);
        FilesCount++;
        RaiseTabCounts();
    }

    /// <summary>
    /// True when files were attached before the record had an id and still wait in the queue
    /// (no Id yet) for UploadAttachedQueue.
    /// </summary>
    public bool IsQueuedAttachedFiles()
    {
        return AttachFiles?.Any(x => x.Model?.Id is null) == true;
    }

    /// <summary>
    ///     Guarda los archivos de la cola de adjuntar
    /// </summary>
    public async Task UploadAttachedQueue(long sourceId)
    {
        if (AttachFiles?.Any() != true) return;
        SourceId = sourceId;
        // Only files without an Id are uploaded. Files stored earlier keep their Id and are not
        // sent again.
        var files = AttachFiles.Where(x => x.Model?.Id is null)
            .Select(x => x.Model).ToList();

        foreach (var fileModel in files)
        {
            fileModel.SourceId = SourceId;
            var model = new FileStreamModel
            {
                FileInfo = fileModel
            };
            // A queued file whose local path no longer exists is skipped and keeps a null Id.
            if (File.Exists(fileModel.FilePath))
            {
                model.File = new FileStream(fileModel.FilePath, FileMode.Open, FileAccess.Read);
                // The discard variable disposes the stream after Save in each loop pass, so each
                // file is released before the next one is opened.
                await using var _ = model.File;
                
                fileModel.Date = DateTime.UtcNow;
                fileModel.Id = await _fileStorageService.Save(model).ShowLoading(Wait);
                fileModel.Date = DateTime.Now;
            }
        }
    }

    /// <summary>
    ///     Refrescar los contadores de archivos adjuntos, sin recargar los archivos
    /// </summary>
    public Task RefreshCounters()
    {
        // The current generation is used, so a refresh made after the source changes is not
        // discarded. The lists are not rebuilt, only the count and cached result.
        return ReadDocumentAttachments(_loadGeneration);
    }

    /// <summary>
    ///     Lee todos los archivos adjuntos asociados a esta recepción desde el backend.
    ///     Acepta una generación para descartar resultados obsoletos ante cambios de fuente concurrentes.
    /// </summary>
    private async Task<LoadDocumentAttachmentsResult?> ReadDocumentAttachments(int generation)
    {
        var result = await _fileStorageService.LoadDocumentAttachments(SourceId, StorageSourceType, LinkedSources)
            .ShowLoading(Wait);

        // The source changed while the request was in flight. Returning null keeps the counters
        // and cache of the newer source, and tells InitData to stop.
        if (generation != _loadGeneration) return null;       // Stale — a newer source has been selected

        _lastResult = result;
        _lastResultGeneration = generation;
        FilesCount = result.Count;
        // Marking the generation as published lets PointAt skip a duplicate load for the same
        // source.
        _publishedGeneration = generation;
        RaiseTabCounts();

        return result;
    }

    /// <summary>
    ///     Inicia la carga de la lista de archivos adjuntos
    /// </summary>
    protected override async Task InitData(object? param)
    {
        // Lists that are already filled, for example with files queued before the record was
        // saved, are not replaced by a reload.
        if (AttachFiles?.Any() == true || EmailFiles?.Any() == true) return;

        // Capture the current source generation so we can detect staleness across awaits
        var generation = _loadGeneration;

        // Use cached result from PointAt when available; otherwise fetch from backend
        var result = _lastResultGeneration == generation && _lastResult != null
            ? _lastResult
            : await ReadDocumentAttachments(generation);

        // Bail if the source changed while we were loading
        if (result == null || generation != _loadGeneration) return;

        // Populate storage files
        IList<AttachFileViewModel> files = [];
        foreach (var file in result.Regular)
        {
            var vm = DependencyContainer.Resolve<AttachFileViewModel>();
            await vm.Initialize();
            vm.ParentViewModel = this;
            vm.Model = file;
            files.Add(vm);
        }

        // Populate email files
        IList<AttachEmailFileViewModel> emailFiles = [];
        foreach (var emailFile in result.ViaEmail)
        {
            var vm = DependencyContainer.Resolve<AttachEmailFileViewModel>();
            await vm.Initialize();
            vm.ParentViewModel = this;
            vm.EmailId = emailFile.EmailId;
            vm.EmailSubject = emailFile.EmailSubject;
            vm.EmailDate = emailFile.EmailCreateDate;
            vm.Model = new FileModel
            {
                Id = emailFile.FileId,
                OriginalFileName = emailFile.FileName,
                FileSize = emailFile.FileSize,
                Date = emailFile.FileCreateDate,
                SourceId = SourceId,
                SourceType = StorageSourceType
            };
            emailFiles.Add(vm);
        }

        // Final guard before publishing to UI
        if (generation != _loadGeneration) return;

        AttachFiles = new ObservableCollection<AttachFileViewModel>(files);
        EmailFiles = new ObservableCollection<AttachEmailFileViewModel>(emailFiles);
        RaiseTabCounts();
    }

    /// <summary>
    ///     Lanza eventos PropertyChanged para los contadores de cada pestaña y auto-selecciona
    ///     la pestaña de archivos cuando la de emails queda vacía.
    /// </summary>
    private void RaiseTabCounts()
    {
        RaisePropertyChanged(() => FilesTabCount);
        RaisePropertyChanged(() => EmailFilesCount);
        RaisePropertyChanged(() => ShowTabs);
        // With no email files the tab strip is hidden, so the files tab is selected to keep the
        // visible content valid.
        if (!ShowTabs) SelectedTab = AttachFilesTabType.AttachedFiles;
    }

    /// <summary>
    ///     Inicia la lista de archivos adjuntos
    /// </summary>
    protected override async Task<bool> InitializeInternal()
    {
        AttachFiles = [];
        EmailFiles = [];
        RaiseTabCounts();
        // Initialization reads attachments for the generation current at start. PointAt then
        // detects whether this already published its source.
        var generation = _loadGeneration;
        await ReadDocumentAttachments(generation);
        // Looking up scanners is not awaited, so slow device discovery does not hold up
        // initialization. The list fills when it finishes.
        ReloadScannerList().Forget();

        return await base.InitializeInternal();
    }

    /// <summary>
    ///     Limpia los datos de la lista de archivos adjuntos
    /// </summary>
    protected override void ClearDataInternal()
    {
        // A null property name raises change notification for every bound property after the data
        // is cleared.
        RaisePropertyChanged((string?)null, false, true);
    }

    protected override void ClosePanel()
    {
        base.ClosePanel();
        ClearData();
    }

    /// <summary>
    ///     Muestra un diálogo para seleccionar un archivo a adjuntar y adjuntarlo a la lista de archivos adjuntos
    /// </summary>
    public async Task AttachFileWithType()
    {
        var result = _navigationExplorer.ShowAttachFileDialog();
        // A cancelled or dismissed dialog gives null or false, and nothing is attached.
        if (!result.Result.HasValue || result.Result.Value != true)
        {
            return;
        }

        // Only a FileModel result carries the path and the document type to attach.
        if (result.OutputResult is FileModel newFile)
        {
            await AttachFile(newFile.FilePath, newFile.AttachmentType);
        }
    }
    
    /// <summary>
    ///     Muestra un diálogo para seleccionar un archivo a adjuntar y adjuntarlo a la lista de archivos adjuntos
    /// </summary>
    public async Task AttachNewFile()
    {
        var dialog = new OpenFileDialog();
        if (dialog.ShowDialog() == true)
            await AttachFile(dialog.FileName);
    }

    /// <summary>
    ///     Recarga la lista de dispositivos de escaneo
    /// </summary>
    private async Task ReloadScannerList()
    {
        var items = await _scannerHelper.GetDevices().ShowLoading(Wait);
        ScannerList = new ObservableCollection<KeyValuePair<string, string>>(items);
    }

    /// <summary>
    ///     Escanea un archivo de un dispositivo seleccionado
    /// </summary>
    private async Task<bool> Scan(KeyValuePair<string, string> scanner)
    {
        var path = await _scannerHelper.ScanPdf(scanner.Key).ShowLoading(Wait);
        if (string.IsNullOrWhiteSpace(path))
            return false;

        // Trim removes the trailing space when there is no current user, giving for example "Scan
        // 2024-01-05-03_20_11.pdf".
        var fileName =
            $"Scan {DateTime.Now:yyyy-MM-dd-HH_mm_ss} {_securityManager.CurrentUser?.FullName}".Trim() + ".pdf";

        // The scanned file stays open until the upload and attach steps finish.
        await using var file = new FileStream(path, FileMode.Open);

        await UploadFromStreamAndAttach(file, fileName, path);

        return true;
    }

    public async Task<FileModel> UploadFromStream(Stream stream, string fileName, string? filePath = null,
        bool skipSourceIdCheck = false)
    {
        var fileModel = new FileStreamModel
        {
            FileInfo = new FileModel
            {
                FilePath = filePath ?? fileName, OriginalFileName = fileName,
                FileSize = stream.Length, SourceId = SourceId,
                SourceType = StorageSourceType, Date = DateTime.UtcNow,
                UploadedByUser = _securityManager.CurrentUser?.FullName
            },
            File = stream
        };

        // skipSourceIdCheck lets a caller store a file even without a source. Otherwise an unsaved
        // source only gets a model with a null Id.
        if (SourceId is not null || skipSourceIdCheck)
            fileModel.FileInfo.Id = await _fileStorageService.Save(fileModel).ShowLoading(Wait);
        
        return fileModel.FileInfo;
    }
    
    public async Task<long?> UploadFromStreamAndAttach(Stream stream, string fileName, string? filePath = null,
        bool skipSourceIdCheck = false)
    {
        var fileInfo = await UploadFromStream(stream, fileName, filePath, skipSourceIdCheck);

        var vm = DependencyContainer.Resolve<AttachFileViewModel>();
        await vm.Initialize();

        vm.ParentViewModel = this;
        vm.Model = fileInfo;
        AttachFiles.Add(vm);
        FilesCount++;
        RaiseTabCounts();
        if (vm.Model.SourceId.HasValue && vm.Model.SourceType == StorageSourceType.MedicalHistoryDocument)
            Messenger.Send(EventMessageTypes.FileUploadedToMedicalRecord, fileInfo);
        
        return null;
    }

    /// <summary>
    ///     Habilita los controles de la ventana según los permisos del usuario
    /// </summary>
    private bool CanEditFiles()
    {
        return !IsReadOnly;
    }

    private bool CanScan(KeyValuePair<string, string> scanner)
    {
        return CanEditFiles();
    }

    private bool CanDeleteFile(AttachFileViewModel file)
    {
        return CanEditFiles();
    }

    #endregion
}
