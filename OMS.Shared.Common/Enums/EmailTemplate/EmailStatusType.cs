/*
 * Three email statuses, Sent 0, Scheduled 1 and Failed 2, each tagged with a StatusColor hex value
 * alongside its Description and Name text.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.EmailTemplate
{
    public enum EmailStatusType
    {
        [StatusColor("#4CAF50")]
        [Description("Sent")]
        [Name("Sent")]
        Sent,
        [StatusColor("#F57C00")]
        [Description("Scheduled")]
        [Name("Scheduled")]
        Scheduled,
        [StatusColor("#F44336")]
        [Description("Failed")]
        [Name("Failed")]
        Failed
    }
}
