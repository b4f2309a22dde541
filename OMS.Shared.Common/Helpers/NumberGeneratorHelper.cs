/*
 * Builds and takes apart document numbers: a type name, a dash, the id padded to seven digits,
 * then an optional extra number and a state suffix. GetNumber composes the full form and passes it
 * through FitNumberToMaxLength, which shortens only invoice and customer credit numbers. The other
 * methods add or strip a state suffix, detect replacement numbers, drop a numeric tail or find a
 * free suffix; GetNumber and AddState write the same suffixes and need to stay in step.
 */
using System.Collections.Generic;
using System.Linq;
using OMS.Shared.Common.Enums;

namespace OMS.Shared.Common.Helpers
{
    // <summary>
    // Static helper to get object number
    // </summary>
    public static class NumberGeneratorHelper
    {
        // <summary>
        // Getting object number
        // </summary>
        // <param name="id">Object ID</param>
        // <param name="prefix">Prefix of the object</param>
        // <param name="state">Object state - Regular, BackOrder, DropShip or Draft</param>
        // <param name="additionalNumber">Additional part of the object number</param>
        // <returns>Number of the object in the corresponding format</returns>
        public static string GetNumber(long id, BusinessObjectType prefix, BusinessObjectState state = BusinessObjectState.Regular, int additionalNumber = 0)
        {
            // Id 42 becomes "0000042"; ids longer than seven digits are kept whole.
            string number = id.ToString("D7");
            number = AttributeHelper.GetDisplayName<BusinessObjectType>(prefix) + "-" + number;

            if (additionalNumber != 0)
            {
                // For id 42, extra number 3 and BackOrder the result is the type name plus
                // "-0000042-3-B"; Regular adds no suffix.
                number += $"-{additionalNumber}";
            }

            switch (state)
            {
                case BusinessObjectState.Draft:
                    number += "-D";
                    break;
                case BusinessObjectState.IsDropShip:
                    number += "-DS";
                    break;
                case BusinessObjectState.BackOrder:
                    number += "-B";
                    break;
            }

            number = FitNumberToMaxLength(number, prefix);

            return number;
        }

        /// <summary>
        /// Bare form with no type name, state or length fitting: 42 and 3 give "0000042-3", and an
        /// extra number of 0 gives "0000042".
        /// </summary>
        public static string GetNumber(long id, int additionalNumber)
        {
            string number = id.ToString("D7");

            if (additionalNumber != 0)
            {
                number += $"-{additionalNumber}";
            }

            return number;
        }
        public static string AddState(string number, BusinessObjectState state = BusinessObjectState.Regular)
        {
            switch (state)
            {
                case BusinessObjectState.Draft:
                    return number + "-D";
                case BusinessObjectState.IsDropShip:
                    return number + "-DS";
                case BusinessObjectState.BackOrder:
                    return number + "-B";
                default:
                    return number;
            }
        }

        public static string FitNumberToMaxLength(string number, BusinessObjectType prefix)
        {
            var numberTypes = new List<BusinessObjectType>
            {
                BusinessObjectType.Invoice,
                BusinessObjectType.CustomerCredit
            };

            if (!numberTypes.Contains(prefix))
            {
                return number;
            }

            var maxLength = 11;

            if (number.Length <= maxLength)
            {
                return number;
            }

            // To fit 11 characters, the first dash and the leading zeros right after it are
            // removed. "XYZ-0000042-3" is 13 long, 2 too many: the one character after the dash is
            // '0', so the dash and that zero go, giving "XYZ000042-3". With one character too many
            // only the dash goes; if the characters to drop are not all zeros, the number stays
            // over length.
            var numberExtraLength = number.Length - maxLength;
            var firstDashIndx = number.IndexOf("-", System.StringComparison.Ordinal);

            if (firstDashIndx < 0)
            {
                return number;
            }

            if (numberExtraLength > 1)
            {
                if (number.Substring(firstDashIndx + 1, numberExtraLength - 1).Any(x => x != '0'))
                {
                    return number;
                }
            }

            number = number.Remove(firstDashIndx, numberExtraLength);

            return number;
        }

        public static string TryRemoveState(string number)
        {
            if (string.IsNullOrEmpty(number))
            {
                return number;
            }

            var splittedBy = number.Split('-');
            var last = splittedBy.Last();

            // Only a final "D" or "DS" part is removed; a backorder "B" part is kept.
            return last == "D" || last == "DS"
                ? string.Join("-", splittedBy.Take(splittedBy.Length - 1))
                : number;
        }

        // <summary>
        // Whether the number ends in a replacement infix followed only by digits.
        // </summary>
        public static bool IsReplacementNumber(string number)
        {
            if (string.IsNullOrEmpty(number))
            {
                return false;
            }

            return HasReplacementSuffix(number, "-R-")
                || HasReplacementSuffix(number, "-DR-");
        }

        private static bool HasReplacementSuffix(string number, string infix)
        {
            // Uses the last occurrence of the infix, which must be followed by at least one
            // character, all digits: "-R-2" matches, while a trailing "-R-" or "-R-2a" does not.
            int index = number.LastIndexOf(infix, System.StringComparison.Ordinal);

            return index >= 0
                && index + infix.Length < number.Length
                && number.Substring(index + infix.Length).All(char.IsDigit);
        }

        public static string GetBaseNumber(string number)
        {
            if (string.IsNullOrEmpty(number))
            {
                return number;
            }

            // "X-0000042-3" gives "X-0000042"; "X-0000042" stays as it is because removing the
            // tail would leave no dash, and a non-numeric or int-overflowing tail is also kept.
            int lastDashIndex = number.LastIndexOf('-');

            if (lastDashIndex > 0)
            {
                var baseNumber = number.Substring(0, lastDashIndex);

                if (int.TryParse(number.Substring(lastDashIndex + 1), out _) && baseNumber.Contains('-'))
                {
                    return baseNumber;
                }
            }

            return number;
        }

        public static string GetUniqueSuffixedNumber(string baseNumber, int count, ICollection<string> existingNumbers)
        {
            // Counts up from the given count until the candidate is not in existingNumbers: base
            // "N", count 1 and existing "N-1" and "N-2" give "N-3".
            while (true)
            {
                var candidate = baseNumber + "-" + count;

                if (!existingNumbers.Contains(candidate))
                {
                    return candidate;
                }

                count++;
            }
        }
    }
}
