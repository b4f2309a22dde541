/*
 * Splits a search such as "8.75 * 7" at its first '*' into a decimal multiplier before it and the
 * search text after it.
 */
namespace OMS.View.Core.Controls.AutoComplete;

public static class ItemSearchMultiplicatorHelper
{
	private const char MultiplicatorChar = '*';

	/// <summary>
	/// supports search forms like "8.75 * 7" or normal search, returns formatted search form
	/// </summary>
	public static string CutMultiplicator(string search, bool supportMultiplicator = true)
	{
		if (!supportMultiplicator || string.IsNullOrEmpty(search))
		{
			return search;
		}

		int index = search.IndexOf(MultiplicatorChar);
		if (index == -1)
		{
			return search;
		}

		// The text after the first '*' is returned untrimmed, so "8.75 * 7" yields " 7"; a leading
		// '*' is cut as well.
		return search[(index + 1)..];
	}

	public static decimal? GetMultiplicator(string search, bool supportMultiplicator = true)
	{
		if (!supportMultiplicator || string.IsNullOrEmpty(search))
		{
			return null;
		}

		int index = search.IndexOf(MultiplicatorChar);
		// An index of 0 means nothing comes before the '*', so there is no multiplier.
		if (index == -1 || index == 0)
		{
			return null;
		}

		// Parsing uses the current culture and allows trailing spaces, so "8.75 " parses, while
		// "abc*7" returns null.
		if (decimal.TryParse(search[..index], out decimal value))
		{
			return value;
		}

		return null;
	}
}
