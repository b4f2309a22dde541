using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Item.SellingItem
{
    /// <summary>
    /// The item an imported row was linked to, by id and name.
    /// </summary>
    public class SellingItemAdvancedInfoModel : NameDto
    {
    }
}
