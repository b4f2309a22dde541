namespace OMS.Utils.Helpers
{
    /// <summary>
    /// A message to show in a message window, with its kind.
    /// </summary>
    public class MessageRequest
    {
        public MessageRequest(DialogType type, string message)
        {
            Type = type;
            Message = message;
        }

        public DialogType Type { get; }

        public string Message { get; }
    }
}
