/*
 * Holds the result data of a gateway report or transaction as a flat set of values that derived
 * report-result types inherit on top of xGatewayBaseReport. Each private field is paired with one
 * public property. The getter returns the field and the setter overwrites it, with no parsing,
 * validation, trimming or cross-field logic, so a read returns exactly what was last assigned.
 * Nearly every value is kept as a string, including amounts, counts, dates and yes/no style flags;
 * only five members are bool. The code needs no call order: values can be set and read in any
 * sequence, and unset ones read back as null or false.
 */
using xCore.xGateway;

namespace xCore.xGateway
{
    /// <summary>
    /// Because the class is abstract, code cannot create it directly and must instantiate a derived
    /// type. That instance carries both these members and those of xGatewayBaseReport.
    /// </summary>
    public abstract class xGatewayBaseReportResult : xGatewayBaseReport
    {
        /// <summary>
        /// By C# rules the field initializers below run first, then xGatewayBaseReport's
        /// parameterless constructor, then this empty body. Nothing in this body changes any field
        /// after that.
        /// </summary>
        protected xGatewayBaseReportResult() : base() { }

        /// <summary>
        /// There is no initializer, so the language default false applies. Reading xIsTOR before
        /// any assignment returns false, which cannot be told apart from an explicit false.
        /// </summary>
        private bool _xIsTOR;
        /// <summary>
        /// This field is also uninitialized; as a reference field it starts null, the same state as
        /// the explicit "= null" fields that follow.
        /// </summary>
        private string _xDomain;
        /// <summary>
        /// The explicit null initializers match the default a string field gets anyway. A caller
        /// reading any unset value here gets null, not an empty string, and must handle that case.
        /// </summary>
        private string _xWebsite = null;
        /// <summary>
        /// xRequest_Client_IP and xClientIP are two separate fields with no link between them.
        /// Setting one leaves the other untouched, so code that fills one must fill the other
        /// itself if readers expect both.
        /// </summary>
        private string _xRequest_Client_IP = null;
        private string _xClientIP = null;
        /// <summary>
        /// The masked values are stored exactly as given, because this class applies no masking of
        /// its own. Whatever text is assigned is the text read back.
        /// </summary>
        private string _xMaskedCardNumber = null;
        private string _xMaskedAccountNumber = null;
        /// <summary>
        /// xRemainingBalance is text, not a number. For example, assigning "25.00" reads back as
        /// "25.00", and any arithmetic needs the caller to parse it first.
        /// </summary>
        private string _xRemainingBalance = null;
        private string _xCardBin = null;
        private string _xCCType = null;
        private string _xGiftMessage = null;
        /// <summary>
        /// The gateway result fields here and the xResponse* fields further down are independent
        /// storage. Setting xGatewayResult does not fill xResponseResult, or the reverse, so a
        /// reader must know which group a given report fills.
        /// </summary>
        private string _xGatewayRefNum = null;
        private string _xGatewayResult = null;
        private string _xGatewayError = null;
        private string _xGatewayAVS = null;
        /// <summary>
        /// xGatewayAVS, xGatewayAVSS and xGatewayAVSZ are three separate strings, and none is
        /// combined with or derived from another.
        /// </summary>
        private string _xGatewayAVSS = null;
        private string _xGatewayAVSZ = null;
        private string _xGatewayCVV = null;
        private string _xGatewayResponseResult = null;
        private string _xResponse3DSecure = null;
        /// <summary>
        /// The order detail fields hold one string each, not a list. If there are several items,
        /// whoever sets these fields must pack them into the strings, since this class neither
        /// splits nor counts them.
        /// </summary>
        private string _xOrderItems = null;
        private string _xItemName = null;
        private string _xItemPrice = null;
        private string _xItemSKU = null;
        /// <summary>
        /// xQuantity is a string, so "3" and "03" are kept as different values, and nothing checks
        /// that the text is numeric.
        /// </summary>
        private string _xQuantity = null;
        private string _xProcessor = null;
        private string _xProcessorMid = null;
        /// <summary>
        /// These flags default to false rather than null, so unlike the string fields they have no
        /// separate "not set" state.
        /// </summary>
        private bool _xIsDebit = false;
        private bool _xIsSwiped = false;
        private bool _xIsEMV = false;
        private string _xPaymentId = null;
        /// <summary>
        /// Yes/no style values such as xReviewed and xSendToFraud are strings. Any text is
        /// accepted, including null or empty, and the caller must interpret it.
        /// </summary>
        private string _xReviewed = null;
        private string _xIssuerResponseCode = null;
        private string _xFraudResubmitted = null;
        private string _xSendToFraud = null;
        private string _xSubtotal = null;
        private string _xCoupon = null;
        private string _xOrderStatus = null;
        private string _xFeatureType = null;
        private string _xLimitFields = null;
        private string _xQueryByMID = null;
        /// <summary>
        /// This field has no initializer and starts null, so it behaves exactly like the explicit
        /// null fields around it.
        /// </summary>
        private string _xForceAthenaReporting;
        private string _xReturnRefundAmount = null;
        private string _xUseNewReporting = null;
        private string _xAccountUpdateSource = null;
        private string _xCardSource = null;
        private string _xExternalTransactionID = null;
        /// <summary>
        /// Fee, rate and net values are stored side by side with no computation. For example, with
        /// xSplitAmount "100.00" and xProcessingFee "3.00", xNetAmount stays null until a caller
        /// assigns it. It is never checked against the other two.
        /// </summary>
        private string _xProcessingFee = null;
        private string _xFeePercentage = null;
        private string _xFeePerTransaction = null;
        private string _xInternationalProcessingFee = null;
        private string _xSplitAmount = null;
        private string _xRatePercentage = null;
        private string _xRatePerItem = null;
        private string _xInternationalRatePercentage = null;
        private string _xNetAmount = null;
        private string _xAchReturnFee = null;
        /// <summary>
        /// Issuing bank details are kept as plain text, with no format check on the phone or
        /// website values.
        /// </summary>
        private string _xIssuingBank = null;
        private string _xIssuingBankPhone = null;
        private string _xIssuingBankWebsite = null;
        private string _xBinType = null;
        /// <summary>
        /// xIsSplitCapturable, and xIsInternational below, are strings despite the "Is" prefix,
        /// unlike the bool fields. A caller must compare their text, and null means unset.
        /// </summary>
        private string _xIsSplitCapturable = null;
        /// <summary>
        /// xClearedCount and xClearedAmount are independent strings. A count of "2" and an amount
        /// of "0.00" are accepted together without any consistency check.
        /// </summary>
        private string _xClearedCount = null;
        private string _xClearedAmount = null;
        private string _xResponseNameVerificationCode = null;
        private string _xResponseEmailVerificationCode = null;
        private string _xResponsePhoneVerificationCode = null;
        private string _xIsInternational = null;
        /// <summary>
        /// The transaction type, mode and recurring fields are free text, and no enumeration
        /// restricts which values can be stored.
        /// </summary>
        private string _xCardAuth = null;
        private string _xTransactionType = null;
        private string _xTransactionMode = null;
        private string _xRecurringFrequency = null;
        private string _xRecurringEnd = null;
        private string _xForceAuthentication = null;
        private string _xTTPToken = null;
        private string _xOrderChannel = null;
        private string _xCurrencyCode = null;
        private string _xVerifyPayload = null;
        private string _xVerifyResponse = null;
        /// <summary>
        /// Declared without an initializer, so xEnginePassthrough starts null. Its content is held
        /// opaque and returned unchanged.
        /// </summary>
        private string _xEnginePassthrough;
        /// <summary>
        /// The merchant display fields are separate strings. xMerchantStreet2 may stay null while
        /// the others are set, and nothing joins them into one address.
        /// </summary>
        private string _xMerchantLogo = null;
        private string _xMerchantName = null;
        private string _xMerchantStreet = null;
        private string _xMerchantStreet2 = null;
        private string _xMerchantCity = null;
        private string _xMerchantState = null;
        private string _xMerchantZip = null;
        private string _xMerchantPhone = null;
        private string _xShipAmount = null;
        private string _xShipMethod = null;
        private string _xOrderType = null;
        /// <summary>
        /// Date fields such as xOrderDate, xEnteredDate and xBatchDate are strings. No date
        /// parsing, time zone or format rule applies here, so the text assigned is the text
        /// returned.
        /// </summary>
        private string _xOrderDate = null;
        private string _xLoginName = null;
        private string _xLoginPassword = null;
        private string _xCustomerComments = null;
        private string _xSalesRepComments = null;
        private string _xEnteredDate = null;
        /// <summary>
        /// These response fields resemble the gateway fields above only by name, and no code here
        /// copies values between the two groups.
        /// </summary>
        private string _xResponseResult = null;
        private string _xResponseError = null;
        private string _xResponseAVSCode = null;
        private string _xResponseCVVCode = null;
        private string _xResponseRefNum = null;
        private string _xErrorCode = null;
        private string _xAuthNetwork = null;
        private string _xAuthNetworkIDCode = null;
        private string _xBatchDate = null;
        private string _xBatchTime = null;
        private string _xClerk = null;
        /// <summary>
        /// The totals are not computed from the breakdown fields below. For instance, setting
        /// xSaleAmount to "10.00" and xCreditAmount to "3.00" leaves xNetTotalAmount at whatever
        /// was assigned to it, or null if nothing was.
        /// </summary>
        private string _xTotalAmount = null;
        private string _xTotalCount = null;
        private string _xTotalProcessingFeeAmount = null;
        private string _xTotalProcessingFeeCount = null;
        private string _xNetTotalAmount = null;
        private string _xNetTotalCount = null;
        private string _xSaleAmount = null;
        private string _xSaleCount = null;
        private string _xCreditAmount = null;
        private string _xCreditCount = null;
        /// <summary>
        /// xVisaMcDiscAmount and xVisaMcDiscCount form a combined bucket held apart from the
        /// per-brand fields later. No sum ties it to xVisaSaleAmount, xMCSaleAmount or
        /// xDiscoverSaleAmount.
        /// </summary>
        private string _xVisaMcDiscAmount = null;
        private string _xVisaMcDiscCount = null;
        private string _xCreditCardAmount = null;
        private string _xCreditCardCount = null;
        private string _xEMVPinAmount = null;
        private string _xEMVPinCount = null;
        private string _xAchAmount = null;
        private string _xAchCount = null;
        private string _xDebitAmount = null;
        private string _xDebitCount = null;
        private string _xEBTCount = null;
        private string _xEBTAmount = null;
        private string _xAmexCount = null;
        private string _xAmexAmount = null;
        /// <summary>
        /// Each brand in the breakdown has four independent strings: sale count, sale amount,
        /// credit count and credit amount. A report can fill some brands and leave the rest null.
        /// </summary>
        private string _xVisaSaleCount = null;
        private string _xVisaSaleAmount = null;
        private string _xVisaCreditCount = null;
        private string _xVisaCreditAmount = null;
        /// <summary>
        /// The xVisaDS* fields form their own group beside the xVisa* fields, and nothing here adds
        /// them into the plain Visa figures.
        /// </summary>
        private string _xVisaDSSaleCount = null;
        private string _xVisaDSSaleAmount = null;
        private string _xVisaDSCreditCount = null;
        private string _xVisaDSCreditAmount = null;
        private string _xMCSaleCount = null;
        private string _xMCSaleAmount = null;
        private string _xMCCreditCount = null;
        private string _xMCCreditAmount = null;
        private string _xDiscoverSaleCount = null;
        private string _xDiscoverSaleAmount = null;
        private string _xDiscoverCreditCount = null;
        private string _xDiscoverCreditAmount = null;
        private string _xDinersSaleCount = null;
        private string _xDinersSaleAmount = null;
        private string _xDinersCreditCount = null;
        private string _xDinersCreditAmount = null;
        /// <summary>
        /// xAmexSale* and xAmexCredit* sit beside the earlier xAmexCount and xAmexAmount, and none
        /// is derived from the others. If readers expect both pairs, each must be filled
        /// separately.
        /// </summary>
        private string _xAmexSaleCount = null;
        private string _xAmexSaleAmount = null;
        private string _xAmexCreditCount = null;
        private string _xAmexCreditAmount = null;
        private string _xEBTSaleCount = null;
        private string _xEBTSaleAmount = null;
        private string _xEBTCreditCount = null;
        private string _xEBTCreditAmount = null;
        private string _xEwicSaleCount = null;
        private string _xEwicSaleAmount = null;
        private string _xEwicCreditCount = null;
        private string _xEwicCreditAmount = null;
        /// <summary>
        /// xEwicModifiedItems is one string rather than a collection, so the caller must encode any
        /// list of items into it.
        /// </summary>
        private string _xEwicModifiedItems = null;
        private string _xDebitSaleCount = null;
        private string _xDebitSaleAmount = null;
        private string _xDebitCreditCount = null;
        private string _xDebitCreditAmount = null;
        private string _xEMVPinSaleCount = null;
        private string _xEMVPinSaleAmount = null;
        private string _xEMVPinCreditCount = null;
        private string _xEMVPinCreditAmount = null;
        private string _xAchSaleCount = null;
        private string _xAchSaleAmount = null;
        private string _xAchCreditCount = null;
        private string _xAchCreditAmount = null;
        /// <summary>
        /// xLocation and xParentLocation are unrelated storage, so no parent lookup or hierarchy
        /// check happens here.
        /// </summary>
        private string _xGroupID = null;
        private string _xMemberID = null;
        private string _xGiftRewardExp = null;
        private string _xGiftPin = null;
        private string _xLocation = null;
        private string _xParentLocation = null;
        /// <summary>
        /// xTransactionCount is text like the other counts, so "0" and null are different states
        /// that a reader must handle separately.
        /// </summary>
        private string _xTransactionCount = null;
        private string _xDigitalWalletType = null;
        private string _x3dsResponseCode = null;
        /// <summary>
        /// The crypto status and fee values are independent strings. No total is formed from the
        /// processing, network and transaction fees.
        /// </summary>
        private string _xCryptoStatus = null;
        private string _xCryptoProcessingFee = null;
        private string _xCryptoNetworkFee = null;
        private string _xCryptoTransactionFee = null;
        /// <summary>
        /// The explicit false is the same as the language default, so this flag reads false until
        /// it is set.
        /// </summary>
        private bool _x3dsConsumerInteraction = false;
        /// <summary>
        /// xAdditionalRefnum and xAdditionalAuthAmount are single strings, so each holds one value
        /// at a time and a second assignment replaces the first.
        /// </summary>
        private string _xAdditionalRefnum = null;
        private string _xAdditionalAuthAmount = null;
        private string _xTransferMerchantName = null;
        private string _xVersionApi = null;
        /// <summary>
        /// The xLegacyBelvilix_* group is plain string storage like the rest. Each field starts
        /// null, and within this class only its own property reads or writes it.
        /// </summary>
        private string _xLegacyBelvilix_SID = null;
        private string _xLegacyBelvilix_UID = null;
        private string _xLegacyBelvilix_Client = null;
        private string _xLegacyBelvilix_Charge_Client = null;
        private string _xLegacyBelvilix_Submit = null;
        private string _xLegacyBelvilix_Generate = null;
        private string _xLegacyBelvilix_Charge = null;
        private string _xLegacyBelvilix_ClientID = null;
        private string _xLegacyBelvilix_Client_Type = null;
        private string _xLegacyBelvilix_CType = null;
        private string _xLegacyBelvilix_Record_External_Transaction = null;
        private string _xLegacyBelvilix_Auto_Request = null;

