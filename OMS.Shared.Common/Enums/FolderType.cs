/*
 * Marks a folder as a normal folder (0) or the trash (1).
 */
namespace OMS.Shared.Common.Enums
{
    public enum FolderType
    {
        Folder = 0,
        Trash = 1,
    }
}
