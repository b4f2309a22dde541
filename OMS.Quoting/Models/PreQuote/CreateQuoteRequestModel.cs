/*
 * Gathers the settings for creating a quote request and accumulates its vendors and item lines.
 * Callers add entries through AddItem and AddVendorIfNotExist because the lists are private.
 * QuoteRequestItemVendorsSave and Vendors return a new array on each read, so editing the returned
 * array does not change the model and every read allocates.
 */
using OMS.Shared.Common.Enums;
using OMS.Quoting.Models.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Models;

using System.Collections.Generic;
using System.Linq;

namespace OMS.Quoting.Models.PreQuote
{
    public class CreateQuoteRequestModel
    {
        /// <summary>
        /// Both lists are created in the constructor and are never reassigned, so the accessors
        /// never see null.
        /// </summary>
        private readonly List<VendorModel> _vendorModels;
        private readonly List<QuoteRequestItemVendorsSaveModel> _itemVendorsModels;

        public CreateQuoteRequestModel()
        {
            _vendorModels = new List<VendorModel>();
            _itemVendorsModels = new List<QuoteRequestItemVendorsSaveModel>();
        }

        public bool CanCreateQuoteRequest { get; set; }
        
        public long? QuoteRequestId { get; set; }

        public bool JustComparison { get; set; }
        
        public long? SaleOrderId { get; set; }

        public SaleOrderType? SaleOrderType { get; set; }
        
        public SaleOrderStatus? SaleOrderStatus { get; set; }

        public long? CustomerId { get; set; }

        public bool ForceReload { get; set; }
        
        public bool RateQuoteByDefault { get; set; }

        public bool SkipSetupComparisonType { get; set; }

        public long? TruckTypeId { get; set; }
        
        public OrderDateModel RequestedDeliveryDate { get; set; }

        public TenderOrderType QuoteRequestType { get; set; }

        public bool HideSpecialRate { get; set; }
        
        public bool RequireCustomerAcknowledgment { get; set; }
        
        public bool SendToVendorWithCost { get; set; }
        
        public string GeneralMessageToVendor { get; set; }

        public QuoteRequestItemVendorsSaveModel[] QuoteRequestItemVendorsSave => _itemVendorsModels.ToArray();

        public VendorModel[] Vendors => _vendorModels.ToArray();

        /// <summary>
        /// No duplicate check is made, so adding the same item twice yields two entries.
        /// </summary>
        public void AddItem(QuoteRequestItemVendorsSaveModel quoteRequestItemVendorsSaveModel)
        {
            _itemVendorsModels.Add(quoteRequestItemVendorsSaveModel);
        }

        /// <summary>
        /// Vendors are deduplicated by VendorId, and the first one added wins. A later model with
        /// the same id is dropped whole, including its Message and SendTo. Each call scans the
        /// list, which costs O(n).
        /// </summary>
        public void AddVendorIfNotExist(VendorModel vendorModel)
        {
            if (_vendorModels.All(c => c.VendorId != vendorModel.VendorId))
            {
                _vendorModels.Add(vendorModel);
            }
        }
    }
}
