namespace OMS.Utils.Helpers
{
    /// <summary>
    /// Kind of message a <see cref="MessageRequest"/> shows.
    /// </summary>
    public enum DialogType
    {
        Information,
    }
}
