/*
 * Tabs of an attach-files view. Every member carries identical Name and Description text, so
 * changing one attribute without the other makes them differ.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Storage;

public enum AttachFilesTabType
{
    [Description("None")]
    [Name("None")]
    None = 0,

    [Description("Files")]
    [Name("Files")]
    Files = 1,

    [Description("From Email")]
    [Name("From Email")]
    FromEmail = 2,

    [Name("Attached Files")]
    [Description("Attached Files")]
    AttachedFiles = 3,

    [Description("All Files")]
    [Name("All Files")]
    AllFiles = 4,
}
