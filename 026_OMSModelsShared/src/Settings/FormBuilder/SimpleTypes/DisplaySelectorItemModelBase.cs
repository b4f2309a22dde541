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
	/// Adds the text's hash to the enum's hash. Null or empty text contributes nothing, so "" and
	/// null hash the same.
	/// </summary>
	public override int GetHashCode()
	{
		var hash = Type.GetHashCode();
		if (!string.IsNullOrEmpty(Description))
			hash += Description.GetHashCode();

		return hash;
	}

	/// <summary>
	/// Items are equal when their hashes match or their Type values match. Description is therefore
	/// ignored for equality, while hash collisions can still make unrelated items equal.
	/// </summary>
	public override bool Equals(object obj)
	{
		if (obj?.GetHashCode() == GetHashCode())
			return true;

		if (obj is DisplaySelectorItemModelBase<T> other)
			return Type.Equals(other.Type);

		return false;
	}
}
