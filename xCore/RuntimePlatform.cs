/*
 * Mobile runtime platforms, with Unknown as the zero default.
 */
namespace xCore
{
    public enum RuntimePlatform
    {
        Unknown,
        iOS,
        Android
    }
}
