/*
 * A named text field offered as a filter, flagged numeric or not, with its filter order and
 * product list position.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Dictionaries.ItemMasterSettings;

public class ItemMasterSettingFilterTextFieldInfoDto : NameDto
{
    public bool IsNumeric  { get; set; }
    public int? FilterHierarchy { get; set; }
    public int? PositionOnProductList { get; set; }
}