        /// <summary>
        /// Each property from here on is a direct accessor: the getter returns its backing field
        /// and the setter stores the value with no check. Assigning null or an empty string is
        /// accepted and read back unchanged.
        /// </summary>
        public bool xIsTOR { get { return _xIsTOR; } set { _xIsTOR = value; } }

        public string xDomain { get { return _xDomain; } set { _xDomain = value; } }

        public string xWebsite { get { return _xWebsite; } set { _xWebsite = value; } }

        public string xRequest_Client_IP { get { return _xRequest_Client_IP; } set { _xRequest_Client_IP = value; } }

        public string xClientIP { get { return _xClientIP; } set { _xClientIP = value; } }

        /// <summary>
        /// Assigning to xMaskedCardNumber replaces the previous value outright; nothing is appended
        /// or merged.
        /// </summary>
        public string xMaskedCardNumber { get { return _xMaskedCardNumber; } set { _xMaskedCardNumber = value; } }

        public string xMaskedAccountNumber { get { return _xMaskedAccountNumber; } set { _xMaskedAccountNumber = value; } }

        public string xRemainingBalance { get { return _xRemainingBalance; } set { _xRemainingBalance = value; } }

        public string xCardBin { get { return _xCardBin; } set { _xCardBin = value; } }

        public string xCCType { get { return _xCCType; } set { _xCCType = value; } }

