namespace MireDex.Common.Extensions
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// True when the value equals one of the values given (by the type's default equality).
        /// </summary>
        public static bool IsIn<T>(this T value, params T[] values)
        {
            if (values == null)
                return false;

            var comparer = EqualityComparer<T>.Default;
            return values.Any(v => comparer.Equals(value, v));
        }
    }
}
