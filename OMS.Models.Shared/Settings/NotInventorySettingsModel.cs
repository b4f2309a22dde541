namespace OMS.Models.Shared;

/// <summary>
/// The kind of edit messages sent when the company's non-inventory settings change.
/// </summary>
public class NotInventorySettingsModel
{
}
