namespace OMS.Shared.Common.Enums
{
    public enum MessageType
    {
        /// <summary>
        /// None is 0. The other values are not in severity order.
        /// </summary>
        None = 0,
        Warning = 1,
        Info = 2,
        Error = 3,
        Question = 4,

        Exclamation = 12,
        Alert = 13,
        Confirm = 14,
        General = 15,
        Critical = 16,
        Danger = 17,
        Success = 18,
        YesNo = 19,
        Standard = 20,
        Cancel = 21,
        Attention = 22,
        OkeyCancel = 24,
        Important = 25,
    }
}
