/*
 * Per-warehouse notification settings, grouped by event: transfer, sale order, ready to ship, item
 * receipt, pick order, ship order, payments, and digest, order update and tag settings. Most
 * events follow one pattern: a notify flag, an email flag, a recipient string and an email
 * template carried as a nested object whose id is hidden from JSON. Several settings are also held
 * as raw JSON strings marked JsonIgnore beside typed properties; nothing in this class converts
 * between the two, so whatever fills the object must set the form it needs.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.EmailTemplate;
using OMS.Models.Shared.Notification;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.User;
using OMS.Shared.Common.Enums.Notification;
using OMS.Shared.Common.DateRange;

namespace OMS.Models.Shared.Warehouse;

public class WarehouseNotificationSettingsDto : BaseDto
{
    /// <summary>
    /// Nullable; the class itself does not require a warehouse id.
    /// </summary>
    public long? WarehouseId { get; set; }

    /// <summary>
    /// Raw JSON form of the sender settings, excluded from serialized output; only
    /// NotificationSenderSettings below appears in JSON.
    /// </summary>
    [JsonIgnore]
    public string NotificationSenderSettingsJson { get; set; }

    /// <summary>
    /// Per-event sender entries; null until assigned, since no initializer is given.
    /// </summary>
    public IList<WarehouseNotificationSenderSettingDto> NotificationSenderSettings { get; set; }

    /// <summary>
    /// Mailbox the warehouse notifications are sent from.
    /// </summary>
    public AvailableSenderMailboxDto SenderMailbox { get; set; }


    #region Transfer

    public bool OverrideCustomerSettings { get; set; }
    /// <summary>
    /// Transfer request created has only a notify flag, with no email flag, recipient or template,
    /// unlike the three transfer order events below.
    /// </summary>
    public bool NotifyTransferRequestCreated { get; set; }
    public bool NotifyTransferOrderCreated { get; set; }
    public bool NotifyEmailTransferOrderCreated { get; set; }
    /// <summary>
    /// Recipient text for the created email, held as a single string rather than a collection.
    /// </summary>
    public string TransferOrderCreatedContactCardTo { get; set; }

    /// <summary>
    /// Hidden from JSON by JsonIgnore, so the nested template object below is what output carries;
    /// setting one does not update the other, and the same holds for every template id in this
    /// class.
    /// </summary>
    [JsonIgnore]
    public long? TransferOrderCreatedEmailTemplateId { get; set; }

    public EmailTemplateDto TransferOrderCreatedEmailTemplate { get; set; }
    public bool NotifyTransferOrderProcessed { get; set; }
    public bool NotifyEmailTransferOrderProcessed { get; set; }
    public string TransferOrderProcessedContactCardTo { get; set; }

    [JsonIgnore]
    public long? TransferOrderProcessedEmailTemplateId { get; set; }

    public EmailTemplateDto TransferOrderProcessedEmailTemplate { get; set; }
    public bool NotifyTransferOrderShipped { get; set; }
    public bool NotifyEmailTransferOrderShipped { get; set; }
    public string TransferOrderShippedContactCardTo { get; set; }

    [JsonIgnore]
    public long? TransferOrderShippedEmailTemplateId { get; set; }

    public EmailTemplateDto TransferOrderShippedEmailTemplate { get; set; }

    #endregion


    #region SaleOrder

    /// <summary>
    /// The sale order group has its own override flag, separate from OverrideCustomerSettings in
    /// the transfer group.
    /// </summary>
    public bool OverrideSaleOrderCustomerSettings { get; set; }
    public bool NotifySaleOrderCreated { get; set; }
    public bool NotifyEmailSaleOrderCreated { get; set; }
    public string SaleOrderCreatedContactCardTo { get; set; }

    [JsonIgnore]
    public long? SaleOrderCreatedEmailTemplateId { get; set; }

    public EmailTemplateDto SaleOrderCreatedEmailTemplate { get; set; }
    /// <summary>
    /// On-hold and approved-to-process events have notify, email and recipient fields but no
    /// template id or template.
    /// </summary>
    public bool NotifySaleOrderOnHold { get; set; }
    public bool NotifyEmailSaleOrderOnHold { get; set; }
    public string SaleOrderOnHoldContactCardTo { get; set; }
    public bool NotifySaleOrderApprovedToProcess { get; set; }
    public bool NotifyEmailSaleOrderApprovedToProcess { get; set; }
    public string SaleOrderApprovedToProcessContactCardTo { get; set; }

    #endregion


    #region SaleOrder RTS

    /// <summary>
    /// Customer-facing ready-to-ship events name their recipient field with an Email suffix and
    /// their template id without the Email prefix, unlike the ContactCardTo and EmailTemplateId
    /// names used elsewhere.
    /// </summary>
    public bool NotifyCustomerSOPartiallyReadyToShip { get; set; }
    public bool NotifyEmailCustomerSOPartiallyReadyToShip { get; set; }
    public string CustomerSOPartiallyReadyToShipEmail { get; set; }

    [JsonIgnore]
    public long? CustomerSOPartiallyReadyToShipTemplateId { get; set; }

    public EmailTemplateDto CustomerSOPartiallyReadyToShipTemplate { get; set; }

    public bool NotifyCustomerSOReadyToShip { get; set; }
    public bool NotifyEmailCustomerSOReadyToShip { get; set; }
    public string CustomerSOReadyToShipEmail { get; set; }

    [JsonIgnore]
    public long? CustomerSOReadyToShipTemplateId { get; set; }

    public EmailTemplateDto CustomerSOReadyToShipTemplate { get; set; }
    /// <summary>
    /// Internal ready-to-ship uses a ContactCardTo recipient with an SO-prefixed template id, while
    /// the partially ready event below uses an Email recipient field.
    /// </summary>
    public bool NotifySaleOrderReadyToShip { get; set; }
    public bool NotifyEmailSaleOrderReadyToShip { get; set; }
    public string SaleOrderReadyToShipContactCardTo { get; set; }

    [JsonIgnore]
    public long? SOReadyToShipTemplateId { get; set; }

    public EmailTemplateDto SOReadyToShipTemplate { get; set; }
    public bool NotifySOPartiallyReadyToShip { get; set; }
    public bool NotifyEmailSOPartiallyReadyToShip { get; set; }
    public string SaleOrderPartiallyReadyToShipEmail { get; set; }

    [JsonIgnore]
    public long? SOPartiallyReadyToShipTemplateId { get; set; }

    public EmailTemplateDto SOPartiallyReadyToShipTemplate { get; set; }

    #endregion


    #region SaleOrder PoQtyWasChangedContactCard

    /// <summary>
    /// The purchase order quantity change event carries no template fields.
    /// </summary>
    public bool NotifySaleOrderPoQtyWasChanged { get; set; }
    public bool NotifyEmailSaleOrderPoQtyWasChanged { get; set; }
    public string SaleOrderPoQtyWasChangedContactCardTo { get; set; }

    #endregion


    #region SaleOrderProcessed

    public bool NotifySaleOrderProcessed { get; set; }
    public bool NotifyEmailSaleOrderProcessed { get; set; }
    public string SaleOrderProcessedContactCardTo { get; set; }

    [JsonIgnore]
    public long? SaleOrderProcessedEmailTemplateId { get; set; }

    public EmailTemplateDto SaleOrderProcessedEmailTemplate { get; set; }

    #endregion


    #region SaleOrderShipped

    public bool NotifySaleOrderShipped { get; set; }
    public bool NotifyEmailSaleOrderShipped { get; set; }
    public string SaleOrderShippedContactCardTo { get; set; }

    /// <summary>
    /// Hidden from JSON; SaleOrderShippedEmailTemplate below is the serialized form.
    /// </summary>
    [JsonIgnore]
    public long? SaleOrderShippedEmailTemplateId { get; set; }

    public EmailTemplateDto SaleOrderShippedEmailTemplate { get; set; }

    #endregion


    #region WarehouseNotifyCustomerContactsIfSoWasShippedFromApp

    /// <summary>
    /// Raw JSON of the shipped-from-app customer contact settings, hidden from output; the typed
    /// object below is serialized instead.
    /// </summary>
    [JsonIgnore]
    public string NotifyCustomerContactsIfSoWasShippedFromAppJson { get; set; }

    public OrderNotificationSettingsDto NotifyCustomerContactsIfSoWasShippedFromApp { get; set; }

    #endregion

    #region ItemReceipt

    /// <summary>
    /// The item receipt group has its own override flag and three events, created, approved and
    /// damaged goods, each with notify, email, recipient and template fields.
    /// </summary>
    public bool OverrideItemReceiptCustomerSettings { get; set; }
    public bool NotifyItemReceiptCreated { get; set; }
    public bool NotifyEmailItemReceiptCreated { get; set; }
    public string ItemReceiptCreatedContactCardTo { get; set; }

    [JsonIgnore]
    public long? ItemReceiptCreatedEmailTemplateId { get; set; }

    public EmailTemplateDto ItemReceiptCreatedEmailTemplate { get; set; }
    public bool NotifyItemReceiptApproved { get; set; }
    public bool NotifyEmailItemReceiptApproved { get; set; }
    public string ItemReceiptApprovedContactCardTo { get; set; }

    [JsonIgnore]
    public long? ItemReceiptApprovedEmailTemplateId { get; set; }

    public EmailTemplateDto ItemReceiptApprovedEmailTemplate { get; set; }
    public bool NotifyItemReceiptDamagedGoods { get; set; }
    public bool NotifyEmailItemReceiptDamagedGoods { get; set; }
    public string ItemReceiptDamagedGoodsContactCardTo { get; set; }

    [JsonIgnore]
    public long? ItemReceiptDamagedGoodsEmailTemplateId { get; set; }

    public EmailTemplateDto ItemReceiptDamagedGoodsEmailTemplate { get; set; }


    #endregion


    #region Pick Order

    /// <summary>
    /// Draft-saved and picked events follow the usual pattern, while the not-found purchase request
    /// event and the workflow events below are held as JSON strings with typed counterparts.
    /// </summary>
    public bool OverridePickOrderCustomerSettings { get; set; }
    public bool NotifyPickOrderWasSavedAsDraft { get; set; }
    public bool NotifyEmailPickOrderWasSavedAsDraft { get; set; }
    public string PickOrderWasSavedAsDraftContactCardTo { get; set; }

    [JsonIgnore]
    public long? PickOrderWasSavedAsDraftEmailTemplateId { get; set; }

    public EmailTemplateDto PickOrderWasSavedAsDraftEmailTemplate { get; set; }
    public bool NotifyPickOrderPicked { get; set; }
    public bool NotifyEmailPickOrderPicked { get; set; }
    public string PickOrderPickedContactCardTo { get; set; }

    [JsonIgnore]
    public long? PickOrderPickedEmailTemplateId { get; set; }

    public EmailTemplateDto PickOrderPickedEmailTemplate { get; set; }


    /// <summary>
    /// JsonIgnore keeps this string out of output; nothing here parses it into
    /// PickOrderNotFoundNotInStockPoRequestCreated.
    /// </summary>
    [JsonIgnore]
    public string PickOrderNotFoundNotInStockPoRequestCreatedJson { get; set; }

    public OrderNotificationSettingsDto PickOrderNotFoundNotInStockPoRequestCreated { get; set; }


    [JsonIgnore]
    public string PickOrderWorkflowNotificationSettingsJson { get; set; }

    /// <summary>
    /// Per-workflow-event settings; null until assigned.
    /// </summary>
    public IList<PickOrderWorkflowEventSettingDto> PickOrderWorkflowNotificationSettings { get; set; }

    #endregion

    #region Ship Order

    /// <summary>
    /// The ship order booleans are independent; the include-invoice, customer copy, proof of
    /// delivery and BOL options sit beside the notify flags with no link enforced here.
    /// </summary>
    public bool OverrideShipOrderNotificationSettings { get; set; }
    public bool NotifyWhenShipOrderWasShipped { get; set; }
    public bool NotifyEmailShipOrderShipped { get; set; }

    [JsonIgnore]
    public long? ShipOrderEmailTemplateId { get; set; }

    public EmailTemplateDto ShipOrderEmailTemplate { get; set; }
    public string ShipOrderShippedContactCardTo { get; set; }
    public bool NotifyShipOrderShippedIncludeInvoice { get; set; }
    public bool ShipOrderShippedSendCopyToCustomer { get; set; }
    public bool ShipOrderShippedSignatureProofOfDelivery { get; set; }
    public bool ShipOrderShippedIncludeBol { get; set; }

    /// <summary>
    /// Sender of shipped order e-mails as stored before the per-event NotificationSenderSettings;
    /// read when no per-event entry exists.
    /// </summary>
    public OutgoingEmailSendFromMode? ShipOrderEmailSendFromMode { get; set; }
    public long? ShipOrderEmailSendFromUserId { get; set; }
    /// <summary>
    /// Bcc addresses; null until assigned, unlike the payment recipient id lists, which start
    /// empty.
    /// </summary>
    public List<string> ShipOrderEmailSendBccEmails { get; set; }
    /// <summary>
    /// Pairs with ShippedOrdersSendActiveHours; turning this on with a null or empty hours list is
    /// not rejected by this class.
    /// </summary>
    public bool SendEmailForShippedOrdersOnlyInActiveHours { get; set; }

    /// <summary>
    /// Raw JSON of the active hours, hidden from output in favour of the typed list below.
    /// </summary>
    [JsonIgnore]
    public string ShippedOrdersSendActiveHoursJson { get; set; }

    public IList<TimeRangeDto> ShippedOrdersSendActiveHours { get; set; }

    #endregion


    #region Payments

    /// <summary>
    /// Payments cover notices after paying by link to the customer, sales reps and users; the
    /// customer notice has a template but no recipient field.
    /// </summary>
    public bool OverridePaymentCompanySettings { get; set; }

    public bool NotifyCustomerAfterPayingByLink { get; set; }

    [JsonIgnore]
    public long? NotifyCustomerAfterPayingByLinkEmailTemplateId { get; set; }

    public EmailTemplateDto NotifyCustomerAfterPayingByLinkEmailTemplate { get; set; }

    public bool NotifySalesRepAfterPayingByLink { get; set; }
    /// <summary>
    /// Recipients are held twice, as this string and as the id list below; nothing here keeps them
    /// in step.
    /// </summary>
    public string NotifySalesRepAfterPayingByLinkContactCardTo { get; set; }

    /// <summary>
    /// Ids of the users chosen as sales rep recipients.
    /// </summary>
    public IList<long?> NotifySalesRepAfterPayingByLinkContactCardToIds { get; set; } = new List<long?>();

    [JsonIgnore]
    public long? NotifySalesRepAfterPayingByLinkEmailTemplateId { get; set; }

    public EmailTemplateDto NotifySalesRepAfterPayingByLinkEmailTemplate { get; set; }

    public bool NotifyUserAfterPayingByLink { get; set; }
    /// <summary>
    /// As with sales reps, recipients are held both as this string and as the id list below,
    /// unsynchronized.
    /// </summary>
    public string NotifyUserAfterPayingByLinkContactCardTo { get; set; }

    /// <summary>
    /// Ids of the users chosen as user recipients.
    /// </summary>
    public IList<long?> NotifyUserAfterPayingByLinkContactCardToIds { get; set; } = new List<long?>();

    [JsonIgnore]
    public long? NotifyUserAfterPayingByLinkEmailTemplateId { get; set; }

    public EmailTemplateDto NotifyUserAfterPayingByLinkEmailTemplate { get; set; }

    #endregion



    /// <summary>
    /// Safety stock digest, customer order updates and tag settings each pair an override flag with
    /// a raw JSON string hidden from output and a typed object that is serialized instead.
    /// </summary>
    public bool OverrideSafetyStockDigestSettings { get; set; }

    [JsonIgnore]
    public string SafetyStockDigestSettingsJson { get; set; }

    public SafetyStockDigestSettingsDto SafetyStockDigestSettings { get; set; }
    public bool OverrideCustomerOrderUpdatesSettings { get; set; }

    [JsonIgnore]
    public string CustomerOrderUpdatesSettingsJson { get; set; }

    public CustomerOrderUpdatesSettingsDto CustomerOrderUpdatesSettings { get; set; }

    public bool OverrideTagNotificationSettings { get; set; }

    [JsonIgnore]
    public string TagNotificationSettingsJson { get; set; }

    /// <summary>
    /// Null until assigned; no initializer is given.
    /// </summary>
    public TagNotificationSettingsDto TagNotificationSettings { get; set; }    
}
