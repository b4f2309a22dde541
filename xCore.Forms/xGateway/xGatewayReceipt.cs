/*
 * Builds and prints payment receipts from a gateway transaction. GenerateReceiptData reads a
 * Receipt and fills five line collections held on a Response: header, Body1 (amounts and status),
 * Body2_CVM (cardholder verification and signature), Body3 (chip data) and footer.
 * AddRemainingBalanceEbtw can then append a benefit balance table to Body3.
 * ResponseToDictionaryPrint later joins those collections into one DictionaryPrint, putting the
 * CVM section only on the merchant copy. The two Print methods send it to a named printer and mark
 * the response as printed, and Localize supplies French text for known English strings, keyed
 * mostly by the MSG_ constants below.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using xCore.xGateway.Transaction;

using EnumLanguage = xCore.xGateway.Receipt.EnumLanguage;

namespace xCore.Forms.xGateway;

public static partial class xGatewayReceipt
{

    /// <summary>
    /// These English texts are also the keys that Localize compares against for French output.
    /// Editing one changes both what English receipts print and which input Localize recognises.
    /// The last five constants have no French entry and are returned unchanged.
    /// </summary>
    public const string MSG_Amount = "Amount";
    public const string MSG_ServiceFee = "Service Fee";
    public const string MSG_ConvenienceFee = "Convenience Fee";
    public const string MSG_Balance = "Balance";
    public const string MSG_TotalPayments = "Total Payments";
    public const string MSG_Batch = "Batch #:";
    public const string MSG_Date_Time = "Date/Time:";
    public const string MSG_MERCHANT_COPY = "MERCHANT COPY";
    public const string MSG_CUSTOMER_COPY = "CUSTOMER COPY";
    public const string MSG_Unknown_CVM = "Unknown CVM:";
    public const string MSG_Declined_by_host_or_by_card = "Declined by host or by card";
    public const string MSG_Communication_Error = "Communication Error";
    public const string MSG_Cancelled_by_User = "Cancelled by User";
    public const string MSG_Timed_out_on_User_Input = "Timed out on User Input";
    public const string MSG_Transaction_Function_Not_Completed = "Transaction/Function Not Completed";
    public const string MSG_Batch_Empty = "Batch Empty";
    public const string MSG_Declined_by_Merchant = "Declined by Merchant";
    public const string MSG_Invalid_ECR_Parameter = "Invalid ECR Parameter";
    public const string MSG_Terminal_busy_or_in_Stand_Alone_mode = "Terminal busy or in Stand-Alone mode";
    public const string MSG_Thank_you_for_your_patronage = "Thank you for your patronage";
    public const string MSG_Refunds_can_be_obtained_within_30_days = "Refunds can be obtained within 30 days";
    public const string MSG_of_purchase_with_receipt = "of purchase with receipt";
    public const string MSG_I_agree_to_pay_the_above_total = "I agree to pay the above total";
    public const string MSG_according_to_my_card_issuer_agreement = "according to my card issuer agreement.";
    

    /// <summary>
    /// Prints the merchant copy, which is the only copy that carries the Body2 CVM and signature
    /// section. Exceptions are logged and then rethrown to the caller, and the Exit log line is
    /// written on every path through the finally block.
    /// </summary>
    public static void PrintMerchantReceipt(Response Response, string PrinterName, EnumLanguage LanguageCulture)
    {

        try
        {

            modLogger.Logger.Log("Enter", "PrintMerchantReceipt");

            modLogger.Logger.Log("Printer: " + PrinterName, "PrintMerchantReceipt");

            // With no printer name nothing is built or printed and xReceiptPrinted stays
            // untouched; the finally block still logs Exit.
            if (string.IsNullOrEmpty(PrinterName))
            {
                return;
            }

            var oDictionaryPrint = ResponseToDictionaryPrint(Response, true, PrinterName, LanguageCulture);
            // An empty dictionary is neither printed nor flagged as printed, so a caller can tell
            // from xReceiptPrinted that nothing went out.
            if (oDictionaryPrint.Count != 0)
            {

                // Only when the running product name matches this text, compared
                // case-insensitively, is Print handed to BackgroundThread instead of running on
                // the calling thread.
                if (string.Equals(solvodexCore.ApplicationProductName(), "PaymentEngineExt", StringComparison.OrdinalIgnoreCase))
                {
                    modLogger.Logger.BackgroundThread(oDictionaryPrint.Print, null);
                }
                else
                {
                    oDictionaryPrint.Print();
                }

                // On the background path this flag is set as soon as BackgroundThread returns, not
                // after Print itself has run.
                Response.xReceiptPrinted = true;
            }

            return;

        }
        catch (Exception ex)
        {

            // LogException_LogOnly returns the exception to throw, so the caller sees an exception
            // after it has been logged here.
            throw modLogger.Logger.LogException_LogOnly(ex, "PrintMerchantReceipt");
        }
        finally
        {
            modLogger.Logger.Log("Exit", "PrintMerchantReceipt");
        }

    }

    /// <summary>
    /// Customer counterpart of PrintMerchantReceipt, without the CVM section. It has no try/catch,
    /// so print failures reach the caller without being logged here, and no Exit line is logged.
    /// </summary>
    public static void PrintCustomerReceipt(Response Response, string PrinterName, EnumLanguage LanguageCulture)
    {

        modLogger.Logger.Log("Enter", "PrintCustomerReceipt");

        modLogger.Logger.Log("Printer: " + PrinterName, "PrintCustomerReceipt");

        if (!string.IsNullOrEmpty(PrinterName))
        {

            var oDictionaryPrint = ResponseToDictionaryPrint(Response, false, PrinterName, LanguageCulture);
            if (oDictionaryPrint.Count != 0)
            {
                oDictionaryPrint.Print();
                Response.xReceiptPrinted = true;
            }

        }
    }

    /// <summary>
    /// Assembles the receipt in a fixed order: header, Body1, Body2 (merchant copy only), Body3,
    /// footer, then a copy label. Each section is added under its own key, so this depends on
    /// GenerateReceiptData having already filled the Response collections.
    /// </summary>
    public static DictionaryPrint ResponseToDictionaryPrint(Response Response, bool MerchantCopy, string PrinterName, EnumLanguage Language)
    {

        var o = new DictionaryPrint(PrinterName);

        // Registers Localize with the target language on the print dictionary, so that texts
        // routed through it, such as the copy label, can appear in French.
        o.Localization(Language, Localize);

        o.Add(Response._ReceiptHeader, "Header");
        o.Add(Response._ReceiptBody1, "Body1");
        if (MerchantCopy)
            o.Add(Response._ReceiptBody2_CVM, "Body2");
        o.Add(Response._ReceiptBody3, "Body3");
        o.Add(Response._ReceiptFooter, "Footer");

        // The closing label is one of the texts Localize maps, e.g. MSG_CUSTOMER_COPY becomes
        // "COPIE CLIENT" for French.
        if (MerchantCopy)
        {
            o.AddLine(MSG_MERCHANT_COPY, "", true);
        }
        else
        {
            o.AddLine(MSG_CUSTOMER_COPY, "", true);
        }
        return o;

    }

    /// <summary>
    /// English, and any language other than French, returns the text as given. French matches the
    /// text case-insensitively against a fixed table and falls back to the original text when no
    /// entry matches. A null Text is compared as "" and so is returned as null.
    /// </summary>
    public static string Localize(string Text, EnumLanguage Language)
    {

        switch (Language)
        {

            case EnumLanguage.cfEnglish:
                {
                    return Text;
                }

            case EnumLanguage.cfFrench:
                {

                    // A null Text is turned into "" here only so the pattern guards can run; the
                    // default branch still returns the original Text.
                    switch (Text ?? "")
                    {

                        case var case1 when string.Equals(case1, MSG_Amount, StringComparison.OrdinalIgnoreCase):
                            {
                                return "Montant";
                            }

                        case var case2 when string.Equals(case2, MSG_ServiceFee, StringComparison.OrdinalIgnoreCase):
                            {
                                return "Frais de Service";
                            }

                        case var case3 when string.Equals(case3, MSG_Balance, StringComparison.OrdinalIgnoreCase):
                            {
                                return "Solde";
                            }

                        case var case4 when string.Equals(case4, MSG_ConvenienceFee, StringComparison.OrdinalIgnoreCase):
                            {
                                return "Frais de Commodité";
                            }

                        case var case5 when string.Equals(case5, MSG_TotalPayments, StringComparison.OrdinalIgnoreCase):
                            {
                                return "Total Paiements";
                            }

                        case var case6 when string.Equals(case6, MSG_Date_Time, StringComparison.OrdinalIgnoreCase):
                            {
                                return "Date/Heure:";
                            }

                        case var case7 when string.Equals(case7, MSG_MERCHANT_COPY, StringComparison.OrdinalIgnoreCase):
                            {
                                return "COPIE MERCHAND";
                            }

                        case var case8 when string.Equals(case8, MSG_CUSTOMER_COPY, StringComparison.OrdinalIgnoreCase):
                            {
                                return "COPIE CLIENT";
                            }

                        case var case9 when string.Equals(case9, MSG_Declined_by_host_or_by_card, StringComparison.OrdinalIgnoreCase):
                            {
                                return "Refusé par hôte ou par carte";
                            }

                        case var case10 when string.Equals(case10, MSG_Communication_Error, StringComparison.OrdinalIgnoreCase):
                            {
                                return "Erreur de communication";
                            }

                        case var case11 when string.Equals(case11, MSG_Cancelled_by_User, StringComparison.OrdinalIgnoreCase):
                            {
                                return "Annulé par l'utilisateur";
                            }

                        case var case12 when string.Equals(case12, MSG_Timed_out_on_User_Input, StringComparison.OrdinalIgnoreCase):
                            {
                                return "Expiré par l'utilisateur";
                            }

                        case var case13 when string.Equals(case13, MSG_Transaction_Function_Not_Completed, StringComparison.OrdinalIgnoreCase):
                            {
                                return "Transaction / Fonction pas achevé";
                            }

                        case var case14 when string.Equals(case14, MSG_Batch_Empty, StringComparison.OrdinalIgnoreCase):
                            {
                                return "Lot Vide";
                            }

                        case var case15 when string.Equals(case15, MSG_Declined_by_Merchant, StringComparison.OrdinalIgnoreCase):
                            {
                                return "Refusé par marchand";
                            }

                        case var case16 when string.Equals(case16, MSG_Invalid_ECR_Parameter, StringComparison.OrdinalIgnoreCase):
                            {
                                return "Paramètre ECR non valide";
                            }

                        case var case17 when string.Equals(case17, MSG_Terminal_busy_or_in_Stand_Alone_mode, StringComparison.OrdinalIgnoreCase):
                            {
                                return "Terminal occupé ou en mode autonome";
                            }

                        case var case18 when string.Equals(case18, MSG_Batch, StringComparison.OrdinalIgnoreCase):
                            {
                                return "No Lot:";
                            }

                        case var case19 when string.Equals(case19, MSG_Unknown_CVM, StringComparison.OrdinalIgnoreCase):
                            {
                                return "CVM Inconnue:";
                            }

                        // From here the keys are plain strings rather than MSG_ constants, so they
                        // must match exactly (apart from case) the literals that
                        // GenerateReceiptData, AddSignature and other callers pass in.
                        case var case20 when string.Equals(case20, "Savings", StringComparison.OrdinalIgnoreCase):
                            {
                                return "Compte d'epargne";
                            }

                        case var case21 when string.Equals(case21, "Checking", StringComparison.OrdinalIgnoreCase):
                            {
                                return "Compte-cheques";
                            }

                        case var case22 when string.Equals(case22, "No Signature Required", StringComparison.OrdinalIgnoreCase):
                            {
                                return "Signature Non Requise";
                            }

                        case var case23 when string.Equals(case23, "Verified by PIN", StringComparison.OrdinalIgnoreCase):
                            {
                                return "Verifie par NIP";
                            }

                        case var case24 when string.Equals(case24, "Verified by PIN (F)", StringComparison.OrdinalIgnoreCase):
                            {
                                return "Verifie par NIP (F)";
                            }

                        case var case25 when string.Equals(case25, "Verified by PIN (NP)", StringComparison.OrdinalIgnoreCase):
                            {
                                return "Verifie par NIP (NP)";
                            }

                        case var case26 when string.Equals(case26, "PIN Verification Failed", StringComparison.OrdinalIgnoreCase):
                            {
                                return "Vérification de NIP Échec";
                            }

                        case var case27 when string.Equals(case27, "Approved", StringComparison.OrdinalIgnoreCase):
                            {
                                return "Approuvé";
                            }

                        case var case28 when string.Equals(case28, "Declined", StringComparison.OrdinalIgnoreCase):
                            {
                                return "Refusé";
                            }

                        case var case29 when string.Equals(case29, "Error", StringComparison.OrdinalIgnoreCase):
                            {
                                return "Erreur";
                            }

                        case var case30 when string.Equals(case30, "CC Sale", StringComparison.OrdinalIgnoreCase):
                            {
                                return "CC VENTE";
                            }

                        case var case31 when string.Equals(case31, "CC Credit", StringComparison.OrdinalIgnoreCase):
                            {
                                return "CC CRÉDIT";
                            }

                        case var case32 when string.Equals(case32, "CC Refund", StringComparison.OrdinalIgnoreCase):
                            {
                                return "CC RETOUR";
                            }

                        case var case33 when string.Equals(case33, "Chip", StringComparison.OrdinalIgnoreCase):
                            {
                                return "Puce";
                            }

                        case var case34 when string.Equals(case34, "Proximity", StringComparison.OrdinalIgnoreCase):
                            {
                                return "Proximité ";
                            }

                        case var case35 when string.Equals(case35, "Keyed", StringComparison.OrdinalIgnoreCase):
                            {
                                return "Carte Man. Présente";
                            }

                        case var case36 when string.Equals(case36, "Swipe", StringComparison.OrdinalIgnoreCase):
                            {
                                return "Glissé";
                            }

                        case var case37 when string.Equals(case37, "Signature on file", StringComparison.OrdinalIgnoreCase):
                            {
                                return "Signature au dossier";
                            }

                        case var case38 when string.Equals(case38, "Cardholder Signature", StringComparison.OrdinalIgnoreCase):
                            {
                                return "Signature du Titulaire";
                            }
                        // These two keys match the wording AddSignature prints, which differs from
                        // the MSG_I_agree constants used for the approved-transaction lines in
                        // Body1.
                        case var case39 when string.Equals(case39, "I AGREE TO PAY ABOVE TOTAL AMOUNT", StringComparison.OrdinalIgnoreCase):
                            {
                                return "J'ACCEPTE DE PAYER LE MONTANT TOTAL CI-DESSUS";
                            }
                        case var case40 when string.Equals(case40, "ACCORDING TO CARD ISSUER AGREEMENT", StringComparison.OrdinalIgnoreCase):
                            {
                                return "CONFORMÉMENT SELON L'ENTENTE D'ÉMETTEUR DE CARTE";
                            }
                        // Any text not listed, such as "No CVM Performed" or "Pin Bypassed", is
                        // printed in English even on a French receipt.
                        default:
                            {
                                return Text;
                            }

                    }
                }

            default:
                {
                    return Text;
                }

        }
    }

    /// <summary>
    /// Fills the Response line collections from the Receipt and also writes back into the Receipt
    /// itself: xStatus, xEnteredDate, xCardType and, in some cases, footer fields 1 to 5. Any
    /// exception is logged and not rethrown, so the sections built before the failure stay on the
    /// Response and the later ones are missing.
    /// </summary>
    public static void GenerateReceiptData(Response response, xCore.xGateway.Receipt r, bool isReprintFromReporting)
    {

        try
        {

            modLogger.Logger.Log("Enter", "GenerateReceiptData");

            // Computed once and reused below. It is null when xTag84 is null; GetValueOrDefault
            // and "== true" both treat null as false.
            var isInterac = IsInterac(r);

            // For a reprint, a status of "0" is swapped for xResponseResult, so the status line
            // and every later "Approved" check use that value instead.
            if (isReprintFromReporting)
            {
                r.xStatus = r.xStatus == "0" ? r.xResponseResult : r.xStatus;

            }
            // Header Lines
            response._ReceiptHeader.AddLine((string)solvodexCore.Nz(r.xHeader1, r.xMerchantName), "", true);
            response._ReceiptHeader.AddLine((string)solvodexCore.Nz(r.xHeader2, r.xMerchantStreet), "", true);
            // Each of the first four header lines falls back to the merchant's stored details; the
            // third combines city, state and zip into one line.
            response._ReceiptHeader.AddLine((string)solvodexCore.Nz(r.xHeader3, r.xMerchantCity + solvodexCore.IIfNotNull(", ", (string)r.xMerchantState, "") + solvodexCore.IIfNotNull(" ", (string)r.xMerchantZip, "")), "", true);
            response._ReceiptHeader.AddLine((string)solvodexCore.Nz(r.xHeader4, r.xMerchantPhone), "", true);
            response._ReceiptHeader.AddLine(r.xHeader5, "", true);
            response._ReceiptHeader.AddLine(r.xHeader6, "", true);
            response._ReceiptHeader.AddLine(r.xHeader7, "", true);
            // A single-space line acts as a blank separator between sections; the same pattern
            // appears throughout this method.
            response._ReceiptHeader.AddLine(" ", "", false);

            // Localization is registered on Body1 only for non-English receipts. The Batch and
            // Date/Time labels below are still localized explicitly when they are added.
            if (r.xLanguage != EnumLanguage.cfEnglish)
            {
                response._ReceiptBody1.Localization(r.xLanguage, Localize);
            }

            // Prints the command type's enum member name in upper case, with underscores and
            // colons replaced by spaces, e.g. cfSale becomes "CFSALE". An undefined enum value
            // makes GetName return null, and the ToUpper call then throws into the outer catch, so
            // the rest of the receipt is skipped.
            response._ReceiptBody1.AddLine(Enum.GetName(r.xCommandType.GetType(), r.xCommandType).ToUpper().Replace("_", " ").Replace(":", " "), "", true);
            response._ReceiptBody1.AddLine(" ", "", false);
            // MID and TID are passed through MaskString with 4 before printing; labels are padded
            // to 14 characters so the values line up in one column.
            response._ReceiptBody1.AddLine(xMask.MaskString(r.xMID, 4), "MID: ".PadRight(14), false);
            response._ReceiptBody1.AddLine(xMask.MaskString(r.xTID, 4), "TID: ".PadRight(14), false);
            response._ReceiptBody1.AddLine(" ", "", false);
            response._ReceiptBody1.AddLine(r.xRefNum, "Ref #: ".PadRight(14), false);
            response._ReceiptBody1.AddLine(r.xTranNum, "Tran #: ".PadRight(14), false);
            response._ReceiptBody1.AddLine(r.xBatch, Localize(MSG_Batch, r.xLanguage).PadRight(14), false);
            // A separate try means a bad or null chip date or time only skips this step: the
            // exception is logged, xEnteredDate keeps its previous value, and the receipt
            // continues.
            try
            {
                // Both tag values must be exactly six characters. Each is read as three two-digit
                // pairs: the date as year, month, day and the time as hour, minute, second. The
                // two-digit year is widened with the current culture's calendar rule.
                if (r.xTag9A.Length == 6 && r.xTag9F21.Length == 6)
                {
                    var _withBlock = r.xTag9A;
                    var _withBlock1 = r.xTag9F21;
                    var dt = new DateTime(CultureInfo.CurrentCulture.Calendar.ToFourDigitYear(solvodexCore.NzInt(_withBlock.xLeft(2), 0)), solvodexCore.NzInt(_withBlock.xMid(3, 2), 0), solvodexCore.NzInt(_withBlock.xRight(2), 0), solvodexCore.NzInt(_withBlock1.xLeft(2), 0), solvodexCore.NzInt(_withBlock1.xMid(3, 2), 0), solvodexCore.NzInt(_withBlock1.xRight(2), 0));
                    // Written with the invariant culture in a 12-hour layout with AM/PM, so the
                    // text does not depend on the machine's regional settings.
                    r.xEnteredDate = dt.ToString("MM/dd/yy hh:mm:ss tt", CultureInfo.InvariantCulture);
                }
                else
                {
                    // Without usable chip date and time, the current time from NowLambda is
                    // printed in the same layout.
                    r.xEnteredDate = solvodexCore.NowLambda().ToString("MM/dd/yy hh:mm:ss tt", CultureInfo.InvariantCulture);
                }
            }
            catch (Exception ex)
            {

                modLogger.Logger.LogException_LogOnly(ex, "GenerateReceiptData");
            }
            response._ReceiptBody1.AddLine(r.xEnteredDate, Localize(MSG_Date_Time, r.xLanguage).PadRight(14), false);
            response._ReceiptBody1.AddLine(r.xInvoice, "Inv/Tkt #: ".PadRight(14), false);
            response._ReceiptBody1.AddLine(r.xPONum, "Cust Ref #: ".PadRight(14), false);
            response._ReceiptBody1.AddLine(r.xAuthCode, "Appr Code: ".PadRight(14), false);
            response._ReceiptBody1.AddLine(r.xRetrievalRefNum, "Retrieval #: ".PadRight(14), false);
            response._ReceiptBody1.AddLine(r.xTrace, "Trace: ".PadRight(14), false);

            // For the IsInterac case the card type is the application name. Otherwise the card
            // number, or the magstripe data when xCardNum is empty, is parsed, and the derived
            // type is used only when xCardType is still empty.
            if (isInterac.GetValueOrDefault())
            {
                r.xCardType = r.xAIDName;
            }
            else
            {
                try
                {
                    CreditCards.CreditCardInfo oCreditCard;
                    oCreditCard = xCore.solvodexParse.solvodexParse.CreditCard((string)solvodexCore.Nz(r.xCardNum, r.xMagstripe), string.IsNullOrEmpty(r.xCardNum), true, true, "", true);
                    if (string.IsNullOrEmpty(r.xCardType))
                    {
                        r.xCardType = (string)solvodexCore.Nz(CreditCards.CreditCardType(oCreditCard.CardNumber), "");
                    }
                }
                catch (Exception ex)
                {

                    modLogger.Logger.LogException_LogOnly(ex, "GenerateReceiptData");
                }
            }

            response._ReceiptBody1.AddLine(r.xCardType, "", false);
            // For IsInterac an account type of "2" prints "Saving" and any other value prints
            // "Checking", labelled "Account: ". Otherwise the raw xAccountType is printed without
            // a label.
            response._ReceiptBody1.AddLine(isInterac.GetValueOrDefault() ? r.xAccountType == "2" ? "Saving" : "Checking" : r.xAccountType, isInterac.GetValueOrDefault() ? "Account: " : "", false);
            response._ReceiptBody1.AddLine(r.xMaskedCardNumber, "", false);
            string entryMethod = "";
            // Only the two swipe variants reported on the Response override the mode (matched
            // case-insensitively, with "Fallback_Swipe" printed as "Fallback Swipe"). Every other
            // entry method, including null, prints the Receipt's xTransactionMode instead.
            switch (response.xEntryMethod ?? "")
            {
                case var case41 when string.Equals(case41, "Swipe", StringComparison.OrdinalIgnoreCase):
                    {
                        entryMethod = "Swipe";
                        break;
                    }
                case var case42 when string.Equals(case42, "Fallback_Swipe", StringComparison.OrdinalIgnoreCase):
                    {
                        entryMethod = "Fallback Swipe";
                        break;
                    }
                default:
                    {
                        entryMethod = r.xTransactionMode;
                        break;
                    }
            }
            response._ReceiptBody1.AddLine(entryMethod, "", false);


            response._ReceiptBody1.AddLine(r.xAvsResult, "", false);
            response._ReceiptBody1.AddLine(" ", "", false);

            // Builds the currency part of each amount label: "USD" becomes "USD$", "GBP" becomes
            // "GBP£", and so on. Other codes are used unchanged, and a null currency adds nothing,
            // giving e.g. "Amount  ".
            string c = r.xCurrency;
            switch (c ?? "")
            {
                case var case43 when string.Equals(case43, "USD", StringComparison.OrdinalIgnoreCase):
                    {
                        c += "$";
                        break;
                    }

                case var case44 when string.Equals(case44, "CAD", StringComparison.OrdinalIgnoreCase):
                    {
                        c += "$";
                        break;
                    }

                case var case45 when string.Equals(case45, "GBP", StringComparison.OrdinalIgnoreCase):
                    {
                        c += "£";
                        break;
                    }

                case var case46 when string.Equals(case46, "EUR", StringComparison.OrdinalIgnoreCase):
                    {
                        c += "€";
                        break;
                    }
            }

            // The cashback line appears only for a non-zero amount and, unlike the other amount
            // labels, is not passed through Localize.
            if (r.xCashbackAmount != 0m)
            {
                response._ReceiptBody1.AddLine(r.xCashbackAmount.ToString("0.00"), "Cashback Amount " + c + " ", true);
            }

            // xAmount is taken to already include the convenience fee, so the base amount is
            // recovered by subtraction. Example: xAmount 10.50 and fee 0.50 print Amount 10.00,
            // Convenience Fee 0.50 and Total Payments 10.50.
            if (response.xConvenienceFee != 0m)
            {
                var oldAmount = solvodexCore.NzDec(r.xAmount, 0) - response.xConvenienceFee;
                response._ReceiptBody1.AddLine(oldAmount.ToString("0.00"), Localize(MSG_Amount, r.xLanguage) + " " + c + " ", true);
                response._ReceiptBody1.AddLine(response.xConvenienceFee.ToString("0.00"), Localize(MSG_ConvenienceFee, r.xLanguage) + " " + c + " ", true);
                response._ReceiptBody1.AddLine(solvodexCore.NzDec(r.xAmount, 0).ToString("0.00"), Localize(MSG_TotalPayments, r.xLanguage) + " " + c + " ", true);
            }
            else
            {
                // ShouldWrapAmountInParentheses chooses the format. When it is true the literal
                // parentheses are part of the pattern, so 12.5 prints as "(12.50)".
                var negativeFormat = ShouldWrapAmountInParentheses(r) ? "(0.00)" : "0.00";
                response._ReceiptBody1.AddLine(solvodexCore.NzDec(r.xAmount, 0).ToString(negativeFormat), Localize(MSG_Amount, r.xLanguage) + " " + c + " ", true);
            }

            
            // Here the service fee is added on top of xAmount: 20.00 plus a fee of 1.00 prints
            // Total Payments 21.00. When both fees are non-zero, the receipt carries two Total
            // Payments lines.
            if (r.xServiceFee != 0m)
            {
                response._ReceiptBody1.AddLine(r.xServiceFee.ToString("0.00"), Localize(MSG_ServiceFee, r.xLanguage) + " " + c + " ", true);
                response._ReceiptBody1.AddLine((solvodexCore.NzDec(r.xAmount, 0) + r.xServiceFee).ToString("0.00"), Localize(MSG_TotalPayments, r.xLanguage) + " " + c + " ", true);
            }

            // The remaining balance is printed as the raw string, without reformatting.
            if (!r.xRemainingBalance.IsNullOrWhiteSpace())
            {
                response._ReceiptBody1.AddLine(r.xRemainingBalance, Localize(MSG_Balance, r.xLanguage) + " " + c + " ", true);
            }

            response._ReceiptBody1.AddLine(" ", "", false);

            // The agreement wording is added only when the status equals "Approved" (ignoring
            // case) and IsInterac returned true; a null result counts as false.
            if (string.Equals(r.xStatus, "Approved", StringComparison.OrdinalIgnoreCase) && isInterac == true)
            {
                response._ReceiptBody1.AddLine(MSG_I_agree_to_pay_the_above_total, "", true);
                response._ReceiptBody1.AddLine(MSG_according_to_my_card_issuer_agreement, "", true);
            }

            response._ReceiptBody1.AddLine(r.xStatus, "", true);
            response._ReceiptBody1.AddLine(r.xError, "", true);
            response._ReceiptBody1.AddLine(" ", "", false);

            // Body2 gets its own Localization registration, so CVM texts such as "Verified by PIN"
            // or the signature prompts can come out in French.
            if (r.xLanguage != EnumLanguage.cfEnglish)
            {
                response._ReceiptBody2_CVM.Localization(r.xLanguage, Localize);
            }

            // Unattended receipts leave out the no-signature, no-CVM and signature lines. PIN plus
            // signature still prints the signature block when unattended. Enum values without a
            // case add nothing here.
            switch (r.CVM)
            {

                case xEMV.EnumCVM.cfNoSignaturePerformed:
                    {
                        if (!r.xUnattended)
                        {
                            response._ReceiptBody2_CVM.AddLine("No Signature Required", "", true);
                        }

                        break;
                    }

                case xEMV.EnumCVM.cfVerifiedbyPIN:
                    {
                        response._ReceiptBody2_CVM.AddLine("Verified by PIN", "", true);
                        break;
                    }

                case xEMV.EnumCVM.cfSignature:
                    {
                        if (!r.xUnattended)
                        {
                            AddSignature(r, response._ReceiptBody2_CVM);
                        }

                        break;
                    }

                case xEMV.EnumCVM.cfVerifiedbyPINandSignature:
                    {
                        response._ReceiptBody2_CVM.AddLine("Verified by PIN", "", true);
                        response._ReceiptBody2_CVM.AddLine(" ", "", false);
                        AddSignature(r, response._ReceiptBody2_CVM);
                        break;
                    }

                case xEMV.EnumCVM.cfVerifiedbyPINDebit:
                    {
                        response._ReceiptBody2_CVM.AddLine("Verified by PIN (F)", "", true);
                        break;
                    }

                case xEMV.EnumCVM.cfNoCVMPerformed:
                    {
                        if (!r.xUnattended)
                        {
                            response._ReceiptBody2_CVM.AddLine("No CVM Performed", "", true);
                        }

                        break;
                    }

                case xEMV.EnumCVM.cfConsumerDeviceCVM:
                    {
                        response._ReceiptBody2_CVM.AddLine("Verified by Consumer Device", "", true);
                        break;
                    }

                // For an unrecognised CVM, the raw 9F34 tag value is printed after the "Unknown
                // CVM:" label, but only on approved transactions.
                case xEMV.EnumCVM.cfOther:
                    {
                        if (string.Equals(r.xStatus, "Approved", StringComparison.OrdinalIgnoreCase))
                        {
                            response._ReceiptBody2_CVM.AddLine(r.xTag9F34, MSG_Unknown_CVM, true);
                        }
                        break;
                    }

            }

            // Checks a single character of the 95 tag string, read through xMid(6, 1), against "8"
            // to decide whether to add the bypass line.
            if (r.xTag95.xMid(6, 1) == "8")
            {
                response._ReceiptBody2_CVM.AddLine("Pin Bypassed", "", true);
            }

            response._ReceiptBody2_CVM.AddLine(" ", "", false);

            // Body3's chip details are built before the footer, so an exception in AddReceiptBody3
            // (e.g. non-hex 9F36 text) leaves the footer empty.
            AddReceiptBody3(response, r, isReprintFromReporting);

            // For a sale or credit with IsInterac true, footer fields 1 to 5 on the Receipt are
            // overwritten with fixed text. Any custom footers 1 to 5 are lost, both on this
            // receipt and on the Receipt object afterwards.
            if (r.xCommandType.In(xCore.xGateway.EnumCommandType.cfSale, xCore.xGateway.EnumCommandType.cfCredit) && isInterac == true)
            {
                r.xFooter1 = MSG_Thank_you_for_your_patronage;
                r.xFooter2 = " ";
                r.xFooter3 = " ";
                r.xFooter4 = MSG_Refunds_can_be_obtained_within_30_days;
                r.xFooter5 = MSG_of_purchase_with_receipt;
            }
            response._ReceiptFooter.AddLine(r.xFooter1, "", true);
            response._ReceiptFooter.AddLine(r.xFooter2, "", true);
            response._ReceiptFooter.AddLine(r.xFooter3, "", true);
            response._ReceiptFooter.AddLine(r.xFooter4, "", true);
            response._ReceiptFooter.AddLine(r.xFooter5, "", true);
            response._ReceiptFooter.AddLine(r.xFooter6, "", true);
            response._ReceiptFooter.AddLine(r.xFooter7, "", true);
            response._ReceiptFooter.AddLine(" ", "", false);

            return;

        }
        catch (Exception ex)
        {

            modLogger.Logger.LogException_LogOnly(ex, "GenerateReceiptData");
        }
        finally
        {
            modLogger.Logger.Log("Exit", "GenerateReceiptData");
        }

    }

    /// <summary>
    /// Returns null when xTag84 is null, and otherwise whether it starts with the fixed prefix. The
    /// StartsWith call uses the current culture's comparison rules.
    /// </summary>
    private static bool? IsInterac(xCore.xGateway.Receipt r)
    {
        return r.xTag84?.StartsWith("A0000002771010");
    }

    /// <summary>
    /// Writes chip application details to Body3. When the mode reported by xTag8A_GetMode is "Card"
    /// and the status is not "Approved", a full list of the raw tags follows. The method has no
    /// try/catch, so conversion errors propagate to GenerateReceiptData.
    /// </summary>
    private static void AddReceiptBody3(Response response, xCore.xGateway.Receipt r, bool isReprintFromReporting)
    {

        var isInterac = IsInterac(r);

        if (isInterac.GetValueOrDefault())
        {
            response._ReceiptBody3.AddLine((string)solvodexCore.Nz(r.xAIDName, ""), "Application Label: ", false);
        }
        else
        {
            // Outside the IsInterac case, the label falls back to tag 50 read from hex as ASCII
            // text.
            response._ReceiptBody3.AddLine((string)solvodexCore.Nz(r.xAIDName, r.xTag50.HexToAscii()), "", false);
        }

        response._ReceiptBody3.AddLine(r.xTag8A_GetMode(), "Mode: ", false);
        response._ReceiptBody3.AddLine((string)solvodexCore.Nz(r.xAuthNetwork, ""), "Network: ", false);
        // GetAID_IfNotEmpty receives tags 9F06 and 84 as alternatives; the null-conditional means
        // a null result yields a null fallback rather than an exception.
        response._ReceiptBody3.AddLine((string)solvodexCore.Nz(r.xAID, r.xTag4F.GetAID_IfNotEmpty(r.xTag9F06, r.xTag84)?.AID), "AID: ", false);
        response._ReceiptBody3.AddLine((string)solvodexCore.Nz(r.xTVR, r.xTag95), "TVR: ", false);
        response._ReceiptBody3.AddLine((string)solvodexCore.Nz(r.xIAD, r.xTag9F10), "IAD: ", false);
        response._ReceiptBody3.AddLine((string)solvodexCore.Nz(r.xTSI, r.xTag9B), "TSI: ", false);

        if (isInterac.GetValueOrDefault())
        {
            // The counter arrives as hex text and is printed in decimal, padded to four digits:
            // "001A" becomes 26 and prints "0026". A null value converts to 0 and prints "0000";
            // non-hex text throws.
            response._ReceiptBody3.AddLine(Convert.ToInt32(r.xTag9F36, 16).ToString().PadLeft(4, '0'), "ATC: ", false);
            response._ReceiptBody3.AddLine((string)solvodexCore.Nz(r.xTag9F26, ""), "AC: ", false);
        }

        response._ReceiptBody3.AddLine(r.xTag8A.HexToAscii(), "ARC: ", false);

        // The mode comparison and the status comparison both ignore case.
        if (string.Equals(r.xTag8A_GetMode(), "Card", StringComparison.OrdinalIgnoreCase) && !string.Equals(r.xStatus, "Approved", StringComparison.OrdinalIgnoreCase))
        {
            response._ReceiptBody3.AddLine(" ", "", false);
            response._ReceiptBody3.AddLine("EMV Offline Data", "", true);
            response._ReceiptBody3.AddLine(" ", "", false);
            response._ReceiptBody3.AddLine(r.xTag50.HexToAscii(), "Tag 50: ", false);
            response._ReceiptBody3.AddLine(r.xTag5F2A, "Tag 5F2A: ", false);
            response._ReceiptBody3.AddLine(r.xTag5F34, "Tag 5F34: ", false);
            response._ReceiptBody3.AddLine(r.xTag82, "Tag 82: ", false);
            response._ReceiptBody3.AddLine(r.xTag95, "Tag 95: ", false);
            response._ReceiptBody3.AddLine(r.xTag9A, "Tag 9A: ", false);
            response._ReceiptBody3.AddLine(r.xTag9C, "Tag 9C: ", false);
            // dec is reused for both amount tags; TryParse resets it on every call, so no value
            // leaks from 9F02 into 9F03.
            decimal dec = 0.00m;

            // Amount tags are read as whole minor units and divided by 100, e.g. "000000001234"
            // prints "12.34". "N2" and TryParse both use the current culture, so separators follow
            // machine settings. Text that fails to parse is printed as it is.
            if (decimal.TryParse(r.xTag9F02, out dec))
            {
                response._ReceiptBody3.AddLine((dec / 100m).ToString("N2"), "Tag 9F02: ", false);
            }
            else
            {
                response._ReceiptBody3.AddLine(r.xTag9F02, "Tag 9F02: ", false);
            }


            if (decimal.TryParse(r.xTag9F03, out dec))
            {
                response._ReceiptBody3.AddLine((dec / 100m).ToString("N2"), "Tag 9F03: ", false);
            }
            else
            {
                response._ReceiptBody3.AddLine(r.xTag9F03, "Tag 9F03: ", false);
            }


            response._ReceiptBody3.AddLine(r.xTag9F07, "Tag 9F07: ", false);
            response._ReceiptBody3.AddLine(r.xTag9F0D, "Tag 9F0D: ", false);
            response._ReceiptBody3.AddLine(r.xTag9F0E, "Tag 9F0E: ", false);
            response._ReceiptBody3.AddLine(r.xTag9F0F, "Tag 9F0F: ", false);
            response._ReceiptBody3.AddLine(r.xTag9F10, "Tag 9F10: ", false);
            response._ReceiptBody3.AddLine(r.xTag9F12.HexToAscii(), "Tag 9F12: ", false);
            response._ReceiptBody3.AddLine(r.xTag9F1A, "Tag 9F1A: ", false);
            response._ReceiptBody3.AddLine(r.xTag9F26, "Tag 9F26: ", false);
            response._ReceiptBody3.AddLine(r.xTag9F27, "Tag 9F27: ", false);
            response._ReceiptBody3.AddLine(r.xTag9F34, "Tag 9F34: ", false);
            response._ReceiptBody3.AddLine(r.xTag9F36, "Tag 9F36: ", false);
            response._ReceiptBody3.AddLine(r.xTag9F37, "Tag 9F37: ", false);
        }
    }

    /// <summary>
    /// Modifies the response
    /// </summary>
    /// <param name="response">Changes are made to this reference</param>
    public static void AddRemainingBalanceEbtw(Response response, List<EwicBalance> remainingBalanceOnReceipt, bool isReprintFromReporting)
    {

        try
        {

            modLogger.Logger.Log("Enter", "AddRemainingBalanceEbtw");

            // EBT/WIC Customer Receipt

            if (response.xRemainingBalanceEBTW.IsNotNullOrEmpty())
            {

                var oLines = response._ReceiptBody3;

                oLines.AddLine("****************************************", "", false);
                oLines.AddLine("eWIC Balance", "", false);
                oLines.AddLine("            ", "", false);

                // Columns are left-aligned with minimum widths 7, 10 and 20. A longer value widens
                // its row instead of being cut, e.g. a 23-character description pushes the row
                // past the 40-character rules.
                var rowFormat = "{0, -7}{1, -10}{2, -20}";
                oLines.AddLine(rowFormat.F("Qty", "UoM", "Description"), "", false);
                oLines.AddLine("----------------------------------------", "", false);

                foreach (EwicBalance EwicBalance in remainingBalanceOnReceipt)
                {
                    // Entries with an empty description are skipped entirely, even when they carry
                    // a quantity.
                    if (EwicBalance.Description.IsNotNullOrEmpty())
                    {
                        // Quantity uses "0.##", so 3 prints "3" and 2.5 prints "2.5". The
                        // description is passed through xLeft(23) before formatting.
                        oLines.AddLine(rowFormat.F(EwicBalance.RemainingBalanceDecimal.ToString("0.##"), EwicBalance.UnitOfMeasure, EwicBalance.Description.xLeft(23)), "", false);
                    }
                }

                oLines.AddLine("----------------------------------------", "", false);
                oLines.AddLine("****************************************", "", false);

                // Rearranges three slices of xBenefitExpEBTW: two characters from xMid(5, 2), then
                // the last two, then the first four, joined with slashes.
                oLines.AddLine(string.Format("Benefits Expire: Midnight on {0}/{1}/{2}",
                                            response.xBenefitExpEBTW.xMid(5, 2),
                                            response.xBenefitExpEBTW.xRight(2),
                                            response.xBenefitExpEBTW.xLeft(4)), "", false);

                oLines.AddLine("****************************************", "", false);

                oLines = null;

            }

            // The duplicate marker is added even when there is no benefit table.
            if (isReprintFromReporting)
            {
                response._ReceiptBody3.AddLine(" ", "", false);
                response._ReceiptBody3.AddLine("DUPLICATE COPY", "", true);
                response._ReceiptBody3.AddLine(" ", "", false);

            }

            response._ReceiptBody3.AddLine(" ", "", false);

            return;

        }
        catch (Exception ex)
        {

            throw modLogger.Logger.LogException_LogOnly(ex, "AddRemainingBalanceEbtw");
        }
        finally
        {
            modLogger.Logger.Log("Exit", "AddRemainingBalanceEbtw");
        }

    }
    /// <summary>
    /// Adds signature or endorsement lines to the given collection, but only for an "Approved"
    /// status. A signature string longer than three characters counts as on file. A null xSignature
    /// on an approved receipt throws to the caller.
    /// </summary>
    private static void AddSignature(xCore.xGateway.Receipt R, solvodexDictionaryLines Receipt)
    {

        bool SignatureOnFile = false;

        if (string.Equals(R.xStatus, "Approved", StringComparison.OrdinalIgnoreCase))
        {

            if (R.xSignature.Length > 3)
            {
                SignatureOnFile = true;
            }

            // Null endorsement fields concatenate as empty text, so this is true only when at
            // least one of the six holds characters; then all six are added, including the empty
            // ones.
            if ((R.xEndorse1 + R.xEndorse2 + R.xEndorse3 + R.xEndorse4 + R.xEndorse5 + R.xEndorse6) != "")
            {
                Receipt.AddLine(R.xEndorse1, "", true);
                Receipt.AddLine(R.xEndorse2, "", true);
                Receipt.AddLine(R.xEndorse3, "", true);
                Receipt.AddLine(R.xEndorse4, "", true);
                Receipt.AddLine(R.xEndorse5, "", true);
                Receipt.AddLine(R.xEndorse6, "", true);
            }
            else if (!SignatureOnFile)
            {
                Receipt.AddLine("I AGREE TO PAY ABOVE TOTAL AMOUNT", "", true);
                Receipt.AddLine("ACCORDING TO CARD ISSUER AGREEMENT", "", true);
            }

            // Without a signature on file, two blank lines and a signature rule are printed, then
            // the cardholder name, or "Cardholder Signature" in its place.
            if (SignatureOnFile)
            {
                Receipt.AddLine("Signature on file", "", true);
            }
            else
            {
                Receipt.AddLine(" ", "", false);
                Receipt.AddLine(" ", "", false);
                Receipt.AddLine("x_____________________________", "", true);
                Receipt.AddLine((string)solvodexCore.Nz(R.xName, "Cardholder Signature"), "", true);
            }
        }

    }

}
