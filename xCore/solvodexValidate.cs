/*
 * Validates payment input: check fields, card and EBT/eWIC numbers, expirations, CVVs, tokens,
 * encrypted data, IP addresses, terminal numbers and contactless cryptograms. Most validators
 * return an error message, where an empty string means the value passed. Exp and Exp_EBT_Basic
 * throw InvalidValueException instead, and Exp_Expired and Exp_Valid turn Exp's exceptions into
 * booleans by matching the message text. Account, CardNumber and GenerateToken_Luhn all rely on
 * LuhnCheck.
 */
using Microsoft.VisualBasic;
using System;

namespace xCore
{

    public class solvodexValidate
    {
        public class Check
        {
            /// <summary>
            /// Rejects null or whitespace MICR data and any line holding a '?' or '@'.
            /// </summary>
            public static string Micr(string data)
            {
                return solvodexExtensions.IsNullOrWhiteSpace(data) || data.Contains('?') || data.Contains('@') ? "Invalid MICR" : "";
            }

            /// <summary>
            /// Trims, then requires exactly nine digits 0-9 before the checksum; a non-digit
            /// reports Invalid Value ahead of any length message.
            /// </summary>
            public static string Routing(string data)
            {
                data = data.Trim();

                if (!data.IsNumeric_0to9())
                    return "Invalid Value";
                else if (Strings.Len(data) != 9)
                    return solvodexCore.F("Invalid Length ({0})", Strings.Len(data));

                // Digits are weighted 3, 7, 1 repeating, so 011000015 sums to 0+7+1+0+0+0+0+7+5 =
                // 20.
                int r = 0, n;
                // The step always evaluates to 1, so each index from 0 to 8 is visited in order,
                // and the default case cannot be reached after the length check.
                for (int i = 0, q = data.Length - 1, step = 1 < 0 ? -1 : 1; i <= q; i += step)
                {
                    n = data[i].NzInt();

                    switch (i)
                    {
                        case 0:
                        case 3:
                        case 6:
                            r += n * 3;
                            break;

                        case 1:
                        case 4:
                        case 7:
                            r += n * 7;
                            break;

                        case 2:
                        case 5:
                        case 8:
                            r += n;
                            break;

                        default:
                            break;
                    }
                }

                // Passes only for a nonzero multiple of ten: 011000015 (sum 20) passes, while
                // 000000000 (sum 0) fails.
                return r == 0 || (r % 10) != 0 ? "Invalid" : "";
            }

            /// <summary>
            /// A 15 to 19 digit value that passes LuhnCheck and maps to a known card type is
            /// rejected as a card number before the 4 to 17 length rule is tested. A 16-digit card
            /// number therefore reports the card message, not a length message.
            /// </summary>
            public static string Account(string data)
            {
                if (!data.IsNumeric_0to9())
                    return "Invalid Value";
                else if (data.Length >= 15 && data.Length <= 19 && CreditCard.LuhnCheck(data) && CreditCards.CreditCardType(data) != CreditCards.EnumCardTypes.Unknown)
                    return "Invalid Account Number (CC)";
                else if (Strings.Len(data) < 4 || Strings.Len(data) > 17)
                    return solvodexCore.F("Invalid Length ({0})", Strings.Len(data));

                return "";
            }

            /// <summary>
            /// An empty check number is allowed; any other value must be digits only and must not
            /// give 0 from NzDec.
            /// </summary>
            public static string CheckNum(string data)
            {
                return data != "" && (!data.IsNumeric_0to9() || data.NzDec(0) == 0) ? "Invalid Value" : "";
            }
        }

        public class CreditCard
        {
            public static bool ThrowEx = true;

