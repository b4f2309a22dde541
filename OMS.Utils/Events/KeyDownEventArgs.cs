/*
 * Immutable key-press payload: the key's integer value and whether Alt was held.
 */
using System;

namespace OMS.Utils.Events;

public class KeyDownEventArgs : EventArgs
{
    public KeyDownEventArgs(int keyValue, bool alt)
    {
        KeyValue = keyValue;
        Alt = alt;
    }

    public int KeyValue { get; }

    public bool Alt { get; }
}
