/*
 * Reports how many exceptions were resolved and whether the call succeeded.
 */
namespace OMS.Models.Shared.Ecommerce
{
    public class CloseResolvedMappingExceptionsResult
    {
        public int ResolvedExceptionsCount { get; set; }
        public bool Success { get; set; }
    }
}
