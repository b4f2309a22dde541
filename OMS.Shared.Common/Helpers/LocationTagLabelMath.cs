using System;

namespace OMS.Shared.Common.Helpers
{
    /// <summary>
    /// The rules on which a location tag is repeated, free of the warehouse UI so
    /// they can be tested.
    /// </summary>
    public static class LocationTagLabelMath
    {
        /// <summary>
        /// Labels needed for a number of boxes. A part box still gets a whole
        /// label; no boxes, or a negative count, gets none.
        /// </summary>
        public static int LabelCount(decimal? boxes)
        {
            // Rounds up, so 2.1 boxes gives 3 labels. Null and negative counts give 0.
            return (int)Math.Ceiling(Math.Max(0, boxes.GetValueOrDefault()));
        }

        public static int Copies(int? copies)
        {
            // Null, zero or negative copy counts all become a single copy.
            var count = copies.GetValueOrDefault(1);

            return count < 1 ? 1 : count;
        }
    }
}
