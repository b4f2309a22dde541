/*
 * Dictionary key for messenger registrations, pairing an event type with a context object.
 * Equality and hashing are value-based on both parts, so one type and context pair maps to a
 * single entry.
 */
using System;

namespace OMS.Utils.Helpers.Messenger;

public class MessengerKey
{
    public MessengerKey(EventMessageTypes type, object context)
    {
        Type = type;
        Context = context;
    }

    public EventMessageTypes Type { get; }

    public object Context { get; }

    protected bool Equals(MessengerKey other)
    {
        // Context is compared through object.Equals, so distinct context objects that override
        // Equals to match share a key.
        return Equals(Type, other.Type) && Equals(Context, other.Context);
    }

    public override bool Equals(object obj)
    {
        if (obj is null)
        {
            return false;
        }

        if (ReferenceEquals(this, obj))
        {
            return true;
        }

        // Requires the exact same runtime type, so a key subclass never equals a base key.
        if (obj.GetType() != GetType())
        {
            return false;
        }

        return Equals((MessengerKey)obj);
    }

    public override int GetHashCode()
    {
        // Multiplies the type's hash by 397 before XOR-ing the context hash; a null context
        // contributes 0. This stays consistent with Equals.
        return Type.GetHashCode() * 397 ^ (Context?.GetHashCode() ?? 0);
    }
}
