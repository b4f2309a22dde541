/*
 * Two kinds of replacement number; Replacement is 0 and so the default.
 */
namespace OMS.Shared.Common.Enums
{
    public enum ReplacementNumberKind
    {
        Replacement,
        DamageReplacement
    }
}
