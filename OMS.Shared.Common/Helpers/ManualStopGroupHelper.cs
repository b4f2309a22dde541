/*
 * Normalizes manual stop group keys and stop orders supplied by callers, telling a value that was
 * not supplied (null) apart from one that clears the stored value.
 */
namespace OMS.Shared.Common.Helpers
{
    public class ManualStopGroupHelper
    {
        /// <summary>
        /// IsUngrouped compares against this key exactly and case-sensitively; a key made only of
        /// spaces is not empty, so IsGrouped still counts it as grouped.
        /// </summary>
        public const string Ungrouped = "ungrouped";
        public const int ClearOrder = -1;

        public bool IsUngrouped(string manualStopGroupKey)
        {
            return string.Equals(manualStopGroupKey, Ungrouped, System.StringComparison.Ordinal);
        }

        public bool IsGrouped(string manualStopGroupKey)
        {
            return !string.IsNullOrEmpty(manualStopGroupKey) && !IsUngrouped(manualStopGroupKey);
        }

        public string ResolveStored(string supplied)
        {
            if (supplied == null)
            {
                return null;
            }

            // Paired with ShouldStore, a null key leaves the stored one alone, while an empty or
            // blank key passes ShouldStore and is stored as null.
            return string.IsNullOrWhiteSpace(supplied) ? null : supplied.Trim();
        }

        public bool ShouldStore(string supplied)
        {
            return supplied != null;
        }

        public string FromCreateContract(string supplied)
        {
            return string.IsNullOrWhiteSpace(supplied) ? null : supplied.Trim();
        }

        public bool ShouldStoreOrder(int? supplied)
        {
            return supplied != null;
        }

        public int? ResolveStoredOrder(int? supplied)
        {
            // Any order at or below ClearOrder clears it, so -1 or -5 give null, while 0 and above
            // are kept as given.
            if (supplied == null || supplied.Value <= ClearOrder)
            {
                return null;
            }

            return supplied.Value;
        }

        public int? OrderFromCreateContract(int? supplied)
        {
            return ResolveStoredOrder(supplied);
        }
    }
}
