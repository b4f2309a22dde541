/*
 * Turns a WPF key event into a KeyCombination. It ORs in Ctrl, Alt and Shift from the live
 * keyboard state and takes the real key even when WPF reports it as a system key.
 */
using System.Windows.Input;

namespace OMS.Utils.Helpers.KeyCombination;

public class KeyCombinationChecker
{
    public KeyCombination Check(KeyEventArgs e)
    {
        var keyCombination = new KeyCombination();

        // Either the left or the right key sets the flag. The state is read from Keyboard at call
        // time, not from the event.
        if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
        {
            keyCombination.Modifier |= KeyModifiers.Control;
        }

        if (Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt))
        {
            keyCombination.Modifier |= KeyModifiers.Alt;
        }

        if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
        {
            keyCombination.Modifier |= KeyModifiers.Shift;
        }

        // While Alt is held, WPF reports Key.System and puts the real key in SystemKey; Alt+F
        // therefore records F.
        keyCombination.Key = e.Key == Key.System ? e.SystemKey : e.Key;

        return keyCombination;
    }
}