            // Does not throw exceptions, return message instead
            public static string CardNumber(string cardNumber, string command)
            {
                // The number is trimmed first, so surrounding spaces never count toward the
                // length.
                cardNumber = cardNumber.Trim();

                // Each failing branch creates an exception only to carry its text out through
                // ex.Message; none is thrown.
                Exception ex;

                // Commands starting with ebt in any case are checked against BIN ranges instead of
                // Luhn. Ebtw commands such as Ebtw_Sale count as eWIC, and other ebt commands such
                // as Ebtfs_Sale count as EBT.
                if (command.ToLower().StartsWith("ebt", StringComparison.OrdinalIgnoreCase))
                {
                    string bin = cardNumber.xLeft(6);
                    string cardType = command.ToLower().StartsWith("ebtw", StringComparison.OrdinalIgnoreCase) ? "eWIC" : "EBT";

                    // An unknown BIN fails before the length test, and the allowed length depends
                    // on the BIN.
                    if (cardType == "EBT" && !solvodexCore.IsEbtBin(bin) || cardType == "eWIC" && !solvodexCore.IsEwicBin(bin))

                        ex = new Exception($"Invalid {cardType} Card{(bin != "" ? " (" + bin + ")" : "")}");

                    else if (!solvodexCore.IsValidEbtEwicCardLength(bin, cardNumber.Length))

                        ex = new Exception($"Invalid {cardType} Card Length ({cardNumber.Length})");

                    else return "";
                }

                else
                {
                    // A 19-digit WEX fleet number is cut to characters 6 through 18, so the later
                    // tests see its last 13 digits.
                    if (xCore.solvodexParse.solvodexParse.GetFleetCardType(cardNumber) == CreditCards.EnumCardTypes.WEX && cardNumber.Length == 19)
                        cardNumber = cardNumber.Substring(6, 13);

                    // A number masked with six asterisks passes without further tests. Otherwise
                    // digits and Luhn are tested before length, so a short number with a bad
                    // checksum reports Invalid Card.
                    if (cardNumber.Contains("******", StringComparison.OrdinalIgnoreCase))
                        return "";

                    else if (!cardNumber.IsNumeric_0to9() || !LuhnCheck(cardNumber))
                        ex = new Exception("Invalid Card");

                    else if (cardNumber.Length < 13 || cardNumber.Length > 19)
                        ex = new Exception("Invalid Card Length (" + cardNumber.Length + ")");

                    else
                        return "";
                }
                return ex.Message;
            }

            /// <summary>
            /// Empty input passes, and so does input masked with five asterisks or five x's in any
            /// case; anything else gets a message naming Magstripe or Cardnumber.
            /// </summary>
            public static string CreditCard_OOS(string cardNumber, bool magstripe)
            {
                return cardNumber.IsNullOrWhiteSpace()
                    ? ""
                    : cardNumber.Contains("*****") || cardNumber.Contains("xxxxx", StringComparison.OrdinalIgnoreCase)
                        ? ""
                        : (magstripe ? "Magstripe" : "Cardnumber") + " must be masked";
            }

            /// <summary>
            /// Rejects tokens whose trimmed length is over 50; a length of exactly 50 passes.
            /// </summary>
            public static string Token(string data)
            {
                return data.Trim().Length > 50 ? "Invalid Token Length" : "";
            }

            // nocheck cannot pass without 4 digit
            public static string Exp_EBT_Basic(string expiration)
            {
                // Any non-empty value must be exactly four digits 0-9, or InvalidValueException is
                // thrown; valid input is returned unchanged.
                if (expiration.IsNullOrEmpty()) // allow if null, manual keyed is not required
                    return "";
                else if (expiration.Length != 4 || !expiration.IsNumeric_0to9())
                    throw new InvalidValueException("Invalid Expiration Date (4 0-9)");
                return expiration;
            }

            public static string Exp_EBT(string expiration)
            {
                // Builds month/01/year from the first and last two characters, so 1228 or 12/28
                // becomes 12/01/28; an unparseable result returns a message instead of throwing.
                expiration = solvodexCore.F("{0}/{1}/{2}", Strings.Left(expiration.Trim(), 2), "01", Strings.Right(expiration.Trim(), 2));

                string d = expiration;

                if (!DateTime.TryParse(d, out DateTime z))
                    return "Invalid Expiration Date";

                DateTime dtExp = solvodexCore.NzDate(expiration, DateTime.MinValue);
                // A card expires on the first day of the month after its expiration month, so
                // December's cutoff is 1 January.
                return solvodexCore.TodayLambda().CompareTo(dtExp.AddMonths(1)) >= 0 ? "Expired Card" : "";
            }

