/*
 * Tag kinds with gapped values 0, 1, 2, 5 and 7. Casting 3, 4 or 6 gives values that
 * Enum.IsDefined rejects.
 */
namespace OMS.Domain.Models.Bill
{
    public enum AssignTagKind
    {
        Document,

        General,

        AssignTag = 2,
        RemoveTag = 5,
        Label = 7,
    }
}
