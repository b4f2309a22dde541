namespace OMS.ViewModels.Item.DetailedPanels;

/// <summary>
/// Order values for validation rules: a field's own rules run before the rules that compare it with other fields.
/// </summary>
public static class ValidationOrder
{
    public const int SelfFirst = 0;
    public const int CrossFormAfterSelf = 1;
}
