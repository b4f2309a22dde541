namespace OMS.Domain.Models.Storage
{
    /// <summary>
    /// Finds a stored file by where it came from: Source is e.g. the URL the file was taken
    /// from, SourceType says what kind of source it is.
    /// </summary>
    public class StorageFileFilter
    {
        public string Source { get; set; }

        public FileStorageSourceType SourceType { get; set; }
    }

    /// <summary>
    /// Kind of source a stored file was taken from.
    /// </summary>
    public enum FileStorageSourceType
    {
        Url = 0,
    }
}