        public string xGiftMessage { get { return _xGiftMessage; } set { _xGiftMessage = value; } }

        /// <summary>
        /// The reference number comes back exactly as stored, and because nothing is trimmed, "
        /// 123" and "123" remain different values.
        /// </summary>
        public string xGatewayRefNum { get { return _xGatewayRefNum; } set { _xGatewayRefNum = value; } }

        public string xGatewayResult { get { return _xGatewayResult; } set { _xGatewayResult = value; } }

        public string xGatewayError { get { return _xGatewayError; } set { _xGatewayError = value; } }

        public string xGatewayAVS { get { return _xGatewayAVS; } set { _xGatewayAVS = value; } }

        public string xGatewayAVSS { get { return _xGatewayAVSS; } set { _xGatewayAVSS = value; } }

        public string xGatewayAVSZ { get { return _xGatewayAVSZ; } set { _xGatewayAVSZ = value; } }

        public string xGatewayCVV { get { return _xGatewayCVV; } set { _xGatewayCVV = value; } }

        public string xGatewayResponseResult { get { return _xGatewayResponseResult; } set { _xGatewayResponseResult = value; } }

        public string xResponse3DSecure { get { return _xResponse3DSecure; } set { _xResponse3DSecure = value; } }

        public string xOrderItems { get { return _xOrderItems; } set { _xOrderItems = value; } }

