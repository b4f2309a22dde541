/*
 * Pairs the IsCanDisactivate flag with reason strings; Reasons stays null unless set.
 */
namespace OMS.Models.Shared.Item.Item
{
    public class DeactivateItemInfoDto
    {
        public bool IsCanDisactivate { get; set; }

        public IList<string> Reasons { get; set; }
    }
}
