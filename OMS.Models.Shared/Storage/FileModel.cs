/*
 * Holds metadata for one stored file. It covers the path and original name, optional size and
 * image dimensions, and the owning source by numeric id or Guid with a source type. It also
 * carries attachment classification, a content hash, upload date and user, folder and external
 * ids, and flags such as KeepFileExtension, CopyFile, MoveFile, IsPublic and InternalFile. It
 * implements IFileInfo, as FilePathModel does, so either can be passed where that interface is
 * expected.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.Storage;
using OMS.Shared.Common.Models;
using System;

namespace OMS.Models.Shared.Storage;

public class FileModel : BaseDto, IFileInfo
{
    public string FilePath { get; set; }
    public string OriginalFileName { get; set; }
    public long? FileSize { get; set; }
    public int? ImageWidth { get; set; }
    public int? ImageHeight { get; set; }
    public string Notes { get; set; }
    public long? SourceId { get; set; }
    public Guid? SourceGuid { get; set; }
    public StorageSourceType SourceType { get; set; }
    public AttachmentDocumentType AttachmentType { get; set; }
    public EmailAttachmentKind AttachmentKind { get; set; }
    public string ContentHash { get; set; }
    public DateTime Date { get; set; }
    public string UploadedByUser { get; set; }
    public bool KeepFileExtension { get; set; }
    public long? FolderId { get; set; }
    public long? ExternalChannelId { get; set; }
    public long? ExternalId { get; set; }
    public bool IsPublic { get; set; }
    public bool CopyFile { get; set; }
    public bool MoveFile { get; set; }
    public bool InternalFile { get; set; }
    public Guid? UniqueId { get; set; }
    public string TagData { get; set; }
}
