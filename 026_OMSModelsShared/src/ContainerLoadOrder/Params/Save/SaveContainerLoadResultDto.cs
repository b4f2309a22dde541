using OMS.Models.Shared.Bill;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.ContainerLoadOrder.Params.Save;
/// <summary>
/// Save result: the saved id together with a Bill.
/// </summary>
public class SaveContainerLoadResultDto : IdModel
{
    public BillDto Bill { get; set; }
}
