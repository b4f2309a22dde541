using System.Text.RegularExpressions;

namespace OMS.Shared.Common.Extensions
{
    public static class HebrewExtensions
    {
        /// <summary>
        /// Determines whether the string contains Hebrew letters.
        /// </summary>
        public static bool IsHebrewText(this string text)
        {
            if (string.IsNullOrEmpty(text))
                return false;

            // The class also includes the left-to-right mark, so text holding only that mark
            // counts as Hebrew.
            return Regex.IsMatch(text, "[זהאבּבגדוחטיכּכךּךלמםננסעפּפףצץקרשׁשׂתּת\u200E]");
        }
    }
}
