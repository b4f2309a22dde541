/*
 * Holds two optional ids side by side as a pair.
 */
namespace OMS.Models.Shared.Base
{
    public class IdPairModel
    {
        public long? FirstId { get; set; }
        public long? SecondId { get; set; }
    }
}
