/*
 * Request to record a query text as a recent search.
 */
namespace OMS.Models.Shared.GlobalSearch;

public class LogRecentSearchModel
{
	public string Query { get; set; }
}
