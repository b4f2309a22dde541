/*
 * The id of the saved pick order; it may be null.
 */
namespace OMS.Models.Shared.PickOrder;

public class SavePickOrderResult
{
    public long? Id { get; set; }
}