            // nocheck
            public static string Exp(string expiration, bool throwEx = true)
            {
                // The 3 to 6 length limit is applied to the trimmed text before separators are
                // removed, so 1/2028 (six characters) is allowed.
                expiration = expiration.Trim();

                if (expiration.IsNullOrEmpty()) // allow if null, manual keyed is not required
                    return "";
                else if (expiration.Length < 3 || expiration.Length > 6)
                    throw new InvalidValueException(solvodexCore.F("Invalid Expiration Length ({0})", expiration.Length));

                // Strips every non-digit, so 1/2028 becomes 12028.
                expiration = System.Text.RegularExpressions.Regex.Replace(expiration, "[^0-9]", "");

                // A missing leading zero is restored: 128 becomes 0128 and 12028 becomes 012028.
                if (expiration.Length == 3)
                    expiration = expiration.PadLeft(4, '0');
                if (expiration.Length == 5)
                    expiration = expiration.PadLeft(6, '0');

                // The month is the first two digits and the year is 20 plus the last two, giving
                // 01 and 2028 for 012028.
                string mo = Strings.Left(expiration, 2);
                string yr = "20" + Strings.Right(expiration, 2);

                // Exp_Valid depends on this exact message text.
                if (!DateTime.TryParse(solvodexCore.F("{0}/{1}/{2}", mo, "01", yr), out DateTime dtExp))
                    throw new InvalidValueException("Invalid Expiration Date");

                // Uses the same cutoff as Exp_EBT; when throwEx is false, an expired date returns
                // normally.
                if (solvodexCore.TodayLambda().CompareTo(dtExp.AddMonths(1)) >= 0 && throwEx)
                    throw new InvalidValueException("Expired Card");

                // Returns the normalized MMYY form, so 1/2028 comes back as 0128.
                return solvodexCore.F("{0}{1}", mo, Strings.Right(yr, 2));
            }

            /// <summary>
            /// True only when Exp throws Expired Card; a valid, empty or malformed date gives
            /// false.
            /// </summary>
            public static bool Exp_Expired(string expiration)
            {
                try
                {
                    Exp(expiration, true);
                    return false;
                }
                catch (Exception ex)
                {
                    return ex.Message.ToLower() == "expired card";
                }
            }

            /// <summary>
            /// False only when Exp throws Invalid Expiration Date; success and any other exception,
            /// Expired Card or a length error included, give true.
            /// </summary>
            public static bool Exp_Valid(string expiration)
            {
                try
                {
                    Exp(expiration, true);
                    return true;
                }
                catch (Exception ex)
                {
                    return ex.Message.ToLower() != "invalid expiration date";
                }
            }

            // nocheck LuhnCheck Needs to be checked separately..  If card number does not exist the error returned is misleading.
            public static bool LuhnCheck(string cardNumber)
            {
                // Starting from the rightmost digit, every second digit is doubled and reduced by
                // 9 if above 9, and the number passes when the total divides by 10. For
                // 79927398713 the total is 70, so it passes; an empty string totals 0 and also
                // passes.
                int sum = 0;
                bool alternate = false;

                char[] chars = cardNumber.ToCharArray();

                for (int i = chars.Length - 1; i >= 0; i--)
                {
                    // char.GetNumericValue gives -1 for a non-digit, which is why CardNumber and
                    // Account test IsNumeric_0to9 first.
                    int n = (int)char.GetNumericValue(chars[i]);
                    if (alternate)
                    {
                        n *= 2;
                        if (n > 9)
                            n -= 9;
                    }
                    sum += n;
                    alternate = !alternate;
                }
                return sum % 10 == 0;
            }

            /// <summary>
            /// Builds a Luhn-valid test number that keeps the masked number's last four digits,
            /// with a BIN taken from its first digit, a random middle and a check digit.
            /// </summary>
            public static string GenerateToken_Luhn(string maskedCardNumber, bool useValidAmexBin, bool useValidVisaBin, bool useValidMCBin, bool useValidDiscoverBin)
            {
                try
                {
                    modLogger.Logger.Log("Enter");
                    string cardNumber = maskedCardNumber.RemoveNonNumerics(false);
                    // With more than four digits, only the first digit is kept as the BIN unless a
                    // flag swaps in a six-digit BIN; four digits or fewer fall to the 9 case.
                    string bin = cardNumber.Length > 4 ? Strings.Left(cardNumber, 1) : "9";
                    string last4 = Strings.Right(cardNumber, 4);
                    int zeros;

                    // zeros counts the digits between the BIN and the last four, check digit
                    // included; a leading 3 targets 15 digits and every other case targets 16.
                    // Without a swap, a 4 prefix gives 16 - 1 - 4 = 11.
                    switch (bin)
                    {
                        case "3":
                            if (useValidAmexBin) bin = "371559"; // 371559
                            zeros = 15 - bin.Length - last4.Length;
                            break;

                        case "4":
                            if (useValidVisaBin) bin = "448275"; // 448275
                            zeros = 16 - bin.Length - last4.Length;
                            break;

                        case "5":
                            if (useValidMCBin) bin = "546616"; // 546616
                            zeros = 16 - bin.Length - last4.Length;
                            break;

                        case "6":
                            if (useValidDiscoverBin) bin = "601100"; // 601100
                            zeros = 16 - bin.Length - last4.Length;
                            break;

                        case "9":
                            bin = "999999"; // Unit Test Reserved Bin
                            zeros = 16 - bin.Length - last4.Length;
                            break;

                        default:
                            zeros = 16 - bin.Length - last4.Length;
                            break;
                    }

                    // Required to ensure each card number has a unique number
                    System.Threading.Thread.Sleep(20);
                    // Draws a number with zeros-1 digits. With 16 digit cards and a six digit BIN,
                    // zeros is 6, so the range is 10000 to 99999.
                    Random rnd = new Random();
                    string middle = rnd.Next(1, 10).ToString();
                    for (int j = 2; j < zeros; j++)
                        middle += rnd.Next(0, 10).ToString();

                    // The tried digit always sits at the same position, and doubled or not, the
                    // ten candidates leave ten different remainders, so one of them passes.
                    for (int i = 0; i <= 9; i++)
                    {
                        var test = bin + middle + i + last4;
                        if (LuhnCheck(test))
                            return test;
                    }

                    throw new Exception("Unable to validate card");
                }
                catch (Exception ex)
                {
                    // Any exception goes to LogException and its return value is thrown; the
                    // finally block logs Exit on every path.
                    throw modLogger.Logger.LogException(ex);
                }
                finally
                {
                    modLogger.Logger.Log("Exit");
                }
            }

