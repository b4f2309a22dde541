/*
 * Names the output for a next action: None is 0, Print is 1 and Email is 2.
 */
namespace OMS.Shared.Common.Enums.ActionsManager;

public enum ActionsManagerNextActionOutput
{
    None,
    Print,
    Email,

}