        public string xItemName { get { return _xItemName; } set { _xItemName = value; } }

        public string xItemPrice { get { return _xItemPrice; } set { _xItemPrice = value; } }

        public string xItemSKU { get { return _xItemSKU; } set { _xItemSKU = value; } }

        public string xQuantity { get { return _xQuantity; } set { _xQuantity = value; } }

        public string xProcessor { get { return _xProcessor; } set { _xProcessor = value; } }

        public string xProcessorMid { get { return _xProcessorMid; } set { _xProcessorMid = value; } }

        /// <summary>
        /// Each of these three bool accessors writes only its own field, so setting xIsDebit to
        /// true does not change xIsSwiped or xIsEMV.
        /// </summary>
        public bool xIsDebit { get { return _xIsDebit; } set { _xIsDebit = value; } }

        public bool xIsSwiped { get { return _xIsSwiped; } set { _xIsSwiped = value; } }

        public bool xIsEMV { get { return _xIsEMV; } set { _xIsEMV = value; } }

        public string xPaymentId { get { return _xPaymentId; } set { _xPaymentId = value; } }

        public string xReviewed { get { return _xReviewed; } set { _xReviewed = value; } }

        public string xIssuerResponseCode { get { return _xIssuerResponseCode; } set { _xIssuerResponseCode = value; } }

        public string xFraudResubmitted { get { return _xFraudResubmitted; } set { _xFraudResubmitted = value; } }

        public string xSendToFraud { get { return _xSendToFraud; } set { _xSendToFraud = value; } }

        public string xSubtotal { get { return _xSubtotal; } set { _xSubtotal = value; } }

        public string xCoupon { get { return _xCoupon; } set { _xCoupon = value; } }

        public string xOrderStatus { get { return _xOrderStatus; } set { _xOrderStatus = value; } }

        public string xFeatureType { get { return _xFeatureType; } set { _xFeatureType = value; } }

        public string xLimitFields { get { return _xLimitFields; } set { _xLimitFields = value; } }

        public string xQueryByMID { get { return _xQueryByMID; } set { _xQueryByMID = value; } }

        /// <summary>
        /// This property reads and writes the uninitialized _xForceAthenaReporting, so it returns
        /// null until assigned.
        /// </summary>
        public string xForceAthenaReporting { get { return _xForceAthenaReporting; } set { _xForceAthenaReporting = value; } }

