/*
 * Computes the GS1 mod-10 check digit for an SSCC digit string.
 */
namespace OMS.Shared.Common.Extensions.ShipOrder
{
    public static class SsccCodeExtensions
    {
        public static int GetCheckDigit(this string sscc)
        {
            // Non-digit characters yield -1 and are skipped without flipping the weight. The
            // leftmost digit gets weight 3, which matches GS1 when the digit count is odd. For
            // "123": 3 times (1+3) plus 2 is 14, giving check digit 6.
            int evenSum = 0, oddSum = 0;
            bool odd = false;

            foreach (char c in sscc)
            {
                int num = (int)char.GetNumericValue(c);
                if (num >= 0)
                {
                    if (odd)
                        oddSum += num;
                    else
                        evenSum += num;

                    odd = !odd;
                }
            }

            int remainder = (evenSum * 3 + oddSum) % 10;

            return remainder == 0 ? remainder : 10 - remainder; 
        }
    }
}
