namespace MireDex.Client.Utils
{
    public static class ObjectExtensions
    {
        public static bool IsNull(this object value) => value == null;
    }
}
