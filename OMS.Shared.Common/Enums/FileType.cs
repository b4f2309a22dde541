namespace OMS.Shared.Common.Enums;

/// <summary>
/// The kind of file a file report speaks of.
/// </summary>
public enum FileType
{
    Excel = 0,
}