        public string xReturnRefundAmount { get { return _xReturnRefundAmount; } set { _xReturnRefundAmount = value; } }

        public string xUseNewReporting { get { return _xUseNewReporting; } set { _xUseNewReporting = value; } }

        public string xAccountUpdateSource { get { return _xAccountUpdateSource; } set { _xAccountUpdateSource = value; } }

        public string xCardSource { get { return _xCardSource; } set { _xCardSource = value; } }

        public string xExternalTransactionID { get { return _xExternalTransactionID; } set { _xExternalTransactionID = value; } }

        /// <summary>
        /// The fee accessors do no arithmetic. Reading xProcessingFee after setting xFeePercentage
        /// returns the earlier fee, not one derived from the percentage.
        /// </summary>
        public string xProcessingFee { get { return _xProcessingFee; } set { _xProcessingFee = value; } }

        public string xFeePercentage { get { return _xFeePercentage; } set { _xFeePercentage = value; } }

        public string xFeePerTransaction { get { return _xFeePerTransaction; } set { _xFeePerTransaction = value; } }

        public string xInternationalProcessingFee { get { return _xInternationalProcessingFee; } set { _xInternationalProcessingFee = value; } }

        public string xSplitAmount { get { return _xSplitAmount; } set { _xSplitAmount = value; } }

        public string xRatePercentage { get { return _xRatePercentage; } set { _xRatePercentage = value; } }

        public string xRatePerItem { get { return _xRatePerItem; } set { _xRatePerItem = value; } }

        public string xInternationalRatePercentage { get { return _xInternationalRatePercentage; } set { _xInternationalRatePercentage = value; } }

        /// <summary>
        /// xNetAmount reads back only what was last assigned to it, and it never reflects later
        /// changes to the fee or split values.
        /// </summary>
        public string xNetAmount { get { return _xNetAmount; } set { _xNetAmount = value; } }

        public string xAchReturnFee { get { return _xAchReturnFee; } set { _xAchReturnFee = value; } }

        public string xIssuingBank { get { return _xIssuingBank; } set { _xIssuingBank = value; } }

        public string xIssuingBankPhone { get { return _xIssuingBankPhone; } set { _xIssuingBankPhone = value; } }

        public string xIssuingBankWebsite { get { return _xIssuingBankWebsite; } set { _xIssuingBankWebsite = value; } }

        public string xBinType { get { return _xBinType; } set { _xBinType = value; } }

        public string xIsSplitCapturable { get { return _xIsSplitCapturable; } set { _xIsSplitCapturable = value; } }

        public string xClearedCount { get { return _xClearedCount; } set { _xClearedCount = value; } }

        public string xClearedAmount { get { return _xClearedAmount; } set { _xClearedAmount = value; } }

        /// <summary>
        /// The three verification code properties are set independently, so a report may fill any
        /// subset of them.
        /// </summary>
        public string xResponseNameVerificationCode { get { return _xResponseNameVerificationCode; } set { _xResponseNameVerificationCode = value; } }

        public string xResponseEmailVerificationCode { get { return _xResponseEmailVerificationCode; } set { _xResponseEmailVerificationCode = value; } }

        public string xResponsePhoneVerificationCode { get { return _xResponsePhoneVerificationCode; } set { _xResponsePhoneVerificationCode = value; } }

        /// <summary>
        /// Because this property is a string, "true" and "True" are stored as two different values,
        /// and callers decide how to compare them.
        /// </summary>
        public string xIsInternational { get { return _xIsInternational; } set { _xIsInternational = value; } }

        public string xCardAuth { get { return _xCardAuth; } set { _xCardAuth = value; } }

        public string xTransactionType { get { return _xTransactionType; } set { _xTransactionType = value; } }

        public string xTransactionMode { get { return _xTransactionMode; } set { _xTransactionMode = value; } }

        public string xRecurringFrequency { get { return _xRecurringFrequency; } set { _xRecurringFrequency = value; } }

        public string xRecurringEnd { get { return _xRecurringEnd; } set { _xRecurringEnd = value; } }

        public string xForceAuthentication { get { return _xForceAuthentication; } set { _xForceAuthentication = value; } }

        public string xTTPToken { get { return _xTTPToken; } set { _xTTPToken = value; } }

        public string xOrderChannel { get { return _xOrderChannel; } set { _xOrderChannel = value; } }

        public string xCurrencyCode { get { return _xCurrencyCode; } set { _xCurrencyCode = value; } }

        public string xVerifyPayload { get { return _xVerifyPayload; } set { _xVerifyPayload = value; } }

        public string xVerifyResponse { get { return _xVerifyResponse; } set { _xVerifyResponse = value; } }

        /// <summary>
        /// Returns whatever _xEnginePassthrough holds, which is null until it is assigned.
        /// </summary>
        public string xEnginePassthrough { get { return _xEnginePassthrough; } set { _xEnginePassthrough = value; } }

        public string xMerchantLogo { get { return _xMerchantLogo; } set { _xMerchantLogo = value; } }

        public string xMerchantName { get { return _xMerchantName; } set { _xMerchantName = value; } }

        public string xMerchantStreet { get { return _xMerchantStreet; } set { _xMerchantStreet = value; } }

