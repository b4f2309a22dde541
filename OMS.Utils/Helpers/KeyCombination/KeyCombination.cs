/*
 * Modifier flags plus main key, as filled in by KeyCombinationChecker.
 */
using System.Windows.Input;

namespace OMS.Utils.Helpers.KeyCombination;

public class KeyCombination
{
    public KeyModifiers Modifier { get; set; }
    public Key Key { get; set; }
}
