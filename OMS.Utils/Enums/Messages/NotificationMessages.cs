namespace OMS.Enums.Messages
{
    /// <summary>
    /// Kinds of the notifications screens publish through the messenger.
    /// </summary>
    public enum NotificationMessages
    {
        ExportExcelCompleteMessage = 0,
    }
}