        public string xMerchantStreet2 { get { return _xMerchantStreet2; } set { _xMerchantStreet2 = value; } }

        public string xMerchantCity { get { return _xMerchantCity; } set { _xMerchantCity = value; } }

        public string xMerchantState { get { return _xMerchantState; } set { _xMerchantState = value; } }

        public string xMerchantZip { get { return _xMerchantZip; } set { _xMerchantZip = value; } }

        public string xMerchantPhone { get { return _xMerchantPhone; } set { _xMerchantPhone = value; } }

        public string xShipAmount { get { return _xShipAmount; } set { _xShipAmount = value; } }

        public string xShipMethod { get { return _xShipMethod; } set { _xShipMethod = value; } }

        public string xOrderType { get { return _xOrderType; } set { _xOrderType = value; } }

        public string xOrderDate { get { return _xOrderDate; } set { _xOrderDate = value; } }

        public string xLoginName { get { return _xLoginName; } set { _xLoginName = value; } }

        public string xLoginPassword { get { return _xLoginPassword; } set { _xLoginPassword = value; } }

        public string xCustomerComments { get { return _xCustomerComments; } set { _xCustomerComments = value; } }

        public string xSalesRepComments { get { return _xSalesRepComments; } set { _xSalesRepComments = value; } }

        public string xEnteredDate { get { return _xEnteredDate; } set { _xEnteredDate = value; } }

        public string xResponseResult { get { return _xResponseResult; } set { _xResponseResult = value; } }

        public string xResponseError { get { return _xResponseError; } set { _xResponseError = value; } }

        public string xResponseAVSCode { get { return _xResponseAVSCode; } set { _xResponseAVSCode = value; } }

        public string xResponseCVVCode { get { return _xResponseCVVCode; } set { _xResponseCVVCode = value; } }

        public string xResponseRefNum { get { return _xResponseRefNum; } set { _xResponseRefNum = value; } }

        public string xErrorCode { get { return _xErrorCode; } set { _xErrorCode = value; } }

        public string xAuthNetwork { get { return _xAuthNetwork; } set { _xAuthNetwork = value; } }

        public string xAuthNetworkIDCode { get { return _xAuthNetworkIDCode; } set { _xAuthNetworkIDCode = value; } }

        public string xBatchDate { get { return _xBatchDate; } set { _xBatchDate = value; } }

        public string xBatchTime { get { return _xBatchTime; } set { _xBatchTime = value; } }

        public string xClerk { get { return _xClerk; } set { _xClerk = value; } }

        /// <summary>
        /// The totals accessors return the stored text, and reading xTotalAmount never sums the
        /// breakdown properties.
        /// </summary>
        public string xTotalAmount { get { return _xTotalAmount; } set { _xTotalAmount = value; } }

        public string xTotalCount { get { return _xTotalCount; } set { _xTotalCount = value; } }

        public string xTotalProcessingFeeAmount { get { return _xTotalProcessingFeeAmount; } set { _xTotalProcessingFeeAmount = value; } }

        public string xTotalProcessingFeeCount { get { return _xTotalProcessingFeeCount; } set { _xTotalProcessingFeeCount = value; } }

        /// <summary>
        /// xNetTotalAmount and xNetTotalCount are not recomputed when the sale or credit figures
        /// change.
        /// </summary>
        public string xNetTotalAmount { get { return _xNetTotalAmount; } set { _xNetTotalAmount = value; } }

        public string xNetTotalCount { get { return _xNetTotalCount; } set { _xNetTotalCount = value; } }

        public string xSaleAmount { get { return _xSaleAmount; } set { _xSaleAmount = value; } }

        public string xSaleCount { get { return _xSaleCount; } set { _xSaleCount = value; } }

        public string xCreditAmount { get { return _xCreditAmount; } set { _xCreditAmount = value; } }

        public string xCreditCount { get { return _xCreditCount; } set { _xCreditCount = value; } }

        public string xVisaMcDiscAmount { get { return _xVisaMcDiscAmount; } set { _xVisaMcDiscAmount = value; } }

        public string xVisaMcDiscCount { get { return _xVisaMcDiscCount; } set { _xVisaMcDiscCount = value; } }

        public string xCreditCardAmount { get { return _xCreditCardAmount; } set { _xCreditCardAmount = value; } }

        public string xCreditCardCount { get { return _xCreditCardCount; } set { _xCreditCardCount = value; } }

        public string xEMVPinAmount { get { return _xEMVPinAmount; } set { _xEMVPinAmount = value; } }

        public string xEMVPinCount { get { return _xEMVPinCount; } set { _xEMVPinCount = value; } }

        public string xAchAmount { get { return _xAchAmount; } set { _xAchAmount = value; } }

        public string xAchCount { get { return _xAchCount; } set { _xAchCount = value; } }

        public string xDebitAmount { get { return _xDebitAmount; } set { _xDebitAmount = value; } }

        public string xDebitCount { get { return _xDebitCount; } set { _xDebitCount = value; } }

        public string xEBTCount { get { return _xEBTCount; } set { _xEBTCount = value; } }

        public string xEBTAmount { get { return _xEBTAmount; } set { _xEBTAmount = value; } }

        public string xAmexCount { get { return _xAmexCount; } set { _xAmexCount = value; } }

