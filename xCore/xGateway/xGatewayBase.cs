/*
 * Holds the fields of one gateway request as settable properties that derived classes inherit. The
 * fields cover key and client details, card and check data, amounts, billing and shipping
 * addresses, custom fields, rental and hotel details, and device tag values. The constructor sets
 * nearly every string property to empty text and creates the two dictionary properties, so a fresh
 * instance shows "" rather than null for almost all text. xCommandType is a typed view over the
 * xCommand text: its setter writes a lowercase colon form, and its getter parses that form back
 * and throws for text it cannot map. The date helpers turn DateTime values into fixed
 * invariant-culture text and store it in the begin, end and hotel date properties.
 */
using System;
using System.Globalization;

namespace xCore.xGateway;
/// <summary>
/// Abstract, so only derived types are created, and the protected constructor below runs for each
/// of them to set the defaults. It implements IymwDictionary. ListType, AdditionalParameters and
/// xUnsupportedTags are the members here whose types come from solvodexDictionary.
/// </summary>
public abstract class xGatewayBase : IymwDictionary
{
    /// <summary>
    /// Set to Properties by the constructor; no code in this class reads it.
    /// </summary>
    public solvodexDictionary.EnumListTypes ListType { get; set; }
    /// <summary>
    /// Created empty by the constructor, so callers can add entries to a fresh instance without a
    /// null check. Being settable, it can later be replaced by any dictionary, including null.
    /// </summary>
    public solvodexDictionary AdditionalParameters { get; set; }
    public string xKey { get; set; }
    public string xVersion { get; set; }
    public string xSoftwareName { get; set; }
    public string xSoftwareVersion { get; set; }
    public string xSDKName { get; set; }
    public string xSDKVersion { get; set; }
    public string xSdkArchitecture { get; set; }
    public string xOsVersion { get; set; }
    public string xComputerName { get; set; }
    public string xUserName { get; set; }
    /// <summary>
    /// Raw command text that backs xCommandType. Writing either property changes what the other
    /// reports, so the two always describe the same command.
    /// </summary>
    public string xCommand { get; set; }
    public string xDeviceSerialNumber { get; set; }
    /// <summary>
    /// xBeginDate and xEndDate are the only string properties the constructor leaves null. They get
    /// text through SetBeginDate, SetEndDate or the obsolete rental setters.
    /// </summary>
    public string xBeginDate { get; set; }
    public string xEndDate { get; set; }
    public string xCardNum { get; set; }
    public string xExp { get; set; }
    public string xCVV { get; set; }
    public string xStreet { get; set; }
    public string xZip { get; set; }
    public string xAuthCode { get; set; }
    /// <summary>
    /// Held as text even though it reads like a flag, unlike bool properties such as xUnattended;
    /// the constructor sets it to empty text.
    /// </summary>
    public string xCardPresent { get; set; }
    public string xMagstripe { get; set; }
    public string xDUKPT { get; set; }
    /// <summary>
    /// xTax, xCashbackAmount, xDiscount and xTip are not assigned in the constructor and keep the
    /// decimal default of zero.
    /// </summary>
    public decimal xTax { get; set; }
    public bool xNonTaxable { get; set; }
    public decimal xCashbackAmount { get; set; }
    public decimal xDiscount { get; set; }
    public decimal xTip { get; set; }
    public string xName { get; set; }
    public string xToken { get; set; }
    public string xInvoice { get; set; }
    public string xTerminalNum { get; set; }
    public string xPONum { get; set; }
    public string xComments { get; set; }
    public string xDescription { get; set; }
    public string xIP { get; set; }
    public string xEmail { get; set; }
    public string xCustReceipt { get; set; }
    public string xFax { get; set; }
    public bool xIncremental { get; set; }
    public string xRecurringIndicator { get; set; }
    public bool xPinlessDebit { get; set; }
    public bool xReturnBalance { get; set; }
    public bool xPresale { get; set; }
    public string xPE { get; set; }
    public string xVendorID { get; set; }
    public string xBillFirstName { get; set; }
    public string xBillMiddleName { get; set; }
    public string xBillLastName { get; set; }
    public string xBillCompany { get; set; }
    public string xBillStreet { get; set; }
    public string xBillStreet2 { get; set; }
    public string xBillCity { get; set; }
    public string xBillState { get; set; }
    public string xBillZip { get; set; }
    public string xBillCountry { get; set; }
    public string xBillPhone { get; set; }
    public string xBillMobile { get; set; }
    public string xShipFirstName { get; set; }
    public string xShipMiddleName { get; set; }
    public string xShipLastName { get; set; }
    public string xShipCompany { get; set; }
    public string xShipStreet { get; set; }
    public string xShipStreet2 { get; set; }
    public string xShipCity { get; set; }
    public string xShipState { get; set; }
    public string xShipZip { get; set; }
    public string xShipCountry { get; set; }
    public string xShipPhone { get; set; }
    public string xShipMobile { get; set; }
    public string xShipEmail { get; set; }
    public string xStatus { get; set; }
    public string xDisputeReason { get; set; }
    /// <summary>
    /// Held as text, unlike the decimal amount properties, so no numeric formatting or range rule
    /// applies to it here.
    /// </summary>
    public string xDisputeAmount { get; set; }
    public string xStatusReason { get; set; }
    public string xScoreOnly { get; set; }
    public string xEngine { get; set; }
    public string xEngineUsername { get; set; }
    public string xBatch { get; set; }
    public string xClearingFileID { get; set; }
    public string xCredentialEnvironment { get; set; }
    public string xMerchantCountry { get; set; }
    public string xAckFileName { get; set; }
    public string xExistingCustomer { get; set; }
    public string xCustomerID { get; set; }
    public string xClerkName { get; set; }
    public string xTranNum { get; set; }
    public string xMICR { get; set; }
    public string xRouting { get; set; }
    public string xAccount { get; set; }
    public string xAccountType { get; set; }
    /// <summary>
    /// Not assigned in the constructor, so it starts at the int default of zero.
    /// </summary>
    public int xCheckNum { get; set; }
    public string xCheckImageFront { get; set; }
    public string xCheckImageBack { get; set; }
    public string xVoucherApproval { get; set; }
    public string xVoucherSerial { get; set; }
    public bool xIgnoreInvoice { get; set; }
    public string xPlatform { get; set; }
    public string xPlatformName { get; set; }
    /// <summary>
    /// Not assigned in the constructor, so this flag and the next start false by type default.
    /// </summary>
    public bool xAllowDuplicate { get; set; }
    public bool xFoldDuplicate { get; set; }
    /// <summary>
    /// Held as text rather than bool, and starts as empty text, so an unset value is "" rather than
    /// false.
    /// </summary>
    public string xAllowPartialAuth { get; set; }
    public string xAllowNegative { get; set; }
    public bool xAllowNonAuthenticated { get; set; }
    public bool xAllowDividedCapture { get; set; }
    public bool xUseClientIP { get; set; }
    public bool xCreateCustomerProfile { get; set; }
    public string xHash { get; set; }
    public string xSecurityPIN { get; set; }
    public string xHTMLReceipt { get; set; }
    public string xSignature { get; set; }
    public string xResponseEMVData { get; set; }
    public string xOOSIdentifier { get; set; }
    public string xOOSRefnum { get; set; }
    public string xEntryMethod { get; set; }
    public string xCVMResult { get; set; }
    public bool xUnattended { get; set; }
    public string xCardBrandID { get; set; }
    public string xCurrency { get; set; }
    public string xConvertedAmount { get; set; }
    public string xIgnoreLevel2 { get; set; }
    public string xIgnoreLevel3 { get; set; }
    public string xIgnoreAVS { get; set; }
    public string xCustID { get; set; }
    public string xCustNumber { get; set; }
    public string xScheduleID { get; set; }
    public string xPaymentMethodID { get; set; }
    public decimal xServiceFee { get; set; }
    public decimal xSplitFee { get; set; }
    public string xFeexKey { get; set; }
    public decimal xFee { get; set; }
    public decimal xReverseSplitFee { get; set; }
    public bool xIsXferedOut { get; set; }
    public string xTransferMerchantId { get; set; }
    /// <summary>
    /// Not assigned in the constructor, so it is null on a new instance and must be checked before
    /// use.
    /// </summary>
    public SplitInstructionList xSplitInstruction { get; set; }
    public string xRedirectURL { get; set; }
    public string xRedirectErrorURL { get; set; }
    public string xRefnumCurrent { get; set; }
    public bool xHasRelatedTransfers { get; set; }
    public string xInstallment { get; set; }
    public string xInstallments { get; set; }
    public string xCustom01 { get; set; }
    public string xCustom02 { get; set; }
    public string xCustom03 { get; set; }
    public string xCustom04 { get; set; }
    public string xCustom05 { get; set; }
    public string xCustom06 { get; set; }
    public string xCustom07 { get; set; }
    public string xCustom08 { get; set; }
    public string xCustom09 { get; set; }
    public string xCustom10 { get; set; }
    public string xCustom11 { get; set; }
    public string xCustom12 { get; set; }
    public string xCustom13 { get; set; }
    public string xCustom14 { get; set; }
    public string xCustom15 { get; set; }
    public string xCustom16 { get; set; }
    public string xCustom17 { get; set; }
    public string xCustom18 { get; set; }
    public string xCustom19 { get; set; }
    public string xCustom20 { get; set; }
    public string xPaymentType { get; set; }
    public string xCardType { get; set; }
    public string xStore { get; set; }
    /// <summary>
    /// Set to zero in the constructor; this class attaches no meaning to zero and never reads the
    /// value.
    /// </summary>
    public int xTimeoutSeconds { get; set; }
    public bool xSupports64BitRefnum { get; set; }
    public bool xEnrollInAccountUpdater { get; set; }
    public string xAutoRentalPickupDBA { get; set; }
    public string xAutoRentalPickupCity { get; set; }
    public string xAutoRentalPickupState { get; set; }
    public string xAutoRentalPickupCountry { get; set; }
    public string xAutoRentalReturnDBA { get; set; }
    public string xAutoRentalReturnCity { get; set; }
    public string xAutoRentalReturnState { get; set; }
    public string xAutoRentalReturnCountry { get; set; }
    public string xAutoRentalVehicleClass { get; set; }
    public string xAutoRentalDistance { get; set; }
    public decimal xAutoRentalDailyRate { get; set; }
    public bool xAutoRentalNoShow { get; set; }
    /// <summary>
    /// The obsolete rental properties are still set to empty text in the constructor, so reading
    /// them on a fresh instance returns "" rather than null.
    /// </summary>
    [Obsolete("Use xAutoRentalPickupDate")]
    public string xRentalDate { get; set; }
    [Obsolete("Use xAutoRentalPickupTime")]
    public string xRentalTime { get; set; }
    [Obsolete("Use xAutoRentalReturnDate")]
    public string xReturnDate { get; set; }
    [Obsolete("Use xBillFirst + xBillLast or xName")]
    public string xRenterName { get; set; }
    [Obsolete("Use xInvoice")]
    public string xRentalAgreeNum { get; set; }
    public string xHotelCheckInDate { get; set; }
    public string xHotelCheckOutDate { get; set; }
    public string xHotelChargeType { get; set; }
    public decimal xHotelRoomRate { get; set; }
    public bool xHotelNoShow { get; set; }
    public decimal xBeverageAmount { get; set; }
    public bool xCardOnFile { get; set; }
    public string xDepositId { get; set; }
    /// <summary>
    /// Typed view over xCommand with no storage of its own; the getter and setter convert between
    /// enum member names and command text.
    /// </summary>
    public EnumCommandType xCommandType
    {
        get
        {
            // Runs xCommand through solvodexCore.Nz with an empty fallback and writes the result
            // back, so even a plain read of xCommandType can change xCommand.
            xCommand = solvodexCore.Nz(xCommand, "");
            // Empty command text maps straight to None without parsing, which matches what the
            // setter stores for None.
            if (xCommand.IsNullOrEmpty())
            {
                return EnumCommandType.None;
            }
            else
            {
                EnumCommandType xgct;
                // Colons become underscores because enum member names cannot contain a colon, and
                // the parse ignores case; the text "ab:cd" is parsed as "ab_cd". The success flag
                // from TryParse is discarded, so the decision below rests only on the parsed
                // value.
                _ = Enum.TryParse<EnumCommandType>(xCommand.Replace(":", "_"), true, out xgct);
                // A parsed value equal to None is treated as unsupported and throws
                // NotSupportedException quoting the original text, so callers that read this
                // property while xCommand is non-empty must be ready for the exception.
                return xgct == EnumCommandType.None
                    ? throw new NotSupportedException(solvodexCore.F("Command type '{0}' not supported", xCommand))
                    : xgct;
            }
        }
        set
        {
            // None is stored as empty text, so a later read returns None again without parsing.
            if (value == EnumCommandType.None)
            {
                xCommand = "";
            }
            else
            {
                // Produces lowercase text with colons in place of underscores: a member named
                // Ab_Cd becomes "ab:cd". The getter maps that back by turning colons into
                // underscores and parsing without regard to case, so reading after this write
                // yields Ab_Cd again.
                xCommand = value.ToString().ToLower().Replace("_", ":");
            }
        }
    }

