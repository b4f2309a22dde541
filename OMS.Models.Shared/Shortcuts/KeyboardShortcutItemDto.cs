/*
 * One command name with the list of keys bound to it.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Enums;

namespace OMS.Models.Shared.Shortcuts;

public class KeyboardShortcutItemDto
{
    public string CommandName { get; set; }

    public IList<KeyboardShortcutKeys> Keys { get; set; }
}
