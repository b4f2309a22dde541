namespace OMS.Models.Shared;

/// <summary>
/// The company's master settings for non-inventory items, as the item editor loads them for a
/// non-inventory item.
/// </summary>
public class NonInventoryMasterSettingsDto
{
    public NonInventoryMasterSettingsDto()
    {
    }

    /// <summary>
    /// A separate instance of the given settings, kept by the editor as the loaded state.
    /// </summary>
    public NonInventoryMasterSettingsDto(NonInventoryMasterSettingsDto source)
    {
    }
}
