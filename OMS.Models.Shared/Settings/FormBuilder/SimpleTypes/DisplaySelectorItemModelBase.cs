namespace OMS.Models.Shared.Settings.FormBuilder.SimpleTypes;

/// <summary>
/// A selector entry that pairs an enum value with its display text.
/// </summary>
public class DisplaySelectorItemModelBase<T> where T : Enum
{
	public DisplaySelectorItemModelBase()
	{
	}

	public DisplaySelectorItemModelBase(T type, string description)
	{
		Type = type;
		Description = description;
	}

	public T Type { get; set; }

	public string Description { get; set; }

	/// <summary>
	/// Uses the enum's hash only, so that items equal by Type hash the same regardless of their text.
	/// </summary>
	public override int GetHashCode()
	{
		var hash = Type.GetHashCode();

		return hash;
	}

	/// <summary>
	/// Items are equal when they are the same instance or their Type values match. Description is
	/// ignored for equality.
	/// </summary>
	public override bool Equals(object obj)
	{
		if (ReferenceEquals(obj, this))
			return true;

		if (obj is DisplaySelectorItemModelBase<T> other)
			return Type.Equals(other.Type);

		return false;
	}
}
