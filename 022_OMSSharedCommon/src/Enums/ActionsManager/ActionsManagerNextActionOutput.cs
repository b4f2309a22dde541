namespace OMS.Shared.Common.Enums.ActionsManager;

/// <summary>
/// None is the zero default, meaning no output step.
/// </summary>
public enum ActionsManagerNextActionOutput
{
    None,
    Print,
    Email,

    EmailTo = 3,
    Nothing = 4,
    ToEmail = 5,
    ToNone = 6,
    ToPrinder = 7,
}
