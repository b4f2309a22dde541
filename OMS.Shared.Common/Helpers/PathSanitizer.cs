/*
 * Replaces the characters the platform forbids in file names or paths; for file names it then maps
 * a few more characters so the result has no slashes, quotes or spaces.
 */
using System;
using System.IO;
using System.Text;

namespace OMS.Shared.Common.Helpers
{
    public static class PathSanitizer
    {
        private static readonly char[] InvalidFilenameChars;
        private static readonly char[] InvalidPathChars;

        static PathSanitizer()
        {
            InvalidFilenameChars = Path.GetInvalidFileNameChars();
            InvalidPathChars = Path.GetInvalidPathChars();

            // Array.BinarySearch in Sanitize needs sorted arrays, so both are sorted once here.
            Array.Sort(InvalidFilenameChars);
            Array.Sort(InvalidPathChars);
        }

        /// <summary>
        ///     Replaces invalid characters
        /// </summary>
        /// <param name="input">The input string for sanitation</param>
        /// <param name="errorChar">Replacement string for invalid characters (Default is space)</param>
        /// <returns>An input with invalid characters replaced by errorChar.</returns>
        public static string SanitizeFilename(string input, char errorChar = ' ')
        {
            // These replacements run after the first pass, so characters the platform already
            // forbids, such as "/" and "\" on Windows, become errorChar first; spaces, including
            // the default errorChar, end as "_". On Windows "a:b c.txt" becomes "a_b_c.txt".
            return Sanitize(input, InvalidFilenameChars, errorChar)
                .Replace("\\", string.Empty)
                .Replace("/", ".")
                .Replace("`", "_")
                .Replace("’", "_")
                .Replace("'", "_")
                .Replace(" ", "_");
        }

        public static string SanitizePath(string input, char errorChar)
        {
            return Sanitize(input, InvalidPathChars, errorChar);
        }

        private static string Sanitize(string input, char[] invalidChars, char errorChar)
        {
            if (input == null)
            {
                return null;
            }

            var result = new StringBuilder();

            foreach (var characterToTest in input)
            {
                result.Append(Array.BinarySearch(invalidChars, characterToTest) >= 0
                    ? errorChar
                    : characterToTest);
            }

            return result.ToString();
        }
    }
}