            /// <summary>
            /// For i from 0 to count - 1, each candidate is start's digits followed by i
            /// zero-padded to 16 minus start's length. Start 4111 with i 5 gives 4111000000000005,
            /// which is passed to LuhnCheck.
            /// </summary>
            public static void GenerateCreditCards(long start, long count)
            {
                for (long i = 0; i <= count - 1; i++)
                    LuhnCheck(start + i.ToString().PadLeft(16 - (start.ToString().Length), '0'));
            }

            /// <summary>
            /// NL and NA are accepted as given. Otherwise the trimmed value must be 4 characters
            /// for an Amex number and 3 for any other, so 1234 with a non-Amex number reports
            /// Invalid CVV Length (4).
            /// </summary>
            public static string CVV(string cv, string cardNumber)
            {
                cv = cv.Trim();

                if (cv.In("NL", "NA"))
                    return "";
                else if (cv.Length == 0 || cv.Length > 4)
                    return solvodexCore.F("Invalid CVV Length ({0})", cv.Length);

                CreditCards.EnumCardTypes type = CreditCards.CreditCardType(cardNumber);

                if (type == CreditCards.EnumCardTypes.Amex)
                {
                    if (cv.Length != 4)
                        return solvodexCore.F("Invalid CVV Length ({0})", cv.Length);
                }
                else if (cv.Length != 3)
                    return solvodexCore.F("Invalid CVV Length ({0})", cv.Length);

                return "";
            }

            /// <summary>
            /// Rejects data containing a space, '=', swipe or xevt in any case. When validateLength
            /// is set, only 32 or 36 characters are accepted.
            /// </summary>
            public static bool DUKPT(string data, bool validateLength = false)
            {
                if (data.Contains(' ') || data.Contains('=') || data.Contains("swipe", StringComparison.OrdinalIgnoreCase) || data.Contains("xevt", StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
                else if (validateLength && data.Length != 32 && data.Length != 36)
                {
                    return false;
                }
                return true;
            }

            /// <summary>
            /// True for empty data or data holding '*' or an x of either case.
            /// </summary>
            public static bool DUKPT_OOS(string data)
            {
                return data.IsNullOrWhiteSpace() || data.Contains('*') || data.Contains('x', StringComparison.OrdinalIgnoreCase);
            }
        }

        public class Misc
        {
            /// <summary>
            /// Same rule as Check.Micr, with a different message.
            /// </summary>
            public static string IP(string data)
            {
                return solvodexExtensions.IsNullOrWhiteSpace(data) || data.Contains('?') || data.Contains('@') ? "Invalid IP" : "";
            }

            /// <summary>
            /// Trimmed numbers of up to two characters pass: 12 passes, 123 fails.
            /// </summary>
            public static string TerminalNumber(string data)
            {
                return data.Trim().Length > 2 ? solvodexCore.F("Invalid Terminal Number Length ({0})", data.Trim().Length) : "";
            }

            /// <summary>
            /// Only an AAC cryptogram produces the insert-or-swipe message; TC, ARQC and any other
            /// result pass.
            /// </summary>
            public static string ContactlessCardSupported(string tag9F27)
            {
                switch (xEMV.GetCryptogram(tag9F27))
                {
                    case xEMV.EnumCryptogram.AAC:
                        return "Card not supported on contactless interface. Please insert/swipe card.";

                    case xEMV.EnumCryptogram.TC:
                    case xEMV.EnumCryptogram.ARQC:
                    default:
                        return "";
                }
            }
        }
    }

}
