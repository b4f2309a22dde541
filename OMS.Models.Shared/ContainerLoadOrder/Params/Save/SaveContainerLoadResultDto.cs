using OMS.Models.Shared.Bill;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.ContainerLoadOrder.Params.Save;
/// <summary>
/// Save result: the saved id together with a Bill.
/// </summary>
public class SaveContainerLoadResultDto : IdModel
{
    public BillDto Bill { get; set; }

    /// <summary>
    /// Read by the quick view after its save: whether the order's tags may still be edited.
    /// </summary>
    public bool CanEditDocumentTags { get; set; }
}
