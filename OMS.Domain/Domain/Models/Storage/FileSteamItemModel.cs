namespace OMS.Domain.Models.Storage
{
    /// <summary>
    /// The bytes of a file to store (a camera snapshot), with the name it is stored under.
    /// </summary>
    public class FileSteamItemModel
    {
        public byte[] Bytes { get; set; }

        public string FileName { get; set; }
    }
}
