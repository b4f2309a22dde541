/*
 * Sorts a mixed list of routing documents by type and sends customer credits, purchase orders and
 * vendor credits to their matching print services, one batch per type in that fixed order.
 * CanPrint reports which three types this class handles; entries of any other type are left out of
 * printing and out of the count.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NLog;
using OMS.Helpers.Report;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.View.Core.UserControls.Base;

namespace OMS.ViewModels.ShipOrders.ScheduleList.Helpers;

public class ScheduleDocumentPrintDispatcher
{
	private readonly CustomerCreditPrintService _customerCreditPrintService;

	private readonly PurchaseOrderPrintService _purchaseOrderPrintService;

	private readonly VendorCreditPrintService _vendorCreditPrintService;

	public ScheduleDocumentPrintDispatcher(CustomerCreditPrintService customerCreditPrintService, 
		PurchaseOrderPrintService purchaseOrderPrintService, 
		VendorCreditPrintService vendorCreditPrintService)
	{
		_customerCreditPrintService = customerCreditPrintService;
		_purchaseOrderPrintService = purchaseOrderPrintService;
		_vendorCreditPrintService = vendorCreditPrintService;
	}

	public bool CanPrint(BusinessObjectType documentType)
	{
		return documentType == BusinessObjectType.CustomerCredit
		       || documentType == BusinessObjectType.PurchaseOrder
		       || documentType == BusinessObjectType.VendorCredit;
	}

	/// <summary>
	/// Returns the number of distinct ids sent to printing, summed over the three types. For
	/// example, two entries for customer credit 5 and one for purchase order 9 give 1 + 1 = 2. Null
	/// or empty input returns 0 without calling any service, and each service call is awaited
	/// before the next one starts.
	/// </summary>
	public async Task<int> PrintRoutingDocumentsAsync(BaseChildControl window, IList<IdTypeModel> documents)
	{
		if (documents == null || documents.Count == 0)
		{
			return 0;
		}

		List<long> customerCreditIds = IdsOf(documents, BusinessObjectType.CustomerCredit);
		List<long> purchaseOrderIds = IdsOf(documents, BusinessObjectType.PurchaseOrder);
		List<long> vendorCreditIds = IdsOf(documents, BusinessObjectType.VendorCredit);

		if (customerCreditIds.Count > 0)
		{
			await _customerCreditPrintService.PrintReportByIds(window, customerCreditIds, false);
		}
		if (purchaseOrderIds.Count > 0)
		{
			await _purchaseOrderPrintService.PrintReport(purchaseOrderIds);
		}
		if (vendorCreditIds.Count > 0)
		{
			await _vendorCreditPrintService.PrintReportByIds(vendorCreditIds);
		}

		return customerCreditIds.Count + purchaseOrderIds.Count + vendorCreditIds.Count;
	}

	/// <summary>
	/// Skips null entries and drops duplicate ids within one type.
	/// </summary>
	private List<long> IdsOf(IList<IdTypeModel> documents, BusinessObjectType documentType)
	{
		return documents.Where((IdTypeModel x) => x != null && x.BusinessObjectType == documentType).Select((IdTypeModel x) => x.Id).Distinct()
			.ToList();
	}
}
