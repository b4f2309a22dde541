using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.ScanLogHistory;

/// <summary>
/// Scan logs held as a draft for one order session.
/// </summary>
public class SaveLogsDraftContract
{
	public IList<ScanExceptionDto> Models { get; set; } // passed from Mobile app (model ~ log) :)

	/// <summary>
	/// Type of the order in session
	/// </summary>
	public BusinessObjectType OrderType { get; set; }

	/// <summary>
	/// Id of the order in session
	/// </summary>
	public long OrderId { get; set; }
	
	/// <summary>
	/// Ids of the multiline order itmes in session
	/// </summary>
	public IList<long> OrderItemIds { get; set; }
	
	/// <inheritdoc cref="OrderItemIds" />
	public BusinessObjectType OrderItemType { get; set; }
}
