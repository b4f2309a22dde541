namespace OMS.ViewModels.InventoryCount.Edit
{
    /// <summary>
    /// The screen whose form settings are asked for (InventoryCountOrderEditViewModel.GetFormSettings).
    /// </summary>
    public enum ViewModelType
    {
        InventoryCountEdit = 0,
    }
}
