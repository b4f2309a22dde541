using OMS.Models.Shared.Item;
using System.Collections.Generic;

namespace OMS.ViewModels.AllocatedOrdersPanel;

/// <summary>
/// The orders allocated to one item, as the allocated orders panel lists them.
/// </summary>
public class AllocatedOrdersInfoItem : List<AllocatedItemOrdersInfoDto>
{
}
