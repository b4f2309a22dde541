/*
 * Comparison outcome, None through NonEquals, numbered 0 to 4 implicitly.
 */
namespace OMS.Quoting.Models.Enums;

public enum ComparisonResultType
{
    None,
    More,
    Less,
    Equals,
    NonEquals,
}
