namespace MireDex.Client.Utils
{
    public static class StringInjectExtensions
    {
        /// <summary>
        /// The text with its numbered placeholders ({0}, {1}, ...) filled from the arguments, as
        /// string.Format does; called with no arguments it gives the text back as it stands.
        /// </summary>
        public static string Inject(this string format, params object[] args)
        {
            if (format == null || args == null || args.Length == 0)
                return format;

            return string.Format(format, args);
        }
    }
}
