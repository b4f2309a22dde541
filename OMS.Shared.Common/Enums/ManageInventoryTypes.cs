using System.ComponentModel;

namespace OMS.Shared.Common.Enums
{
    /// <summary>
    /// Inventory operations a user needs access to before doing them.
    /// </summary>
    public enum ManageInventoryTypes
    {
        [Description("Create Label")]
        CreateLabel
    }
}
