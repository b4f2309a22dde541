/*
 * Reports the state of a handoff code as a HandoffCodeState value.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Auth;

public class HandoffCodeStateResultModel
{
    public HandoffCodeState State { get; set; }
}
