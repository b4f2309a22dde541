/*
 * Builds a gateway transaction result and adjusts it after processing. Each constructor first
 * resets the listed string fields to empty, the flags to false, the counters to zero and the five
 * receipt sections to new empty line collections. It then optionally overwrites them from a raw
 * byte payload, a solvodexDictionary, another Response or an exception. The helper methods run
 * after a request has been sent. They validate and set the status, format the result as text, save
 * or upload the captured signature, and derive the cardholder verification method. They also fill
 * fields from the Request only where the gateway left them empty.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

using Microsoft.VisualBasic.CompilerServices;

using xCore.solvodexParse;
using static xCore.xGateway.modGateway;
using static xCore.modLogger;
using static xCore.solvodexCore;
using static xCore.solvodexExtensions;

namespace xCore.xGateway.Transaction;

public partial class Response
{
    /// <summary>
    /// Creates an empty response. Strings start as "" rather than null because helpers such as
    /// xSignature_Save read xSignature.Length directly. Properties not listed here, such as
    /// xPaymentID, xIssuerResponseCode, xConvenienceFee, xTip and xCVM, keep their type defaults,
    /// so xCVM starts null and CVM reads as Unknown.
    /// </summary>
    public Response()
    {
        AdditionalParameters = new solvodexDictionary();
        ListType = solvodexDictionary.EnumListTypes.Properties;
        xResult = "";
        xStatus = "";
        xError = "";
        xErrorCode = "";
        xAuthCode = "";
        xCommand = "";
        xAuthAmount = "";
        xRefNum = "";
        xExternalRequestId = "";
        xRefNumCurrent = "";
        xIsDuplicate = false;
        xToken = "";
        xBatch = "";
        xMID = "";
        xTID = "";
        xAvsResult = "";
        xAvsResultCode = "";
        xPhoneVerificationResultCode = "";
        xPhoneVerificationResult = "";
        xEmailVerificationResultCode = "";
        xEmailVerificationResult = "";
        xNameVerificationResultCode = "";
        xNameVerificationResult = "";
        xCvvResult = "";
        xCvvResultCode = "";
        xMaskedCardNumber = "";
        xEncryptedPayload = "";
        xMaskedAccountNumber = "";
        xName = "";
        xRemainingBalance = "";
        xRemainingBalanceEBTFS = "";
        xRemainingBalanceEBTCB = "";
        xRemainingBalanceEBTW = "";
        xModifiedItemsEBTW = "";
        xPlatformName = "";
        xCardOnFile = false;
        xIsSplitCapturable = false;
        xDuplicateAuthCode = "";
        xDuplicateRefnum = "";
        xBenefitExpEBTW = "";
        xSignature = "";
        xSignatureRequired = false;
        xActivationStatus = "";
        xIsDebit = false;
        xIsSwiped = false;
        xIsGift = false;
        xIsEMV = false;
        xExp = "";
        xInvoice = "";
        xInternalID = "";
        xEMVResponseData = "";
        xTransactionMode = "";
        xNextIndex = 0;
        xResponseCode = "";
        xReportData = "";
        xCardType = "";
        xReceiptPrinted = false;
        xDeviceData = "";
        xDeviceDataType = "";
        xEntryMethod = "";
        xIsUpdatedCard = false;
        xTestCase = "";
        xFraudStatus = 0;
        xCardSource = "";
        xECI = "";
        xCAVV = "";
        x3DSID = "";
        x3dsXid = "";
        xACSUrl = "";
        xPAReq = "";
        x3DSEnrolled = "";
        xSignatureVerification = "";
        x3DSStatus = "";
        x3DSEnabled = false;
        xAccuID = "";
        xPinPadURL = "";
        xEbtOnlineResponseCode = "";
        xEbtOnlineErrorCode = "";
        xEbtOnlineErrorMessage = "";
        xGenKey = "";
        // The receipt sections are created empty so the xReceipt* text properties can call
        // ToString on them without a null check.
        _ReceiptHeader = new solvodexDictionaryLines();
        _ReceiptBody1 = new solvodexDictionaryLines();
        _ReceiptBody2_CVM = new solvodexDictionaryLines();
        _ReceiptBody3 = new solvodexDictionaryLines();
        _ReceiptFooter = new solvodexDictionaryLines();
    }

    /// <summary>
    /// Parses the raw payload into a solvodexDictionary and maps it onto this instance. The
    /// defaults are assigned first, so any property the mapping does not write keeps the empty or
    /// false value set below.
    /// </summary>
    public Response(byte[] response)
    {
        AdditionalParameters = new solvodexDictionary();
        ListType = solvodexDictionary.EnumListTypes.Properties;
        xResult = "";
        xStatus = "";
        xError = "";
        xErrorCode = "";
        xAuthCode = "";
        xCommand = "";
        xAuthAmount = "";
        xRefNum = "";
        xExternalRequestId = "";
        xRefNumCurrent = "";
        xIsDuplicate = false;
        xToken = "";
        xBatch = "";
        xMID = "";
        xTID = "";
        xAvsResult = "";
        xAvsResultCode = "";
        xPhoneVerificationResultCode = "";
        xPhoneVerificationResult = "";
        xEmailVerificationResultCode = "";
        xEmailVerificationResult = "";
        xNameVerificationResultCode = "";
        xNameVerificationResult = "";
        xCvvResult = "";
        xCvvResultCode = "";
        xMaskedCardNumber = "";
        xEncryptedPayload = "";
        xMaskedAccountNumber = "";
        xName = "";
        xRemainingBalance = "";
        xRemainingBalanceEBTFS = "";
        xRemainingBalanceEBTCB = "";
        xRemainingBalanceEBTW = "";
        xModifiedItemsEBTW = "";
        xPlatformName = "";
        xCardOnFile = false;
        xIsSplitCapturable = false;
        xDuplicateAuthCode = "";
        xDuplicateRefnum = "";
        xBenefitExpEBTW = "";
        xSignature = "";
        xSignatureRequired = false;
        xActivationStatus = "";
        xIsDebit = false;
        xIsSwiped = false;
        xIsGift = false;
        xIsEMV = false;
        xExp = "";
        xInvoice = "";
        xInternalID = "";
        xEMVResponseData = "";
        xTransactionMode = "";
        xNextIndex = 0;
        xResponseCode = "";
        xReportData = "";
        xCardType = "";
        xReceiptPrinted = false;
        xDeviceData = "";
        xDeviceDataType = "";
        xEntryMethod = "";
        xIsUpdatedCard = false;
        xTestCase = "";
        xFraudStatus = 0;
        xCardSource = "";
        xECI = "";
        xCAVV = "";
        x3DSID = "";
        x3dsXid = "";
        xACSUrl = "";
        xPAReq = "";
        x3DSEnrolled = "";
        xSignatureVerification = "";
        x3DSStatus = "";
        x3DSEnabled = false;
        xAccuID = "";
        xPinPadURL = "";
        xEbtOnlineResponseCode = "";
        xEbtOnlineErrorCode = "";
        xEbtOnlineErrorMessage = "";
        xGenKey = "";
        _ReceiptHeader = new solvodexDictionaryLines();
        _ReceiptBody1 = new solvodexDictionaryLines();
        _ReceiptBody2_CVM = new solvodexDictionaryLines();
        _ReceiptBody3 = new solvodexDictionaryLines();
        _ReceiptFooter = new solvodexDictionaryLines();
        // The mapping must come after the defaults; if it came first, the assignments above would
        // wipe out the parsed values.
        new solvodexDictionary(response).ToClass(this);
    }

    /// <summary>
    /// Same as the byte constructor, but the caller has already parsed the dictionary, so it is
    /// mapped onto this instance directly after the defaults are set.
    /// </summary>
    public Response(solvodexDictionary response)
    {
        AdditionalParameters = new solvodexDictionary();
        ListType = solvodexDictionary.EnumListTypes.Properties;
        xResult = "";
        xStatus = "";
        xError = "";
        xErrorCode = "";
        xAuthCode = "";
        xCommand = "";
        xAuthAmount = "";
        xRefNum = "";
        xExternalRequestId = "";
        xRefNumCurrent = "";
        xIsDuplicate = false;
        xToken = "";
        xBatch = "";
        xMID = "";
        xTID = "";
        xAvsResult = "";
        xAvsResultCode = "";
        xPhoneVerificationResultCode = "";
        xPhoneVerificationResult = "";
        xEmailVerificationResultCode = "";
        xEmailVerificationResult = "";
        xNameVerificationResultCode = "";
        xNameVerificationResult = "";
        xCvvResult = "";
        xCvvResultCode = "";
        xMaskedCardNumber = "";
        xEncryptedPayload = "";
        xMaskedAccountNumber = "";
        xName = "";
        xRemainingBalance = "";
        xRemainingBalanceEBTFS = "";
        xRemainingBalanceEBTCB = "";
        xRemainingBalanceEBTW = "";
        xModifiedItemsEBTW = "";
        xPlatformName = "";
        xCardOnFile = false;
        xIsSplitCapturable = false;
        xDuplicateAuthCode = "";
        xDuplicateRefnum = "";
        xBenefitExpEBTW = "";
        xSignature = "";
        xSignatureRequired = false;
        xActivationStatus = "";
        xIsDebit = false;
        xIsSwiped = false;
        xIsGift = false;
        xIsEMV = false;
        xExp = "";
        xInvoice = "";
        xInternalID = "";
        xEMVResponseData = "";
        xTransactionMode = "";
        xNextIndex = 0;
        xResponseCode = "";
        xReportData = "";
        xCardType = "";
        xReceiptPrinted = false;
        xDeviceData = "";
        xDeviceDataType = "";
        xEntryMethod = "";
        xIsUpdatedCard = false;
        xTestCase = "";
        xFraudStatus = 0;
        xCardSource = "";
        xECI = "";
        xCAVV = "";
        x3DSID = "";
        x3dsXid = "";
        xACSUrl = "";
        xPAReq = "";
        x3DSEnrolled = "";
        xSignatureVerification = "";
        x3DSStatus = "";
        x3DSEnabled = false;
        xAccuID = "";
        xPinPadURL = "";
        xEbtOnlineResponseCode = "";
        xEbtOnlineErrorCode = "";
        xEbtOnlineErrorMessage = "";
        xGenKey = "";
        _ReceiptHeader = new solvodexDictionaryLines();
        _ReceiptBody1 = new solvodexDictionaryLines();
        _ReceiptBody2_CVM = new solvodexDictionaryLines();
        _ReceiptBody3 = new solvodexDictionaryLines();
        _ReceiptFooter = new solvodexDictionaryLines();
        response.ToClass(this);
    }

    /// <summary>
    /// Copies another response in two steps: its mapped properties go through ToDictionary and
    /// ToClass, then the receipt sections are assigned directly.
    /// </summary>
    public Response(Response response)
    {
        AdditionalParameters = new solvodexDictionary();
        ListType = solvodexDictionary.EnumListTypes.Properties;
        xResult = "";
        xStatus = "";
        xError = "";
        xErrorCode = "";
        xAuthCode = "";
        xCommand = "";
        xAuthAmount = "";
        xRefNum = "";
        xExternalRequestId = "";
        xRefNumCurrent = "";
        xIsDuplicate = false;
        xToken = "";
        xBatch = "";
        xMID = "";
        xTID = "";
        xAvsResult = "";
        xAvsResultCode = "";
        xPhoneVerificationResultCode = "";
        xPhoneVerificationResult = "";
        xEmailVerificationResultCode = "";
        xEmailVerificationResult = "";
        xNameVerificationResultCode = "";
        xNameVerificationResult = "";
        xCvvResult = "";
        xCvvResultCode = "";
        xMaskedCardNumber = "";
        xEncryptedPayload = "";
        xMaskedAccountNumber = "";
        xName = "";
        xRemainingBalance = "";
        xRemainingBalanceEBTFS = "";
        xRemainingBalanceEBTCB = "";
        xRemainingBalanceEBTW = "";
        xModifiedItemsEBTW = "";
        xPlatformName = "";
        xCardOnFile = false;
        xIsSplitCapturable = false;
        xDuplicateAuthCode = "";
        xDuplicateRefnum = "";
        xBenefitExpEBTW = "";
        xSignature = "";
        xSignatureRequired = false;
        xActivationStatus = "";
        xIsDebit = false;
        xIsSwiped = false;
        xIsGift = false;
        xIsEMV = false;
        xExp = "";
        xInvoice = "";
        xInternalID = "";
        xEMVResponseData = "";
        xTransactionMode = "";
        xNextIndex = 0;
        xResponseCode = "";
        xReportData = "";
        xCardType = "";
        xReceiptPrinted = false;
        xDeviceData = "";
        xDeviceDataType = "";
        xEntryMethod = "";
        xIsUpdatedCard = false;
        xTestCase = "";
        xFraudStatus = 0;
        xCardSource = "";
        xECI = "";
        xCAVV = "";
        x3DSID = "";
        x3dsXid = "";
        xACSUrl = "";
        xPAReq = "";
        x3DSEnrolled = "";
        xSignatureVerification = "";
        x3DSStatus = "";
        x3DSEnabled = false;
        xAccuID = "";
        xPinPadURL = "";
        xEbtOnlineResponseCode = "";
        xEbtOnlineErrorCode = "";
        xEbtOnlineErrorMessage = "";
        xGenKey = "";
        _ReceiptHeader = new solvodexDictionaryLines();
        _ReceiptBody1 = new solvodexDictionaryLines();
        _ReceiptBody2_CVM = new solvodexDictionaryLines();
        _ReceiptBody3 = new solvodexDictionaryLines();
        _ReceiptFooter = new solvodexDictionaryLines();
        response.ToDictionary().ToClass(this);
        // The receipt sections are marked xNonSerialized and are copied by reference here, not
        // rebuilt. The new response and the source share the same line collections, so lines added
        // to one appear in the other.
        _ReceiptHeader = response._ReceiptHeader;
        _ReceiptBody1 = response._ReceiptBody1;
        _ReceiptBody2_CVM = response._ReceiptBody2_CVM;
        _ReceiptBody3 = response._ReceiptBody3;
        _ReceiptFooter = response._ReceiptFooter;
    }

    /// <summary>
    /// Builds an error response from an exception. The defaults are set first, then
    /// SetExceptionResponse writes the error result over them.
    /// </summary>
    public Response(Exception ex)
    {
        AdditionalParameters = new solvodexDictionary();
        ListType = solvodexDictionary.EnumListTypes.Properties;
        xResult = "";
        xStatus = "";
        xError = "";
        xErrorCode = "";
        xAuthCode = "";
        xCommand = "";
        xAuthAmount = "";
        xRefNum = "";
        xExternalRequestId = "";
        xRefNumCurrent = "";
        xIsDuplicate = false;
        xToken = "";
        xBatch = "";
        xMID = "";
        xTID = "";
        xAvsResult = "";
        xAvsResultCode = "";
        xPhoneVerificationResultCode = "";
        xPhoneVerificationResult = "";
        xEmailVerificationResultCode = "";
        xEmailVerificationResult = "";
        xNameVerificationResultCode = "";
        xNameVerificationResult = "";
        xCvvResult = "";
        xCvvResultCode = "";
        xMaskedCardNumber = "";
        xEncryptedPayload = "";
        xMaskedAccountNumber = "";
        xName = "";
        xRemainingBalance = "";
        xRemainingBalanceEBTFS = "";
        xRemainingBalanceEBTCB = "";
        xRemainingBalanceEBTW = "";
        xModifiedItemsEBTW = "";
        xPlatformName = "";
        xCardOnFile = false;
        xIsSplitCapturable = false;
        xDuplicateAuthCode = "";
        xDuplicateRefnum = "";
        xBenefitExpEBTW = "";
        xSignature = "";
        xSignatureRequired = false;
        xActivationStatus = "";
        xIsDebit = false;
        xIsSwiped = false;
        xIsGift = false;
        xIsEMV = false;
        xExp = "";
        xInvoice = "";
        xInternalID = "";
        xEMVResponseData = "";
        xTransactionMode = "";
        xNextIndex = 0;
        xResponseCode = "";
        xReportData = "";
        xCardType = "";
        xReceiptPrinted = false;
        xDeviceData = "";
        xDeviceDataType = "";
        xEntryMethod = "";
        xIsUpdatedCard = false;
        xTestCase = "";
        xFraudStatus = 0;
        xCardSource = "";
        xECI = "";
        xCAVV = "";
        x3DSID = "";
        x3dsXid = "";
        xACSUrl = "";
        xPAReq = "";
        x3DSEnrolled = "";
        xSignatureVerification = "";
        x3DSStatus = "";
        x3DSEnabled = false;
        xAccuID = "";
        xPinPadURL = "";
        xEbtOnlineResponseCode = "";
        xEbtOnlineErrorCode = "";
        xEbtOnlineErrorMessage = "";
        xGenKey = "";
        _ReceiptHeader = new solvodexDictionaryLines();
        _ReceiptBody1 = new solvodexDictionaryLines();
        _ReceiptBody2_CVM = new solvodexDictionaryLines();
        _ReceiptBody3 = new solvodexDictionaryLines();
        _ReceiptFooter = new solvodexDictionaryLines();
        SetExceptionResponse(ex);
    }

    /// <summary>
    /// Logs the exception message, then maps the dictionary returned by ExceptionResponse onto this
    /// instance with AdditionalParameters and the Properties list type. It can also be called on an
    /// existing response to overwrite its result with the error.
    /// </summary>
    public void SetExceptionResponse(Exception ex)
    {
        Logger.Log(ex.Message, nameof(SetExceptionResponse));
        ExceptionResponse(ex).ToClass(this, AdditionalParameters, solvodexDictionary.EnumListTypes.Properties);
    }

    /// <summary>
    /// Accepts only "Approved", "Success", "Declined" or "Error". Any other value throws, is logged
    /// and is rethrown, and in that case neither xStatus nor xResult changes. The finally block
    /// logs Exit on both paths.
    /// </summary>
    public void xStatus_Set(string status)
    {
        try
        {
            Logger.Log("Enter", nameof(xStatus_Set));
            if (status.NotIn("Approved", "Success", "Declined", "Error"))
            {
                throw new Exception($"Invalid Status: {status}");
            }

            xStatus = status;
            // xResult becomes the first character of the status, for example "Declined" gives "D"
            // and "Approved" gives "A".
            xResult = xStatus.xLeft(1);
        }
        catch (Exception ex)
        {
            throw Logger.LogException_LogOnly(ex, nameof(xStatus_Set));
        }
        finally
        {
            Logger.Log("Exit", nameof(xStatus_Set));
        }
    }

    /// <summary>
    /// Uses the format "{0}{1} {2}": the status, then the error part built by IIfNotNull with a ":
    /// " prefix, then a space and the reference part. The reference part wraps xRefNum in "(" and
    /// ")", and when xRefNumCurrent is present it is joined to xRefNum with ":".
    /// </summary>
    public string FormattedResponse() => solvodexCore.F("{0}{1} {2}", new object[] { xStatus, IIfNotNull(": ", xError, ""), IIfNotNull("(", xRefNum + IIfNotNull(":", xRefNumCurrent, ""), ")") });

    /// <summary>
    /// Makes string conversion and logging of a response show the formatted status line rather than
    /// the type name.
    /// </summary>
    public override string ToString() => FormattedResponse();

    /// <summary>
    /// Writes the Base64 signature held in xSignature to the file at location. A value shorter than
    /// three characters is rejected before any file work. On any failure the full xSignature value
    /// is logged and the exception is rethrown.
    /// </summary>
    public void xSignature_Save(string location)
    {
        try
        {
            Logger.Log("Enter", nameof(xSignature_Save));
            if (xSignature.Length < 3)
            {
                throw new Exception("Invalid Signature");
            }

            // GetDirectoryName returns an empty string for a bare file name such as "sig.png". In
            // that case no directory is created and the file is written relative to the current
            // directory.
            if (!string.IsNullOrEmpty(System.IO.Path.GetDirectoryName(location)) && !System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(location)))
            {
                _ = System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(location));
            }

            Base64ToFile(xSignature, location, true);
        }
        catch (Exception ex)
        {
            Logger.Log("Error xSignature: " + xSignature, nameof(xSignature_Save));
            throw Logger.LogException_LogOnly(ex, nameof(xSignature_Save));
        }
        finally
        {
            Logger.Log("Exit", nameof(xSignature_Save));
        }
    }

    /// <summary>
    /// Sends xSignature to the gateway as a Trn_Signature request tied to this response's xRefNum.
    /// It uses the caller's key, version and software identity, and passes host and 10000 to
    /// Process.
    /// </summary>
    public void xSignature_Upload(string xKey, string xVersion, string xSoftwareName, string xSoftwareVersion, string host = "")
    {
        try
        {
            Logger.Log("Enter", nameof(xSignature_Upload));
            if (xSignature.Length < 3)
            {
                throw new Exception("Invalid Signature");
            }

            // The Request is built and processed in one expression; the object assigned to
            // response is the upload's own result, not this instance.
            Response response = new Request()
            {
                xKey = xKey,
                xVersion = xVersion,
                xSoftwareName = xSoftwareName,
                xSoftwareVersion = xSoftwareVersion,
                xCommandType = EnumCommandType.Trn_Signature,
                xRefNum = solvodexCore.NzLng(xRefNum, 0L),
                xSignature = xSignature
            }.Process(host, 10000);
            // Success is judged by the upload result's Approved, so only an "Approved" or
            // "Success" status counts. Anything else throws with that result's formatted text, and
            // the text is then logged and rethrown by the catch below.
            if (!response.Approved())
            {
                throw new Exception(response.FormattedResponse());
            }
        }
        catch (Exception ex)
        {
            Logger.Log("Error xSignature: " + xSignature, nameof(xSignature_Upload));
            throw Logger.LogException_LogOnly(ex, nameof(xSignature_Upload));
        }
        finally
        {
            Logger.Log("Exit", nameof(xSignature_Upload));
        }
    }

    /// <summary>
    /// True only for "Approved" or "Success". "Declined", "Error" and the constructors' empty
    /// default all give false.
    /// </summary>
    public bool Approved() => xStatus.In("Approved", "Success");

    /// <summary>
    /// Derives CVM only if it is still Unknown, which includes an unset xCVM. The sources are tried
    /// in a fixed order: non-EMV gives Signature, then tag 9F34, then tag 9F71 for Discover or
    /// Diners contactless, then tag DF52 inside EMV TLV data carried in xMagstripe. It then adjusts
    /// the result for negative amounts and sets xSignatureRequired from the final value.
    /// </summary>
    public void SetCVM(Request data, bool isEmv, bool negativeAmount)
    {
        CreditCards.EnumCardTypes enumCardTypes = default;
        // The parse result is ignored. If xCardType is not a known card type, enumCardTypes stays
        // at its default, and it is used only by the 9F71 check.
        xCardType.TryToEnumItem(out enumCardTypes);
        if (CVM == xEMV.EnumCVM.Unknown)
        {
            if (!isEmv)
            {
                CVM = xEMV.EnumCVM.Signature;
            }
            else if (!data.xTag9F34.IsNullOrWhiteSpace())
            {
                // Tag 9F34 takes precedence over 9F71 and DF52 whenever it is present, even if
                // those are also supplied.
                CVM = xEMV.xTag9F34ToCVM(data.xTag9F34);
            }
            else if (data.xTag9F71.IsNotNullOrWhiteSpace() && xEMV.IsDiscoverOrDinersCtls(data.xTag5A, data.xTag9F39, enumCardTypes))
            {
                CVM = xEMV.Tag9F71ToCVM(data.xTag9F71, data.xTag9F66);
            }
            else if (solvodexParse.solvodexParse.IsEMVTLVData(data.xMagstripe))
            {
                // xMagstripe is treated as hex TLV: it is decoded to bytes, parsed, and flattened
                // so a nested DF52 can be read by tag name.
                string value = solvodexParse.EMV.FlattenNestedTags(solvodexParse.EMV.ParseTags(data.xMagstripe.HexToBytes(), 0, "")).TryGetValue("DF52");
                // Comparisons ignore case. A DF52 value other than "00", "01" or "02" leaves CVM
                // Unknown.
                if (Operators.CompareString(value, "00", true) == 0)
                {
                    CVM = xEMV.EnumCVM.NotPerformed;
                }
                else if (Operators.CompareString(value, "01", true) == 0)
                {
                    CVM = xEMV.EnumCVM.Signature;
                }
                else if (Operators.CompareString(value, "02", true) == 0)
                {
                    CVM = xEMV.EnumCVM.VerifiedByPin;
                }
            }
        }

        // For a negative amount, signature-type and failed methods all become NoSignatureRequired,
        // including any value not listed. The two PIN methods become VerifiedByPin, while Unknown
        // and VerifiedByConsumerDevice are kept. As a result, no case leaves Signature or
        // VerifiedByPinAndSignature, so a negative amount always ends with xSignatureRequired
        // false.
        if (negativeAmount)
        {
            switch (CVM)
            {
                case xEMV.EnumCVM.Signature:
                case xEMV.EnumCVM.NoSignatureRequired:
                case xEMV.EnumCVM.NotPerformed:
                case xEMV.EnumCVM.PinVerificationFailed:
                    CVM = xEMV.EnumCVM.NoSignatureRequired;
                    break;
                case xEMV.EnumCVM.Unknown:
                    CVM = xEMV.EnumCVM.Unknown;
                    break;
                case xEMV.EnumCVM.VerifiedByPin:
                case xEMV.EnumCVM.VerifiedByPinAndSignature:
                    CVM = xEMV.EnumCVM.VerifiedByPin;
                    break;
                case xEMV.EnumCVM.VerifiedByConsumerDevice:
                    CVM = xEMV.EnumCVM.VerifiedByConsumerDevice;
                    break;
                default:
                    CVM = xEMV.EnumCVM.NoSignatureRequired;
                    break;
            }
        }

        Logger.Log("CVM: " + CVM, nameof(SetCVM));
        // Only Signature and VerifiedByPinAndSignature require a signature. For example,
        // VerifiedByPin or Unknown set xSignatureRequired to false.
        switch (CVM)
        {
            case xEMV.EnumCVM.Signature:
            case xEMV.EnumCVM.VerifiedByPinAndSignature:
                xSignatureRequired = true;
                break;
            default:
                xSignatureRequired = false;
                break;
        }
    }

    /// <summary>
    /// Takes the mode from the given response when its xTransactionMode is non-empty, ignoring
    /// case; otherwise it asks the request via GetTransactionMode. Errors are logged and swallowed,
    /// so on failure xTransactionMode keeps its previous value.
    /// </summary>
    public void SetTransactionMode(Request data, Response response)
    {
        try
        {
            Logger.Log("Enter", nameof(SetTransactionMode));
            if (Operators.CompareString(response.xTransactionMode, "", true) != 0)
            {
                xTransactionMode = response.xTransactionMode;
            }
            else
            {
                xTransactionMode = data.GetTransactionMode();
            }
        }
        catch (Exception ex)
        {
            _ = Logger.LogException_LogOnly(ex, nameof(SetTransactionMode));
            // ClearProjectError resets the Visual Basic runtime error state after the swallowed
            // exception.
            ProjectData.ClearProjectError();
        }
        finally
        {
            Logger.Log("Exit", nameof(SetTransactionMode));
        }
    }

    /// <summary>
    /// Fills xMaskedCardNumber only when the gateway returned neither a masked card nor a masked
    /// account number. It masks the request's typed card number first, and falls back to the number
    /// parsed from the magstripe data. If both are empty, nothing is set, and errors are logged and
    /// swallowed.
    /// </summary>
    public void SetMaskedCardNumber(Request data)
    {
        //Set value only if the response has no value
        try
        {
            Logger.Log("Enter", nameof(SetMaskedCardNumber));
            if (Operators.CompareString(xMaskedCardNumber, "", true) == 0 && Operators.CompareString(xMaskedAccountNumber, "", true) == 0)
            {
                if (Operators.CompareString(data.xCardNum, "", true) != 0)
                {
                    xMaskedCardNumber = MaskedCCorAccountNumber(data.xCardNum, true, false, false);
                }
                else if (Operators.CompareString(data.xMagstripe, "", true) != 0)
                {
                    xMaskedCardNumber = MaskedCCorAccountNumber(solvodexParse.solvodexParse.ParseCardNumber(data.xMagstripe), true, false, false);
                }
            }
        }
        catch (Exception ex)
        {
            _ = Logger.LogException_LogOnly(ex, nameof(SetMaskedCardNumber));
            ProjectData.ClearProjectError();
        }
        finally
        {
            Logger.Log("Exit", nameof(SetMaskedCardNumber));
        }
    }

    /// <summary>
    /// Fills xCommand from the caller only when the response has none. A value the gateway returned
    /// always wins. Errors are logged and swallowed.
    /// </summary>
    public void SetCommand(string command)
    {
        //Set value only if the response has no value
        try
        {
            Logger.Log("Enter", nameof(SetCommand));
            if (Operators.CompareString(xCommand, "", true) == 0)
            {
                xCommand = command;
            }
        }
        catch (Exception ex)
        {
            _ = Logger.LogException_LogOnly(ex, nameof(SetCommand));
            ProjectData.ClearProjectError();
        }
        finally
        {
            Logger.Log("Exit", nameof(SetCommand));
        }
    }

    /// <summary>
    /// Both "" and "0" count as missing, so either is replaced by amount. A gateway value of "0.00"
    /// is not equal to "0" and is therefore kept.
    /// </summary>
    public void SetAuthAmount(string amount)
    {
        //Set value only if the response has no value
        try
        {
            Logger.Log("Enter", nameof(SetAuthAmount));
            if (Operators.CompareString(xAuthAmount, "", true) == 0 || Operators.CompareString(xAuthAmount, "0", true) == 0)
            {
                xAuthAmount = amount;
            }
        }
        catch (Exception ex)
        {
            _ = Logger.LogException_LogOnly(ex, nameof(SetAuthAmount));
            ProjectData.ClearProjectError();
        }
        finally
        {
            Logger.Log("Exit", nameof(SetAuthAmount));
        }
    }

    /// <summary>
    /// A fee of exactly zero counts as unset. For example, a gateway fee of 0 with a request fee of
    /// 1.50 gives 1.50, while a gateway fee of 2.00 stays 2.00.
    /// </summary>
    public void SetConvenienceFee(decimal convenienceFee)
    {
        //Set value only if the response has no value
        try
        {
            Logger.Log("Enter", nameof(SetConvenienceFee));
            if (decimal.Compare(xConvenienceFee, 0m) == 0)
            {
                xConvenienceFee = convenienceFee;
            }
        }
        catch (Exception ex)
        {
            _ = Logger.LogException_LogOnly(ex, nameof(SetConvenienceFee));
            ProjectData.ClearProjectError();
        }
        finally
        {
            Logger.Log("Exit", nameof(SetConvenienceFee));
        }
    }

    /// <summary>
    /// The same zero-means-unset rule as SetConvenienceFee: xTip is replaced only while it is
    /// exactly zero.
    /// </summary>
    public void SetTip(decimal tip)
    {
        //Set value only if the response has no value
        try
        {
            Logger.Log("Enter", nameof(SetTip));
            if (decimal.Compare(xTip, 0m) == 0)
            {
                xTip = tip;
            }
        }
        catch (Exception ex)
        {
            _ = Logger.LogException_LogOnly(ex, nameof(SetTip));
            ProjectData.ClearProjectError();
        }
        finally
        {
            Logger.Log("Exit", nameof(SetTip));
        }
    }
}
