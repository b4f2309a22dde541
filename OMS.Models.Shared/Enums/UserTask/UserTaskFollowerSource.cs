namespace OMS.Models.Shared.Enums.UserTask;

// Stores the task follower marker source.
public enum UserTaskFollowerSource
{
    /// <summary>
    /// The values start at 1, so 0 is not a valid source.
    /// </summary>
    Manual = 1,
    TagTemplate = 2,
    AutoRule = 3
}
