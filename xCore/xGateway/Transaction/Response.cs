/*
 * Declares the data held by a gateway transaction response. Most values are string properties that
 * the dictionary mapping reads and writes. Members marked xNonSerialized are views derived from
 * other members: EBT balance and modified-item JSON exposed as a DataTable, DataView, JSON, XML or
 * CSV, receipt sections rendered as text, and a deprecated alias. CVM is an enum view over the
 * string xCVM. The receipt footer text adds a merchant or customer copy label.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data;
using System.Xml.Linq;

using Microsoft.VisualBasic.CompilerServices;

using xCore.solvodexParse;

using static xCore.modLogger;
using static xCore.solvodexCore;
using static xCore.solvodexExtensions;

namespace xCore.xGateway.Transaction;

public partial class Response : IymwDictionary
{
    /// <summary>
    /// The constructors create a new empty dictionary here, and SetExceptionResponse passes it to
    /// ToClass alongside this instance.
    /// </summary>
    public solvodexDictionary AdditionalParameters { get; set; }

    /// <summary>
    /// Every constructor sets this to Properties.
    /// </summary>
    public solvodexDictionary.EnumListTypes ListType { get; set; }

    /// <summary>
    /// xStatus_Set keeps this equal to the first letter of xStatus.
    /// </summary>
    public string xResult { get; set; }

    /// <summary>
    /// Approved reads this, and only "Approved" or "Success" count as approved.
    /// </summary>
    public string xStatus { get; set; }

    public string xError { get; set; }

    public string xErrorCode { get; set; }

    public string xAuthCode { get; set; }

    public string xCommand { get; set; }

    public string xAuthAmount { get; set; }

    public string xRefNum { get; set; }

    public string xExternalRequestId { get; set; }

    /// <summary>
    /// FormattedResponse shows this after xRefNum, separated by ":".
    /// </summary>
    public string xRefNumCurrent { get; set; }

    public bool xIsDuplicate { get; set; }

    public string xToken { get; set; }

    public string xBatch { get; set; }

    public string xMID { get; set; }

    public string xTID { get; set; }

    public string xAvsResult { get; set; }

    public string xAvsResultCode { get; set; }

    public string xPhoneVerificationResultCode { get; set; }

    public string xPhoneVerificationResult { get; set; }

    public string xEmailVerificationResultCode { get; set; }

    public string xEmailVerificationResult { get; set; }

    public string xNameVerificationResultCode { get; set; }

    public string xNameVerificationResult { get; set; }

    public string xCvvResult { get; set; }

    public string xCvvResultCode { get; set; }

    public string xMaskedCardNumber { get; set; }

    public string xEncryptedPayload { get; set; }

    public string xMaskedAccountNumber { get; set; }

    public string xName { get; set; }

    public string xRemainingBalance { get; set; }

    public string xRemainingBalanceEBTFS { get; set; }

    public string xRemainingBalanceEBTCB { get; set; }

    public string xRemainingBalanceEBTW { get; set; }

    public string xModifiedItemsEBTW { get; set; }

    public string xPlatformName { get; set; }

    public bool xCardOnFile { get; set; }

    public bool xIsSplitCapturable { get; set; }

    public string xDuplicateAuthCode { get; set; }

    public string xDuplicateRefnum { get; set; }

    /// <summary>
    /// This property and the three that follow are not assigned by any constructor. The strings
    /// among them start null and the flag false until the mapping sets them.
    /// </summary>
    public string xPaymentAccountReference { get; set; }

    public bool xFailedToConnect { get; set; }

    public string xPaymentID { get; set; }

    public string xIssuerResponseCode { get; set; }

    /// <summary>
    /// Built anew on every read. An empty or null xRemainingBalanceEBTW gives an empty table with
    /// no columns; otherwise the JSON is converted with a null column list.
    /// </summary>
    [xNonSerialized]
    public DataTable xRemainingBalanceEBTW_DataTable
    {
        get
        {
            DataTable dataTable;
            if (xRemainingBalanceEBTW.IsNullOrEmpty())
            {
                dataTable = new();
            }
            else
            {
                dataTable = xRemainingBalanceEBTW.JsonToDataTable((string[])null);
            }

            return dataTable;
        }
    }

    [xNonSerialized]
    public DataView xRemainingBalanceEBTW_DataView => new(xRemainingBalanceEBTW_DataTable);

    [xNonSerialized]
    public string xRemainingBalanceEBTW_JSON => xRemainingBalanceEBTW.JsonFix("Rows");

    [xNonSerialized]
    public XDocument xRemainingBalanceEBTW_XDocument => xRemainingBalanceEBTW_JSON.JsonToXDocument();

    /// <summary>
    /// Both the XML and the XDocument forms are built from the JsonFix output rather than the raw
    /// string.
    /// </summary>
    [xNonSerialized]
    public string xRemainingBalanceEBTW_XML => xRemainingBalanceEBTW_JSON.JsonToXDocument().ToString();

    /// <summary>
    /// Goes through the DataTable, so an empty xRemainingBalanceEBTW yields the CSV of an empty
    /// table.
    /// </summary>
    [xNonSerialized]
    public string xRemainingBalanceEBTW_CSV => xRemainingBalanceEBTW_DataTable.ToCsv();

    /// <summary>
    /// Follows the same pattern as the balance table, using xModifiedItemsEBTW.
    /// </summary>
    [xNonSerialized]
    public DataTable xModifiedItemsEBTW_DataTable
    {
        get
        {
            DataTable dataTable;
            if (xModifiedItemsEBTW.IsNullOrEmpty())
            {
                dataTable = new();
            }
            else
            {
                dataTable = xModifiedItemsEBTW.JsonToDataTable((string[])null);
            }

            return dataTable;
        }
    }

    [xNonSerialized]
    public DataView xModifiedItemsEBTW_Dataview => new(xModifiedItemsEBTW_DataTable);

    [xNonSerialized]
    public string xModifiedItemsEBTW_JSON => xModifiedItemsEBTW.JsonFix("Rows");

    [xNonSerialized]
    public XDocument xModifiedItemsEBTW_XDocument => xModifiedItemsEBTW_JSON.JsonToXDocument();

    [xNonSerialized]
    public string xModifiedItemsEBTW_XML => xModifiedItemsEBTW_JSON.JsonToXDocument().ToString();

    [xNonSerialized]
    public string xModifiedItemsEBTW_CSV => xModifiedItemsEBTW_DataTable.ToCsv();

    public string xBenefitExpEBTW { get; set; }

    /// <summary>
    /// These decimals are not set by the constructors and start at zero. SetConvenienceFee and
    /// SetTip treat zero as unset.
    /// </summary>
    public decimal xConvenienceFee { get; set; }

    public decimal xCashbackAmount { get; set; }

    public decimal xTip { get; set; }

    public string xSignature { get; set; }

    public bool xSignatureRequired { get; set; }

    /// <summary>
    /// Misspelled alias kept for callers; each read logs the deprecation and returns
    /// xSignatureRequired.
    /// </summary>
    [Obsolete("Use xSignatureRequired")]
    [xNonSerialized]
    public bool xSignaturerRequired
    {
        get
        {
            Logger.Log("Obsolete: Use xSignatureRequired", nameof(xSignaturerRequired));
            return xSignatureRequired;
        }
    }

    public string xActivationStatus { get; set; }

    public bool xIsDebit { get; set; }

    public bool xIsSwiped { get; set; }

    public bool xIsGift { get; set; }

    public bool xIsEMV { get; set; }

    public string xExp { get; set; }

    public string xInvoice { get; set; }

    public string xInternalID { get; set; }

    public string xEMVResponseData { get; set; }

    public string xTransactionMode { get; set; }

    public int xNextIndex { get; set; }

    public string xResponseCode { get; set; }

    public string xReportData { get; set; }

    public string xCardType { get; set; }

    public bool xReceiptPrinted { get; set; }

    public string xDeviceData { get; set; }

    public string xDeviceDataType { get; set; }

    public string xEntryMethod { get; set; }

    public bool xIsUpdatedCard { get; set; }

    public string xTestCase { get; set; }

    public int xFraudStatus { get; set; }

    public string xCardSource { get; set; }

    public string xECI { get; set; }

    public string xCAVV { get; set; }

    public string x3DSID { get; set; }

    public string x3dsXid { get; set; }

    public string xACSUrl { get; set; }

    public string xPAReq { get; set; }

    public string x3DSEnrolled { get; set; }

    public string xSignatureVerification { get; set; }

    public string x3DSStatus { get; set; }

    public bool x3DSEnabled { get; set; }

    public string xAccuID { get; set; }

    public string xPinPadURL { get; set; }

    public string xEbtOnlineResponseCode { get; set; }

    public string xEbtOnlineErrorCode { get; set; }

    public string xEbtOnlineErrorMessage { get; set; }

    public string xGenKey { get; set; }

    /// <summary>
    /// String storage behind CVM. It is not reset by the constructors, so it stays null until CVM
    /// is assigned.
    /// </summary>
    [xNonSerialized]
    public string xCVM { get; set; }

    /// <summary>
    /// An empty xCVM reads as Unknown; otherwise the stored name is converted back with ToEnumItem.
    /// The setter stores the enum name, which is the round trip SetCVM relies on.
    /// </summary>
    [xEnumAsString]
    public xEMV.EnumCVM CVM
    {
        get
        {
            xEMV.EnumCVM cVM;
            if (xCVM.IsNullOrEmpty())
            {
                cVM = xEMV.EnumCVM.Unknown;
                return cVM;
            }

            cVM = xCVM.ToEnumItem<xEMV.EnumCVM>();
            return cVM;
        }

        set => xCVM = value.ToString();
    }

    /// <summary>
    /// The five receipt sections are created empty by the constructors and are shared, not
    /// duplicated, by the copy constructor.
    /// </summary>
    [xNonSerialized]
    public solvodexDictionaryLines _ReceiptHeader { get; set; }

    [xNonSerialized]
    public string xReceiptHeader => _ReceiptHeader.ToString();

    [xNonSerialized]
    public solvodexDictionaryLines _ReceiptBody1 { get; set; }

    [xNonSerialized]
    public string xReceiptBody1 => _ReceiptBody1.ToString();

    [xNonSerialized]
    public solvodexDictionaryLines _ReceiptBody2_CVM { get; set; }

    [xNonSerialized]
    public string xReceiptBody2_CVM => _ReceiptBody2_CVM.ToString();

    [xNonSerialized]
    public solvodexDictionaryLines _ReceiptBody3 { get; set; }

    [xNonSerialized]
    public string xReceiptBody3 => _ReceiptBody3.ToString();

    [xNonSerialized]
    public solvodexDictionaryLines _ReceiptFooter { get; set; }

    /// <summary>
    /// Builds a new collection from _ReceiptFooter, so the label is added to that collection and
    /// never to _ReceiptFooter itself. The label is appended only when the new collection has at
    /// least one entry.
    /// </summary>
    [xNonSerialized]
    public string xReceiptFooterMerchant
    {
        get
        {
            solvodexDictionaryLines solvodexDictionaryLines = new();
            solvodexDictionaryLines.Add(_ReceiptFooter);
            if (solvodexDictionaryLines.Count > 0)
            {
                solvodexDictionaryLines.AddLine("MERCHANT COPY");
            }

            return solvodexDictionaryLines.ToString();
        }
    }

    /// <summary>
    /// Identical to xReceiptFooterMerchant except for the label text.
    /// </summary>
    [xNonSerialized]
    public string xReceiptFooterCustomer
    {
        get
        {
            solvodexDictionaryLines solvodexDictionaryLines = new();
            solvodexDictionaryLines.Add(_ReceiptFooter);
            if (solvodexDictionaryLines.Count > 0)
            {
                solvodexDictionaryLines.AddLine("CUSTOMER COPY");
            }

            return solvodexDictionaryLines.ToString();
        }
    }
}
