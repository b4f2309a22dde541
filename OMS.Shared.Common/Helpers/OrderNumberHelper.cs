/*
 * Reads the trailing index from an order number: "X-0000042-3" and "X-0000042-3-D" give 3, a
 * number with fewer than three dash parts or an empty one gives 0, and a non-numeric last part, as
 * in "X-0000042-B", gives null.
 */
namespace OMS.Shared.Common.Helpers
{
    public static class OrderNumberHelper
    {
        public static int? GetOrderNumberIndex(string number)
        {
            if (string.IsNullOrEmpty(number))
            {
                return 0;
            }

            number = number.EndsWith("-D") ? number.Replace("-D", string.Empty) : number;
            
            var splittedBy = number.Split('-');

            if (splittedBy.Length <= 2)
            {
                return 0;
            }

            var lastPartStr = splittedBy[splittedBy.Length - 1];

            if (int.TryParse(lastPartStr, out int lastPartInt))
            {
                return lastPartInt;
            }

            return null;
        }
    }
}
