/*
 * Contract for objects that hold a performer both as an id and as an object.
 */
using OMS.Models.Shared.Performer;

namespace OMS.Models.Shared.Dictionaries
{
    public interface IContainsPerformer
    {
         long? PerformerId { get; set; }

         PerformerDto Performer { get; set; }
    }
}
