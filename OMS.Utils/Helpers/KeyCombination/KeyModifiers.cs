/*
 * Modifier keys as bit flags, so Control | Shift combines to 3.
 */
namespace OMS.Utils.Helpers.KeyCombination;

[Flags]
public enum KeyModifiers
{
    None = 0,
    Control = 1,
    Shift = 2,
    Alt = 4
}
