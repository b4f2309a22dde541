namespace OMS.ViewModels.Customer.CustomerEditViewModel.Contacts;

/// <summary>
/// ViewParams keys that the contact card controls read and write.
/// </summary>
public static class ControlParamNames
{
    public const string InputParameter = "InputParameter";
}
