/*
 * Forwards sale-order quote operations to a QuotingService given at construction, awaiting each
 * call and returning its result unchanged; the service reference is the only state.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using OMS.Quoting.Models.ApproveQuote;
using OMS.Quoting.Models.Objects;
using OMS.Quoting.Models.VendorQuote;
using OMS.Quoting.Services;

namespace OMS.ViewModels.SaleOrder.Managers.Core;

public class SaleOrderQuoteRequestManager
{
	/// <summary>
	/// Every method here delegates to this service without checks, so ids and models reach it as
	/// passed in.
	/// </summary>
	readonly QuotingService _quotingService;
	public SaleOrderQuoteRequestManager(QuotingService quotingService)
	{
		_quotingService = quotingService;
	}
	
	public async Task<bool> UpdateQuoteRequestBySaleOrder(long quoteRequestId)
	{
		return await _quotingService.UpdateQuoteRequestBySaleOrder(quoteRequestId);
	}
	
	public async Task<bool> RevertApprovedVendorQuotes(long quoteRequestId)
	{
		return await _quotingService.RevertApprovedVendorQuotes(quoteRequestId);
	}

	public async Task<bool> SaveQuoteRequestForPoAsync(ApproveTenderOrderModel saveModel)
	{
		return await _quotingService.SaveQuoteRequestForPoAsync(saveModel);
	}
	
	/// <summary>
	/// Wraps the service's CreateVendorQuotes, which lacks the Async suffix, and returns its result
	/// list as is.
	/// </summary>
	public async Task<IList<CreateVendorQuotesResult>> CreateVendorQuotesAsync(CreateVendorQuotesModel model)
	{
		return await _quotingService.CreateVendorQuotes(model);
	}
}
