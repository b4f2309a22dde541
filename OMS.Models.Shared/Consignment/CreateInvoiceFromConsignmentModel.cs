/*
 * Request to invoice consignments, in which each entry pairs a consignment id with a quantity,
 * along with a GenerateInvoiceCreationType value.
 */
using System.Collections.Generic;
using OMS.Models.Shared.CommissionSettingsRules;
using OMS.Models.Shared.Invoice;

namespace OMS.Models.Shared.Consignment
{
	public class CreateInvoiceFromConsignmentModel
	{
		public IEnumerable<SaveConsignmentModel> Consignments { get; set; }

		public GenerateInvoiceCreationType GenerateInvoiceCreationType { get; set; }
	}

	public class SaveConsignmentModel
	{
		public long Id { get; set; }
		public decimal Qty { get; set; }
	}
}
