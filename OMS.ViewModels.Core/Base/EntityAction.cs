namespace OMS.ViewModels.Core.Base
{
    /// <summary>
    /// What the user chose to do with an entity in a dialog: nothing, update it with the choice, or
    /// the dialog's own second action (skip).
    /// </summary>
    public enum EntityAction
    {
        None = 0,
        Update = 1,
        Custom2 = 2
    }
}
