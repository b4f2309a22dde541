/*
 * Choices for task creation, using the values 1, 2, 3 and 6.
 */
namespace OMS.Models.Shared.Dictionaries.Label;

public enum CreateTaskMode
{
    Yes = 1,

    No = 2,

    AskUser = 3,



    AskDefaultChecked = 6,

}
