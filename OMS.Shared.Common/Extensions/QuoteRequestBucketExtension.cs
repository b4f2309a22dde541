/*
 * Treats a quote request as open only when its bucket is None or ReSchedule.
 */
using OMS.Shared.Common.Enums.QuoteRequest;

namespace OMS.Shared.Common.Extensions
{
	public static class QuoteRequestBucketExtension
    {
		public static bool IsOpen(this QuoteRequestBucket bucket)
        {
			return bucket == QuoteRequestBucket.None || bucket == QuoteRequestBucket.ReSchedule;
		}

	}
}
