namespace MireDex.Client
{
    public static class BooleanExtensions
    {
        /// <summary>
        /// The opposite value.
        /// </summary>
        public static bool Invert(this bool value) => !value;
    }
}
