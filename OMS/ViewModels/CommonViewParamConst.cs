namespace OMS.ViewModels;

/// <summary>
/// View parameter keys the upload dialog reads, as its openers (the Excel helper) write them.
/// </summary>
public static class CommonViewParamConst
{
    public const string InputParameter = "InputParameter";
    public const string Ids = "Ids";
    public const string ItemsCount = "ItemsCount";
    public const string InputFilterParams = "InputFilterParams";
    public const string Action = "Action";
    public const string WarningMassage = "WarningMassage";
    public const string CustomOrderDataModel = "CustomOrderDataModel";
}
