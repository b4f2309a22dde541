using OMS.Models.Shared.Base;
using OMS.Models.Shared.User;

namespace OMS.Models.Shared.PickOrder;

/// <summary>
/// A small save of a pick order that sets only its date and pickers.
/// </summary>
public class QuickSavePickOrderContract : IdModel
{
    public DateTime? Date { get; set; }

    public IList<UserListItemDto> PickUsers { get; set; }
}
