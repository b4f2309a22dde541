/*
 * Holds the inputs for a price and cost check in one object: the sale order and quote request ids,
 * the check kind, item lists, vendor quotes, email subject, text and template, display options and
 * the save model. The constructor fixes the get-only parts. Flags with setters can be changed
 * afterwards. GetBusinessObjectType turns the check kind into the business object type it belongs
 * to.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using OMS.Models.Shared.Dictionaries.EmailTemplate;
using OMS.Quoting.Models.ApproveQuote;
using OMS.Quoting.Models.Enums;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ComparePrices;
using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.Quoting.Models.CustomerPrice
{
    public class CheckPriceCostModel
    {
        /// <summary>
        /// Every argument is stored as given, except requestedItems, which is copied.
        /// </summary>
        public CheckPriceCostModel(long saleOrderId,
            long quoteRequestId,
            CheckPriceCostType checkPriceCostType,
            List<TenderOrderQtyModel> items,
            List<ApproveTenderOrderItemModel> requestedItems,
            List<ApproveVendorQuoteModel> approveVendorQuoteModel,
            string subject,
            string emailText,
            EmailTemplateDto emailTemplate,
            ComparePriceActionType comparePriceActionType,
            CustomerPriceShowType customerPriceShowType,
            ApproveTenderOrderModel saveModel)
        {
            SaleOrderId = saleOrderId;
            QuoteRequestId = quoteRequestId;
            CheckPriceCostType = checkPriceCostType;
            Items = items;
            // Copies the list so later adds or removes on the caller's list do not reach
            // RequestedItems; the item objects are still shared. A null argument makes the List
            // constructor throw ArgumentNullException.
            RequestedItems = new List<ApproveTenderOrderItemModel>(requestedItems);
            ApproveVendorQuoteModel = approveVendorQuoteModel;
            Subject = subject;
            EmailText = emailText;
            EmailTemplate = emailTemplate;
            ComparePriceActionType = comparePriceActionType;
            CustomerPriceShowType = customerPriceShowType;
            SaveModel = saveModel;
        }

        /// <summary>
        /// Newtonsoft skips this property, so it is neither serialized nor read back and keeps its
        /// default false after deserialization.
        /// </summary>
        [JsonIgnore]
        public bool CanCreateQuoteRequest { get; set; }

        /// <summary>
        /// Defaults to true, unlike the other flags, which start false.
        /// </summary>
        public bool CanSaveAndClose { get; set; } = true;

        public long SaleOrderId { get; set; }

        public SaleOrderStatus? SaleOrderStatus { get; set; }

        public long QuoteRequestId { get; set; }

        /// <summary>
        /// Get-only, so it is fixed by the constructor, and GetBusinessObjectType depends on it.
        /// </summary>
        public CheckPriceCostType CheckPriceCostType { get; }

        public ComparePriceActionType ComparePriceActionType { get; }

        public CustomerPriceShowType CustomerPriceShowType { get; }

        public IList<ApproveTenderOrderItemModel> RequestedItems { get; }

        public List<ApproveVendorQuoteModel> ApproveVendorQuoteModel { get; }

        public EmailTemplateDto EmailTemplate { get; }

        public string Subject { get; }

        public string EmailText { get; }

        /// <summary>
        /// Stored by reference, so changes made through this list are seen by the caller.
        /// </summary>
        public List<TenderOrderQtyModel> Items { get; }

        public ApproveTenderOrderModel SaveModel { get; }

        public long? CustomerId { get; set; }

        public bool RequireCustomerAcknowledgment { get; set; }

        public bool SendToVendorWithCost { get; set; }

        public bool SkipEmailSending { get; set; }

        public bool ApprovedSendEmail { get; set; }

        public bool SkipPOProcessing { get; set; }

        public bool OpenOutlook { get; set; }

        /// <summary>
        /// Maps the check kind set in the constructor: CreatePo gives PurchaseOrder, RateQuote
        /// gives Quote, AvailableQuote gives TenderOrder. None, or any other value, throws
        /// ArgumentOutOfRangeException, so callers must not build the model with None if they call
        /// this.
        /// </summary>
        public BusinessObjectType GetBusinessObjectType()
        {
            switch (CheckPriceCostType)
            {
                case CheckPriceCostType.CreatePo:
                {
                    return BusinessObjectType.PurchaseOrder;
                }
                case CheckPriceCostType.RateQuote:
                {
                    return BusinessObjectType.Quote;
                }
                case CheckPriceCostType.AvailableQuote:
                {
                    return BusinessObjectType.TenderOrder;
                }
                case CheckPriceCostType.None:
                default:
                    throw new System.ArgumentOutOfRangeException();
            }
        }
    }
}
