/*
 * Holds a search text, its candidate items and the item resolved as its exact match.
 */
namespace OMS.View.Core.Controls.AutoComplete;

public class ResolveExactMatchModel
{
	public string Search { get; set; }

	public System.Collections.Generic.IList<object> Items { get; set; }

	public object MatchedItem { get; set; }

	public ResolveExactMatchModel()
	{
	}
}