    /// <summary>
    /// Device tag fields, each a plain string named by its tag identifier. The constructor sets
    /// each tag property listed here to empty text.
    /// </summary>
    public string xTag4F { get; set; }
    public string xTag82 { get; set; }
    public string xTag8A { get; set; }
    public string xTag95 { get; set; }
    public string xTag9A { get; set; }
    public string xTag9C { get; set; }
    public string xTag5F24 { get; set; }
    public string xTag5F2A { get; set; }
    public string xTag5F34 { get; set; }
    public string xTag9F02 { get; set; }
    public string xTag9F03 { get; set; }
    public string xTag9F09 { get; set; }
    public string xTag9F1A { get; set; }
    public string xTag9F1E { get; set; }
    public string xTag9F26 { get; set; }
    public string xTag9F27 { get; set; }
    public string xTag9F33 { get; set; }
    public string xTag9F34 { get; set; }
    public string xTag9F35 { get; set; }
    public string xTag9F36 { get; set; }
    public string xTag9F37 { get; set; }
    public string xTag9F39 { get; set; }
    public string xTag9F41 { get; set; }
    public string xTag9F42 { get; set; }
    public string xTag9F53 { get; set; }
    public string xTag84 { get; set; }
    public string xTag9F10 { get; set; }
    public string xTag9F6E { get; set; }
    public string xTag9F66 { get; set; }
    public string xTag50 { get; set; }
    public string xTag9F12 { get; set; }
    public string xTag9F40 { get; set; }
    public string xTag9F07 { get; set; }
    public string xTag9F0D { get; set; }
    public string xTag9F0E { get; set; }
    public string xTag9F0F { get; set; }
    public string xTag9F11 { get; set; }
    public string xTag5A { get; set; }
    public string xTag9F21 { get; set; }
    public string xTag9B { get; set; }
    public string xTag5F30 { get; set; }
    public string xTag5F20 { get; set; }
    public string xTag57 { get; set; }
    public string xTag5F28 { get; set; }
    public string xTag5F56 { get; set; }
    public string xTag5F25 { get; set; }
    public string xTag5F2D { get; set; }
    public string xTag9FA005 { get; set; }
    public string xSerialNumber { get; set; }
    public string xDeviceName { get; set; }
    public string xEncryptedSwipe { get; set; }
    public string xDeviceResponse { get; set; }
    public string xDeviceType { get; set; }
    public string xTag9F06 { get; set; }
    public string xTag99 { get; set; }
    public string xTag9F14 { get; set; }
    public string xTag9F1B { get; set; }
    public string xTag9F5D { get; set; }
    public string xTag9F71 { get; set; }
    public string xTag9F7C { get; set; }
    public string xTagFF1D { get; set; }
    public string xTagFF1F { get; set; }
    public string xTagDFEE25 { get; set; }
    public string xTagDFEE26 { get; set; }
    public string xTagDFEE12 { get; set; }
    public string xTagDFEF5D { get; set; }
    public string xTagDFEF5B { get; set; }
    public string xTagDFEE51 { get; set; }
    public string xTagDFEE52 { get; set; }
    public string xTagDFEF57 { get; set; }
    public string xTagDF900F { get; set; }
    public string xTagDF9001 { get; set; }
    public string xTagDF9009 { get; set; }
    public string xTagDF9006 { get; set; }
    public string xTagDF9015 { get; set; }
    public string xTagDF9020 { get; set; }
    public string xTagDF9021 { get; set; }
    public string xTag9F1F { get; set; }
    public string xTagFF21 { get; set; }
    public string xTag9F08 { get; set; }
    public string xTag9F17 { get; set; }
    public string xTag8E { get; set; }
    public string xDeviceTypeIndicator { get; set; }
    /// <summary>
    /// Not assigned in the constructor, so it holds the enum's default value on a new instance.
    /// </summary>
    [Obsolete("This is not currently implemented.")]
    [xEnumAsString]
    public EnumFinalAuthInd xFinalAuthIndicator { get; set; }
    public string xPOSEntryMode { get; set; }
    public string xTerminalEntryCapability { get; set; }
    public string xECI { get; set; }
    public string xCAVV { get; set; }
    public string x3dsId { get; set; }
    public string x3DSReferenceID { get; set; }
    /// <summary>
    /// Created empty in the constructor, as a dictionary separate from AdditionalParameters.
    /// </summary>
    public solvodexDictionary xUnsupportedTags { get; set; }
    public bool xEMVCapable { get; set; }
    public bool xRequireSplitCapturable { get; set; }
    public bool xDisableNotifyOnSettlementFailure { get; set; }
    public string xPaymentTokenData { get; set; }
    public string xClickToPayTransactionId { get; set; }
    public string xClickToPayExternalClientId { get; set; }
    public string xClickToPayEncryptionKey { get; set; }
    public string xContactlessCapable { get; set; }