        public string xAmexAmount { get { return _xAmexAmount; } set { _xAmexAmount = value; } }

        /// <summary>
        /// Each per-brand accessor touches one field only. For example, setting xVisaSaleCount to
        /// "4" leaves xVisaSaleAmount null if it was never set.
        /// </summary>
        public string xVisaSaleCount { get { return _xVisaSaleCount; } set { _xVisaSaleCount = value; } }

        public string xVisaSaleAmount { get { return _xVisaSaleAmount; } set { _xVisaSaleAmount = value; } }

        public string xVisaCreditCount { get { return _xVisaCreditCount; } set { _xVisaCreditCount = value; } }

        public string xVisaCreditAmount { get { return _xVisaCreditAmount; } set { _xVisaCreditAmount = value; } }

        public string xVisaDSSaleCount { get { return _xVisaDSSaleCount; } set { _xVisaDSSaleCount = value; } }

        public string xVisaDSSaleAmount { get { return _xVisaDSSaleAmount; } set { _xVisaDSSaleAmount = value; } }

        public string xVisaDSCreditCount { get { return _xVisaDSCreditCount; } set { _xVisaDSCreditCount = value; } }

        public string xVisaDSCreditAmount { get { return _xVisaDSCreditAmount; } set { _xVisaDSCreditAmount = value; } }

        public string xMCSaleCount { get { return _xMCSaleCount; } set { _xMCSaleCount = value; } }

        public string xMCSaleAmount { get { return _xMCSaleAmount; } set { _xMCSaleAmount = value; } }

        public string xMCCreditCount { get { return _xMCCreditCount; } set { _xMCCreditCount = value; } }

        public string xMCCreditAmount { get { return _xMCCreditAmount; } set { _xMCCreditAmount = value; } }

        public string xDiscoverSaleCount { get { return _xDiscoverSaleCount; } set { _xDiscoverSaleCount = value; } }

        public string xDiscoverSaleAmount { get { return _xDiscoverSaleAmount; } set { _xDiscoverSaleAmount = value; } }

        public string xDiscoverCreditCount { get { return _xDiscoverCreditCount; } set { _xDiscoverCreditCount = value; } }

        public string xDiscoverCreditAmount { get { return _xDiscoverCreditAmount; } set { _xDiscoverCreditAmount = value; } }

        public string xDinersSaleCount { get { return _xDinersSaleCount; } set { _xDinersSaleCount = value; } }

        public string xDinersSaleAmount { get { return _xDinersSaleAmount; } set { _xDinersSaleAmount = value; } }

        public string xDinersCreditCount { get { return _xDinersCreditCount; } set { _xDinersCreditCount = value; } }

        public string xDinersCreditAmount { get { return _xDinersCreditAmount; } set { _xDinersCreditAmount = value; } }

        public string xAmexSaleCount { get { return _xAmexSaleCount; } set { _xAmexSaleCount = value; } }

        public string xAmexSaleAmount { get { return _xAmexSaleAmount; } set { _xAmexSaleAmount = value; } }

        public string xAmexCreditCount { get { return _xAmexCreditCount; } set { _xAmexCreditCount = value; } }

        public string xAmexCreditAmount { get { return _xAmexCreditAmount; } set { _xAmexCreditAmount = value; } }

        public string xEBTSaleCount { get { return _xEBTSaleCount; } set { _xEBTSaleCount = value; } }

        public string xEBTSaleAmount { get { return _xEBTSaleAmount; } set { _xEBTSaleAmount = value; } }

        public string xEBTCreditCount { get { return _xEBTCreditCount; } set { _xEBTCreditCount = value; } }

        public string xEBTCreditAmount { get { return _xEBTCreditAmount; } set { _xEBTCreditAmount = value; } }

        public string xEwicSaleCount { get { return _xEwicSaleCount; } set { _xEwicSaleCount = value; } }

        public string xEwicSaleAmount { get { return _xEwicSaleAmount; } set { _xEwicSaleAmount = value; } }

        public string xEwicCreditCount { get { return _xEwicCreditCount; } set { _xEwicCreditCount = value; } }

        public string xEwicCreditAmount { get { return _xEwicCreditAmount; } set { _xEwicCreditAmount = value; } }

        /// <summary>
        /// Reading this property returns the whole stored text in one piece, without splitting it.
        /// </summary>
        public string xEwicModifiedItems { get { return _xEwicModifiedItems; } set { _xEwicModifiedItems = value; } }

        public string xDebitSaleCount { get { return _xDebitSaleCount; } set { _xDebitSaleCount = value; } }

        public string xDebitSaleAmount { get { return _xDebitSaleAmount; } set { _xDebitSaleAmount = value; } }

        public string xDebitCreditCount { get { return _xDebitCreditCount; } set { _xDebitCreditCount = value; } }

        public string xDebitCreditAmount { get { return _xDebitCreditAmount; } set { _xDebitCreditAmount = value; } }

        public string xEMVPinSaleCount { get { return _xEMVPinSaleCount; } set { _xEMVPinSaleCount = value; } }

        public string xEMVPinSaleAmount { get { return _xEMVPinSaleAmount; } set { _xEMVPinSaleAmount = value; } }

