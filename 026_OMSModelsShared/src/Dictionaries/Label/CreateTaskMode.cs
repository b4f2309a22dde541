namespace OMS.Models.Shared.Dictionaries.Label;

public enum CreateTaskMode
{
    /// <summary>
    /// Numbering starts at 1, so an unset value of 0 matches no mode.
    /// </summary>
    Yes = 1,

    No = 2,

    AskUser = 3,

    // Read by the code, not declared in the first commit: values continue after the highest.
    Always = 4,

    Never = 5,

    AskDefaultChecked = 6,

    NoTask = 7,
}
