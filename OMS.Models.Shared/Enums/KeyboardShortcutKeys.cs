/*
 * Keys usable in keyboard shortcuts. Name attributes give display text for the modifiers, digits,
 * symbols and Escape, while letters and function keys have none.
 */
using OMS.Shared.Common.Attributes;

namespace OMS.Models.Shared.Enums;

public enum KeyboardShortcutKeys
{
    None,
    [Name("ALT")] Alt,
    [Name("SHIFT")] Shift,
    [Name("CTRL")] Control,
    /// <summary>
    /// Letters take 4 (A) to 29 (Z), digits 30 to 39, Plus 40 and Minus 41, F1 to F12 42 to 53, and
    /// Escape 54.
    /// </summary>
    A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
    [Name("0")] Key0, [Name("1")] Key1, [Name("2")] Key2, [Name("3")] Key3, [Name("4")] Key4, [Name("5")] Key5,
    [Name("6")] Key6, [Name("7")] Key7, [Name("8")] Key8, [Name("9")] Key9, [Name("+")] Plus, [Name("-")] Minus,
    F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
    [Name("ESC")] Escape,

    /// <summary>
    /// Explicitly 56, so 55 is skipped after Escape (54).
    /// </summary>
    Delete = 56,
    Page_Down = 57,
    Page_Up = 58,
}
