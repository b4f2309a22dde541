namespace OMS.Domain.Models.Storage
{
    /// <summary>
    /// Read by the scan window, not declared in the first commit: the bytes of a file to store
    /// (a camera snapshot), with the name it is stored under.
    /// </summary>
    public class FileSteamItemModel
    {
        public byte[] Bytes { get; set; }

        public string FileName { get; set; }
    }
}