    [Obsolete("Use SetBeginDate")]
    public void xAutoRentalPickupDate_Set(DateTime pickupDate) => xBeginDate = pickupDate.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
    [Obsolete("Use SetEndDate")]
    public void xAutoRentalReturnDate_Set(DateTime returnDate) => xEndDate = returnDate.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
    /// <summary>
    /// Stored as text in 24-hour form with seconds, with no time-zone conversion. DateTime.Kind is
    /// ignored, so the caller must pass the time in whatever zone the gateway expects. The text is
    /// formatted with the invariant culture, so the output does not depend on the current culture's
    /// calendar or time separator.
    /// </summary>
    public void SetBeginDate(DateTime beginDate) => xBeginDate = beginDate.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
    /// <summary>
    /// Writes xEndDate, not xBeginDate, despite the parameter name. Format and culture handling
    /// match SetBeginDate, so a time of 2:05:09 PM appears as 14:05:09 in the text.
    /// </summary>
    public void SetEndDate(DateTime beginDate) => xEndDate = beginDate.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
    /// <summary>
    /// Keeps only the date part, in yyyy-MM-dd form, and drops the time of day, so two DateTime
    /// values on the same day give the same text.
    /// </summary>
    public void xHotelCheckinDate_Set(DateTime checkinDate) => xHotelCheckInDate = checkinDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
    /// <summary>
    /// Uses the same date-only format as the check-in setter and writes xHotelCheckOutDate; nothing
    /// here checks that check-out falls after check-in.
    /// </summary>
    public void xHotelCheckoutDate_Set(DateTime checkoutDate) => xHotelCheckOutDate = checkoutDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

