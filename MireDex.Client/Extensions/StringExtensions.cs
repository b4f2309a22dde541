namespace MireDex.Client.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// The text with every white-space character (spaces, tabs, line breaks) taken out; null
        /// stays null.
        /// </summary>
        public static string RemoveWhiteCharacters(this string value)
        {
            if (value == null)
                return null;

            return new string(value.Where(c => !char.IsWhiteSpace(c)).ToArray());
        }
    }
}
