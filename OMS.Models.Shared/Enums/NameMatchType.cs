/*
 * Where a name search term must match: anywhere, at the start or at the end.
 */
namespace OMS.Models.Shared.Enums;

public enum NameMatchType
{
    Anywhere,
    Begin,
    End
}
