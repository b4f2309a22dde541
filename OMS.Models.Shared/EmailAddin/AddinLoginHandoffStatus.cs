/*
 * States of an add-in login handoff: pending, completed and claimed, numbered 0 to 2.
 */
namespace OMS.Models.Shared.EmailAddin;

public enum AddinLoginHandoffStatus
{
    Pending = 0,

    Completed = 1,

    Claimed = 2
}