    /// <summary>
    /// Protected, so it runs only while a derived type is constructed. Derived constructors run
    /// after it and may overwrite any of these defaults.
    /// </summary>
    protected xGatewayBase()
    {
        ListType = solvodexDictionary.EnumListTypes.Properties;
        // A new dictionary per instance, so two instances never share parameter entries.
        AdditionalParameters = new solvodexDictionary();
        xKey = "";
        xVersion = "";
        xSoftwareName = "";
        xSoftwareVersion = "";
        xSDKName = "";
        xSDKVersion = "";
        xSdkArchitecture = "";
        xOsVersion = "";
        xComputerName = "";
        xUserName = "";
        xCommand = "";
        xDeviceSerialNumber = "";
        xCardNum = "";
        xExp = "";
        xCVV = "";
        xStreet = "";
        xZip = "";
        xAuthCode = "";
        xCardPresent = "";
        xMagstripe = "";
        xDUKPT = "";
        xName = "";
        xToken = "";
        xInvoice = "";
        xTerminalNum = "";
        xPONum = "";
        xComments = "";
        xDescription = "";
        xIP = "";
        xEmail = "";
        xCustReceipt = "";
        xFax = "";
        xRecurringIndicator = "";
        xPE = "";
        xVendorID = "";
        xBillFirstName = "";
        xBillMiddleName = "";
        xBillLastName = "";
        xBillCompany = "";
        xBillStreet = "";
        xBillStreet2 = "";
        xBillCity = "";
        xBillState = "";
        xBillZip = "";
        xBillCountry = "";
        xBillPhone = "";
        xBillMobile = "";
        xShipFirstName = "";
        xShipMiddleName = "";
        xShipLastName = "";
        xShipCompany = "";
        xShipStreet = "";
        xShipStreet2 = "";
        xShipCity = "";
        xShipState = "";
        xShipZip = "";
        xShipCountry = "";
        xShipPhone = "";
        xShipMobile = "";
        xShipEmail = "";
        xStatus = "";
        xDisputeReason = "";
        xDisputeAmount = "";
        xStatusReason = "";
        xScoreOnly = "";
        xEngine = "";
        xEngineUsername = "";
        xBatch = "";
        xClearingFileID = "";
        xCredentialEnvironment = "";
        xMerchantCountry = "";
        xAckFileName = "";
        xExistingCustomer = "";
        xCustomerID = "";
        xClerkName = "";
        xTranNum = "";
        xMICR = "";
        xRouting = "";
        xAccount = "";
        xAccountType = "";
        xCheckImageFront = "";
        xCheckImageBack = "";
        xVoucherApproval = "";
        xVoucherSerial = "";
        // The boolean and decimal assignments in this list repeat the type defaults and do not
        // change the resulting values.
        xIgnoreInvoice = false;
        xPlatform = "";
        xPlatformName = "";
        xAllowPartialAuth = "";
        xAllowNegative = "";
        xAllowNonAuthenticated = false;
        xAllowDividedCapture = false;
        xUseClientIP = false;
        xCreateCustomerProfile = false;
        xHash = "";
        xSecurityPIN = "";
        xHTMLReceipt = "";
        xSignature = "";
        xResponseEMVData = "";
        xOOSIdentifier = "";
        xOOSRefnum = "";
        xEntryMethod = "";
        xCVMResult = "";
        xCardBrandID = "";
        xCurrency = "";
        xConvertedAmount = "";
        xIgnoreLevel2 = "";
        xIgnoreLevel3 = "";
        xIgnoreAVS = "";
        xCustID = "";
        xCustNumber = "";
        xScheduleID = "";
        xPaymentMethodID = "";
        xServiceFee = 0m;
        xSplitFee = 0m;
        xFeexKey = "";
        xFee = decimal.Zero;
        xReverseSplitFee = decimal.Zero;
        xIsXferedOut = false;
        xTransferMerchantId = "";
        xRedirectURL = "";
        xRedirectErrorURL = "";
        xRefnumCurrent = "";
        xInstallment = "";
        xInstallments = "";
        xCustom01 = "";
        xCustom02 = "";
        xCustom03 = "";
        xCustom04 = "";
        xCustom05 = "";
        xCustom06 = "";
        xCustom07 = "";
        xCustom08 = "";
        xCustom09 = "";
        xCustom10 = "";
        xCustom11 = "";
        xCustom12 = "";
        xCustom13 = "";
        xCustom14 = "";
        xCustom15 = "";
        xCustom16 = "";
        xCustom17 = "";
        xCustom18 = "";
        xCustom19 = "";
        xCustom20 = "";
        xPaymentType = "";
        xCardType = "";
        xStore = "";
        xTimeoutSeconds = 0;
        xAutoRentalPickupDBA = "";
        xAutoRentalPickupCity = "";
        xAutoRentalPickupState = "";
        xAutoRentalPickupCountry = "";
        xAutoRentalReturnDBA = "";
        xAutoRentalReturnCity = "";
        xAutoRentalReturnState = "";
        xAutoRentalReturnCountry = "";
        xAutoRentalVehicleClass = "";
        xAutoRentalDistance = "";
        xAutoRentalDailyRate = 0m;
        xRentalDate = "";
        xRentalTime = "";
        xReturnDate = "";
        xRenterName = "";
        xRentalAgreeNum = "";
        xHotelCheckInDate = "";
        xHotelCheckOutDate = "";
        xHotelChargeType = "";
        xHotelRoomRate = 0m;
        xBeverageAmount = 0m;
        xCardOnFile = false;
        xDepositId = "";

        // Every tag property starts as empty text, so string operations on a fresh instance do not
        // meet null.
        xTag4F = "";
        xTag82 = "";
        xTag8A = "";
        xTag95 = "";
        xTag9A = "";
        xTag9C = "";
        xTag5F24 = "";
        xTag5F2A = "";
        xTag5F34 = "";
        xTag9F02 = "";
        xTag9F03 = "";
        xTag9F09 = "";
        xTag9F1A = "";
        xTag9F1E = "";
        xTag9F26 = "";
        xTag9F27 = "";
        xTag9F33 = "";
        xTag9F34 = "";
        xTag9F35 = "";
        xTag9F36 = "";
        xTag9F37 = "";
        xTag9F39 = "";
        xTag9F41 = "";
        xTag9F42 = "";
        xTag9F53 = "";
        xTag84 = "";
        xTag9F10 = "";
        xTag9F6E = "";
        xTag9F66 = "";
        xTag50 = "";
        xTag9F12 = "";
        xTag9F40 = "";
        xTag9F07 = "";
        xTag9F0D = "";
        xTag9F0E = "";
        xTag9F0F = "";
        xTag9F11 = "";
        xTag5A = "";
        xTag9F21 = "";
        xTag9B = "";
        xTag5F30 = "";
        xTag5F20 = "";
        xTag57 = "";
        xTag5F28 = "";
        xTag5F56 = "";
        xTag5F25 = "";
        xTag5F2D = "";
        xTag9FA005 = "";

        xSerialNumber = "";
        xDeviceName = "";
        xEncryptedSwipe = "";
        xDeviceResponse = "";
        xDeviceType = "";
        xTag9F06 = "";
        xTag99 = "";
        xTag9F14 = "";
        xTag9F1B = "";
        xTag9F5D = "";
        xTag9F71 = "";
        xTag9F7C = "";

        xTagFF1D = "";
        xTagFF1F = "";
        xTagDFEE25 = "";
        xTagDFEE26 = "";
        xTagDFEE12 = "";
        xTagDFEF5D = "";
        xTagDFEF5B = "";
        xTagDFEE51 = "";
        xTagDFEE52 = "";
        xTagDFEF57 = "";
        xTagDF900F = "";
        xTagDF9001 = "";
        xTagDF9009 = "";
        xTagDF9006 = "";
        xTagDF9015 = "";
        xTagDF9020 = "";
        xTagDF9021 = "";
        xTag9F1F = "";
        xTagFF21 = "";
        xTag9F08 = "";
        xTag9F17 = "";
        xTag8E = "";

        xDeviceTypeIndicator = "";

        xPOSEntryMode = "";
        xTerminalEntryCapability = "";
        xECI = "";
        xCAVV = "";
        x3dsId = "";
        x3DSReferenceID = "";
        // Separate from AdditionalParameters, so entries added to one dictionary do not appear in
        // the other.
        xUnsupportedTags = new solvodexDictionary();
        xEMVCapable = false;
        xRequireSplitCapturable = false;
        xDisableNotifyOnSettlementFailure = false;
        xPaymentTokenData = "";
        xClickToPayTransactionId = "";
        xClickToPayExternalClientId = "";
        xClickToPayEncryptionKey = "";
        // After this line, xBeginDate, xEndDate, xSplitInstruction and xFinalAuthIndicator are
        // still at their type defaults. Add any new string property here too if it should start
        // empty rather than null.
        xContactlessCapable = "";
    }
}
