/*
 * Whether all or any of the advanced filter conditions must match; All is 0.
 */
namespace OMS.Models.Shared.Enums.UserTask;

public enum UserTaskAdvancedMatch
{
    All = 0,
    Any = 1
}
