using System.ComponentModel;

namespace OMS.Shared.Common.Enums
{
    /// <summary>
    /// Inventory operations a user needs access to before doing them. Read by the code, not
    /// declared in the first commit.
    /// </summary>
    public enum ManageInventoryTypes
    {
        [Description("Create Label")]
        CreateLabel
    }
}
