/*
 * Contract for a step value with a settable id and a read-only name.
 */
namespace OMS.Models.Shared.Base.ItemSelector
{
    public interface IStepValue
    {
        long? Id { get; set; }
        string Name { get; }
    }
}
