/*
 * A named group of keyboard shortcut items.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Shortcuts;

public class KeyboardShortcutDto
{
    public string ShortcutsGroupName { get; set; }

    public IList<KeyboardShortcutItemDto> Items { get; set; }
}
