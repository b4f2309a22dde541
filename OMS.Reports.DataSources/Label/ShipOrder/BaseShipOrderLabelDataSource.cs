/*
 * Fields shared by ship order label rows: the sending company, the customer with its address and
 * PO number, and the shipping instructions. Derived label data sources inherit them.
 */
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.Label.ShipOrder
{
	public class BaseShipOrderLabelDataSource
	{
		[HighlightedMember] public string CompanyName { get; set; }
		[HighlightedMember] public string CompanyAddress { get; set; }
		[HighlightedMember] public string CustomerName { get; set; }
		[HighlightedMember] public string CustomerDisplayName { get; set; }
		[HighlightedMember] public string CustomerPhone { get; set; }
		[HighlightedMember] public string CustomerAddress { get; set; }
		[HighlightedMember] public string CustomerPONumber { get; set; }
		[HighlightedMember] public string ShippingInstructions { get; set; }
		/// <summary>
		/// This is the only member here without HighlightedMember.
		/// </summary>
		public bool BlindShipping { get; set; }
	}
}
