/*
 * Wraps the remote "StreamStorage" API for files: loading streams, file models and URLs, saving
 * single or bulk uploads as multipart requests, searching, deleting and handling logos. Most
 * methods only build a query object or request model and hand it to the injected HttpApiClient.
 * Upload and InsertStreamInBlobStorage call Save and then LoadFileModel, turning a new file id
 * into its stored model. UploadLogo reads a named local file and also goes through Save.
 * OpenFileSelector reads the local disk through a dialog and sends nothing. The root segment set
 * in the constructor must be in place before any request.
 */
using OMS.Core.Base;
using OMS.Domain.Models.Storage;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Files;
using OMS.Models.Shared.Storage;
using OMS.Shared.Common.Enums.Storage;
using OMS.Shared.Common.Extensions;

namespace OMS.Remote.Services;

public class FileStorageService
{
    private readonly HttpApiClient _httpClient;

    public FileStorageService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;
        // The root is set once on the injected client, and every action name below is sent under
        // it.
        _httpClient.SetRootSegments("StreamStorage");
    }

    public async Task<Stream> Load(long? fileId)
    {
        // The action name LoadFile differs from the method name, so it is spelled out; a null
        // fileId is still sent inside the query object.
        return await _httpClient.GetStream<object>("LoadFile", new { fileId });
    }

    public async Task<Stream> LoadMedium(long? fileId)
    {
        // Uses the same query shape as Load, but sends it to the LoadMediumImage action.
        return await _httpClient.GetStream<object>("LoadMediumImage", new { fileId });
    }

    public async Task<Stream> LoadThumbnailImage(long? fileId)
    {
        return await _httpClient.GetStream<object>(nameof(LoadThumbnailImage), new { fileId });
    }

    public async Task<FileModel> LoadFileModel(long? fileId)
    {
        // Passes an explicit false flag and CancellationToken.None, so callers cannot cancel this
        // request.
        return await _httpClient.Get<object, FileModel>(nameof(LoadFileModel), new { fileId }, false, CancellationToken.None);
    }

    public async Task<IList<FileModel>> LoadFileModelByIds(long[] fileIds)
    {
        // The reply is a list wrapper, and its List is copied into a new list.
        return (await _httpClient.PostList<IdsModel, FileModel>(nameof(LoadFileModelByIds), new IdsModel(fileIds))).List.ToList();
    }

    public async Task<List<FileModel>> LoadByMultipleSources(List<long?> itemIds, StorageSourceType sourceType)
    {
        // The nullable ids are sent as an array, nulls included; ToArray throws if itemIds itself
        // is null.
        return await _httpClient.Post<LoadAttachmentsModelByMultipleSources, List<FileModel>>(
            nameof(LoadByMultipleSources),
            new LoadAttachmentsModelByMultipleSources
            {
                SourceIds  = itemIds.ToArray(),
                SourceType = sourceType
            });
    }

    public async Task<List<Stream?>> LoadFilesByMultipleSources(List<long?> imagesIds, StorageSourceType sourceType)
    {
        // Uses the same request model as LoadByMultipleSources, but the reply is read as a list of
        // nullable streams.
        return await _httpClient.Post<LoadAttachmentsModelByMultipleSources, List<Stream?>>(nameof(LoadFilesByMultipleSources),
            new LoadAttachmentsModelByMultipleSources
            {
                SourceIds  = imagesIds.ToArray(),
                SourceType = sourceType
            });
    }

    public virtual async Task<IList<FileModel>> List(
        long?                      sourceId,
        StorageSourceType          sourceType,
        LinkedAttachmentSourceModel[] linkedAttachmentSources,
        params AttachmentDocumentType[] attachmentTypes)
    {
        // With no attachmentTypes passed, the params array is empty rather than null.
        var dto = new LoadAttachmentsModel
        {
            SourceId              = sourceId,
            SourceType            = sourceType,
            LinkedAttachmentSources = linkedAttachmentSources,
            AttachmentTypes       = attachmentTypes
        };

        // Posted to LoadFileModels rather than to an action named after the method.
        return (await _httpClient.PostList<LoadAttachmentsModel, FileModel>("LoadFileModels", dto)).List.ToList();
    }

    public virtual async Task<LoadDocumentAttachmentsResult> LoadDocumentAttachments(
        long?                      sourceId,
        StorageSourceType          sourceType,
        LinkedAttachmentSourceModel[] linkedAttachmentSources)
    {
        var dto = new LoadDocumentAttachmentsModel
        {
            SourceId                = sourceId,
            SourceType              = sourceType,
            LinkedAttachmentSources = linkedAttachmentSources
        };

        // A null reply is replaced by a new empty LoadDocumentAttachmentsResult, so a completed
        // call never returns null.
        return await _httpClient.Post<LoadDocumentAttachmentsModel, LoadDocumentAttachmentsResult?>(nameof(LoadDocumentAttachments), dto) ?? new LoadDocumentAttachmentsResult();
    }

    /// <summary>
    /// Lets the user pick an image file and opens it for upload; null when the user cancels. The
    /// caller uploads the file and owns its stream.
    /// </summary>
    public Task<FileStreamModel?> OpenFileSelector()
    {
        // Only the first selected path is used; FirstOrDefault gives null when the dialog returns
        // no paths.
        var fileName = new OMS.Utils.Helpers.DialogHelper()
            .ShowOpenFileDialog("Images|*.jpg;*.jpeg;*.png;*.bmp;*.gif|All files|*.*")
            .FirstOrDefault();
        // A null or empty path returns before any file is opened.
        if (string.IsNullOrEmpty(fileName))
        {
            return Task.FromResult<FileStreamModel?>(null);
        }

        // Length comes from the opened stream, and Extension drops the leading dot: photo.PNG
        // gives PNG.
        var stream = File.OpenRead(fileName);
        return Task.FromResult<FileStreamModel?>(new FileStreamModel
        {
            File = stream,
            FileName = Path.GetFileName(fileName),
            Extension = Path.GetExtension(fileName).TrimStart('.'),
            Length = stream.Length
        });
    }

    public async Task<long?> Save(FileStreamModel file)
    {
        // FileInfo goes out as the fileInfo part and the stream as the file content in one
        // multipart request; the reply is the new id or null.
        return await _httpClient.PostMultipartAsync<FileModel, long?>("SaveFile", file.FileInfo, "fileInfo", file.File);
    }

    /// <summary>
    /// Stores the file and returns its stored model; a model without content uploads nothing and
    /// gives an empty list.
    /// </summary>
    public async Task<IList<FileModel>> Upload(FileStreamModel file)
    {
        // The null-conditional also covers a null file, which returns an empty list instead of
        // throwing.
        if (file?.Content == null)
        {
            return new List<FileModel>();
        }

        // A FileInfo supplied by the caller is kept; one is built from the name and length only
        // when it is null.
        file.FileInfo ??= new FileModel
        {
            OriginalFileName = file.FileName,
            FileSize = file.Length
        };

        var id = await Save(file);
        // A null id means nothing was stored, so no second request is made.
        if (id == null)
        {
            return new List<FileModel>();
        }

        // A second request fetches the stored model by the new id, and a null reply still gives an
        // empty list.
        var stored = await LoadFileModel(id);

        return stored == null ? new List<FileModel>() : new List<FileModel> { stored };
    }

    /// <summary>
    /// Stores the bytes (a camera snapshot) as a file and returns its stored model; null
    /// when nothing was stored.
    /// </summary>
    public async Task<FileModel?> InsertStreamInBlobStorage(FileSteamItemModel model)
    {
        // A null model or null Bytes gives an empty stream, which is still saved; the stream is
        // disposed only after the awaited Save completes.
        await using var content = new MemoryStream(model?.Bytes ?? Array.Empty<byte>());
        // A missing name falls back to snapshot.png, so Extension becomes png.
        var fileName = string.IsNullOrEmpty(model?.FileName) ? "snapshot.png" : model.FileName;
        var id = await Save(new FileStreamModel
        {
            File = content,
            FileName = fileName,
            Extension = Path.GetExtension(fileName).TrimStart('.'),
            Length = content.Length,
            FileInfo = new FileModel { OriginalFileName = fileName, FileSize = content.Length }
        });

        // The id returned by Save is looked up again so the full stored model is returned.
        return id == null ? null : await LoadFileModel(id);
    }

    public async Task<long?> SaveBulk(IList<FileStreamModel> files)
    {
        // Each file's FileInfo is collected in order, null entries included, and sent as the
        // fileInfos part alongside all the streams.
        var list = files.Select(x => x.FileInfo).ToList();
        // The whole batch gets back a single nullable long.
        return await _httpClient.PostMultipartAsync<List<FileModel>, long?>("BulkSaveFiles", list, "fileInfos", files);
    }

    /// <summary>
    /// Searches the stored images by name, one page at a time (Skip and Take of the filter).
    /// </summary>
    public async Task<IList<FileModel>> Search(OMS.Domain.Models.Filter.SearchFilterModel filter)
    {
        return (await _httpClient.PostList<OMS.Domain.Models.Filter.SearchFilterModel, FileModel>("SearchImages", filter)).List.ToList();
    }

    public async Task<bool> Delete(FileModel file)
    {
        return await _httpClient.Post<FileModel, bool>("DeleteFile", file);
    }

    public async Task<long?> UploadLogo(string filename, StorageSourceType type, long? sourceId = null, Guid? sourceGuid = null)
    {
        // The file is opened read-only and stays open until Save has finished uploading it.
        await using var stream = new FileStream(filename, FileMode.Open, FileAccess.Read);
        // The date is the current local time passed through ToSpecifyKind, and KeepFileExtension
        // is set; FileName and Extension of the stream model stay unset.
        var             model = new FileStreamModel
        {
            File = stream,
            FileInfo = new FileModel
            {
                SourceType = type,
                SourceId   = sourceId,
                SourceGuid = sourceGuid,
                Date       = DateTime.Now.ToSpecifyKind(),
                FileSize = stream.Length,
                OriginalFileName = Path.GetFileName(filename),
                KeepFileExtension = true
            }
        };
        return await Save(model);
    }

    public async Task<Stream?> LoadLogo(StorageSourceType type)
    {
        // The query carries only the source type.
        return await _httpClient.GetStream<object>(nameof(LoadLogo), new { type });
    }

    public async Task<IList<FileModel>> LoadByFolder(long? folderId)
    {
        // Unlike the other list loads, this one uses GET, with the folder id in the query.
        return (await _httpClient.GetList<object, FileModel>(nameof(LoadByFolder), new { folderId })).List.ToList();
    }

    public async Task<string?> LoadLogoUrl(bool thumbnail)
    {
        // The thumbnail flag is sent as a query value, and the string reply is returned as it is.
        return await _httpClient.Get<object, string>(nameof(LoadLogoUrl), new { thumbnail });
    }

    /// <summary>
    /// Root of the files this storage serves publicly: a relative url containing it is downloaded
    /// directly with GetFile.
    /// </summary>
    public string PublicFilesUrl => "StreamStorage";

    public async Task<Stream> GetFile(string relativeUrl)
    {
        // The relative URL is sent as a query value and is not added to the request path.
        return await _httpClient.GetStream<object>(nameof(GetFile), new { relativeUrl });
    }

    public async Task<FileBytesModel> GetPrivateFileBytes(string privateUri, string fileName, bool thumbnail)
    {
        // All three arguments go into one query object.
        return await _httpClient.Get<object, FileBytesModel>(nameof(GetPrivateFileBytes), new { privateUri, fileName, thumbnail });
    }

    public async Task<string> LoadFileUrl(long? fileId)
    {
        return await _httpClient.Get<object, string>(nameof(LoadFileUrl), new { fileId });
    }

    public async Task<object?> LoadThumbnailImageUrl(long? fileId)
    {
        // The reply is read as a plain object, not as a string like in LoadFileUrl.
        return await _httpClient.Get<object, object>(nameof(LoadThumbnailImageUrl), new { fileId });
    }

    public async Task<bool> SavePublicAsync(IDictionary<long, bool> map)
    {
        // The whole map from file id to flag is posted to SavePublic, and the bool reply is
        // returned unchanged.
        return await _httpClient.Post<IDictionary<long, bool>, bool>("SavePublic", map);
    }

    /// <summary>
    /// The first stored file taken from the given source (e.g. a URL), or null when none is.
    /// </summary>
    public async Task<FileModel> FirstOrDefault(StorageFileFilter filter)
    {
        // The filter is posted as the request body to the action of the same name.
        return await _httpClient.Post<StorageFileFilter, FileModel>(nameof(FirstOrDefault), filter);
    }
}
