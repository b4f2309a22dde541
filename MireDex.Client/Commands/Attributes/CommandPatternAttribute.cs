namespace MireDex.Client.Commands.Attributes
{
    public enum CommandPattern
    {
        Default
    }

    /// <summary>
    /// Names the methods of the view model that a command property built without delegates runs:
    /// ExecuteMethodName, and optionally CanExecuteMethodName.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class CommandPatternAttribute : Attribute
    {
        public CommandPatternAttribute(CommandPattern pattern)
        {
            Pattern = pattern;
        }

        public CommandPattern Pattern { get; }

        public string ExecuteMethodName { get; set; }

        public string CanExecuteMethodName { get; set; }
    }
}
