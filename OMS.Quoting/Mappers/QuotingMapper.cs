/*
 * Converts between the quoting server's DTOs and contracts and the client-side models, in both
 * directions. Inbound overloads turn tender orders, vendor quotes, customer prices, management
 * grid rows and their items into models, calling item-level overloads for nested collections and
 * handing notes to OrderNoteMapper (tagged with the owning BusinessObjectType) and tags to
 * OrderTagMapper. Outbound overloads build create, save and approval payloads, and the two create
 * paths share private helpers for vendors and per-item vendor assignments. Apart from the two
 * injected mappers the class keeps no state, so its methods can be called in any order. Because
 * most methods are overloads named Map, each Select(Map) picks the overload that matches the
 * element type of the collection it walks.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using OMS.Domain.Models.Counters.QuotingManagement;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using OMS.Domain.Models.RecentTransaction;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Tags;
using OMS.Quoting.Models;
using OMS.Quoting.Models.CustomerPrice;
using OMS.Quoting.Models.PreQuote;
using OMS.Quoting.Models.QuotingManagement;
using OMS.Quoting.Models.QuotingManagement.Customer;
using OMS.Quoting.Models.QuotingManagement.Vendor;
using OMS.Quoting.Models.QuoteRequest;
using OMS.Quoting.Models.QuoteRequest.Create;
using OMS.Quoting.Models.RequestedItems;
using OMS.Quoting.Models.TenderOrder;
using OMS.Quoting.Models.TenderOrder.Create;
using OMS.Quoting.Models.VendorQuote;
using OMS.Remote.Mappers;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Enums;
using OmsVendorQuote = OMS.Quoting.Models.VendorQuote;
using OmsQr = OMS.Quoting.Models.QuoteRequest;
using OmsNoteModel = OMS.Domain.Models.Note;
using OmsSharedModel = OMS.Models.Shared;
using QuotingFilters = OMS.Quoting.Models.QuotingManagement.Filters;
namespace OMS.Quoting.Mappers;

public class QuotingMapper
{
    /// <summary>
    /// Turns note DTOs into models tagged with a BusinessObjectType, and in the vendor quote save
    /// paths turns note models back into save form.
    /// </summary>
    private readonly OrderNoteMapper _orderNoteMapper;
    /// <summary>
    /// Maps tag DTOs to TagModel when vendor quote items load, and maps tag models back when vendor
    /// quote items are saved.
    /// </summary>
    private readonly OrderTagMapper _orderTagMapper;

    public QuotingMapper(OrderNoteMapper orderNoteMapper, OrderTagMapper orderTagMapper)
    {
        _orderNoteMapper = orderNoteMapper;
        _orderTagMapper = orderTagMapper;
    }

    /// <summary>
    /// Builds the client quote request model from a tender order DTO, including its items and
    /// notes, and feeds each item through Map(TenderOrderItemDto).
    /// </summary>
    public QuoteRequestModel Map(TenderOrderDto dto)
    {
        // A delivery date becomes an OrderDateModel only when its main DateTime is set; if that is
        // null the whole date is null, even when From, To or the message have values.
        // CustomerTotal is computed here rather than read from the dto, for example SubTotal 100
        // plus TaxAmount 8 gives 108. Items stays null when the dto has none. Notes is always a
        // collection, empty when dto.Notes is null, and each note is tagged TenderOrder.
        var model = new QuoteRequestModel
        {
            Id = dto.Id,
            ShipTo = dto.ShipTo,
            BillingAddress = dto.BillingAddress,
            ShippingAddress = dto.ShippingAddress,
            CustomerName = dto.CustomerName,
            CustomerId = dto.CustomerId,
            QuoteDate = dto.QuoteDate,

            RequestedDeliveryDate = dto.RequestedDeliveryDateTime == null
                ? null
                : new OrderDateModel
                {
                    Date = dto.RequestedDeliveryDateTime,
                    DateFrom = dto.RequestedDeliveryDateTimeFrom,
                    DateTo = dto.RequestedDeliveryDateTimeTo,
                    TimeFrameType = dto.RequestedDeliveryDateTimeFrameType,
                    Message = dto.RequestedDeliveryDateMessage
                },
            TermsAndConditions = dto.TermsAndConditions,
            RequestedTruckTypeName = dto.RequestedTruckTypeName,

            ConfirmedDeliveryDate = dto.ConfirmedDeliveryDateTime == null
                ? null
                : new OrderDateModel
                {
                    Date = dto.ConfirmedDeliveryDateTime,
                    DateFrom = dto.ConfirmedDeliveryDateTimeFrom,
                    DateTo = dto.ConfirmedDeliveryDateTimeTo,
                    TimeFrameType = dto.ConfirmedDeliveryDateTimeFrameType,
                    Message = dto.ConfirmedDeliveryDateMessage
                },
            ConfirmedTruckTypeName = dto.ConfirmedTruckTypeName,
            
            Status = dto.Status,
            SendTo = dto.SendTo,
            SubStatus = dto.SubStatus,
            SubTotal = dto.SubTotal,
            TaxAmount = dto.TaxAmount,
            TaxCode = dto.TaxCode,
            VendorTotal = dto.VendorTotal,

            CustomerTotal = dto.SubTotal + dto.TaxAmount,
            QuoteRequestType = dto.QuoteRequestType,

            HideCustomerAddress = dto.HideCustomerAddress,
            AttachedFilesCount = dto.AttachedFilesCount,

            RejectReason = dto.RejectReason,
            SoNumber = dto.SoNumber,
            QrNumber = dto.QrNumber,

            Items = dto.Items?.Select(Map).ToArray(),

            Notes = new ObservableCollection<OmsNoteModel.OrderNoteModel>(
                dto.Notes?.Select(c => _orderNoteMapper.Map(c, BusinessObjectType.TenderOrder))
                ?? new List<OmsNoteModel.OrderNoteModel>())
        };

        return model;
    }

    /// <summary>
    /// Copies each email info contract into a model, in input order. An empty array gives an empty
    /// list, and contracts must not be null because foreach reads it directly.
    /// </summary>
    public IList<VendorQuoteSendEmailShortInfoModel> MapEmailInfo(VendorQuoteSendEmailShortInfo[] contracts)
    {
        var res = new List<VendorQuoteSendEmailShortInfoModel>();
        foreach (var i in contracts)
        {
            // OwnerId and VendorId both receive i.VendorId; the requested delivery date stays as
            // separate flat fields here instead of being folded into an OrderDateModel.
            var model = new VendorQuoteSendEmailShortInfoModel
            {
                Id = i.Id,
                OwnerId = i.VendorId,
                VendorId = i.VendorId,
                VendorName = i.VendorName,
                DocumentNumber = i.DocumentNumber,
                ShippingAddress = i.ShippingAddress,
                SendToEmails = i.SendToEmails,
                WebLink = i.WebLink,
                RequestedDeliveryDateTime = i.RequestedDeliveryDateTime,
                RequestedDeliveryDateTimeFrom = i.RequestedDeliveryDateTimeFrom,
                RequestedDeliveryDateTimeTo = i.RequestedDeliveryDateTimeTo,
                RequestedDeliveryDateMessage = i.RequestedDeliveryDateMessage,
                RequestedDeliveryDateTimeFrameType = i.RequestedDeliveryDateTimeFrameType,
                RequestedTruckTypeName = i.RequestedTruckTypeName
            };
            res.Add(model);
        }
        return res;
    }

    /// <summary>
    /// Maps one tender order line. Map(TenderOrderDto) calls it for each item, and the same line
    /// shape carries header, assembly-child and locked-parent flags.
    /// </summary>
    public QuoteRequestItemModel Map(TenderOrderItemDto dto)
    {
        // Notes are tagged TenderOrderItem and become an empty collection when the dto has none.
        // Descriptions stays null when absent, and otherwise each entry goes through
        // Map(OrderDescriptionDto).
        var model = new QuoteRequestItemModel
        {
            Id = dto.Id,
            ItemName = dto.ItemName,
            OriginalQty = dto.OriginalQty,
            UnitOfMeasureAbbreviation = dto.UnitOfMeasureAbbreviation,
            IsRequestedItem = dto.IsRequestedItem,
            Amount = dto.Amount,
            AvailableQty = dto.AvailableQty,
            DeliveryDateTime = dto.DeliveryDateTime,
            DeliveryDateTimeFrom = dto.DeliveryDateTimeFrom,
            DeliveryDateTimeTo = dto.DeliveryDateTimeTo,
            DeliveryDateMessage = dto.DeliveryDateMessage,
            DeliveryDateTimeFrameType = dto.DeliveryDateTimeFrameType,
            SelectedVendor = dto.SelectedVendor,
            VendorRate = dto.VendorRate,
            Status = dto.Status,
            CustomerRate = dto.CustomerRate,
            TaxCode = dto.TaxCode,
            CustomerAmount = dto.CustomerAmount,
            TaxAmount = dto.TaxAmount,

            IsParentLockedItem = dto.IsParentLockedItem,
            IsAssemblyChild = dto.IsAssemblyChild,

            Notes = new ObservableCollection<OmsNoteModel.OrderNoteModel>(
                dto.Notes?.Select(c => 
                    _orderNoteMapper.Map(c, BusinessObjectType.TenderOrderItem))
                    .ToList()
                ?? new List<OmsNoteModel.OrderNoteModel>()),

            Descriptions = dto.Descriptions?.Select(Map).ToList()
        };

        // IsHeader and SaleOrderItemId are set after the initializer but still copy the dto's
        // values unchanged.
        model.IsHeader = dto.IsHeader;
        model.SaleOrderItemId = dto.SaleOrderItemId;
        return model;
    }

    /// <summary>
    /// RelatedDocuments and RelatedTransactions are enumerated without a null check, so both must
    /// be non-null; an empty list maps to an empty list.
    /// </summary>
    public RelatedTransactionInfoModel Map(OmsSharedModel.RecentTransaction.RelatedTransactionInfoDto contract)
    {
        return new RelatedTransactionInfoModel
        {
            CreatedBy = contract.CreatedBy,
            CreatedById = contract.CreatedById,  
            CreatedDate = contract.CreatedDate,
            LastModifiedBy = contract.LastModifiedBy,
            LastModifiedById = contract.LastModifiedById,
            UpdateDate = contract.UpdateDate,
            RelatedDocuments = contract.RelatedDocuments.Select(Map).ToList(),
            RelatedTransactions = contract.RelatedTransactions.Select(Map).ToList()
        };
    }

    /// <summary>
    /// Plain field copy of one recent transaction entry with no conversion; CanView is passed on as
    /// the server sent it.
    /// </summary>
    public RecentTransactionItemModel Map(OmsSharedModel.RecentTransaction.RecentTransactionItemDto contract)
    {
        return new RecentTransactionItemModel
        {
            Id = contract.Id,
            TransactionDocumentType = contract.TransactionDocumentType,
            CanView = contract.CanView,
            Date = contract.Date,
            Amount = contract.Amount,
            Name = contract.Name,
            GroupId = contract.GroupId,
            GroupName = contract.GroupName
        };
    }

    /// <summary>
    /// Builds the create request sent to the server. A missing requested delivery date sends null
    /// date parts but still sends TimeFrameType.At, never null. Vendors and
    /// QuoteRequestItemVendorsSave must not be null, because both are enumerated directly.
    /// </summary>
    public CreateTenderOrderServerModel Map(CreateQuoteRequestModel model)
    {
        // Each requested date part is read through its own ?. access. When RequestedDeliveryDate
        // is present its parts pass through unchanged, and the At fallback also applies if the
        // TimeFrameType access yields null. Vendors go through the private Map(VendorModel) and
        // items through Map(QuoteRequestItemVendorsSaveModel), the same helpers that
        // Map(CreateVendorQuotesModel) uses.
        return new CreateTenderOrderServerModel
        {
            GeneralMessageToVendor = model.GeneralMessageToVendor,
            SaleOrderId = model.SaleOrderId,
            JustComparison = model.JustComparison,

            RequestedDeliveryDateTime = model.RequestedDeliveryDate?.Date,
            RequestedDeliveryDateTimeFrom = model.RequestedDeliveryDate?.DateFrom,
            RequestedDeliveryDateTimeTo = model.RequestedDeliveryDate?.DateTo,
            RequestedDeliveryDateMessage = model.RequestedDeliveryDate?.Message,
            RequestedDeliveryDateTimeFrameType =
                model.RequestedDeliveryDate?.TimeFrameType ?? TimeFrameType.At,

            TruckTypeId = model.TruckTypeId,
            QuoteRequestType = model.QuoteRequestType,
            HideSpecialRate = model.HideSpecialRate,
            Vendors = model.Vendors.Select(Map).ToArray(),
            QuotedItems = model.QuoteRequestItemVendorsSave.Select(Map).ToArray(),
        };
    }

    /// <summary>
    /// The client's Message becomes PersonalMessageToVendor. PreReject and RejectReason are
    /// forwarded exactly as given, with no check that a reason comes with a pre-rejection.
    /// </summary>
    private QuotingVendorServerModel Map(VendorModel vendorModel)
    {
        return new QuotingVendorServerModel
        {
            PersonalMessageToVendor = vendorModel.Message,
            VendorId = vendorModel.VendorId,
            SendTo = vendorModel.SendTo,

            ShowUnquotedSoItems = vendorModel.ShowUnquotedSoItems,
            PreReject = vendorModel.PreReject,
            RejectReason = vendorModel.RejectReason
        };
    }

    /// <summary>
    /// Copies each assignment field unchanged and without null checks; both create paths call this
    /// helper for every entry of QuoteRequestItemVendorsSave.
    /// </summary>
    private TenderOrderItemVendorsSaveServerModel Map(
        QuoteRequestItemVendorsSaveModel quoteRequestItemVendorsSaveModel)
    {
        return new TenderOrderItemVendorsSaveServerModel
        {
            ItemId = quoteRequestItemVendorsSaveModel.ItemId,
            ManagerNote = quoteRequestItemVendorsSaveModel.ManagerNote,
            VendorIds = quoteRequestItemVendorsSaveModel.VendorIds,
            SaleOrderItemId = quoteRequestItemVendorsSaveModel.SaleOrderItemId,
            Description = quoteRequestItemVendorsSaveModel.Description,
            Qty = quoteRequestItemVendorsSaveModel.Qty,
            UnitOfMeasureId = quoteRequestItemVendorsSaveModel.UnitOfMeasureId,
            PurchaseOrderRequestId = quoteRequestItemVendorsSaveModel.PurchaseOrderRequestId,

            IsParentLockedItem = quoteRequestItemVendorsSaveModel.IsParentLockedItem,
            IsAssemblyChild = quoteRequestItemVendorsSaveModel.IsAssemblyChild
        };
    }

    /// <summary>
    /// Builds the vendor quote model, the inbound counterpart of Map(VendorQuoteModel), which later
    /// turns it into a save payload.
    /// </summary>
    public VendorQuoteModel Map(VendorQuoteDto dto)
    {
        // QuoteDate is converted with ToLocalTime here, while the tender order mapping copies
        // QuoteDate unchanged. VendorName comes from VendorDisplayName and QuoteRequestId from
        // TenderOrderId. Items and OtherItems both go through Map(VendorQuoteItemDto) and stay
        // null when absent. Notes are tagged VendorQuote and become empty when the dto has none.
        return new VendorQuoteModel
        {
            Id = dto.Id,
            RequestedDeliveryDate = dto.RequestedDeliveryDateTime == null
                ? null
                : new OrderDateModel
                {
                    Date = dto.RequestedDeliveryDateTime,
                    DateFrom = dto.RequestedDeliveryDateTimeFrom,
                    DateTo = dto.RequestedDeliveryDateTimeTo,
                    TimeFrameType = dto.RequestedDeliveryDateTimeFrameType,
                    Message = dto.RequestedDeliveryDateMessage
                },
            
            Status = dto.Status,
            
            ConfirmedDeliveryDate = dto.ConfirmedDeliveryDateTime == null
                ? null
                : new OrderDateModel
                {
                    Date = dto.ConfirmedDeliveryDateTime,
                    DateFrom = dto.ConfirmedDeliveryDateTimeFrom,
                    DateTo = dto.ConfirmedDeliveryDateTimeTo,
                    TimeFrameType = dto.ConfirmedDeliveryDateTimeFrameType,
                    Message = dto.ConfirmedDeliveryDateMessage
                },
            ShipTo = dto.ShipTo,
            SendTo = dto.SendTo,
            ShippingAddress = dto.ShippingAddress,
            BillingAddress = dto.BillingAddress,
            QuoteDate = dto.QuoteDate.ToLocalTime(),
            CustomerName = dto.CustomerName,
            CustomerId = dto.CustomerId,
            ConfirmedTruckTypeId = dto.ConfirmedTruckTypeId,
            ConfirmedTruckTypeName = dto.ConfirmedTruckTypeName,
            RequestedTruckTypeName = dto.RequestedTruckTypeName,
            VendorId = dto.VendorId,
            VendorName = dto.VendorDisplayName,
            QuoteRequestId = dto.TenderOrderId,
            HasOtherOpenVendorQuotes = dto.HasOtherOpenVendorQuotes,
            TenderOrderItemsCount = dto.TenderOrderItemsCount,
            SaleOrderId = dto.SaleOrderId,
            AttachedFilesCount = dto.AttachedFilesCount,
            RejectReason = dto.RejectReason,
            VqNumber = dto.VqNumber,
            QuoteType = dto.QuoteType,
            ShowCost = dto.ShowCost,
            ShowUnquotedSoItems = dto.ShowUnquotedSoItems,
            Items = dto.Items?.Select(Map).ToArray(),
            OtherItems = dto.OtherItems?.Select(Map).ToArray(),
            Notes = new ObservableCollection<OmsNoteModel.OrderNoteModel>(
                dto.Notes?.Select(c => _orderNoteMapper.Map(c, BusinessObjectType.VendorQuote))
                ?? new List<OmsNoteModel.OrderNoteModel>()),
        };
    }

    /// <summary>
    /// Returns the server's approval result to the client, renaming TenderOrderId to
    /// QuoteRequestId; the sale order and PO draft ids are copied unchanged.
    /// </summary>
    public ApproveCustomerPriceResultModel Map(
        ApproveCustomerPriceResult model)
    {
        return new ApproveCustomerPriceResultModel
        {
            QuoteRequestId = model.TenderOrderId,
            SaleOrderId = model.SaleOrderId,
            SaleOrderNumber = model.SaleOrderNumber,
            UniquePoDraftId = model.UniquePoDraftId,
        };
    }

    /// <summary>
    /// Does the reverse renaming, so QuoteRequestId goes out as TenderOrderId. Items must not be
    /// null, and each entry goes through the internal Map(ApproveCustomerPriceItemSaveModel).
    /// </summary>
    public ApproveCustomerPriceModel Map(ApproveCustomerPriceSaveModel model)
    {
        return new ApproveCustomerPriceModel
        {
            TenderOrderId = model.QuoteRequestId,
            SaleOrderId = model.SaleOrderId,
            Items = model.Items.Select(Map).ToArray(),
        };
    }

    /// <summary>
    /// Sends one approved customer rate, identified by both the quote request item id and the sale
    /// order item id.
    /// </summary>
    internal ApproveCustomerPriceContract Map(
        ApproveCustomerPriceItemSaveModel model)
    {
        return new ApproveCustomerPriceContract
        {
            QuoteRequestItemId = model.QuoteRequestItemId,
            SaleOrderItemId = model.SaleOrderItemId,
            CustomerRate = model.CustomerRate
        };
    }


    /// <summary>
    /// Notes are tagged VendorQuoteItem and become empty when absent, and Descriptions stays null
    /// when absent. Tags has no null check, unlike Notes, so dto.Tags must be non-null; each tag is
    /// converted by OrderTagMapper.
    /// </summary>
    public VendorQuoteItemModel Map(VendorQuoteItemDto dto)
    {
        return new VendorQuoteItemModel
        {
            Id = dto.Id,
            AvailableQty = dto.AvailableQty,
            ItemName = dto.ItemName,
            OriginalQty = dto.OriginalQty,
            DeliveryDateTime = dto.DeliveryDateTime,
            DeliveryDateTimeFrom = dto.DeliveryDateTimeFrom,
            DeliveryDateTimeTo = dto.DeliveryDateTimeTo,
            DeliveryDateMessage = dto.DeliveryDateMessage,
            DeliveryDateTimeFrameType = dto.DeliveryDateTimeFrameType,
            OriginalAmount = dto.OriginalAmount,
            OriginalRate = dto.OriginalRate,
            SpecialRate = dto.SpecialRate,
            IsExpenseItem = dto.IsExpenseItem,
            UnitOfMeasureAbbreviation = dto.UnitOfMeasureAbbreviation,
            Amount = dto.Amount,
            VendorRate = dto.VendorRate,
            ItemId = dto.ItemId,
            UnitOfMeasureId = dto.UnitOfMeasureId,
            Notes = new ObservableCollection<OmsNoteModel.OrderNoteModel>(
                dto.Notes?.Select(c => 
                        _orderNoteMapper.Map(c, BusinessObjectType.VendorQuoteItem))
                    .ToList()
                ?? new List<OmsNoteModel.OrderNoteModel>()),

            Descriptions = dto.Descriptions?.Select(Map).ToList(),
            IsHeader = dto.IsHeader,
            Tags = new ObservableCollection<TagModel>(dto.Tags.Select(_orderTagMapper.Map))
        };
    }

    /// <summary>
    /// Text is sent as Description. EntityType is always set to TenderOrderItem, whatever
    /// model.Type holds, and IsCustomerDescriptionSet is not sent. Map(VendorQuoteItemModel) also
    /// uses this overload for its descriptions.
    /// </summary>
    public OmsSharedModel.OrderDescriptionDto Map(OrderDescriptionModel model)
    {
        return new OmsSharedModel.OrderDescriptionDto
        {
            Id = model.Id,
            Description = model.Text,
            DescriptionType = model.DescriptionType,
            EntityType = BusinessObjectType.TenderOrderItem,
            ShowAsDefault = model.ShowAsDefault
        };
    }

    /// <summary>
    /// The server's EntityType lands in Type, and IsCustomerDescriptionSet is kept. Both item
    /// loaders call this overload, for tender order and vendor quote items alike.
    /// </summary>
    public OrderDescriptionModel Map(OmsSharedModel.OrderDescriptionDto model)
    {
        return new OrderDescriptionModel
        {
            Id = model.Id,
            Text = model.Description,
            DescriptionType = model.DescriptionType,
            Type = model.EntityType,
            IsCustomerDescriptionSet = model.IsCustomerDescriptionSet,
            ShowAsDefault = model.ShowAsDefault
        };
    }

    /// <summary>
    /// A zero count for unavailable items or changed delivery dates becomes null, so for example
    /// ItemsUnAvailable 0 maps to null and 3 maps to 3. The confirmed date stays as flat fields and
    /// is not folded into an OrderDateModel.
    /// </summary>
    public VendorQuotePanelInfoModel Map(OMS.Models.Shared.RecentTransaction.VendorQuotePanelInfoDto model)
    {
        return new VendorQuotePanelInfoModel
        {
            Id = model.Id,
            VendorId = model.VendorId,
            VendorName = model.VendorName,
            IsReceived = model.IsReceived,
            Pending = model.Pending,
            IsApproved = model.IsApproved,
            ConfirmedDeliveryDateTime = model.ConfirmedDeliveryDateTime,
            ConfirmedDeliveryDateTimeFrom = model.ConfirmedDeliveryDateTimeFrom,
            ConfirmedDeliveryDateTimeTo = model.ConfirmedDeliveryDateTimeTo,
            ConfirmedDeliveryDateMessage = model.ConfirmedDeliveryDateMessage,
            ConfirmedDeliveryDateTimeFrameType = model.ConfirmedDeliveryDateTimeFrameType,
            ItemsUnAvailable = model.ItemsUnAvailable == 0
                        ? default(int?)
                        : model.ItemsUnAvailable,

            DeliveryDateChangedCount = model.DeliveryDateChangedCount == 0
                        ? default(int?)
                        : model.DeliveryDateChangedCount,
            Amount = model.Amount,
            TruckType = model.TruckType,
            IsSameTruck = model.IsSameTruck,
            IsSameShippingDateTime = model.IsSameShippingDateTime
        };
    }
    #region QR Managenet

    /// <summary>
    /// Builds the request-side query from the shared vendor management filter, using RequestBucket
    /// as its bucket.
    /// </summary>
    public VendorQuotingManagementRequestFilter MapRequestFilter(QuotingFilters.VendorQuotingManagementFilter filter)
    {
        return new VendorQuotingManagementRequestFilter
        {
            VendorId = filter.VendorId,
            CustomerId = filter.CustomerId,
            DeliveryDateFrom = filter.DeliveryDateFrom,
            DeliveryDateTo = filter.DeliveryDateTo,
            Bucket = filter.RequestBucket,
            ViewAll = filter.ViewAll,
            Skip = filter.Skip,
            Take = filter.Take
        };
    }
    
    /// <summary>
    /// Same as MapRequestFilter except that the bucket comes from QuoteBucket, so one filter object
    /// can drive both queries with the same paging and dates.
    /// </summary>
    public VendorQuotingManagementQuoteFilter MapQuoteFilter(QuotingFilters.VendorQuotingManagementFilter filter)
    {
        return new VendorQuotingManagementQuoteFilter
        {
            VendorId = filter.VendorId,
            CustomerId = filter.CustomerId,
            DeliveryDateFrom = filter.DeliveryDateFrom,
            DeliveryDateTo = filter.DeliveryDateTo,
            Bucket = filter.QuoteBucket,
            ViewAll = filter.ViewAll,
            Skip = filter.Skip,
            Take = filter.Take
        };
    }
    
    /// <summary>
    /// The customer filter has no vendor or ViewAll fields; only customer, date range, bucket and
    /// paging are carried over.
    /// </summary>
    public CustomerQuotingManagementFilter MapFilter(QuotingFilters.CustomerQuotingManagementFilter filter)
    {
        return new CustomerQuotingManagementFilter
        {
            CustomerId = filter.CustomerId,
            DeliveryDateFrom = filter.DeliveryDateFrom,
            DeliveryDateTo = filter.DeliveryDateTo,
            Bucket = filter.Bucket,

            Skip = filter.Skip,
            Take = filter.Take
        };
    }
    
    /// <summary>
    /// Vendor counters carry a received count in addition to the four counts the base counters
    /// have.
    /// </summary>
    public VendorQuotingManagementCountersModel MapCounters(
        VendorQuotingManagementCountersDto result)
    {
        return new VendorQuotingManagementCountersModel
        {
            PendingCount = result.PendingCount,
            ApprovedCount = result.ApprovedCount,
            ReceivedCount = result.ReceivedCount,
            RejectedCount = result.RejectedCount,
            ClosedCount = result.ClosedCount,
        };
    }
    
    /// <summary>
    /// Base counters have no received count, so only pending, approved, rejected and closed are
    /// copied.
    /// </summary>
    public QuotingManagementBaseCountersModel MapCounters(
        QuotingManagementBaseCountersDto result)
    {
        return new QuotingManagementBaseCountersModel
        {
            PendingCount = result.PendingCount,
            ApprovedCount = result.ApprovedCount,
            RejectedCount = result.RejectedCount,
            ClosedCount = result.ClosedCount,
        };
    }
    
    /// <summary>
    /// Vendors stays null when absent, and otherwise each entry becomes a name and status pair
    /// through the private Map(VendorQuoteRequestDto). The server's Message becomes
    /// MessageToVendor.
    /// </summary>
    public VendorQuotingManagementModel Map(VendorQuotingManagementDto model)
    {
        return new VendorQuotingManagementModel
        {
            Id = model.Id,
            CustomerName = model.CustomerName,
            CustomerDisplayName = model.CustomerDisplayName,

            Vendors = model.Vendors?.Select(Map).ToList(),
            VendorName = model.VendorName,
            CountOfQuotes = model.CountOfQuotes,

            DeliveryDateTime = model.DeliveryDateTime,
            DeliveryDateTimeTo = model.DeliveryDateTimeTo,
            DeliveryDateTimeFrom = model.DeliveryDateTimeFrom,
            DeliveryDateMessage = model.DeliveryDateMessage,
            DeliveryDateTimeFrameType = model.DeliveryDateTimeFrameType,
            MessageToVendor = model.Message
        };
    }
    
    /// <summary>
    /// Only the id, customer names, DeliveryDateTime and message are copied. The delivery range,
    /// the date message and the time frame type are not carried over, unlike the vendor row
    /// mapping.
    /// </summary>
    public QuotingManagementBaseModel Map(CustomerQuotingManagementDto model)
    {
        return new QuotingManagementBaseModel
        {
            Id = model.Id,
            CustomerName = model.CustomerName,
            CustomerDisplayName = model.CustomerDisplayName,
            
            DeliveryDateTime = model.DeliveryDateTime,
            MessageToVendor = model.Message
        };
    }
    
    /// <summary>
    /// Keeps only the vendor name and quote status for display within a management row.
    /// </summary>
    private VendorQuoteRequestModel Map(VendorQuoteRequestDto vendor)
    {
        return new VendorQuoteRequestModel
        {
            Name = vendor.Name,
            QuoteStatus = vendor.QuoteStatus
        };
    }

    #endregion

    /// <summary>
    /// Items stays null when absent, and otherwise each entry goes through
    /// Map(CustomerPriceItemDto).
    /// </summary>
    public CustomerPriceModel Map(CustomerPriceDto dto)
    {
        return new CustomerPriceModel
        {
            Id = dto.Id,
            CustomerName = dto.CustomerName,
            SaleOrderEmail = dto.SaleOrderEmail,
            IsApprovedByCustomer = dto.IsApprovedByCustomer,
            RequireCustomerAcknowledgment = dto.RequireCustomerAcknowledgment,
            CanProcessSaleOrder = dto.CanProcessSaleOrder,
            AllItemsInQuoting = dto.AllItemsInQuoting,
            SaleOrderId = dto.SaleOrderId,
            Items = dto.Items?.Select(Map).ToList()
        };
    }

    /// <summary>
    /// dto.Margin is copied into both Margin and DefaultMargin, so the two start equal; for
    /// example, a margin of 15 gives 15 for each.
    /// </summary>
    public CustomerPriceItemModel Map(CustomerPriceItemDto dto)
    {
        return new CustomerPriceItemModel
        {
            Id = dto.Id,
            ItemId = dto.ItemId,
            ItemName = dto.ItemName,
            VendorId = dto.VendorId,
            VendorName = dto.VendorName,
            ItemCost = dto.ItemCost,
            Margin = dto.Margin,
            DefaultMargin = dto.Margin,
            CustomerCustomRate = dto.CustomerCustomRate,
            SaleOrderItemId = dto.SaleOrderItemId,
            IsRequestedItem = dto.IsRequestedItem,
            Description = dto.Description
        };
    }

    /// <summary>
    /// Plain field copy of one requested item, including its unit of measure id, set id, name and
    /// abbreviation.
    /// </summary>
    public RequestedItemModel Map(RequestedItemDto dto)
    {
        return new RequestedItemModel
        {
            ItemId = dto.ItemId,
            Description = dto.Description,
            Qty = dto.Qty,
            ItemName = dto.ItemName,
            UnitOfMeasureAbbreviation = dto.UnitOfMeasureAbbreviation,
            UnitOfMeasureId = dto.UnitOfMeasureId,
            UnitOfMeasureSetId = dto.UnitOfMeasureSetId,
            UnitOfMeasureName = dto.UnitOfMeasureName,
        };
    }
    
    /// <summary>
    /// Renames QuoteRequestId to TenderOrderId and reuses the private vendor and item helpers of
    /// the create request. Vendors and QuoteRequestItemVendorsSave must not be null.
    /// </summary>
    public CreateVendorQuotesServerModel Map(CreateVendorQuotesModel model)
    {
        return new CreateVendorQuotesServerModel
        {
            TenderOrderId = model.QuoteRequestId,
            QuoteRequestType = model.QuoteRequestType,
            SaleOrderId = model.SaleOrderId,
            Vendors = model.Vendors.Select(Map).ToArray(),
            QuotedItems = model.QuoteRequestItemVendorsSave.Select(Map).ToArray(),
        };
    }

    /// <summary>
    /// Both source collections are enumerated without null checks. PurchaseOrderInfos and
    /// VendorQuoteInfoDto each go through the overload matching their element type.
    /// </summary>
    public CommonQuoteRequestInfoModel Map(CommonQuoteRequestInfoDto dto)
    {
        return new CommonQuoteRequestInfoModel
        {
            PurchaseOrderInfos = dto.PurchaseOrderInfos.Select(Map).ToList(),
            VendorQuoteInfos = dto.VendorQuoteInfoDto.Select(Map).ToList(),
        };
    }

    /// <summary>
    /// Plain field copy of one purchase order summary tied to a sale order item and vendor.
    /// </summary>
    public PurchaseOrderInfoModel Map(PurchaseOrderInfoDto dto)
    {
        return new PurchaseOrderInfoModel
        {
            Bucket = dto.Bucket,
            Id = dto.Id,
            SaleOrderItemId = dto.SaleOrderItemId,
            Status = dto.Status,
            SubStatus = dto.SubStatus,
            VendorId = dto.VendorId,
        };
    }

    /// <summary>
    /// Plain field copy of one vendor quote summary, keyed by sale order item, vendor and vendor
    /// quote item.
    /// </summary>
    public VendorQuoteOrderInfoModel Map(VendorQuoteOrderInfoDto dto)
    {
        return new VendorQuoteOrderInfoModel
        {
            Id = dto.Id,
            QuoteType = dto.QuoteType,
            SaleOrderItemId = dto.SaleOrderItemId,
            VendorId = dto.VendorId,
            Status = dto.Status,
            VendorQuoteItemId = dto.VendorQuoteItemId,
            ItemId = dto.ItemId,
            UnitOfMeasureId = dto.UnitOfMeasureId,
        };
    }

    /// <summary>
    /// Builds the save payload for a vendor quote. Notes and Items must not be null. A missing
    /// confirmed date sends TimeFrameType.At with null date parts, just as the create
    /// request does.
    /// </summary>
    public VendorQuoteSaveModel Map(VendorQuoteModel model)
    {
        // Notes are converted back by OrderNoteMapper's save-direction Map, and items through
        // Map(VendorQuoteItemModel). Addresses, customer and vendor fields from the loaded model
        // are not sent; only the confirmed date, truck type, status, reject reason, notes, items
        // and ReceivedFromVendor go out.
        return new VendorQuoteSaveModel
        {
            Id = model.Id,
            
            ConfirmedDeliveryDateMessage = model.ConfirmedDeliveryDate?.Message,
            ConfirmedDeliveryDateTime = model.ConfirmedDeliveryDate?.Date,
            ConfirmedDeliveryDateTimeFrameType =
                    model.ConfirmedDeliveryDate?.TimeFrameType ?? TimeFrameType.At,
            ConfirmedDeliveryDateTimeFrom = model.ConfirmedDeliveryDate?.DateFrom,
            ConfirmedDeliveryDateTimeTo = model.ConfirmedDeliveryDate?.DateTo,
            
            ConfirmedTruckTypeId = model.ConfirmedTruckTypeId,
            Notes = model.Notes.Select(_orderNoteMapper.Map).ToList(),
            Status = model.Status,
            RejectReason = model.RejectReason,
            
            QuotedItems = model.Items.Select(Map).ToArray(),
            ReceivedFromVendor = model.ReceivedFromVendor,
        };
    }

    /// <summary>
    /// A null AvailableQty is sent as 0 through GetValueOrDefault. QuoteRequestItemId is always
    /// sent as null, and RequestedToBeUnassigned is always false. Notes and Descriptions must be
    /// non-null, while a null Tags stays null. Original amounts and rates and IsHeader are not part
    /// of the save payload.
    /// </summary>
    public VendorQuoteItemSaveModel Map(
        VendorQuoteItemModel model)
    {
        return new VendorQuoteItemSaveModel()
        {
            Id = model.Id,
            ItemId = model.ItemId,
            Notes = model.Notes.Select(_orderNoteMapper.Map).ToList(),
            Descriptions = model.Descriptions.Select(Map).ToList(),
            AvailableQty = model.AvailableQty.GetValueOrDefault(),
            DeliveryDateMessage = model.DeliveryDateMessage,
            DeliveryDateTime = model.DeliveryDateTime,
            DeliveryDateTimeFrameType = model.DeliveryDateTimeFrameType,
            DeliveryDateTimeFrom = model.DeliveryDateTimeFrom,
            DeliveryDateTimeTo = model.DeliveryDateTimeTo,
            QuoteRequestItemId = null,
            RequestedToBeUnassigned = false,
            SpecialRate = model.SpecialRate,
            VendorRate = model.VendorRate,
            Tags = model.Tags?.Select(_orderTagMapper.Map).ToArray()
        };
    }
}
