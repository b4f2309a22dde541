/*
 * Maps a FileModel to a FileShortModel by copying the id, original file name, attachment type,
 * source id and source type; all other FileModel data is dropped.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Storage
{
    public static class FileShortModelExtensions
    {
        public static FileShortModel ToShortModel(this FileModel file)
        {
            // Null in gives null out, so callers can call it on a missing file.
            if (file == null)
            {
                return null;
            }
            
            return new FileShortModel
            {
                Id = file.Id,
                OriginalFileName = file.OriginalFileName,
                AttachmentType = file.AttachmentType,
                SourceId = file.SourceId,
                SourceType = file.SourceType
            };
        }
    }
}
