/*
 * Either send a request at once (0, the default) or first prepare an activity for review (1).
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.CollectionSettings
{
    public enum RequestSendMode
    {
        [Description("Send immediately")]
        SendImmediately = 0,

        [Description("Prepare review activity")]
        PrepareReviewActivity = 1
    }
}
