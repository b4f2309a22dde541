/*
 * Models a payment card's data (card number, magstripe, expiry, token) and derives values from it,
 * plus static helpers that classify a card number into EnumCardTypes. CreditCardInfo runs every
 * non-empty magstripe through ParseMagstripe when it is assigned. Its expiry getters and setters
 * pass values through solvodexValidate.CreditCard. ValidMagstripe may reassign MagStripe to a
 * single valid track, so later reads of MagStripe, GetTrack1 and GetTrack2 see the reduced value.
 * CreditCardType applies exact BIN checks before a first-digit switch, so those BINs win over the
 * general ranges.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.VisualBasic;
using static xCore.modLogger;
using static xCore.solvodexParse.solvodexParse;
using static xCore.solvodexExtensions;

namespace xCore
{
    public static class CreditCards
    {
        public class CreditCardInfo
        {
            /// <summary>
            /// Backing store for MagStripe; it holds the parsed form, not the raw text given to the
            /// setter.
            /// </summary>
            private string _Magstripe;
            public string CardNumber;
            public string EncryptedData;
            public string Exp;
            public string Name;
            public string ServiceCode;
            public string Token;
            public bool Encrypted;
            /// <summary>
            /// Comma-separated BIN list read by IsGiftBIN; spaces are stripped before splitting.
            /// </summary>
            public string GiftBINs;
            public bool ContactlessTemp;
            /// <summary>
            /// Passed to solvodexValidate.CreditCard.Exp by both Exp_FourDigit accessors; the
            /// constructor sets it to true.
            /// </summary>
            public bool ThrowEx;
            /// <summary>
            /// Makes GetExp_MagstripeEmpty return the expiry even when a magstripe is present.
            /// </summary>
            public bool ForceAddExp;
            /// <summary>
            /// Switches the Exp_FourDigit getter to Exp_EBT_Basic; the setter ignores it.
            /// </summary>
            public bool RequiresBasicExp;

            public CreditCardInfo()
            {
                _Magstripe = "";
                CardNumber = "";
                EncryptedData = "";
                Exp = "";
                Name = "";
                Token = "";
                Encrypted = false;
                GiftBINs = "";
                ContactlessTemp = false;
                ThrowEx = true;
                ForceAddExp = false;
                RequiresBasicExp = false;
            }

            public string MagStripe
            {
                get
                {
                    return _Magstripe;
                }

                set
                {
                    // Null or empty values skip ParseMagstripe and are stored unchanged.
                    if (!string.IsNullOrEmpty(value))
                        value = ParseMagstripe(value);
                    _Magstripe = value;
                }
            }

            public string Exp_FourDigit
            {
                get
                {
                    if (RequiresBasicExp)
                        return solvodexValidate.CreditCard.Exp_EBT_Basic(Exp);
                    return solvodexValidate.CreditCard.Exp(Exp, ThrowEx);
                }

                // Validates with ThrowEx on every assignment, so Exp holds the normalized result
                // rather than the raw input.
                set
                {
                    string v = solvodexValidate.CreditCard.Exp(value, ThrowEx);
                    Exp = v;
                }
            }

            public string Exp_yyMM
            {
                get
                {
                    string exp = Exp_FourDigit;
                    // Swaps the two halves of the four-digit value, e.g. "1226" becomes "2612".
                    return exp.xRight(2) + exp.xLeft(2);
                }
            }

            /// <summary>
            /// Returns the card number only when there is no magstripe. Every character outside
            /// a-z, A-Z and 0-9 is removed, e.g. "4111-1111 1111" gives "411111111111".
            /// </summary>
            public string GetCardNumber_MagstripeEmpty()
            {
                if (MagStripe.IsNullOrEmpty())
                    return Regex.Replace(CardNumber, "[^a-zA-Z0-9]", "").Trim();
                return "";
            }

            public string GetExp_MagstripeEmpty()
            {
                if (MagStripe.IsNullOrEmpty() || ForceAddExp)
                    return Exp_FourDigit;
                return "";
            }

            /// <summary>
            /// Returns false when a token is combined with a full card number and expiry, or with a
            /// magstripe. Any other mix, including all fields empty, returns true.
            /// </summary>
            public bool ValidToken_CardInfo()
            {
                if (!string.IsNullOrEmpty(Token) && !string.IsNullOrEmpty(CardNumber) && !string.IsNullOrEmpty(Exp))
                    return false;
                if (!string.IsNullOrEmpty(Token) && !string.IsNullOrEmpty(MagStripe))
                    return false;
                return true;
            }

            /// <summary>
            /// Returns false only when magstripe and card number are both empty and the card is not
            /// marked Encrypted.
            /// </summary>
            public bool ValidCardNumber()
            {
                if (MagStripe.IsNullOrEmpty() && CardNumber.IsNullOrEmpty() && !Encrypted)
                    return false;      
                return true;
            }

            public string GetTrack1()
            {
                return solvodexParse.solvodexParse.GetTrack1(MagStripe.Trim());
            }

            public string GetTrack2()
            {
                return solvodexParse.solvodexParse.GetTrack2(MagStripe.Trim());
            }

            /// <summary>
            /// Returns true for empty magstripes, EBT or eWIC BINs, encrypted data, or at least one
            /// recognizable track. When the value holds two parts and only one is a valid track,
            /// MagStripe is overwritten with that part, which runs it through ParseMagstripe again.
            /// </summary>
            public bool ValidMagstripe()
            {
                if (MagStripe.IsNullOrWhiteSpace())
                    return true;

                // Takes the first six characters of the number parsed from the magstripe, with a
                // string of six zeros passed to Nz.
                bool isProbablyEbt = solvodexCore.IsEbtOrEwicBin(Strings.Mid(solvodexCore.Nz(solvodexParse.solvodexParse.ParseCardNumber(MagStripe), new string('0', 6)), 1, 6));
                if (isProbablyEbt)
                    return true;

                if (Encrypted)
                    return true;

                if (MagStripe.Contains(";"))
                {
                    // Splits at the first ';' into at most two parts, so the ';' is not part of
                    // the track 2 candidate.
                    string[] mSplit = Strings.Split(MagStripe, ";", 2, CompareMethod.Text);

                    if (mSplit.Count() == 2)
                    {
                        string t1 = "";
                        string t2 = "";
                        if (ValidTrack1(mSplit[0]))
                            t1 = mSplit[0];
                        if (ValidTrack2(mSplit[1]))
                            t2 = mSplit[1];

                        if (t1 != "" && t2 != "")
                            return true;
                        else if (t1 != "")
                        {
                            MagStripe = t1;
                            return true;
                        }
                        else if (t2 != "")
                        {
                            MagStripe = t2;
                            return true;
                        }
                    }
                }

                // Reached when there is no ';', when neither part was valid, or when the split
                // yielded one part; the whole string is then tested as either track.
                if (ValidTrack1(MagStripe))
                    return true;
                if (ValidTrack2(MagStripe))
                    return true;

                return false;
            }

            /// <summary>
            /// Strings.Left returns the whole number when it is shorter than length.
            /// </summary>
            public string Bin(int length = 6)
            {
                return Strings.Left(CardNumber, length);
            }

            public string LastFour()
            {
                return Strings.Right(CardNumber, 4);
            }

            /// <summary>
            /// The same literal is tested by IsOJCBin. Otherwise the six-digit Bin() must exactly
            /// equal one entry of GiftBINs, e.g. "123456, 654321" yields ["123456","654321"].
            /// </summary>
            public bool IsGiftBIN()
            {
                if (Bin() == "690066")
                    return true;
                if (GiftBINs.IsNullOrWhiteSpace())
                    return false;
                return GiftBINs.Replace(" ", "").Split(',').Contains(Bin());
            }

            public void CardLooksLikeTokenSetToken()
            {
                if (solvodexParse.solvodexParse.IsToken(CardNumber))
                    Token = CardNumber;
            }

            /// <summary>
            /// Copies CardNumber into Token when its Luhn-style remainder equals any listed value;
            /// an empty list leaves Token unchanged.
            /// </summary>
            public void CardNumberTokenLuhnCheckSetToken(System.Collections.Generic.List<int> luhnCheckTokens)
            {
                foreach (var luhnCheckToken in luhnCheckTokens)
                {
                    var digits = solvodexExtensions.RemoveNonNumerics(CardNumber, false);
                    // Doubles every second digit counting from the rightmost digit, which is not
                    // doubled. Doubled results above 9 lose 9. For "18": 8 + (1×2) = 10, remainder
                    // 0.
                    var sum = digits
                        .Select((c, i) => (c - '0') << ((digits.Length - i - 1) & 1))
                        .Sum(n => n > 9 ? n - 9 : n);
                    if (sum % 10 == luhnCheckToken)
                    {
                        Token = CardNumber;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Adds PIN and raw track fields. The base constructor runs first, so all inherited
        /// defaults also apply.
        /// </summary>
        public class GiftCardInfo : CreditCardInfo
        {
            public GiftCardInfo()
            {
                Pin = "";
                Track1 = "";
                Track2 = "";
            }

            public string Pin;
            public string Track1;
            public string Track2;
        }

        /// <summary>
        /// Splits one combined string held in _fullKSN, using 1-based Strings.Mid positions.
        /// </summary>
        public class DUKPT
        {
            public DUKPT()
            {
                _fullKSN = "";
            }

            public string Pin()
            {
                return Strings.Mid(_fullKSN, 1, 16);
            }

            /// <summary>
            /// Skips the four characters after the first sixteen when they are "FFFF" in any case.
            /// For 16 characters + "FFFF" + "ABC" this returns "ABC"; otherwise everything from
            /// position 17 is returned.
            /// </summary>
            public string KSN()
            {
                if (Strings.Mid(_fullKSN, 17, 4).ToUpper() == "FFFF")
                {
                    return Strings.Mid(_fullKSN, 21);
                }
                else
                    return Strings.Mid(_fullKSN, 17);
            }

            public string _fullKSN;
        }

        /// <summary>
        /// Only Unknown has an explicit value; the others count up from 1 in declaration order, so
        /// inserting a member renumbers every member after it.
        /// </summary>
        public enum EnumCardTypes
        {
            Unknown = 0,
            EBT,
            GiftCard,
            Amex,
            Visa,
            MasterCard,
            Discover,
            Diners,
            JCB,
            FleetOne,
            FleetCor,
            MCFleet,
            VisaFleet,
            Voyager,
            WEX,
            OJC,
            DonorsFund,
            Pledger,
            UnionPay,
            Matbia,
            TestDaf
        }

        /// <summary>
        /// Exact BIN matches are checked first; then the first digit picks the family. For example,
        /// "659999…" returns DonorsFund rather than Discover. Any exception is logged and rethrown
        /// unchanged.
        /// </summary>
        public static EnumCardTypes CreditCardType(string cardNumber)
        {
            try
            {
                string bin = Strings.Mid(cardNumber, 1, 6);
                if (IsOJCBin(bin))
                    return EnumCardTypes.OJC;
                if (IsDonorsFundBin(bin))
                    return EnumCardTypes.DonorsFund;
                if (IsPledgerBin(bin))
                    return EnumCardTypes.Pledger;
                if (IsMatbiaBin(bin))
                    return EnumCardTypes.Matbia;
                if (solvodexCore.IsEbtOrEwicBin(bin))
                    return EnumCardTypes.EBT;

                string firstDigit = Strings.Left(cardNumber, 1);
                switch (firstDigit ?? "")
                {
                    // 2221-2720 MasterCard

                    case "2":
                        {
                            return EnumCardTypes.MasterCard;
                        }

                    case "3":
                        {
                            int first4Digits;
                            // The prefix begins with "3", so the value is 0 only when TryParse
                            // fails on non-digit characters.
                            int.TryParse(Strings.Left(cardNumber, 4), out first4Digits);
                            if (first4Digits == 0)
                                return EnumCardTypes.Amex;
                            string dinersRegEx = @"^(300|301|302|303|304|305|309|36|38|39)";
                            string jCBRegex = @"(^(35(?:2[89]|[3-8][\d])))|(^(30(?:8[89]|[9][^5])))|(^(31(?:0[012]|(?:[1][^01]|(?:[2][0]|[5][89])))))|(^(33(?:3[7-9]|[4][\d])))";
                            // Diners is tested before JCB, so a "36" or "38" prefix is never JCB.
                            if (System.Text.RegularExpressions.Regex.IsMatch(cardNumber, dinersRegEx))
                                return EnumCardTypes.Diners;
                            // JCB is only considered for 16-character numbers; for example, a
                            // 16-digit number starting "3528" returns JCB. Other numbers starting
                            // with 3 that are not Diners fall through to Amex.
                            if (cardNumber.Length == 16)
            {
                            if (System.Text.RegularExpressions.Regex.IsMatch(cardNumber, jCBRegex))
                                    return EnumCardTypes.JCB;
            }

                            return EnumCardTypes.Amex;
                        }

                    case "4":
                        {
                            return EnumCardTypes.Visa;
                        }

                    case "5":
                        {
                            return EnumCardTypes.MasterCard;
                        }

                    case "6":
                        {
                            int first6Digits;
                            int.TryParse(Strings.Left(cardNumber, 6), out first6Digits);
                            // A zero value here means the six-character prefix did not parse as an
                            // integer.
                            if (first6Digits == 0) // discover regex ^6(?:011[0-9]{12}|5[0-9]{14}|4[4-9][0-9]{13}|22(?:12[6-9]|1[3-9][0-9]|[2-8][0-9]{2}|9[01][0-9]|92[0-5])[0-9]{10})$/
                                return EnumCardTypes.Discover;
                            else if (first6Digits == 679999)
                                return EnumCardTypes.MasterCard;
                            return EnumCardTypes.Discover;
                        }

                    case "8":
                        {
                            return EnumCardTypes.UnionPay;
                        }

                    default:
                        {
                            return EnumCardTypes.Unknown;
                        }
                }
            }
            catch (Exception err)
            {
                modLogger.Logger.LogException_LogOnly(err);
                throw;
            }
        }

        public static bool IsDonorsFundBin(string bin)
        {
            return bin == "659999";
        }

        public static bool IsPledgerBin(string bin)
        {
            return bin == "659997";
        }

        public static bool IsMatbiaBin(string bin)
        {
            return bin == "862824";
        }

        public static bool IsOJCBin(string Bin)
        {
            return Bin == "690066";
        }

        public enum EnumEncodingScheme
        {
            Base64 = 0,
            Hex = 1
        }

        public enum EnumTaxAdjust
        {
            DefaultSetting = 0,
            SendAlert = 1,
            AutoAdjustTax =2,
            DoNotSendAlert =3
        }
    }
}
