using System.Collections;

namespace OMS.ViewModels.PickOrder.Edit;

public partial class PickOrderItemOriginalIndexComparer : IComparer
{
}
