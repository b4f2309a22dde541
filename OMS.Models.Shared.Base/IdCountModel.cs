/*
 * Pairs a nullable id with an integer count; either constructor can be used to build it.
 */
namespace OMS.Models.Shared.Base
{
    public class IdCountModel : IdModel
    {
        public IdCountModel()
        {

        }

        public IdCountModel(long? id, int count)
        {
            Id = id;
            Count = count;
        }

        public int Count { get; set; }
    }
}
