namespace OMS.Models.Shared.Storage;

/// <summary>
/// A stored file's content, read whole.
/// </summary>
public class FileBytesModel
{
    public string FileName { get; set; }

    public byte[] Data { get; set; }
}
