namespace OMS.Models.Shared;

/// <summary>
/// Names the object whose file is requested by its id.
/// </summary>
public class FileModelInfo
{
    public FileModelInfo()
    {
    }

    public FileModelInfo(long id)
    {
        Id = id;
    }

    public long Id { get; set; }
}