        public string xEMVPinCreditCount { get { return _xEMVPinCreditCount; } set { _xEMVPinCreditCount = value; } }

        public string xEMVPinCreditAmount { get { return _xEMVPinCreditAmount; } set { _xEMVPinCreditAmount = value; } }

        public string xAchSaleCount { get { return _xAchSaleCount; } set { _xAchSaleCount = value; } }

        public string xAchSaleAmount { get { return _xAchSaleAmount; } set { _xAchSaleAmount = value; } }

        public string xAchCreditCount { get { return _xAchCreditCount; } set { _xAchCreditCount = value; } }

        public string xAchCreditAmount { get { return _xAchCreditAmount; } set { _xAchCreditAmount = value; } }

        public string xGroupID { get { return _xGroupID; } set { _xGroupID = value; } }

        public string xMemberID { get { return _xMemberID; } set { _xMemberID = value; } }

        public string xGiftRewardExp { get { return _xGiftRewardExp; } set { _xGiftRewardExp = value; } }

        public string xGiftPin { get { return _xGiftPin; } set { _xGiftPin = value; } }

        public string xLocation { get { return _xLocation; } set { _xLocation = value; } }

        public string xParentLocation { get { return _xParentLocation; } set { _xParentLocation = value; } }

        public string xTransactionCount { get { return _xTransactionCount; } set { _xTransactionCount = value; } }

        public string xDigitalWalletType { get { return _xDigitalWalletType; } set { _xDigitalWalletType = value; } }

        public string x3dsResponseCode { get { return _x3dsResponseCode; } set { _x3dsResponseCode = value; } }

        public string xCryptoStatus { get { return _xCryptoStatus; } set { _xCryptoStatus = value; } }

        public string xCryptoProcessingFee { get { return _xCryptoProcessingFee; } set { _xCryptoProcessingFee = value; } }

        public string xCryptoNetworkFee { get { return _xCryptoNetworkFee; } set { _xCryptoNetworkFee = value; } }

        public string xCryptoTransactionFee { get { return _xCryptoTransactionFee; } set { _xCryptoTransactionFee = value; } }

        /// <summary>
        /// This is the last bool accessor in the class, and it reads false until set to true.
        /// </summary>
        public bool x3dsConsumerInteraction { get { return _x3dsConsumerInteraction; } set { _x3dsConsumerInteraction = value; } }

        public string xAdditionalRefnum { get { return _xAdditionalRefnum; } set { _xAdditionalRefnum = value; } }

        public string xAdditionalAuthAmount { get { return _xAdditionalAuthAmount; } set { _xAdditionalAuthAmount = value; } }

        /// <summary>
        /// xTransferMerchantName is independent of xMerchantName; setting one does not change the
        /// other.
        /// </summary>
        public string xTransferMerchantName { get { return _xTransferMerchantName; } set { _xTransferMerchantName = value; } }

        /// <summary>
        /// xVersionApi is text, so no version comparison or parsing happens here.
        /// </summary>
        public string xVersionApi { get { return _xVersionApi; } set { _xVersionApi = value; } }

        /// <summary>
        /// The legacy accessors follow the same pattern: each gets and sets only its own same-named
        /// field.
        /// </summary>
        public string xLegacyBelvilix_SID { get { return _xLegacyBelvilix_SID; } set { _xLegacyBelvilix_SID = value; } }

        public string xLegacyBelvilix_UID { get { return _xLegacyBelvilix_UID; } set { _xLegacyBelvilix_UID = value; } }

        public string xLegacyBelvilix_Client { get { return _xLegacyBelvilix_Client; } set { _xLegacyBelvilix_Client = value; } }

        public string xLegacyBelvilix_Charge_Client { get { return _xLegacyBelvilix_Charge_Client; } set { _xLegacyBelvilix_Charge_Client = value; } }

        public string xLegacyBelvilix_Submit { get { return _xLegacyBelvilix_Submit; } set { _xLegacyBelvilix_Submit = value; } }

        public string xLegacyBelvilix_Generate { get { return _xLegacyBelvilix_Generate; } set { _xLegacyBelvilix_Generate = value; } }

        public string xLegacyBelvilix_Charge { get { return _xLegacyBelvilix_Charge; } set { _xLegacyBelvilix_Charge = value; } }

        public string xLegacyBelvilix_ClientID { get { return _xLegacyBelvilix_ClientID; } set { _xLegacyBelvilix_ClientID = value; } }

        public string xLegacyBelvilix_Client_Type { get { return _xLegacyBelvilix_Client_Type; } set { _xLegacyBelvilix_Client_Type = value; } }

        public string xLegacyBelvilix_CType { get { return _xLegacyBelvilix_CType; } set { _xLegacyBelvilix_CType = value; } }

        public string xLegacyBelvilix_Record_External_Transaction { get { return _xLegacyBelvilix_Record_External_Transaction; } set { _xLegacyBelvilix_Record_External_Transaction = value; } }

        /// <summary>
        /// This is the last accessor. The class declares no methods, so it carries state only, and
        /// every rule about these values lives in code that reads or writes the properties.
        /// </summary>
        public string xLegacyBelvilix_Auto_Request { get { return _xLegacyBelvilix_Auto_Request; } set { _xLegacyBelvilix_Auto_Request = value; } }
    }
}
