namespace MireDex.Client.Attributes
{
    /// <summary>
    /// Marks a command property whose command is a lock command (see DelegateCommand).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class LockCommandAttribute : Attribute
    {
    }
}
