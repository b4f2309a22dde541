/*
 * Results of one collection contact attempt, valued 0 to 5, each with a Description text.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.CollectionActivities
{
    public enum CollectionWorkOutcome
    {
        [Description("No Answer")]
        NoAnswer = 0,

        [Description("Left Voicemail")]
        LeftVoicemail = 1,

        [Description("Spoke — No Payment")]
        SpokeNoPayment = 2,

        /// <summary>
        /// The member name CallBackLater differs from its Callback Requested label.
        /// </summary>
        [Description("Callback Requested")]
        CallBackLater = 3,

        [Description("Other")]
        Other = 4,

        /// <summary>
        /// WrongNumber (5) follows Other (4), so Other is not the last member.
        /// </summary>
        [Description("Wrong Number")]
        WrongNumber = 5,
    }
}
